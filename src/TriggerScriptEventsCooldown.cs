/*
 * Invokes onTriggerQuickTap on a quick tap at most once per cooldown seconds. currentValue is 1
 * after a tap and 0 after enabling or a reset.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class TriggerScriptEventsCooldown : TriggerBehaviour
{
    public float cooldown = 1f;
    private float lastTriggerTime = -100f;
    public UnityEvent onTriggerQuickTap = new UnityEvent();
    
    private void OnEnable()
    {
        // Backdates by one cooldown, so the first tap after enabling passes immediately.
        lastTriggerTime = Time.time - cooldown;
        currentValue = 0f;
    }

    public override bool TriggerQuickTap()
    {
        if ((Time.time < lastTriggerTime + cooldown))
            return false;
        
        lastTriggerTime = Time.time;
        currentValue = 1f;
        onTriggerQuickTap.Invoke();
        return true;
    }

    public virtual void ResetTriggered()
    {
        // -100 lets any cooldown below about 100 s pass at once near time 0.
        lastTriggerTime = -100f;
        currentValue = 0f;
    }
}
