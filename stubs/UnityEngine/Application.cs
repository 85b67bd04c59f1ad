// Stand-in for Unity's Application and SystemInfo (the engine is not here): platform and device facts the host sets (desktop Linux by default); OpenURL, Quit and iOS store review requests are recorded.
using UnityHost;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, IPhonePlayer, Android, tvOS, Switch }

	public enum SystemLanguage
	{
		Arabic, Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Italian, Japanese,
		Korean, Polish, Portuguese, Russian, Spanish, Swedish, Turkish, Unknown
	}

	public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }

	public static class Application
	{
		internal static RuntimePlatform m_Platform = RuntimePlatform.LinuxPlayer;
		internal static bool m_Mobile;

		public static RuntimePlatform platform { get { return m_Platform; } }
		public static bool isMobilePlatform { get { return m_Mobile; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string version { get { return Host.version; } }
		public static SystemLanguage systemLanguage { get { return Host.systemLanguage; } }
		public static ApplicationInstallMode installMode { get { return Host.installMode; } }
		public static string persistentDataPath { get { return Host.dataFolder; } }
		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Host.openedUrls.Add(url); }

		// Recorded for the host; OnApplicationQuit is sent once.
		public static void Quit()
		{
			if (Host.quitRequested) return;
			Host.quitRequested = true;
			Engine.Broadcast("OnApplicationQuit");
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return Host.deviceModel; } }
	}
}

namespace UnityEngine.iOS
{
	public static class Device
	{
		// Recorded for the host; whether the store shows its prompt is the store's choice.
		public static bool RequestStoreReview()
		{
			Host.storeReviewRequests++;
			return true;
		}
	}
}
