/*
 * Tests that drive the settings panel by clicks and slider values, then check the effects on
 * camera zoom, audio volume, the targets panel, canvas scaling and controller input. SecondStart
 * restarts the game between checks, so the values read afterwards must come from stored settings.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// The settings panel, in a level with its in-game interface.
public class SettingsTests : GameTest
{
	/// <summary>
	/// Returns the first SettingsPanel found by type after the frame in which the click is handled.
	/// </summary>
	static SettingsPanel OpenSettings()
	{
		Play.Click("SettingsButton");
		Host.Step();
		return Object.FindObjectOfType<SettingsPanel>();
	}

	// How much one wheel notch over the level shrinks the view.
	static float ZoomOneNotch()
	{
		Camera cam = Camera.main;
		float before = cam.orthographicSize;
		Host.SetMousePosition(new Vector3(960f, 540f, 0f));
		// A scroll of +1 is one notch toward zooming in, with the mouse placed on the screen point
		// given above.
		Host.SetMouseScroll(new Vector2(0f, 1f));
		Host.Step();
		// This is the ratio of sizes after one frame, so a smaller result means a stronger zoom: a
		// size of 5 that becomes 4 gives 0.8.
		return cam.orthographicSize / before;
	}

	[Fact]
	public void SettingsReachCameraSoundAndInterface()
	{
		Play.Start("JungleTutorial");
		float defaultZoom = ZoomOneNotch();

		SettingsPanel settings = OpenSettings();
		// The sliders are set through their values, not dragged.
		settings.scrollSensitivitySlider.value = 1f;
		settings.volumeSlider.value = 0.25f;
		Play.Click("InterfacePositionButton");
		Play.Click("InterfaceScaleButton");
		Assert.Equal(TargetsPanel.PanelPosition.Right, TargetsPanel.instance.currentTargetsPanelPosition);
		Assert.Equal("Interface/InterfaceRight", settings.interfacePositionButtonLabel.mTerm);
		// With the scale setting changed, the canvas reference resolution is expected to be 1440
		// by 810.
		Assert.Equal(new Vector2(1440f, 810f), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
		Play.Click("BackButton");
		Assert.False(settings.gameObject.activeSelf);

		Host.Step();
		// At full sensitivity one notch must shrink the view clearly more: a default ratio of 0.9
		// requires a result below 0.8.
		Assert.True(ZoomOneNotch() < defaultZoom - 0.1f);

		SecondStart();
		Play.Start("JungleTutorial");
		settings = OpenSettings();
		// The values are compared to three decimals.
		Assert.Equal(0.25f, settings.volumeSlider.value, 3);
		Assert.Equal(1f, settings.scrollSensitivitySlider.value, 3);
		Assert.Equal(TargetsPanel.PanelPosition.Right, TargetsPanel.instance.currentTargetsPanelPosition);
		Assert.Equal(new Vector2(1440f, 810f), Object.FindObjectOfType<CanvasScaler>().referenceResolution);
		Play.Click("BackButton");
		// Closing the panel plays a sound, and that source must carry the volume stored before the
		// restart.
		AudioSource toot = System.Array.Find(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying);
		Assert.Equal(0.25f, toot.volume, 3);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ControllerSettingsInvertTheStickAndIgnoreTheController()
	{
		// The pad is plugged in and made the last active controller before the level starts, so
		// the level runs in controller mode.
		Controller pad = Host.PlugJoystick();
		Host.SetLastActiveController(ControllerType.Joystick);
		Play.Start("JungleTutorial");
		Transform cam = Camera.main.transform;

		Host.SetActionAxis("Move Horizontal", 1f);
		float x = cam.position.x;
		Host.Step(10);
		Assert.True(cam.position.x > x);
		Host.SetActionAxis("Move Horizontal", 0f);

		SettingsPanel settings = OpenSettings();
		Assert.True(settings.invertedControlsButton.activeSelf);
		// In controller mode the panel shows the invert button and hides the scroll sensitivity
		// slider.
		Assert.False(settings.scrollSensitivitySliderObject.activeSelf);
		Play.Click("InvertedControlsButton");
		Assert.Equal("Interface/EnableInvertControls", settings.invertedControlsLabel.mTerm);
		Assert.Equal("Invert controls: on", settings.invertedControlsLabel.GetComponent<Text>().text);
		Play.Click("BackButton");
		Host.Step();

		Host.SetActionAxis("Move Horizontal", 1f);
		x = cam.position.x;
		Host.Step(10);
		// With inversion on, the same stick input now moves the camera left.
		Assert.True(cam.position.x < x);
		Host.SetActionAxis("Move Horizontal", 0f);

		// The returned panel is not needed, because the earlier reference is still used for the
		// label check.
		OpenSettings();
		Play.Click("ControllerInputButton");
		Assert.False(pad.enabled);
		Assert.False(ApplicationManager.allowControllerInput);
		Assert.Equal("Interface/ControllerInputIgnored", settings.controllerInputLabel.mTerm);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetAsksFirstAndEscapeStepsBack()
	{
		Play.Start("JungleTutorial");
		Play.Tap("Monkey");
		Assert.Equal(1, SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One));

		SettingsPanel settings = OpenSettings();
		Play.Click("ResetButton");
		Assert.True(settings.resetAreYouSure.activeSelf);
		// Escape closes only the confirmation and leaves the settings panel open.
		Play.PressKey(KeyCode.Escape);
		Assert.False(settings.resetAreYouSure.activeSelf);
		Assert.True(settings.gameObject.activeSelf);

		Play.Click("ResetButton");
		Play.Click("ResetButtonYes");
		// Two seconds give the level time to reload after the reset.
		Host.RunSeconds(2f);
		Assert.Equal("JungleTutorial", LevelManager.CurrentLevel());
		Assert.False(Findable.targets.Find(f => f.name == "Monkey").wasFound);
		Assert.Equal(0, SaveGame.GetFindablesFoundCount("JungleTutorial", Findable.Set.One));
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ResetFromTheMenuClearsEverythingAndStartsOver()
	{
		// Forcing progress up to Camping before the start leaves saved session data for the reset
		// to clear.
		SaveGame.ForceAllFoundUntilRequiredLevel("Camping");
		Play.Start("FarmTutorial");
		Play.Click("MenuButton");
		Host.RunSeconds(3f);

		OpenSettings();
		Play.Click("ResetButton");
		Play.Click("ResetButtonYes");
		Host.RunSeconds(2f);
		Assert.Equal(LevelManager.levelSequence[0], LevelManager.CurrentLevel());
		Assert.False(SaveGame.HasLevelSessionData("Camping"));
		Assert.Empty(Host.errors);
	}
}
