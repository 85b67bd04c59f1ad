/*
 * Queues attached objects and releases the oldest to nextAttachable on each Push, or at once when
 * pushOnAttach is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class AttachableHold : Attachable 
{
	public Attachable nextAttachable;
	public bool pushOnAttach;
	public Transform[] load;
	List<Transform> heldTransforms = new List<Transform>(2);

	void Awake() 
    {
		// Objects preset in load join the queue first, and the array is cleared afterwards.
		heldTransforms.AddRange(load);
		load = null;
	}

	public override void Attach(Transform obj) 
    {
		heldTransforms.Add(obj);	

		if (pushOnAttach) 
        {
			Push();
		}
	}

	public void Push() 
    {
		if (heldTransforms.Count > 0) 
        {
			nextAttachable.Attach(heldTransforms[0]);
			heldTransforms.RemoveAt(0);
		}
	}
}
