/*
 * Tests of choosing a language in the settings and of I2CustomPersistentStorage, which keeps long
 * strings in PlayerPrefs by splitting them into parts. Both tests use SecondStart to check that
 * the values survive a restart on the same data folder.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// Choosing a language in the settings, and the localisation settings stored through the game's storage.
public class LanguageTests : GameTest
{
	// Starts in the level selection and opens the settings' language panel; returns the label of its button.
	static Text OpenLanguagePanel()
	{
		Play.Start(LevelManager.menuLevelSelection);
		Play.Click("SettingsButton");
		Play.Click("ChangeLanguageButton");
		// Two frames pass before the language panel must be active in the hierarchy.
		Host.Step(2);
		Assert.True(Scenes.Find("LanguagePanel").activeInHierarchy);
		return Scenes.Find("ChangeLanguageButton").transform.Find("Label").GetComponent<Text>();
	}

	[Fact]
	public void ChosenLanguageShowsAtOnceAndAgainAfterARestart()
	{
		Text label = OpenLanguagePanel();
		Assert.Equal("Change language", label.text);
		Play.Click("Chinese (Simplified)");

		Assert.Equal("更改语言", label.text);
		Assert.False(Scenes.Find("LanguagePanel").activeInHierarchy);
		// The choice is stored under "I2 Language", and after the restart it gives the label again
		// and the code zh-CN.
		Assert.Equal("Chinese (Simplified)", PlayerPrefs.GetString("I2 Language", ""));

		SecondStart();
		Assert.Equal("更改语言", OpenLanguagePanel().text);
		Assert.Equal("zh-CN", LocalizationManager.CurrentLanguageCode);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void LongSettingsAreStoredInPartsAndReadBackWhole()
	{
		I2CustomPersistentStorage storage = new I2CustomPersistentStorage();
		// 16001 characters: the key holds a split marker with count 3, and the parts sit under
		// keys numbered 0 to 2, the last holding only "c", so each full part holds 8000
		// characters.
		string value = new string('a', 8000) + new string('b', 8000) + "c";
		storage.SetSetting_String("Terms", value);
		Assert.Equal("[I2split]3", PlayerPrefs.GetString("Terms", ""));
		Assert.Equal("c", PlayerPrefs.GetString("[I2split]2Terms", ""));

		SecondStart();
		Assert.Equal(value, storage.GetSetting_String("Terms", ""));

		storage.DeleteSetting("Terms");
		Assert.False(storage.HasSetting("Terms"));
		Assert.False(PlayerPrefs.HasKey("[I2split]0Terms"));
		Assert.False(PlayerPrefs.HasKey("[I2split]2Terms"));

		// A split marker whose count is not a number makes the read return the default and log
		// exactly one error.
		PlayerPrefs.SetString("Broken", "[I2split]x");
		Assert.Equal("fallback", storage.GetSetting_String("Broken", "fallback"));
		Assert.Single(Host.errors);
	}
}
