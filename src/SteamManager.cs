using UnityEngine;
using System;
using System.Text;

#if !DISABLESTEAMWORKS
using Steamworks;
#endif

//
// The SteamManager provides a base implementation of Steamworks.NET on which you can build upon.
// It handles the basics of starting up and shutting down the SteamAPI for use.
//

[DisallowMultipleComponent]
class SteamManager : MonoBehaviour
{
	static SteamManager instance = null;
	private static bool s_EverInialized;

	private bool m_bInitialized = false;
	public static bool initialized
	{
		get
		{
			return instance != null && instance.m_bInitialized;
		}
	}

#if !UNITY_EDITOR || !DISABLESTEAMWORKS

	private CGameID m_GameID;

	private static bool userStatsReceived;

	protected Callback<UserStatsReceived_t> m_UserStatsReceived;
	protected Callback<UserAchievementStored_t> m_UserAchievementStored;

	private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

	void Awake()
	{
		if (SteamManager.instance != null && SteamManager.instance != this)
		{
			Destroy(this);
			return;
		}

		SteamManager.instance = this;
		DontDestroyOnLoad(gameObject);

		if (s_EverInialized)
		{
			throw new System.Exception("Tried to Initialize the SteamAPI twice in one session!");
		}

		if (!Packsize.Test())
		{
			Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
		}

		if (!DllCheck.Test())
		{
			Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
		}

		try
		{
			// If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the
			// Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.

			// Once you get a Steam AppID assigned by Valve, you need to replace AppId_t.Invalid with it and
			// remove steam_appid.txt from the game depot. eg: "(AppId_t)480" or "new AppId_t(480)".
			// See the Valve documentation for more information: https://partner.steamgames.com/doc/sdk/api#initialization_and_shutdown
			if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
			{
				Application.Quit();
				return;
			}
		}
		catch (System.DllNotFoundException e)
		{ // We catch this exception here, as it will be the first occurence of it.
			Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);

			Application.Quit();
			return;
		}

		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.", this);
			return;
		}

		s_EverInialized = true;
	}

	// This should only ever get called on first load and after an Assembly reload, You should never Disable the Steamworks Manager yourself.
	void OnEnable()
	{
		if (SteamManager.instance == null)
		{
			SteamManager.instance = this;
		}

		if (!m_bInitialized)
		{
			return;
		}

		// If this isn't set very early, a situation may occur where Steam will not be ready for us:
		// https://partner.steamgames.com/doc/sdk/api#warnings
		if (m_SteamAPIWarningMessageHook == null)
		{
			// Set up our callback to recieve warning messages from Steam.
			// You must launch with "-debug_steamapi" in the launch args to recieve warnings.
			m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
			SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
		}


		// Get GameID for Usage later on
		m_GameID = new CGameID(SteamUtils.GetAppID());

		m_UserStatsReceived = Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);
		m_UserAchievementStored = Callback<UserAchievementStored_t>.Create(OnAchievementStored);

	}

	// OnApplicationQuit gets called too early to shutdown the SteamAPI.
	// Because the SteamManager should be persistent and never disabled or destroyed we can shutdown the SteamAPI here.
	// Thus it is not recommended to perform any Steamworks work in other OnDestroy functions as the order of execution can not be garenteed upon Shutdown. Prefer OnDisable().
	void OnDestroy()
	{
		if (SteamManager.instance != this)
		{
			return;
		}

        instance = null;

        if (!m_bInitialized)
		{
			return;
		}

		SteamAPI.Shutdown();
	}

	void Update()
	{
		if (!m_bInitialized)
		{
			return;
		}

		// Run Steam client callbacks
		SteamAPI.RunCallbacks();
	}

#endif // !UNITY_EDITOR || !DISABLESTEAMWORKS

	static void SteamAPIDebugTextHook(int nSeverity, StringBuilder pchDebugText)
	{
		Debug.LogWarning(pchDebugText);
	}

	public static void RequestCurrentStats()
    {
		if (!initialized) return;

		SteamUserStats.RequestCurrentStats();
	}

	public static void SetAchievementUnlocked(string achievementId)
    {
		if (initialized && userStatsReceived)
        {
			bool alreadyDone = false;
			SteamUserStats.GetAchievement(achievementId, out alreadyDone);

			if (!alreadyDone)
            {
				Debug.Log("Unlocking Steam Achievement: " + achievementId);
				SteamUserStats.SetAchievement(achievementId);
				SteamUserStats.StoreStats();
				
            }
			else
            {
				if (SaveGame.HasAchievementData(achievementId)){
					SaveGame.RemoveAchievementData(achievementId);
					SaveGame.SaveAchievementData();
				}
			}

		}
		else
		{
			Debug.Log("Achievement with id " + achievementId + " stored for later unlock");
			SaveGame.AddAchievementToUnlock(achievementId);
			SaveGame.SaveAchievementData();
        }
	}

	private void OnUserStatsReceived(UserStatsReceived_t pCallback)
	{
		if (!initialized) return;

		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (EResult.k_EResultOK == pCallback.m_eResult)
			{
				userStatsReceived = true;
				UnlockSavedAchievements();
			}
			else
			{
				Debug.Log("RequestStats() failed; " + pCallback.m_eResult);
			}
		}
	}

	private void UnlockSavedAchievements()
    {
		SaveGame.AchievementData[] achievements = SaveGame.GetAchievementsToUnlock();
		if (achievements.Length == 0) return;
		foreach(SaveGame.AchievementData achievement in achievements)
        {
			SetAchievementUnlocked(achievement.achievementId);
        }
    }

	private void OnAchievementStored(UserAchievementStored_t pCallback)
    {
		// we may get callbacks for other games' stats arriving, ignore them
		if ((ulong)m_GameID == pCallback.m_nGameID)
		{
			if (SaveGame.HasAchievementData(pCallback.m_rgchAchievementName)){
				SaveGame.RemoveAchievementData(pCallback.m_rgchAchievementName);
				SaveGame.SaveAchievementData();
			}
			
		}
		
	}

	public static bool IsDlcInstalled(int appId)
    {
		if (!initialized)
        {
			Debug.LogWarning("SteamManager not initialized before checking DLC owned...");
			return false;
        }

		return SteamApps.BIsDlcInstalled(new AppId_t((uint) appId));
    }
}
