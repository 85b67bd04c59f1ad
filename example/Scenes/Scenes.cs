// Scene builders of the start (host side, not game code): each creates a scene's objects, adds the game's
// components and wires their fields as a designer would in Unity's editor. Art and sound are blank placeholders.
using System;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityHost;

public static class Scenes
{
	// The targets every level gets (a level takes the first ones), at these positions.
	public static readonly string[] targetNames = { "Monkey", "Parrot", "Snake", "Toucan", "Frog", "Tiger" };
	public static readonly Vector3[] targetPositions =
	{
		new Vector3(-4f, 1f, 0f), new Vector3(0f, -2f, 0f), new Vector3(5f, 2f, 0f),
		new Vector3(-6f, -3f, 0f), new Vector3(3f, -3.5f, 0f), new Vector3(7f, -1f, 0f)
	};

	// Every level of the sequence, the in-game interface and the menus.
	public static void RegisterAll()
	{
		foreach (string level in LevelManager.levelSequence)
		{
			string name = level;
			Host.RegisterScene(name, () => Level(name));
		}
		Host.RegisterScene("Additive-InGame", InGame);
		Host.RegisterScene(LevelManager.menuLevelSelection, LevelSelection);
		Host.RegisterScene(LevelManager.menuInBetween, InBetween);
		Host.RegisterScene(LevelManager.menuCredits, Credits);
	}

