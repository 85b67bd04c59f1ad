/*
 * Invokes onTriggerQuickTap on a quick tap, optionally only once until ResetTriggered. With no
 * persistent listeners it does nothing and returns false. Subclasses extend ResetTriggered with
 * their own flags.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TriggerScriptEventsQuickTap : TriggerBehaviour
{
    protected bool onTriggerQuickTapTriggered;
    public bool invokeQuickTapOnce;
    public UnityEvent onTriggerQuickTap = new UnityEvent();
    

    public override bool TriggerQuickTap()
    {
        // Only listeners saved on the event count, not ones added with AddListener.
        if ((invokeQuickTapOnce && onTriggerQuickTapTriggered) || onTriggerQuickTap.GetPersistentEventCount() == 0)
            return false;

        currentValue = 1f;
        onTriggerQuickTapTriggered = true;
        onTriggerQuickTap.Invoke();
        return true;
    }

    public virtual void ResetTriggered()
    {
        onTriggerQuickTapTriggered = false;
        currentValue = 0f;
    }
}
