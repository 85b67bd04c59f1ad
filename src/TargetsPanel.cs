using UnityEngine;
using UnityEngine.UI;
using MiniatureTools;

/// <summary>
/// The clues panel of the in-game interface: one preview per target of the level in a snapping
/// scroller, placed on the screen side the player chose.
/// </summary>
public class TargetsPanel : MonoBehaviour
{
	public static TargetsPanel instance;

	// stored as an int in PlayerPrefs "TargetsPanelPosition", Bottom (0) being the default
	public enum PanelPosition
	{
		Bottom,
		Right,
		Left,
		Top
	}

	public AnimatableInterfacePanel animatablePanel;
	public ScrollViewSnappable scroller;
	// a RectTransform with a TargetPreview
	public GameObject targetPreviewPrefab;
	// width of the panel across its screen side
	public float panelSize = 200f;
	public float previewSpacing = 20f;

	[System.NonSerialized]
	public PanelPosition currentTargetsPanelPosition = PanelPosition.Bottom;
	[System.NonSerialized]
	public bool allowTargetInfoToBeOpened = true;

	// anchor and edge per PanelPosition
	static readonly Vector2[] sides = { new Vector2(0.5f, 0f), new Vector2(1f, 0.5f), new Vector2(0f, 0.5f), new Vector2(0.5f, 1f) };
	static readonly AnimatableInterfacePanel.Edge[] edges = { AnimatableInterfacePanel.Edge.Bottom, AnimatableInterfacePanel.Edge.Right, AnimatableInterfacePanel.Edge.Left, AnimatableInterfacePanel.Edge.Top };

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		// saved targets of this level are checked against the ones in it; custom sets aren't saved
		if(Findable.LevelHasTargets() && LevelManager.targetSet != Findable.Set.Custom)
			SaveGame.VerifyFindables(LevelManager.CurrentLevel());

		foreach(Findable findable in Findable.targets)
		{
			GameObject previewObject = Instantiate(targetPreviewPrefab);
			previewObject.transform.SetParent(scroller.content, false);

			TargetPreview preview = previewObject.GetComponent<TargetPreview>();
			preview.findable = findable;
			InterfaceTools.CreateInterfaceFindable(preview.findableLocator, findable, true);
			preview.SetFound(findable.wasFound);

			findable.interfacePreview = preview;
		}

		DetermineTargetPanelPosition();
		LevelProgressPanel.instance.ShowTheCorrectStuff();
		DetermineShowOrHide();

		CanvasHelper.onOrientationChange.AddListener(DetermineTargetPanelPosition);
	}

	// scroll to the preview of a target that was just found
	public void FindTarget(Findable findable)
	{
		scroller.AnimateTo(findable.interfacePreview.GetComponent<RectTransform>());
	}

	public void DetermineTargetPanelPosition()
	{
		PanelPosition position = (PanelPosition)PlayerPrefs2.GetInt("TargetsPanelPosition", 0);

		// phones: portrait is always at the bottom, landscape shows bottom as right
		if(Application.isMobilePlatform && !ApplicationManager.isTablet)
		{
			if(!ApplicationManager.isLandscape)
				position = PanelPosition.Bottom;
			else if(position == PanelPosition.Bottom)
				position = PanelPosition.Right;
		}

		currentTargetsPanelPosition = position;
		bool horizontal = position == PanelPosition.Bottom || position == PanelPosition.Top;

		// the clues line up and scroll along the panel's side
		scroller.scrollHorizontally = horizontal;
		GameObject content = scroller.content.gameObject;
		VerticalLayoutGroup vlg = content.GetComponent<VerticalLayoutGroup>();
		HorizontalLayoutGroup hlg = content.GetComponent<HorizontalLayoutGroup>();
		if(horizontal && vlg != null)
		{
			// DestroyImmediate, because an object holds only one layout group
			DestroyImmediate(vlg);
			InterfaceTools.AddLayoutGroup<HorizontalLayoutGroup>(content, previewSpacing, TextAnchor.MiddleCenter, true, true, false, false);
		}
		else if(!horizontal && hlg != null)
		{
			DestroyImmediate(hlg);
			InterfaceTools.AddLayoutGroup<VerticalLayoutGroup>(content, previewSpacing, TextAnchor.MiddleCenter, true, true, false, false);
		}
		ContentSizeFitter csf = content.GetComponent<ContentSizeFitter>();
		csf.horizontalFit = horizontal ? ContentSizeFitter.FitMode.PreferredSize : ContentSizeFitter.FitMode.Unconstrained;
		csf.verticalFit = horizontal ? ContentSizeFitter.FitMode.Unconstrained : ContentSizeFitter.FitMode.PreferredSize;

		// stretched along its side, it slides in from beyond that side
		Vector2 side = sides[(int)position];
		RectTransform panelRect = animatablePanel.GetComponent<RectTransform>();
		panelRect.anchorMin = horizontal ? new Vector2(0f, side.y) : new Vector2(side.x, 0f);
		panelRect.anchorMax = horizontal ? new Vector2(1f, side.y) : new Vector2(side.x, 1f);
		panelRect.pivot = side;
		panelRect.sizeDelta = horizontal ? new Vector2(0f, panelSize) : new Vector2(panelSize, 0f);

		animatablePanel.positionAtOne = Vector2.zero;
		animatablePanel.positionAtZero = (side * 2f - Vector2.one) * panelSize;
		animatablePanel.safeAreaCompensation = edges[(int)position];
		animatablePanel.RecalculatePosition();

		InGameControllerInterface.UpdateControlHintsPanelPosition(position);

		// the content may still be offset along the old axis
		SnapScrollerToClosestActiveRect(false);
	}

	/// <summary>
	/// The panel hides when the level has no interface, the interface is hidden in the settings,
	/// or it has nothing to show: no targets and the progress panel gone.
	/// </summary>
	public void DetermineShowOrHide()
	{
		bool show = !(LevelResources.instance != null && LevelResources.instance.noInterface) &&
			!(Sett.ings && Sett.ings.hideInterface) &&
			(Findable.LevelHasTargets() || LevelProgressPanel.instance.gameObject.activeSelf);

		allowTargetInfoToBeOpened = show;

		if(show)
			animatablePanel.AnimateIn();
		else
			animatablePanel.AnimateOut();

		InGameControllerInterface.AnimateOnScreenControls(true);
	}

	public void SnapScrollerToClosestActiveRect(bool animate)
	{
		RectTransform closest = scroller.GetRectClosestToCenter();
		// nothing active to snap to
		if(closest == null)
			return;

		if(animate)
			scroller.AnimateTo(closest);
		else
			scroller.SetTo(closest);
	}

	void OnDestroy()
	{
		CanvasHelper.onOrientationChange.RemoveListener(DetermineTargetPanelPosition);
	}
}
