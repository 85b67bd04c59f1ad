/*
 * Deactivates this GameObject at Awake in translation builds unless enableIfTranslationBuild is
 * set; alwaysEnableInEditor skips this check in the editor.
 */
using UnityEngine;

public class SettingsDependentEnabler : MonoBehaviour {
	public bool alwaysEnableInEditor;
	public bool enableIfTranslationBuild;

	void Awake () {
		if (Application.isEditor && alwaysEnableInEditor) {
			return; // No point in doing the rest.
		}
		if (Sett.ings && Sett.ings.translationBuild && !enableIfTranslationBuild) {
			gameObject.SetActive(false);
		}
	}
}
