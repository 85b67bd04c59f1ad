/*
 * Flips currentValue between 0 and 1 on each tap and broadcasts it, including once at Start.
 */
using UnityEngine;

public class TriggerSwitch : TriggerBehaviour {
	public SendValueEvent valueEvents;

	void Start() {
		valueEvents.Invoke(currentValue);
	}

	public override bool TriggerQuickTap() {
		currentValue = currentValue == 1 ? 0 : 1;
		valueEvents.Invoke(currentValue);
		return true;
	}
}
