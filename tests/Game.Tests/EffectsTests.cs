/*
 * Tests of screen effects and small helpers, each run frame by frame through the Unity host.
 * Scenes are registered with a builder lambda and loaded, time is advanced with Host.RunSeconds or
 * Host.Step, and results are read back from components, PlayerPrefs or the data folder.
 * SecondStart simulates a restart on the same data folder, so stored settings must come back. All
 * tests but the countdown one end by asserting that the host logged no errors.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// Screen fade, post-processing and brightness, cursor states, screenshots, water and rain near the camera.
public class EffectsTests : GameTest
{
	[Fact]
	public void ScreenFadeFadesOutThenInAndLoadsOrQuits()
	{
		// The builder lambda assigns this on each load, so it always holds the fade of the menu
		// loaded last; both menus get one so the second load replaces it.
		ScreenFade fade = null;
		foreach (string menu in new[] { "Menu-A", "Menu-B" })
			Host.RegisterScene(menu, () => fade = Scenes.Fade(Scenes.MainCanvas().transform));
		Host.LoadScene("Menu-A");
		// Right after loading, the fade image is fully opaque, and one second later it has faded
		// out and its image is disabled.
		Assert.Equal(1f, fade.image.color.a);
		Host.RunSeconds(1f);
		Assert.False(fade.image.enabled);

		// With the argument 0.5, alpha is expected to be still 0 after 0.4 s and partway after 0.7
		// s; by 1.2 s Menu-B is active and its own fade image is enabled.
		ScreenFade.FadeInAndLoadLevel("Menu-B", 0.5f);
		Host.RunSeconds(0.4f);
		Assert.Equal(0f, fade.image.color.a);
		Host.RunSeconds(0.3f);
		Assert.InRange(fade.image.color.a, 0.01f, 0.99f);
		Host.RunSeconds(0.5f);
		Assert.Equal("Menu-B", SceneManager.GetActiveScene().name);
		Assert.True(fade.image.enabled);

		// Quitting goes through the same fade, and the host records the quit request within one
		// second.
		ScreenFade.FadeInAndQuitGame();
		Host.RunSeconds(1f);
		Assert.True(Host.quitRequested);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void SettingsCyclePostProcessingAndRememberBrightness()
	{
		// The private instance field is read through reflection to see which post-processing
		// material the camera effect holds.
		FieldInfo material = typeof(OnRenderImageEffect).GetField("material", BindingFlags.NonPublic | BindingFlags.Instance);
		Play.Start(LevelManager.menuLevelSelection);
		Play.Click("SettingsButton");
		OnRenderImageEffect effect = Camera.main.GetComponent<OnRenderImageEffect>();
		// Clicks step through the effects in this order, and the fourth click wraps back to
		// FluxMode, which CameraPostProcessing then reports as active.
		foreach (string shader in new[] { "FluxMode", "NightMode", "NormalMode" })
		{
			Play.Click("PostProcessingButton");
			Assert.Equal("PostProcessing/" + shader, ((Material)material.GetValue(effect)).name);
		}
		Play.Click("PostProcessingButton");
		Assert.Equal(CameraPostProcessing.PostProcessingEffect.FluxMode, CameraPostProcessing.GetActiveEffect());

		// The stored value differs from the slider value: 0.5 on the slider is expected as 0.625
		// under "Brightness" (to four places), and after the restart the slider reads 0.5 again,
		// so the conversion must round-trip.
		Scenes.Find("BrightnessSlider").GetComponent<Slider>().value = 0.5f;
		Assert.Equal(0.625f, PlayerPrefs.GetFloat("Brightness", 1f), 4);

		SecondStart();
		Play.Start(LevelManager.menuLevelSelection);
		Play.Click("SettingsButton");
		Assert.Equal(0.5f, Scenes.Find("BrightnessSlider").GetComponent<Slider>().value, 4);
		Assert.Equal("PostProcessing/FluxMode", ((Material)material.GetValue(Camera.main.GetComponent<OnRenderImageEffect>())).name);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CursorShowsPressAndLongPress()
	{
		// A joystick is plugged and marked last active before the level starts, so the controller
		// cursor is the one in use.
		Host.PlugJoystick();
		Host.SetLastActiveController(Rewired.ControllerType.Joystick);
		Play.Start("JungleTutorial");
		// The cursor follows the "Tap" action: Down one frame after the press, Hold once it has
		// been held for 0.5 s, and Default one frame after release.
		Host.SetButton("Tap", true);
		Host.Step();
		Assert.Equal("Down", Play.ControllerCursorState());
		Host.RunSeconds(0.5f);
		Assert.Equal("Hold", Play.ControllerCursorState());
		Host.SetButton("Tap", false);
		Host.Step();
		Assert.Equal("Default", Play.ControllerCursorState());

		// the mouse's left button is "Tap" too
		Host.SetLastActiveController(Rewired.ControllerType.Mouse);
		// The same three states are expected once the mouse is the last active controller.
		Host.SetMouseButton(0, true);
		Host.Step();
		Assert.Equal("Down", Play.ControllerCursorState());
		Host.RunSeconds(0.5f);
		Assert.Equal("Hold", Play.ControllerCursorState());
		Host.SetMouseButton(0, false);
		Host.Step();
		Assert.Equal("Default", Play.ControllerCursorState());
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void CtrlAltSTakesAScreenshot()
	{
		// The helper lives in a scene named Jungle because the scene name appears in the
		// screenshot's file name.
		Host.RegisterScene("Jungle", () => new GameObject("Screenshots").AddComponent<ScreenshotHelper>());
		Host.LoadScene("Jungle");
		// Ctrl and Alt are already down a frame before S is pressed.
		Host.SetKey(KeyCode.LeftControl, true);
		Host.SetKey(KeyCode.LeftAlt, true);
		Host.Step();
		Host.SetKey(KeyCode.S, true);
		Host.Step();
		// Exactly one file is expected in the Screenshots folder, named with the version and scene
		// and ending in .png; the pattern escapes the dots so they match literally.
		string shot = Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshots")));
		Assert.Matches(@"-v1\.0\.0-Jungle-.*\.png$", shot);
		Assert.Empty(Host.errors);
	}

	// A countdown in a level: Minus takes ten seconds off; passing zero that way still shows the start message.
	[Fact]
	public void CountdownMinusPastZeroShowsTheStart()
	{
		// Both text meshes are assigned before the first frame is stepped, since the test reads
		// both.
		CountdownTimer timer = new GameObject("Countdown").AddComponent<CountdownTimer>();
		timer.showStartsText = new GameObject("Heading").AddComponent<TextMesh>();
		timer.timerText = new GameObject("Time").AddComponent<TextMesh>();
		// Nine presses leave 9 s, so the timer starts at 99 s; the tenth press would reach -1 s,
		// where the start message is expected instead.
		for (int i = 0; i < 9; i++)
			Play.PressKey(KeyCode.KeypadMinus);
		Assert.Equal("00m, 09s", timer.timerText.text);

		Play.PressKey(KeyCode.KeypadMinus);
		Assert.Equal("Show starts", timer.showStartsText.text);
		Assert.Equal("any time now!!!", timer.timerText.text);
	}

	[Fact]
	public void WaterAndRainRunOnlyNearTheCamera()
	{
		WaterWaves water = null;
		Transform drop = null;
		Host.RegisterScene("Jungle", () =>
		{
			Scenes.Camera(true);
			water = new GameObject("Water").AddComponent<WaterWaves>();
			// At the camera's starting position the waves and drop at x 18 must stay idle; moving
			// the camera to x 11 later makes both run.
			water.transform.position = new Vector3(18f, -5f, 0f);
			for (int i = 0; i < 4; i++)
			{
				GameObject wave = new GameObject("Wave");
				wave.transform.SetParent(water.transform, false);
				wave.AddComponent<SpriteRenderer>();
				wave.AddComponent<SpriteSwapAnimator>().frames = new[] { Sprite.Placeholder("Wave", Vector2.one) };
			}
			RainCloud cloud = new GameObject("Cloud").AddComponent<RainCloud>();
			cloud.transform.position = new Vector3(18f, 5f, 0f);
			cloud.spawnHeight = 0f;
			cloud.destroyHeight = -3f;
			// The drop is a child of the cloud, so its world y starts at the cloud's height.
			drop = new GameObject("Drop").transform;
			drop.SetParent(cloud.transform, false);
		});
		Host.LoadScene("Jungle");
		// Four frames let the nearness checks run; the true argument also returns animators on
		// inactive children.
		Host.Step(4);
		SpriteSwapAnimator[] waves = water.GetComponentsInChildren<SpriteSwapAnimator>(true);
		Assert.All(waves, w => Assert.False(w.enabled));
		float y = drop.position.y;
		Host.Step(10);
		// Exact equality: while far from the camera the drop does not move at all over ten frames.
		Assert.Equal(y, drop.position.y);

		// z -10 keeps the camera in front of the objects at z 0.
		Camera.main.transform.position = new Vector3(11f, 0f, -10f);
		Host.Step(4);
		Assert.All(waves, w => Assert.True(w.enabled));
		Assert.True(drop.position.y < y);
		Assert.Empty(Host.errors);
	}
}
