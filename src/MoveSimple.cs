/*
 * Moves the object at a constant speed along direction in its own local space, because Translate
 * defaults to Space.Self.
 */
using UnityEngine;

public class MoveSimple : MonoBehaviour
{
	public float speed = 0.5f;
	public Vector3 direction = Vector3.up;

	void Update()
	{
		transform.Translate(direction * speed * Time.deltaTime);
	}

}
