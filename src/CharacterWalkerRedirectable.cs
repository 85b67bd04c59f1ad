/*
 * A walker that, on reaching the end of its path, first tells its current selector so it can be
 * redirected. It then fires the usual end event and handling.
 */
using UnityEngine;

public class CharacterWalkerRedirectable : CharacterWalker
{
	public LinePathSelector currentSelector;
	[System.NonSerialized] public bool walkingForward = true;

	private void Start() {
		if (currentSelector == null) {
			UnityEngine.Debug.LogWarning("This Redirectable walker doesn't have a selector!", this.gameObject);
		}
	}

	protected override void OnPathEnd() {
		if (currentSelector != null) {
			// The selector runs first, so it can change the path or set walkAfterEndInvoke before
			// the base handling reads them.
			currentSelector.ArrivedAtEnd(this);
		}

		base.OnPathEnd();
	}
}
