/*
 * Toggle that refuses taps while at 1. Once switched to 1, it toggles itself back after a random
 * delay, 3 to 6 seconds by default.
 */
using UnityEngine;

public class TriggerToggleActiveAutoBack : TriggerToggleActive {
	float backTime;
	public float minAutoBackTime = 3;
	public float maxAutoBackTime = 6;

	void Update() {
		if (currentValue == 1 && Time.time > backTime) {
			base.TriggerQuickTap();
		}
	}

	public override bool TriggerQuickTap() {
		if (currentValue == 1) return false;

		backTime = Time.time + minAutoBackTime + (maxAutoBackTime - minAutoBackTime) * Random.value;
		return base.TriggerQuickTap();
	}
}
