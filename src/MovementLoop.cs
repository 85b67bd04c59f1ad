/*
 * Moves the object along a fixed direction until it has covered travelDistance, fires onEnd, then
 * jumps back to where the run began. When timeAfterLoop allows, it then waits a random time before
 * the next run. onStart fires at the beginning of each run, and the progress fraction is written
 * to the inherited currentValue.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class MovementLoop : ValueBehaviour
{
	[Range(0,360)]
	public float direction = 0;

	private float currentDistance = 0;
	[FormerlySerializedAs("dieDistance")]
	public float travelDistance = 1;
	public float speed = 0.5f;

	private float speedMultiplier = 1;

	[MinMax(0, 30)]
	public Vector2 timeAfterLoop = Vector2.zero;
	public bool randomOffsetOnStart = false;
	private float startTime = 0;


	public UnityEvent onStart = new UnityEvent();
	public UnityEvent onEnd = new UnityEvent();

	void Start()
	{
		// Without randomOffsetOnStart, startTime stays 0 and the first run begins at once.
		if (randomOffsetOnStart) startTime = Time.time + (timeAfterLoop.x + (timeAfterLoop.y - timeAfterLoop.x) * Random.value);
	}

	void Update()
	{
		if (Time.time < startTime) return;
		if (currentDistance >= travelDistance) return;
		if (speed == 0 || speedMultiplier == 0) return;

		// The distance is exactly 0 only before the first step of a run, so onStart fires once per
		// run.
		if(currentDistance==0) onStart.Invoke();

		float fDelta = Time.deltaTime * speed * speedMultiplier;
		currentDistance += fDelta;
		// For example, a travelDistance of 2 with 0.5 covered gives 0.25.
		currentValue = currentDistance / travelDistance;

		transform.Translate(fDelta * MiniatureTools.MathVector.ToVector3(direction));

		if (currentDistance >= travelDistance)
		{
			onEnd.Invoke();

			// Steps back by the full distance covered, including any overshoot past
			// travelDistance, so every run restarts from the same point.
			transform.Translate((-currentDistance) * MiniatureTools.MathVector.ToVector3(direction));
			currentDistance = 0;
			currentValue = 0;

			// With timeAfterLoop.y at 0, startTime is not moved and the next run starts on the
			// next frame. Otherwise the delay is uniform between x and y seconds.
			if (timeAfterLoop.y > 0) startTime = Time.time + timeAfterLoop.x + (timeAfterLoop.y - timeAfterLoop.x) * Random.value;
		}
	}

	public void SetSpeedMultiplier(float m)
	{
		speedMultiplier = m;
	}

	public void SelfDestruct()
	{
		GameObject.Destroy(gameObject);
	}

	void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(transform.position, transform.position + transform.TransformDirection(MiniatureTools.MathVector.ToVector3(direction)) * travelDistance);
	}
}
