/*
 * Starts or stops a set of sprite animators on quick tap. currentValue is set to 1 on a start and
 * 0 on a stop, and the matching event fires for each animator handled.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class TriggerSpriteSwapAnimator : TriggerBehaviour {
	public SpriteSwapAnimator[] animators;
	public bool onlyTriggerWhenStopped;
	public UnityEvent onAnimatorStart;
	public UnityEvent onAnimatorStopped;

	[FormerlySerializedAs("loop")]
	[FormerlySerializedAs("toggle")]
	[FormerlySerializedAs("triggerOnce")]
	public bool triggerMultipleTimes = true;
	bool triggered;

	public override bool TriggerQuickTap() {
		// With triggerMultipleTimes off, only the first tap that changes some animator counts, and
		// later taps return false.
		if (!triggerMultipleTimes && triggered) return false;

		bool triggeredAnimator = false;
		foreach (var a in animators) {
			// With onlyTriggerWhenStopped, playing animators are left running and only stopped
			// ones start. currentValue ends at the state of the last animator changed.
			if (a.playing && !onlyTriggerWhenStopped) {
				a.Stop();			// stop animation
				onAnimatorStopped.Invoke();
				currentValue = 0;
				triggered = true;
				triggeredAnimator = true;
			} else if (!a.playing) {
				onAnimatorStart.Invoke();
				a.Play();		// start animation
				currentValue = 1;
				triggered = true;
				triggeredAnimator = true;
			}
		}
		return triggeredAnimator;
	}
}
