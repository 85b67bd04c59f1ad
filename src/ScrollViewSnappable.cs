//
// ScrollViewSnappable.cs
//
// Description: Script for ScrollViews that is snappable and can also do minimal scrolling.
//
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Moves a content RectTransform along one axis inside a viewport and settles it so a chosen active
/// child sits at the viewport's centre. Each frame, Update reads one of three input paths: tvOS
/// touch deltas under controller input, a Rewired secondary axis for other controllers, or
/// otherwise pointer drags and taps plus the "Zoom" axis. Dragging writes content.anchoredPosition
/// directly, with rubber-band damping past the window bounds. AnimateTo only records a start
/// position, a target and a time, which the snapping branch of Update then interpolates.
/// OnRectCentered reports a new nearest child during drags, and OnRectQuickTap reports children
/// picked by tap, axis step or scroll step.
/// </summary>
public class ScrollViewSnappable : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so with several instances the one that woke last is the one held here.
    /// </summary>
    public static ScrollViewSnappable instance;

    /// <summary>
    /// Defaults to this object's own RectTransform. Touch points are converted into its local
    /// space, and child distances are measured from its local origin.
    /// </summary>
    RectTransform viewport;
    /// <summary>
    /// The window's offsetMin and offsetMax give the drag bounds past which the rubber band
    /// applies.
    /// </summary>
    public RectTransform content, window;
    Camera cam;
    public bool enableMouseScrolling, enableSecondaryControls;
    public ScrollRectEvent OnRectCentered, OnRectQuickTap;

    bool scrollingEnabled = true;
    public bool scrollHorizontally = true;
	bool snapToClosestContentChild = true;

    /// <summary>
    /// While true and no drag is active, Update lerps content from contentTouchEndPosition to
    /// contentRetreatPosition, starting at touchEndTime and lasting retreatSpeed seconds.
    /// </summary>
    bool snapping = false;
	Vector2 contentTouchEndPosition;
	float touchEndTime, controllerStartSnapTime = -1f;
	/// <summary>
	/// Duration of a snap in seconds, used as the divisor of elapsed time in Update. It drops to
	/// 0.1 during a held controller repeat and returns to 0.3 once the stick is released.
	/// </summary>
	float retreatSpeed = 0.3f;
    Vector2 contentRetreatPosition;
	/// <summary>
	/// Latch shared by the controller and "Zoom" paths, so one push past the threshold produces
	/// only one step until it is cleared.
	/// </summary>
	bool requireControllerReset = false;
    float controllerLastSnapTime;

    bool isDragging = false;
	/// <summary>
	/// In pointer mode this is the press point in viewport space. On tvOS it instead accumulates
	/// scaled touch deltas and is used directly as the drag offset.
	/// </summary>
	Vector2 touchStartLocalInRect, contentTouchStartPosition;
    /// <summary>
    /// Signed distance the dragged content edge has passed the window bound. A nonzero value also
    /// forces a snap on release.
    /// </summary>
    float overshot;

    /// <summary>
    /// Last child reported through OnRectCentered, so the event fires only when the nearest child
    /// changes.
    /// </summary>
    RectTransform rectClosestToCenter;

    Rewired.Player input;
    UnityEngine.UI.Button[] buttonsInScrollView;

    void Awake()
    {
        instance = this;

        // Falls back to the first Camera found when none is assigned.
        if(cam == null)
        {
            cam = GameObject.FindObjectOfType<Camera>();
        }

        if(viewport == null)
        {
            viewport = transform as RectTransform;
        }

        // tvOS starts with scrolling off, so its touch path does nothing until
        // ToggleScrolling(true) is called.
        if(Application.platform == RuntimePlatform.tvOS)
        {
            scrollingEnabled = false;
        }

        // Includes inactive buttons, so every button under this object can be disabled during a
        // drag and re-enabled afterwards.
        buttonsInScrollView = GetComponentsInChildren<UnityEngine.UI.Button>(true);
        input = Rewired.ReInput.players.GetPlayer(0);
    }

    void OnDisable()
    {
        // A drag cut short re-enables the buttons it made non-interactable, as its release would.
        if(isDragging)
        {
            for(int i = 0; i < buttonsInScrollView.Length; i++)
            {
                buttonsInScrollView[i].interactable = true;
            }
        }
        isDragging = false;
    }

    void Update()
    {
        if(ApplicationManager.currentInputType == InputType.Controller)
        {
            if(Application.platform == RuntimePlatform.tvOS)
            {
                if(scrollingEnabled && Inp.ut.any)
                {
                    if(!isDragging)
                    {
                        isDragging = true;
                        touchStartLocalInRect = Vector2.zero;
                        contentTouchStartPosition = content.anchoredPosition;
                    }
                    else
                    {
                        // Accumulates 30% of the touch movement, so a swipe of 100 units moves the
                        // content 30 units.
                        touchStartLocalInRect += Inp.ut.DeltaPosition(Inp.ut.GetTouch(0).fingerId) * 0.3f;
                    }
                }
                else
                {
                    if(isDragging)
                    {
                        isDragging = false;
                        // When no active child exists, GetRectClosestToCenter returns null and the
                        // snap falls back to child 0.
                        if(snapToClosestContentChild || overshot != 0f)
                        {
                            RectTransform closest = GetRectClosestToCenter();
                            if(closest != null)
                            {
                                AnimateTo(closest);
                            }
                            else
                            {
                                AnimateTo(content.GetChild(0).GetComponent<RectTransform>());
                            }
                        }
                    }
                }
            }
            else if(scrollingEnabled && enableSecondaryControls && HasMultipleActiveChildren())
            {
                // Uses the secondary axis that matches the scroll direction.
                string input_axis = scrollHorizontally ? "UIHorizontalSecondary" : "UIVerticalSecondary";
                float axis = input.GetAxisRaw(input_axis);

                // Releasing the stick below 0.1 clears the latch and resets the repeat timing and
                // the snap speed.
                if(requireControllerReset && Mathf.Abs(axis) < 0.1f)
                {
					controllerStartSnapTime = -1f;
					retreatSpeed = 0.3f;
                    requireControllerReset = false;
                }
				// If theyve been holding down a dpad for a longer time we want to snap faster.
				if(requireControllerReset && Time.time > controllerStartSnapTime + 0.75f && Time.time > controllerLastSnapTime + retreatSpeed + 0.05f)
				{
					requireControllerReset = false;
					retreatSpeed = 0.1f;//fast scroll.
				}
                if(Mathf.Abs(axis) > 0.2f && !requireControllerReset)
                {
                    requireControllerReset = true;
                    RectTransform currentClosest = GetRectClosestToCenter();
                    // A positive axis steps to the next active sibling and a negative one to the
                    // previous. At either end the same rect comes back, so nothing happens.
                    RectTransform neighbor = GetRectActiveNeightbor(currentClosest, axis > 0f ? false : true);
                    if(neighbor != currentClosest)
                    {
						// The hold start is recorded only on the first step that actually moves,
						// and stays until the stick is released.
						if(controllerStartSnapTime == -1f)
						{
							controllerStartSnapTime = Time.time;
						}
						controllerLastSnapTime = Time.time;
						AnimateTo(neighbor);
						OnRectQuickTap.Invoke(neighbor);
                    }
                }
            }
        }
        else
        {
            // A drag begins only on a first press that is over UI, converts into viewport space
            // and lands inside the viewport rect.
            if(scrollingEnabled && Inp.ut.firstDown && Inp.ut.isOverUI && RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, Inp.ut.firstPosition, cam, out touchStartLocalInRect))
            {
                if(viewport.rect.Contains(touchStartLocalInRect))
                {
                    isDragging = true;
                    contentTouchStartPosition = content.anchoredPosition;
                }
            }

            if(isDragging && Inp.ut.firstUp)
            {
                isDragging = false;

                // A release that is not a quick tap snaps to the nearest child and restores the
                // buttons disabled during the drag. Clearing the selection keeps any pressed
                // button from staying highlighted.
                if(!Inp.ut.firstQuickTap)
                {
                    
					if(snapToClosestContentChild || overshot != 0f)
                    {
                        RectTransform closest = GetRectClosestToCenter();
                        if(closest != null)
                        {
                            AnimateTo(closest);
                        }
                        else
                        {
                            AnimateTo(content.GetChild(0).GetComponent<RectTransform>());
                        }
                    }

                    for(int i = 0; i < buttonsInScrollView.Length; i++)
                    {
                        buttonsInScrollView[i].interactable = true;
                    }
                    EventSystem.current.SetSelectedGameObject(null);
                }
                else
                {
                    // On a quick tap, the first active child in sibling order whose rect contains
                    // the tap point is centred and reported.
                    for(int i = 0; i < content.childCount; i++)
                    {
                        if(content.GetChild(i).gameObject.activeSelf == false)
                        {
                            continue;
                        }

                        RectTransform rt = content.GetChild(i).GetComponent<RectTransform>();
                        Vector2 localInRect;

                        RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, Inp.ut.firstPosition, cam, out localInRect);
                        if(rt.rect.Contains(localInRect))
                        {
                            AnimateTo(rt);
                            OnRectQuickTap.Invoke(rt);
                            break;
                        }
                    }
                }

            }

            // Input not being dragged, using mouse scroll to toggle snap
            if(!isDragging && scrollingEnabled && enableMouseScrolling)
            {
                float axis = input.GetAxis("Zoom");

                if(requireControllerReset && Mathf.Abs(axis) < 0.1f)
                {
                    requireControllerReset = false;
                }
                // The "Zoom" latch also clears 0.75 s after the last step, so a continuous scroll
                // keeps stepping at that rate.
                if(requireControllerReset && Time.time > controllerLastSnapTime + 0.75f)
                {
                    requireControllerReset = false;
                }
                // The threshold of 2 is applied to Rewired's GetAxis value for "Zoom".
                if(Mathf.Abs(axis) > 2f && !requireControllerReset && HasMultipleActiveChildren())
                {
                    requireControllerReset = true;
                    RectTransform currentClosest = GetRectClosestToCenter();
                    RectTransform neighbor = GetRectActiveNeightbor(currentClosest, axis > 0f ? false : true);
                    if(neighbor != currentClosest)
                    {
                        controllerLastSnapTime = Time.time;
                        AnimateTo(neighbor);
                        OnRectQuickTap.Invoke(neighbor);
                    }
                }
            }
        }

        if(isDragging)
        {
            float touchDelta = 0f;
            if(ApplicationManager.currentInputType == InputType.Controller)
            {
                touchDelta = scrollHorizontally ? touchStartLocalInRect.x : touchStartLocalInRect.y;
            }
            else
            {
                Vector2 touchPos;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(viewport, Inp.ut.firstPosition, cam, out touchPos);
                touchDelta = scrollHorizontally ? touchPos.x - touchStartLocalInRect.x : touchPos.y - touchStartLocalInRect.y;
            }
            // A zero offset returns from Update altogether. For that frame this skips positioning,
            // button disabling and the nearest-child check.
            if(touchDelta == 0)
            {
                return;
            }


            // Disables all buttons inside scroll when content is moving
            if(ApplicationManager.currentInputType != InputType.Controller && Inp.ut.firstIsPastQuickTap)
            {
                for(int i = 0; i < buttonsInScrollView.Length; i++)
                {
                    buttonsInScrollView[i].interactable = false;
                }
            }

            float currentContentPos = scrollHorizontally ? contentTouchStartPosition.x + touchDelta : contentTouchStartPosition.y + touchDelta;
            float contentHalfSize = scrollHorizontally ? content.sizeDelta.x / 2f : content.sizeDelta.y / 2f;
            // For vertical scrolling the offsets are negated so the same comparisons below apply
            // to the y axis.
            float mintPos = scrollHorizontally ?  window.offsetMin.x : -window.offsetMin.y;
            float maxtPos = scrollHorizontally ?  window.offsetMax.x : -window.offsetMax.y;

            // Quality Of Life thingy, makes content freely dragable until it reaches the end
            if(touchDelta > 0 && (currentContentPos - contentHalfSize) > mintPos)
            {
                overshot = (currentContentPos - contentHalfSize) - mintPos;
            }
            else if(touchDelta < 0 && (currentContentPos + contentHalfSize) < maxtPos)
            {
                overshot = (currentContentPos + contentHalfSize) - maxtPos;
            }
            else
            {
                overshot = 0f;
            }

            // Working on the overshot value, gives us a exponential decay
            if(overshot != 0)
            {
                float a = scrollHorizontally ? viewport.rect.width / 2 : viewport.rect.height / 2;

                // The asymptote, 1/2 the viewport width/height, this means you can overshoot the content by 1/2 of the viewports size total
                float b = a;

                // The decay or exponent, this determins how fast the rubber band slows down the farther away you are, larger number less decay, number can be received from scroll speed.
                float decay = 0.55f;

                // Example: with an 800-wide viewport, b = 400. An overshot of 200 gives
                // 0.55·200·400/(400+110) ≈ 86.3, so the content stops 86.3 past the edge instead
                // of 200. The result approaches b as the overshoot grows.
                float o = (decay * Mathf.Abs(overshot) * b) / (b + decay * Mathf.Abs(overshot));
                o *= Mathf.Sign(overshot);
                // Pulls the position back by the difference, so the shown overshoot is the damped
                // value o.
                currentContentPos -= overshot - o;
            }

            // The cross axis is forced to 0 on every drag frame.
            content.anchoredPosition = scrollHorizontally ? new Vector2(currentContentPos, 0) : new Vector2(0f, currentContentPos);

            RectTransform newClosest = GetRectClosestToCenter();
            if(newClosest != null && newClosest != rectClosestToCenter)
            {
                rectClosestToCenter = newClosest;
                OnRectCentered.Invoke(rectClosestToCenter);
            }
        }
        else if(snapping)
        {
            // SmoothStep clamps its input to 0..1, so after retreatSpeed seconds the position
            // holds at the target and the equality check below ends the snap.
            content.anchoredPosition = Vector3.Lerp(contentTouchEndPosition, contentRetreatPosition, Mathf.SmoothStep(0f, 1f, (Time.time - touchEndTime) / retreatSpeed));
            if(content.anchoredPosition == contentRetreatPosition)
            {
                snapping = false;
            }
        }
    }

    public void ToggleScrolling(bool enable)
    {
        scrollingEnabled = enable;
    }

    /// <summary>
    /// Centres whichever active child is nearest. When no child is active, nothing happens and no
    /// event is raised.
    /// </summary>
    public void SnapToRectClosestToCenter(bool invokeOnRectCentered = true)
    {
        RectTransform closestRect = GetRectClosestToCenter();
        if(closestRect != null)
        {
            AnimateTo(closestRect);
            if(invokeOnRectCentered)
            {
                OnRectCentered.Invoke(closestRect);
            }
        }
    }

    public void AnimateTo(RectTransform rectTransform)
    {
        // Forces a canvas update so layout positions are current before the target is measured.
        Canvas.ForceUpdateCanvases();
        // Negating the child's position in content space gives the anchoredPosition that moves
        // that child onto content's origin. Only the scroll axis is kept.
        Vector2 localInWindow = GetRectInRectPosition(rectTransform, content);
        if(scrollHorizontally)
        {
            contentRetreatPosition = new Vector2(-localInWindow.x, 0f);
        }
        else
        {
            contentRetreatPosition = new Vector2(0f, -localInWindow.y);
        }
        snapping = true;
        contentTouchEndPosition = content.anchoredPosition;
        touchEndTime = Time.time;
    }

    /// <summary>
    /// Children are indexed by sibling order, whether or not they are active.
    /// </summary>
    public void AnimateTo(int index)
    {
        AnimateTo(content.transform.GetChild(index) as RectTransform);
    }

    /// <summary>
    /// Jumps straight to the child with no animation, cancelling any drag or snap. It also records
    /// that child as centred without raising OnRectCentered.
    /// </summary>
    public void SetTo(RectTransform rectTransform)
    {
        isDragging = false;
        snapping = false;

        Vector2 localInWindow = GetRectInRectPosition(rectTransform, content);
        content.anchoredPosition = scrollHorizontally ? new Vector2(-localInWindow.x, 0f) : new Vector2(0f, -localInWindow.y);
        rectClosestToCenter = rectTransform;
    }

    public void SetTo(int index)
    {
        SetTo(content.transform.GetChild(index) as RectTransform);
    }

    /// <summary>
    /// Resolves cam and viewport in the same way as Awake, in case they are still null. Distance is
    /// measured along the scroll axis only. With the strict comparison, the earlier sibling wins
    /// ties, and null is returned when no child is active.
    /// </summary>
    public RectTransform GetRectClosestToCenter()
    {
        if(cam == null)
        {
            cam = GameObject.FindObjectOfType<Camera>();
        }

        if(viewport == null)
        {
            viewport = transform as RectTransform;
        }

        float closestDistance = Mathf.Infinity;
        RectTransform closestRect = null;

        for(int i = 0; i < content.childCount; i++)
        {
            RectTransform currentRect = content.GetChild(i) as RectTransform;
            if(currentRect.gameObject.activeSelf == false)
            {
                continue;
            }
            float localInWindow = scrollHorizontally ? GetRectInRectPosition(currentRect, viewport).x : GetRectInRectPosition(currentRect, viewport).y;
            float currentDistance = Mathf.Abs(localInWindow);

            if(currentDistance < closestDistance)
            {
                closestDistance = currentDistance;
                closestRect = currentRect;
            }
        }
        return closestRect;
    }

    /// <summary>
    /// Takes insideRect's pivot from world space to screen space through cam, then into
    /// outsideRect's local space. The result is relative to outsideRect's pivot.
    /// </summary>
    Vector2 GetRectInRectPosition(RectTransform insideRect, RectTransform outsideRect)
    {
        Vector3 centerPos = insideRect.TransformPoint(Vector3.zero);
        Vector2 centerInWindow = Vector2.zero;
        Vector2 screenCenterInWindow = Vector2.zero;

        screenCenterInWindow = RectTransformUtility.WorldToScreenPoint(cam, centerPos);
        RectTransformUtility.ScreenPointToLocalPointInRectangle(outsideRect, screenCenterInWindow, cam, out centerInWindow);

        return centerInWindow;
    }

    /// <summary>
    /// Walks away from startRect's sibling index in one direction: toward lower indices when left
    /// is true, higher otherwise. It returns the first active sibling, or startRect itself if there
    /// is none.
    /// </summary>
    RectTransform GetRectActiveNeightbor(RectTransform startRect, bool left)
    {
        int negator = left ? -1 : 1;
        int startIndex = startRect.GetSiblingIndex() + negator;
        int index = startIndex;

        while((negator > 0 ? index <= content.transform.childCount - 1 : index >= 0))
        {
            if(content.transform.GetChild(index).gameObject.activeSelf)
            {
                return content.transform.GetChild(index) as RectTransform;
            }
            index += negator;
        }
        return startRect;
    }

    /// <summary>
    /// Counts children by activeSelf, matching the other child scans, and needs at least two to
    /// allow stepping.
    /// </summary>
    bool HasMultipleActiveChildren()
    {
        if(content.transform.childCount < 2)
        {
            return false;
        }

        int active = 0;
        for(int i = 0; i < content.transform.childCount; i++)
        {
            if(content.transform.GetChild(i).gameObject.activeSelf)
            {
                active += 1;
            }
        }
        return active >= 2;
    }

    /// <summary>
    /// Serializable so the events can be wired in the inspector, with the affected child
    /// RectTransform passed as the argument.
    /// </summary>
    [Serializable]
    public class ScrollRectEvent : UnityEvent<RectTransform>
    {

    }
}
