/*
 * Collects the object's children at Awake. On tap it either flips all of them or, in one-by-one
 * mode, moves the single active child on to the next one, wrapping back to the first. Children can
 * start disabled, optionally keeping the first enabled as the starting point for one-by-one mode.
 */
using UnityEngine;

/// <summary>
/// Toggles all children.
/// </summary>
public class TriggerToggleChildrenActive : TriggerBehaviour {
	GameObject[] objectsToToggle;

	[HideWhenTrue("oneByOne")]
	public bool once;
	[HideWhenTrue("once")]
	public bool oneByOne;
	[HideWhenFalse("oneByOne")]
	public bool keepFirstEnabled;
	private bool wasActivated = false;

	public bool disableOnAwake = true;

	void Awake() {
		objectsToToggle = new GameObject[transform.childCount];
		for (int i = 0; i < transform.childCount; i++) {
			objectsToToggle[i] = transform.GetChild(i).gameObject;
		}

		if (disableOnAwake) {
			Invoke("DisableChildren", 0f);			// invoke will make sure movement is available to other objects
			currentValue = 0;
		} else {
			currentValue = 1;
		}
	}

	public override bool TriggerQuickTap() {
		if (objectsToToggle.Length == 0) return false;
		if (once && wasActivated) return false;

		if (oneByOne) {
			// Only the first child active in the hierarchy moves on. If none is active, nothing
			// changes and the tap still returns true. This mode leaves currentValue and
			// wasActivated untouched.
			for (int i = 0; i < objectsToToggle.Length; i++) {
				if (objectsToToggle[i].activeInHierarchy) {
					if (i < objectsToToggle.Length - 1) {
						objectsToToggle[i].SetActive(false);
						objectsToToggle[i + 1].SetActive(true);
					} else {
						objectsToToggle[i].SetActive(false);
						objectsToToggle[0].SetActive(true);
					}
					break;
				}
			}

		} else {
			foreach (var obj in objectsToToggle) {
				bool setActive = obj.activeSelf == false;
				obj.SetActive(setActive);
			}

			currentValue = currentValue == 1 ? 0 : 1;		// also works for is even or uneven multiple toggle objects
			wasActivated = true;
		}


		return true;
	}

	void DisableChildren() {
		for (int i = keepFirstEnabled ? 1 : 0; i < objectsToToggle.Length; i++) {
			objectsToToggle[i].SetActive(false);
		}
	}
}
