/*
 * Defines a straight segment between two offsets from this transform and moves positions along it.
 * Awake caches the world-space ends, so during play the ends stay fixed even if the transform
 * moves. In edit mode the ends follow the transform, which is what the gizmo draws.
 * GetNextPosition advances a position along the segment and reports when it reaches the end it is
 * heading for. The speed multiplier scales that movement and can be restored to its Awake value.
 */
using UnityEngine;

public class LinePath : MonoBehaviour
{
	public Vector2 lowerPoint = new Vector2(0, -0.5f);
	public Vector2 higherPoint = new Vector2(0, 0.5f);

	public float speedMultiplier = 1;

	[System.NonSerialized]
	public Vector3 lowerToHigher;

	Vector3 dirLowerToHigher;
	Vector2 _higherPointWorldSpace, _lowerPointWorldSpace;

	public Vector2 higherPointWorldSpace
	{
		get
		{
			if (Application.isPlaying) return _higherPointWorldSpace;
			else return higherPoint + (Vector2)transform.position;
		}
	}

	public Vector2 lowerPointWorldSpace
	{
		get
		{
			if (Application.isPlaying) return _lowerPointWorldSpace;
			else return lowerPoint + (Vector2)transform.position;
		}
	}

	[System.NonSerialized]
	public bool isHorizontal = true;
	float originalSpeedMultiplier = 1;

	void Awake()
	{
		_higherPointWorldSpace = higherPoint + (Vector2)transform.position;
		_lowerPointWorldSpace = lowerPoint + (Vector2)transform.position;

		lowerToHigher = higherPoint - lowerPoint;
		dirLowerToHigher = lowerToHigher.normalized;

		// The segment counts as horizontal only when its x extent exceeds its y extent, so a
		// segment at exactly 45 degrees counts as vertical.
		if (Mathf.Abs(lowerToHigher.x) > Mathf.Abs(lowerToHigher.y)) isHorizontal = true;
		else isHorizontal = false;

		// Remembered so that ResetSpeedMultiplier can undo SetSpeedMultiplier.
		originalSpeedMultiplier = speedMultiplier;
	}

	/// <summary>
	/// The sign of speed picks the direction, and a positive speed moves towards higherPoint. The
	/// position is not clamped to the segment. It reports arrival when its closest point on the
	/// segment equals the end it is heading for, which happens once it reaches or passes that end.
	/// </summary>
	public bool GetNextPosition(ref Vector3 position, float speed)
	{
		// acount for speed correctly
		position += dirLowerToHigher * speed * speedMultiplier * Time.deltaTime;

		// check closest point on path
		Vector2 closestEnd = (speed > 0) ? higherPointWorldSpace : lowerPointWorldSpace;
		// With the default ends and the transform at the origin, a position at y 0.6 projects onto
		// the higher end, so a positive speed returns true.
		Vector2 closestPoint = MiniatureTools.MathVector.ClosestPointOnLineSegment(lowerPointWorldSpace, higherPointWorldSpace, position);

		if (closestPoint == closestEnd) return true;
		else return false;
	}

	public void SetSpeedMultiplier(float newSpeedMultiplier)
	{
		speedMultiplier = newSpeedMultiplier; 
	}

	public void ResetSpeedMultiplier()
	{
		speedMultiplier = originalSpeedMultiplier;
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(lowerPointWorldSpace, higherPointWorldSpace);
	}
}
