/*
 * Decides in Start whether the level named after this button's GameObject can be played, and shows
 * a matching status dot or a text label. The unlock state comes from LevelManager, a settings
 * switch and saved session data. A repair pass unlocks a level whose neighbours imply it should be
 * open and writes that back to SaveGame. Selection is reported to LevelSelectionInterface. Play
 * loads the level, opens the subscribe form for future areas, or plays a locked sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UILabel = I2.Loc.Localize;
using UIImage = UnityEngine.UI.Image;

public class LevelSelectionButton : MonoBehaviour, ISelectHandler
{
	/// <summary>
	/// Future areas skip every unlock check and show a "Future" label instead of a dot.
	/// </summary>
	public bool futureArea;
	public UIImage dot;
	public PlaySound sound;

	bool levelUnlocked = false;
	/// <summary>
	/// A value above 1 marks the version in which the level appeared. With 1.2 here and a last
	/// played version of 1.1, Start shows a "New" label.
	/// </summary>
	public float newInVersion = 1f;

	void Awake()
	{
	}

	void Start()
	{
		if (futureArea)
		{
			AddLabel("Interface/Future");
			return;
		}
		
		if (LevelManager.IsUnlockedLevel(name))
		{ levelUnlocked = true; }
		
		//enables levels if you turn on the setting
		if (!levelUnlocked && Sett.ings && Sett.ings.unlockAllLevels)
		{
			levelUnlocked = true;
			// A grey dot marks levels opened only by the setting; the sprite is still chosen
			// below.
			dot.color = Color.grey;
		}
		
		if (!levelUnlocked && SaveGame.HasLevelSessionData(name))
		{ levelUnlocked = SaveGame.GetLevelUnlocked(name); }
		
		// A level whose save forces all targets found also counts as unlocked.
		if (!levelUnlocked && SaveGame.HasLevelSessionData(name))
		{ levelUnlocked = SaveGame.GetLevelForceAllFound(name); }

		//it seems that on some occasions some areas remain locked even if the previous one has been completed
		//so this will unlock it again if it's otherwise unlocked/available
		if (!levelUnlocked)
		{
			bool shouldBeUnlocked = false;
			if (name != LevelManager.levelSequence[0])
			{
				string previousLevel = LevelManager.PreviousLevel(name);

				bool previousLevelUnlocked = false;
				if (SaveGame.HasLevelSessionData(previousLevel))
				{ previousLevelUnlocked = SaveGame.GetLevelUnlocked(previousLevel); }
				
				if (previousLevelUnlocked)
				{
					// The previous level must be unlocked, and either its challenge is completed
					// or enough targets were found in the current target set.
					if (SaveGame.GetLevelChallengeCompleted(previousLevel) || SaveGame.GetLevelEnoughFound(previousLevel, LevelManager.targetSet))
					{ shouldBeUnlocked = true; }
				}
			}
			
			string nextLevel = string.Empty;
			// An unlocked next level in the save also implies this one should be open; the last
			// level in the sequence skips this check.
			if (!shouldBeUnlocked && name != LevelManager.levelSequence[LevelManager.levelSequence.Length - 1])
			{
				nextLevel = LevelManager.NextLevel(name);
				if (!LevelManager.IsUnlockedLevel(nextLevel) && SaveGame.HasLevelSessionData(nextLevel))
				{
					shouldBeUnlocked = SaveGame.GetLevelUnlocked(nextLevel);
				}
			}
			
			if (shouldBeUnlocked)
			{
				Debug.Log("Found a level that should be unlocked:" + name + ". Unlocking now!");
				// Creates session data first when it is missing, then stores the unlock so later
				// runs read it straight from the save.
				if (!SaveGame.HasLevelSessionData(name))
				{
					SaveGame.AddLevelSessionData(name);
				}
				SaveGame.SetLevelUnlocked(name, true);
				levelUnlocked = true;
			}
		}

		if (levelUnlocked)
		{
			if (newInVersion > 1f && LevelSelectionInterface.instance.lastPlayedVersion < newInVersion)
			{ AddLabel("Interface/New"); }
			else if (SaveGame.HasLevelSessionData(name) && SaveGame.GetLevelForceAllFound(name))
			{ dot.sprite = LevelSelectionInterface.instance.levelDone; }
			else
			{
				var found = SaveGame.GetFindablesFoundCount(name, LevelManager.targetSet);
				var total = SaveGame.GetFindablesTotalCount(name, LevelManager.targetSet);

				// With nothing found, a completed challenge still shows as done. Otherwise 3 of 10
				// found shows in progress and 10 of 10 shows done.
				if (found == 0)
				{
					if (SaveGame.HasLevelSessionData(name) && SaveGame.GetLevelChallengeCompleted(name))
					{ dot.sprite = LevelSelectionInterface.instance.levelDone; }
					else
					{ dot.sprite = LevelSelectionInterface.instance.levelAvailable; }
				}
				else if (found == total)
				{ dot.sprite = LevelSelectionInterface.instance.levelDone; }
				else
				{ dot.sprite = LevelSelectionInterface.instance.levelInProgress; }
			}
		}
		else
		{ dot.sprite = LevelSelectionInterface.instance.levelLock; }

		dot.SetNativeSize();
	}

	/// <summary>
	/// Hides the dot and puts an instantiated label prefab under this button with the given
	/// localization term.
	/// </summary>
	void AddLabel(string term)
	{
		dot.gameObject.SetActive(false);
		var label = Instantiate(LevelSelectionInterface.instance.labelPrefab);
		label.transform.SetParent(transform, false);
		var labelTerm = label.GetComponentInChildren<UILabel>();
		labelTerm.SetTerm(term);
	}

	public void OnSelect(BaseEventData eventData)
	{
		LevelSelectionInterface.instance.OnLevelButtonSelected(gameObject);
	}

	public void Play()
	{
		if (levelUnlocked)
		{
			// Starting a level from this screen always uses target set One.
			LevelManager.targetSet = Findable.Set.One;
			LevelManager.LoadLevel(name);
			if (!string.IsNullOrEmpty(sound.sound.name))
			{ sound.Play(); }

			MobileVibrate.Tap();
		}
		else if (futureArea && PlayerPrefs2.GetInt("Subscribed", 0) == 0)
		{
			LevelSelectionInterface.instance.OpenSubscribeForm();
		}
		else
		{
			LevelSelectionInterface.instance.PlayLevelStillLockedSound();
		}
	}
}
