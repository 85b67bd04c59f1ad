/*
 * At random intervals between minMaxWaitTime.x and minMaxWaitTime.y seconds, tells one randomly
 * chosen TriggerBehaviour to do a quick tap and fires onTrigger. QuickFire also runs a coroutine
 * that triggers about every 0.05 seconds for the given number of seconds.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class RandomTrigger : MonoBehaviour
{
	[FormerlySerializedAs("triggers")]
	public TriggerBehaviour[] randomlyTriggered;
	public UnityEvent onTrigger;

	[MinMax(0.5f, 30)]
	public Vector2 minMaxWaitTime = new Vector2(1, 10);

	private float nextTriggerTime;


	void Start()
	{
		nextTriggerTime = Time.time + minMaxWaitTime.x + Random.value * (minMaxWaitTime.y - minMaxWaitTime.x);
	}

	void Update()
	{
		// This regular schedule keeps running alongside a QuickFire burst.
		if (Time.time > nextTriggerTime)
		{
			Trigger();
			nextTriggerTime = Time.time + minMaxWaitTime.x + Random.value * (minMaxWaitTime.y - minMaxWaitTime.x);
		}
	}

	void Trigger()
	{
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to Length
		// minus 1 can be picked.
		randomlyTriggered[Random.Range(0, randomlyTriggered.Length)].TriggerQuickTap();
		onTrigger.Invoke();
	}

	public void QuickFire(float time = 2)
	{
		StartCoroutine(QuickFireTriggers(time));
	}

	IEnumerator QuickFireTriggers(float time)
	{
		float seconds = time;
		while(seconds > 0)
		{
			Trigger();
			float lastTrigger = Time.time;
			yield return new WaitForSeconds(0.05f);
			// Subtracts the time that actually passed, which can exceed 0.05 in slow frames, so a
			// burst lasts about time seconds; 2 seconds gives around 40 triggers.
			float delta = Time.time - lastTrigger;
			seconds -= delta;
		} 
	}
}
