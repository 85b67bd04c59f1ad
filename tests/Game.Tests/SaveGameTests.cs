using System.IO;
using UnityEngine;
using UnityHost;
using Xunit;
using FindableData = SaveGame.FindableData;
using LevelSessionData = SaveGame.LevelSessionData;

// The save files under persistentDataPath, read back by a second start; reset, clear, verify,
// merge, force-all-found; event mode.
public class SaveGameTests : GameTest
{
	static string DataFile(string name)
	{
		return Path.Combine(Host.dataFolder, name);
	}

	static SaveGame.FindableDataContainer Targets(params FindableData[] data)
	{
		return new SaveGame.FindableDataContainer { findableData = data };
	}

	static SaveGame.LevelSessionDataContainer Sessions(string lastLevel, params LevelSessionData[] data)
	{
		return new SaveGame.LevelSessionDataContainer { lastLevelName = lastLevel, levelSessions = data };
	}

	static FindableData Target(string level, string name, bool found)
	{
		return new FindableData { level = level, name = name, found = found };
	}

	static LevelSessionData Session(string level, bool unlocked, bool? enoughFound = null)
	{
		LevelSessionData data = new LevelSessionData(level) { unlocked = unlocked, visited = true };
		if (enoughFound != null) data.SetEnoughFound(Findable.Set.One, enoughFound.Value);
		return data;
	}

	[Fact]
	public void ProgressIsWrittenAndReadBackByASecondStart()
	{
		Play.Start("JungleTutorial");
		Play.Tap(Play.Target("Monkey").transform.position);
		Camera.main.transform.position = new Vector3(2f, 1f, -10f);
		SaveGame.AddAchievementToUnlock("forestthemecompleted");
		SaveGame.SaveAchievementData();
		Host.ApplicationPause(true);
		foreach (string file in new[] { "targets.data", "sessions.data", "achievements.data" })
			Assert.True(File.Exists(DataFile(file)), file);

		SecondStart();
		Assert.True(SaveGame.HasAchievementData("forestthemecompleted"));
		Play.Start("JungleTutorial");
		Assert.True(Play.Target("Monkey").wasFound);
		Assert.True(Play.Target("Monkey").interfacePreview.checkmark.enabled);
		Assert.False(Play.Target("Parrot").wasFound);
		Assert.True(SaveGame.GetLevelVisited("JungleTutorial"));
		Assert.Equal(new Vector3(2f, 1f, -10f), Camera.main.transform.position);
		Assert.Empty(Host.errors);
	}

	// A save file that can't be read is reported and replaced; the game starts without that progress.
	[Fact]
	public void UnreadableFileStartsAfresh()
	{
		File.WriteAllText(DataFile("targets.data"), "{\"findableData\":[{\"level\":");
		Play.Start("JungleTutorial");
		Assert.Single(Host.errors);
		Assert.Equal(3, Findable.targets.Count);
		Assert.Null(Play.SavedFound("JungleTutorial", "Monkey"));
	}

