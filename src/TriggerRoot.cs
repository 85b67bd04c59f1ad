/*
 * Keeps a list of triggers. When one reports being triggered, every other registered trigger is
 * told to Untrigger. Registration does not check for duplicates.
 */
using System.Collections.Generic;

using UnityEngine;

public class TriggerRoot : MonoBehaviour
{
    private List<TriggerBehaviour> triggers = new List<TriggerBehaviour>();

    public void RegisterTrigger(TriggerBehaviour trigger)
    {
        triggers.Add(trigger);
    }

    public void Triggered(TriggerBehaviour trigger)
    {
        foreach (var t in triggers)
        {
            if (t != trigger)
            {
                t.Untrigger();
            }
        }
    }
}
