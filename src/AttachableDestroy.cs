/*
 * Ends a chain: notifies each listed Creator of the object, then destroys its GameObject.
 */
using UnityEngine;

public class AttachableDestroy : Attachable 
{
	public Creator[] creatorsToNotify;

	public override void Attach(Transform obj) 
    {
		foreach (Creator creator in creatorsToNotify) 
        {
			creator.NotifyDestroy(obj);
		}
		
		Destroy(obj.gameObject);
	}
}
