using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Measures of the interface canvases (reference resolution, canvas and safe area size in canvas
/// units) and the events raised when the screen turns or resizes. A CanvasHelper in each interface
/// scene watches the screen every frame; the scenes' CanvasScalers (Scale With Screen Size) get
/// the chosen reference resolution, matched on the screen's short side.
/// </summary>
public class CanvasHelper : MonoBehaviour
{
	public static UnityEvent onOrientationChange = new UnityEvent();
	public static UnityEvent onResolutionChange = new UnityEvent();

	// Landscape reference resolutions of the normal and the larger interface (a smaller reference
	// draws the interface bigger). Portrait swaps width and height.
	static readonly Vector2[] referenceResolutions = { new Vector2(1920f, 1080f), new Vector2(1440f, 810f) };

	// The screen size seen last. Static, so a change is raised once however many CanvasHelpers
	// are loaded.
	static int lastWidth;
	static int lastHeight;

	void Start()
	{
		ApplyReferenceResolution();
	}

	void Update()
	{
		if(Screen.width == lastWidth && Screen.height == lastHeight)
			return;

		lastWidth = Screen.width;
		lastHeight = Screen.height;

		bool landscape = Screen.width >= Screen.height;
		bool turned = landscape != ApplicationManager.isLandscape;
		ApplicationManager.isLandscape = landscape;

		ApplyReferenceResolution();

		if(turned)
			onOrientationChange.Invoke();
		else
			onResolutionChange.Invoke();
	}

	public static Vector2 GetReferenceResolution()
	{
		Vector2 reference = referenceResolutions[PlayerPrefs2.GetInt("InterfaceScale", 0)];
		return ApplicationManager.isLandscape ? reference : new Vector2(reference.y, reference.x);
	}

	/// <summary>
	/// Switches between the normal and the larger interface and remembers the choice.
	/// </summary>
	public static void ToggleBetweenReferenceResolutions()
	{
		PlayerPrefs2.SetInt("InterfaceScale", 1 - PlayerPrefs2.GetInt("InterfaceScale", 0));
		ApplyReferenceResolution();
		onResolutionChange.Invoke();
	}

	static void ApplyReferenceResolution()
	{
		foreach(CanvasScaler scaler in FindObjectsOfType<CanvasScaler>())
		{
			scaler.referenceResolution = GetReferenceResolution();
			// Matched on the short side: the height in landscape, the width in portrait.
			scaler.matchWidthOrHeight = ApplicationManager.isLandscape ? 1f : 0f;
		}

		// Laid out now, so listeners of the events read the new sizes.
		Canvas.ForceUpdateCanvases();
	}

	// Screen pixels per canvas unit: the screen's short side shows the reference's short side.
	static float ScaleFactor()
	{
		Vector2 reference = GetReferenceResolution();
		return ApplicationManager.isLandscape ? Screen.height / reference.y : Screen.width / reference.x;
	}

	public static Vector2 CanvasSize()
	{
		return new Vector2(Screen.width, Screen.height) / ScaleFactor();
	}

	public static Vector2 SafeAreaSize()
	{
		Rect safeArea = Screen.safeArea;
		return new Vector2(safeArea.width, safeArea.height) / ScaleFactor();
	}

	/// <summary>
	/// Room between the screen's edge on that side (up, down, left or right) and the safe area,
	/// in canvas units.
	/// </summary>
	public static float GetSafeAreaGap(Vector2 side)
	{
		Rect safeArea = Screen.safeArea;
		float gap;
		if(side.y > 0f)
			gap = Screen.height - (safeArea.y + safeArea.height);
		else if(side.y < 0f)
			gap = safeArea.y;
		else if(side.x < 0f)
			gap = safeArea.x;
		else
			gap = Screen.width - (safeArea.x + safeArea.width);
		return gap / ScaleFactor();
	}

	public static void SetAllCanvasCamera(Camera camera)
	{
		foreach(Canvas canvas in FindObjectsOfType<Canvas>())
			canvas.worldCamera = camera;
	}
}
