/*
 * Randomizes only the characters listed in the inspector, and never claims the static instance.
 * Because it is not that instance, an empty swap list leaves the listed characters' animations
 * untouched.
 */
using UnityEngine;

public class CharacterRandomizerSelect : CharacterRandomizer {

	public Character[] selectedCharacters;

	protected override void SetSingleton() {
		// don't
	}

	protected override void FindCharacters() {
		characters = selectedCharacters;
	}

	/// <summary>
	/// Any null entry disables this component, so Unity stops calling its Update and OnEnable. The
	/// message is logged once for each null entry.
	/// </summary>
	protected override void ValidateCharacters() {
		foreach (Character character in characters) {
			if (character == null) {
				UnityEngine.Debug.Log("This Randomizer has empty characters! Not executing.", this.gameObject);
				this.enabled = false;
			}
		}
	}

	private void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;

		if (selectedCharacters.Length == 0) {
			return;
		}
		foreach (Character character in selectedCharacters)	{
			if (character != null)
				Gizmos.DrawWireSphere(character.transform.position, 0.1f);
		}
	}
}