	// A save file that exists but can't be opened at start (another program holds it) is not
	// written over: the progress in it is there again at the next start.
	[Fact]
	public void FileLockedAtStartIsNotOverwritten()
	{
		Play.Start("JungleTutorial");
		Play.Tap(Play.Target("Monkey").transform.position);

		SecondStart();
		using (new FileStream(DataFile("targets.data"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			Play.Start("JungleTutorial");
		Play.Tap(Play.Target("Parrot").transform.position);
		Host.ApplicationPause(true);
		Assert.True(Play.SavedFound("JungleTutorial", "Monkey"));
	}

	// ResetLevel forgets one level's finds; ClearAllData forgets everything, on disk only when asked.
	[Fact]
	public void ResetLevelAndClearAllData()
	{
		Play.Start("JungleTutorial");
		Play.Tap(Play.Target("Monkey").transform.position);
		Play.Tap(Play.Target("Parrot").transform.position);
		LevelManager.LoadNextLevel();
		Play.WaitForLoad();
		Play.Tap(Play.Target("Snake").transform.position);
		long before = System.DateTimeOffset.UtcNow.ToFileTime();

		SaveGame.ResetLevel("JungleTutorial", Findable.Set.One);
		Assert.Equal(0, SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One));
		Assert.Equal(3, SaveGame.GetFindablesTotalCount("JungleTutorial", Findable.Set.One));
		Assert.False(SaveGame.GetLevelEnoughFound("JungleTutorial", Findable.Set.One));
		Assert.Equal(0f, SaveGame.GetLastCameraOrthographicSize("JungleTutorial"));
		Assert.True(SaveGame.GetLevelUnlocked("Jungle"));
		Assert.Equal(1, SaveGame.GetFindablesFoundCount("Jungle", Findable.Set.One));
		SaveGame.SaveAllData();
		Assert.True(JsonUtility.FromJson<SaveGame.LevelSessionDataContainer>(File.ReadAllText(DataFile("sessions.data"))).lastResetTime >= before);

		SaveGame.ClearAllData(false);
		Assert.False(SaveGame.HasLevelSessionData("Jungle"));
		Assert.True(Play.SavedFound("Jungle", "Snake"));
		SaveGame.ClearAllData(true);
		Assert.Null(Play.SavedFound("Jungle", "Snake"));
		Assert.Empty(Host.errors);
	}

	// At start: sessions of unknown levels go, theme starts are unlocked, enough-found is filled in
	// for old saves from their found targets, and saved targets the level no longer holds go.
	[Fact]
	public void StartVerifiesTheSavedLevelsAndTargets()
	{
		File.WriteAllText(DataFile("targets.data"), JsonUtility.ToJson(Targets(
			Target("Jungle", "Monkey", true), Target("Jungle", "Parrot", true), Target("Jungle", "Snake", false),
			Target("TreetopWalk", "Monkey", true), Target("TreetopWalk", "Parrot", false), Target("TreetopWalk", "Snake", false),
			Target("JungleTutorial", "Elephant", true), Target("JungleTutorial", "Monkey", false))));
		File.WriteAllText(DataFile("sessions.data"), JsonUtility.ToJson(Sessions("JungleTutorial",
			Session("JungleTutorial", true, false), Session("OldLevel", true), Session("FarmTutorial", false, false),
			Session("Farm", false, false), Session("Jungle", true), Session("TreetopWalk", true))));

		Play.Start("JungleTutorial");
		Assert.False(SaveGame.HasLevelSessionData("OldLevel"));
		Assert.True(SaveGame.GetLevelUnlocked("FarmTutorial"));
		Assert.False(SaveGame.GetLevelUnlocked("Farm"));
		Assert.True(SaveGame.GetLevelEnoughFound("Jungle", Findable.Set.One));
		Assert.False(SaveGame.GetLevelEnoughFound("TreetopWalk", Findable.Set.One));
		Assert.Null(Play.SavedFound("JungleTutorial", "Elephant"));
		Assert.False(Play.SavedFound("JungleTutorial", "Monkey"));
		Assert.Equal(3, SaveGame.GetFindablesTotalCount("JungleTutorial", Findable.Set.One));
		Assert.Empty(Host.errors);
	}

	// Found, visited, challenge, enough-found and unlocked merge by OR; new entries are added; the
	// furthest last level and the newest reset win; the answer tells whether anything was gained.
	[Fact]
	public void MergeSaveData()
	{
		var targets = Targets(Target("JungleTutorial", "Monkey", true), Target("JungleTutorial", "Parrot", false));
		LevelSessionData tutorial = Session("JungleTutorial", true, false);
		tutorial.timeSpent = 5f;
		var sessions = Sessions("Jungle", tutorial);
		sessions.lastResetTime = 100;

		LevelSessionData newTutorial = Session("JungleTutorial", false, true);
		newTutorial.visited = false;
		newTutorial.challengeCompleted = true;
		newTutorial.timeSpent = 3f;
		var newSessions = Sessions("JungleTutorial", newTutorial, Session("Jungle", true));
		newSessions.lastResetTime = 200;
		var newTargets = Targets(Target("JungleTutorial", "Monkey", false), Target("JungleTutorial", "Parrot", true), Target("Jungle", "Snake", true));

		Assert.True(SaveGame.MergeSaveData(targets, sessions, newTargets, newSessions));
		Assert.True(targets.GetData("JungleTutorial", "Monkey").found);
		Assert.True(targets.GetData("JungleTutorial", "Parrot").found);
		Assert.True(targets.GetData("Jungle", "Snake").found);
		Assert.True(tutorial.visited && tutorial.unlocked && tutorial.challengeCompleted);
		Assert.True(tutorial.GetEnoughFound(Findable.Set.One));
		Assert.Equal(5f, tutorial.timeSpent);
		Assert.NotNull(sessions.GetData("Jungle"));
		Assert.Equal("Jungle", sessions.lastLevelName);
		Assert.Equal(200, sessions.lastResetTime);

		// the same data again brings nothing; a further last level does, an older reset doesn't win
		Assert.False(SaveGame.MergeSaveData(targets, sessions, newTargets, newSessions));
		var further = Sessions("TreetopWalk");
		further.lastResetTime = 50;
		Assert.True(SaveGame.MergeSaveData(targets, sessions, Targets(), further));
		Assert.Equal("TreetopWalk", sessions.lastLevelName);
		Assert.Equal(200, sessions.lastResetTime);
		Assert.False(SaveGame.MergeSaveData(targets, sessions, Targets(), Sessions(LevelManager.menuLevelSelection)));
		Assert.Equal("TreetopWalk", sessions.lastLevelName);
	}

	// Forcing a level and all before it completes them and unlocks the next; the level reloads with
	// its targets found. A set forces its theme's levels. Unknown names change nothing.
	[Fact]
	public void ForceAllFound()
	{
		Play.Start("JungleTutorial");
		SaveGame.ForceAllFoundUntilRequiredLevel("Jungle");
		Play.WaitForLoad();
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());
		Assert.All(Findable.targets, f => Assert.True(f.wasFound && f.interfacePreview.checkmark.enabled));
		Assert.True(SaveGame.GetLevelCompleted("JungleTutorial", Findable.Set.One));
		Assert.True(SaveGame.GetLevelCompleted("Jungle", Findable.Set.One));
		Assert.True(SaveGame.GetLevelUnlocked("TreetopWalk"));
		Assert.False(SaveGame.GetLevelForceAllFound("TreetopWalk"));

		SaveGame.ForceAllFoundForSet("City");
		Play.WaitForLoad();
		foreach (int i in LevelManager.themeCity)
			Assert.True(SaveGame.GetLevelCompleted(LevelManager.levelSequence[i], Findable.Set.One));
		Assert.False(SaveGame.HasLevelSessionData("SnowTutorial"));
		Assert.Empty(Host.errors);

		SaveGame.ForceAllFoundUntilRequiredLevel("Nowhere");
		SaveGame.ForceAllFoundForSet("Nowhere");
		Assert.Equal(2, Host.errors.Count);
		Assert.False(SaveGame.HasLevelSessionData("Nowhere"));
	}

	// In event mode, going to the background wipes the progress (also on disk) and whitens the
	// screen; coming back starts the first level afresh.
	[Fact]
	public void EventModeWipesProgressWhenPaused()
	{
		Play.Start("Jungle");
		Play.Tap(Play.Target("Monkey").transform.position);
		Assert.True(Play.SavedFound("Jungle", "Monkey"));
		Sett.ings.eventMode = true;

		Host.ApplicationPause(true);
		Assert.False(SaveGame.HasLevelSessionData("Jungle"));
		Assert.Null(Play.SavedFound("Jungle", "Monkey"));
		Assert.True(Scenes.Find("ScreenFade").GetComponent<UnityEngine.UI.Image>().enabled);

		Host.ApplicationPause(false);
		Host.Step(2);
		Assert.Equal(LevelManager.levelSequence[0], LevelManager.CurrentLevel());
		Assert.Equal(0, SaveGame.GetFindablesFoundCount("Jungle", Findable.Set.One));
		Assert.Empty(Host.errors);
	}
}
