using UnityEngine;
using System.Collections;
using UnityEngine.Events;

/// <summary>
/// A trigger behaviour that evaluates values on an animation curve over an adjustable length of time,
/// sending the value to whatever target it's being linked to.
/// </summary>

public class TriggerAnimationCurve : TriggerBehaviour
{
	public ValueBehaviour.SendValueEvent sendValue;

	// per setting animation values
	public AnimationCurve curveForward = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	public AnimationCurve curveBackward = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);

	// overriding animation length? if so, sample the curve at different speed to still hit the ends
	public bool overrideLength = true;
	[HideWhenFalse("overrideLength")]
	public float animationLength = 1f;
	[HideWhenFalse("overrideLength")]
	public float maxRandomLengthOffset;


	// play only up until end point & disable trigger
	public bool interactForwardOnly;
	// after forward animation, automatically animate back after a set delay, and disable interaction
	public bool autoAnimateBack;
	[HideWhenFalse("autoAnimateBack")]
	public float autoAnimateTime = 5f;

	// is this a nonspecific value over time or should it target an isolated value?
	public bool sendValueChange;

	private bool played;
	private bool isPlaying;

	// should this auto-animate on awake?
	public bool playOnAwake;

	// other behaviours might want to extend on this animation behaviour by sequencing it after another
	public UnityEvent onForwardEnd; // happens only when played as forward in all cases
	public UnityEvent onBackwardEnd; // happens in played backward or when auto-animating back

	void Awake()
	{
		// Shortens the length by up to maxRandomLengthOffset, never lengthens it. Length 1 with
		// offset 0.4 and Random.value 0.25 gives 1 - (0.4 - 0.1) = 0.7.
		if(maxRandomLengthOffset > 0f)
			animationLength -= maxRandomLengthOffset - (Random.value * maxRandomLengthOffset);
	}

	void Start()
	{
		// Sends the start of the forward curve at once so targets begin in the resting state
		// before any tap.
		sendValue.Invoke(curveForward.Evaluate(0f));

		if(playOnAwake)
			Trigger();
	}

	public override bool TriggerQuickTap()
	{
		// Forward-only triggers refuse after the first play until ReEnable clears played.
		if(interactForwardOnly && played)
			return false;

		if(isPlaying)
			return false;

		if(played)
		{
			played = false;
			StopAllCoroutines();
			// Playing back clears played first, so the next tap plays forward again.
			StartCoroutine(Animate(false, false));
		}
		else
		{
			played = true;
			// played is set before the coroutine so a tap during playback is blocked by isPlaying,
			// not treated as a backward tap.
			StartCoroutine(Animate(true, autoAnimateBack));
		}

		return true;
	}

	public void Trigger()
	{
		TriggerQuickTap();
	}

	public void ReEnable()
	{
		played = false;
	}

	IEnumerator Animate(bool forward, bool enableAutoAnimateBack = false)
	{
		isPlaying = true;
		AnimationCurve curve = forward ? curveForward : curveBackward;
		currentValue = 0f;

		// quick save of start values for moment's sake - we'll need these as reference
		float t = 0f;
		float v = curve.Evaluate(0f);
		float lastV = v;

		// when any animation starts, send the start point value of the curve
		if(!sendValueChange)
			sendValue.Invoke(v);

		// if length is overriden, the curve should be sampled at a different speed
		// to still hit the ends during animation!
		float stepScale = overrideLength ? 1f / animationLength : 1f;

		yield return new WaitForEndOfFrame();

		while(t < 1f)
		{
			// t is clamped to 1 so the final sample hits the curve end exactly, even on a long
			// frame.
			t += Time.deltaTime * stepScale;
			if(t > 1f)
				t = 1f;

			// fetch new value
			lastV = v;
			v = curve.Evaluate(overrideLength ? t * curve[curve.length - 1].time : t);


			// send value
			sendValue.Invoke(sendValueChange ? v - lastV : v);

			// save current value for toggling
			currentValue = forward ? t : 1f - t;

			yield return new WaitForEndOfFrame();
		}

        // Sends the last value again; in change mode the final delta was already sent.
        if(!sendValueChange)
            sendValue.Invoke(v);
		isPlaying = false;

		if(forward)
			onForwardEnd.Invoke();
		else
			onBackwardEnd.Invoke();

		// automatically animate back after a set time?
		if(autoAnimateBack && enableAutoAnimateBack)
		{
			// Interaction is free again during this wait since isPlaying is already false; a tap
			// now plays backward and stops this coroutine.
			yield return new WaitForSeconds(autoAnimateTime);
			played = false;
			StartCoroutine(Animate(false));
		}
	}
}
