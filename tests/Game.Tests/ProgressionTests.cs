using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// Finding enough targets unlocks the next level, the popup offers it, the fade loads it and a
// second start resumes there; the branches of LoadNextLevel; the debug keys.
public class ProgressionTests : GameTest
{
	[Fact]
	public void EnoughFoundUnlocksTheNextLevelAndTheFadeLoadsIt()
	{
		Play.Start("JungleTutorial");
		Assert.False(SaveGame.HasLevelSessionData("Jungle") && SaveGame.GetLevelUnlocked("Jungle"));
		Play.Tap(Play.Target("Monkey").transform.position);
		Assert.False(SaveGame.HasLevelSessionData("Jungle") && SaveGame.GetLevelUnlocked("Jungle"));
		Assert.Equal("Interface/FindOneMoreTarget", LevelProgressPanel.instance.GetProgressTerm());
		Play.Tap(Play.Target("Parrot").transform.position);
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		Assert.True(SaveGame.GetLevelEnoughFound("JungleTutorial", Findable.Set.One));
		Host.RunSeconds(3f);

		// the popup and the progress panel offer the next level
		LevelProgressPopup popup = LevelProgressPopup.instance;
		Assert.True(popup.panel.isAtOne);
		Assert.Equal("Interface/NextAreaUnlocked", popup.headerLabel.mTerm);
		Assert.Equal("Interface/Jungle-name", popup.nextLevelNameLabel.mTerm);
		Assert.True(LevelProgressPanel.instance.nextAreaButton.activeSelf);
		Assert.Equal("Interface/Jungle-goto", LevelProgressPanel.instance.GetProgressTerm());

		// its button fades to white, then loads the next level
		Play.Click("NextLevelButton");
		Host.Step(6);
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());
		Image fade = Scenes.Find("ScreenFade").GetComponent<Image>();
		Assert.True(fade.enabled && fade.color.a > 0f);
		Play.WaitForLoad();
		Assert.Equal("Jungle", LevelManager.CurrentLevel());
		Assert.Equal(3, Findable.targets.Count);
		Assert.NotNull(TargetsPanel.instance);
		Assert.Empty(Host.errors);

		// a second start resumes in the level saved last
		SecondStart();
		Play.Start("JungleTutorial");
		Assert.Equal("Jungle", LevelManager.CurrentLevel());
		Assert.True(Play.Target("Monkey") != null && !Play.Target("Monkey").wasFound);
		Assert.Empty(Host.errors);
	}

	// The next level; the menu after the last level or before a theme still for sale; the in-between
	// screen first when one is queued (it loads the next level afterwards).
	[Fact]
	public void LoadNextLevelBranches()
	{
		Play.Start("FactoryPuzzle");
		LevelManager.LoadNextLevel();
		Play.WaitForLoad();
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		Host.LoadScene("FactoryPuzzle");
		Host.Step(2);
		Host.SetDlcInstalled(InAppPurchaseManager.beachDlcAppId, true);
		LevelManager.LoadNextLevel();
		Play.WaitForLoad();
		Assert.Equal("BeachTutorial", LevelManager.CurrentLevel());

		Host.LoadScene(LevelManager.LastLevel());
		Host.Step(2);
		LevelManager.LoadNextLevel();
		Play.WaitForLoad();
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		Host.LoadScene("Jungle");
		Host.Step(2);
		InBetweenInterface.screenToShow = InBetweenInterface.InBetweenScreen.GameCompleted;
		LevelManager.LoadNextLevel();
		Play.WaitForLoad();
		Assert.Equal(LevelManager.menuInBetween, LevelManager.CurrentLevel());
		Assert.Equal("TreetopWalk", LevelManager.levelToLoadAfterInBetween);
		Assert.Equal("TreetopWalk", SaveGame.GetLastLevel());
		Assert.Empty(Host.errors);
	}

	// With every free level done, the last find offers the theme for sale: the popup's button opens
	// the level selection with its purchase panel.
	[Fact]
	public void AllFreeLevelsDoneOffersThePurchase()
	{
		SaveGame.ForceAllFoundUntilRequiredLevel("Factory");
		Play.Start("FactoryPuzzle");
		foreach (Findable target in Findable.targets.ToArray())
			Play.Tap(target.transform.position);
		Host.RunSeconds(3f);
		LevelProgressPopup popup = LevelProgressPopup.instance;
		Assert.True(popup.panel.isAtOne);
		Assert.Equal("Interface/YouFoundEverythingBut", popup.headerLabel.mTerm);
		Assert.True(popup.iapPreviews[0].activeSelf);

		Play.Click("NextLevelButton");
		Play.WaitForLoad();
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());
		Assert.True(Scenes.Find("InAppPurchasePanel").activeSelf);
		Assert.Equal(string.Empty, LevelManager.iapToShowInLevelSelection);
		Assert.Empty(Host.errors);
	}

	static int FoundCount()
	{
		return SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One);
	}

	// Holding D, F, G and pressing H turns the keys on; then Ctrl+W unlocks, Ctrl+E completes and
	// Ctrl+R resets and reloads the level.
	[Fact]
	public void DebugKeys()
	{
		Play.Start("JungleTutorial");
		Host.SetKey(KeyCode.LeftControl, true);
		Play.PressKey(KeyCode.E);
		Assert.Equal(0, FoundCount());

		Host.SetKey(KeyCode.LeftControl, false);
		Host.SetKey(KeyCode.D, true);
		Host.SetKey(KeyCode.F, true);
		Host.SetKey(KeyCode.G, true);
		Play.PressKey(KeyCode.H);
		Host.SetKey(KeyCode.D, false);
		Host.SetKey(KeyCode.F, false);
		Host.SetKey(KeyCode.G, false);
		Assert.True(Sett.ings.enableDebugShortkeys);

		Host.SetKey(KeyCode.LeftControl, true);
		Play.PressKey(KeyCode.W);
		Assert.Equal(2, FoundCount());
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		Assert.False(SaveGame.GetLevelCompleted("JungleTutorial", Findable.Set.One));

		Play.PressKey(KeyCode.E);
		Assert.True(SaveGame.GetLevelCompleted("JungleTutorial", Findable.Set.One));

		Play.PressKey(KeyCode.R);
		Host.SetKey(KeyCode.LeftControl, false);
		Assert.Equal(0, FoundCount());
		Play.WaitForLoad();
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());
		Assert.False(Play.SavedFound("JungleTutorial", "Monkey"));
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		Assert.Empty(Host.errors);
	}
}
