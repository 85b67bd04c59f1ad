/*
 * Drives the object along a chain of LinePath segments while keeping its starting offset from the
 * nearest segment. Start picks that segment and offset; Update adds the offset, steps a point
 * along the current segment, and removes the offset again. At a segment's end, positive speed
 * moves to the previous index and negative speed to the next. Wrapping past either end of the list
 * counts as reaching the end: the object jumps back by the whole chain, optionally after a random
 * pause, or it stops when loop is off, and onEnd fires. Other segment changes fire onPass.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using MiniatureTools;

public class VehicleMultiLinePath : MonoBehaviour
{
	public MultiLinePath multiLinePath;
	public bool drive = true;
	public float speed = 1f;
	private float multiplier = 1f;

	public bool loop;
	[HideWhenFalse("loop")]
	public float maxPauseTime = 0f;

	private int currentPathId = 0;
	/// <summary>
	/// Vector from the object to the closest point on its segment, found once in Start; movement
	/// happens on the line and is mapped back.
	/// </summary>
	private Vector3 offsetToLine = Vector3.zero;

	public UnityEvent onPass;
	public UnityEvent onEnd;

	private void Start()
	{
		if (multiLinePath == null || multiLinePath.linePaths.Count == 0)
		{
			Debug.LogError("This VehicleMultiLinePath doesn't have any paths!", gameObject);
			enabled = false;
			return;
		}
		DetermineOffsetToLine();
	}

	private void Update()
	{
		if (!drive || speed == 0f || multiplier == 0f || multiLinePath == null || multiLinePath.linePaths.Count == 0)
			return;

		Vector3 position = transform.position + offsetToLine;
		float finalSpeed = speed * multiplier;
		bool endLine = multiLinePath.linePaths[currentPathId].GetNextPosition(ref position, finalSpeed);
		transform.position = position - offsetToLine;

		if (!endLine)
			return;

		// With 3 segments and positive speed, finishing segment 0 wraps to index 2 and sets
		// loopAround.
		bool loopAround = false;
		if (speed > 0f)
		{
			if (currentPathId > 0)
			{
				currentPathId--;
			}
			else
			{
				currentPathId = multiLinePath.linePaths.Count - 1;
				loopAround = true;
			}
		}
		else
		{
			if (currentPathId + 1 < multiLinePath.linePaths.Count)
			{
				currentPathId++;
			}
			else
			{
				currentPathId = 0;
				loopAround = true;
			}
		}

		if (loopAround)
		{
			if (loop)
			{
				if (maxPauseTime > 0f)
				{
					StartCoroutine(WaitAndTeleport(Random.value * maxPauseTime));
				}
				else
				{
					TeleportToStart();
				}
			}
			else
			{
				// Stops with currentPathId already wrapped, so re-enabling starts on the wrapped
				// segment.
				drive = false;
			}
			onEnd.Invoke();
		}
		else
		{
			onPass.Invoke();
		}
	}

	private void DetermineOffsetToLine()
	{
		// Strict < keeps the lower index when two segments are equally close.
		float smallestMag = Mathf.Infinity;
		for (int i = 0; i < multiLinePath.linePaths.Count; i++)
		{
			Vector2 pointOnline = multiLinePath.linePaths[i].lowerPointWorldSpace.ClosestPointOnLineSegment(multiLinePath.linePaths[i].higherPointWorldSpace, transform.position);
			Vector3 off = pointOnline.ToVector3() - transform.position;
			float mag = off.magnitude;
			if (mag < smallestMag)
			{
				smallestMag = mag;
				offsetToLine = off;
				currentPathId = i;
			}
		}
	}

	private void TeleportToStart()
	{
		// The sum of all segment vectors: the shift from one end of the chain to the other when
		// the segments join end to end.
		Vector3 translation = Vector3.zero;
		for (int i = 0; i < multiLinePath.linePaths.Count; i++)
		{
			translation += multiLinePath.linePaths[i].lowerToHigher;
		}
		if (speed > 0f)
		{
			translation *= -1f;
		}
		transform.Translate(translation, Space.World);
		// Resets the segment to match the end the object was moved to.
		if (speed > 0f)
		{
			currentPathId = multiLinePath.linePaths.Count - 1;
		}
		else
		{
			currentPathId = 0;
		}
	}

	private IEnumerator WaitAndTeleport(float waitTime)
	{
		// Zero speed pauses Update; the saved speed is restored afterwards.
		float origSpeed = speed;
		speed = 0f;
		yield return new WaitForSeconds(waitTime);
		speed = origSpeed;
		TeleportToStart();
	}

	public void SetDrive(bool d)
	{
		drive = d;
	}

	public void SetSpeedMultiplier(float m)
	{
		multiplier = m;
	}

	public void FlipSprite()
	{
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		renderer.flipX = !renderer.flipX;
	}

	public void SetPathAndTeleport(MultiLinePath newPath)
	{
		multiLinePath = newPath;
		// Starts on the first segment with no offset, whatever segment the old path was on; an
		// empty path throws.
		currentPathId = 0;
		offsetToLine = Vector3.zero;
		if (speed > 0f)
		{
			transform.position = multiLinePath.linePaths[0].lowerPointWorldSpace;
		}
		else
		{
			transform.position = multiLinePath.linePaths[0].higherPointWorldSpace;
		}
	}

	public Vector2 GetMoveDirection()
	{
		// The current segment's direction, reversed for negative speed.
		return Mathf.Sign(speed) * multiLinePath.linePaths[currentPathId].lowerToHigher.normalized;
	}
}
