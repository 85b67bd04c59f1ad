/*
 * Keeps an ambient source sounding while held. A press enables it and fades it in over 0.2
 * seconds, and a release fades it out over the same time. Optional one-shot sounds play on press
 * and release.
 */
using UnityEngine;

public class TriggerSoundWhileHolding : TriggerSound {
	public AmbientSource ambientToEnable;

	void Start() {
		// Warns when the source has a nonzero gap between plays. The source is then disabled so
		// that it stays silent until the first press.
		if (ambientToEnable.maxTimeBetweenPlays != 0) Debug.LogWarning("The ambient source this enables doesn't loop, giving this soundtrigger weird behaviour.", ambientToEnable.gameObject);
		ambientToEnable.enabled = false;
	}

	protected override void CheckForEmptySounds() {
		if (!ambientToEnable) {
			Debug.LogWarning("This sound trigger doesn't have any sounds!", this.gameObject);
		}
	}

	public override bool TriggerDown() {
		ambientToEnable.enabled = true;
		ambientToEnable.FadeIn(0.2f);

		if (soundOnDown.name != string.Empty) soundOnDown.PlayInWorld(this.transform.position);
		return true;
	}

	public override bool TriggerUp() {
		ambientToEnable.FadeOutToZeroInTime(0.2f);

		if (soundOnUp.name != string.Empty) soundOnUp.PlayInWorld(this.transform.position);
		return true;
	}
}
