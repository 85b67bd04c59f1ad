// Stand-in for Unity's Input (the engine is not here): keys, mouse and touches that the host sets before a frame step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadMinus, KeypadPlus,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		LeftShift, LeftControl, LeftAlt, LeftCommand
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// held, the frame in which it last changed (Down/Up are true in that frame only) and the time it was set
		internal struct Button { internal bool held; internal int changedFrame; internal float time; }

		internal static readonly Dictionary<KeyCode, Button> keys = new Dictionary<KeyCode, Button>();
		internal static readonly Dictionary<int, Button> mouseButtons = new Dictionary<int, Button>();
		internal static readonly List<Touch> touchList = new List<Touch>();
		internal static Vector3 mousePos;
		internal static Vector2 scroll;

		// A change set between frames shows in the next frame.
		internal static void Set<K>(Dictionary<K, Button> map, K key, bool down)
		{
			Button b;
			map.TryGetValue(key, out b);
			if (b.held == down) return;
			map[key] = new Button { held = down, changedFrame = Time.frameCount + 1, time = Time.time };
		}

		static bool Held<K>(Dictionary<K, Button> map, K key) { Button b; return map.TryGetValue(key, out b) && b.held; }
		static bool Changed<K>(Dictionary<K, Button> map, K key, bool down)
		{
			Button b;
			return map.TryGetValue(key, out b) && b.held == down && b.changedFrame == Time.frameCount;
		}

		public static bool GetKey(KeyCode key) { return Held(keys, key); }
		public static bool GetKeyDown(KeyCode key) { return Changed(keys, key, true); }
		public static bool GetKeyUp(KeyCode key) { return Changed(keys, key, false); }

		public static bool GetMouseButton(int button) { return Held(mouseButtons, button); }
		public static bool GetMouseButtonDown(int button) { return Changed(mouseButtons, button, true); }
		public static bool GetMouseButtonUp(int button) { return Changed(mouseButtons, button, false); }

		public static Vector3 mousePosition { get { return mousePos; } }
		public static Vector2 mouseScrollDelta { get { return scroll; } }

		public static int touchCount { get { return touchList.Count; } }
		public static Touch GetTouch(int index) { return touchList[index]; }


		// A key or a mouse button is held.
		public static bool anyKey
		{
			get
			{
				foreach (Button b in keys.Values) if (b.held) return true;
				foreach (Button b in mouseButtons.Values) if (b.held) return true;
				return false;
			}
		}

		public static bool touchSupported { get { return UnityHost.Host.touchSupported; } }

		// After a frame: the scroll is used up, began/moved touches stand still, ended ones are gone.
		internal static void EndFrame()
		{
			scroll = Vector2.zero;
			touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < touchList.Count; i++)
			{
				Touch t = touchList[i];
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touchList[i] = t;
			}
		}

		internal static void Clear()
		{
			keys.Clear();
			mouseButtons.Clear();
			touchList.Clear();
			mousePos = Vector3.zero;
			scroll = Vector2.zero;
		}
	}
}
