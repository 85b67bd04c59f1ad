/*
 * Drives the object along a BezierPath by advancing the inherited currentValue, used as 0–1
 * progress, by deltaTime/pathDuration each frame and placing it at path.GetPoint. At either end it
 * fires onPointPass, then reverses when backAndForth is set, or else stops and fires onEnd.
 * Crossing a boundary between curves also fires onPointPass; this is detected through
 * lastCurrentValue, which the currentValue setter records. increaseSpeedEveryPoint speeds up each
 * later curve, and followRotation turns the object to match the path direction.
 */
using UnityEngine;
using UnityEngine.Events;
using MiniatureTools;

public class VehicleBezier : ValueBehaviour
{
	public bool isDriving = false;
	public BezierPath path;
	public float pathDuration = 2f;
	public bool followRotation;
	public bool backAndForth;
	[HideWhenTrue("backAndForth")]
	public bool increaseSpeedEveryPoint;
	public UnityEvent onPointPass;
	public UnityEvent onEnd;
	private bool goingForward = true;
	/// <summary>
	/// Captured only when followRotation is set at Start; turning it on later uses 0.
	/// </summary>
	private float startAngleRight = 0f;

	private void Start()
	{
		if (followRotation)
		{
			startAngleRight = base.transform.right.ToAngle();
		}
	}

	private void Update()
	{
		if (!isDriving)
			return;

		// pathDuration 2 gives 0.5 progress per second.
		float addDist = (Time.deltaTime / pathDuration);

		if (!backAndForth && increaseSpeedEveryPoint)
			addDist *= Mathf.Pow(1.5f, Mathf.Floor(currentValue * path.CurveCount));

		if (goingForward)
			currentValue += addDist;
		else
			currentValue -= addDist;
		

		if (currentValue >= 1f)
		{
			// Direction flips even without backAndForth; SetPositionOnBezier resets it to forward
			// in that mode.
			goingForward = false;
			currentValue = 1f;
			onPointPass.Invoke();
			if (!backAndForth)
			{
				isDriving = false;
				onEnd.Invoke();
			}
		}
		else if (currentValue <= 0f)
		{
			goingForward = true;
			currentValue = 0f;
			onPointPass.Invoke();
			if (!backAndForth)
			{
				isDriving = false;
				onEnd.Invoke();
			}
		}
		else if (lastCurrentValue > 0f &&
				lastCurrentValue < 1f &&
				Mathf.FloorToInt(lastCurrentValue * path.CurveCount) != Mathf.FloorToInt(currentValue * path.CurveCount))
		{
			// lastCurrentValue holds the value before this frame's step. With CurveCount 4, going
			// from 0.24 to 0.26 changes floor from 0 to 1 and fires. Values at exactly 0 or 1 are
			// excluded because the end branches above already fired.
			onPointPass.Invoke();
		}


		transform.position = path.GetPoint(currentValue);

		if (followRotation)
		{
			float angle = startAngleRight + path.GetDirection(currentValue).ToAngle();
			// Keep this in step with the same rotation code in SetPositionOnBezier.
			transform.rotation = Quaternion.AngleAxis(angle + 270, Vector3.forward);
		}
	}

	public void ToggleDriving(bool drive)
	{
		isDriving = drive;
	}

	public void SetPositionOnBezier(float position)
	{
		// Jumps without firing onPointPass or onEnd; out-of-range input clamps to an end.
		currentValue = Mathf.Clamp01(position);
		transform.position = path.GetPoint(currentValue);

		if (!backAndForth)
		{
			// In back-and-forth mode the current direction is kept.
			goingForward = true;
		}

		if (followRotation)
		{
			float angle = startAngleRight + path.GetDirection(currentValue).ToAngle();
			transform.rotation = Quaternion.AngleAxis(angle + 270, Vector3.forward);
		}
	}

	public void SetGoingForward(bool forward)
	{
		goingForward = forward;
	}

	public Vector2 GetMoveDirection()
	{
		return path.GetDirection(currentValue);
	}
}
