/*
 * Turns a character's skis or snowboard to face its direction of travel. LateUpdate measures the
 * heading from the change in position since the last frame, rounded to whole degrees. When the
 * heading changes it rotates the gear, moves the snow trail and plays the turn sound. The stored
 * heading also decides whether the head sprite is flipped.
 */
using UnityEngine;

[RequireComponent(typeof(Character))]
[RequireComponent(typeof(VehicleMultiLinePath))]
[RequireComponent(typeof(PlaySound))]
public class CharacterSkier : MonoBehaviour {

	public Character character;
	public PlaySound turnSound;
	public Transform[] skis;
	public Transform snowboard;
	public Transform snowTrail;

	private float lastDirection;
	private Vector3 lastPosition = Vector3.zero;
	private Quaternion lastRotation = Quaternion.identity; // only used for skiing uncontrollably.

	private void Start() {
		if (skis.Length == 0 && !snowboard) {
			UnityEngine.Debug.Log("This character is missing references to its skis or snowboard!", this.gameObject);
			this.enabled = false;
			return;
		}
	}

	private void LateUpdate() {
		if (transform.position != lastPosition) {
			// Rounding to whole degrees keeps small jitter from counting as a turn, so the sound
			// plays only when the rounded heading changes.
			float direction = MiniatureTools.MathVector.ToAngle(transform.position - lastPosition);
			direction = Mathf.Round(direction);
			lastPosition = transform.position;

			if (direction != lastDirection) {
				RotateGear(direction);
				turnSound.Play();
				lastDirection = direction;
			}
		}

		if (Mathf.Abs(lastDirection) > 90f) {
			character.head.flipX = false;
		}
		else {
			character.head.flipX = true;
		}

		// LateUpdate runs after the Animator, so reapplying the stored rotation every frame
		// overrides ski rotation written by this animation.
		if (character.customAnimationName == "SkiingUncontrollably") {
			RotateSkis(lastRotation);
		}
	}

	private void RotateGear(float direction) {
		// The gear is rotated 90 degrees more than the heading around the Z axis. The trail uses
		// 45 degrees more.
		Quaternion rot = Quaternion.AngleAxis(direction + 90f, Vector3.forward);
		RotateSkis(rot);
		lastRotation = rot;

		if (snowTrail != null) {
			if (skis.Length > 0) {
				// Placed midway between points 0.15 units along each ski's local Y axis.
				snowTrail.position = (skis[0].TransformPoint(0f, 0.15f, 0f) + skis[1].TransformPoint(0f, 0.15f, 0f)) * 0.5f;
			}
			else if (snowboard != null) {
				snowTrail.position = snowboard.TransformPoint(0f, 0.2f, 0f);
			}

			snowTrail.rotation = Quaternion.AngleAxis(direction + 45f, Vector3.forward);
		}
	}

	private void RotateSkis(Quaternion rot) {
		if (skis.Length > 0) {
			skis[0].rotation = rot;
			skis[1].rotation = rot;
		}
		else if (snowboard != null) {
			snowboard.rotation = rot;
		}
	}

	/// <summary>
	/// Unity editor callback that fills in references and a default quiet, 3D, non-interaction turn
	/// sound.
	/// </summary>
	private void Reset() {
		if (character == null) {
			character = this.GetComponent<Character>();
		}

		if (turnSound == null) {
			turnSound = this.GetComponent<PlaySound>();
			turnSound.sound = new Sound("Cut", true);
			turnSound.volume = 0.2f;
			turnSound.playIn3D = true;
			turnSound.isInteraction = false;
		}
	}
}
