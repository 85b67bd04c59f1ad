/*
 * Property attributes for the inspector that carry settings for property drawers: a read-only
 * marker, hiding a field based on a named bool field, a min/max range, and a button marker limited
 * to methods.
 */
using System;
using UnityEngine;

public class ReadOnly : PropertyAttribute
{

}

public class HideWhenFalse : PropertyAttribute
{
	/// <summary>
	/// The bool is named by string, as in Vehicle's "pauseAtEnd", so renaming that field breaks the
	/// link without a compile error.
	/// </summary>
	public readonly string hideBoolean;

	public HideWhenFalse(string booleanName)
	{
		hideBoolean = booleanName;
	}
}

public class HideWhenTrue : PropertyAttribute
{
	public readonly string hideBoolean;

	public HideWhenTrue(string booleanName)
	{
		hideBoolean = booleanName;
	}
}

public class MinMax : PropertyAttribute
{
	public readonly float min;
	public readonly float max;

	public MinMax(float min, float max)
	{
		this.min = min;
		this.max = max;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class InspectorButton : PropertyAttribute
{

}
