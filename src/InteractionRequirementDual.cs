/*
 * Adds a second interval: with valueMustBeInside the value passes if it lies in either range;
 * otherwise it must lie outside both, where a bound itself still passes. With the default ranges,
 * 0 passes only when valueMustBeInside is false.
 */
using UnityEngine;

public class InteractionRequirementDual : InteractionRequirement {
    [MinMax(-1f, 1f)]
    public Vector2 triggerRange2 = new Vector2(-1f,-0.7f);
    public bool valueMustBeInside = true;

    public override bool IsInRange(float val){
        if(valueMustBeInside)
            return  (val >= triggerRange.x && val <= triggerRange.y) || (val >= triggerRange2.x && val <= triggerRange2.y);
        else
            return (val <= triggerRange.x || val >= triggerRange.y) && (val <= triggerRange2.x || val >= triggerRange2.y);
    }

    [InspectorButton]
    void DebugValues(){
        Debug.Log("Value for "+valueBehaviour.gameObject.name+": "+valueBehaviour.GetCurrentValue());
    }
}
