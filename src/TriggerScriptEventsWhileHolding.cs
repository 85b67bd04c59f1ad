/*
 * Raises onTriggerDown on press, onTriggerHolding every frame from Update while held, and
 * onTriggerUp on release. Press and release both return true whether or not any listeners exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TriggerScriptEventsWhileHolding : TriggerBehaviour
{
    public UnityEvent onTriggerDown;
    public UnityEvent onTriggerHolding;
    public UnityEvent onTriggerUp;

    bool isHeld;

    public override bool TriggerDown()
    {
        isHeld = true;
        // Only saved listeners are counted; runtime-added listeners are skipped when there are
        // none saved.
        if (onTriggerDown.GetPersistentEventCount() > 0)
        {
            onTriggerDown.Invoke();
        }

        return true;
    }
    

    public override bool TriggerUp()
    {
        isHeld = false;
        if (onTriggerUp.GetPersistentEventCount() > 0)
        {
            onTriggerUp.Invoke();
        }

        return true;
    }
    
    void Update()
    {
        if (isHeld)
        {
            onTriggerHolding.Invoke();
        }
    }
}
