using UnityEngine;

namespace MiniatureTools
{
	/// <summary>
	/// Angles are in degrees, counter-clockwise from the right (the x axis), as Quaternion.AngleAxis
	/// around Vector3.forward turns.
	/// </summary>
	public static class MathVector
	{
		/// <summary>
		/// The direction of v, from -180 to 180; e.g. up gives 90 and left gives 180.
		/// </summary>
		public static float ToAngle(this Vector2 v)
		{
			return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// The direction of v in the XY plane; z is ignored.
		/// </summary>
		public static float ToAngle(this Vector3 v)
		{
			return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
		}

		/// <summary>
		/// Unit vector pointing in the direction of angle; e.g. 90 gives (0, 1, 0).
		/// </summary>
		public static Vector3 ToVector3(this float angle)
		{
			float radians = angle * Mathf.Deg2Rad;
			return new Vector3(Mathf.Cos(radians), Mathf.Sin(radians), 0f);
		}

		public static Vector3 ToVector3(this Vector2 v)
		{
			return new Vector3(v.x, v.y, 0f);
		}

		public static Vector3 SetZ(this Vector3 v, float z)
		{
			return new Vector3(v.x, v.y, z);
		}

		/// <summary>
		/// Past either end the end point itself is returned (not a computed near-copy), so callers
		/// can compare the result with an end to see whether a point went past it.
		/// </summary>
		public static Vector2 ClosestPointOnLineSegment(this Vector2 lineStart, Vector2 lineEnd, Vector2 point)
		{
			Vector2 line = lineEnd - lineStart;
			float lengthSqrd = line.sqrMagnitude;

			if (lengthSqrd == 0f)
				return lineStart;

			// Position of the point's projection along the line: 0 at the start, 1 at the end.
			float t = Vector2.Dot(point - lineStart, line) / lengthSqrd;

			if (t <= 0f)
				return lineStart;
			if (t >= 1f)
				return lineEnd;

			return lineStart + line * t;
		}
	}
}
