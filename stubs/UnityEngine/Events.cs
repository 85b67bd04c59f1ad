// Stand-in for Unity's UnityEngine.Events events (the engine is not here): runtime listeners plus persistent (inspector) calls run by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	// What a persistent call passes: nothing, the event's own argument, or a fixed value set in the inspector.
	public enum PersistentListenerMode { Void, EventDefined, Object, Int, Float, String, Bool }

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public PersistentListenerMode mode;
		public Object objectArgument;
		public int intArgument;
		public float floatArgument;
		public string stringArgument;
		public bool boolArgument;
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		// Pass as the argument of AddPersistentCall for a "dynamic" call that receives the event's argument.
		public static readonly object Dynamic = new object();

		[SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
		[NonSerialized] List<Delegate> m_Listeners;

		// The host's (inspector) wiring: argument null = no argument, Dynamic = the event's argument,
		// or a bool/int/float/string/Object value.
		public void AddPersistentCall(Object target, string method, object argument = null)
		{
			var call = new PersistentCall { target = target, methodName = method };
			if (argument == null) call.mode = PersistentListenerMode.Void;
			else if (argument == Dynamic) call.mode = PersistentListenerMode.EventDefined;
			else if (argument is bool b) { call.mode = PersistentListenerMode.Bool; call.boolArgument = b; }
			else if (argument is int i) { call.mode = PersistentListenerMode.Int; call.intArgument = i; }
			else if (argument is float f) { call.mode = PersistentListenerMode.Float; call.floatArgument = f; }
			else if (argument is string s) { call.mode = PersistentListenerMode.String; call.stringArgument = s; }
			else { call.mode = PersistentListenerMode.Object; call.objectArgument = (Object)argument; }
			Calls.Add(call);
		}

		List<PersistentCall> Calls { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<PersistentCall>()); } }

		public int GetPersistentEventCount() { return Calls.Count; }
		public Object GetPersistentTarget(int index) { return Calls[index].target; }
		public string GetPersistentMethodName(int index) { return Calls[index].methodName; }

		protected void Add(Delegate call) { (m_Listeners ?? (m_Listeners = new List<Delegate>())).Add(call); }
		protected void Remove(Delegate call) { if (m_Listeners != null) m_Listeners.RemoveAll(d => d.Equals(call)); }
		protected Delegate[] Listeners() { return m_Listeners == null ? new Delegate[0] : m_Listeners.ToArray(); }

		// Persistent calls (run first, as in Unity; the caller then runs the runtime listeners).
		protected void InvokePersistent(Type argType, object arg)
		{
			foreach (var call in Calls.ToArray())
			{
				if (call.target == null) continue;   // destroyed or unset
				object value;
				Type paramType;
				switch (call.mode)
				{
					case PersistentListenerMode.EventDefined: value = arg; paramType = argType; break;
					case PersistentListenerMode.Object: value = call.objectArgument; paramType = call.objectArgument != null ? call.objectArgument.GetType() : typeof(Object); break;
					case PersistentListenerMode.Int: value = call.intArgument; paramType = typeof(int); break;
					case PersistentListenerMode.Float: value = call.floatArgument; paramType = typeof(float); break;
					case PersistentListenerMode.String: value = call.stringArgument; paramType = typeof(string); break;
					case PersistentListenerMode.Bool: value = call.boolArgument; paramType = typeof(bool); break;
					default: value = null; paramType = null; break;
				}
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, paramType);
				if (method == null) continue;
				method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, paramType == null ? null : new[] { value }, null);
			}
		}

		static MethodInfo FindMethod(Type type, string name, Type paramType)
		{
			for (; type != null; type = type.BaseType)
			{
				foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (paramType == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(paramType))
						return m;
				}
			}
			return null;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public UnityEvent() { }
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke()
		{
			InvokePersistent(null, null);
			foreach (var listener in Listeners()) ((UnityAction)listener)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0)
		{
			InvokePersistent(typeof(T0), arg0);
			foreach (var listener in Listeners()) ((UnityAction<T0>)listener)(arg0);
		}
	}
}
