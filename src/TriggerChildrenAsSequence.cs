/*
 * Treats each direct child as one step of a sequence. Start switches off every Collider2D under
 * the children and queues the children in order. Each quick tap forwards to all TriggerBehaviours
 * on the first queued child and removes it only if at least one of them reported success.
 * currentValue tracks the fraction done, and onSequenceEnd fires when the queue empties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TriggerChildrenAsSequence : TriggerBehaviour
{
    public UnityEvent onSequenceEnd;

    private List<GameObject> sequence = new List<GameObject>();
    private int startCount;

    private void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Includes colliders nested at any depth under each child.
            Collider2D[] colliders = transform.GetChild(i).GetComponentsInChildren<Collider2D>();
            foreach (var collider in colliders)
            {
                collider.enabled = false;
            }
            sequence.Add(transform.GetChild(i).gameObject);
        }

        startCount = sequence.Count;
    }

    private void Update()
    {
        
    }

    public override bool TriggerQuickTap()
    {
        if (sequence.Count > 0)
        {
            var triggers = sequence[0].GetComponentsInChildren<TriggerBehaviour>();
            bool triggeredOne = false;
            foreach (var trigger in triggers)
            {
                if (trigger.TriggerQuickTap())
                {
                    triggeredOne = true;
                }
            }

            if (triggeredOne)
            {
                sequence.RemoveAt(0);
                // Example: 4 children; after the first success 1 - 3/4 gives 0.25.
                currentValue = 1f - (float)sequence.Count / (float)startCount;
            }

            // Checked after the removal, so the end event fires on the tap that clears the last
            // step; later taps fall through to false.
            if (sequence.Count == 0)
            {
                onSequenceEnd.Invoke();
            }
            return triggeredOne;
        }

        return false;
    }
}
