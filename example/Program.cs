// The start: does the host's part (what Unity would do) and plays as a player would, printing what the game did.
// Each run resumes where the last one left off, from the data folder (argument, or game-example in the temp folder).
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityHost;

static class Program
{
	static int Main(string[] args)
	{
		string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-example");
		bool firstLaunch = !File.Exists(Path.Combine(data, "targets.data"));
		Host.Reset(data);
		Host.SetScreen(1920, 1080);
		Scenes.RegisterAll();
		Console.WriteLine("data folder: " + Host.dataFolder + (firstLaunch ? " (first launch)" : " (saved progress)"));

		// The game starts in the first level; its LevelManager moves on to the level saved last.
		Host.LoadScene(LevelManager.levelSequence[0]);
		Host.RunSeconds(1f);
		string level = LevelManager.CurrentLevel();
		Console.WriteLine("started in " + level + (level != LevelManager.levelSequence[0] ? " (resumed: the last level saved)" : ""));
		if (!LevelManager.HasLevel(level) || !Findable.LevelHasTargets())
			return End();
		PrintTargets("targets");

		// Find targets until the next area unlocks.
		foreach (Findable target in Findable.targets.ToArray())
		{
			if (Findable.TargetsLeftForUnlock() == 0) break;
			if (target.wasFound) continue;
			Tap(target.transform.position);
			Console.WriteLine("tapped " + target.name + ": found " + target.wasFound + ", " + Findable.TargetsLeftForUnlock() + " more to unlock the next area");
		}
		Host.RunSeconds(6f);
		PrintTargets("after tapping");
		Console.WriteLine("saved in targets.data: " + SavedCounts());
		string next = LevelManager.NextLevel();
		Console.WriteLine(next + " unlocked: " + SaveGame.GetLevelUnlocked(next));
		Console.WriteLine("popup shown: " + LevelProgressPopup.instance.panel.isAtOne + " (" + LevelProgressPopup.instance.headerLabel.mTerm + ")");

		// Its next-area button, then the fade to white and the load.
		LevelProgressPopup.instance.panel.transform.Find("NextLevelButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		while (LevelManager.CurrentLevel() == level && Time.time < 60f)
			Host.Step();
		Host.RunSeconds(1f);
		Console.WriteLine("loaded after the fade: " + LevelManager.CurrentLevel() + " (" + Findable.targets.Count + " targets, in-game interface " + (InGameInterface.instance != null) + ")");

		// Find one target there, then quit as the player closes the game.
		if (Findable.LevelHasTargets())
		{
			Findable first = Findable.targets[0];
			Tap(first.transform.position);
			Host.RunSeconds(6f);
			PrintTargets("there");
		}
		return End();
	}

	static int End()
	{
		Host.ApplicationPause(true);
		Console.WriteLine("last level saved: " + SaveGame.GetLastLevel() + " (the next run resumes there)");
		Console.WriteLine("errors: " + (Host.errors.Count == 0 ? "none" : string.Join(" | ", Host.errors)));
		return Host.errors.Count == 0 ? 0 : 1;
	}

	// A quick tap with the mouse where the camera shows the world point.
	static void Tap(Vector3 world)
	{
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(world));
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.Step();
	}

	static void PrintTargets(string title)
	{
		Console.Write("  " + title + " in " + LevelManager.CurrentLevel() + ":");
		foreach (Findable f in Findable.targets)
			Console.Write(" " + f.name + (f.wasFound ? " (found)" : ""));
		Console.WriteLine();
	}

	// Found and total targets per level, read from the save file.
	static string SavedCounts()
	{
		JsonNode saved = JsonNode.Parse(File.ReadAllText(Path.Combine(Host.dataFolder, "targets.data")));
		string text = "";
		foreach (string level in LevelManager.levelSequence)
		{
			int found = 0, total = 0;
			foreach (JsonNode f in saved["findableData"].AsArray())
			{
				if ((string)f["level"] != level) continue;
				total++;
				if ((bool)f["found"]) found++;
			}
			if (total > 0) text += level + " " + found + "/" + total + " found; ";
		}
		return text;
	}
}
