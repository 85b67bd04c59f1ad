/*
 * Walks a character along a straight path by changing its position each frame. The walking look
 * comes from Animator floats, with the Idle state forced as a custom animation. Update counts down
 * to random pauses, moves the character, and at each end fires an event, then turns back,
 * teleports or stops. Pauses run as a coroutine that stops walking for four seconds.
 * UpdateAnimation keeps the Animator floats and the sprite sorting in step with walking and the
 * sign of speed.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class CharacterWalker : MonoBehaviour {

	public LinePath path;
	public bool walking = true;
	public float speed = 0.2f;
	public bool walkBackAndForth = true;
	[HideWhenFalse("walkBackAndForth")] public bool walkBackAndForthOnce = false;
	[HideWhenTrue("walkBackAndForth")] public bool teleportBack = false;
	private bool walkedBack = false;

	public bool pauseAtRandom = true;
	[HideWhenFalse("pauseAtRandom")] public float minTimeUntilPause = 2f;
	[HideWhenFalse("pauseAtRandom")] public float maxTimeUntilPause = 10f;
	[HideWhenFalse("pauseAtRandom")] public bool randomDirectionAfterPause = true;
	private float timeUntilPause;
	public UnityEvent onWalkerAtEnd;
	/// <summary>
	/// A listener of onWalkerAtEnd can set this to skip the turn, teleport or stop for that one
	/// end. It is cleared right after being read.
	/// </summary>
	[System.NonSerialized] public bool walkAfterEndInvoke;

	private Animator animator;
	private Character character;

	private void Awake() {
		animator = GetComponent<Animator>();
		character = GetComponent<Character>();
		character.hasCustomAnimation = true;
		character.customAnimationName = "Idle";
		character.PlayAnimation("Idle");
	}

	private void OnEnable() {
		if (path == null) {
			UnityEngine.Debug.LogError("This Walker has no path!", this.gameObject);
			this.enabled = false;
			return;
		}
		if (pauseAtRandom) {
			// For example, with min 2 and max 10 and a random value of 0.5, the walker pauses
			// after 6 seconds.
			timeUntilPause = minTimeUntilPause + Random.value * (maxTimeUntilPause - minTimeUntilPause);
		}
		if (walking) {
			UpdateAnimation();
		}
	}

	private void Update() {
		if (walking == false) {
			return;
		}

		if (pauseAtRandom) {
			timeUntilPause -= Time.deltaTime;

			if (timeUntilPause <= 0f) {
				speed = randomDirectionAfterPause ? (Random.value > 0.5f ? speed : -speed) : speed;
				// StartCoroutine runs StopWalking straight away, so walking is already false on
				// the next frame and this branch does not start a second pause. The timer stays at
				// or below zero until the coroutine resets it.
				StartCoroutine(WaitAndContinueWalking());
				return;
			}
		}

		Vector3 newPos = transform.position;

		bool atEnd = path.GetNextPosition(ref newPos, speed);

		if (atEnd) {
			OnPathEnd();
			if (walkAfterEndInvoke) {
				walkAfterEndInvoke = false;
				return;
			}
			// In the once mode the first end turns the walker back after a pause, and the second
			// end stops it. OnPathEnd runs before walkedBack is set, so the event fires only at
			// the second end.
			if (walkBackAndForth) {
				speed *= -1;

				if (walkBackAndForthOnce) {
					if (!walkedBack) {
						walkedBack = true;
						StartCoroutine(WaitAndContinueWalking());
					}
					else {
						StopWalking();
					}
				}
				else {
					StartCoroutine(WaitAndContinueWalking());
				}
			}
			else if (teleportBack) {
				// Positive speed heads toward the higher point, as the gizmo shows, so the walker
				// is shifted against its travel direction by the lowerToHigher vector.
				if (speed > 0) {
					transform.Translate(-path.lowerToHigher);
				}
				else {
					transform.Translate(path.lowerToHigher);
				}
			}
			else {
				StopWalking();
			}
		}
		else {
			transform.position = newPos;
		}
	}

	/// <summary>
	/// Called at every path end before the turn-back handling. It skips the event at the first end
	/// of a once-back-and-forth walk.
	/// </summary>
	protected virtual void OnPathEnd() {
		if (walkBackAndForth && walkBackAndForthOnce && walkedBack == false) {
			// don't invoke the event.
		}
		else {
			onWalkerAtEnd.Invoke();
		}
	}

	private IEnumerator WaitAndContinueWalking() {
		StopWalking();
		yield return new WaitForSeconds(4f);
		StartWalking();

		// The timer is reset only when this pause came from it, so end-of-path pauses do not
		// shorten the next random pause.
		if (pauseAtRandom && timeUntilPause <= 0f) {
			timeUntilPause = minTimeUntilPause + Random.value * (maxTimeUntilPause - minTimeUntilPause);
		}
	}

	public void UpdateAnimation() {
		if (walking) {
			if (path.isHorizontal) {
				// Only the sign of speed matters here. The walking tempo goes in walkSpeed as four
				// times its absolute value.
				animator.SetFloat("speedLeftRight", speed > 0 ? 1f : -1f);
			}
			else {
				animator.SetFloat("speedUpDown", speed > 0 ? 1f : -1f);
			}
		}
		else {
			animator.SetFloat("speedLeftRight", 0f);
			animator.SetFloat("speedUpDown", 0f);
		}
		animator.SetFloat("walkSpeed", Mathf.Abs(speed * 4f));
		OnSort();
	}

	/// <summary>
	/// On vertical paths, positive speed draws the arms, head and left leg one step behind the
	/// body. Negative speed brings the arms and head in front. The right leg is always two steps
	/// behind. Horizontal paths keep their existing order.
	/// </summary>
	public void OnSort() {
		if (path.isHorizontal) {
		}
		else {
			if (speed > 0f) {
				character.legL.sortingOrder = character.body.sortingOrder-1;
				character.legR.sortingOrder = character.body.sortingOrder - 2;
				character.armL.sortingOrder = character.body.sortingOrder - 1;
				character.armR.sortingOrder = character.body.sortingOrder - 1;
				character.head.sortingOrder = character.body.sortingOrder - 1;
			}
			else {
				character.legL.sortingOrder = character.body.sortingOrder - 1;
				character.legR.sortingOrder = character.body.sortingOrder - 2;
				character.armL.sortingOrder = character.body.sortingOrder + 1;
				character.armR.sortingOrder = character.body.sortingOrder + 1;
				character.head.sortingOrder = character.body.sortingOrder + 1;
			}
		}
	}

	public void InvertSpeed() {
		speed *= -1f;
		UpdateAnimation();
	}

	public void StartWalking() {
		walking = true;
		UpdateAnimation();
	}

	public void ResetWalkedBack() {
		walkedBack = false;
	}

	public void StopWalking() {
		walking = false;
		UpdateAnimation();
	}

	private void OnDrawGizmosSelected() {
		if (path == null) {
			return;
		}

		// Draw path line.
		Gizmos.color = Color.blue;
		Gizmos.DrawLine(path.lowerPointWorldSpace, path.higherPointWorldSpace);

		if (speed == 0f) {
			return;
		}

		// Draw direction line.
		Vector3 lineDirection = (path.higherPointWorldSpace - path.lowerPointWorldSpace).normalized;
		lineDirection = speed > 0 ? lineDirection : -lineDirection;
		Gizmos.color = Color.red;
		// The red line points the way the walker moves, and its length equals the speed.
		Gizmos.DrawLine(transform.position, transform.position + lineDirection * Mathf.Abs(speed));
	}
}
