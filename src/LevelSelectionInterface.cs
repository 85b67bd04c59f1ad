/*
 * Runs the level selection screen. It lays out the scrolling list of level sets for landscape or
 * portrait, picks the level the player should continue with and scrolls to it, and keeps
 * controller focus on that preferred button. The singleton provides the status sprites and label
 * prefab that each LevelSelectionButton reads in its Start, and it receives their selection
 * callbacks. The settings and purchase panels are shown by disabling every button under the
 * scroller and hiding the footer, and this is undone on close. Listeners are added in Awake or
 * Start and removed in OnDestroy, which also saves the running version as the last played one.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelSelectionInterface : MonoBehaviour
{
	public static LevelSelectionInterface instance;

	public Sprite levelLock;
	public Sprite levelAvailable;
	public Sprite levelInProgress;
	public Sprite levelDone;
	public GameObject labelPrefab;
	public Sprite rectangleWithBottomLine;

	public GameObject levelSelectionFirstSelected;
	GameObject preferredSelectedLevel;
	
	public SettingsPanel settingsPanel;
	public RectTransform header;
	public RectTransform footer;
	public GameObject bottomCanvas;
	public ScrollViewSnappable scroller;
	public GameObject englishLogo;
	public GameObject chineseLogo;
	public GameObject buttonDiscord;
	public InAppPurchasePanel inAppPurchasePanel;

	/// <summary>
	/// Pairs the locked preview with the unlocked pack for one purchasable theme; the pack's object
	/// name serves as the theme name.
	/// </summary>
	[System.Serializable]
	public class IAPLevelButton
	{
		public GameObject preview;
		public GameObject pack;
	}

	public IAPLevelButton[] iAPLevelButtons;
	
	/// <summary>
	/// Loaded from saved prefs in Awake; it is excluded from serialization so the inspector never
	/// stores it.
	/// </summary>
	[System.NonSerialized]
	public float lastPlayedVersion = 1f;
	
	void Awake()
	{
		instance = this;

		// Falls back to the current version when nothing is saved. Invariant culture makes "1.2"
		// parse the same in every locale. An unparsable string becomes 100, so a button shows
		// "New" only if its newInVersion is above 100.
		if (!float.TryParse(PlayerPrefs2.GetString("LastPlayedVersion", Application.version), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lastPlayedVersion))
		{
			lastPlayedVersion = 100f;
		}

		settingsPanel.gameObject.SetActive(false);
		inAppPurchasePanel.gameObject.SetActive(false);
		
		UpdateOrientation();

		CanvasHelper.onOrientationChange.AddListener(UpdateOrientation);
		CanvasHelper.onResolutionChange.AddListener(UpdateOrientation);

		OnLanguageChanged();
		
		I2.Loc.LocalizationManager.OnLocalizeEvent += OnLanguageChanged;
		
		DetermineUnlockedThemes();
	}

	void Start()
	{
		// Runs in Start, after every Awake has run, so the buttons and layout set up there exist
		// before the search and scroll.
		ScrollToCorrectLevel();
		OnInputTypeChanged();
		
		ApplicationManager.onInputTypeChange.AddListener(OnInputTypeChanged);
		
		// A pending theme request left in LevelManager opens its purchase panel once and is then
		// cleared.
		if (!string.IsNullOrEmpty(LevelManager.iapToShowInLevelSelection))
		{
			OpenInAppPurchasePanel(LevelManager.iapToShowInLevelSelection);
			LevelManager.iapToShowInLevelSelection = string.Empty;
		}
	}
	
	void Update()
	{
	}

	void UpdateOrientation()
	{
		var vlg = scroller.content.gameObject.GetComponent<VerticalLayoutGroup>();
		var hlg = scroller.content.gameObject.GetComponent<HorizontalLayoutGroup>();
		var csf = scroller.content.gameObject.GetComponent<ContentSizeFitter>();
		// Captured before the relayout so the same level set stays centred after the switch.
		var rectClosest = scroller.GetRectClosestToCenter();
		if (ApplicationManager.isLandscape)
		{
			scroller.scrollHorizontally = true;
			// A layout group is replaced only when the wrong kind is present, so repeated calls in
			// one orientation keep the existing group. DestroyImmediate removes it at once rather
			// than at the end of the frame, before the other kind is added.
			if (vlg != null)
			{
				DestroyImmediate(vlg);
				MiniatureTools.InterfaceTools.AddLayoutGroup<HorizontalLayoutGroup>(scroller.content.gameObject, 100f, TextAnchor.MiddleCenter, true, true, false, false);
			}
			csf.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
			csf.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
			
			// In landscape the header and footer are centred on the screen middle, with the
			// header's bottom 250 above it and the footer's top 200 below it.
			Vector2 anchor = new Vector2(0.5f, 0.5f);
			header.anchorMax = header.anchorMin = anchor;
			header.pivot = new Vector2(0.5f, 0);
			header.anchoredPosition = new Vector2(0, 250);
			footer.anchorMax = footer.anchorMin = anchor;
			footer.pivot = new Vector2(0.5f, 1);
			footer.anchoredPosition = new Vector2(0, -200);
		}
		else
		{
			scroller.scrollHorizontally = false;
			if (hlg != null)
			{
				DestroyImmediate(hlg);
				MiniatureTools.InterfaceTools.AddLayoutGroup<VerticalLayoutGroup>(scroller.content.gameObject, 50, TextAnchor.MiddleCenter, true, true, false, false);
			}
			csf.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
			csf.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
			
			//for now same for all portrait layouts
			Vector2 anchor = new Vector2(0.5f, 1f);
			header.anchorMax = header.anchorMin = anchor;
			header.pivot = new Vector2(0.5f, 1f);
			header.anchoredPosition = new Vector2(0, 0);
			anchor = new Vector2(0.5f, 0f);
			footer.anchorMax = footer.anchorMin = anchor;
			footer.pivot = new Vector2(0.5f, 0);
			footer.anchoredPosition = new Vector2(0, 0);
		}
		
		// Rebuilds the layout now so that SetTo measures the new positions.
		Canvas.ForceUpdateCanvases();
		scroller.SetTo(rectClosest);
	}

	void OnInputTypeChanged()
	{
		// Keyboard or mouse input clears the selection; a controller gets the preferred level
		// unless settings are open.
		if (ApplicationManager.currentInputType == InputType.Controller)
		{
			if (!settingsPanel.gameObject.activeSelf)
			{ EventSystem.current.SetSelectedGameObject(preferredSelectedLevel); }
			else
			{} //do nothing, since there's no preferred selected level when this panel is active
		}
		else
		{ EventSystem.current.SetSelectedGameObject(null); }
	}

	public void DetermineUnlockedThemes()
	{
		foreach (IAPLevelButton levelIAP in iAPLevelButtons)
		{
			if (InAppPurchaseManager.IsThemeUnlocked(levelIAP.pack.name))
			{
				levelIAP.preview.SetActive(false);
				levelIAP.pack.SetActive(true);
			}
			else
			{
				levelIAP.preview.SetActive(true);
				levelIAP.pack.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Picks the first level in sequence that is unlocked in the save but not completed for set
	/// One, and falls back to the first level. With levels A, B, C where A is done and B is
	/// unlocked, B is chosen.
	/// </summary>
	void ScrollToCorrectLevel()
	{
		string correctLevelButton = string.Empty;
		for (int i = 0; i < LevelManager.levelSequence.Length; i++)
		{
			if (!SaveGame.HasLevelSessionData(LevelManager.levelSequence[i])) { continue; }
			if (SaveGame.GetLevelUnlocked(LevelManager.levelSequence[i]) && !SaveGame.GetLevelCompleted(LevelManager.levelSequence[i], Findable.Set.One))
			{
				correctLevelButton = LevelManager.levelSequence[i];
				break;
			}
		}

		if (correctLevelButton == string.Empty)
		{
			correctLevelButton = LevelManager.levelSequence[0];
		}

		// Locked content is focused through its theme's preview button, because it has no level
		// button.
		if (LevelManager.IsLockedContent(correctLevelButton))
		{
			string iapThemeName = LevelManager.GetIAPThemeName(correctLevelButton);
			foreach (var levelIAP in iAPLevelButtons)
			{
				if (iapThemeName == levelIAP.pack.name)
				{
					preferredSelectedLevel = levelIAP.preview.GetComponentInChildren<Button>().gameObject;
					break;
				}
			}
		}
		else
		{
			LevelSelectionButton[] levelButtons = FindObjectsOfType<LevelSelectionButton>();
			foreach (var button in levelButtons)
			{
				if (button.name == correctLevelButton)
				{
					preferredSelectedLevel = button.gameObject;
					break;
				}
			}
		}
		
		if (preferredSelectedLevel == null)
		{
			Debug.LogWarning("Couldn't find a level button for " + correctLevelButton + " so can't scroll there...");
			preferredSelectedLevel = levelSelectionFirstSelected;
		}
		
		// The parent is treated as a level set, and it is scrolled to only if it is a direct child
		// of the scroller content.
		SetScrollToLevelSet(preferredSelectedLevel.transform.parent as RectTransform);

		if (ApplicationManager.currentInputType == InputType.Controller)
		{
			EventSystem.current.SetSelectedGameObject(preferredSelectedLevel);
		}
	}

	public void SetScrollToLevelSet(RectTransform rectToScrollTo)
	{
		Canvas.ForceUpdateCanvases();

		// Rects that are not direct children of the content are ignored, so the scroller stays
		// put.
		for (int i = 0; i < scroller.content.childCount; i++)
		{
			if (rectToScrollTo == scroller.content.GetChild(i))
			{
				scroller.SetTo(rectToScrollTo);
				break;
			}
		}
	}
	
	public void SetPreferredSelectedLevelToFirstInLevelSet(RectTransform levelSet)
	{
		var level = levelSet.GetComponentInChildren<LevelSelectionButton>();
		if (level != null)
		{
			preferredSelectedLevel = level.gameObject;
		}
		else
		{
			Debug.LogError("Couldn't find a level to select under " + levelSet.name);
		}
	}
	
	/// <summary>
	/// Uses the same direct-child check as SetScrollToLevelSet but animates; it is used while a
	/// controller moves the selection.
	/// </summary>
	void AnimateScrollToLevelSet(RectTransform rectToScrollTo)
	{
		for (int i = 0; i < scroller.content.childCount; i++)
		{
			if (rectToScrollTo == scroller.content.GetChild(i))
			{
				scroller.AnimateTo(rectToScrollTo);
				break;
			}
		}
	}

	public void OnLevelButtonSelected(GameObject button)
	{
		preferredSelectedLevel = button;
		
		if (ApplicationManager.currentInputType == InputType.Controller)
		{
			AnimateScrollToLevelSet(preferredSelectedLevel.transform.parent as RectTransform);
		}
	}
	
	void OnLanguageChanged()
	{
		// The Chinese logo is shown when the localization language or code, the system language or
		// the UI culture indicates Chinese.
		if (I2.Loc.LocalizationManager.CurrentLanguage.Contains("Chinese") || I2.Loc.LocalizationManager.CurrentLanguageCode.Contains("zh") || Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional || System.Globalization.CultureInfo.CurrentUICulture.Name.Contains("zh"))
		{
			englishLogo.SetActive(false);
			chineseLogo.SetActive(true);
		}
		else
		{
			englishLogo.SetActive(true);
			chineseLogo.SetActive(false);
		}
	}

	public void ToggleSettingsPanel()
	{
		// Closing settings re-enables the buttons and, for a controller, returns focus to the
		// preferred level.
		if (settingsPanel.gameObject.activeSelf)
		{
			SetActiveAllLevelButtons(true);
			
			footer.gameObject.SetActive(true);
			
			settingsPanel.gameObject.SetActive(false);

			if (ApplicationManager.currentInputType == InputType.Controller)
			{
				EventSystem.current.SetSelectedGameObject(preferredSelectedLevel);
			}
		}
		else
		{
			SetActiveAllLevelButtons(false);
			footer.gameObject.SetActive(false);
			
			settingsPanel.gameObject.SetActive(true);
			
			settingsPanel.SetSelectedSettings();
		}
	}
	
	public void OpenInAppPurchasePanel(string theme)
	{
		inAppPurchasePanel.gameObject.SetActive(true);
		SetActiveAllLevelButtons(false);
		footer.gameObject.SetActive(false);
		
		inAppPurchasePanel.OpenForTheme(theme);
	}
	
	public void CloseInAppPurchasePanel()
	{
		inAppPurchasePanel.gameObject.SetActive(false);
		SetActiveAllLevelButtons(true);
		footer.gameObject.SetActive(true);
		
		if (ApplicationManager.currentInputType == InputType.Controller)
		{
			EventSystem.current.SetSelectedGameObject(preferredSelectedLevel);
		}
		
		PlayButtonSound();
	}
	
	void SetActiveAllLevelButtons(bool active)
	{
		// Includes inactive buttons; disabling the components blocks their interaction while an
		// overlay is open.
		var allLevelButtons = scroller.gameObject.GetComponentsInChildren<Button>(true);
		for (int i = 0; i < allLevelButtons.Length; i++)
		{ allLevelButtons[i].enabled = active; }
	}
	
	public void OpenSubscribeForm()
	{
		Application.OpenURL("https://game.example/subscribe");
		// Marks the player as subscribed once the form is opened, so future areas stop offering
		// it.
		PlayerPrefs2.SetInt("Subscribed", 1);
	}
	
	public void PlayButtonSound()
	{ SoundManager.PlayInterfaceSound(new Sound("Toot", true)); }

	public void PlayScrollTick()
	{ SoundManager.PlayInterfaceSound(new Sound("TickTi", true)); }
	
	public void PlayLevelStillLockedSound()
	{ SoundManager.PlayInterfaceSound(new Sound("Error", true)); }
	
	public void JoinDiscord()
	{
		Application.OpenURL("https://game.example/discord");
	}
	
	public void QuitGame()
	{
		ScreenFade.FadeInAndQuitGame();
	}
	
	void OnDestroy()
	{
		CanvasHelper.onOrientationChange.RemoveListener(UpdateOrientation);
		CanvasHelper.onResolutionChange.RemoveListener(UpdateOrientation);
		
		ApplicationManager.onInputTypeChange.RemoveListener(OnInputTypeChanged);
		
		I2.Loc.LocalizationManager.OnLocalizeEvent -= OnLanguageChanged;
		// Saved last, so the next session compares each newInVersion against this version.
		PlayerPrefs2.SetString("LastPlayedVersion", Application.version);
		PlayerPrefs2.Save();
	}
}