	// The first object of that name in the loaded scenes, also under inactive parents (null if none).
	public static GameObject Find(string name)
	{
		foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			Transform found = t.parent == null ? Find(t, name) : null;
			if (found != null) return found.gameObject;
		}
		return null;
	}

	static Transform Find(Transform t, string name)
	{
		if (t.name == name) return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform found = Find(t.GetChild(i), name);
			if (found != null) return found;
		}
		return null;
	}

	// ---- levels ----

	/// <summary>
	/// A theme level: camera "Main Camera" with CameraControls, the managers every scene holds,
	/// "InteractionManager" (tap smoke prefab), "SoundManager", "LevelResources", the first
	/// targetCount targets of targetNames ("Monkey", "Parrot", "Snake", ...) and "CustomTargetInterface".
	/// name: the scene it is registered as.
	/// </summary>
	public static void Level(string name, int targetCount = 3)
	{
		Camera(true);
		Managers();
		Interaction();

		new GameObject("LevelResources").AddComponent<LevelResources>();

		for (int i = 0; i < targetCount; i++)
			Target(targetNames[i], targetPositions[i]);

		// spawns a custom target set's targets from prefabs named like targetNames
		new GameObject("CustomTargetInterface").AddComponent<CustomTargetInterface>().customTargetPrefabs =
			Array.ConvertAll(targetNames, n => { GameObject go = Target(n, Vector3.zero).gameObject; Host.MakePrefab(go); return go; });
	}

	// A findable: collider and placeholder sprite of 1.5 x 1.5 units, its found sound named after it.
	public static Findable Target(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
		go.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(name, new Vector2(1.5f, 1.5f));
		Findable f = go.AddComponent<Findable>();
		f.foundSound = new Sound(name);
		return f;
	}

	// "Main Camera": orthographic at z -10, with CameraPostProcessing, and CameraControls in a level.
	public static Camera Camera(bool level)
	{
		GameObject go = new GameObject("Main Camera");
		go.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = go.AddComponent<Camera>();
		cam.orthographicSize = 5f;
		go.AddComponent<CameraPostProcessing>().onRenderImageEffect = go.GetComponent<OnRenderImageEffect>();
		if (level) go.AddComponent<CameraControls>();
		return cam;
	}

	/// <summary>
	/// The objects every level and menu holds: "Sett", "LevelManager", "ApplicationManager",
	/// "AchievementManager", "SteamManager", "CustomCursor" (the persistent ones keep the first copy)
	/// and "SoundManager" with placeholder clips.
	/// </summary>
	public static void Managers()
	{
		new GameObject("Sett").AddComponent<Sett>();
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		new GameObject("LevelManager").AddComponent<LevelManager>();
		new GameObject("AchievementManager").AddComponent<AchievementManager>();
		new GameObject("SteamManager", typeof(LevelManager).Assembly.GetType("SteamManager"));

		CustomCursor cursor = new GameObject("CustomCursor").AddComponent<CustomCursor>();
		List<CustomCursor.CursorState> states = new List<CustomCursor.CursorState>();
		foreach (string state in new[] { "Default", "Down", "Hold", "Grab", "Switch" })
			states.Add(new CustomCursor.CursorState { name = state, cursor = new Texture2D(), cursorHD = new Texture2D() });
		cursor.cursors = states.ToArray();

		List<AudioClip> clips = new List<AudioClip>();
		foreach (string clip in new[] { "Tap1", "Tap2", "Error1", "Woohoo1", "Pling", "PrePling", "Toot1", "Toot2", "TickTi1", "Hallo1" })
			clips.Add(AudioClip.Placeholder(clip, 0.5f));
		foreach (string target in targetNames)
			clips.Add(AudioClip.Placeholder(target, 1.2f));
		new GameObject("SoundManager").AddComponent<SoundManager>().clips = clips.ToArray();
	}

	// "InteractionManager" with its "TapSmoke" prefab: taps on the scene's objects.
	public static void Interaction()
	{
		// the smoke puff of a tap on nothing
		GameObject smoke = new GameObject("TapSmoke");
		smoke.AddComponent<SpriteRenderer>();
		SpriteSwapAnimator smokeAnimator = smoke.AddComponent<SpriteSwapAnimator>();
		smokeAnimator.loop = false;
		smokeAnimator.emptySpriteOnStop = true;
		smokeAnimator.frames = new[] { Sprite.Placeholder("Smoke1", Vector2.one), Sprite.Placeholder("Smoke2", Vector2.one), Sprite.Placeholder("Smoke3", Vector2.one) };
		Host.MakePrefab(smoke);
		new GameObject("InteractionManager").AddComponent<InteractionManager>().tapSmoke = smoke;
	}

	// ---- in-game interface ----

	/// <summary>
	/// "Additive-InGame": "EventSystem", "Canvas" (camera canvas, CanvasScaler, CanvasHelper) holding
	/// "TargetsPanel" (scroller "Scroller" with "OptionsRect", "ProgressRect" holding "LevelProgressPanel"
	/// and one TargetPreview per target), "TargetInfo" (its "OptionsPanel" with buttons "SettingsButton",
	/// "MenuButton", "CloseOptionsButton"), "LevelProgressPopup" ("NextLevelButton", "StayHereButton"),
	/// "InGameControllerInterface", "SettingsPanel", "FoundFeedback", "InGameInterface", "ScreenFade";
	/// "CursorCanvas" with "ControllerCursor".
	/// </summary>
	public static void InGame()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Canvas canvas = MainCanvas();
		Transform root = canvas.transform;

		// targets panel with its snapping scroller
		AnimatableInterfacePanel targetsPanelAnimatable = Animatable("TargetsPanel", root);
		ScrollViewSnappable scroller = Scroller(targetsPanelAnimatable.transform);
		scroller.enableMouseScrolling = true;
		RectTransform optionsRect = Rect("OptionsRect", scroller.content);
		optionsRect.gameObject.AddComponent<Image>();
		RectTransform progressRect = Rect("ProgressRect", scroller.content);

		TargetsPanel targetsPanel = targetsPanelAnimatable.gameObject.AddComponent<TargetsPanel>();
		targetsPanel.animatablePanel = targetsPanelAnimatable;
		targetsPanel.scroller = scroller;
		targetsPanel.targetPreviewPrefab = TargetPreviewPrefab();

		// level progress, shown in the scroller
		LevelProgressPanel progress = UI("LevelProgressPanel", progressRect).AddComponent<LevelProgressPanel>();
		progress.progressPanel = UI("ProgressPanel", progress.transform);
		progress.progressTargetsPanel = UI("ProgressTargetsPanel", progress.progressPanel.transform);
		progress.progressChallengePanel = UI("ProgressChallengePanel", progress.progressPanel.transform);
		progress.targetsLeftToUnlockLabel = UI("TargetsLeftLabel", progress.progressTargetsPanel.transform).AddComponent<Text>();
		progress.nextAreaButton = Button("NextAreaButton", progress.transform, progress, "LoadLevel").gameObject;

		// the info panel beside the clues, holding the options
		TargetInfo info = UI("TargetInfo", root).AddComponent<TargetInfo>();
		info.panel = Animatable("InfoPanel", info.transform);
		info.panel.positionAtZero = new Vector2(0f, -600f);
		info.infoLabel = Label("InfoLabel", info.panel.transform);
		info.optionsPanel = UI("OptionsPanel", info.panel.transform);
		info.optionsRect = optionsRect;
		info.progressRect = progressRect;

		// the popup after an area is done
		LevelProgressPopup popup = UI("LevelProgressPopup", root).AddComponent<LevelProgressPopup>();
		popup.panel = Animatable("PopupPanel", popup.transform);
		popup.panel.onPositionAtOne.AddPersistentCall(popup, "OnOpened");
		popup.panel.onPositionAtZero.AddPersistentCall(popup, "OnClosed");
		Transform popupPanel = popup.panel.transform;
		popup.headerLabel = Label("HeaderLabel", popupPanel);
		popup.levelPreviewPanel = UI("LevelPreviewPanel", popupPanel);
		popup.levelPreviewLocator = Rect("LevelPreviewLocator", popup.levelPreviewPanel.transform);
		popup.nextLevelNameLabel = Label("NextLevelNameLabel", popup.levelPreviewPanel.transform);
		popup.menuPreviewPanel = UI("MenuPreviewPanel", popupPanel);
		popup.gameCompletedPanel = UI("GameCompletedPanel", popupPanel);
		popup.iapPreviewPanel = UI("IAPPreviewPanel", popupPanel);
		popup.iapAvailableLabel = Label("IAPAvailableLabel", popup.iapPreviewPanel.transform);
		popup.iapPreviews = new[] { UI("Beach", popup.iapPreviewPanel.transform) };
		popup.levelPreviewPrefabs = LevelPreviewPrefabs();
		Button next = Button("NextLevelButton", popupPanel, popup, "LoadLevel");
		popup.nextLevelButtonLabel = Label("NextLevelButtonLabel", next.transform);
		Button stay = Button("StayHereButton", popupPanel, popup, "Close");
		popup.stayHereButtonLabel = Label("StayHereButtonLabel", stay.transform);

		// controller hints and navigation
		InGameControllerInterface controller = UI("InGameControllerInterface", root).AddComponent<InGameControllerInterface>();
		Transform c = controller.transform;
		controller.scroller = scroller;
		controller.optionsPanelInScroller = optionsRect.gameObject;
		controller.progressPopupFirstSelected = next.gameObject;
		controller.controlHintsAnimatable = Animatable("ControlHints", c);
		controller.controlsPanel = UI("ControlsPanel", controller.controlHintsAnimatable.transform);
		controller.controllerHintsPanel = UI("ControllerHints", controller.controlsPanel.transform);
		controller.nintendoSwitchJoyconHintsPanel = UI("SwitchHints", controller.controlsPanel.transform);
		controller.tvOSHintsPanel = UI("TvOSHints", controller.controlsPanel.transform);
		controller.tvOSTouchAreaLabel = Label("TvOSTouchAreaLabel", controller.tvOSHintsPanel.transform);
		controller.tvOSMenuButtonLabel = Label("TvOSMenuButtonLabel", controller.tvOSHintsPanel.transform);
		controller.tvOSPlayButtonButtonPanel = UI("TvOSPlayButton", controller.tvOSHintsPanel.transform);
		controller.controllerNextAreaButtonPanel = UI("ControllerNextAreaButton", controller.controllerHintsPanel.transform);
		controller.nintendoSwitchNextAreaButtonPanel = UI("SwitchNextAreaButton", controller.nintendoSwitchJoyconHintsPanel.transform);

		// the options in the info panel
		InGameInterface inGame = UI("InGameInterface", root).AddComponent<InGameInterface>();
		inGame.canvases = new[] { canvas };
		inGame.demoPanel = UI("DemoPanel", inGame.transform);
		controller.optionsFirstSelected = Button("SettingsButton", info.optionsPanel.transform, inGame, "OpenSettings").gameObject;
		Button("MenuButton", info.optionsPanel.transform, inGame, "GoToLevelSelect");
		Button("CloseOptionsButton", info.optionsPanel.transform, inGame, "CloseOptions");

		SettingsPanel settings = Settings(root);
		inGame.settingsPanel = settings.gameObject;
		controller.settingsPanel = settings;

		// the circle around a target just found
		UI("FoundFeedback", root).AddComponent<FoundFeedback>().foundCirclePrefab = FoundCirclePrefab();

		Fade(root);
		ControllerCursorCanvas();
	}

	// A clue: "TargetPreview" with a "FindableLocator" and a "Checkmark" image.
	static GameObject TargetPreviewPrefab()
	{
		GameObject go = UI("TargetPreview", null);
		TargetPreview preview = go.AddComponent<TargetPreview>();
		preview.findableLocator = Rect("FindableLocator", go.transform);
		preview.checkmark = UI("Checkmark", go.transform).AddComponent<Image>();
		Host.MakePrefab(go);
		return go;
	}

	// "FoundCircle": panel placed over the target, with circle, name plate, checkmark and a copy of it.
	static GameObject FoundCirclePrefab()
	{
		GameObject go = UI("FoundCircle", null);
		FoundCircle circle = go.AddComponent<FoundCircle>();
		circle.panelToPosition = Rect("Panel", go.transform);
		circle.circleTransform = Rect("Circle", circle.panelToPosition);
		circle.circleTransform.gameObject.AddComponent<Image>();
		circle.findableLocator = Rect("FindableLocator", circle.panelToPosition);
		circle.namePlate = Rect("NamePlate", circle.panelToPosition);
		circle.targetName = Label("TargetName", circle.namePlate);
		circle.checkmark = Rect("Checkmark", circle.panelToPosition);
		circle.checkmark.gameObject.AddComponent<Image>();
		Host.MakePrefab(go);
		return go;
	}

	// One preview per level, named like it, as the popup matches them by name.
	static GameObject[] LevelPreviewPrefabs()
	{
		List<GameObject> previews = new List<GameObject>();
		foreach (string level in LevelManager.levelSequence)
		{
			GameObject go = new GameObject(level);
			go.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(level, new Vector2(4f, 3f));
			Host.MakePrefab(go);
			previews.Add(go);
		}
		return previews.ToArray();
	}

	// ---- shared interface parts ----

	/// <summary>
	/// "SettingsPanel": content with the sliders (volume, scroll sensitivity, brightness: their
	/// onValueChanged wired to the panel), the option buttons and their labels, the language panel
	/// ("LanguagePanel"), the reset buttons and "BackButton".
	/// </summary>
	public static SettingsPanel Settings(Transform parent)
	{
		GameObject go = UI("SettingsPanel", parent);
		SettingsPanel s = go.AddComponent<SettingsPanel>();
		s.settingsContentPanel = UI("SettingsContent", go.transform);
		Transform content = s.settingsContentPanel.transform;

		s.sliderPanel = UI("SliderPanel", content);
		s.sliderPanel.AddComponent<HorizontalLayoutGroup>();
		s.volumeSlider = Slider("VolumeSlider", s.sliderPanel.transform, s, "SetVolume");
		s.scrollSensitivitySlider = Slider("ScrollSensitivitySlider", s.sliderPanel.transform, s, "SetScrollSensitivity");
		s.scrollSensitivitySliderObject = s.scrollSensitivitySlider.gameObject;
		s.brightnessSlider = Slider("BrightnessSlider", s.sliderPanel.transform, s, "SetBrightness");

		s.changeLanguageButtonLabel = Label("Label", Button("ChangeLanguageButton", content, s, "OpenLanguagePanel").transform);
		s.updateLanguageButton = Button("UpdateLanguageButton", content, s, "UpdateLanguage").gameObject;
		s.updateLanguageButtonLabel = Label("Label", s.updateLanguageButton.transform);
		s.interfacePositionButton = Button("InterfacePositionButton", content, s, "ToggleInterfacePosition").gameObject;
		s.interfacePositionButtonLabel = Label("Label", s.interfacePositionButton.transform);
		s.interfaceScaleButton = Button("InterfaceScaleButton", content, s, "ToggleInterfaceScale").gameObject;
		s.screenRotationButton = Button("ScreenRotationButton", content, s, "ToggleScreenRotation").gameObject;
		s.screenRotationLabel = Label("Label", s.screenRotationButton.transform);
		s.controllerInputButton = Button("ControllerInputButton", content, s, "ToggleControllerInput").gameObject;
		s.controllerInputLabel = Label("Label", s.controllerInputButton.transform);
		s.invertedControlsButton = Button("InvertedControlsButton", content, s, "ToggleInvertControls").gameObject;
		s.invertedControlsLabel = Label("Label", s.invertedControlsButton.transform);
		s.onScreenControlsButton = Button("OnScreenControlsButton", content, s, "ToggleOnScreenControls").gameObject;
		s.onScreenControlsLabel = Label("Label", s.onScreenControlsButton.transform);
		s.googlePlaySigninButtonLabel = Label("Label", Button("GooglePlaySigninButton", content, s, "ToggleGooglePlaySignIn").transform);
		s.googlePlaySigninStatusLabel = Label("GooglePlaySigninStatus", content);
		s.vibrationsButton = Button("VibrationsButton", content, s, "ToggleVibrations").gameObject;
		s.vibrationsLabel = Label("Label", s.vibrationsButton.transform);
		s.creditsButton = Button("CreditsButton", content, s, "LoadCredits").gameObject;
		Button("PostProcessingButton", content, s, "TogglePostProcessingEffect");
		Button("ReportTranslationButton", content, s, "ReportTranslationProblem");

		s.resetButton = Button("ResetButton", content, s, "ToggleResetInterface").gameObject;
		s.resetButtonLabel = Label("Label", s.resetButton.transform);
		s.resetAreYouSure = UI("ResetAreYouSure", content);
		s.resetAreYouSureLabel = Label("Label", s.resetAreYouSure.transform);
		Button("ResetButtonYes", s.resetAreYouSure.transform, s, "ResetGame");
		s.resetButtonNo = Button("ResetButtonNo", s.resetAreYouSure.transform, s, "ToggleResetInterface").gameObject;

		s.backButton = Button("BackButton", content, s, "CloseSettings");
		((RectTransform)s.backButton.transform).anchoredPosition = new Vector2(0f, -400f);

		// the language list: one button per language of the localisation data
		s.languagePanel = UI("LanguagePanel", go.transform);
		LanguagePickerPanel picker = s.languagePanel.AddComponent<LanguagePickerPanel>();
		picker.settings = s;
		picker.grid = s.languagePanel.AddComponent<GridLayoutGroup>();
		foreach (string language in LocalizationManager.GetAllLanguages())
		{
			Button b = Button(language, s.languagePanel.transform, picker, "SetLanguage", language);
			if (s.languagePanelFirstSelected == null) s.languagePanelFirstSelected = b.gameObject;
		}
		s.selectedAfterLanguagePanel = s.changeLanguageButtonLabel.transform.parent.gameObject;
		return s;
	}

	// "ScreenFade": a full-screen white image and a "LoadingText"; the last child of the canvas.
	public static ScreenFade Fade(Transform canvas)
	{
		GameObject go = UI("ScreenFade", canvas);
		Stretch(go.GetComponent<RectTransform>());
		ScreenFade fade = go.AddComponent<ScreenFade>();
		fade.image = go.AddComponent<Image>();
		fade.loadingText = UI("LoadingText", go.transform);
		fade.loadingText.AddComponent<Text>().text = "Loading...";
		return fade;
	}

	// "Canvas": a camera canvas with CanvasScaler and CanvasHelper.
	public static Canvas MainCanvas()
	{
		GameObject go = UI("Canvas", null);
		Canvas canvas = go.AddComponent<Canvas>();
		canvas.renderMode = RenderMode.ScreenSpaceCamera;
		canvas.worldCamera = UnityEngine.Camera.main;
		go.AddComponent<CanvasScaler>();
		go.AddComponent<CanvasHelper>();
		return canvas;
	}

	// "CursorCanvas": an overlay canvas with the controller's cursor image "ControllerCursor".
	static void ControllerCursorCanvas()
	{
		GameObject go = UI("CursorCanvas", null);
		go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
		GameObject cursor = UI("ControllerCursor", go.transform);
		cursor.AddComponent<ControllerCursor>().image = cursor.AddComponent<RawImage>();
	}

	// ---- menus ----

	// The level sets of the level selection, by theme (the purchasable one last).
	static readonly string[] themeNames = { "Forest", "DryLands", "City", "Snow", "Factory", "Beach" };
	static readonly int[][] themes = { LevelManager.themeForest, LevelManager.themeDryLands, LevelManager.themeCity, LevelManager.themeSnow, LevelManager.themeFactory, LevelManager.themeBeach };

	/// <summary>
	/// "Menu-LevelSelection": camera, managers, "EventSystem", "Canvas" holding "LevelSelectionInterface",
	/// its "Scroller" whose content has one level set per theme ("Forest", "DryLands", "City", "Snow",
	/// "Factory"; "BeachPreview" with "UnlockButton" and the pack "Beach"; "Future" with "ComingSoon"),
	/// each level a LevelSelectionButton named like the level with a Button calling Play and a "Dot";
	/// "Header", "Footer" ("SettingsButton", "DiscordButton", "QuitButton"), "SettingsPanel",
	/// "InAppPurchasePanel" ("BuyButton", "RestoreButton", "CloseButton") and "ScreenFade".
	/// </summary>
	public static void LevelSelection()
	{
		Camera(false);
		Managers();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Canvas canvas = MainCanvas();
		Transform root = canvas.transform;

		GameObject go = UI("LevelSelectionInterface", root);
		LevelSelectionInterface menu = go.AddComponent<LevelSelectionInterface>();
		menu.levelLock = Sprite.Placeholder("LevelLock", new Vector2(0.3f, 0.3f));
		menu.levelAvailable = Sprite.Placeholder("LevelAvailable", new Vector2(0.3f, 0.3f));
		menu.levelInProgress = Sprite.Placeholder("LevelInProgress", new Vector2(0.3f, 0.3f));
		menu.levelDone = Sprite.Placeholder("LevelDone", new Vector2(0.3f, 0.3f));
		menu.rectangleWithBottomLine = Sprite.Placeholder("RectangleWithBottomLine", new Vector2(2f, 0.5f));
		GameObject label = UI("Label", null);
		Label("Text", label.transform);
		Host.MakePrefab(label);
		menu.labelPrefab = label;

		menu.header = Rect("Header", go.transform);
		menu.englishLogo = UI("EnglishLogo", menu.header).AddComponent<Image>().gameObject;
		menu.chineseLogo = UI("ChineseLogo", menu.header).AddComponent<Image>().gameObject;
		menu.footer = Rect("Footer", go.transform);
		Button("SettingsButton", menu.footer, menu, "ToggleSettingsPanel");
		menu.buttonDiscord = Button("DiscordButton", menu.footer, menu, "JoinDiscord").gameObject;
		Button("QuitButton", menu.footer, menu, "QuitGame");
		menu.bottomCanvas = UI("BottomCanvas", go.transform);

		// the level cards, one set per theme
		ScrollViewSnappable scroller = Scroller(go.transform);
		scroller.OnRectCentered.AddPersistentCall(menu, "PlayScrollTick", UnityEngine.Events.UnityEventBase.Dynamic);
		menu.scroller = scroller;
		List<LevelSelectionInterface.IAPLevelButton> iapButtons = new List<LevelSelectionInterface.IAPLevelButton>();
		for (int t = 0; t < themes.Length; t++)
		{
			RectTransform set = Rect(themeNames[t], scroller.content);
			if (themeNames[t] == LevelManager.GetIAPThemeName(LevelManager.levelSequence[themes[t][0]]))
			{
				// a purchasable theme: its preview until bought, then its pack of levels
				RectTransform preview = Rect(themeNames[t] + "Preview", scroller.content);
				preview.gameObject.AddComponent<Image>();
				Button("UnlockButton", preview, menu, "OpenInAppPurchasePanel", themeNames[t]);
				iapButtons.Add(new LevelSelectionInterface.IAPLevelButton { preview = preview.gameObject, pack = set.gameObject });
			}
			foreach (int level in themes[t])
				LevelButton(LevelManager.levelSequence[level], set, false);
		}
		menu.iAPLevelButtons = iapButtons.ToArray();
		LevelButton("ComingSoon", Rect("Future", scroller.content), true);
		// the sets side by side, where the horizontal layout group puts them
		for (int i = 0; i < scroller.content.childCount; i++)
			((RectTransform)scroller.content.GetChild(i)).anchoredPosition = new Vector2(i * 1000f, 0f);
		menu.levelSelectionFirstSelected = Find(scroller.transform, LevelManager.levelSequence[0]).gameObject;

		menu.settingsPanel = Settings(root);
		menu.inAppPurchasePanel = PurchasePanel(root, menu);
		Fade(root);
	}

	// A level card named like its level: Button (Play), "Dot" image and a PlaySound.
	static LevelSelectionButton LevelButton(string name, Transform set, bool futureArea)
	{
		GameObject go = UI(name, set);
		go.AddComponent<Image>();
		PlaySound sound = go.AddComponent<PlaySound>();
		sound.sound = new Sound("Toot", true);
		sound.playIn3D = false;
		LevelSelectionButton button = go.AddComponent<LevelSelectionButton>();
		button.futureArea = futureArea;
		button.sound = sound;
		button.dot = UI("Dot", go.transform).AddComponent<Image>();
		go.AddComponent<Button>().onClick.AddPersistentCall(button, "Play");
		return button;
	}

	// "InAppPurchasePanel": one panel per purchase state, with their labels and buttons.
	static InAppPurchasePanel PurchasePanel(Transform parent, LevelSelectionInterface menu)
	{
		GameObject go = UI("InAppPurchasePanel", parent);
		InAppPurchasePanel p = go.AddComponent<InAppPurchasePanel>();
		Transform t = go.transform;
		p.themePreviewLocator = Rect("ThemePreviewLocator", t);
		p.iapDescription = Label("IAPDescription", t);
		p.purchasingInitPanel = UI("PurchasingInitPanel", t);
		p.iapAvailablePanel = UI("IAPAvailablePanel", t);
		p.buyButtonLabel = UI("Label", Button("BuyButton", p.iapAvailablePanel.transform, p, "Buy").transform).AddComponent<Text>();
		p.restorePurchaseButton = Button("RestoreButton", p.iapAvailablePanel.transform, p, "Restore").gameObject;
		p.iapUnavailablePanel = UI("IAPUnavailablePanel", t);
		p.iapUnavailableLabel = Label("IAPUnavailableLabel", p.iapUnavailablePanel.transform);
		p.iapUnavailableErrorLabel = UI("IAPUnavailableErrorLabel", p.iapUnavailablePanel.transform).AddComponent<Text>();
		p.inProgressPanel = UI("InProgressPanel", t);
		p.inProgressLabel = Label("InProgressLabel", p.inProgressPanel.transform);
		p.failedPanel = UI("FailedPanel", t);
		p.failedLabel = Label("FailedLabel", p.failedPanel.transform);
		p.failedErrorLabel = UI("FailedErrorLabel", p.failedPanel.transform).AddComponent<Text>();
		p.successfulPanel = UI("SuccessfulPanel", t);
		p.successfulLabel = Label("SuccessfulLabel", p.successfulPanel.transform);
		Button("CloseButton", t, menu, "CloseInAppPurchasePanel");
		return p;
	}

	/// <summary>
	/// "Menu-InBetween": camera, managers, "EventSystem", "Canvas" holding "InBetweenInterface" with
	/// "RatePanel" ("RateButton", "FeedbackButton", "ContinueButton"), "GameCompletedPanel"
	/// ("SignupButton", "ContinueButton", "SignupAvailablePanel" with "SubscribeButton",
	/// "SignupUnavailablePanel"), and "ScreenFade".
	/// </summary>
	public static void InBetween()
	{
		Camera(false);
		Managers();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		Canvas canvas = MainCanvas();
		Fade(canvas.transform);

		GameObject go = UI("InBetweenInterface", canvas.transform);
		InBetweenInterface screen = go.AddComponent<InBetweenInterface>();
		screen.rateGamePanel = UI("RatePanel", go.transform);
		screen.firstSelectedRate = Button("RateButton", screen.rateGamePanel.transform, screen, "RateGame").gameObject;
		Button("FeedbackButton", screen.rateGamePanel.transform, screen, "SendFeedback");
		Button("ContinueButton", screen.rateGamePanel.transform, screen, "Continue");
		screen.gameCompletedPanel = UI("GameCompletedPanel", go.transform);
		screen.firstSelectedGameCompleted = Button("SignupButton", screen.gameCompletedPanel.transform, screen, "ShowSignupOptions").gameObject;
		Button("ContinueButton", screen.gameCompletedPanel.transform, screen, "Continue");
		screen.signupAvailablePanel = UI("SignupAvailablePanel", screen.gameCompletedPanel.transform);
		screen.firstSelectedSignupAvailable = Button("SubscribeButton", screen.signupAvailablePanel.transform, screen, "OpenWebSubscribe").gameObject;
		screen.signupAvailablePanel.SetActive(false);
		screen.signupUnavailablePanel = UI("SignupUnavailablePanel", screen.gameCompletedPanel.transform);
		screen.firstSelectedSignupUnavailable = Button("ContinueButton", screen.signupUnavailablePanel.transform, screen, "Continue").gameObject;
	}

	// The people of the credits and what they did.
	public static readonly string[] creditsPeople = { "Kim", "Noor", "Jules" };
	public static readonly TriggerCredits.CreditsType[] creditsRoles = { TriggerCredits.CreditsType.GameDesigner, TriggerCredits.CreditsType.Illustrator, TriggerCredits.CreditsType.SoundDesigner };

	/// <summary>
	/// "Menu-Credits": camera with CameraControls, managers, "InteractionManager", one person per
	/// creditsPeople ("Kim", "Noor", "Jules": collider, placeholder sprite, TriggerCredits), "Canvas"
	/// holding "CreditsFeedback" (its "CreditsCircle" prefab) and "ScreenFade".
	/// </summary>
	public static void Credits()
	{
		Camera(true);
		Managers();
		Interaction();
		for (int i = 0; i < creditsPeople.Length; i++)
		{
			GameObject person = new GameObject(creditsPeople[i]);
			person.transform.position = targetPositions[i];
			person.AddComponent<Rigidbody2D>();
			person.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
			person.AddComponent<SpriteRenderer>().sprite = Sprite.Placeholder(creditsPeople[i], new Vector2(1.5f, 1.5f));
			person.AddComponent<TriggerCredits>().creditsType = creditsRoles[i];
		}

		Canvas canvas = MainCanvas();
		GameObject circle = UI("CreditsCircle", null);
		CreditsCircle c = circle.AddComponent<CreditsCircle>();
		c.panelToPosition = circle.GetComponent<RectTransform>();
		c.circleTransform = Rect("Circle", circle.transform);
		c.circleTransform.gameObject.AddComponent<Image>();
		c.namePlate = Rect("NamePlate", circle.transform);
		c.personName = UI("PersonName", c.namePlate).AddComponent<Text>();
		c.personRole = UI("PersonRole", c.namePlate).AddComponent<Text>();
		Host.MakePrefab(circle);
		UI("CreditsFeedback", canvas.transform).AddComponent<CreditsFeedback>().creditsCirclePrefab = circle;
		Fade(canvas.transform);
	}

	// ---- UI helpers ----

	public static GameObject UI(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RectTransform>();
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static RectTransform Rect(string name, Transform parent)
	{
		return UI(name, parent).GetComponent<RectTransform>();
	}

	// A snapping scroller over the parent, its content laid out in a row that fits its children.
	static ScrollViewSnappable Scroller(Transform parent)
	{
		ScrollViewSnappable scroller = UI("Scroller", parent).AddComponent<ScrollViewSnappable>();
		Stretch(scroller.GetComponent<RectTransform>());
		scroller.content = Rect("Content", scroller.transform);
		scroller.content.gameObject.AddComponent<HorizontalLayoutGroup>();
		scroller.content.gameObject.AddComponent<ContentSizeFitter>();
		scroller.window = scroller.content;
		return scroller;
	}

	static void Stretch(RectTransform rect)
	{
		rect.anchorMin = Vector2.zero;
		rect.anchorMax = Vector2.one;
		rect.sizeDelta = Vector2.zero;
	}

	// A Text with a Localize beside it.
	public static Localize Label(string name, Transform parent)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Text>();
		return go.AddComponent<Localize>();
	}

	public static AnimatableInterfacePanel Animatable(string name, Transform parent)
	{
		return UI(name, parent).AddComponent<AnimatableInterfacePanel>();
	}

	// A Button whose onClick calls target.method (with the argument, if any), as wired in the inspector.
	public static Button Button(string name, Transform parent, UnityEngine.Object target, string method, object argument = null)
	{
		GameObject go = UI(name, parent);
		go.AddComponent<Image>();
		Button b = go.AddComponent<Button>();
		if (target != null) b.onClick.AddPersistentCall(target, method, argument);
		return b;
	}

	// A Slider whose onValueChanged passes its value to target.method.
	public static Slider Slider(string name, Transform parent, UnityEngine.Object target, string method)
	{
		Slider s = UI(name, parent).AddComponent<Slider>();
		s.onValueChanged.AddPersistentCall(target, method, UnityEngine.Events.UnityEventBase.Dynamic);
		return s;
	}
}
