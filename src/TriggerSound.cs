/*
 * Sound trigger that adds a press sound and a release sound to the inherited quick-tap sound. The
 * release sound plays only when the press lasted past the quick-tap threshold. For controllers
 * this is measured as elapsed time since the tap started; for touch it is read from the input
 * state.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerSound : TriggerSoundQuickTap {
	public Sound soundOnDown;
	public Sound soundOnUp;

	public override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// Warns only when all three sound names are empty, so setting any one of them silences the
	/// warning.
	/// </summary>
	protected override void CheckForEmptySounds() {
		if (string.IsNullOrEmpty(soundOnQuickTap.name) && string.IsNullOrEmpty(soundOnDown.name) && string.IsNullOrEmpty(soundOnUp.name)) {
			Debug.LogWarning("This sound trigger doesn't have any sounds!", this.gameObject);
		}
	}

	public override bool TriggerDown() {
		return PlaySound(soundOnDown);
	}

	public override bool TriggerUp() {
		if (ApplicationManager.currentInputType == InputType.Controller) {
			if (Time.time - InteractionManager.instance.tapStartTime > Inp.quickTapTime) {
				return PlaySound(soundOnUp);
			}
		} else if (Inp.ut.firstIsPastQuickTap) {
			return PlaySound(soundOnUp);
		}
		return false;
	}
}
