/*
 * Base sound trigger in which a quick tap plays one sound at the object's position through the
 * overridable PlaySound, which subclasses reuse.
 */
using UnityEngine;

public class TriggerSoundQuickTap : TriggerBehaviour {
	public Sound soundOnQuickTap;

	protected bool active = true;

	public virtual void Awake() {

	}

	protected virtual void CheckForEmptySounds() {
		if (string.IsNullOrEmpty(soundOnQuickTap.name)) {
			Debug.LogWarning("This sound trigger has an empty name!", this.gameObject);
		}
	}



	public override bool TriggerQuickTap() {
		return PlaySound(soundOnQuickTap);
	}

	/// <summary>
	/// Plays nothing and returns false when disabled through SetActive or when the sound is null or
	/// unnamed; otherwise returns true.
	/// </summary>
	protected virtual bool PlaySound(Sound s) {
		if (!active || s == null || s.name == string.Empty) return false;

		SoundManager.PlaySound(s, this.transform.position, true);
		return true;
	}

	public void SetActive(bool state) {
		active = state;
	}
}
