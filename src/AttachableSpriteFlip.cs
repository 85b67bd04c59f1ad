/*
 * Mirrors the first SpriteRenderer on the object or its children horizontally, then passes the
 * object on.
 */
using UnityEngine;

public class AttachableSpriteFlip : Attachable 
{
	public Attachable nextAttachable;

	public override void Attach(Transform obj) 
    {
		SpriteRenderer renderer = obj.GetComponentInChildren<SpriteRenderer>();
		renderer.flipX = !renderer.flipX;
		nextAttachable.Attach(obj);
	}
}
