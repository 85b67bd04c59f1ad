// Stand-in for Unity's MonoBehaviour (the engine is not here): coroutines and Invoke, run by the Engine's frame loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Runs the routine at once up to its first yield, as Unity does. Refused on an inactive object.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Engine.coroutines.Add(c);
			Engine.Resume(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, 0);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void StopAllCoroutines()
		{
			Engine.StopCoroutines(this);
		}

		public void StopCoroutine(Coroutine routine)
		{
			routine.done = true;
		}

		// Calls the method (public or private) after time seconds, after the Updates of that frame.
		public void Invoke(string methodName, float time)
		{
			Engine.invokes.Add(new Engine.InvokeCall { target = this, method = methodName, due = Engine.time + time });
		}
	}
}
