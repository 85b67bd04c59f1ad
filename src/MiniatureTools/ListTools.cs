using System.Collections.Generic;

namespace MiniatureTools
{
	public static class ListTools
	{
		/// <summary>
		/// Puts the list in a random order in place (Fisher-Yates), every order equally likely.
		/// </summary>
		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
