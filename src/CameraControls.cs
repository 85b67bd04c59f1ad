using UnityEngine;
using Rewired;

/// <summary>
/// Pans and zooms the level camera with a pointer drag, the mouse wheel or a controller,
/// inside the level's bounds. With a controller the cursor stays in the middle of the screen
/// while the camera can move and leaves the middle only where the bounds stop the camera.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraControls : MonoBehaviour
{
	public static CameraControls instance;

	// Kept current every frame for the objects that only work near the camera.
	public static Vector3 cameraPosition;
	public static float visibleCircleSqrd;

	[Header("Level bounds (world units)")]
	public Vector2 boundsMin = new Vector2(-20f, -11.25f);
	public Vector2 boundsMax = new Vector2(20f, 11.25f);
	public float minOrthographicSize = 2f;

	[Header("Speeds")]
	// Screen heights per second with the stick fully tilted.
	public float controllerMoveSpeed = 1f;
	// Doublings of the view per second with the zoom axis fully tilted.
	public float controllerZoomSpeed = 1.5f;

	// Added to the half diagonal of the view, so objects just outside it keep working.
	public float visibleCircleMargin = 1f;

	private Camera cam;
	private Player input;
	private bool controllable = true;
	private bool isDragging;
	private bool waitForInteraction;
	private float scrollSensitivity;
	private bool invertMoveDirection;
	// Where the controller cursor points, in world units from the camera's centre.
	private Vector2 cursorOffset;
	private Vector2 cursorTarget;

	// Share of the view the clue panel covers on each side; UpdateCameraBounds sets them.
	private float coveredLeft, coveredRight, coveredBottom, coveredTop;

	void Awake()
	{
		instance = this;
		cam = GetComponent<Camera>();

		// Same defaults as the SettingsPanel shows.
		scrollSensitivity = PlayerPrefs2.GetFloat("ScrollSensitivity", 0.2f);
		invertMoveDirection = PlayerPrefs2.GetInt("InvertMoveDirection", 0) == 1;

		UpdateVisibleArea();
	}

	void Start()
	{
		input = ReInput.players.GetPlayer(0);

		// A saved size of 0 means no view was saved for this level (or it was reset), so the
		// camera keeps the framing of the scene.
		string level = LevelManager.CurrentLevel();
		if(SaveGame.HasLevelSessionData(level))
		{
			if(SaveGame.GetLastCameraOrthographicSize(level) != 0f)
			{
				transform.position = SaveGame.GetLastCameraPosition(level);
				cam.orthographicSize = SaveGame.GetLastCameraOrthographicSize(level);
			}
		}

		UpdateCameraBounds();

		// LevelManager only saves the view over a size that isn't 0, so the starting view is
		// stored here for the level to remember where the player leaves it.
		if(SaveGame.HasLevelSessionData(level) && SaveGame.GetLastCameraOrthographicSize(level) == 0f)
			SaveGame.SetCameraData(level, transform.position, cam.orthographicSize);
	}

	void Update()
	{
		bool controller = ApplicationManager.currentInputType == InputType.Controller;

		// A trigger being dragged owns the input until the press ends.
		if(waitForInteraction)
		{
			bool held = controller ? input.GetButton("Tap") : Inp.ut.any;
			if(!held)
				waitForInteraction = false;
		}

		// The world point the controller cursor shows.
		cursorTarget = (Vector2)transform.position + cursorOffset;

		if(controllable && !waitForInteraction)
		{
			if(controller)
				UpdateController();
			else
				UpdatePointer();
		}

		UpdateCameraBounds();

		if(controller)
		{
			// The camera centres on the cursor's point as far as the bounds allow and the cursor
			// takes the rest, staying on the part of the view the clue panel leaves free.
			cursorOffset = cursorTarget - (Vector2)transform.position;
			float halfHeight = cam.orthographicSize;
			float halfWidth = halfHeight * cam.aspect;
			cursorOffset.x = Mathf.Clamp(cursorOffset.x, -halfWidth + 2f * halfWidth * coveredLeft, halfWidth - 2f * halfWidth * coveredRight);
			cursorOffset.y = Mathf.Clamp(cursorOffset.y, -halfHeight + 2f * halfHeight * coveredBottom, halfHeight - 2f * halfHeight * coveredTop);
		}
		else
		{
			cursorOffset = Vector2.zero;
		}
		ControllerCursor.position = cam.WorldToScreenPoint(transform.position + (Vector3)cursorOffset);
	}

	void UpdatePointer()
	{
		float worldPerPixel = 2f * cam.orthographicSize / Screen.height;

		// A drag moves the camera only when it started on the level, not on the interface.
		if(Inp.ut.firstDown)
			isDragging = !Inp.ut.isOverUI;
		if(!Inp.ut.any)
			isDragging = false;

		// The level follows the pointer.
		if(isDragging)
			transform.position -= (Vector3)(Inp.ut.firstDeltaPosition * worldPerPixel);

		// Each notch up zooms in by the scroll sensitivity (0.2 makes the view 20% smaller).
		float scroll = Input.mouseScrollDelta.y;
		if(scroll != 0f && !Inp.ut.isOverUI)
			cam.orthographicSize *= Mathf.Pow(1f - scrollSensitivity, scroll);
	}

	void UpdateController()
	{
		Vector2 stick = new Vector2(input.GetAxis("Move Horizontal"), input.GetAxis("Move Vertical"));
		if(invertMoveDirection)
			stick = -stick;

		cam.orthographicSize *= Mathf.Pow(2f, -input.GetAxis("Zoom") * controllerZoomSpeed * Time.deltaTime);

		// The stick moves the point the cursor shows and the camera goes there.
		cursorTarget += stick * controllerMoveSpeed * 2f * cam.orthographicSize * Time.deltaTime;
		transform.position = new Vector3(cursorTarget.x, cursorTarget.y, transform.position.z);
	}

	/// <summary>
	/// Keeps the view inside the level's bounds, with room for the clue panel: on the panel's side
	/// the level's edge may go as far as the panel's inner edge.
	/// </summary>
	public void UpdateCameraBounds()
	{
		coveredLeft = coveredRight = coveredBottom = coveredTop = 0f;

		// The panel is shown exactly when TargetsPanel allows its info to be opened.
		if(TargetsPanel.instance != null && TargetsPanel.instance.allowTargetInfoToBeOpened)
		{
			Vector2 canvasSize = CanvasHelper.CanvasSize();
			switch(TargetsPanel.instance.currentTargetsPanelPosition)
			{
				case TargetsPanel.PanelPosition.Bottom: coveredBottom = TargetsPanel.instance.panelSize / canvasSize.y; break;
				case TargetsPanel.PanelPosition.Top: coveredTop = TargetsPanel.instance.panelSize / canvasSize.y; break;
				case TargetsPanel.PanelPosition.Left: coveredLeft = TargetsPanel.instance.panelSize / canvasSize.x; break;
				case TargetsPanel.PanelPosition.Right: coveredRight = TargetsPanel.instance.panelSize / canvasSize.x; break;
			}
		}

		if(!(Sett.ings && Sett.ings.allowAnyZoomAndPosition))
		{
			// The largest view shows the whole level in the part the panel leaves free.
			Vector2 levelSize = boundsMax - boundsMin;
			float maxSize = Mathf.Min(levelSize.y / (2f * (1f - coveredBottom - coveredTop)), levelSize.x / (2f * cam.aspect * (1f - coveredLeft - coveredRight)));
			cam.orthographicSize = Mathf.Clamp(cam.orthographicSize, Mathf.Min(minOrthographicSize, maxSize), maxSize);

			float halfHeight = cam.orthographicSize;
			float halfWidth = halfHeight * cam.aspect;
			Vector3 position = transform.position;
			position.x = Mathf.Clamp(position.x, boundsMin.x + halfWidth - 2f * halfWidth * coveredLeft, boundsMax.x - halfWidth + 2f * halfWidth * coveredRight);
			position.y = Mathf.Clamp(position.y, boundsMin.y + halfHeight - 2f * halfHeight * coveredBottom, boundsMax.y - halfHeight + 2f * halfHeight * coveredTop);
			transform.position = position;
		}

		UpdateVisibleArea();
	}

	void UpdateVisibleArea()
	{
		cameraPosition = transform.position;
		float halfHeight = cam.orthographicSize;
		float halfWidth = halfHeight * cam.aspect;
		float radius = Mathf.Sqrt(halfWidth * halfWidth + halfHeight * halfHeight) + visibleCircleMargin;
		visibleCircleSqrd = radius * radius;
	}

	public void SetControllable(bool controllable)
	{
		this.controllable = controllable;
		if(!controllable)
			isDragging = false;
	}

	public void SetScrollSensitivity(float sensitivity)
	{
		scrollSensitivity = sensitivity;
	}

	public void SetInvertMoveDirection(bool invert)
	{
		invertMoveDirection = invert;
	}

	/// <summary>
	/// Called by a trigger that a press started on: the drag moves the trigger, not the camera,
	/// until the press ends.
	/// </summary>
	public void WaitForInteraction()
	{
		waitForInteraction = true;
		isDragging = false;
	}
}
