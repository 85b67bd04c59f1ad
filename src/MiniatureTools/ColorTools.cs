/*
 * Builds a copy of a Color with only its alpha replaced.
 */
using UnityEngine;

namespace MiniatureTools
{
	public static class ColorTools
	{
		public static Color WithAlpha(Color color, float alpha)
		{
			return new Color(color.r, color.g, color.b, alpha);
		}
	}
}
