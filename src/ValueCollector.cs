/*
 * Combines several ValueBehaviours into one 0–1 value scaled by requiredTotal, stores it, and
 * broadcasts it on each call.
 */
using UnityEngine;

public class ValueCollector : ValueBehaviour
{
	public ValueBehaviour.SendValueEvent onValueChange;
	public ValueBehaviour[] valueBehaviours;
	public float requiredTotal = 2f;

	public void UpdateCurrentValue()
	{
		float totalValue = 0f;
		foreach (var valueBehaviour in valueBehaviours)
		{
			totalValue += valueBehaviour.GetCurrentValue();
		}
		// For example, sources at 1 and 0.5 with requiredTotal 2 give 0.75; totals above 2 clamp
		// to 1.
		currentValue = Mathf.Clamp01(totalValue / requiredTotal);
		onValueChange.Invoke(currentValue);
	}
}
