using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;
using Menu = LevelSelectionTestsHelpers;

// J18: the screens between levels ("Menu-InBetween").
public class InBetweenTests : GameTest
{
	[Fact]
	public void RatePanelAfterCampingOnIPhoneOncePerVersion()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer, true);
		Host.version = "1.1.0";
		Menu.Start("Camping");
		Host.RunSeconds(1f);
		Menu.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuInBetween, LevelManager.CurrentLevel());
		Assert.True(Scenes.Find("RatePanel").activeSelf);
		Assert.False(Scenes.Find("GameCompletedPanel").activeSelf);

		Menu.Click("FeedbackButton");
		string mail = Assert.Single(Host.openedUrls);
		Assert.StartsWith("mailto:", mail);
		Assert.Contains("1.1.0", mail);
		Assert.Contains("English", mail);

		Scenes.Find("RatePanel").transform.Find("ContinueButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		// asked once for this version
		Host.LoadScene("Camping");
		Host.RunSeconds(1f);
		Menu.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void GameCompletedPanelOffersSignupThenContinuesToTheCredits()
	{
		// everything found but the last level (the beach pack installed by this test)
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, true);
		SaveGame.ForceAllFoundUntilRequiredLevel("Islands");
		Menu.Start("PirateShips");
		Host.RunSeconds(1f);
		foreach (string target in Findable.targets.Select(f => f.name).ToArray())
			Menu.Tap(target);
		Host.RunSeconds(2f);
		Assert.True(LevelProgressPopup.instance.gameCompletedPanel.activeSelf);

		Menu.Click("NextLevelButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuInBetween, LevelManager.CurrentLevel());
		Assert.True(Scenes.Find("GameCompletedPanel").activeSelf);
		Assert.False(Scenes.Find("RatePanel").activeSelf);

		Menu.Click("SignupButton");
		Assert.True(Scenes.Find("SignupAvailablePanel").activeSelf);
		Menu.Click("SubscribeButton");
		Assert.Contains("subscribe", Assert.Single(Host.openedUrls));

		Scenes.Find("GameCompletedPanel").transform.Find("ContinueButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuCredits, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}
}
