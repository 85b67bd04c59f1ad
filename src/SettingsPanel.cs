/*
 * Drives the settings menu: on Awake it hides options the platform lacks and subscribes to
 * resolution, orientation and input-type events, and each time it is enabled it reloads slider
 * positions and toggle labels from PlayerPrefs2 and other managers. Button and slider callbacks
 * store the new value, push it to any live scene object such as CameraControls or TargetsPanel,
 * then refresh the matching label. Three views share the panel (main content, language list and
 * reset confirmation), and Escape and focus handling act on whichever is open. Sounds and closing
 * go through InGameInterface when one exists, otherwise through LevelSelectionInterface.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI ;
using UnityEngine.EventSystems;
using System;
using I2.Loc;

public class SettingsPanel : MonoBehaviour {

	public GameObject settingsContentPanel ;
	public Button backButton ;
	
	public GameObject sliderPanel;
	public Slider volumeSlider;
	public GameObject scrollSensitivitySliderObject;
	public Slider scrollSensitivitySlider;
	public Slider brightnessSlider;

	public Localize changeLanguageButtonLabel ;
	public GameObject languagePanel ;
	public GameObject languagePanelFirstSelected ;
	public GameObject selectedAfterLanguagePanel ;

	public GameObject updateLanguageButton ;
	public Localize updateLanguageButtonLabel ;

	public GameObject interfacePositionButton ;
	public Localize interfacePositionButtonLabel ;

	public GameObject interfaceScaleButton ;

	public GameObject screenRotationButton ;
	public Localize screenRotationLabel ;

	public GameObject controllerInputButton ;
	public Localize controllerInputLabel ;

	public GameObject invertedControlsButton ;
	public Localize invertedControlsLabel ;

	public GameObject onScreenControlsButton ;
	public Localize onScreenControlsLabel ;

	public Localize googlePlaySigninButtonLabel ;
	public Localize googlePlaySigninStatusLabel ;

	public GameObject resetButton ;
	public Localize resetButtonLabel ;
	public GameObject resetAreYouSure ;
	public Localize resetAreYouSureLabel ;
	public GameObject resetButtonNo ;

	public GameObject vibrationsButton ;
	public Localize vibrationsLabel ;

	public GameObject creditsButton ;

	/// <summary>
	/// True from the start of the 15-second language-download fallback until OnLanguageUpdate runs;
	/// UpdateLanguage ignores presses while it is set.
	/// </summary>
	private bool isUpdating ;

	/// <summary>
	/// Mail template whose [version] and [language] placeholders are filled in by
	/// ReportTranslationProblem before it is opened.
	/// </summary>
	private string translationFeedbackURL = "mailto:feedback@studio.example?Subject=Feedback%20on%20Hidden%20Folks&Body=%0A%0A--%0AVersion%3A%20[version]%0ALanguage%3A%20[language]" ;

	void Awake(){
		// Language update
		if( Sett.ings && Sett.ings.translationBuild ){
			updateLanguageButton.SetActive(true);
		}else{
			updateLanguageButton.SetActive(false);
		}

		// Reset
		if( LevelManager.CurrentLevelIsMenu() == false ){
			// Outside the menu level the reset button only clears the current level, so the labels
			// switch to level wording; ResetGame branches the same way on InGameInterface.
			resetButtonLabel.SetTerm("Interface/ResetLevelProgress");
			resetAreYouSureLabel.SetTerm("Interface/ResetLevelAreYouSure");
			creditsButton.SetActive(false) ;
		}

		// Google Play Games
		googlePlaySigninButtonLabel.transform.parent.gameObject.SetActive(false);
		googlePlaySigninStatusLabel.gameObject.SetActive(false);

		// Vibrations
		if( !MobileVibrate.DeviceHasHapticVibration() ){
			vibrationsButton.SetActive(false);
		}

		// Screen rotation
		if( !Application.isMobilePlatform )
			screenRotationButton.SetActive(false);

		// Controller input
		if( !ApplicationManager.isDesktop ) 
			controllerInputButton.SetActive(false);

		// Interface scale
		if( Application.isMobilePlatform )
			interfaceScaleButton.SetActive(false);

		// Set panel contents
		OnResolutionChange();
		CanvasHelper.onOrientationChange.AddListener(OnResolutionChange);
		CanvasHelper.onResolutionChange.AddListener(OnResolutionChange);

		OnInputTypeChange();
		ApplicationManager.onInputTypeChange.AddListener(OnInputTypeChange);
	}

	void OnEnable(){
		volumeSlider.value = SoundManager.GetVolume();
		// Stored sensitivity runs from 0.01 to 0.4 and the slider from 0 to 1; the default 0.2
		// gives (0.2 - 0.01) / 0.39, about 0.49. SetScrollSensitivity applies the reverse Lerp.
		scrollSensitivitySlider.value = Mathf.InverseLerp( 0.01f, 0.4f, PlayerPrefs2.GetFloat("ScrollSensitivity", 0.2f ) );
		// Brightness maps 0.25..1 onto the slider, so the default 1 puts the slider at its right
		// end.
		brightnessSlider.value = Mathf.InverseLerp( 0.25f, 1f, PlayerPrefs2.GetFloat("Brightness", 1f ) );
		ToggleOnScreenControlsLabel( PlayerPrefs2.GetInt("ShowOnScreenControls", 1) == 1 );
		SetInvertedControlsLabel( PlayerPrefs2.GetInt("InvertMoveDirection", 0) == 1 );

		ToggleVibrationsLabel( PlayerPrefs2.GetInt("VibrationsEnabled", 1) == 1 );
		ToggleControllerInputLabel( ApplicationManager.allowControllerInput );
		// Only the portrait autorotate flag is read, because ToggleScreenRotation always sets all
		// four flags to the same value.
		ToggleScreenRotationLabel( Screen.autorotateToPortrait );

		// Hide controller input button if no controller is present
		if( ApplicationManager.isDesktop && Rewired.ReInput.controllers.GetControllerCount( Rewired.ControllerType.Joystick ) == 0 )
			controllerInputButton.SetActive(false);

		// Opening always starts on the main content, with the language list and reset confirmation
		// closed.
		settingsContentPanel.SetActive(true);
		languagePanel.SetActive(false);
		resetAreYouSure.SetActive(false);

		StartCoroutine(WaitAndDetermineNavigationFlow());
		// A language update still pending when the panel was closed gets its fallback again.
		if( isUpdating ) StartCoroutine(ResetUpdateLanguageLabel());

	}

	void Update(){
		if( ApplicationManager.isDesktop || Application.platform == RuntimePlatform.Android ){
			// Escape backs out one level: it closes the language list or the reset confirmation
			// first, and closes the whole panel only when neither is open.
			if( Input.GetKeyDown(KeyCode.Escape) ){
				if( languagePanel.activeSelf )
					CloseLanguagePanel();
				else if( resetAreYouSure.activeSelf )
					ToggleResetInterface();
				else
					CloseSettings();
			}
		}
	}

	void OnResolutionChange(){

		// Slider panel layout group
		VerticalLayoutGroup verticalLayoutGroup = sliderPanel.GetComponent<VerticalLayoutGroup>() ;
		HorizontalLayoutGroup horizontalLayoutGroup = sliderPanel.GetComponent<HorizontalLayoutGroup>() ;
		
		if( ApplicationManager.isLandscape ){
			if( verticalLayoutGroup != null ){
				// DestroyImmediate removes the old group at once, because a deferred Destroy would
				// still leave it on the object when the new layout group is added on the next
				// line.
				DestroyImmediate(verticalLayoutGroup);
				MiniatureTools.InterfaceTools.AddLayoutGroup<HorizontalLayoutGroup>( sliderPanel, 40, TextAnchor.MiddleCenter, true, true, false, false ) ;
			}
		}else if( horizontalLayoutGroup != null ){
				DestroyImmediate(horizontalLayoutGroup);
				MiniatureTools.InterfaceTools.AddLayoutGroup<VerticalLayoutGroup>( sliderPanel, 40, TextAnchor.MiddleCenter, true, true, false, false ) ;
		}

		// Orientation changes the allowed interface positions on phones, so the label and button
		// visibility are refreshed here as well.
		UpdateInterfacePositionLabel();

	}

	void OnInputTypeChange(){

		if( ApplicationManager.currentInputType == InputType.Controller ){

			// Show controller input button
			if( ApplicationManager.isDesktop ) controllerInputButton.SetActive(true);

			invertedControlsButton.SetActive(true);
			onScreenControlsButton.SetActive(true);
			// With a controller, scroll sensitivity is hidden and the invert and on-screen hint
			// toggles are shown; mouse and keyboard is the reverse, and any other input type hides
			// all three.
			scrollSensitivitySliderObject.SetActive(false);
		}else if( ApplicationManager.currentInputType == InputType.MouseAndKeyboard ){
			invertedControlsButton.SetActive(false);
			onScreenControlsButton.SetActive(false);
			scrollSensitivitySliderObject.SetActive(true);
		}else{
			invertedControlsButton.SetActive(false);
			onScreenControlsButton.SetActive(false);
			scrollSensitivitySliderObject.SetActive(false);
		}

		// Focus same selectable as before!
		if( gameObject.activeSelf ){
			if( languagePanel.activeSelf ){
				SetSelectedLanguagePanel();
			}else if( resetAreYouSure.activeSelf ){
				SetSelectedResetInterface();
			}else{
				SetSelectedSettings();
			}
		}

	}

	public void SetSelectedSettings(){
		if( ApplicationManager.currentInputType == InputType.Controller ){
			StartCoroutine(WaitAndSetSelected(backButton.gameObject));
		}else{
			// Without a controller no element keeps focus, so nothing shows a selected highlight.
			EventSystem.current.SetSelectedGameObject(null);
		}
	}

	IEnumerator WaitAndSetSelected(GameObject go){
		// Selection is applied one frame after the request rather than in the same frame.
		yield return null ;
		EventSystem.current.SetSelectedGameObject(go);
	}

	IEnumerator WaitAndDetermineNavigationFlow(){
		// Waits one frame before reading the back button's neighbours.
		yield return null ;

		if( ApplicationManager.currentInputType == InputType.Controller ){

			Selectable selectableUp = backButton.FindSelectableOnUp();
			if( selectableUp == null ) Debug.Log("selectable up is null");

			// When the element above the back button is not a Button, for example a slider,
			// up-navigation is set explicitly to the nearest selectable toward the upper right
			// (1,1).
			if( selectableUp != null && selectableUp.GetComponent<Button>() == null ) {
				Navigation nav = backButton.navigation ;
				Vector3 goUp = new Vector3 (1f,1f,0f);
				nav.mode = Navigation.Mode.Explicit ;
				nav.selectOnUp = backButton.FindSelectable (goUp);
				backButton.navigation = nav ;
			}
		}else{
			// Outside controller input, navigation returns to Automatic, which also undoes the
			// explicit setting from an earlier controller session.
			Navigation nav = backButton.navigation ;
			nav.mode = Navigation.Mode.Automatic ;
			backButton.navigation = nav ;
		}
	}

	public void SetVolume( float volume ){
		SoundManager.SetVolume(volume);
	}

	public void OpenLanguagePanel(){
		StartCoroutine(DelayEnableLanguagePanel());
		PlayButtonSound();
	}

	IEnumerator DelayEnableLanguagePanel(){

		// The loading label is set one frame before the panel is activated, so that text is shown
		// before the language list appears.
		changeLanguageButtonLabel.SetTerm("Interface/LoadingLanguages") ;
		yield return null ;
		changeLanguageButtonLabel.SetTerm("Interface/ChangeLanguage") ;

		languagePanel.SetActive(true);
		settingsContentPanel.SetActive(false);
		SetSelectedLanguagePanel();

	}

	public void SetSelectedLanguagePanel(){
		if( ApplicationManager.currentInputType == InputType.Controller ){
				EventSystem.current.SetSelectedGameObject(languagePanelFirstSelected);
			}else{
				EventSystem.current.SetSelectedGameObject(null);
			}
	}

	public void SetLanguage( string lang ){
		// The language code comes from the name through LocalizationManager before both are
		// applied; closing the list then returns focus to the main content.
		LocalizationManager.SetLanguageAndCode( lang, LocalizationManager.GetLanguageCode(lang), true, true );
		CloseLanguagePanel() ;
		PlayButtonSound();
	}

	public void CloseLanguagePanel(){
		languagePanel.SetActive(false);
		settingsContentPanel.SetActive(true);
		if( ApplicationManager.currentInputType == InputType.Controller ){
			// Focus is restored only for controller input; with other input types nothing is
			// selected.
			EventSystem.current.SetSelectedGameObject(selectedAfterLanguagePanel);
		}
	}

	public void UpdateLanguage(){

		if( isUpdating ) return ;

		updateLanguageButtonLabel.SetTerm("Interface/Downloading");
		LocalizationManager.OnLocalizeEvent += OnLanguageUpdate ;
		// Starts a download of the first localization source; OnLanguageUpdate restores the label
		// when the next localize event fires or the timeout ends.
		LocalizationManager.Sources[0].Import_Google(true,false) ;

		// Stopping all coroutines first leaves only one 15-second timer running, but it also
		// cancels any pending selection or navigation coroutine.
		StopAllCoroutines();
		StartCoroutine(ResetUpdateLanguageLabel());

		PlayButtonSound();
	}

	IEnumerator ResetUpdateLanguageLabel(){
		// isUpdating is set before the first yield, and StartCoroutine runs up to that yield at
		// once, so the flag is already true when UpdateLanguage returns.
		isUpdating = true;
		yield return new WaitForSeconds(15);
		// Acts only if no localize event already cleared the flag, so the label resets after 15
		// seconds at most.
		if( isUpdating ) OnLanguageUpdate();
	}

	void OnLanguageUpdate(){
		// Runs on any localize event while subscribed, including a plain language switch, and then
		// unsubscribes, so it takes effect once per update.
		isUpdating = false;
		updateLanguageButtonLabel.SetTerm("Interface/UpdateLanguage");
		LocalizationManager.OnLocalizeEvent -= OnLanguageUpdate ;
	}

	public void SetScrollSensitivity( float scrollSensitivity ){

		// Slider 0..1 becomes 0.01..0.4; for example a slider at 0.5 stores 0.205.
		scrollSensitivity = Mathf.Lerp( 0.01f, 0.4f, scrollSensitivity);

		PlayerPrefs2.SetFloat("ScrollSensitivity", scrollSensitivity );
		if( CameraControls.instance ) CameraControls.instance.SetScrollSensitivity(scrollSensitivity);
	}

	public void ToggleInvertControls(){
		// The stored 0/1 value is flipped; a missing key counts as 0 (not inverted), so the first
		// press turns inversion on.
		bool invert = PlayerPrefs2.GetInt("InvertMoveDirection", 0) == 1 ? false : true ;
		PlayerPrefs2.SetInt("InvertMoveDirection", invert ? 1:0);

		if( CameraControls.instance ) CameraControls.instance.SetInvertMoveDirection(invert);
		SetInvertedControlsLabel(invert);

		PlayButtonSound();
	}



	void SetInvertedControlsLabel( bool inverted ){
		if( inverted ){
			// The label names the action that the next press performs, so inverted controls show
			// the enable term and normal controls show the disable term.
			invertedControlsLabel.SetTerm("Interface/EnableInvertControls");
		}else{
			invertedControlsLabel.SetTerm("Interface/DisableInvertControls");
		}
	}

	public void ToggleOnScreenControls(){
		bool show = PlayerPrefs2.GetInt("ShowOnScreenControls", 1) == 1 ? false : true ;
		PlayerPrefs2.SetInt("ShowOnScreenControls", show ? 1:0);

		// The hints are changed live only while the in-game controller interface is active;
		// otherwise only the saved value changes.
		if( InGameControllerInterface.isActive ) InGameControllerInterface.ShowOnScreenControls( show );
		ToggleOnScreenControlsLabel(show);

		PlayButtonSound();
	}

	void ToggleOnScreenControlsLabel( bool show ){
		if( show ){
			onScreenControlsLabel.SetTerm("Interface/ControlHintsVisible");
		}else{
			onScreenControlsLabel.SetTerm("Interface/ControlHintsInvisible");
		}
	}

	public void TogglePostProcessingEffect(){
		int activeEffect = (int)CameraPostProcessing.GetActiveEffect() ;
		activeEffect ++;
		// Cycles through effects by integer value and wraps to 0 after the last name, so the enum
		// values must run from 0 without gaps; with three names, 2 becomes 3 and wraps to 0.
		if( activeEffect >= Enum.GetNames(typeof(CameraPostProcessing.PostProcessingEffect)).Length ){
			activeEffect = 0 ;
		}
		CameraPostProcessing.SetEffect( (CameraPostProcessing.PostProcessingEffect)activeEffect ) ;
		PlayButtonSound();
	}

	public void SetBrightness( float brightness ){
		// Slider 0..1 becomes brightness 0.25..1; a slider at 0.5 gives 0.625.
		float newBrightness = Mathf.Lerp( 0.25f, 1f, brightness );
		CameraPostProcessing.SetBrightness(newBrightness);
	}

	public void ReportTranslationProblem(){
		// open email with version and language
        string feedbackURL = translationFeedbackURL.Replace("[version]", Application.version ) ;
        feedbackURL = feedbackURL.Replace("[language]", LocalizationManager.CurrentLanguage ) ;
		Application.OpenURL( feedbackURL ) ;
	}

	public void ToggleResetInterface(){
		if (!resetAreYouSure.activeSelf) {
			resetAreYouSure.SetActive(true);
			SetSelectedResetInterface();
		}else{
			resetAreYouSure.SetActive(false);
			// Closing the confirmation returns focus to the reset button for controller input
			// only.
			if( ApplicationManager.currentInputType == InputType.Controller ){
				EventSystem.current.SetSelectedGameObject(resetButton);
			}
		}
		PlayButtonSound();
	}
	
	void SetSelectedResetInterface(){
		if( ApplicationManager.currentInputType == InputType.Controller ){
				// With a controller the No button gets focus when the confirmation opens.
				EventSystem.current.SetSelectedGameObject(resetButtonNo);
			}
	}

	public void ResetGame(){

		// Clear progress for current level
		if( InGameInterface.instance ){
			// In a level, progress for Findable set One of that level is reset and the level is
			// reloaded; from the menu all saved data is cleared and the first level is loaded.
			SaveGame.ResetLevel( LevelManager.CurrentLevel(), Findable.Set.One ) ;
			LevelManager.LoadLevel( LevelManager.CurrentLevel(), 0 ) ;
		}else{
			SaveGame.ClearAllData(false) ;
			LevelManager.LoadFirstLevel() ;
		}

		PlayButtonSound();
	}

	public void LoadCredits(){
		LevelManager.LoadCredits() ;
		PlayButtonSound();
	}

	void SetGooglePlayText( bool signedIn ){
		if( signedIn ){
			googlePlaySigninButtonLabel.SetTerm("Interface/GooglePlaySignOut");
			googlePlaySigninStatusLabel.SetTerm("Interface/GooglePlaySavedGameEnabled");
		}else{
			googlePlaySigninButtonLabel.SetTerm("Interface/GooglePlaySignIn");
			googlePlaySigninStatusLabel.SetTerm("Interface/GooglePlaySavedGameDisabled");
		}
	}

	public void ToggleGooglePlaySignIn(){

	}


	public void ToggleVibrations(){
		bool vibrationsEnabled = PlayerPrefs2.GetInt("VibrationsEnabled", 1) == 1 ? true : false ;
		vibrationsEnabled = !vibrationsEnabled ;

		MobileVibrate.enabled = vibrationsEnabled ;
		PlayerPrefs2.SetInt("VibrationsEnabled", vibrationsEnabled ? 1:0);

		ToggleVibrationsLabel(vibrationsEnabled);

		PlayButtonSound();
	}

	void ToggleVibrationsLabel( bool vibrationsEnabled ){
		if( vibrationsEnabled ){
			vibrationsLabel.SetTerm("Interface/VibrationsEnabled");
		}else{
			vibrationsLabel.SetTerm("Interface/VibrationsDisabled");
		}
	}

	public void ToggleInterfacePosition(){
		// Phones in landscape swap between Left and Right, with Bottom counted as Right; phones in
		// portrait allow only Bottom. Tablets and other platforms cycle Bottom, Right, Left.
		TargetsPanel.PanelPosition currentPos = (TargetsPanel.PanelPosition)PlayerPrefs2.GetInt("TargetsPanelPosition", 0) ;
		TargetsPanel.PanelPosition newPos = currentPos ;

		// Mobile phones have fewer options
		if( Application.isMobilePlatform && !ApplicationManager.isTablet ){

			if( ApplicationManager.isLandscape ){
				if( currentPos == TargetsPanel.PanelPosition.Bottom || currentPos == TargetsPanel.PanelPosition.Right ){
					newPos = TargetsPanel.PanelPosition.Left ;
				}else{
					newPos = TargetsPanel.PanelPosition.Right ;
				}
			}else{
				newPos = TargetsPanel.PanelPosition.Bottom ;
			}

		}else{
			// These are separate ifs rather than else-ifs, but each tests currentPos and not
			// newPos, so only one of them changes the result.
			if( currentPos == TargetsPanel.PanelPosition.Bottom )
				newPos = TargetsPanel.PanelPosition.Right ;
			if( currentPos == TargetsPanel.PanelPosition.Right )
				newPos = TargetsPanel.PanelPosition.Left ;
			if( currentPos == TargetsPanel.PanelPosition.Left )
				newPos = TargetsPanel.PanelPosition.Bottom ;
		}

		// No change, for example Bottom on a phone in portrait, plays the error sound and saves
		// nothing.
		if( newPos == currentPos ){
			PlayErrorSound();
			return;
		}

		PlayerPrefs2.SetInt("TargetsPanelPosition", (int)newPos );

		// The live targets panel repositions first, then the camera bounds are updated for the
		// panel's new position.
		if( TargetsPanel.instance != null ) TargetsPanel.instance.DetermineTargetPanelPosition();
		if( CameraControls.instance != null ) CameraControls.instance.UpdateCameraBounds();

		UpdateInterfacePositionLabel();

		PlayButtonSound();
	}

	public void UpdateInterfacePositionLabel(){
		// The live panel's actual position takes priority over the stored preference, which is
		// used only when no TargetsPanel exists.
		TargetsPanel.PanelPosition currentPos = (TargetsPanel.instance != null ? TargetsPanel.instance.currentTargetsPanelPosition : (TargetsPanel.PanelPosition)PlayerPrefs2.GetInt("TargetsPanelPosition", 0)) ;

		if( Application.isMobilePlatform && !ApplicationManager.isTablet ){
			if( ApplicationManager.isLandscape ){
				// A phone in landscape cannot show Bottom, so a stored Bottom is labelled Right to
				// match the layout ToggleInterfacePosition assumes.
				if( currentPos == TargetsPanel.PanelPosition.Bottom ) currentPos = TargetsPanel.PanelPosition.Right ;
				interfacePositionButton.SetActive(true);
			}else{
				// A phone in portrait has one choice only, so the button is hidden and the label
				// fixed to Bottom.
				currentPos = TargetsPanel.PanelPosition.Bottom ;
				interfacePositionButton.SetActive(false);
			}
		}

		if( currentPos == TargetsPanel.PanelPosition.Bottom ) interfacePositionButtonLabel.SetTerm("Interface/InterfaceBottom");
		if( currentPos == TargetsPanel.PanelPosition.Right ) interfacePositionButtonLabel.SetTerm("Interface/InterfaceRight");
		if( currentPos == TargetsPanel.PanelPosition.Left ) interfacePositionButtonLabel.SetTerm("Interface/InterfaceLeft");

	}

	public void ToggleInterfaceScale(){
		CanvasHelper.ToggleBetweenReferenceResolutions();
	}

	public void ToggleControllerInput(){
		ApplicationManager.SetAllowControllerInput( !ApplicationManager.allowControllerInput );
		// The label reads the value back from ApplicationManager after the change instead of using
		// the requested value.
		ToggleControllerInputLabel( ApplicationManager.allowControllerInput );
	}

	void ToggleControllerInputLabel( bool allowed ){
		if( allowed ){
			controllerInputLabel.SetTerm("Interface/ControllerInputEnabled") ;
		}else{
			controllerInputLabel.SetTerm("Interface/ControllerInputIgnored") ;
		}
	}

	public void ToggleScreenRotation(){
		// All four autorotate flags change together, so the portrait flag alone represents the
		// state.
		bool autorotate = !Screen.autorotateToPortrait ;
		Screen.autorotateToPortrait = autorotate ;
		Screen.autorotateToPortraitUpsideDown = autorotate ;
		Screen.autorotateToLandscapeLeft = autorotate ;
		Screen.autorotateToLandscapeRight = autorotate ;

		if( autorotate ){
			Screen.orientation = ScreenOrientation.AutoRotation ;
		}else{
			Screen.orientation = Screen.orientation ;
		}
		// Canvases are rebuilt at once so the layout follows the orientation change immediately.
		Canvas.ForceUpdateCanvases() ;

		ToggleScreenRotationLabel( autorotate );
	}

	void ToggleScreenRotationLabel( bool automatic ){
		if( automatic ){
			screenRotationLabel.SetTerm("Interface/ScreenRotationAutomatic") ;
		}else{
			screenRotationLabel.SetTerm("Interface/ScreenRotationLocked") ;
		}
	}

	public void CloseSettings(){
		// The panel closes through the in-game interface when one exists, otherwise through the
		// level-selection interface, which then has to exist.
		if( InGameInterface.instance ){
			InGameInterface.instance.CloseSettings();
		}else{
			LevelSelectionInterface.instance.ToggleSettingsPanel();
		}
		PlayButtonSound();
	}

	void PlayErrorSound(){
		// Uses the same in-game or level-selection choice as CloseSettings, with the level-locked
		// sound serving as the error sound in menus.
		if( InGameInterface.instance ){
			InGameInterface.instance.PlaySoundError();
		}else{
			LevelSelectionInterface.instance.PlayLevelStillLockedSound();
		}
	}

	void PlayButtonSound(){
		if( InGameInterface.instance ){
			InGameInterface.instance.PlaySoundButton();
		}else{
			LevelSelectionInterface.instance.PlayButtonSound();
		}
	}


	void OnDestroy(){
		// Remove listeners
		CanvasHelper.onOrientationChange.RemoveListener(OnResolutionChange);
		CanvasHelper.onResolutionChange.RemoveListener(OnResolutionChange);
		ApplicationManager.onInputTypeChange.RemoveListener(OnInputTypeChange);
		LocalizationManager.OnLocalizeEvent -= OnLanguageUpdate ;
	}

}
