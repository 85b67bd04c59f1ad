/*
 * Shows an end-of-level popup that slides in from below the screen and offers to go on or to stay.
 * Open, OpenForGameCompleted and OpenForIAP fill the header and button labels and pick which of
 * four sub-panels is visible. They also set the flags that LoadLevel later reads to choose which
 * scene to load. After one second each of them closes the TargetInfo panel and animates the panel
 * in. OnOpened hands controller focus to the popup, and OnClosed destroys the instantiated level
 * preview and hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using I2.Loc;
using UILabel = I2.Loc.Localize;

public class LevelProgressPopup : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so other code reaches the popup through this static field.
	/// </summary>
	public static LevelProgressPopup instance;
	
	public GameObject[] levelPreviewPrefabs;
	public AnimatableInterfacePanel panel;
	public Localize headerLabel;
	
	public GameObject levelPreviewPanel;
	public RectTransform levelPreviewLocator;
	/// <summary>
	/// Created by Open only when a prefab matches the next level, parented under
	/// levelPreviewLocator, and destroyed in OnClosed.
	/// </summary>
	GameObject levelPreview;
	public Localize nextLevelNameLabel;
	
	public GameObject menuPreviewPanel;
	
	public GameObject gameCompletedPanel;
	
	public GameObject iapPreviewPanel;
	public Localize iapAvailableLabel;
	public GameObject[] iapPreviews;
		
	public Localize nextLevelButtonLabel;
	public Localize stayHereButtonLabel;
	/// <summary>
	/// loadIAPPurchaseScreen wins over loadCredits, which wins over loadNextLevel, in LoadLevel;
	/// these two are set by their own Open methods and cleared by Open.
	/// </summary>
	bool loadCredits = false;
	bool loadIAPPurchaseScreen = false;
	bool loadNextLevel = true;
	
	void Awake()
	{
		instance = this;
		
		// The popup starts hidden with every sub-panel off; each Open variant turns the panel back
		// on along with one sub-panel.
		panel.gameObject.SetActive(false);

		EnablePanel(false, false, false, false);

		CanvasHelper.onOrientationChange.AddListener(OnScreenUpdate);
		CanvasHelper.onResolutionChange.AddListener(OnScreenUpdate);

		// Called once directly so the off-screen start position is correct before any orientation
		// or resolution event fires.
		OnScreenUpdate();
	}

	void OnScreenUpdate()
	{
		//positions the panel outside the screen with room for sliding in by animation
		panel.positionAtZero = new Vector2(0, -(CanvasHelper.GetReferenceResolution().y / 2f) - 400f);
		// Re-applies the current animation position so the new offset takes effect at once. For
		// example, a reference height of 1080 gives a zero position of -540 - 400 = -940.
		panel.Set(panel.currentAnimatablePosition);
	}

	/// <summary>
	/// goToNextLevel chooses between the level preview and the menu preview, and foundAll outranks
	/// completedChallenge when the header is picked. Terms are built from the next level's name: a
	/// next level called X gives "Interface/X-name" and "Interface/X-goto".
	/// </summary>
	public void Open(bool foundAll = false, bool completedChallenge = false, bool goToNextLevel = false)
	{
		panel.gameObject.SetActive(true);
		
		loadNextLevel = goToNextLevel;
		// Resets the flags so that an earlier credits or IAP opening cannot override this opening
		// when LoadLevel runs.
		loadCredits = loadIAPPurchaseScreen = false;

		if (loadNextLevel)
		{
			EnablePanel(true, false, false, false);

			GameObject prefabFound = null;
			// Prefabs are matched by object name against the next level's name, and the first
			// match wins.
			foreach (var prefab in levelPreviewPrefabs)
			{
				if (prefab.name == LevelManager.NextLevel())
				{
					prefabFound = prefab;
					break;
				}
			}

			if (prefabFound)
			{
				levelPreview = Instantiate(prefabFound);
				levelPreview.transform.SetParent(levelPreviewLocator, false);

				var sprends = levelPreview.GetComponentsInChildren<SpriteRenderer>();
				// Moves the preview's sprites onto the Interface sorting layer, then orders their
				// depth relative to the outmost sprite, starting from 1.
				MiniatureTools.LevelTools.SetSortLayer(sprends, "Interface");
				MiniatureTools.LevelTools.SortDepthRelativeToOutmost(sprends, 1);
			}
			else
			{ Debug.LogError("No prefab for level icon with name " + LevelManager.NextLevel() + " was found..."); }

			nextLevelNameLabel.SetTerm("Interface/" + LevelManager.NextLevel() + "-name");
		}
		else
		{
			EnablePanel(false, true, false, false);
		}

		if (foundAll)
		{
			headerLabel.SetTerm("Interface/AllTargetsFound");
			stayHereButtonLabel.SetTerm("Interface/StayHereLonger");
			
			if (goToNextLevel)
			{ nextLevelButtonLabel.SetTerm("Interface/" + LevelManager.NextLevel() + "-goto"); }
			else
			{ nextLevelButtonLabel.SetTerm("Interface/Menu"); }
		}
		else if (completedChallenge)
		{
			headerLabel.SetTerm("Interface/ChallengeFinished");
			stayHereButtonLabel.SetTerm("Interface/StayHereLonger");
			
			if (goToNextLevel)
			{ nextLevelButtonLabel.SetTerm("Interface/" + LevelManager.NextLevel() + "-goto"); }
			else
			{ nextLevelButtonLabel.SetTerm("Interface/Menu"); }
		}
		else
		{
			stayHereButtonLabel.SetTerm("Interface/StayHere");
			
			if (goToNextLevel)
			{
				headerLabel.SetTerm("Interface/NextAreaUnlocked");
				nextLevelButtonLabel.SetTerm("Interface/" + LevelManager.NextLevel() + "-goto");
			}
			else
			{
				// Reached only when nothing was found or completed and no next level is offered.
				if (!LevelManager.CheckAvailableLevelsUnlocked())
				{
					//shouldn't happen because success screen "Finding all targets" should occur 1st (then normally this popup appears)
					//but, if it does happen, not important enough to bother
					
					Debug.Log("level progress popup skipped");
					// Hides the panel and returns before the animate-in coroutine starts, so
					// nothing slides in.
					loadNextLevel = false;
					panel.gameObject.SetActive(false);
					
					return;
				}
				
				// A result without "Unknown" is treated as a locked IAP area and gets the "sort
				// of" header. Both branches send the button to the menu.
				if (!LevelManager.GetNameOfFirstLockedAreaIAP().Contains("Unknown"))
				{
					headerLabel.SetTerm("Interface/AllAreasPlayedSortOf");
					nextLevelButtonLabel.SetTerm("Interface/Menu");
				}
				else
				{
					headerLabel.SetTerm("Interface/AllAreasPlayed");
					nextLevelButtonLabel.SetTerm("Interface/Menu");
				}
			}
		}

		StartCoroutine(WaitAndAnimateIn());
	}

	/// <summary>
	/// Sets loadCredits and leaves loadIAPPurchaseScreen and loadNextLevel as the last opening left
	/// them. The stay-here label is not changed here.
	/// </summary>
	public void OpenForGameCompleted()
	{
		loadCredits = true;

		panel.gameObject.SetActive(true);
		
		headerLabel.SetTerm("Interface/CompletedTheGame");
		nextLevelButtonLabel.SetTerm("Interface/FindOutWhatsNext");
		
		EnablePanel(false, false, true, false);

		StartCoroutine(WaitAndAnimateIn());
	}

	public void OpenForIAP(string iapName)
	{
		loadIAPPurchaseScreen = true;

		panel.gameObject.SetActive(true);

		headerLabel.SetTerm("Interface/YouFoundEverythingBut");
		stayHereButtonLabel.SetTerm("Interface/StayHere");
		nextLevelButtonLabel.SetTerm("Interface/ShowMe");
		
		EnablePanel(false, false, false, true);

		bool previewFound = false;
		// Shows every preview whose object name equals iapName and hides the others; several
		// matches would all be shown.
		for (int i = 0; i < iapPreviews.Length; i++)
		{
			if (iapPreviews[i].name == iapName)
			{
				iapPreviews[i].SetActive(true);
				previewFound = true;
			}
			else
			{ iapPreviews[i].SetActive(false); }
		}

		if (!previewFound)
		{ Debug.LogWarning("Couldn't find IAP preview for " + iapName); }

		// Mobile platforms get the IAP wording and every other platform gets the DLC wording.
		if (Application.isMobilePlatform)
		{ iapAvailableLabel.SetTerm("Interface/MoreAreasIAP"); }
		else
		{ iapAvailableLabel.SetTerm("Interface/MoreAreasDLC"); }

		StartCoroutine(WaitAndAnimateIn());
	}

	/// <summary>
	/// If no flag is set, the menu loads; this is the outcome when Open ran with goToNextLevel
	/// false.
	/// </summary>
	public void LoadLevel()
	{
		if (loadIAPPurchaseScreen)
		{ LevelManager.LoadIAPScreen(); }
		else if (loadCredits)
		{ LevelManager.LoadCredits(); }
		else if (loadNextLevel)
		{
			LevelManager.LoadNextLevel();
		}
		else
		{
			LevelManager.LoadMenu();
		}
	}

	/// <summary>
	/// Starts the slide-out and resumes gameplay at once; the preview cleanup waits for OnClosed.
	/// </summary>
	public void Close()
	{
		panel.AnimateOut();
		InGameControllerInterface.ContinueInGame();
	}

	public void OnOpened()
	{
		InGameControllerInterface.SetSelectedLevelProgressPopup();
	}

	public void OnClosed()
	{
		Destroy(levelPreview);
		panel.gameObject.SetActive(false);
	}
	
	IEnumerator WaitAndAnimateIn()
	{
		// The Open methods return immediately; only one second later is TargetInfo closed and the
		// popup animated in.
		yield return new WaitForSeconds(1f);
		TargetInfo.instance.Close();
		panel.AnimateIn();
	}

	/// <summary>
	/// Each call in this class passes at most one true flag, so at most one sub-panel is visible at
	/// a time.
	/// </summary>
	void EnablePanel(bool levelPreview = false, bool menuPreview = false, bool gameCompleted = false,
		bool iapPreview = false)
	{
		levelPreviewPanel.SetActive(levelPreview);
		menuPreviewPanel.SetActive(menuPreview);
		gameCompletedPanel.SetActive(gameCompleted);
		iapPreviewPanel.SetActive(iapPreview);
	}

	void OnDestroy()
	{
		CanvasHelper.onOrientationChange.RemoveListener(OnScreenUpdate);
		CanvasHelper.onResolutionChange.RemoveListener(OnScreenUpdate);
	}
}
