// Stand-in for Unity's UI layout components (the engine is not here): plain settings, no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		RectOffset m_Padding = new RectOffset();
		TextAnchor m_ChildAlignment;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
		public bool childControlWidth { get; set; }
		public bool childControlHeight { get; set; }
		public bool childForceExpandWidth { get; set; } = true;
		public bool childForceExpandHeight { get; set; } = true;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		Vector2 m_CellSize = new Vector2(100f, 100f);

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, PreferredSize = 2 }

		public FitMode horizontalFit { get; set; }
		public FitMode verticalFit { get; set; }
	}

	// Scales its canvas with the screen against a reference resolution (Unity's "scale with screen size").
	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public float matchWidthOrHeight { get; set; }

		/// <summary>
		/// Only the match-width-or-height scale is computed here, and only when this is called;
		/// Unity's CanvasScaler applies its scale to the canvas on each update and also has
		/// constant-pixel and expand/shrink modes.
		/// </summary>
		internal float ScaleFor(float width, float height)
		{
			float w = Mathf.Log(width / referenceResolution.x, 2f);
			float h = Mathf.Log(height / referenceResolution.y, 2f);
			return Mathf.Pow(2f, Mathf.Lerp(w, h, matchWidthOrHeight));
		}
	}
}
