/*
 * Adds press and release events to the quick-tap event component. By default each fires once until
 * ResetTriggered clears its flag. A press or release with no persistent listeners returns false
 * and sets nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerScriptEvents : TriggerScriptEventsQuickTap
{
    private bool onTriggerDownTriggered;
    public UnityEvent onTriggerDown;
    private bool onTriggerUpTriggered;
    public UnityEvent onTriggerUp;

    public bool invokeDownOnce = true;
    public bool invokeUpOnce = true;

    public override bool TriggerDown()
    {
        // GetPersistentEventCount counts only listeners saved on the event, not ones added at
        // runtime.
        if ((invokeDownOnce && onTriggerDownTriggered) || onTriggerDown.GetPersistentEventCount() == 0)
        {
            return false;
        }

        onTriggerDownTriggered = true;       
        onTriggerDown.Invoke();
        return true;
    }

    public override bool TriggerUp()
    {
        if ((invokeUpOnce && onTriggerUpTriggered) || onTriggerUp.GetPersistentEventCount() == 0)
        {
            return false;
        }

        onTriggerUpTriggered = true;       
        onTriggerUp.Invoke();
        return true;
    }
    

    public override void ResetTriggered()
    {
        // The base call clears the quick-tap flag and currentValue.
        base.ResetTriggered();
        onTriggerDownTriggered = false;
        onTriggerUpTriggered = false;
    }
}
