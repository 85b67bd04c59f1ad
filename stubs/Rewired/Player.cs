// Stand-in for Rewired's Player (the controller input library is not here): action buttons and axes come from values the host sets, following the frame step, and from the mouse as the game's input map has it (left button "Tap", wheel "Zoom").
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public class Player
	{
		internal class Button
		{
			public bool held;
			public int changedFrame = -1;   // first frame that sees the new state
			public float pressedTime;
		}

		internal readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
		internal readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		// A value the host sets between frames is seen from the next frame on.
		internal void SetButton(string action, bool down)
		{
			Button b;
			if (!buttons.TryGetValue(action, out b))
			{
				b = new Button();
				buttons[action] = b;
			}
			if (b.held == down) return;
			b.held = down;
			b.changedFrame = Time.frameCount + 1;
			if (down) b.pressedTime = Time.time;
		}

		Button Get(string action)
		{
			Button b;
			buttons.TryGetValue(action, out b);
			// "Tap" follows the mouse's left button while the host's own press is idle.
			Input.Button mouse;
			if (action == "Tap" && (b == null || !(b.held || b.changedFrame == Time.frameCount)) && Input.mouseButtons.TryGetValue(0, out mouse))
				b = new Button { held = mouse.held, changedFrame = mouse.changedFrame, pressedTime = mouse.time };
			return b;
		}

		public bool GetButton(string actionName)
		{
			Button b = Get(actionName);
			return b != null && b.held;
		}

		public bool GetButtonDown(string actionName)
		{
			Button b = Get(actionName);
			return b != null && b.held && b.changedFrame == Time.frameCount;
		}

		public bool GetButtonUp(string actionName)
		{
			Button b = Get(actionName);
			return b != null && !b.held && b.changedFrame == Time.frameCount;
		}

		public bool GetButtonTimedPress(string actionName, float time)
		{
			Button b = Get(actionName);
			return b != null && b.held && Time.time - b.pressedTime >= time;
		}

		public bool GetAnyButton()
		{
			foreach (Button b in buttons.Values)
				if (b.held) return true;
			return false;
		}

		public float GetAxis(string actionName)
		{
			float v;
			axes.TryGetValue(actionName, out v);
			// "Zoom" adds the mouse wheel's vertical delta.
			if (actionName == "Zoom") v += Input.mouseScrollDelta.y;
			return v;
		}

		public float GetAxisRaw(string actionName)
		{
			return GetAxis(actionName);
		}
	}
}
