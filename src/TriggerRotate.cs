/*
 * Lets the player turn this object about the z axis by dragging with touch or mouse, or with the
 * controller stick. The angle is clamped to a maxAngles window centred on spriteAngle + (360 -
 * maxAnglesBase) and reported as currentValue. TriggerDown starts a drag and disables any Rotator;
 * Update adds each frame's angle change, clamps it, applies it and invokes OnRotationChange.
 * TriggerUp ends the drag and re-enables the Rotator. A quick tap instead plays a short wiggle
 * through a temporary Rotator.
 */
using System.Collections;
using MiniatureTools;
using Rewired;
using UnityEngine;

public class TriggerRotate : TriggerBehaviour
{
    [Range(10f, 360f)]
    public float maxAngles = 90f;
    [Range(0, 360f)]
    public float spriteAngle;
    [Range(0, 360f)]
    public float maxAnglesBase;
    public bool centerIsZero;
    public bool sendValueWhileReleased;
    public bool sendValueOnEnable;
    public bool sendValueChange;
    public ValueBehaviour.SendValueEvent OnRotationChange;
    
    /// <summary>
    /// Degrees, kept unwrapped, so it can sit above 360.
    /// </summary>
    private float currentAngle;
    private bool isDragging;
    private bool isWiggling;
    private bool insideJoystickDeadzone = true;
    private Player input;

    /// <summary>
    /// touchStart plus the accumulated touchDelta give the pointer position; previousTouchAngle is
    /// last frame's angle, used for a per-frame difference.
    /// </summary>
    Vector2 touchStart = Vector2.zero;
    Vector2 touchDelta = Vector2.zero;
    float previousTouchAngle;

