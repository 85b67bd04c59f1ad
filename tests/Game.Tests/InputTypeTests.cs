using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityHost;
using Xunit;

// Builds what a desktop start holds for input: the game's start, the system cursor and the controller cursor.
static class InputTypeTestsBuilder
{
	public static CustomCursor cursor;
	public static RawImage controllerCursorImage;

	public static void Build()
	{
		new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
		cursor = new GameObject("CustomCursor").AddComponent<CustomCursor>();
		cursor.cursors = new CustomCursor.CursorState[3];
		string[] names = { "Default", "Pressed", "LongPress" };
		for (int i = 0; i < names.Length; i++)
			cursor.cursors[i] = new CustomCursor.CursorState { name = names[i], cursor = new Texture2D { name = names[i] } };
		GameObject canvas = new GameObject("Interface");
		canvas.AddComponent<Canvas>();
		GameObject image = new GameObject("ControllerCursor");
		image.transform.SetParent(canvas.transform, false);
		controllerCursorImage = image.AddComponent<RawImage>();
		canvas.AddComponent<ControllerCursor>().image = controllerCursorImage;
	}

	public static void Start()
	{
		Host.RegisterScene("Menu-LevelSelection", Build);
		Host.LoadScene("Menu-LevelSelection");
		Host.Step(2);
	}
}

// J21: mouse, touch and controller input, each with its cursor.
public class InputTypeTests : GameTest
{
	static void AssertCursors(InputType type, bool systemCursor, bool controllerCursor)
	{
		Assert.Equal(type, ApplicationManager.currentInputType);
		Assert.Equal(systemCursor, Cursor.visible);
		Assert.Equal(controllerCursor, InputTypeTestsBuilder.controllerCursorImage.enabled);
	}

	[Fact]
	public void MouseThenTouchThenControllerEachShowItsCursor()
	{
		Host.touchSupported = true;
		InputTypeTestsBuilder.Start();
		AssertCursors(InputType.MouseAndKeyboard, true, false);

		Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Began });
		Host.Step();
		AssertCursors(InputType.Touch, false, false);

		// a click that comes with the finger still down is the touch's own mouse event
		Host.SetMouseButton(0, true);
		Host.Step();
		Host.SetMouseButton(0, false);
		Host.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Ended });
		Host.Step(2);
		Assert.Equal(InputType.Touch, ApplicationManager.currentInputType);

		Host.SetMouseButton(0, true);
		Host.Step();
		AssertCursors(InputType.MouseAndKeyboard, true, false);

		Host.PlugJoystick();
		Host.SetLastActiveController(ControllerType.Joystick);
		Host.Step();
		AssertCursors(InputType.Controller, false, true);
		Assert.Equal("Default", InputTypeTestsBuilder.controllerCursorImage.texture.name);

		Host.SetLastActiveController(ControllerType.Mouse);
		Host.Step();
		AssertCursors(InputType.MouseAndKeyboard, true, false);
		Assert.Empty(Host.errors);
	}

	[Fact]
	public void ControllerSwitchedOffInAnEarlierSessionKeepsTheMouse()
	{
		PlayerPrefs.SetInt("AllowControllerInput", 0);
		Controller pad = Host.PlugJoystick();
		Host.SetLastActiveController(ControllerType.Joystick);
		InputTypeTestsBuilder.Start();

		Assert.False(pad.enabled);
		AssertCursors(InputType.MouseAndKeyboard, true, false);

		ApplicationManager.SetAllowControllerInput(true);
		Assert.True(pad.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("AllowControllerInput", 0));
		Assert.Empty(Host.errors);
	}
}
