using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;

// The host's part of playing, shared by the tests: starting the game in a scene of the start, taps,
// clicks and presses, waiting for a load, and reading back what the player would see or hear.
static class Play
{
	// Starts the game in a scene of the start (a level gets the in-game interface from LevelManager).
	public static void Start(string scene)
	{
		Scenes.RegisterAll();
		Host.LoadScene(scene);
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

	// A quick tap on the scene object of that name.
	public static void Tap(string name)
	{
		Tap(Scenes.Find(name).transform.position);
	}

	// A click on the button of that name.
	public static void Click(string button)
	{
		Scenes.Find(button).GetComponent<Button>().onClick.Invoke();
	}

	public static void PressKey(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Step();
		Host.SetKey(key, false);
		Host.Step();
	}

	// A press of the controller's button for that action.
	public static void PressAction(string action)
	{
		Host.SetButton(action, true);
		Host.Step();
		Host.SetButton(action, false);
		Host.Step();
	}

	// Frames until another scene is active (a fade takes well under 2 s), then one more second.
	public static void WaitForLoad()
	{
		string level = LevelManager.CurrentLevel();
		for (int i = 0; i < 300 && LevelManager.CurrentLevel() == level; i++)
			Host.Step();
		Host.RunSeconds(1f);
	}

	public static Findable Target(string name)
	{
		return Findable.targets.Find(f => f.name == name);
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

	// The audio sources playing now.
	public static AudioSource[] Playing()
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).ToArray();
	}

	// The dot on a level's card in the level selection.
	public static Sprite LevelDot(string level)
	{
		return Scenes.Find(level).GetComponent<LevelSelectionButton>().dot.sprite;
	}

	// The controller's cursor of the in-game interface, and the name of the cursor state whose picture it shows.
	public static RawImage ControllerCursor()
	{
		return Scenes.Find("ControllerCursor").GetComponent<RawImage>();
	}

	public static string ControllerCursorState()
	{
		Texture shown = ControllerCursor().texture;
		return Array.Find(CustomCursor.instance.cursors, s => s.cursor == shown).name;
	}
}
