/*
 * A quick tap asks currentSelector to switch to nextSelector with nextPath and returns its result.
 */
using UnityEngine;

public class TriggerLinePathSelection : TriggerBehaviour
{
    public LinePathSelector currentSelector, nextSelector;
    public LinePath nextPath;

    public override bool TriggerQuickTap()
    {
        return currentSelector.SetNextSelector(nextSelector, nextPath);
    }
}
