/*
 * Hands each attached object to onAttach listeners; ParentObjectToThisTransform can be one of
 * them, reparenting the object here.
 */
using UnityEngine;
using UnityEngine.Events;

public class AttachableEvent : Attachable 
{
	[System.Serializable] public class SendTransformEvent : UnityEvent<Transform>{}
	public SendTransformEvent onAttach;

	public override void Attach(Transform obj) 
    {
		onAttach.Invoke(obj);
	}

	public void ParentObjectToThisTransform(Transform obj) 
    {
		obj.SetParent(this.transform);
	}
}
