/*
 * Eases currentValue toward a target every frame with SmoothDamp and broadcasts each step.
 * SmoothToValue moves only the target; SetValue jumps both at once, so no event fires for that
 * jump.
 */
using UnityEngine;

public class ValuePassSmooth : ValueBehaviour
{
	public float smoothTime = 1f;
	public ValueBehaviour.SendValueEvent onPass;
	private float targetValue;
	private float velocity;
	private const float threshold = 0.003f;

	private void Start()
	{
		// Sends targetValue, which is 0 unless SmoothToValue or SetValue ran earlier.
		onPass.Invoke(targetValue);
	}

	public void SmoothToValue(float val)
	{
		targetValue = val;
	}

	public void SetValue(float val)
	{
		targetValue = val;
		currentValue = val;
	}

	private void Update()
	{
		if (currentValue != targetValue)
		{
			currentValue = Mathf.SmoothDamp(currentValue, targetValue, ref velocity, smoothTime);
			// SmoothDamp only approaches the target, so values within 0.003 snap to it; that ends
			// the updates and sends the exact target once.
			if (Mathf.Abs(currentValue - targetValue) < threshold)
			{
				currentValue = targetValue;
			}
			onPass.Invoke(currentValue);
		}
	}
}
