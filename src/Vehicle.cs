/*
 * Moves the object along a LinePath at a signed speed, where the sign selects the direction, and
 * reacts whenever the path reports its end. Without backAndForth it jumps back by the line's
 * length, optionally after a random pause, and fires onEnd. With backAndForth it reverses speed,
 * optionally after a pause. backAndForthOnce adds a two-leg mode: the first end marks wentForth,
 * and the second end stops, reverses and fires onEnd. Pauses work by zeroing speed, which makes
 * Update return early.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class Vehicle : MonoBehaviour
{
	public LinePath path;
	public bool isDriving = true;
	public float speed = 1f;
	/// <summary>
	/// Set by SetSpeedMultiplier; 0 halts movement without changing speed or its sign.
	/// </summary>
	private float multiplier = 1f;

	public bool pauseAtEnd;
	[HideWhenFalse("pauseAtEnd")]
	public float maxPauseTime = 10f;

	public bool backAndForth;

	[HideWhenFalse("backAndForth")]
	public bool backAndForthOnce;
	private bool wentForth = false;
	public UnityEvent onEnd;

	private void Start()
	{
		if (path == null)
		{
			Debug.LogError("This Vehicle doesn't have a path!", gameObject);
			enabled = false;
			return;
		}
	}

	private void Update()
	{
		if (!isDriving || speed == 0f || multiplier == 0f)
			return;

		Vector3 position = transform.position;
		float finalSpeed = speed * multiplier;
		// The position is advanced in place; the return value is treated as reaching the end of
		// the line.
		bool endLine = path.GetNextPosition(ref position, finalSpeed);
		transform.position = position;

		if (!endLine)
			return;

		if (backAndForth)
		{
			// Second end of a once-trip: stops driving and flips speed so that re-enabling drives
			// back the other way.
			if (backAndForthOnce && wentForth)
			{
				isDriving = false;
				wentForth = false;
				speed = -speed;
				onEnd.Invoke();
			}
			else
			{
				if (pauseAtEnd)
				{
					// The pause is random in [0, maxPauseTime]; wentForth below is set right away,
					// not after the pause.
					StartCoroutine(WaitAndGoBack(Random.value * maxPauseTime));
				}
				else
				{
					speed = -speed;
				}
				// In once mode onEnd fires only at the return end; otherwise it fires at each end.
				if (backAndForthOnce)
				{
					wentForth = true;
				}
				else
				{
					onEnd.Invoke();
				}
			}
		}
		else
		{
			if (pauseAtEnd)
			{
				StartCoroutine(WaitAndTeleport(Random.value * maxPauseTime));
			}
			else
			{
				TeleportToStart();
			}
			onEnd.Invoke();
		}
	}

	private void TeleportToStart()
	{
		// Positive speed moves from the lower point toward the higher point (as the gizmo shows),
		// so it finishes at the higher end and jumps back by -lowerToHigher.
		if (speed > 0f)
		{
			transform.Translate(-path.lowerToHigher, Space.World);
		}
		else
		{
			transform.Translate(path.lowerToHigher, Space.World);
		}
	}

	public void ToggleDriving(bool drive)
	{
		isDriving = drive;
	}

	public void SetSpeedMultiplier(float m)
	{
		multiplier = m;
	}

	private IEnumerator WaitAndTeleport(float waitTime)
	{
		// Zero speed makes Update return early during the wait; the saved speed overwrites any
		// change made meanwhile.
		float origSpeed = speed;
		speed = 0f;
		yield return new WaitForSeconds(waitTime);
		speed = origSpeed;
		TeleportToStart();
	}

	private IEnumerator WaitAndGoBack(float waitTime)
	{
		float origSpeed = speed;
		speed = 0f;
		yield return new WaitForSeconds(waitTime);
		speed = -origSpeed;
	}

	public void FlipSprite()
	{
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		renderer.flipX = !renderer.flipX;
	}

	public void ResetBackAndForth()
	{
		wentForth = false;
	}

	private void OnDrawGizmosSelected()
	{
		if (path == null)
			return;
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(path.lowerPointWorldSpace, path.higherPointWorldSpace);

		if (speed == 0)
			return;
		// Red arrow shows the current direction, |speed| units long.
		Vector3 dir = (path.higherPointWorldSpace - path.lowerPointWorldSpace).normalized;
		dir = speed > 0 ? dir : -dir;
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position, transform.position + dir * Mathf.Abs(speed));
	}
}
