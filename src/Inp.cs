using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One reading of mouse and touch per frame, shared by everything that handles pointer input.
/// The first touch wins over the mouse. Reached as Inp.ut; when no scene holds one, the first use
/// creates it on its own object that survives scene loads.
/// </summary>
public class Inp : MonoBehaviour
{
	static Inp _ut;

	public static Inp ut
	{
		get
		{
			// Awake of the new component sets _ut
			if(_ut == null)
				new GameObject("Inp").AddComponent<Inp>();

			// read on first use in a frame, so the order of Update calls doesn't matter
			_ut.Read();
			return _ut;
		}
	}

	// a release sooner than this after the press is a quick tap
	public const float quickTapTime = 0.4f;

	public bool any { get; private set; }
	public bool firstDown { get; private set; }
	public bool firstUp { get; private set; }
	public bool firstQuickTap { get; private set; }
	public bool firstIsPastQuickTap { get; private set; }
	public bool isOverUI { get; private set; }
	public Vector2 firstPosition { get; private set; }
	public Vector2 firstDeltaPosition { get; private set; }
	public int touchCount { get; private set; }

	private int readFrame = -1;
	private float firstDownTime;
	private Vector2 lastMousePosition;

	void Awake()
	{
		if(_ut != null && _ut != this)
		{
			Destroy(gameObject);
			return;
		}
		_ut = this;
		DontDestroyOnLoad(gameObject);

		lastMousePosition = Input.mousePosition;
	}

	void Update()
	{
		// also read in frames nobody asks, so press times stay right
		Read();
	}

	void Read()
	{
		if(readFrame == Time.frameCount)
			return;
		readFrame = Time.frameCount;

		touchCount = Input.touchCount;
		Vector2 mousePosition = Input.mousePosition;

		if(touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			any = true;
			firstDown = touch.phase == TouchPhase.Began;
			firstUp = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			firstPosition = touch.position;
			firstDeltaPosition = touch.deltaPosition;
			isOverUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId);
		}
		else
		{
			// the frame of the release still counts, so readers see firstUp
			any = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
			firstDown = Input.GetMouseButtonDown(0);
			firstUp = Input.GetMouseButtonUp(0);
			firstPosition = mousePosition;
			// like a touch, a press starts without movement
			firstDeltaPosition = firstDown ? Vector2.zero : mousePosition - lastMousePosition;
			isOverUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
		}
		lastMousePosition = mousePosition;

		if(firstDown)
			firstDownTime = Time.time;

		float heldTime = Time.time - firstDownTime;
		firstQuickTap = firstUp && heldTime < quickTapTime;
		firstIsPastQuickTap = any && heldTime >= quickTapTime;
	}

	public Touch GetTouch(int index)
	{
		return Input.GetTouch(index);
	}

	public Vector2 DeltaPosition(int fingerId)
	{
		for(int i = 0; i < Input.touchCount; i++)
		{
			if(Input.GetTouch(i).fingerId == fingerId)
				return Input.GetTouch(i).deltaPosition;
		}
		return Vector2.zero;
	}

	// screen position to the world plane at depth z, through the main (orthographic) camera
	public Vector3 To2DWorld(Vector2 screenPosition, float z = 0f)
	{
		Vector3 worldPosition = Camera.main.ScreenToWorldPoint(screenPosition);
		worldPosition.z = z;
		return worldPosition;
	}
}
