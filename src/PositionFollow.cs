using UnityEngine;

/// <summary>
/// Keeps this object on the position of meFollowObject, after that one has moved this frame.
/// </summary>
public class PositionFollow : MonoBehaviour
{
	public Transform meFollowObject;

	void LateUpdate()
	{
		if (meFollowObject)
			transform.position = meFollowObject.position;
	}
}
