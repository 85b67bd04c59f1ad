using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityHost;
using Xunit;
using Menu = LevelSelectionTestsHelpers;

// J9: the in-game interface with mouse and keyboard, and with a controller.
public class InGameInterfaceTests : GameTest
{
	static void Escape()
	{
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
	}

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
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		Escape();
		Assert.Equal(TargetInfo.InfoType.Options, TargetInfo.instance.openedType);
		Assert.True(TargetInfo.instance.optionsPanel.activeSelf);
		Escape();
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);

		Escape();
		Menu.Click("SettingsButton");
		Assert.True(InGameInterface.instance.settingsPanel.activeSelf);
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);
		Menu.Click("BackButton");
		Assert.False(InGameInterface.instance.settingsPanel.activeSelf);

		// the menu loads only once the clues panel has slid out
		Escape();
		Menu.Click("MenuButton");
		AnimatableInterfacePanel clues = TargetsPanel.instance.animatablePanel;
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
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		UseController(true);

		Menu.Press("UICancel");
		Assert.Equal(TargetInfo.InfoType.Options, TargetInfo.instance.openedType);
		Assert.Equal("SettingsButton", EventSystem.current.currentSelectedGameObject.name);
		Menu.Press("UICancel");
		Assert.Equal(TargetInfo.InfoType.None, TargetInfo.instance.openedType);

		Menu.Press("UICancel");
		Menu.Click("SettingsButton");
		Host.Step();
		Assert.Equal("BackButton", EventSystem.current.currentSelectedGameObject.name);
		Menu.Press("UICancel");
		Assert.False(InGameInterface.instance.settingsPanel.activeSelf);

		// the popup after enough targets were found (with the mouse)
		UseController(false);
		Menu.Tap("Monkey");
		Menu.Tap("Parrot");
		Host.RunSeconds(2f);
		UseController(true);
		Assert.True(LevelProgressPopup.instance.panel.isAtOne);
		Assert.Equal("NextLevelButton", EventSystem.current.currentSelectedGameObject.name);
		Menu.Press("UICancel");
		Host.RunSeconds(1f);
		Assert.False(LevelProgressPopup.instance.panel.gameObject.activeSelf);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void NextAreaOnlyWhenAllowedAndHintsFollowTheirSetting()
	{
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		GameObject hints = Scenes.Find("ControlsPanel");
		Assert.False(hints.activeSelf);
		UseController(true);
		Assert.True(hints.activeSelf);

		Menu.Press("Next Area");
		Assert.Contains("Error1", Menu.Playing());
		Host.RunSeconds(2f);
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());

		Menu.Press("UICancel");
		Menu.Click("SettingsButton");
		Menu.Click("OnScreenControlsButton");
		Assert.False(hints.activeSelf);
		Menu.Click("BackButton");

		UseController(false);
		Menu.Tap("Monkey");
		Menu.Tap("Parrot");
		UseController(true);
		Assert.False(hints.activeSelf);
		Menu.Press("Next Area");
		Host.RunSeconds(0.5f);
		Assert.Equal("JungleTutorial", SaveGame.GetLastLevel());
		Host.RunSeconds(3f);
		Assert.Equal("Jungle", LevelManager.CurrentLevel());
		Assert.Empty(Host.errors);
	}
}
