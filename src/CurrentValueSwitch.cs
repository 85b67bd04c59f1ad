/*
 * A two-state switch with hysteresis. SetCurrentValue turns it on only when a value enters
 * valueRangeOn, and off only when a value enters valueRangeOff, so values between the two ranges
 * keep the current state. Each Toggle can fire onOn or onOff, then writes 1 or 0 into the
 * inherited currentValue.
 */
using UnityEngine;
using UnityEngine.Events;

public class CurrentValueSwitch : ValueBehaviour
{
	public UnityEvent onOn;
	public UnityEvent onOff;

	[Header("Make sure ranges don't overlap:")]
	[MinMax(-1,1)]
	public Vector2 valueRangeOn = new Vector2(0.8f, 1.0f);
	[MinMax(-1, 1)]
	public Vector2 valueRangeOff = new Vector2(0, 0.2f);

	public bool triggerEventsOnToggle = true;

	bool on = false;

	public void SetCurrentValue(float val)
	{
		if(on)
		{
			if (IsInRange(val, valueRangeOff)) Toggle(false); 

		}else if(IsInRange(val, valueRangeOn))
		{
			Toggle(true);
		}
	}

	public virtual bool IsInRange(float val, Vector2 range)
	{
		return (val >= range.x && val <= range.y);
	}

	public void Toggle()
	{ 
		Toggle(!on);
	}

	public void Toggle( bool on)
	{
		this.on = on;

		if (triggerEventsOnToggle) TriggerEventsBasedOnCurrentValue();

		// Written only after the events have run.
		currentValue = (on) ? 1f : 0;
	}

	public void TriggerEventsBasedOnCurrentValue()
	{
		if (on)
		{
			onOn.Invoke();
		}
		else
		{
			onOff.Invoke();
		}
	}

}
