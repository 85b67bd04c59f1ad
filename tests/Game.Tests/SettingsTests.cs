using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;
using Menu = LevelSelectionTestsHelpers;

// J5: the settings panel, in a level with its in-game interface.
public class SettingsTests : GameTest
{
	static SettingsPanel OpenSettings()
	{
		Menu.Click("SettingsButton");
		Host.Step();
		return Object.FindObjectOfType<SettingsPanel>();
	}

	// How much one wheel notch over the level shrinks the view.
	static float ZoomOneNotch()
	{
		Camera cam = Camera.main;
		float before = cam.orthographicSize;
		Host.SetMousePosition(new Vector3(960f, 540f, 0f));
		Host.SetMouseScroll(new Vector2(0f, 1f));
		Host.Step();
		return cam.orthographicSize / before;
	}

	[Fact]
	public void SettingsReachCameraSoundAndInterface()
	{
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		float defaultZoom = ZoomOneNotch();

		SettingsPanel settings = OpenSettings();
		settings.scrollSensitivitySlider.value = 1f;
		settings.volumeSlider.value = 0.25f;
		Menu.Click("InterfacePositionButton");
		Menu.Click("InterfaceScaleButton");
		Assert.Equal(TargetsPanel.PanelPosition.Right, TargetsPanel.instance.currentTargetsPanelPosition);
		Assert.Equal("Interface/InterfaceRight", settings.interfacePositionButtonLabel.mTerm);
		Assert.Equal(new Vector2(1440f, 810f), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
		Menu.Click("BackButton");
		Assert.False(settings.gameObject.activeSelf);

		Host.Step();
		Assert.True(ZoomOneNotch() < defaultZoom - 0.1f);

		SecondStart();
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		settings = OpenSettings();
		Assert.Equal(0.25f, settings.volumeSlider.value, 3);
		Assert.Equal(1f, settings.scrollSensitivitySlider.value, 3);
		Assert.Equal(TargetsPanel.PanelPosition.Right, TargetsPanel.instance.currentTargetsPanelPosition);
		Assert.Equal(new Vector2(1440f, 810f), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
		Menu.Click("BackButton");
		AudioSource toot = System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
		Assert.Equal(0.25f, toot.volume, 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ControllerSettingsInvertTheStickAndIgnoreTheController()
	{
		Controller pad = Host.PlugJoystick();
		Host.SetLastActiveController(ControllerType.Joystick);
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		Transform cam = Camera.main.transform;

		Host.SetActionAxis("Move Horizontal", 1f);
		float x = cam.position.x;
		Host.Step(10);
		Assert.True(cam.position.x > x);
		Host.SetActionAxis("Move Horizontal", 0f);

		SettingsPanel settings = OpenSettings();
		Assert.True(settings.invertedControlsButton.activeSelf);
		Assert.False(settings.scrollSensitivitySliderObject.activeSelf);
		Menu.Click("InvertedControlsButton");
		Assert.Equal("Interface/EnableInvertControls", settings.invertedControlsLabel.mTerm);
		Menu.Click("BackButton");
		Host.Step();

		Host.SetActionAxis("Move Horizontal", 1f);
		x = cam.position.x;
		Host.Step(10);
		Assert.True(cam.position.x < x);
		Host.SetActionAxis("Move Horizontal", 0f);

		OpenSettings();
		Menu.Click("ControllerInputButton");
		Assert.False(pad.enabled);
		Assert.False(ApplicationManager.allowControllerInput);
		Assert.Equal("Interface/ControllerInputIgnored", settings.controllerInputLabel.mTerm);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetAsksFirstAndEscapeStepsBack()
	{
		Menu.Start("JungleTutorial");
		Host.RunSeconds(1f);
		Menu.Tap("Monkey");
		Assert.Equal(1, SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One));

		SettingsPanel settings = OpenSettings();
		Menu.Click("ResetButton");
		Assert.True(settings.resetAreYouSure.activeSelf);
		Host.SetKey(KeyCode.Escape, true);
		Host.Step();
		Host.SetKey(KeyCode.Escape, false);
		Host.Step();
		Assert.False(settings.resetAreYouSure.activeSelf);
		Assert.True(settings.gameObject.activeSelf);

		Menu.Click("ResetButton");
		Menu.Click("ResetButtonYes");
		Host.RunSeconds(2f);
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());
		Assert.False(Findable.targets.Find(f => f.name == "Monkey").wasFound);
		Assert.Equal(0, SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetFromTheMenuClearsEverythingAndStartsOver()
	{
		SaveGame.ForceAllFoundUntilRequiredLevel("Camping");
		Menu.Start("FarmTutorial");
		Menu.Click("MenuButton");
		Host.RunSeconds(3f);

		OpenSettings();
		Menu.Click("ResetButton");
		Menu.Click("ResetButtonYes");
		Host.RunSeconds(2f);
		Assert.Equal(LevelManager.levelSequence[0], LevelManager.CurrentLevel());
		Assert.False(SaveGame.HasLevelSessionData("Camping"));
		Assert.Empty(Host.errors);
	}
}
