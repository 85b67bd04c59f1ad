/*
 * Persistent singleton, removed on mobile, that picks a cursor texture from the cursors array by
 * tap state and shows either the system cursor or ControllerCursor depending on
 * ApplicationManager.currentInputType, refreshing on each onInputTypeChange. SetCursor records the
 * applied state's name and skips repeats, so each entry needs a distinct name.
 */
using UnityEngine;
using Rewired;

public class CustomCursor : MonoBehaviour
{
	public static CustomCursor instance;

	/// <summary>
	/// Index 0 serves as the idle cursor, 1 as pressed, 2 as held past a quick tap and 4 on Switch,
	/// so the array needs at least three entries, five on Switch.
	/// </summary>
	public CursorState[] cursors;
	/// <summary>
	/// Starts empty so the first SetCursor call in Start is not skipped as a repeat.
	/// </summary>
	private string currentState = string.Empty;
	private Player input;

	[System.Serializable]
	public class CursorState
	{
		public string name = "Default";
		public Texture2D cursor;
		public Texture2D cursorHD;
		public Vector2 hotspot;
	}

	private void Awake()
	{
		// On mobile only this component is removed, before any listener is added; a duplicate
		// instance below removes its whole GameObject.
		if (Application.isMobilePlatform == true)
		{
			Destroy(this);
			return;
		}

		// Singleton
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this;
		DontDestroyOnLoad(gameObject);

		input = ReInput.players.GetPlayer(0);

		ApplicationManager.onInputTypeChange.AddListener(OnInputTypeChange);
	}

	private void Start()
	{
		SetCursor(cursors[0]);
		OnInputTypeChange();
	}

	private void Update()
	{
		bool any = false;
		bool firstDown = false;
		bool firstUp = false;
		bool firstIsPastQuickTap = false;
		// Touch reads Inp.ut; mouse and controller read Rewired player 0's Tap action.
		if (ApplicationManager.currentInputType == InputType.Touch)
		{
			any = Inp.ut.any;
			firstDown = Inp.ut.firstDown;
			firstUp = Inp.ut.firstUp;
			firstIsPastQuickTap = Inp.ut.firstIsPastQuickTap;
		}
		else
		{
			any = input.GetButton("Tap");
			firstDown = input.GetButtonDown("Tap");
			firstUp = input.GetButtonUp("Tap");
			firstIsPastQuickTap = input.GetButtonTimedPress("Tap", Inp.quickTapTime);
		}

		// The checks run in this order, so a release in the same frame as a press or hold ends on
		// the idle cursor.
		if (firstDown == true)
		{
			SetCursor(cursors[1]);
		}

		if (any == true && firstIsPastQuickTap == true)
		{
            SetCursor(cursors[2]);
		}

		if (firstUp == true)
		{
			SetCursor(cursors[0]);
		}

		if (Application.platform == RuntimePlatform.Switch)
		{
			// Switch sets the texture directly every frame, bypassing the name check and
			// currentState.
			Cursor.SetCursor(cursors[4].cursor, cursors[4].hotspot, CursorMode.Auto);
		}
	}

    void OnInputTypeChange()
    {
        if (ApplicationManager.currentInputType == InputType.Controller)
        {
            ControllerCursor.SetCursorVisible(true);
            Cursor.visible = false;
        }
        else if (ApplicationManager.currentInputType == InputType.MouseAndKeyboard)
        {
            ControllerCursor.SetCursorVisible(false);
            Cursor.visible = true;
        }
        else if (ApplicationManager.currentInputType == InputType.Touch)
        {
            ControllerCursor.SetCursorVisible(false);
            Cursor.visible = false;
        }
    }

    public static void SetCursorVisible(bool visible)
    {
        if (!instance)
            return;
	
		// Visibility is first reset from the input type, then overridden for controller or mouse;
		// touch stays hidden.
		instance.OnInputTypeChange();
        if (ApplicationManager.currentInputType == InputType.Controller)
        {
            ControllerCursor.SetCursorVisible(visible);
        }
        else if (ApplicationManager.currentInputType == InputType.MouseAndKeyboard)
        {
            Cursor.visible = visible;
        }
    }

	public static void SetCursor(string state)
	{
		CursorState actualState = GetState(state);

		SetCursor(actualState);
	}

	public static void SetCursor(CursorState state)
	{
		if (!instance)
			return;

		if (state.name == instance.currentState)
			return;

		instance.currentState = state.name;

        ControllerCursor.SetCursor(state);
        Cursor.SetCursor(state.cursor, state.hotspot, CursorMode.Auto);
    }

	private static CursorState GetState(string state)
	{
		// A linear search returns the first entry with a matching name and falls back to entry 0
		// with a warning.
		for (int i = 0; i < instance.cursors.Length; i++)
		{
			if (instance.cursors[i].name == state)
			{
				return instance.cursors[i];
			}
		}

		Debug.LogWarning("Couldn't find cursor state: " + state);
		return instance.cursors[0];
	}

	public static CursorState GetDefaultState()
	{
		return instance.cursors[0];
	}

    private void OnDestroy()
    {
        ApplicationManager.onInputTypeChange.RemoveListener(OnInputTypeChange);    
    }
}
