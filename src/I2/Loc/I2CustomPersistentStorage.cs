/*
 * Stores localization settings in PlayerPrefs2 and splits long strings. Values up to 8000
 * characters are stored directly; longer ones go into chunks under keys built from "[I2split]",
 * the chunk index and the key, while the main key holds "[I2split]" followed by the chunk count.
 * Reading and deleting check the main key for that marker to find the chunks. Each failure is
 * logged, and reads then return the default.
 */
using UnityEngine;

namespace I2.Loc
{
	public class I2CustomPersistentStorage : I2BasePersistentStorage
	{
		public override void	SetSetting_String( string key, string value )
		{
            try
            {
                // A null value throws here and ends in the catch, which only logs.
                int length = value.Length;
                int maxPL = 8000;
                if (length <= maxPL)
                {
                    PlayerPrefs2.SetString(key, value);
                }
                else
                {
                    // For 20000 characters, ceil(2.5) = 3 chunks of 8000, 8000 and the last 4000.
                    int nParts = Mathf.CeilToInt((float)length / maxPL);
                    for (int i = 0; i < nParts; ++i)
                    {
                        int startIdx = maxPL * i;
                        PlayerPrefs2.SetString(string.Format("[I2split]{0}{1}", i, key), value.Substring(startIdx, Mathf.Min(maxPL, length - startIdx)));
                    }
                    PlayerPrefs2.SetString(key, "[I2split]" + nParts);
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("Error saving PlayerPrefs2 " + key);
            }
		}
		public override string 	 GetSetting_String( string key, string defaultValue )
		{
            try
            {
                string str = PlayerPrefs2.GetString(key, defaultValue);
                if (!string.IsNullOrEmpty(str) && str.StartsWith("[I2split]"))
                {
                    // A count that fails to parse throws, and the catch returns defaultValue.
                    int nParts = int.Parse(str.Substring("[I2split]".Length)); str = string.Empty;
                    for (int i = 0; i < nParts; i++)
                        str += PlayerPrefs2.GetString(string.Format("[I2split]{0}{1}", i, key), string.Empty);
                }
                return str;
            }
            catch(System.Exception)
            {
                Debug.LogError("Error loading PlayerPrefs2 " + key);
                return defaultValue;
			}
		}
		public override void     DeleteSetting( string key )
		{
			try
			{
				string str = PlayerPrefs2.GetString (key, null);
				if (!string.IsNullOrEmpty (str) && str.StartsWith ("[I2split]"))
				{
					int nParts = int.Parse (str.Substring ("[I2split]".Length));
					for (int i = 0; i < nParts; i++)
						PlayerPrefs2.DeleteKey (string.Format ("[I2split]{0}{1}", i, key));
				}
				// The main key is deleted after its chunks because it holds the count needed to
				// find them.
				PlayerPrefs2.DeleteKey(key);
			}
			catch (System.Exception)
			{
				Debug.LogError("Error deleting PlayerPrefs2 " + key);
			}
		}
		public override void     ForceSaveSettings() { PlayerPrefs2.Save();}
		public override bool	 HasSetting (string key) { return PlayerPrefs2.HasKey (key); }
	}

}
