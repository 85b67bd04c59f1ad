using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityHost;
using Xunit;

// Helpers of the find, progression, save and custom target tests: the host's part of a start.
static class FindTargetsTestsPlay
{
	// Starts the game in a level scene, as the start does (LevelManager adds the in-game interface).
	public static void Start(string level)
	{
		Scenes.RegisterAll();
		Host.LoadScene(level);
		Host.RunSeconds(1f);
	}

	// A quick tap with the mouse where the camera shows the world point.
	public static void Tap(Vector3 world)
	{
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.Step();
	}

	public static Findable Target(string name)
	{
		return Findable.targets.Find(f => f.name == name);
	}

	// Frames until another scene is active (a fade takes well under 2 s), then one more second.
	public static void WaitForLoad()
	{
		string level = LevelManager.CurrentLevel();
		for (int i = 0; i < 300 && LevelManager.CurrentLevel() == level; i++)
			Host.Step();
		Host.RunSeconds(1f);
	}

	// "found" of a target in the save file (null when it has no entry).
	public static bool? SavedFound(string level, string name)
	{
		string file = Path.Combine(Host.dataFolder, "targets.data");
		foreach (JsonNode f in JsonNode.Parse(File.ReadAllText(file))["findableData"].AsArray())
			if ((string)f["level"] == level && (string)f["name"] == name)
				return (bool)f["found"];
		return null;
	}
}

// J1: tapping the hidden targets of a level finds each once, with its circle, clue checkmark and save entry.
public class FindTargetsTests : GameTest
{
	[Fact]
	public void TappingATargetFindsItOnce()
	{
		FindTargetsTestsPlay.Start("JungleTutorial");
		Assert.Equal(new[] { "Monkey", "Parrot", "Snake" }, Findable.targets.ConvertAll(f => f.name).ToArray());
		Findable monkey = FindTargetsTestsPlay.Target("Monkey");
		Assert.False(monkey.wasFound);
		Assert.False(monkey.interfacePreview.checkmark.enabled);

		FindTargetsTestsPlay.Tap(monkey.transform.position);
		Assert.True(monkey.wasFound);
		Assert.True(FindTargetsTestsPlay.SavedFound("JungleTutorial", "Monkey"));
		Assert.False(FindTargetsTestsPlay.SavedFound("JungleTutorial", "Parrot"));
		FoundCircle circle = Object.FindObjectOfType<FoundCircle>();
		Assert.Equal("JungleTutorial/Monkey-name", circle.targetName.mTerm);
		Assert.Equal(1, Findable.TargetsLeftForUnlock());

		// a second tap does nothing: no other circle, nothing more counted
		FindTargetsTestsPlay.Tap(monkey.transform.position);
		Assert.Single(Object.FindObjectsOfType<FoundCircle>());
		Assert.Equal(1, Findable.TargetsLeftForUnlock());

		// the clue is checked once the circle has played its found sound, then the circle goes
		Host.RunSeconds(3f);
		Assert.True(monkey.interfacePreview.checkmark.enabled);
		Assert.False(FindTargetsTestsPlay.Target("Parrot").interfacePreview.checkmark.enabled);
		Host.RunSeconds(4f);
		Assert.Empty(Object.FindObjectsOfType<FoundCircle>());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UnlockAmountIsMoreThanHalf()
	{
		Assert.Equal(6, Findable.GetUnlockAmountForTargetCount(10));
		Assert.Equal(5, Findable.GetUnlockAmountForTargetCount(9));
		Assert.Equal(2, Findable.GetUnlockAmountForTargetCount(3));
		Assert.Equal(1, Findable.GetUnlockAmountForTargetCount(1));
	}

	// A level's LevelResources may ask for its own amount (not for a custom set); never below 0.
	[Fact]
	public void TargetsLeftFollowTheLevelsOverride()
	{
		FindTargetsTestsPlay.Start("JungleTutorial");
		LevelResources.instance.overrideTargetsToBeFound = true;
		LevelResources.instance.targetsToBeFound = 1;
		Assert.Equal(1, Findable.TargetsLeftForUnlock());
		LevelManager.targetSet = Findable.Set.Custom;
		Assert.Equal(2, Findable.TargetsLeftForUnlock());
		LevelManager.targetSet = Findable.Set.One;

		FindTargetsTestsPlay.Tap(FindTargetsTestsPlay.Target("Monkey").transform.position);
		Assert.Equal(0, Findable.TargetsLeftForUnlock());
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		FindTargetsTestsPlay.Tap(FindTargetsTestsPlay.Target("Parrot").transform.position);
		FindTargetsTestsPlay.Tap(FindTargetsTestsPlay.Target("Snake").transform.position);
		Assert.Equal(0, Findable.TargetsLeftForUnlock());
		Host.RunSeconds(6f);
		Assert.Empty(Host.errors);
	}
}
