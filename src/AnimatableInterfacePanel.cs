/*
 * Slides this object's RectTransform between two anchored positions, driven by a normalized
 * progress value that Update moves toward 1 or 0 over animationDuration seconds while isAnimating
 * is set. AnimateIn and AnimateOut pick the direction and raise the start events. Set maps
 * progress through curveIn or curveOut and lerps from the safe-area-compensated zero point to
 * positionAtOne. Update stops at either end, snaps to that end point and raises the arrival event.
 * Awake runs RecalculatePosition so the compensated zero point exists before the first Set.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatableInterfacePanel : MonoBehaviour
{
    /// <summary>
    /// Normalized progress, 0 at the zero point and 1 at positionAtOne; Update can briefly push it
    /// past either end before clamping.
    /// </summary>
    private float animatablePosition;
    private RectTransform rectTransform;
    public Vector2 positionAtZero = Vector2.zero;
    public Vector2 positionAtOne = Vector2.zero;
    public AnimationCurve curveIn = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public AnimationCurve curveOut = AnimationCurve.EaseInOut(0, 0, 1, 1);
    public float animationDuration = 0.75f;
    public bool animateIn = true;
    public UnityEvent onStartAnimatingToZero;
    public UnityEvent onStartAnimatingToOne;
    public UnityEvent onPositionAtZero;
    public UnityEvent onPositionAtOne;
    public bool isAnimating;
    public Edge safeAreaCompensation;
    /// <summary>
    /// positionAtZero shifted by the safe-area gap; used as the 0 endpoint in place of
    /// positionAtZero.
    /// </summary>
    private Vector2 compensatedPositionAtZero;


    public float currentAnimatablePosition
    {
        get
        {
            return animatablePosition;
        }
    }


    public bool isAtOne
    {
        get
        {
            // Exact equality holds after an animation in, because Update snaps the value to
            // exactly 1.
            return animatablePosition == 1;
        }
    }


    private void Awake()
    {
        RecalculatePosition();
    }


    // Update is called once per frame
    private void Update()
    {
        if (!isAnimating)
            return;

        if (animateIn)
            animatablePosition += Time.deltaTime / animationDuration;
        else
            animatablePosition -= Time.deltaTime / animationDuration;

        // Set runs before clamping, so the last frame may evaluate the curve slightly past 1 or
        // below 0 before the snap.
        Set(animatablePosition);

        if (animateIn && animatablePosition >= 1)
        {
            animatablePosition = 1;
            // Snaps to positionAtOne whatever the curve gives at 1.
            rectTransform.anchoredPosition = positionAtOne;
            onPositionAtOne.Invoke();
            isAnimating = false;
        }

        if (!animateIn && animatablePosition <= 0)
        {
            animatablePosition = 0;
            rectTransform.anchoredPosition = compensatedPositionAtZero;
            onPositionAtZero.Invoke();
            isAnimating = false;
        }
    }


    public void RecalculatePosition()
    {
        compensatedPositionAtZero = GetCompensatedPosition(positionAtZero);

        // Reapplies the current progress so a new safe-area offset shows at once.
        Set(animatablePosition);
    }


    public void Set(float normalizedPosition)
    {
        animatablePosition = normalizedPosition;
        // The curve follows the direction flag rather than the value, so a Set call made before
        // AnimateOut still uses curveIn.
        AnimationCurve animationCurve = animateIn ? curveIn : curveOut;

        // Cached here; Update uses rectTransform directly and relies on Awake's Set having filled
        // it.
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();

        rectTransform.anchoredPosition = Vector2.Lerp(compensatedPositionAtZero, positionAtOne, animationCurve.Evaluate(animatablePosition));
    }


    public void AnimateIn()
    {
        // The event fires before the flags change, so listeners still see the previous isAnimating
        // and direction.
        onStartAnimatingToOne.Invoke();
        isAnimating = true;
        animateIn = true;
    }


    public void AnimateOut()
    {
        onStartAnimatingToZero.Invoke();
        isAnimating = true;
        animateIn = false;
    }

    Vector2 GetCompensatedPosition(Vector2 originalPosition)
    {
        Vector2 compensatedPosition = originalPosition;
        // Top and Right add the gap, Bottom and Left subtract it, following the sign of the
        // direction passed in.
        if (safeAreaCompensation != Edge.None)
        {
            if (safeAreaCompensation == Edge.Top)
                compensatedPosition.y += CanvasHelper.GetSafeAreaGap(Vector2.up);
            else if (safeAreaCompensation == Edge.Bottom)
                compensatedPosition.y -= CanvasHelper.GetSafeAreaGap(Vector2.down);
            else if (safeAreaCompensation == Edge.Left)
                compensatedPosition.x -= CanvasHelper.GetSafeAreaGap(Vector2.left);
            else if (safeAreaCompensation == Edge.Right)
                compensatedPosition.x += CanvasHelper.GetSafeAreaGap(Vector2.right);
        }

        return compensatedPosition;
    }
    public enum Edge { None, Left, Right, Top, Bottom};
}
