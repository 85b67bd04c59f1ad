/*
 * Holds platform and input state in static fields and keeps currentInputType current, invoking
 * onInputTypeChange after each switch so listeners can react. The first Awake in the process runs
 * Init, which sets storage, frame rate, orientation and the saved vibration and controller
 * preferences, then subscribes to Rewired's last-active-controller callback and calls it once to
 * seed the input type. Update handles touch versus mouse on touch-capable desktops, and
 * OnControllerChanged handles joysticks per platform. In event mode, pausing clears save data and
 * resuming reloads the first level.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class ApplicationManager : MonoBehaviour {

	/// <summary>
	/// Static, so ApplicationManager instances in later scenes skip Init.
	/// </summary>
	private static bool wasInitialized = false;
	public static bool isLandscape = true;
	public static InputType currentInputType = InputType.MouseAndKeyboard;
	public static UnityEvent onInputTypeChange = new UnityEvent();
	public static bool allowControllerInput = true;
	public static bool mayHaveController = false;

	public static bool isDesktop
	{
		get
		{
			return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.isEditor;
		}
	}

	public static bool isTablet
	{
		get
		{
			// A mobile device counts as a tablet when its model names an iPad or its screen
			// diagonal exceeds 6.5 inches.
			return Application.isMobilePlatform == true && (SystemInfo.deviceModel.Contains("iPad") == true || diagonalScreenSizeInInches > 6.5f);
		}
	}

	public static float diagonalScreenSizeInInches
	{
		get
		{
			// Pixels divided by dots per inch give inches per side, combined by Pythagoras: 1920
			// by 1080 at 160 dpi gives 12 and 6.75, so sqrt(144 + 45.5625) is about 13.77. If
			// Screen.dpi reports 0, the divisions give infinity, which reads as a tablet on
			// mobile.
			return Mathf.Sqrt(Mathf.Pow((Screen.width / Screen.dpi),2) + Mathf.Pow((Screen.height / Screen.dpi),2));
		}
	}

	void Awake ()
	{
		if (wasInitialized == false)
		{
			Init();
		}
	}

	void Update() {
		if (isDesktop == true && Input.touchSupported == true)
		{
			if (currentInputType == InputType.MouseAndKeyboard)
			{
				if (Inp.ut.touchCount > 0)
				{
					currentInputType = InputType.Touch;
                    onInputTypeChange.Invoke();
				}
			}
			else if (currentInputType == InputType.Touch)
			{
				// Leaving Touch needs a left click while no touches are reported, so a click that
				// arrives during a touch does not flip the type back.
				if (Input.GetMouseButtonDown(0) && Inp.ut.touchCount == 0)
                {
					currentInputType = InputType.MouseAndKeyboard;
                    onInputTypeChange.Invoke();
				}
			}
		}
    }

	void Init () { 
		I2.Loc.PersistentStorage.mStorage = new I2.Loc.I2CustomPersistentStorage();
		if (Application.isMobilePlatform || Application.platform == RuntimePlatform.tvOS)
		{
			Application.targetFrameRate = 60;
		}

		if (Screen.width < Screen.height)
		{
			isLandscape = false;
		}

		if (Application.isMobilePlatform == true)
		{
			MobileVibrate.enabled = (PlayerPrefs2.GetInt("VibrationsEnabled", 1) == 1);
		}

		if (isDesktop == true)
		{
			// Controller input counts as allowed when the preference was never written.
			allowControllerInput = (PlayerPrefs2.GetInt("AllowControllerInput", 1) == 1);
			if (allowControllerInput == false)
			{
				// Beyond the flag already read, this disables every joystick Rewired already knows
				// and rewrites the same preference.
				SetAllowControllerInput(false); // Call to disable the controller
			}
		}

		if (Application.isMobilePlatform == false)
		{
			// Listen for controller changes
			ReInput.controllers.AddLastActiveControllerChangedDelegate(OnControllerChanged);

			// Call on init to determine the initial input type, since this is never called at first.
			OnControllerChanged(ReInput.controllers.GetLastActiveController());
		}

		wasInitialized = true;
	}

    public static void SetAllowControllerInput(bool allow)
    {
        allowControllerInput = allow;
        PlayerPrefs2.SetInt("AllowControllerInput", allowControllerInput ? 1 : 0);

        // Only joysticks present now are changed; one that becomes active later gets the flag
        // applied in OnControllerChanged.
        Controller[] controllers = ReInput.controllers.GetControllers(ControllerType.Joystick);
        if (controllers != null)
        {
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].enabled = allowControllerInput;
            }
        }
    }

    static void OnControllerChanged(Controller controller)
    {
		if (isDesktop == true)
		{
			if (controller != null && controller.type == ControllerType.Joystick)
			{
				if (allowControllerInput)
				{
					controller.enabled = true;
				}
				else
				{
					controller.enabled = false;
				}
			}

			// A disabled joystick, or none used yet, falls through to MouseAndKeyboard, so blocking
			// controllers keeps the mouse cursor.
			if (controller != null && controller.enabled == true && controller.type == ControllerType.Joystick)
			{
				// Each branch invokes the event only on an actual change, so repeated reports from
				// the same device don't rerun listeners.
				if (currentInputType != InputType.Controller)
				{
					currentInputType = InputType.Controller;
					onInputTypeChange.Invoke();
				}
			} else {
				if (currentInputType != InputType.MouseAndKeyboard)
				{
					currentInputType = InputType.MouseAndKeyboard;
					onInputTypeChange.Invoke();
				}
			}
		}
		else if (Application.isMobilePlatform == true)
		{
			Debug.Log("This should in theory never be called.");
			if (currentInputType != InputType.Touch)
			{
				currentInputType = InputType.Touch;
				onInputTypeChange.Invoke();
			}
		}
		else if (Application.platform == RuntimePlatform.Switch)
		{
			// On Switch, a null or non-joystick controller means touch input.
			if (controller != null && controller.type == ControllerType.Joystick)
			{
				if (currentInputType != InputType.Controller)
				{
					currentInputType = InputType.Controller;
					onInputTypeChange.Invoke();
				}
			}
			else
			{
				if (currentInputType != InputType.Touch)
				{
					currentInputType = InputType.Touch;
					onInputTypeChange.Invoke();
				}
			}
		}
		else if (Application.platform == RuntimePlatform.tvOS)
		{
			if (currentInputType != InputType.Controller)
			{
				currentInputType = InputType.Controller;
				onInputTypeChange.Invoke();
			}
		}
		else
		{
			Debug.LogError("Don't know what input type to switch to!");
		}
    }

	void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus)
        {
            // In event mode, pausing wipes all save data and whitens the screen; resuming then
            // reloads the first entry of LevelManager.levelSequence.
            if (Sett.ings && Sett.ings.eventMode)
            {
                SaveGame.ClearAllData();
                ScreenFade.MakeWhite();
            }
        }
        else
        {
            if (Sett.ings && Sett.ings.eventMode)
            {
                SceneManager.LoadScene(LevelManager.levelSequence[0], LoadSceneMode.Single);
            }
        }
    }

    void OnApplicationQuit()
    {
		if (Application.isMobilePlatform == false)
		{
			ReInput.controllers.RemoveLastActiveControllerChangedDelegate(OnControllerChanged);
		}
		// Quitting reuses the pause path, so event mode also clears saves on exit.
		OnApplicationPause(true);
    }

}
