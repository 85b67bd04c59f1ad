/*
 * A one-shot trigger. The first value given to SetCurrentValue that falls inside valueRange,
 * bounds included, fires onTrigger. Later values are ignored until ResetTriggered clears
 * wasTriggered.
 */
using UnityEngine;
using UnityEngine.Events;

public class CurrentValueTrigger : MonoBehaviour
{
	public UnityEvent onTrigger;
	[MinMax(-1,1)]
	public Vector2 valueRange = new Vector2(0.75f, 1.0f);
	public bool wasTriggered = false;

	public void SetCurrentValue(float val)
	{
		if (wasTriggered) return;

		if (IsInRange(val))
		{
			wasTriggered = true;
			onTrigger.Invoke();
		}
	}

	public virtual bool IsInRange(float val)
	{
		return (val >= valueRange.x && val <= valueRange.y);
	}

	public void ResetTriggered()
	{
		wasTriggered = false;
	}
}
