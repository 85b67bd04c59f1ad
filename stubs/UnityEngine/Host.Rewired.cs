// Host surface (not Unity's, not Rewired's) for the Rewired stand-in: the host presses actions and plugs controllers.
using Rewired;

namespace UnityHost
{
	public static partial class Host
	{
		// Pressed or released from the next frame on (GetButtonDown/Up true in that frame only).
		public static void SetButton(string action, bool down)
		{
			ReInput.players.player.SetButton(action, down);
		}

		// Read by GetAxis and GetAxisRaw until set again (Host.SetAxis is Unity's Input.GetAxis).
		public static void SetActionAxis(string action, float value)
		{
			ReInput.players.player.axes[action] = value;
		}

		public static Controller PlugJoystick()
		{
			Controller joystick = new Controller(ControllerType.Joystick);
			ReInput.controllers.all.Add(joystick);
			return joystick;
		}

		// The mouse becomes the last active controller if this joystick was.
		public static void UnplugJoystick(Controller joystick)
		{
			ReInput.controllers.all.Remove(joystick);
			if (ReInput.controllers.lastActive == joystick)
				ReInput.controllers.SetLastActive(ReInput.controllers.GetControllers(ControllerType.Mouse)[0]);
		}

		// The first controller of that type becomes the last active one; the changed delegates fire if it is another one.
		public static void SetLastActiveController(ControllerType type)
		{
			ReInput.controllers.SetLastActive(ReInput.controllers.GetControllers(type)[0]);
		}

		// Back to keyboard and mouse only, nothing pressed, no delegates (the mouse is the last active controller).
		public static void ResetRewired()
		{
			ReInput.players.player.buttons.Clear();
			ReInput.players.player.axes.Clear();
			ReInput.controllers.Clear();
		}
	}
}
