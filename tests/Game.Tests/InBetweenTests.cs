using System.Linq;
using UnityEngine;
using UnityHost;
using Xunit;

// The screens between levels ("Menu-InBetween").
public class InBetweenTests : GameTest
{
	[Fact]
	public void RatePanelAfterCampingOnIPhoneOncePerVersion()
	{
		Host.SetPlatform(RuntimePlatform.IPhonePlayer, true);
		Host.version = "1.1.0";
		Play.Start("Camping");
		Play.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuInBetween, LevelManager.CurrentLevel());
		Assert.True(Scenes.Find("RatePanel").activeSelf);
		Assert.False(Scenes.Find("GameCompletedPanel").activeSelf);

		Play.Click("RateButton");
		Assert.Equal(1, Host.storeReviewRequests);
		Play.Click("FeedbackButton");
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
		Play.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}

	// Finding the last targets of the whole set completes the game: the popup's button goes to the
	// in-between screen, which offers the signup and continues to the credits; a later start opens the
	// level selection.
	[Fact]
	public void GameCompletedPanelOffersSignupThenContinuesToTheCredits()
	{
		// everything found but the last level (the beach pack installed by this test)
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, true);
		SaveGame.ForceAllFoundUntilRequiredLevel("Islands");
		Play.Start("PirateShips");
		foreach (string target in Findable.targets.Select(f => f.name).ToArray())
			Play.Tap(target);
		Host.RunSeconds(2f);
		Assert.True(LevelProgressPopup.instance.gameCompletedPanel.activeSelf);
		Assert.Equal("Interface/CompletedTheGame", LevelProgressPopup.instance.headerLabel.mTerm);
		Assert.Equal(LevelManager.menuLevelSelection, SaveGame.GetLastLevel());

		Play.Click("NextLevelButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuInBetween, LevelManager.CurrentLevel());
		Assert.True(Scenes.Find("GameCompletedPanel").activeSelf);
		Assert.False(Scenes.Find("RatePanel").activeSelf);

		Play.Click("SignupButton");
		Assert.True(Scenes.Find("SignupAvailablePanel").activeSelf);
		Play.Click("SubscribeButton");
		Assert.Contains("subscribe", Assert.Single(Host.openedUrls));

		Scenes.Find("GameCompletedPanel").transform.Find("ContinueButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuCredits, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);

		SecondStart();
		Play.Start("JungleTutorial");
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}
}