    private void Start()
    {
        currentAngle = MathFloat.ClampAngle(currentAngle, 0.5f * -maxAngles, 0.5f * maxAngles, MathFloat.WrapAngle(spriteAngle + (360f - maxAnglesBase)));
        // Into the turn of the limits Update clamps to, so the first drag doesn't snap to a limit.
        currentAngle += 360f * Mathf.Round((spriteAngle + (360f - maxAnglesBase) - currentAngle) / 360f);
        transform.rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward);
        SetCurrentValueBasedOnRotation();
        if (sendValueOnEnable)
        {
            OnRotationChange.Invoke(currentValue);
        }
        // Input for player 0, read by the controller path.
        input = ReInput.players.GetPlayer(0);
    }

    public override bool TriggerUp()
    {
        if (isDragging)
        {
            isDragging = false;

            Rotator rotator = GetComponent<Rotator>();
            if (rotator)
                rotator.enabled = true;

            if (ApplicationManager.currentInputType == InputType.Controller)
                CustomCursor.SetCursorVisible(true);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false even though a drag has started.
    /// </summary>
    public override bool TriggerDown()
    {
        isDragging = true;

        if (ApplicationManager.currentInputType == InputType.Controller)
        {
            touchDelta = new Vector2(input.GetAxis("Move Horizontal"), input.GetAxis("Move Vertical"));
            // Replaced before any use, because insideJoystickDeadzone is true and Update
            // overwrites it first.
            previousTouchAngle = -12345f;
            insideJoystickDeadzone = true;
        }
        else
        {
            touchStart = Inp.ut.firstPosition;
            touchDelta = Vector2.zero;
            // Angle from the object's centre to the pressed point in world space.
            previousTouchAngle = (Inp.ut.To2DWorld(touchStart) - transform.position).ToAngle();
        }

        if (ApplicationManager.currentInputType == InputType.Controller)
            CustomCursor.SetCursorVisible(false);

        CameraControls.instance.WaitForInteraction();

        Rotator rotator = GetComponent<Rotator>();
        if (rotator)
            rotator.enabled = false;

        return false;
    }

    public override bool TriggerQuickTap()
    {
        if (!isWiggling)
        {
            StartCoroutine("AddDecayingWiggle");
            return true;
        }

        return false;
    }

    private void Update()
    {
        if (isDragging)
        {
            float touchAngle = 0f;
            
            if (ApplicationManager.currentInputType == InputType.Controller)
            {
                touchDelta = new Vector2(input.GetAxis("Move Horizontal"), input.GetAxis("Move Vertical"));

                // Stick magnitude 0.3 is the deadzone. On leaving it, previous is set to current,
                // so that frame adds no rotation; inside it both are 0 and the delta is 0.
                if (touchDelta.magnitude > 0.3f)
                {
                    // Adding and then subtracting position leaves just the stick vector, so this
                    // is the stick's direction angle.
                    touchAngle = ((Vector2) transform.position + touchDelta - (Vector2) transform.position).ToAngle();
                    if (insideJoystickDeadzone)
                    {
                        insideJoystickDeadzone = false;
                        previousTouchAngle = touchAngle;
                    }
                }
                else
                {
                    insideJoystickDeadzone = true;
                    touchAngle = previousTouchAngle = 0f;
                }
            }
            else
            {
                // Per-frame pointer movement is accumulated onto the start point, and the angle is
                // taken from the centre to that point.
                touchDelta += Inp.ut.firstDeltaPosition;
                touchAngle = (Inp.ut.To2DWorld(touchStart + touchDelta) - transform.position).ToAngle();
            }

            // DeltaAngle gives the shortest signed difference, so crossing the 0/360 seam does not
            // jump. Example: 350 to 10 gives +20.
            float deltaAngle = Mathf.DeltaAngle(previousTouchAngle, touchAngle);
            previousTouchAngle = touchAngle;
            currentAngle += deltaAngle;

            // Example: spriteAngle 0, maxAnglesBase 0, maxAngles 90: centre 360, limits 315 to
            // 405.
            float maxAngle = spriteAngle + (360f - maxAnglesBase) + (0.5f * maxAngles);
            float minAngle = spriteAngle + (360f - maxAnglesBase) + (-0.5f * maxAngles);
            if (currentAngle > maxAngle)
            {
                currentAngle = maxAngle;
            }
            if (currentAngle < minAngle)
            {
                currentAngle = minAngle;
            }
            currentAngle = MathFloat.ClampAngle(currentAngle, 0.5f * -maxAngles, 0.5f * maxAngles, MathFloat.WrapAngle(spriteAngle + (360f - maxAnglesBase)));

            transform.rotation = Quaternion.AngleAxis(currentAngle, Vector3.forward);
            SetCurrentValueBasedOnRotation();
        }
        
        if (isDragging || sendValueWhileReleased)
        {
            // With sendValueChange this sends currentValue minus the inherited lastCurrentValue.
            // With sendValueWhileReleased it keeps invoking every frame after release too.
            OnRotationChange.Invoke(sendValueChange ? currentValue - lastCurrentValue : currentValue);
        }
    }

    void SetCurrentValueBasedOnRotation()
    {
        // Full circle maps the angle to -1..1. Example: maxAnglesBase 0, currentAngle 360: (720 -
        // 180) / 360 * 2 - 1 = 2, then 2 - 2 = 0. Angle 180 gives -1.
        if (maxAngles == 360f)
        {
            float maxAnglesOffset = maxAnglesBase + 360f;
            float currentAngleWithOffset = currentAngle + 360f;
            float minAngle = maxAnglesOffset - (maxAngles * 0.5f);
            currentValue = (currentAngleWithOffset - minAngle) / maxAngles * 2f - 1f;
            currentValue = Mathf.Clamp(currentValue - 2f, -1f, 1f);

        }
        else
        {
            // Signed offset from the window centre over half the range. Example: maxAngles 90, 45
            // degrees past centre gives 1. Without centerIsZero, -1..1 is remapped to 0..1, with
            // 0.5 at the centre.
            currentValue = Mathf.DeltaAngle(MathFloat.WrapAngle(spriteAngle + (360f - maxAnglesBase)), currentAngle) /
                           maxAngles * 2f;
            if (!centerIsZero)
            {
                currentValue = (currentValue + 1f) * 0.5f;
            }
        }
    }

    /// <summary>
    /// Started by name from TriggerQuickTap. It adds a Rotator with a 10-degree sine over 0.15 s,
    /// runs for up to 0.25 s or until a drag starts, then restores the rotation and removes the
    /// Rotator.
    /// </summary>
    private IEnumerator AddDecayingWiggle()
    {
        isWiggling = true;

        var orgRot = transform.rotation;
        var rotator = gameObject.AddComponent<Rotator>();
        rotator.baseAngle = rotator.spriteAngle = currentAngle % 360f;
        rotator.sineAngle = 10f;
        rotator.loopTime = 0.15f;
        rotator.clockwise = false;
        
        var wiggleLength = 0.25f;
        while (wiggleLength > 0f && !isDragging)
        {
            wiggleLength -= Time.deltaTime;
            // Waits about one frame per pass.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        transform.rotation = orgRot;

        Destroy(rotator);

        isWiggling = false;
    }

    /// <summary>
    /// Blue shows spriteAngle in local space; red shows maxAnglesBase and, for partial ranges, both
    /// limits, drawn in world space without the object's rotation.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.TransformPoint(spriteAngle.ToVector3() * (0.5f)));
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + (maxAnglesBase.ToVector3() * (0.25f)));
        if (maxAngles < 360f)
        {
            Gizmos.DrawLine(transform.position, transform.position + ((maxAnglesBase + (0.5f * maxAngles)).ToVector3() * (0.5f)));
            Gizmos.DrawLine(transform.position, transform.position + ((maxAnglesBase - (0.5f * maxAngles)).ToVector3() * (0.5f)));
        }
        else
        {
            Gizmos.DrawWireSphere(transform.position, 0.25f);
        }
    }
}
