/*
 * Passes every attached object on to nextAttachable, first invoking onMatch when the object is the
 * match transform.
 */
using UnityEngine;
using UnityEngine.Events;

public class AttachableMatch : Attachable 
{
	public Transform match;
	public UnityEvent onMatch;
	public Attachable nextAttachable;

	void Start() 
    {
		if (!nextAttachable) 
        {
			Debug.LogWarning("Missing any attachable!", gameObject);
		}
	}

	public override void Attach(Transform obj) 
    {
		if (obj == match) 
        {
			onMatch.Invoke();
		}

		nextAttachable.Attach(obj);
	}
}
