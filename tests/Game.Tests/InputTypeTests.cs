using Rewired;
using UnityEngine;
using UnityHost;
using Xunit;

// Mouse, touch and controller input, each with its cursor (the system one, or the in-game
// interface's controller cursor).
public class InputTypeTests : GameTest
{
	static void AssertCursors(InputType type, bool systemCursor, bool controllerCursor)
	{
		Assert.Equal(type, ApplicationManager.currentInputType);
		Assert.Equal(systemCursor, Cursor.visible);
		Assert.Equal(controllerCursor, Play.ControllerCursor().enabled);
	}

	[Fact]
	public void MouseThenTouchThenControllerEachShowItsCursor()
	{
		Host.touchSupported = true;
		Play.Start("JungleTutorial"); // no controller used yet: Rewired has no last active one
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
		Host.SetMouseButton(0, false);

		Host.PlugJoystick();
		Host.SetLastActiveController(ControllerType.Joystick);
		Host.Step();
		AssertCursors(InputType.Controller, false, true);
		Assert.Equal("Default", Play.ControllerCursorState());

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
		Play.Start("JungleTutorial");

		Assert.False(pad.enabled);
		AssertCursors(InputType.MouseAndKeyboard, true, false);

		ApplicationManager.SetAllowControllerInput(true);
		Assert.True(pad.enabled);
		Assert.Equal(1, PlayerPrefs.GetInt("AllowControllerInput", 0));
		Assert.Empty(Host.errors);
	}
}
