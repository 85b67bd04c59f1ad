/*
 * Moves each attached object to positionToTeleportTo, offset from this object's position, then
 * attaches it to nextObjectToAttachTo when one is set. With teleportAfterRandomDelay, a coroutine
 * waits a random time first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttachableTeleporter : Attachable 
{
	public Vector2 positionToTeleportTo;
	public Attachable nextObjectToAttachTo;
	public bool teleportAfterRandomDelay = true;
	[HideWhenFalse("teleportAfterRandomDelay")]
	public float randomDelayMax = 10f;

	void Start() 
    {
		if (!nextObjectToAttachTo) 
        {
			Debug.LogWarning("no nextObjectToAttachTo!", gameObject);
		}
	}

	public void Teleport(Transform obj) 
    {
		if (teleportAfterRandomDelay) 
        {
			// Random.value spans 0 to 1, so the wait lies between 0 and randomDelayMax seconds.
			// The coroutine stops if this GameObject is deactivated or destroyed.
			StartCoroutine(WaitAndTeleport(randomDelayMax * Random.value, obj));
		}
        else 
        {
			DoTeleport(obj);
		}
	}

	void DoTeleport(Transform obj) 
    {
		obj.transform.position = transform.position + (Vector3)positionToTeleportTo;

		if(nextObjectToAttachTo != null)
		{
			nextObjectToAttachTo.Attach(obj);
		}
	}

	public override void Attach(Transform obj) 
    {
		Teleport(obj);
	}

	IEnumerator WaitAndTeleport(float wait, Transform obj) 
    {
		yield return new WaitForSeconds(wait);

		DoTeleport(obj);
	}
}
