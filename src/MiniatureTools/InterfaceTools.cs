using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace MiniatureTools
{
	public static class InterfaceTools
	{
		/// <summary>
		/// Adds a horizontal or vertical layout group to go. The flags are in the inspector's order:
		/// control child width and height, then force expand child width and height.
		/// </summary>
		public static void AddLayoutGroup<T>(GameObject go, float spacing, TextAnchor childAlignment, bool childControlWidth, bool childControlHeight, bool childForceExpandWidth, bool childForceExpandHeight) where T : HorizontalOrVerticalLayoutGroup
		{
			T group = go.AddComponent<T>();
			group.spacing = spacing;
			group.childAlignment = childAlignment;
			group.childControlWidth = childControlWidth;
			group.childControlHeight = childControlHeight;
			group.childForceExpandWidth = childForceExpandWidth;
			group.childForceExpandHeight = childForceExpandHeight;
		}

		/// <summary>
		/// The term's translation with every placeholder replaced; e.g. "Buy for %price%" with
		/// "%price%" and "€ 2,99".
		/// </summary>
		public static string GetReplacedText(string term, string placeholder, string replacement)
		{
			return LocalizationManager.GetTermTranslation(term).Replace(placeholder, replacement);
		}

		/// <summary>
		/// A copy of the findable's look under parent, in world units: its SpriteRenderers become
		/// Images and its scripts are removed, so the copy is no findable and reacts to nothing. The
		/// Animator stays, so an animated findable keeps moving, and so does
		/// OverrideAnimatedTransforms. With fitToParent the copy is scaled to fit parent's rect and
		/// centred in it (the clue panel); without, it sits at parent's origin at the findable's own
		/// scale and the caller places and sizes it (FoundCircle).
		/// </summary>
		public static GameObject CreateInterfaceFindable(RectTransform parent, Findable findable, bool fitToParent)
		{
			// Copied under an inactive holder, so no script of the copy wakes up before it is
			// removed.
			GameObject holder = new GameObject("InterfaceFindableHolder");
			holder.SetActive(false);
			GameObject copy = Object.Instantiate(findable.gameObject, Vector3.zero, findable.transform.rotation, holder.transform);
			copy.name = findable.name;

			// From the end, so a script goes before the scripts it requires.
			MonoBehaviour[] scripts = copy.GetComponentsInChildren<MonoBehaviour>(true);
			for (int i = scripts.Length - 1; i >= 0; i--)
			{
				if (!(scripts[i] is OverrideAnimatedTransforms))
					Object.DestroyImmediate(scripts[i]);
			}

			// Interface images draw in hierarchy order, so sorting order becomes order among siblings.
			SpriteRenderer[] renderers = copy.GetComponentsInChildren<SpriteRenderer>(true);
			System.Array.Sort(renderers, (a, b) => a.sortingOrder.CompareTo(b.sortingOrder));

			foreach (SpriteRenderer r in renderers)
			{
				GameObject go = r.gameObject;
				Sprite sprite = r.sprite;
				Color color = r.color;
				bool visible = r.enabled && sprite != null;
				Vector3 flip = new Vector3(r.flipX ? -1f : 1f, r.flipY ? -1f : 1f, 1f);
				Object.DestroyImmediate(r);

				// The RectTransform takes the Transform's place, keeping its values, parent and children.
				RectTransform rectTransform = go.AddComponent<RectTransform>();
				Image image = go.AddComponent<Image>();
				image.sprite = sprite;
				image.color = color;
				image.enabled = visible;

				if (sprite != null)
				{
					// The image gets the sprite's size, with its pivot where the sprite's pivot is.
					Bounds spriteBounds = sprite.bounds;
					rectTransform.sizeDelta = spriteBounds.size;
					rectTransform.pivot = new Vector2(-spriteBounds.min.x / spriteBounds.size.x, -spriteBounds.min.y / spriteBounds.size.y);
				}

				rectTransform.localScale = Vector3.Scale(rectTransform.localScale, flip);
				rectTransform.SetAsLastSibling();
			}

			copy.transform.SetParent(parent, false);
			copy.SetActive(true);
			Object.Destroy(holder);

			if (fitToParent)
				FitInRect(copy.transform, findable, parent.rect);

			return copy;
		}

		/// <summary>
		/// Measured on the findable in the level: the bounds of its drawn sprites around its position.
		/// </summary>
		static void FitInRect(Transform copy, Findable findable, Rect rect)
		{
			bool any = false;
			Bounds bounds = new Bounds();

			foreach (SpriteRenderer r in findable.GetComponentsInChildren<SpriteRenderer>())
			{
				if (!r.enabled || r.sprite == null)
					continue;

				if (any)
					bounds.Encapsulate(r.bounds);
				else
					bounds = r.bounds;
				any = true;
			}

			if (!any)
				return;

			float scale = Mathf.Min(rect.width / bounds.size.x, rect.height / bounds.size.y);
			copy.localScale = findable.transform.localScale * scale;
			copy.localPosition = (Vector3)rect.center - (bounds.center - findable.transform.position) * scale;
		}
	}
}
