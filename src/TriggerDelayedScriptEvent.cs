/*
 * Fires scriptEvent about delay seconds after a quick tap, press or release, with each path
 * switched on by its own flag. DoTrigger rejects new triggers until the previous delay has passed
 * and, with triggerOnce, after the first accepted one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerDelayedScriptEvent : TriggerBehaviour
{
    public bool triggerOnQuickTap = true;
    public bool triggerOnDown;
    public bool triggerOnUp;
    public float delay = 1f;
    public bool triggerOnce;
    public UnityEvent scriptEvent;
    
    private float lastTrigger;

    public override bool TriggerDown()
    {
        if (!triggerOnDown)
        {
            return false;
        }

        return DoTrigger();
    }

    public override bool TriggerUp()
    {
        if (!triggerOnUp)
        {
            return false;
        }

        return DoTrigger();
    }

    public override bool TriggerQuickTap()
    {
        if (!triggerOnQuickTap)
        {
            return false;
        }

        return DoTrigger();
    }

    private bool DoTrigger()
    {
        // A lastTrigger of 0 counts as never triggered, so a trigger at exactly time 0 would not
        // block a second one.
        if (lastTrigger != 0f && triggerOnce)
        {
            return false;
        }

        // Example: delay 1, triggered at 5 s: calls are rejected until 6 s.
        if (Time.time < lastTrigger + delay)
        {
            return false;
        }

        lastTrigger = Time.time;

        StartCoroutine(DelayedEvent());

        return true;
    }

    private IEnumerator DelayedEvent()
    {
        // The wait is one current frame's deltaTime shorter than delay.
        yield return new WaitForSeconds(delay - Time.deltaTime);
        scriptEvent.Invoke();
    }
}
