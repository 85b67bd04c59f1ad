/*
 * Settings singleton that persists across scenes, reached through Sett.ings, which other code here
 * tests before use.
 */
using UnityEngine;

public class Sett : MonoBehaviour {
	public static Sett ings;
	
	[Header("Content")]
	public bool unlockAllInAppPurchaseContent;

	[Header ("Hacks")]
	public bool playOpenScene;
	public Findable.Set targetSetInEditor;
	public bool unlockAllLevels;
	public bool enableDebugShortkeys;
	public bool allowAnyZoomAndPosition;
	public bool hideInterface;

	[Header("Language")]
	public bool translationBuild;

	[Header("Events")]
	public bool eventMode;

	void Awake() {
		// A later copy destroys its own GameObject, so the first instance stays in ings across
		// scene loads.
		if (ings != null && ings != this) {
			Destroy(gameObject);
			return;
		}
		ings = this;
		GameObject.DontDestroyOnLoad(gameObject);
	}

	void Update() {
		// Holding D, F and G while pressing H turns debug shortkeys on; nothing here turns them
		// off.
		if (!enableDebugShortkeys && Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.F) && Input.GetKey(KeyCode.G) && Input.GetKeyDown(KeyCode.H)) {
			enableDebugShortkeys = true;
		}
	}
}
