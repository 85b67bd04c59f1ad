/*
 * Adds a second inclusive range, so a value in either range fires the trigger; with the defaults,
 * 0.9 and -0.9 both fire and 0 does not.
 */
using UnityEngine;

public class CurrentValueTriggerDual : CurrentValueTrigger
{
	[MinMax(-1, 1)]
	public Vector2 valueRange2 = new Vector2(-1f, -0.75f);

	public override bool IsInRange(float val)
	{
		bool isInRange1 = (val >= valueRange.x && val <= valueRange.y);
		bool isInRange2 = (val >= valueRange2.x && val <= valueRange2.y);

		return isInRange1 || isInRange2;
	}
}
