// Stand-in for Unity's UI graphics (the engine is not here): Graphic, Image, RawImage and Text keep their colour, sprite, texture and text; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual void SetNativeSize() { }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		// The sprite's size in canvas units, at Unity's default 100 reference pixels per unit.
		public override void SetNativeSize()
		{
			if (m_Sprite == null) return;
			Vector3 size = m_Sprite.bounds.size * 100f;
			((RectTransform)transform).sizeDelta = new Vector2(size.x, size.y);
		}
	}

	public class RawImage : MaskableGraphic
	{
		Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value; } }
	}
}
