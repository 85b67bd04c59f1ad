/*
 * Plays an interval sound when a value fed into it moves by more than a threshold, or lands
 * exactly on 0, 1 or -1.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerSoundAtIntervals : TriggerSound {
	public Sound soundOnInterval;
	public float triggerAtDeltaValue = 0.2f;

	protected override void CheckForEmptySounds() {
		if (string.IsNullOrEmpty(soundOnInterval.name)) {
			Debug.LogWarning("This sound on interval trigger doesn't have a sound on interval!", this.gameObject);
		}
	}

	/// <summary>
	/// currentValue updates only when a sound is due, so small steps add up: with threshold 0.2 and
	/// a stored 0, feeding 0.1 and then 0.2 triggers nothing, and 0.3 triggers because 0.3 &gt;
	/// 0.2. No sound plays while the time since level load is still zero.
	/// </summary>
	public void SetCurrentValue(float newCurrentValue) {
		if (
		    Mathf.Abs(currentValue - newCurrentValue) > triggerAtDeltaValue					// value changed to much between last value so play interval sound
		    || (currentValue != 0 && newCurrentValue == 0)
		    || (currentValue != 1 && newCurrentValue == 1 )
		    || (currentValue != -1 && newCurrentValue == -1 )
		) {
			currentValue = newCurrentValue;
			if (Time.timeSinceLevelLoad != 0) {
				PlaySound(soundOnInterval);
			}
		}
	}
}
