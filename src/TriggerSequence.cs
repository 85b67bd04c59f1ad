/*
 * Each quick tap invokes the next UnityEvent in eventSequence and sets currentValue to the
 * fraction reached. With loop it wraps back to the first event; without it, further taps return
 * false. tapsBeforeStart swallows the opening taps when not looping.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerSequence : TriggerBehaviour
{
    public bool loop;

    [HideWhenTrue("loop")]
    public int tapsBeforeStart;
    /// <summary>
    /// -1 means no event has fired yet.
    /// </summary>
    private int currentEvent = -1;
    public UnityEvent[] eventSequence;
    
    private void Start()
    {
        if (!loop && tapsBeforeStart > 0)
        {
            // Example: tapsBeforeStart 2 sets -3, so taps one and two return false and tap three
            // fires event 0.
            currentEvent = - tapsBeforeStart - 1;
        }
    }
        public override bool TriggerQuickTap()
    {
        currentEvent++;

        if (currentEvent < 0)
        {
            return false;
        }

        // Example with loop and 3 events: taps fire 0, 1, 2, 0, with values 1/3, 2/3, 1, 1/3.
        // Without loop, currentEvent keeps climbing on each rejected tap.
        if (currentEvent >= eventSequence.Length)
        {
            if (loop)
            {
                currentEvent = 0;
            }
            else
            {
                return false;
            }
        }

        currentValue = (float)(currentEvent + 1) / (float)eventSequence.Length;
        eventSequence[currentEvent].Invoke();

        return true;
    }
}
