using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The cursor drawn on the interface when a controller is used, in place of the system cursor.
/// CameraControls moves it and InteractionManager taps at its position. Visibility and picture
/// are kept statically, so calls made before the cursor's scene is loaded still apply.
/// </summary>
public class ControllerCursor : MonoBehaviour
{
	static ControllerCursor instance;

	// Screen position of the cursor's hotspot.
	public static Vector2 position;

	static bool visible;
	static Texture2D cursorTexture;

	// On a screen space overlay canvas, its pivot at the picture's hotspot.
	public RawImage image;

	void Awake()
	{
		instance = this;

		// In the middle of the screen until a CameraControls moves it.
		position = new Vector2(Screen.width, Screen.height) * 0.5f;
		Apply();
	}

	void Update()
	{
		// An overlay canvas measures in screen pixels.
		image.transform.position = position;
	}

	public static void SetCursorVisible(bool visible)
	{
		ControllerCursor.visible = visible;
		if(instance)
			instance.Apply();
	}

	public static void SetCursor(CustomCursor.CursorState state)
	{
		cursorTexture = state.cursor;
		if(instance)
			instance.Apply();
	}

	void Apply()
	{
		image.enabled = visible;
		image.texture = cursorTexture;
	}
}
