/*
 * Small public methods that each make one change to this object's transform, active state or
 * sprite renderers.
 */
using UnityEngine;

public class TransformExposer : MonoBehaviour
{
	private SpriteRenderer spriteRenderer;

	public void ChangePositionX(float x)
	{
		// Relative move along the object's own x axis; the argument is a distance, not a target
		// position.
		transform.Translate(Vector3.right * x, Space.Self);
	}

	public void ChangePositionY(float y)
	{
		transform.Translate(Vector3.up * y, Space.Self);
	}

	public void ChangeRotationZ(float change)
	{
		// The argument is a fraction of a full turn: 0.25 rotates 90 degrees about z.
		transform.Rotate(Vector3.forward, change * 360f);
	}

	public void SetParent(Transform t)
	{
		transform.SetParent(t);
	}

	public void CopyPosition(Transform t)
	{
		transform.position = t.position;
	}

	public void ToggleSpriteRenderers(bool active)
	{
		// Includes this object's own renderer; renderers on inactive children are not returned and
		// stay unchanged.
		var renderers = transform.GetComponentsInChildren<SpriteRenderer>();
		foreach (var r in renderers)
		{
			r.enabled = active;
		}
	}

	public void ToggleGameObjectActive()
	{
		gameObject.SetActive(!gameObject.activeSelf);
	}

	public void ToggleSpriteFlipX()
	{
		// The renderer is fetched once and cached for both ToggleSpriteFlipX and SetSprite.
		if (!spriteRenderer)
			spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.flipX = !spriteRenderer.flipX;
	}

	public void ToggleScaleX()
	{
		// Mirrors the whole hierarchy including children, unlike ToggleSpriteFlipX, which flips
		// only this renderer.
		transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
	}

	public void SetSprite(Sprite sprite)
	{
		if (!spriteRenderer)
			spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = sprite;
	}
}
