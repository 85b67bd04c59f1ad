/*
 * Gates the TriggerBehaviour components on its GameObject by a ValueBehaviour's current value.
 * Start adds this component to each trigger's requirements list, and IsMet checks the value
 * against triggerRange, with both ends included.
 */
using UnityEngine;

public class InteractionRequirement : MonoBehaviour {

    public ValueBehaviour valueBehaviour;
    [MinMax(-1f, 1f)]
    public Vector2 triggerRange = new Vector2(0.7f,1f);

	void Start () {
        if(valueBehaviour == null)
            Debug.LogWarning("Missing valuebehaviour for InteractionRequirement - "+name,this);

        TriggerBehaviour[] triggerBehaviours = gameObject.GetComponents<TriggerBehaviour>();
        foreach(TriggerBehaviour trigger in triggerBehaviours){
            trigger.requirements.Add(this);
        }
	}

    [InspectorButton]
    void DebugValues(){
        Debug.Log("Value for "+valueBehaviour.gameObject.name+": "+valueBehaviour.GetCurrentValue());
    }

    public bool IsMet(){
        // With no ValueBehaviour the requirement always counts as met; with the default range, a
        // value of 0.85 is met and 0.5 is not.
        if(valueBehaviour == null) return true;
        return IsInRange(valueBehaviour.GetCurrentValue());
    }

    public virtual bool IsInRange(float val){
        return  val >= triggerRange.x && val <= triggerRange.y;
    }

    public void Remove(){
        Destroy(this);
    }
}
