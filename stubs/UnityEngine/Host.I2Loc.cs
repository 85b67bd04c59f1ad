// Host surface (not Unity's, not I2's) for the I2 Localization replacement: forget the chosen language between runs.
namespace UnityHost
{
	public static partial class Host
	{
		// No language chosen (the next use reads the remembered one again), data file re-read, no listeners; the storage the game handed over stays.
		public static void ResetLocalization()
		{
			I2.Loc.LocalizationManager.Reset();
		}
	}
}
