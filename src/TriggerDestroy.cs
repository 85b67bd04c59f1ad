/*
 * Destroys objectToDestroy on the first quick tap, either at once or after delayTime. Later taps,
 * or a missing target, return false.
 */
using UnityEngine;

public class TriggerDestroy : TriggerBehaviour
{
    public GameObject objectToDestroy;
    public bool delayed;
    [HideWhenFalse("delayed")]
    public float delayTime = 1f;

    private bool wasInvoked;

    public override bool TriggerQuickTap()
    {
        if (objectToDestroy == null || wasInvoked)
            return false;

        if (delayed)
        {
            // Invoke looks the method up by its name string, so renaming DestroyTheThing breaks
            // the delayed path.
            Invoke("DestroyTheThing", delayTime);
        }
        else
        {
            DestroyTheThing();
        }

        wasInvoked = true;
        
        return true;
    }

    void DestroyTheThing()
    {
        Destroy(objectToDestroy);
    }
}
