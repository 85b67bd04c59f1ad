/*
 * Passes each attached object to one of objectsToAttachTo, chosen at random.
 */
using UnityEngine;
using UnityEngine.Events;

public class AttachableRandomNext : Attachable 
{
	public Attachable[] objectsToAttachTo;

	void Start() 
    {
		if (objectsToAttachTo.Length == 0) 
        {
			Debug.LogWarning("Missing any attachable!", gameObject);
		}
	}

	public override void Attach(Transform obj) 
    {
		if (enabled) 
        {
			// Integer Random.Range excludes its upper bound, so every index can be picked; while
			// disabled, attached objects go nowhere.
			objectsToAttachTo[Random.Range(0, objectsToAttachTo.Length)].Attach(obj);
		}
	}
}
