/*
 * Parks attached objects, deactivated, in a first-in, first-out queue. EnableFirst reactivates the
 * oldest and hands it to nextAttachable, and fires onEmpty once the queue empties.
 * SetCurrentValueOnEndOfFrame receives 1 on attach and 0 on empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class AttachableDisabler : Attachable 
{
	public Attachable nextAttachable;
	public bool disableConveyorLoad = true;
	[FormerlySerializedAs("onAny")]
	public UnityEvent onAttach = new UnityEvent();
	public UnityEvent onEmpty = new UnityEvent();
	List<Transform> objectsToToggle = new List<Transform>();

	void Awake() 
    {
		// Conveyor load on the same object is parked in Awake; those objects stay in the
		// conveyor's load, but its Move skips inactive ones.
		if (disableConveyorLoad)
        {
			AttachableConveyor c = GetComponent<AttachableConveyor>();

			if (c) 
            {
				foreach (Transform t in c.load) 
                {
					Attach(t);
				}
			}
		}
	}

	public override void Attach(Transform obj) 
    {
		objectsToToggle.Add(obj);
		obj.gameObject.SetActive(false);
		SetCurrentValueOnEndOfFrame(1);
		onAttach.Invoke();
	}

	public void EnableFirst() 
    {
		if (objectsToToggle.Count > 0) 
        {
			objectsToToggle[0].gameObject.SetActive(true);
			nextAttachable.Attach(objectsToToggle[0]);
			objectsToToggle.RemoveAt(0);

			if(objectsToToggle.Count == 0)
			{
				SetCurrentValueOnEndOfFrame(0);
				onEmpty.Invoke();
			}
		}
	}
}
