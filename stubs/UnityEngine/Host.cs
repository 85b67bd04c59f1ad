// Host surface of the stand-ins (not Unity's, nor the libraries'): reset, data folder, scenes, prefabs, frame steps, input, screen, platform, animators, controllers, Steam DLC and overlays, store review requests.
using System;
using System.Collections.Generic;
using System.IO;
using Rewired;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityHost
{
	public static class Host
	{
		public static bool verboseLog;                                   // Debug.Log/LogWarning reach the console (kept by Reset)
		public static readonly List<string> errors = new List<string>();     // Debug.LogError/LogException messages
		public static readonly List<string> openedUrls = new List<string>(); // Application.OpenURL
		public static int storeReviewRequests;                           // UnityEngine.iOS.Device.RequestStoreReview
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
			storeReviewRequests = 0;
			quitRequested = false;
			folder = null;
			if (dataFolder != null) SetDataFolder(dataFolder);
			else PlayerPrefs.Load();
			ResetGraphics();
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

		// ---- animators, and the random, cursor and gizmo state ----
		// Gives the animator a controller whose states are these clips (name, length in seconds).
		public static void SetAnimatorClips(Animator animator, params (string name, float length)[] clips)
		{
			RuntimeAnimatorController controller = new RuntimeAnimatorController();
			controller.name = animator.name;
			List<AnimationClip> list = new List<AnimationClip>();
			foreach ((string name, float length) c in clips)
			{
				AnimationClip clip = new AnimationClip();
				clip.name = c.name;
				clip.length = c.length;
				list.Add(clip);
			}
			controller.animationClips = list.ToArray();
			animator.runtimeAnimatorController = controller;
		}

		// The state the animator plays (null if none) and its normalized time (1 = one clip length played).
		public static (string state, float normalizedTime) GetAnimatorState(Animator animator)
		{
			AnimationClip c = animator.currentState;
			if (c == null) return (null, 0f);
			return (c.name, c.length > 0f ? animator.stateTime / c.length : 0f);
		}

		// A float parameter last set through Animator.SetFloat (0 if never set).
		public static float GetAnimatorFloat(Animator animator, string name)
		{
			float v;
			return animator.floats.TryGetValue(name, out v) ? v : 0f;
		}


		// Clears the statics of this part; Host.Reset calls it.
		internal static void ResetGraphics()
		{
			UnityEngine.Random.InitState(System.Environment.TickCount);
			Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
			Cursor.visible = true;
			Gizmos.color = Color.white;
		}

		// ---- UI: whether the pointer is over UI ----
		internal static bool pointerOverUI;

		// EventSystem.IsPointerOverGameObject answers this until set again.
		public static void SetPointerOverUI(bool over) { pointerOverUI = over; }

		// Clears the UI statics; Host.Reset calls it.
		internal static void ResetUI()
		{
			pointerOverUI = false;
			UnityEngine.EventSystems.EventSystem.ResetAll();
		}

		// ---- Rewired stand-in: the host presses actions and plugs controllers ----
		// Pressed or released from the next frame on (GetButtonDown/Up true in that frame only).
		public static void SetButton(string action, bool down)
		{
			ReInput.players.player.SetButton(action, down);
		}

		// Read by GetAxis and GetAxisRaw until set again.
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


		// The first controller of that type becomes the last active one; the changed delegates fire if it is another one.
		public static void SetLastActiveController(ControllerType type)
		{
			ReInput.controllers.SetLastActive(ReInput.controllers.GetControllers(type)[0]);
		}

		// Back to keyboard and mouse only, nothing pressed, no delegates, no last active controller yet.
		public static void ResetRewired()
		{
			ReInput.players.player.buttons.Clear();
			ReInput.players.player.axes.Clear();
			ReInput.controllers.Clear();
		}

		// ---- Steamworks stand-in: DLC ownership (only a test's own call installs one) and a clean client between runs ----
		public static readonly List<string> steamOverlays = new List<string>(); // SteamFriends.ActivateGameOverlay's dialogs

		public static void SetDlcInstalled(uint appId, bool installed)
		{
			if (installed) SteamApps.installedDlc.Add(appId);
			else SteamApps.installedDlc.Remove(appId);
		}

		// Not started, no callbacks, no achievements, no DLC.
		public static void ResetSteam()
		{
			SteamAPI.running = false;
			SteamAPI.callbacks.Clear();
			SteamAPI.pending.Clear();
			SteamClient.warningHook = null;
			SteamApps.installedDlc.Clear();
			SteamUserStats.achieved.Clear();
			SteamUserStats.unstored.Clear();
			steamOverlays.Clear();
		}

		// ---- I2 Localization replacement: forget the chosen language between runs ----
		// No language chosen, data file re-read, no listeners and, as in a new process, no storage handed over.
		public static void ResetLocalization()
		{
			I2.Loc.LocalizationManager.Reset();
			I2.Loc.PersistentStorage.mStorage = null;
		}
	}
}
