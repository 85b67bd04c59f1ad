/*
 * Sends a queue of child vehicles across the red-to-green line one at a time, in child order.
 * Start records every child and the red-to-green vector. Drive requests are honoured only for the
 * vehicle whose index matches drivableVehicle, which then advances and wraps. Each drive is a
 * coroutine that moves the vehicle every frame by speed scaled by driveCurve; a vehicle that ends
 * fully past the green point is moved back by the whole line and driven again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniatureTools;

public class TrafficJam : MonoBehaviour
{
	public class JamVehicle
	{
		public Transform transform;
		public Bounds bounds;


		public JamVehicle(Transform t)
		{
			transform = t;
			var spriteRenderers = transform.GetComponentsInChildren<SpriteRenderer>();
			// Starts from the first child sprite's bounds, so a vehicle needs at least one
			// SpriteRenderer with a sprite; only extents.x is read later.
			bounds = spriteRenderers[0].sprite.bounds;
			foreach (var sr in spriteRenderers)
			{
				bounds.Encapsulate(sr.sprite.bounds);
			}
		}
	}

	public float speed = 1f;
	public Vector2 redPointInWorldSpace;
	public Vector2 greenPointInWorldSpace;
	public AnimationCurve driveCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	/// <summary>
	/// An index into vehicles, so it follows child order; 0 means the first child drives first.
	/// </summary>
	public int drivableVehicle = 0;
	private Vector3 redToGreen;
	private Vector3 dirRedToGreen;
	private Vector3[] offsetToLine;
	private List<JamVehicle> vehicles = new List<JamVehicle>();
	private bool allowDriving = true;

	private void Start()
	{
		redToGreen = greenPointInWorldSpace - redPointInWorldSpace;
		dirRedToGreen = redToGreen.normalized;
		for (int i = 0; i < transform.childCount; i++)
		{
			vehicles.Add(new JamVehicle(transform.GetChild(i)));
		}
	}

	public void SetAllowDriving(bool allow)
	{
		allowDriving = allow;
	}

	public void DriveNextVehicle()
	{
		DriveJamVehicle(vehicles[drivableVehicle]);
	}

	public void DriveVehicle(Transform vehicle)
	{
		JamVehicle jamVehicle = null;
		foreach (var jv in vehicles)
		{
			if (jv.transform == vehicle)
			{
				jamVehicle = jv;
				break;
			}
		}
		if (jamVehicle != null)
		{
			DriveJamVehicle(jamVehicle);
		}
	}

	private void DriveJamVehicle(JamVehicle v)
	{
		if (!allowDriving)
			return;
		// Requests for any other vehicle are ignored. With three vehicles and drivableVehicle 2,
		// driving it resets the index to 0.
		if (vehicles.IndexOf(v) == drivableVehicle)
		{
			drivableVehicle++;
			if (drivableVehicle >= vehicles.Count)
			{
				drivableVehicle = 0;
			}
			// The index advances before the coroutine starts, so the next vehicle can be sent
			// while this one is still moving.
			StartCoroutine(DoDriveVehicle(v));
		}
	}

	private IEnumerator DoDriveVehicle(JamVehicle vehicle)
	{
		// Translate uses local space by default; the default curve gives 0 at t=0, so the first
		// frame does not move.
		vehicle.transform.Translate(driveCurve.Evaluate(0f) * dirRedToGreen * speed * Time.deltaTime);
		yield return new WaitForEndOfFrame();
		float t = 0f;
		// Runs until t passes the last key's time; with the default ease-in-out curve that is 1
		// second and covers about 0.5 × speed units.
		while (t < driveCurve[driveCurve.length - 1].time)
		{
			t += Time.deltaTime;
			vehicle.transform.Translate(driveCurve.Evaluate(t) * dirRedToGreen * speed * Time.deltaTime);
			yield return new WaitForEndOfFrame();
		}
		// Only x is compared: the vehicle's left edge (position.x minus extents.x) must lie beyond
		// green.x.
		if (vehicle.transform.position.x - vehicle.bounds.extents.x > greenPointInWorldSpace.x)
		{
			vehicle.transform.Translate(-redToGreen);
			// The repeat drive does not check allowDriving or drivableVehicle.
			StartCoroutine(DoDriveVehicle(vehicle));
		}
	}
}
