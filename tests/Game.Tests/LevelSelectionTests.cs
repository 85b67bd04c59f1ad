/*
 * Tests of the level selection screen: the dot sprite on each level card, which set the scroller
 * centres, clicks on locked, unlocked and coming-soon cards, the settings panel, and the switch
 * between portrait and landscape layouts. Save state is prepared with SaveGame before Play.Start,
 * so the screen reads it when it opens. Each test ends by asserting that the host logged no
 * errors.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The level selection screen.
public class LevelSelectionTests : GameTest
{
	[Fact]
	public void CardsShowTheSaveAndPlayLoadsOnlyUnlockedLevels()
	{
		// a player who finished the forest and found one of three targets in the first dry-lands level
		SaveGame.ForceAllFoundUntilRequiredLevel("Camping");
		// One tap, then the menu button and 3 s, leaves FarmTutorial in progress and the level
		// selection open.
		Play.Start("FarmTutorial");
		Play.Tap("Monkey");
		Play.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		// Camping is done, FarmTutorial in progress, Farm locked and SuburbTutorial available; the
		// scroller centres DryLands, the set of the level just left.
		Assert.Equal(menu.levelDone, Play.LevelDot("Camping"));
		Assert.Equal(menu.levelInProgress, Play.LevelDot("FarmTutorial"));
		Assert.Equal(menu.levelLock, Play.LevelDot("Farm"));
		Assert.Equal(menu.levelAvailable, Play.LevelDot("SuburbTutorial"));
		Assert.Equal("DryLands", menu.scroller.GetRectClosestToCenter().name);

		// A locked card plays Error1 and the selection stays; an unlocked card loads its level
		// within 2 s.
		Play.Click("Farm");
		Assert.Contains(Play.Playing(), s => s.clip.name == "Error1");
		Host.RunSeconds(2f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		Play.Click("FarmTutorial");
		Host.RunSeconds(2f);
		Assert.Equal("FarmTutorial", LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALevelLeftLockedAfterAFinishedOneIsUnlockedAgain()
	{
		SaveGame.ForceAllFoundUntilRequiredLevel("CampingTutorial");
		// Camping is forced locked although the level before it is finished; opening the selection
		// shows it available and saves it as unlocked, while Farm after it stays locked.
		SaveGame.SetLevelUnlocked("Camping", false);
		Play.Start(LevelManager.menuLevelSelection);
		Assert.Equal(LevelSelectionInterface.instance.levelAvailable, Play.LevelDot("Camping"));
		Assert.True(SaveGame.GetLevelUnlocked("Camping"));
		Assert.Equal(LevelSelectionInterface.instance.levelLock, Play.LevelDot("Farm"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FutureAreaSubscribesOnceAndSettingsOpenAndClose()
	{
		Play.Start(LevelManager.menuLevelSelection);
		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		// nothing played yet: the first level's set is shown
		Assert.Equal("Forest", menu.scroller.GetRectClosestToCenter().name);

		// Two clicks open one URL: the subscribe page opens once, and Error1 is expected to play.
		Play.Click("ComingSoon");
		Play.Click("ComingSoon");
		Assert.Contains("subscribe", Assert.Single(Host.openedUrls));
		Assert.Contains(Play.Playing(), s => s.clip.name == "Error1");

		// While the settings are open, the footer is hidden and the level buttons are disabled;
		// Back restores both.
		Play.Click("SettingsButton");
		Assert.True(menu.settingsPanel.gameObject.activeSelf);
		Assert.False(menu.footer.gameObject.activeSelf);
		Assert.False(Scenes.Find("JungleTutorial").GetComponent<Button>().enabled);
		Play.Click("BackButton");
		Assert.False(menu.settingsPanel.gameObject.activeSelf);
		Assert.True(menu.footer.gameObject.activeSelf);
		Assert.True(Scenes.Find("JungleTutorial").GetComponent<Button>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TurningTheScreenRelaysHeaderFooterAndLayoutGroups()
	{
		Play.Start(LevelManager.menuLevelSelection);
		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		GameObject content = menu.scroller.content.gameObject;
		// Content and sliders are taken before any turn, because the layout groups are swapped on
		// these same objects.
		GameObject sliders = menu.settingsPanel.sliderPanel;
		Play.Click("SettingsButton");

		// Two frames after a portrait resize, the screen scrolls vertically, uses vertical groups,
		// anchors the header at the top and the footer at the bottom, and sets a 1080 by 1920
		// reference resolution.
		Host.SetScreen(1080, 1920);
		Host.Step(2);
		Assert.False(ApplicationManager.isLandscape);
		Assert.False(menu.scroller.scrollHorizontally);
		Assert.NotNull(content.GetComponent<VerticalLayoutGroup>());
		Assert.Null(content.GetComponent<HorizontalLayoutGroup>());
		Assert.NotNull(sliders.GetComponent<VerticalLayoutGroup>());
		Assert.Equal(new Vector2(0.5f, 1f), menu.header.anchorMin);
		Assert.Equal(new Vector2(0.5f, 0f), menu.footer.anchorMin);
		Assert.Equal(new Vector2(1080f, 1920f), Object.FindObjectOfType<CanvasScaler>().referenceResolution);

		// Turning back to landscape swaps both groups to horizontal and sets the header and footer
		// offsets.
		Host.SetScreen(1920, 1080);
		Host.Step(2);
		Assert.True(menu.scroller.scrollHorizontally);
		Assert.NotNull(content.GetComponent<HorizontalLayoutGroup>());
		Assert.NotNull(sliders.GetComponent<HorizontalLayoutGroup>());
		Assert.Equal(new Vector2(0f, 250f), menu.header.anchoredPosition);
		Assert.Equal(new Vector2(0f, -200f), menu.footer.anchoredPosition);
		Assert.Empty(Host.errors);
	}
}
