/*
 * Exposes a static, parameterless Clear method whose body is empty.
 */
using UnityEngine;

public static class ConsoleClear
{
    public static void Clear()
    {
	}
}
