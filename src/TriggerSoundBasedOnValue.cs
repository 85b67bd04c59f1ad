/*
 * Plays the inherited sounds only while a linked value lies within a range, by overriding the
 * shared play method.
 */
using UnityEngine;

public class TriggerSoundBasedOnValue : TriggerSound {
	public ValueBehaviour valueBehaviour;
	[MinMax(-1, 1)]
	public Vector2 triggerRange = new Vector2(0.7f, 1);

	void Start() {
		if (valueBehaviour == null) {
			Debug.LogWarning("No ValueBehaviour was entered here.", this);
		}
	}

	protected override bool PlaySound(Sound s) {
		if (!active || s == null || s.name == string.Empty) return false;
		if (valueBehaviour == null) {
			Debug.LogWarning("No ValueBehaviour was entered here.", this);
			return false;
		}
		// Both bounds are inclusive: with the default range 0.7 to 1, a value of 0.7 plays and
		// 0.69 does not.
		if (valueBehaviour.currentValue < triggerRange.x || valueBehaviour.currentValue > triggerRange.y) return false;

		SoundManager.PlaySound(s, this.transform.position, true);
		return true;
	}
}
