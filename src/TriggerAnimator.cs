using UnityEngine;
using System.Collections;
using MiniatureTools;

/// <summary>
/// Plays an animation on an object that has an Animator and target state name as being set in the inspector.
/// </summary>
public class TriggerAnimator : TriggerBehaviour 
{
    public string animationStateToPlay = string.Empty;
    public Animator animator = default(Animator);
	public bool playOnce = true;
	[HideWhenTrue("playOnce")]
	public bool disableAnimatorOnStop;

	private bool isPlaying;
	private float animationLength;

	public override bool TriggerQuickTap()
	{
		if(isPlaying)
			return false;
		else
		{
			PlayAnimation();
			return true;
		}
	}

	public void PlayAnimation()
	{
		if(isPlaying)
			return;

		if(animator == null)
			return;

		if(!animator.gameObject.activeSelf)
			animator.gameObject.SetActive(true);

		// Playing is allowed only while not already playing; with playOnce, isPlaying never
		// resets, so later taps return false.
		animator.Play(animationStateToPlay);

		isPlaying = true;
		currentValue = 1f;

		if(!playOnce)
		{
			// optimize a bit - no reason why a constant animator should need to calculate the length from animation asset every play
			if(animationLength == 0f)
				animationLength = AnimationTools.GetAnimationLength(animator, animationStateToPlay);
			// Started by name so it runs as a string-based coroutine on this behaviour.
			StartCoroutine("ResetIsPlaying");
		}
	}

	IEnumerator ResetIsPlaying()
	{
		yield return new WaitForSeconds(animationLength);
		isPlaying = false;
		currentValue = 0f;

		// Only on the repeatable path, since this coroutine only runs when playOnce is off.
		if(disableAnimatorOnStop)
			animator.gameObject.SetActive(false);
	}
}
