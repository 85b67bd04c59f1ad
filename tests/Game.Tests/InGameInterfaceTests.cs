/*
 * Tests of the in-game interface, started with Play.Start and driven one simulated frame at a
 * time. Results are read from the singleton panels and from the EventSystem's selected object.
 * UseController switches the last active controller between joystick and mouse, so a test can tap
 * targets with the mouse and then check controller navigation. Each test ends by asserting that
 * the host logged no errors.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityHost;
using Xunit;

// The in-game interface with mouse and keyboard, and with a controller.
public class InGameInterfaceTests : GameTest
{
	/// <summary>
	/// A joystick is plugged only when none is connected, so repeated calls never add a second one;
	/// the step lets the game see the switch before the caller asserts.
	/// </summary>
	static void UseController(bool controller)
	{
		if (controller && ReInput.controllers.GetControllerCount(ControllerType.Joystick) == 0)
			Host.PlugJoystick();
		Host.SetLastActiveController(controller ? ControllerType.Joystick : ControllerType.Mouse);
		Host.Step();
	}

	[Fact]
	public void OptionsSettingsAndMenuWithMouseAndKeyboard()
	{
		Play.Start("JungleTutorial");
		// the mouse wheel over the clue list steps it to the progress clue, which tells how many targets are left
		Host.SetPointerOverUI(true);
		Host.SetMouseScroll(new Vector2(0f, 3f));
		Host.Step();
		Host.SetPointerOverUI(false);
		Assert.Equal(TargetInfo.InfoType.Progress, TargetInfo.instance.openedType);
		// JungleTutorial has three targets and two must be found, so with none found the progress
		// clue reads 2 more.
		Assert.Equal("Find 2 more targets to unlock the next area", TargetInfo.instance.infoLabel.GetComponent<UnityEngine.UI.Text>().text);
		// From the progress clue, two Escape presses end with the options open, and a third closes
		// everything.
		Play.PressKey(KeyCode.Escape);
		Play.PressKey(KeyCode.Escape);
		Assert.Equal(TargetInfo.InfoType.Options, TargetInfo.instance.openedType);
		Assert.True(TargetInfo.instance.optionsPanel.activeSelf);
		Play.PressKey(KeyCode.Escape);
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);

		// Escape reopens the options, which hold the settings button; opening settings is expected
		// to close the info panel.
		Play.PressKey(KeyCode.Escape);
		Play.Click("SettingsButton");
		Assert.True(InGameInterface.instance.settingsPanel.activeSelf);
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);
		Play.Click("BackButton");
		Assert.False(InGameInterface.instance.settingsPanel.activeSelf);

		// the menu loads only once the clues panel has slid out
		Play.PressKey(KeyCode.Escape);
		Play.Click("MenuButton");
		AnimatableInterfacePanel clues = TargetsPanel.instance.animatablePanel;
		// The load waits for the clue panel's slide: 0.1 s before animationDuration the saved last
		// level is still JungleTutorial, and 0.1 s after it the panel is at 0 and the level
		// selection is saved; the scene itself switches within 2 s more.
		Host.RunSeconds(clues.animationDuration - 0.1f);
		Assert.Equal("JungleTutorial", SaveGame.GetLastLevel());
		Host.RunSeconds(0.2f);
		Assert.Equal(0f, clues.currentAnimatablePosition);
		Assert.Equal(LevelManager.menuLevelSelection, SaveGame.GetLastLevel());
		Host.RunSeconds(2f);
		Assert.Equal(LevelManager.menuLevelSelection, LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void UICancelStepsBackThroughOptionsSettingsAndPopup()
	{
		Play.Start("JungleTutorial");
		UseController(true);

		// With a controller, UICancel opens the options and selects SettingsButton, so navigation
		// has a starting point.
		Play.PressAction("UICancel");
		Assert.Equal(TargetInfo.InfoType.Options, TargetInfo.instance.openedType);
		Assert.Equal("SettingsButton", EventSystem.current.currentSelectedGameObject.name);
		Play.PressAction("UICancel");
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);

		Play.PressAction("UICancel");
		Play.Click("SettingsButton");
		// BackButton is expected to be selected after one further frame.
		Host.Step();
		Assert.Equal("BackButton", EventSystem.current.currentSelectedGameObject.name);
		Play.PressAction("UICancel");
		Assert.False(InGameInterface.instance.settingsPanel.activeSelf);

		// the popup after enough targets were found (with the mouse)
		UseController(false);
		Play.Tap("Monkey");
		Play.Tap("Parrot");
		Host.RunSeconds(2f);
		UseController(true);
		Assert.True(LevelProgressPopup.instance.panel.isAtOne);
		Assert.Equal("NextLevelButton", EventSystem.current.currentSelectedGameObject.name);
		// After UICancel the popup's panel is given one second before it must be inactive.
		Play.PressAction("UICancel");
		Host.RunSeconds(1f);
		Assert.False(LevelProgressPopup.instance.panel.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void NextAreaOnlyWhenAllowedAndHintsFollowTheirSetting()
	{
		Play.Start("JungleTutorial");
		// The controls hints show only while a controller is the input.
		GameObject hints = Scenes.Find("ControlsPanel");
		Assert.False(hints.activeSelf);
		UseController(true);
		Assert.True(hints.activeSelf);

		// Before enough targets are found, Next Area plays Error1 and the level stays.
		Play.PressAction("Next Area");
		Assert.Contains(Play.Playing(), s => s.clip.name == "Error1");
		Host.RunSeconds(2f);
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());

		Play.PressAction("UICancel");
		Play.Click("SettingsButton");
		// Once turned off in the settings, the hints stay hidden even after switching back to a
		// controller.
		Play.Click("OnScreenControlsButton");
		Assert.False(hints.activeSelf);
		Play.Click("BackButton");

		UseController(false);
		Play.Tap("Monkey");
		Play.Tap("Parrot");
		UseController(true);
		Assert.False(hints.activeSelf);
		Play.PressAction("Next Area");
		// At 0.5 s the saved last level is still JungleTutorial, and by 3.5 s Jungle is loaded.
		Host.RunSeconds(0.5f);
		Assert.Equal("JungleTutorial", SaveGame.GetLastLevel());
		Host.RunSeconds(3f);
		Assert.Equal("Jungle", LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}
}
