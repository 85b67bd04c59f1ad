/*
 * Persistent singleton that turns achievement enum values into Steam achievement ids and forwards
 * unlocks to SteamManager. The first instance survives scene loads, and its Start asks
 * SteamManager for current stats. UnlockAchievement maps the enum through GetAchievementId, then
 * hands the id down through TryUnlockAchievement to TryUnlockSteamAchievement, which reaches only
 * Steam.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
	// Singleton
	public static AchievementManager instance;

	public enum AvailableAchievement
	{
		ForestCompleted,
		DryLandsCompleted,
		CityCompleted,
		FactoryCompleted,
		AllTargetsCompleted,
		SnowCompleted,
		BeachCompleted
	}

	void Awake()
	{
		// DontDestroy
		if (instance != null && instance != this)
		{
			// A later duplicate removes only this component, leaving its GameObject in the scene,
			// and returns so the existing instance stays registered.
			Destroy(this);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// Request a refresh of the achievements.
		SteamManager.RequestCurrentStats();
	}

	public void OpenAchievementUI()
	{
		// The overlay opens only when SteamManager reports it initialized; otherwise the call does
		// nothing.
		if (SteamManager.initialized)
			Steamworks.SteamFriends.ActivateGameOverlay("Achievements");
	}

	private string GetAchievementId(AvailableAchievement achievement)
	{
		// Each enum value maps to a fixed Steam id string; a value outside the enum falls to
		// default and yields null.
		switch (achievement)
		{
			case AvailableAchievement.CityCompleted:
				return "citythemecompleted";
			case AvailableAchievement.DryLandsCompleted:
				return "drylandsthemecompleted";
			case AvailableAchievement.FactoryCompleted:
				return "factorythemecompleted";
			case AvailableAchievement.ForestCompleted:
				return "forestthemecompleted";
			case AvailableAchievement.SnowCompleted:
				return "snowthemecompleted";
			case AvailableAchievement.BeachCompleted:
				return "beachthemecompleted";
			case AvailableAchievement.AllTargetsCompleted:
				return "alltargetsfound";
			default:
				return null;
		}
	}

	public void UnlockAchievement(AvailableAchievement achievement)
	{
		string achievementId = GetAchievementId(achievement);
		TryUnlockAchievement(achievementId);
	}

	private void TryUnlockAchievement(string achievementId)
	{
		TryUnlockSteamAchievement(achievementId);
	}

	private void TryUnlockSteamAchievement(string achievementId)
	{
		SteamManager.SetAchievementUnlocked(achievementId);
	}
}
