/*
 * Fires scriptEvent from a later Update. InvokeInSeconds stores a target time and Update fires
 * once when Time.time reaches it. A new call before then replaces the pending time.
 */
using UnityEngine;
using UnityEngine.Events;

public class DelayedEvent : MonoBehaviour
{
	public UnityEvent scriptEvent;

	bool update;
	float invokeTime;

	void Update()
	{
		if (!update) return;

		if(Time.time >= invokeTime)
		{
			update = false;
			scriptEvent.Invoke();
		}
	}

	public void InvokeInOneFrame()
	{
		InvokeInSeconds(0);
	}

	public void InvokeInSeconds(float seconds)
	{
		update = true;
		invokeTime = Time.time + seconds;
	}
}
