// Small working replacement for I2 Localization's settings storage: the game hands its own storage to PersistentStorage.mStorage.
namespace I2.Loc
{
	public abstract class I2BasePersistentStorage
	{
		public abstract void SetSetting_String(string key, string value);
		public abstract string GetSetting_String(string key, string defaultValue);
		public abstract void DeleteSetting(string key);
		public abstract void ForceSaveSettings();
		public abstract bool HasSetting(string key);
	}

	// Without a storage handed over, nothing is remembered.
	public static class PersistentStorage
	{
		public static I2BasePersistentStorage mStorage;

		internal static void SetSetting_String(string key, string value)
		{
			if (mStorage == null) return;
			mStorage.SetSetting_String(key, value);
			mStorage.ForceSaveSettings();
		}

		internal static string GetSetting_String(string key, string defaultValue)
		{
			return mStorage == null ? defaultValue : mStorage.GetSetting_String(key, defaultValue);
		}
	}
}
