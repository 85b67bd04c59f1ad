using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A persisting singleton that can load any level by simply randomly accessing level data with a LoadLevel call
/// </summary>

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first LevelManager to wake; any later copy destroys itself in Awake, so this
	/// keeps pointing at the one that survives scene loads.
	/// </summary>
	public static LevelManager instance;

	// referential data for persistence
	public static readonly string[] levelSequence =
	{
		// =============================
		// Jungle theme (should be first)
		// =============================
		"JungleTutorial", 		// 0
		"Jungle", 				// 1
		"TreetopWalk", 			// 2

		"CampingTutorial", 		// 3
		"Camping", 				// 4

		// =================================
		// Prairie / Desert / Sand theme
		// =================================
		"FarmTutorial", 		// 5
		"Farm", 				// 6
		"Desert", 				// 7

		// =============================
		// Urban theme
		// =============================
		"SuburbTutorial", 		// 8
		"Suburb", 				// 9
		"BusStation", 			// 10
		"City", 				// 11
		"CarBlockades", 		// 12

		// ==========================================
		// Winter theme
		// ==========================================
		"SnowTutorial", 		// 13
		"SnowSki", 				// 14
		"SnowMountain", 		// 15

		// =====================================
		// Industrial & scientific theme
		// =====================================
		"LabTutorial", 			// 16
		"Lab", 					// 17
		"FactoryTutorial", 		// 18
		"Factory", 				// 19
		"FactoryPuzzle", 		// 20

		// ==========================================
		// Tropical / Beach theme (should be last)
		// ==========================================
		"BeachTutorial", 		// 21
		"Beach", 				// 22
		"BeachPuzzle", 			// 23
		"Islands", 				// 24
		"PirateShips"			// 25
	};

	/// <summary>
	/// Theme arrays hold indices into levelSequence, not names; inserting or reordering a level
	/// there shifts every index after it, and these lists must be edited to match.
	/// </summary>
	public static readonly int[] themeForest = {0,1,2,3,4};
	public static readonly int[] themeDryLands = {5,6,7};
	public static readonly int[] themeCity = {8,9,10,11,12};
	public static readonly int[] themeSnow = {13,14,15};
	public static readonly int[] themeFactory = {16,17,18,19,20};
	public static readonly int[] themeBeach = {21,22,23,24,25};

	// temporary data for between scene persistence
	public static string levelToLoadAfterInBetween = string.Empty;
	public static bool loadCustomTargetsEditorNext = false;
	public static Findable.Set targetSet = Findable.Set.One;

	// for easily using the same names, reuse these
	public const string menuLevelSelection = "Menu-LevelSelection";
	public const string menuInBetween = "Menu-InBetween";
	public const string menuCredits = "Menu-Credits";
	private const string menuString = "Menu";
	public const string showRateGameAfterLevel = "Camping";
	public static string iapToShowInLevelSelection = string.Empty;

	// destroy instance if level is not in the usual sequence
	void Awake()
	{
		// if the persistent instance already exists, then destroy this level manager and the game object
		if(instance != null && instance != this)
		{
			// A duplicate from a newly opened scene returns before subscribing to sceneLoaded, so
			// OnSceneLoaded never runs twice per load.
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);

		// Runs before the last level is read below, so the resume decision sees checked save data.
		SaveGame.VerifyLevels();

		if(Application.isEditor && Sett.ings)
			targetSet = Sett.ings.targetSetInEditor;
		else
			targetSet = SaveGame.GetLastTargetSet();

		// only switch to a level that is from the regular string sequence or the level selection
		// unless in Unity Editor, load the lastly saved level
		string lastLevel = SaveGame.GetLastLevel();
		// Resumes the saved level only when it is a sequence level or the level selection menu and
		// is not already open; in the Editor this also needs Sett.ings with playOpenScene off.
		if(lastLevel != CurrentLevel() && (HasLevel(lastLevel) || lastLevel == menuLevelSelection) &&
			(!Application.isEditor || (Application.isEditor && Sett.ings && !Sett.ings.playOpenScene)))
		{
			// Loading here still reaches OnSceneLoaded through the subscription in Start, so the
			// else branch is only needed when no load happens.
			SceneManager.LoadScene(lastLevel);
		}
		else
		{
			// if this level manager persists from another scene or the user opens this scene in the Editor,
			// make sure that visuals and session data is loaded with manual call
			OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
		}
	}

	// Subscribed once for the life of the persistent instance, after the sceneLoaded of the scene
	// it woke in (handled in Awake); there is no matching unsubscribe.
	void Start()
	{
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	// FTUE / debug shortcuts
	void Update()
	{
		if(Sett.ings && Sett.ings.enableDebugShortkeys && Input.GetKey(KeyCode.LeftControl))
		{
			if(Input.GetKeyDown(KeyCode.W))
			{
				if(!HasLevel(CurrentLevel()))
					return;

				// Clears every target and then marks exactly the number still missing, so the
				// unlock threshold is reached without completing the level. With 10 targets and 6
				// needed, targets 0 to 5 become found.
				if(Findable.LevelHasTargets())
				{
					foreach(Findable f in Findable.targets)
						f.wasFound = false;

					// TargetsLeftForUnlock is read after the reset, so it gives the full count
					// required for unlock.
					Debug.Log("unlocking amount of targets: " + Findable.TargetsLeftForUnlock());
					int amount = Findable.TargetsLeftForUnlock();
					for(int i = 0; i < amount; i++)
						Findable.targets[i].wasFound = true;
					// Reuses the normal found path so the save, unlock and popup logic run as in
					// play; it needs at least one target.
					TargetFound(Findable.targets[0]);

					UnlockNextLevel();
				}
			}
			else if(Input.GetKeyDown(KeyCode.E))
			{
				if(!HasLevel(CurrentLevel()))
					return;

				if(Findable.LevelHasTargets())
				{
					foreach(Findable f in Findable.targets)
						f.wasFound = true;
					TargetFound(Findable.targets[0]);
				}
				else
					ChallengeCompleted();

				// should always happen
				UnlockNextLevel();
			}
			// reset
			else if(Input.GetKeyDown(KeyCode.R))
			{
				// all targets and challenge
				if(Findable.targets.Count > 0)
				{
					// Only target flags are reset when the level has targets; the challenge flag
					// in save data is left as it is.
					foreach(Findable f in Findable.targets)
						f.wasFound = false;
				}
				// only challenge
				else
					SaveGame.SetLevelChallengeCompleted(CurrentLevel(), false);

				// reload the level!
				LoadLevel(CurrentLevel());
			}
		}
	}

	// show progress panel upon target found
	public static void TargetFound(Findable findable)
	{
		bool showBonusIcon = false;
		// Zero here means the unlock threshold is met; this can fire on every later find too, and
		// the calls below repeat without harm.
		if(Findable.TargetsLeftForUnlock() == 0)
		{
			SaveGame.SetLevelEnoughFound(CurrentLevel(), true, targetSet);
			showBonusIcon = true;
			UnlockNextLevel();
		}
		DetermineProgress(showBonusIcon, false);

		// Saved after the popup logic so flags set above, including those from UnlockNextLevel,
		// are written in one pass.
		SaveGame.SaveAllData();
	}

	// show progress panel upon target found
	public static void ChallengeCompleted()
	{
		SaveGame.SetLevelChallengeCompleted(CurrentLevel(), true);
		UnlockNextLevel();
		DetermineProgress(true, true);

		SaveGame.SaveAllData();
	}

	// unlock the next level in anycase
	private static void UnlockNextLevel()
	{
		// The last level has no next; NextLevel would index past the end of the array.
		if(!CurrentLevelIsLastLevel())
		{
			// Session data is added before the unlock flag is set, which suggests SetLevelUnlocked
			// needs an existing entry.
			if(!SaveGame.HasLevelSessionData(NextLevel()))
			{
				SaveGame.AddLevelSessionData(NextLevel());
			}
			if(!SaveGame.GetLevelUnlocked(NextLevel()))
			{
				SaveGame.SetLevelUnlocked(NextLevel(), true);
			}
		}
	}

	// determine player progress by going through a series of logic options
	private static void DetermineProgress(bool unlockedNextLevelNow, bool completedAsChallenge)
	{
		// Completion is checked per target set, so the same level can be complete in one set and
		// open in another.
		bool wasThisLevelCompleted = SaveGame.GetLevelCompleted(CurrentLevel(), targetSet);
		bool wasNextLevelCompleted = !CurrentLevelIsLastLevel() && SaveGame.GetLevelCompleted(NextLevel(), targetSet);
		bool areAvailableLevelsCompleted = CheckAvailableLevelsCompleted();
		bool isTargetSetCompleted = SaveGame.GetSetCompleted(targetSet);
		// The hint is offered only when a next level exists, is not yet complete and is not behind
		// a purchase.
		bool showFindAllHint = !CurrentLevelIsLastLevel() && !wasNextLevelCompleted && !IsLockedContent(NextLevel());

		if(wasThisLevelCompleted)
		{
			// is there something you're not picking up on here?
			CheckAllAchievements();

			// the whole game is done
			if(isTargetSetCompleted)
			{
				LevelProgressPopup.instance.OpenForGameCompleted();
				LevelProgressPanel.instance.ShowCreditsNext();
				AchievementManager.instance.UnlockAchievement(AchievementManager.AvailableAchievement.AllTargetsCompleted);
				InBetweenInterface.screenToShow = InBetweenInterface.InBetweenScreen.GameCompleted;
				// Once the set is complete the next start goes to level selection; LoadLevel also
				// stops recording last levels after this.
				SaveGame.SetLastLevel(LevelManager.menuLevelSelection);
			}
			// all available levels (not IAP) are done
			else if(areAvailableLevelsCompleted)
			{
				LevelProgressPopup.instance.OpenForIAP(GetNameOfFirstLockedAreaIAP());
				LevelProgressPanel.instance.ShowIAPNext();
			}
			// game not done
			else
			{
				LevelProgressPopup.instance.Open(!completedAsChallenge, completedAsChallenge, showFindAllHint);
				LevelProgressPanel.instance.ShowLoadLevelButton();
			}
		}
		// level not done, but next level is unlocked
		else if(unlockedNextLevelNow)
		{
			LevelProgressPopup.instance.Open(false, false, showFindAllHint);
			LevelProgressPanel.instance.ShowLoadLevelButton();
		}
		// level not done, next level not unlocked, display targets left
		else
		{
			// Reached when the threshold was met earlier, so no unlock happened on this find but
			// the next level may already be loaded.
			if(Findable.TargetsLeftForUnlock() <= 0)
				LevelProgressPanel.instance.ShowLoadLevelButton();
			else
				LevelProgressPanel.instance.ShowTargetsLeft();
		}
	}

	public static void LoadFirstLevel()
	{
		LoadLevel(levelSequence[0]);
	}

	public static void LoadMenu()
	{

		LoadLevel(menuLevelSelection);
	}

	public static void LoadCredits()
	{
		LoadLevel(menuCredits);
	}

	// for loading in-between means a pass-through from splash screen / end screen to level selection / credits screens
	public static void LoadLevelAfterInBetween()
	{
		LoadLevel(levelToLoadAfterInBetween);
	}

	// load specifically the next level in the (VISUAL) level sequence
	public static void LoadNextLevel(float delay = 0f)
	{
		// if it's the LAST level, load the level selection screen instead
		if(CurrentLevelIsLastLevel() || (!CurrentLevelIsLastLevel() && IsLockedContent(NextLevel())))
			LoadLevel(menuLevelSelection, delay);
		else
			LoadLevel(NextLevel(), delay);
	}

	// loads Level Selection screen and shows the relevant IAP popup
	public static void LoadIAPScreen()
	{
		// Read by level selection after loading to choose which purchase popup to open.
		iapToShowInLevelSelection = GetNameOfFirstLockedAreaIAP();
		LoadLevel(menuLevelSelection);
	}

	/// <summary>
	/// Order matters: camera data of the outgoing scene is saved first, while Camera.main still
	/// belongs to it.
	/// </summary>
	public static void LoadLevel(string levelToLoad, float delay = 0f)
	{
		// if the current level supports resetting the camera position and it's an actual level (not the menu)
		// and data already DOES exist in the save data...
		if(!CurrentLevelIsMenu() &&
			SaveGame.HasLevelSessionData(CurrentLevel()) &&
			SaveGame.GetLastCameraOrthographicSize(CurrentLevel()) != 0f)
		{
			// set current camera data to save game
			SaveGame.SetCameraData(CurrentLevel(), Camera.main.transform.position, Camera.main.orthographicSize);
		}


		// don't save credits as last visited level and don't save level selection on tvOS,
		// because tvOS doesn't support saving progress normally
		if(levelToLoad != menuCredits && levelToLoad != menuInBetween)
		{
			// On tvOS level selection is not saved as last level; credits and the in-between
			// screen are never saved on any platform.
			if(Application.platform != RuntimePlatform.tvOS ||
				(Application.platform == RuntimePlatform.tvOS &&
					levelToLoad != menuLevelSelection))
			{
				// After the set is complete the last level stays at level selection, as set in
				// DetermineProgress.
				if(!SaveGame.GetSetCompleted(targetSet))
					SaveGame.SetLastLevel(levelToLoad);
			}
		}

		// open rate us screen?
		if(Application.platform == RuntimePlatform.IPhonePlayer &&
			Application.installMode != ApplicationInstallMode.Enterprise &&
			CurrentLevel() == LevelManager.showRateGameAfterLevel &&
			Sett.ings &&
			!Sett.ings.eventMode &&
			PlayerPrefs2.GetString("RatedGame", "1.0").Substring(0, 3) != Application.version.Substring(0, 3))
		{
			InBetweenInterface.screenToShow = InBetweenInterface.InBetweenScreen.Rate;
		}

		// are we going to the in-between screen, indicate what was supposed to be shown/loaded after these screens
		if(InBetweenInterface.screenToShow != InBetweenInterface.InBetweenScreen.None)
		{
			// The in-between screen loads this afterwards through LoadLevelAfterInBetween.
			levelToLoadAfterInBetween = levelToLoad;
			ScreenFade.FadeInAndLoadLevel(menuInBetween, delay);
		}
		// don't refer to before level
		else
			ScreenFade.FadeInAndLoadLevel(levelToLoad, delay);
	}

	public static void LoadCustomLevelEditor(string levelToLoad)
	{
		// if user is editing one predefined level & isn't the menu, update camera stuff for the level, 
		// because we need to update data before we destroy this level
		if(targetSet != Findable.Set.Custom && !CurrentLevelIsMenu())
		{
			// Saved here because the editor load replaces this scene and LoadLevel's own camera
			// save is bypassed.
			SaveGame.SetCameraData(CurrentLevel(), Camera.main.transform.position, Camera.main.orthographicSize);
		}

		// cue follow-up level load for the editor
		loadCustomTargetsEditorNext = true;
		// Raised flag is read by OnSceneLoaded to add the builder scene; it is never cleared.
		ScreenFade.FadeInAndLoadLevel(levelToLoad);
	}

	public static void LoadCustomTargetsWaitingRoom()
	{
		ScreenFade.FadeInAndLoadLevel("Menu-CustomLevelWaitingRoom");
	}

	public static void LoadCustomTargetsLevel(string levelToLoad)
	{
		// cue follow-up target set level load
		targetSet = Findable.Set.Custom;

		ScreenFade.FadeInAndLoadLevel(levelToLoad);
	}

	public static void ExitCustomLevel(string levelToLoad)
	{
		targetSet = Findable.Set.One;

		ScreenFade.FadeInAndLoadLevel(levelToLoad);
	}

	// loads a level without fading
	public static void LoadScene(string levelToLoad)
	{
		// save data
		SaveGame.SaveAllData();

		// load specified level!
		SceneManager.LoadScene(levelToLoad);
	}

	/// <summary>
	/// Additive loads from this handler also call it again, and they are ignored by the Single
	/// check.
	/// </summary>
	void OnSceneLoaded(Scene s, LoadSceneMode mode)
	{
		if(mode == LoadSceneMode.Single)
		{
			if(loadCustomTargetsEditorNext)
			{
				SceneManager.LoadScene("Additive-CustomBuilder", LoadSceneMode.Additive);
			}
			else if(CurrentLevelIsCustomTargetsWaitingRoom())
			{
				return;
			}
			else if(CurrentLevelIsMenu())
			{
				// mouse cursor
				CustomCursor.SetCursorVisible(true);

				return;
			}
			// theme level
			else
			{
				// show interface layer
				SceneManager.LoadScene("Additive-InGame", LoadSceneMode.Additive);

				// Custom target sets must not change visit or unlock data of the regular levels.
				if(targetSet == Findable.Set.Custom)
					return;

				// save some data when you've visited this level
				if(!SaveGame.HasLevelSessionData(s.name))
					SaveGame.AddLevelSessionData(s.name);
				SaveGame.SetLevelVisited(s.name, true);

				// the first level ought to be unlocked always
				if(s.name == levelSequence[0])
					SaveGame.SetLevelUnlocked(CurrentLevel(), true);
			}
		}
	}

	// quick level hierarchy by using the preloaded assets
	public static string CurrentLevel()
	{
		return SceneManager.GetActiveScene().name;
	}

	public static bool CurrectLevelIsFirstLevel()
	{
		return CurrentLevel() == levelSequence[0];
	}

	public static bool CurrentLevelIsMenu()
	{
		// Any scene whose name contains "Menu" counts as a menu, including the in-between and
		// credits screens.
		return CurrentLevel().Contains(menuString);
	}

	public static bool CurrentLevelIsLastLevel()
	{
		return CurrentLevel() == levelSequence[levelSequence.Length - 1];
	}

	public static bool CurrentLevelIsCustomTargetsWaitingRoom()
	{
		return CurrentLevel().Contains("WaitingRoom");
	}

	// a hack for resetting progress, but some surprising cases still need a reload!
	public static bool RequireReloadAfterProgressHack()
	{
		// Level selection is included since it shows progress that would go stale after a reset.
		return HasLevel(CurrentLevel()) || CurrentLevel() == LevelManager.menuLevelSelection;
	}

	public static string PreviousLevel()
	{
		// Throws for the first level or any scene outside the sequence, because the index becomes
		// -1 or -2.
		return levelSequence[System.Array.IndexOf(levelSequence, CurrentLevel()) - 1];
	}

	public static string PreviousLevel(string referenceLevel)
	{
		// The first level returns itself instead of failing.
		if(referenceLevel == levelSequence[0])
			return levelSequence[0];

		int index = System.Array.IndexOf(levelSequence, referenceLevel);
		if(index == -1)
		{
			Debug.LogError("Tried getting a previous level based on a reference level (" + referenceLevel + ") that's not in the required level sequence!");
			return string.Empty;
		}

		// DOESN'T SUPPORT JUMPING SCREENS!
		return levelSequence[index - 1];
	}

	public static string NextLevel()
	{
		// Only valid for sequence levels other than the last; callers check
		// CurrentLevelIsLastLevel first.
		return levelSequence[System.Array.IndexOf(levelSequence, CurrentLevel()) + 1];
	}

	public static string NextLevel(string referenceLevel)
	{
		// The last level returns itself instead of running past the end.
		if(referenceLevel == levelSequence[levelSequence.Length - 1])
			return levelSequence[levelSequence.Length - 1];

		int index = System.Array.IndexOf(levelSequence, referenceLevel);
		if(index == -1)
		{
			Debug.LogError("Tried getting a next level based on a reference level (" + referenceLevel + ") that's not in the required level sequence!");
			return string.Empty;
		}

		// DOESN'T SUPPORT JUMPING SCREENS!
		return levelSequence[index + 1];
	}

	public static string LastLevel()
	{
		return levelSequence[levelSequence.Length - 1];
	}

	public static bool HasLevel(string levelName)
	{
		return System.Array.IndexOf(levelSequence, levelName) != -1;
	}

	public static bool IsUnlockedLevel(string levelName)
	{
		// True only for the first level of each theme; a name not in the sequence gives -1 and
		// returns false.
		int index = System.Array.IndexOf(levelSequence, levelName);
		
		if(themeForest[0] == index || 
			themeDryLands[0] == index || 
			themeCity[0] == index || 
			themeSnow[0] == index || 
			themeFactory[0] == index ||
			themeBeach[0] == index)
		{
			return true;
		}
		return false;
	}

	// is an area free or should it be unlocked via IAP?
	public static bool IsLockedContent(string levelName)
	{
        // Sett.ings is dereferenced without a null check here, unlike most other uses.
        if(Sett.ings.unlockAllInAppPurchaseContent)
            return false;

		int index = System.Array.IndexOf(levelSequence, levelName);

		// Only the beach theme is sold; every other level counts as free.
		if(System.Array.IndexOf(themeBeach, index) != -1)
		{
			if(InAppPurchaseManager.IsThemeUnlocked("Beach"))
				return false;
			else
				return true;
		}
		else
			return false;
	}

	public static string GetIAPThemeName(string levelName)
	{
		int index = System.Array.IndexOf(levelSequence, levelName);

		// Any level outside the beach theme yields the fallback name.
		if(System.Array.IndexOf(themeBeach, index) != -1)
			return "Beach";
		else
			return "Unknown1";
	}

	// which area name pops up if all free content has been completed?
	public static string GetNameOfFirstLockedAreaIAP()
	{
		// Scans in sequence order, so the first locked theme found names the popup.
		for(int i = 0; i < levelSequence.Length; i++)
		{
			if(IsLockedContent(levelSequence[i]))
				return GetIAPThemeName(levelSequence[i]);
		}

		// Reached when nothing is locked, for example after purchase or with all content unlocked.
		return "Unknown2";
	}

	// all levels in the target sequence that are accessible via a normal playthrough have been completed
	static bool CheckAvailableLevelsCompleted()
	{
		// Locked levels are skipped, so with beach unbought the check covers indices 0 to 20 only.
		for(int i = 0; i < levelSequence.Length; i++)
		{
			// don't check beach stuff yet
			if(IsLockedContent(levelSequence[i]))
				continue;

			if(!SaveGame.GetLevelCompleted(levelSequence[i], targetSet))
				return false;
		}

		return true;
	}

	// determine which levels are currently accessible
	public static bool CheckAvailableLevelsUnlocked()
	{
		for(int i = 0; i < levelSequence.Length; i++)
		{
			// don't check beach stuff yet
			if(IsLockedContent(levelSequence[i]))
				continue;

			// A level without session data counts as not unlocked, matching the order used in
			// UnlockNextLevel.
			if(!SaveGame.HasLevelSessionData(levelSequence[i]) ||
                !SaveGame.GetLevelUnlocked(levelSequence[i]))
				return false;
		}

		return true;
	}

	static void CheckAllAchievements()
	{
		// Only the theme of the current level is checked, so a theme finished elsewhere is awarded
		// the next time one of its levels completes.
		int index = System.Array.IndexOf(levelSequence, CurrentLevel());
		if(index == -1)
		{
			Debug.LogWarning("level isn't in required level sequence. skipping achievements check.");
			return;
		}

		// if current theme is completed, unlock x
		if(System.Array.IndexOf(themeForest, index) != -1)
			CheckAchievement(themeForest, AchievementManager.AvailableAchievement.ForestCompleted);
		if(System.Array.IndexOf(themeDryLands, index) != -1)
			CheckAchievement(themeDryLands, AchievementManager.AvailableAchievement.DryLandsCompleted);
		if(System.Array.IndexOf(themeCity, index) != -1)
			CheckAchievement(themeCity, AchievementManager.AvailableAchievement.CityCompleted);
		if(System.Array.IndexOf(themeFactory, index) != -1)
			CheckAchievement(themeFactory, AchievementManager.AvailableAchievement.FactoryCompleted);
		if(System.Array.IndexOf(themeSnow, index) != -1)
			CheckAchievement(themeSnow, AchievementManager.AvailableAchievement.SnowCompleted);
		if(System.Array.IndexOf(themeBeach, index) != -1)
			CheckAchievement(themeBeach, AchievementManager.AvailableAchievement.BeachCompleted);
	}

	/// <summary>
	/// Awards only when every listed level is complete in the current target set; it may run again
	/// on later completions.
	/// </summary>
	static void CheckAchievement(int[] themeArray, AchievementManager.AvailableAchievement achievement)
	{
		bool levelsComplete = true;
		for(int i = 0; i < themeArray.Length; i++)
		{
			if(!SaveGame.GetLevelCompleted(levelSequence[themeArray[i]], targetSet))
			{
				levelsComplete = false;
				break;
			}
		}

		if(levelsComplete)
			AchievementManager.instance.UnlockAchievement(achievement);
	}

	// prepare for (any form) of shutdown of the game by saving all data
	void OnApplicationPause(bool pauseStatus)
	{
		// Quit also comes through here, so both paths save camera data and all progress the same
		// way.
		if(pauseStatus)
		{
			// if data existed in the first place, save final values to data
			if(!CurrentLevelIsMenu() &&
				SaveGame.HasLevelSessionData(CurrentLevel()))
			{
				// Unlike LoadLevel this skips the zero orthographic size check and writes whenever
				// session data exists.
				SaveGame.SetCameraData(CurrentLevel(), Camera.main.transform.position, Camera.main.orthographicSize);
			}

			SaveGame.SaveAllData();
		}
		else
		{
		}
	}

	void OnApplicationQuit()
	{
		OnApplicationPause(true);
	}
}
