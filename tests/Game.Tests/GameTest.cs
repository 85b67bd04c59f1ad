using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityHost;

// The game keeps statics (instance, Sett.ings, SaveGame): tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: resets the Unity stand-in and puts the game's statics back to their values at
/// the first test, as a fresh start of the game would find them.
/// </summary>
public abstract class GameTest : IDisposable
{
	static List<KeyValuePair<FieldInfo, object>> statics;

	protected GameTest()
	{
		Start(null);
	}

	/// <summary>
	/// A second start of the game, as a new process would make it, on the data folder of the first.
	/// </summary>
	public static void SecondStart()
	{
		Start(Host.dataFolder);
	}

	static void Start(string dataFolder)
	{
		Host.Reset(dataFolder);
		if (statics == null)
		{
			statics = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Type t in typeof(LevelManager).Assembly.GetTypes())
			{
				if (t.IsGenericTypeDefinition) continue;
				RuntimeHelpers.RunClassConstructor(t.TypeHandle);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsLiteral)
						statics.Add(new KeyValuePair<FieldInfo, object>(f, f.GetValue(null)));
			}
		}
		foreach (var s in statics)
		{
			object v = s.Value;
			if (v is IList list && !list.IsFixedSize) list.Clear();
			else if (v is IDictionary dictionary) dictionary.Clear();
			else if (v is UnityEventBase) v = Activator.CreateInstance(v.GetType());
			s.Key.SetValue(null, v);
		}
	}

	public virtual void Dispose()
	{
		Host.Reset();
	}
}
