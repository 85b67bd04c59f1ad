/*
 * Moves a character up and down a path as a swimmer. It hides the body and legs, and takes over
 * the animation as a custom one so the randomizer leaves it alone. At each end of the path it
 * reverses direction, waits 0.5 to 3.5 seconds while idle, then plays the swim state that matches
 * the sign of speed.
 */
using UnityEngine;

[RequireComponent(typeof(Character))]
public class CharacterSwimmer : MonoBehaviour {

	public LinePath path;

	private bool pause = false;
	private float unpauseTime;
	public bool swimming = true;
	public float speed = 0.2f;
	private Character character;

	private void Awake() {
		character = GetComponent<Character>();
		character.hasCustomAnimation = true;
		character.customAnimationName = GetAnimationState();
		character.body.enabled = false;
		character.legL.enabled = false;
		character.legR.enabled = false;
		// The starting direction is random. The sign of speed picks both the direction along the
		// path and SwimUp or SwimDown.
		speed = Random.value > 0.5f ? speed : -speed;
	}

	private void OnEnable() {
		UpdateAnimation();
	}

	private void Update() {
		if (!swimming) {
			return;
		}

		if (pause) {
			if (Time.time < unpauseTime) {
				return;
			}
			else {
				pause = false;
				UpdateAnimation();
			}
		}

		Vector3 newPos = transform.position;
		// GetNextPosition writes the candidate position into newPos and reports whether the end of
		// the path was reached. At the end, the position is left unchanged.
		bool atEnd = path.GetNextPosition(ref newPos, speed);

		if (atEnd) {
			speed = -speed;
			pause = true;
			unpauseTime = Time.time + 0.5f + Random.value * 3f;
			UpdateAnimation();
		}
		else {
			transform.position = newPos;
		}
	}

	private void UpdateAnimation() {
		character.PlayAnimation(GetAnimationState());
	}

	private string GetAnimationState() {
		if (pause) {
			return "Idle";
		}
		else {
			if (speed < 0f) {
				return "SwimDown";
			}
			else if (speed > 0f) {
				return "SwimUp";
			}
			else {
				return "Idle";
			}
		}
	}
}
