// Host surface of the Unity stand-in (not Unity's): reset, data folder, scenes, prefabs, frame steps, input, screen and platform.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityHost
{
	public static partial class Host
	{
		public static bool verboseLog;                                   // Debug.Log/LogWarning reach the console (kept by Reset)
		public static readonly List<string> errors = new List<string>();     // Debug.LogError/LogException messages
		public static readonly List<string> openedUrls = new List<string>(); // Application.OpenURL
		public static bool quitRequested;                                // Application.Quit was called
		static string folder;

		// PlayerPrefs.json and Application.persistentDataPath (a new temporary folder until the host chooses one)
		public static string dataFolder
		{
			get
			{
				if (folder == null) SetDataFolder(Path.Combine(Path.GetTempPath(), "unityhost-" + Guid.NewGuid().ToString("N")));
				return folder;
			}
		}

		// Read by Application, SystemInfo and Input; Reset restores these defaults.
		public static string version = "1.0.0";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static ApplicationInstallMode installMode = ApplicationInstallMode.Store;
		public static string deviceModel = "Desktop PC";
		public static bool touchSupported;

		public static int frame { get { return Time.frameCount; } }

		// Live objects get OnDisable/OnDestroy, then every scene, object, registration, routine, time, input and
		// setting is cleared. The data folder defaults to a new temporary folder.
		public static void Reset(string dataFolder = null)
		{
			Engine.Reset();
			Input.Clear();
			Screen.Reset();
			Application.m_Platform = RuntimePlatform.LinuxPlayer;
			Application.m_Mobile = false;
			Application.targetFrameRate = -1;
			version = "1.0.0";
			systemLanguage = SystemLanguage.English;
			installMode = ApplicationInstallMode.Store;
			deviceModel = "Desktop PC";
			touchSupported = false;
			errors.Clear();
			openedUrls.Clear();
			quitRequested = false;
			folder = null;
			if (dataFolder != null) SetDataFolder(dataFolder);
			else PlayerPrefs.Load();
			ResetU2();
			ResetUI();
			ResetRewired();
			ResetSteam();
			ResetLocalization();
		}

		// PlayerPrefs are read again from the folder's PlayerPrefs.json.
		public static void SetDataFolder(string folder)
		{
			Directory.CreateDirectory(folder);
			Host.folder = Path.GetFullPath(folder);
			PlayerPrefs.Load();
		}

		// build() creates the scene's objects and wires their fields; Awake/OnEnable wait until it returns.
		public static void RegisterScene(string name, Action build) { Engine.registered[name] = build; }

		// Single load at once (as a start does), not at the end of a frame.
		public static void LoadScene(string name) { Engine.LoadNow(name, LoadSceneMode.Single); }

		// Frame: Start, Update, Invoke/coroutines, LateUpdate, WaitForEndOfFrame, Destroy, scene loads.
		public static void Step(int frames = 1, float deltaTime = 1f / 60f)
		{
			for (int i = 0; i < frames; i++) Engine.Frame(deltaTime);
		}

		public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
		{
			Step((int)Math.Ceiling(seconds / deltaTime - 1e-4), deltaTime);
		}

		// Takes the tree out of every scene (and off its parent): it gets no messages and survives loads; its Instantiate copies are live.
		// Make prefabs inside a scene builder (or from an inactive object) so that they never get Awake.
		public static void MakePrefab(GameObject go)
		{
			go.transform.SetParent(null, false);
			go.SetSceneRecursive(null);
			Engine.Sync(go);
		}

		// OnApplicationPause(paused) to every awake Behaviour of the active objects.
		public static void ApplicationPause(bool paused) { Engine.Broadcast("OnApplicationPause", paused); }

		// Input, seen from the next frame on (GetKeyDown/GetMouseButtonDown in that frame only).
		public static void SetKey(KeyCode key, bool down) { Input.Set(Input.keys, key, down); }
		public static void SetMouseButton(int button, bool down) { Input.Set(Input.mouseButtons, button, down); }
		public static void SetMousePosition(Vector3 p) { Input.mousePos = p; }
		public static void SetMouseScroll(Vector2 delta) { Input.scroll = delta; }   // for the next frame only
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		// Replaces the touches; after each frame Began/Moved become Stationary and Ended/Canceled ones are removed.
		public static void SetTouches(params Touch[] touches)
		{
			Input.touchList.Clear();
			Input.touchList.AddRange(touches);
		}

		// Also resets the safe area to the whole screen and the orientation to match the size.
		public static void SetScreen(int width, int height, float dpi = 96) { Screen.Set(width, height, dpi); }
		public static void SetSafeArea(Rect r) { Screen.safe = r; }

		// touchSupported follows isMobile (set Host.touchSupported after this for a touch desktop).
		public static void SetPlatform(RuntimePlatform p, bool isMobile = false)
		{
			Application.m_Platform = p;
			Application.m_Mobile = isMobile;
			touchSupported = isMobile;
		}
	}
}
