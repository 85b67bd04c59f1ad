// Stand-in for Unity's renderers and sprites (the engine is not here): no drawing, only the data and bounds src reads.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public int sortingLayerID;
		// Layers the host never named get ids in the order their names are first used ("Default" is 0).
		static readonly System.Collections.Generic.List<string> layerNames = new System.Collections.Generic.List<string> { "Default" };
		public string sortingLayerName
		{
			get { return sortingLayerID >= 0 && sortingLayerID < layerNames.Count ? layerNames[sortingLayerID] : ""; }
			set { if (!layerNames.Contains(value)) layerNames.Add(value); sortingLayerID = layerNames.IndexOf(value); }
		}

		// Zero-size box at the transform unless the renderer knows its extent.
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// Drawn when enabled, on an active object, and its bounds overlap the view of an enabled camera.
		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				foreach (Camera c in FindObjectsOfType<Camera>())
				{
					if (!c.enabled) continue;
					Vector3 p = c.transform.position;
					Bounds view = new Bounds(new Vector3(p.x, p.y, b.center.z),
						new Vector3(2f * c.orthographicSize * c.aspect, 2f * c.orthographicSize, b.size.z));
					if (view.Intersects(b)) return true;
				}
				return false;
			}
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
		public bool flipY;

		// The box around the sprite scaled by the transform's lossy scale and turned by its rotation, placed at the transform.
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds sb = sprite.bounds;
				Vector3 s = transform.lossyScale;
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(sb.extents.x * s.x, 0, 0), ay = r * new Vector3(0, sb.extents.y * s.y, 0);
				Vector3 size = 2f * new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x), Math.Abs(ax.y) + Math.Abs(ay.y), Math.Abs(ax.z) + Math.Abs(ay.z));
				return new Bounds(transform.position + r * Vector3.Scale(sb.center, s), size);
			}
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class Sprite : Object
	{
		Bounds localBounds;

		// Extent in world units around the pivot, at scale 1.
		public Bounds bounds { get { return localBounds; } }

		// Host-facing (not Unity's): a blank stand-in sprite of the given size in world units, pivot in the centre.
		public static Sprite Placeholder(string name, Vector2 size)
		{
			Sprite s = new Sprite();
			s.name = name;
			s.localBounds = new Bounds(Vector3.zero, new Vector3(size.x, size.y, 0f));
			return s;
		}
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
	}
}

namespace UnityEngine.Rendering
{
	public class SortingGroup : Behaviour
	{
		public int sortingOrder;
	}
}
