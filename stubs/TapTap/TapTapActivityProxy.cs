// Stand-in for the TapTap licence plugin (Java, reached through AndroidJavaClass; the licence server is not here): the check is always ready and always refuses.
namespace com.dorvatra.taptapplugin
{
	public static class TapTapActivityProxy
	{
		// The plugin's results, in the order the game reads them: 0 ok, 1 not installed, 2 no licence, 3 service unavailable.
		const int LicenseNo = 2;

		public static bool IsLicenseCheckReady()
		{
			return true;
		}

		public static int GetLicenseCheckResult()
		{
			return LicenseNo;
		}

		// Would open TapTap to buy the game; nothing to open here.
		public static void Authorize()
		{
		}
	}
}
