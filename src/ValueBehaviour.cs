using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using MiniatureTools;
using System;

public class ValueBehaviour : MonoBehaviour
{
	//specifics for editor, doesn't need to be saved!
	[NonSerialized]
	public float lastCurrentValue = 0f;

	public float currentValue
	{
		get
		{
			return _currentValue;
		}
		set
		{
			// Every assignment records the old value, so lastCurrentValue lags one assignment, not
			// one frame.
			lastCurrentValue = _currentValue;
			_currentValue = value;
		}
	}

	private float _currentValue = 0f;

	//returns a specific value between 0f - 1f, for example: how dirty is the car or how old is this person?
	public virtual float GetCurrentValue()
	{
		return currentValue;
	}

	[Serializable]
	public class SendValueEvent : UnityEvent<float>
	{
		public bool HasListener(string className, string methodName)
		{
			for (int i = 0; i < GetPersistentEventCount(); i++)
			{
				// Matches by substring of the target's text, so a class name contained in another
				// also matches.
				if (GetPersistentTarget(i).ToString().Contains(className) && GetPersistentMethodName(i) == methodName)
					return true;
			}
			return false;
		}
	}

	public void SetCurrentValueOnEndOfFrame(float val)
	{
		// Stops every coroutine on this behaviour, including ones started by subclasses, so only
		// the newest value lands.
		StopAllCoroutines();
		StartCoroutine(SetCurrentValOnEndOfFrame(val));
	}

	private IEnumerator SetCurrentValOnEndOfFrame(float val)
	{
		yield return new WaitForEndOfFrame();
		currentValue = val;
	}
}
