/*
 * Wiggles the object on quick tap by adding a motion component for a while. After loopTime seconds
 * it restores the original rotation or position and removes the component. isWiggling blocks
 * overlapping wiggles.
 */
using UnityEngine;
using System.Collections;

public class TriggerWiggle : TriggerBehaviour {
	public WiggleType wiggleType;
	public float loopTime = 0.5f;
	public float wiggles = 2.5f;

	private bool isWiggling;

	public enum WiggleType {
		Rotational, Directional, Shake
	}

	void Start () {
	}

	void Update() {

	}



	public override bool TriggerQuickTap() {
		if (isWiggling) return false;

		// Only Rotational and Directional have a branch. For any other type no coroutine starts,
		// yet the tap returns true.
		switch (wiggleType) {
			case WiggleType.Rotational:
				StartCoroutine(RotationalWiggle());
				break;
			case WiggleType.Directional:
				StartCoroutine(DirectionalWiggle());
				break;
		}	
		return true;
	}

	IEnumerator RotationalWiggle() {
		isWiggling = true;
		Quaternion orgRot = transform.rotation;

		Rotator rotator = gameObject.AddComponent<Rotator>();
		rotator.baseAngle = 0;
		rotator.sineAngle = 5;
		// The motion's period is loopTime divided by the wiggle count: 0.5 / 2.5 gives 0.2
		// seconds, so 2.5 cycles fit within the wait.
		rotator.loopTime = loopTime / wiggles;
		rotator.clockwise = false;

		yield return new WaitForSeconds(loopTime);

		transform.rotation = orgRot;
		Destroy(rotator);
		isWiggling = false;
	}

	IEnumerator DirectionalWiggle() {
		isWiggling = true;
		Vector3 orgPos = this.transform.position;

		MoveOnSinus sinus = gameObject.AddComponent<MoveOnSinus>();
		sinus.angle = 0;
		sinus.loopTime = loopTime / wiggles;
		sinus.height = 0.04f;
		sinus.addRandomOffset = false;

		yield return new WaitForSeconds(loopTime);

		this.transform.position = orgPos;
		Destroy(sinus);
		isWiggling = false;
	}
}
