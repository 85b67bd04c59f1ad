// Stand-in for Steamworks.NET's API (the Steam client is not here): always starts, keeps achievements in memory, answers through queued callbacks and records the overlay dialogs asked for.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		DispatchDelegate func;

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>();
			callback.func = func;
			SteamAPI.callbacks.Add(callback);
			return callback;
		}

		// Queued now, handed to every Callback<T> in the next RunCallbacks.
		internal static void Post(T param)
		{
			SteamAPI.pending.Add(() =>
			{
				foreach (object c in SteamAPI.callbacks.ToArray())
					if (c is Callback<T>) ((Callback<T>)c).func(param);
			});
		}
	}

	public static class SteamAPI
	{
		internal static bool running;
		internal static readonly List<object> callbacks = new List<object>();
		internal static readonly List<Action> pending = new List<Action>();

		public static bool Init()
		{
			running = true;
			return true;
		}

		// Already started through the Steam client, so never restarts.
		public static bool RestartAppIfNecessary(AppId_t unOwnAppID)
		{
			return false;
		}

		public static void RunCallbacks()
		{
			Action[] now = pending.ToArray();
			pending.Clear();
			foreach (Action a in now) a();
		}

		public static void Shutdown()
		{
			running = false;
			pending.Clear();
		}
	}

	public static class DllCheck
	{
		public static bool Test() { return true; }
	}

	public static class Packsize
	{
		public static bool Test() { return true; }
	}

	public static class SteamClient
	{
		internal static SteamAPIWarningMessageHook_t warningHook;

		public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction)
		{
			warningHook = pFunction;
		}
	}

	public static class SteamUtils
	{
		// A fixed stand-in app id.
		public static AppId_t GetAppID()
		{
			return new AppId_t(480);
		}
	}

	public static class SteamFriends
	{
		// No overlay is drawn: the dialog asked for is recorded for the host.
		public static void ActivateGameOverlay(string pchDialog)
		{
			UnityHost.Host.steamOverlays.Add(pchDialog);
		}
	}

	public static class SteamApps
	{
		internal static readonly HashSet<uint> installedDlc = new HashSet<uint>();

		public static bool BIsDlcInstalled(AppId_t appID)
		{
			return installedDlc.Contains(appID.m_AppId);
		}
	}

	public static class SteamUserStats
	{
		internal static readonly HashSet<string> achieved = new HashSet<string>();
		internal static readonly List<string> unstored = new List<string>();

		public static bool RequestCurrentStats()
		{
			if (!SteamAPI.running) return false;
			UserStatsReceived_t received = new UserStatsReceived_t();
			received.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
			received.m_eResult = EResult.k_EResultOK;
			Callback<UserStatsReceived_t>.Post(received);
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = achieved.Contains(pchName);
			return SteamAPI.running;
		}

		public static bool SetAchievement(string pchName)
		{
			if (!SteamAPI.running) return false;
			if (achieved.Add(pchName)) unstored.Add(pchName);
			return true;
		}

		// Each achievement set since the last store is confirmed by a UserAchievementStored_t.
		public static bool StoreStats()
		{
			if (!SteamAPI.running) return false;
			foreach (string name in unstored)
			{
				UserAchievementStored_t stored = new UserAchievementStored_t();
				stored.m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID());
				stored.m_rgchAchievementName = name;
				Callback<UserAchievementStored_t>.Post(stored);
			}
			unstored.Clear();
			return true;
		}
	}
}
