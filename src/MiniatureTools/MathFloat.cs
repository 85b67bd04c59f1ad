using UnityEngine;

namespace MiniatureTools
{
	public static class MathFloat
	{
		/// <summary>
		/// The same angle within -180 to 180; e.g. 270 gives -90 and 360 gives 0.
		/// </summary>
		public static float WrapAngle(float angle)
		{
			angle %= 360f;

			if (angle > 180f)
				angle -= 360f;
			else if (angle <= -180f)
				angle += 360f;

			return angle;
		}

		/// <summary>
		/// Keeps angle within min to max degrees of baseAngle, measured the short way round. An angle
		/// inside the range comes back unchanged, and a corrected one keeps its own number of turns;
		/// e.g. 420 with -45..45 around 0 gives 405.
		/// </summary>
		public static float ClampAngle(float angle, float min, float max, float baseAngle)
		{
			float offset = Mathf.DeltaAngle(baseAngle, angle);
			return angle + Mathf.Clamp(offset, min, max) - offset;
		}
	}
}
