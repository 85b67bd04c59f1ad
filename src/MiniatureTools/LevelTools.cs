using System.Collections.Generic;
using UnityEngine;

namespace MiniatureTools
{
	public static class LevelTools
	{
		public static void SetSortLayer(SpriteRenderer[] renderers, string sortingLayerName)
		{
			foreach (SpriteRenderer r in renderers)
				r.sortingLayerName = sortingLayerName;
		}

		/// <summary>
		/// Gives the outmost renderer (the one highest in the hierarchy) sortOrder and moves every
		/// other renderer by the same amount, so their order relative to it stays.
		/// </summary>
		public static void SortDepthRelativeToOutmost(SpriteRenderer[] renderers, int sortOrder)
		{
			if (renderers.Length == 0)
				return;

			SpriteRenderer outmost = renderers[0];
			int outmostDepth = int.MaxValue;

			foreach (SpriteRenderer r in renderers)
			{
				int depth = 0;
				for (Transform t = r.transform.parent; t != null; t = t.parent)
					depth++;

				if (depth < outmostDepth)
				{
					outmost = r;
					outmostDepth = depth;
				}
			}

			int shift = sortOrder - outmost.sortingOrder;

			foreach (SpriteRenderer r in renderers)
				r.sortingOrder += shift;
		}

		/// <summary>
		/// Keeps, at the front of results, the renderers already in it whose bounds overlap those of
		/// renderer on the same sorting layer, and returns how many there are. The array is reused,
		/// so the caller refills it before every call.
		/// </summary>
		public static int GetOverlappingSpritesNonAlloc(SpriteRenderer renderer, ref SpriteRenderer[] results)
		{
			Bounds bounds = renderer.bounds;
			int count = 0;

			for (int i = 0; i < results.Length; i++)
			{
				SpriteRenderer other = results[i];

				if (other != renderer && Overlaps(other, bounds, renderer.sortingLayerID))
				{
					results[count] = other;
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// The renderers whose bounds overlap bounds on the given sorting layer; an empty array when
		/// none does.
		/// </summary>
		public static SpriteRenderer[] GetOverlappingSpritesByBounds(Bounds bounds, SpriteRenderer[] renderers, int sortingLayerID)
		{
			List<SpriteRenderer> overlapping = new List<SpriteRenderer>();

			foreach (SpriteRenderer r in renderers)
			{
				if (Overlaps(r, bounds, sortingLayerID))
					overlapping.Add(r);
			}

			return overlapping.ToArray();
		}

		/// <summary>
		/// Only a sprite that is drawn counts: its renderer enabled and its object active.
		/// </summary>
		static bool Overlaps(SpriteRenderer r, Bounds bounds, int sortingLayerID)
		{
			return r.enabled && r.gameObject.activeInHierarchy && r.sortingLayerID == sortingLayerID && r.bounds.Intersects(bounds);
		}
	}
}
