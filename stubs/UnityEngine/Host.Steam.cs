// Host surface (not Unity's, not Steam's) for the Steamworks stand-in: DLC ownership and a clean Steam client between runs.
using Steamworks;

namespace UnityHost
{
	public static partial class Host
	{
		public static void SetDlcInstalled(uint appId, bool installed)
		{
			if (installed) SteamApps.installedDlc.Add(appId);
			else SteamApps.installedDlc.Remove(appId);
		}

		// Not started, no callbacks, no achievements, no DLC.
		public static void ResetSteam()
		{
			SteamAPI.running = false;
			SteamAPI.callbacks.Clear();
			SteamAPI.pending.Clear();
			SteamClient.warningHook = null;
			SteamApps.installedDlc.Clear();
			SteamUserStats.achieved.Clear();
			SteamUserStats.unstored.Clear();
		}
	}
}
