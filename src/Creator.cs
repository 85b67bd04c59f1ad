/*
 * Spawns copies of a template object at an offset from this transform and hands each copy to
 * objectToAttachTo. A new copy is refused while maxObjectCount copies are tracked or the cooldown
 * in seconds has not passed. Spawned transforms stay in createdObjects, and a slot is freed only
 * when NotifyDestroy is called with that transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class Creator : MonoBehaviour
{
	public GameObject objectToCreate;
	public Vector2 createPosition;
	public Attachable objectToAttachTo;
	public bool hideObjectToCreate = true;
	public int maxObjectCount = 3;
	public float cooldown = 1;

	/// <summary>
	/// Starts at 0, so the first copy can only be created once Time.time has reached cooldown.
	/// </summary>
	private float lastCreateTime;

	List<Transform> createdObjects = new List<Transform>();

	void Awake()
	{
		if (!objectToAttachTo)
		{
			Debug.LogWarning("Missing attachable - " + this.name, this.gameObject);
			return;
		}

		if (!objectToCreate)
		{
			Debug.LogWarning("Missing the original object!", this.gameObject);
			return;
		}

		if (hideObjectToCreate) objectToCreate.SetActive(false);
	}

	public void CreateObject()
	{
		if (createdObjects.Count >= maxObjectCount) return;
		if (Time.time < (lastCreateTime + cooldown)) return;

		lastCreateTime = Time.time;

		// The copy is placed at this transform's position plus createPosition, with no rotation,
		// and activated because the template may have been hidden in Awake.
		GameObject go = Object.Instantiate(objectToCreate, transform.position + (Vector3)createPosition, Quaternion.identity);
		go.SetActive(true);

		createdObjects.Add(go.transform);

		objectToAttachTo.Attach(go.transform);
	}

	public void NotifyDestroy(Transform obj)
	{
		if (createdObjects.Contains(obj)) createdObjects.Remove(obj);
	}
}
