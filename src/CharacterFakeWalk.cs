/*
 * Sets Animator floats so a walking cycle plays without moving the object. The walk tempo, four
 * times speed, is set only once in Awake, so later changes to speed have no effect.
 */
using UnityEngine;

public class CharacterFakeWalk : MonoBehaviour {

	private Animator animator;
	public bool walking = true;
	public float speed = 0.2f;

	private void Awake() {
		animator = GetComponent<Animator>();
		if (walking) {
			StartWalking();
		}
		else {
			StopWalking();
		}
		animator.SetFloat("walkSpeed", speed * 4f);
	}

	public void StartWalking() {
		animator.SetFloat("speedLeftRight", 1f);
		walking = true;
	}

	public void StopWalking() {
		animator.SetFloat("speedLeftRight", 0f);
		walking = false;
	}

	public void ToggleWalking() {
		if (walking) {
			StopWalking();
		}
		else {
			StartWalking();
		}
	}


}
