/*
 * Flips the active state of a list of objects on quick tap, optionally only once, and mirrors the
 * state in currentValue.
 */
using UnityEngine;


public class TriggerToggleActive : TriggerBehaviour {
	public GameObject[] objectsToToggle;

	public bool once;
	private bool wasTriggered = false;

	public bool disableOnAwake = true;

	void Awake() {
		if (disableOnAwake) {
			Invoke("DisableAll", 0f);			// invoke will make sure movement is available to other objects
			currentValue = 0;
		} else {
		    // currentValue is set to 1 only when every object is active; otherwise it is left
		    // unchanged.
		    bool allObjectsArEnabled = true;
		    for(int i = 0; i < objectsToToggle.Length; i++) {
		        if(!objectsToToggle[i].activeSelf) {
		            allObjectsArEnabled = false;
		            break;
		        }
		    }
		    if(allObjectsArEnabled) currentValue = 1;
		}
	}

	public override bool TriggerQuickTap() {
		if(wasTriggered && once) return false;

		wasTriggered = true;

		foreach (var obj in objectsToToggle) {
			bool setActive = obj.activeSelf ==false;
			obj.SetActive(setActive);
		}

        if (objectsToToggle.Length == 1) {           // if there's only one object, use it's active state as currentValue
            currentValue = objectsToToggle[0].activeSelf ? 1 : 0;
        } else {
            // With several objects, each one flips on its own, and currentValue simply alternates
            // between 0 and 1 regardless of the objects' individual states.
            currentValue = currentValue == 1 ? 0 : 1;
        }

        return true;
	}

	void DisableAll() {
		foreach (var obj in objectsToToggle) {
			obj.SetActive(false);
		}
	}
}
