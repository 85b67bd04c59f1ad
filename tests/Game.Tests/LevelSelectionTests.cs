using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The host's part for the menu and interface tests: the start's scenes, clicks, taps and what is heard.
static class LevelSelectionTestsHelpers
{
	public static void Start(string scene)
	{
		Host.SetScreen(1920, 1080);
		Scenes.RegisterAll();
		Host.LoadScene(scene);
		Host.Step(2);
	}

	public static void Click(string name)
	{
		Scenes.Find(name).GetComponent<Button>().onClick.Invoke();
	}

	public static void Tap(string name)
	{
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(Scenes.Find(name).transform.position));
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.Step();
	}

	public static void Press(string action)
	{
		Host.SetButton(action, true);
		Host.Step();
		Host.SetButton(action, false);
		Host.Step();
	}

	// Clips the SoundManager is playing now.
	public static string[] Playing()
	{
		return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
	}

	public static Sprite Dot(string level)
	{
		return Scenes.Find(level).GetComponent<LevelSelectionButton>().dot.sprite;
	}
}

// J4: the level selection screen.
public class LevelSelectionTests : GameTest
{
	[Fact]
	public void CardsShowTheSaveAndPlayLoadsOnlyUnlockedLevels()
	{
		// a player who finished the forest and found one of three targets in the first dry-lands level
		SaveGame.ForceAllFoundUntilRequiredLevel("Camping");
		LevelSelectionTestsHelpers.Start("FarmTutorial");
		LevelSelectionTestsHelpers.Tap("Monkey");
		LevelSelectionTestsHelpers.Click("MenuButton");
		Host.RunSeconds(3f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		Assert.Equal(menu.levelDone, LevelSelectionTestsHelpers.Dot("Camping"));
		Assert.Equal(menu.levelInProgress, LevelSelectionTestsHelpers.Dot("FarmTutorial"));
		Assert.Equal(menu.levelLock, LevelSelectionTestsHelpers.Dot("Farm"));
		Assert.Equal(menu.levelAvailable, LevelSelectionTestsHelpers.Dot("SuburbTutorial"));
		Assert.Equal("DryLands", menu.scroller.GetRectClosestToCenter().name);

		LevelSelectionTestsHelpers.Click("Farm");
		Assert.Contains("Error1", LevelSelectionTestsHelpers.Playing());
		Host.RunSeconds(2f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());

		LevelSelectionTestsHelpers.Click("FarmTutorial");
		Host.RunSeconds(2f);
		Assert.Equal("FarmTutorial", LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ALevelLeftLockedAfterAFinishedOneIsUnlockedAgain()
	{
		SaveGame.ForceAllFoundUntilRequiredLevel("CampingTutorial");
		SaveGame.SetLevelUnlocked("Camping", false);
		LevelSelectionTestsHelpers.Start(LevelManager.menuLevelSelection);
		Assert.Equal(LevelSelectionInterface.instance.levelAvailable, LevelSelectionTestsHelpers.Dot("Camping"));
		Assert.True(SaveGame.GetLevelUnlocked("Camping"));
		Assert.Equal(LevelSelectionInterface.instance.levelLock, LevelSelectionTestsHelpers.Dot("Farm"));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void FutureAreaSubscribesOnceAndSettingsOpenAndClose()
	{
		LevelSelectionTestsHelpers.Start(LevelManager.menuLevelSelection);
		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		// nothing played yet: the first level's set is shown
		Assert.Equal("Forest", menu.scroller.GetRectClosestToCenter().name);

		LevelSelectionTestsHelpers.Click("ComingSoon");
		LevelSelectionTestsHelpers.Click("ComingSoon");
		Assert.Contains("subscribe", Assert.Single(Host.openedUrls));
		Assert.Contains("Error1", LevelSelectionTestsHelpers.Playing());

		LevelSelectionTestsHelpers.Click("SettingsButton");
		Assert.True(menu.settingsPanel.gameObject.activeSelf);
		Assert.False(menu.footer.gameObject.activeSelf);
		Assert.False(Scenes.Find("JungleTutorial").GetComponent<Button>().enabled);
		LevelSelectionTestsHelpers.Click("BackButton");
		Assert.False(menu.settingsPanel.gameObject.activeSelf);
		Assert.True(menu.footer.gameObject.activeSelf);
		Assert.True(Scenes.Find("JungleTutorial").GetComponent<Button>().enabled);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void TurningTheScreenRelaysHeaderFooterAndLayoutGroups()
	{
		LevelSelectionTestsHelpers.Start(LevelManager.menuLevelSelection);
		LevelSelectionInterface menu = LevelSelectionInterface.instance;
		GameObject content = menu.scroller.content.gameObject;
		GameObject sliders = menu.settingsPanel.sliderPanel;
		LevelSelectionTestsHelpers.Click("SettingsButton");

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
