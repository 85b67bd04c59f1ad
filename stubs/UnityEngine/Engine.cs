// Core of the Unity stand-in (the engine is not here): objects and scenes, messages by reflection, the frame loop, coroutines, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();   // every GameObject not destroyed, prefabs included
		internal static readonly List<SceneData> scenes = new List<SceneData>();      // loaded scenes (not the DontDestroyOnLoad one)
		internal static readonly Dictionary<string, Action> registered = new Dictionary<string, Action>();
		internal static SceneData active, building, dontDestroyScene;
		internal static readonly List<KeyValuePair<Object, double>> pendingDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<KeyValuePair<string, LoadSceneMode>> pendingLoads = new List<KeyValuePair<string, LoadSceneMode>>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		internal static double time, levelLoadTime;
		internal static float deltaTime;
		internal static int frameCount;
		static bool inFrame, inEndOfFrame;

		internal sealed class InvokeCall
		{
			internal MonoBehaviour target;
			internal string method;
			internal double due;
		}

		const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
		static readonly object[] noArgs = new object[0];

		static Engine() { Reset(); }

		// ---- messages ----

		// A method declared on the type or a base, public or not, with that many parameters.
		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(AllInstance))
					if (m.Name == name && m.GetParameters().Length == parameterCount) return m;
			return null;
		}

		internal static void Send(Behaviour b, string message, params object[] args)
		{
			MethodInfo m;
			if (!messages.TryGetValue((b.GetType(), message), out m))
				messages[(b.GetType(), message)] = m = FindMethod(b.GetType(), message, args.Length);
			if (m != null) Call(b, m, args);
		}

		// An exception is logged and the frame goes on, as in Unity.
		static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args.Length == 0 ? null : args, null); }
			catch (Exception e) { Debug.LogException(e); }
		}

		// To every awake Behaviour of the active objects in loaded scenes.
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (GameObject go in objects.ToArray())
				if (go.IsLive && go.activeInHierarchy)
					foreach (Component c in go.m_Components.ToArray())
						if (c is Behaviour b && b.m_Awoken && !b.m_Destroyed) Send(b, message, args);
		}

		// ---- lifecycle ----

		// Brings the object tree's Awake/OnEnable/OnDisable state in line with its active/enabled flags.
		internal static void Sync(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray()) SyncComponent(c);
			foreach (Transform child in go.transform.m_Children.ToArray()) Sync(child.gameObject);
		}

		internal static void SyncComponent(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || b.m_Destroyed) return;
			GameObject go = b.m_GameObject;
			if (!b.m_Awoken && go.IsLive && go.activeInHierarchy)
			{
				b.m_Awoken = true;
				Send(b, "Awake");
			}
			bool live = go.IsLive && go.activeInHierarchy;
			bool want = live && b.m_Awoken && b.enabled && !b.m_Destroyed;
			if (want && !b.m_EnableSent)
			{
				b.m_EnableSent = true;
				Send(b, "OnEnable");
			}
			else if (!want && b.m_EnableSent)
			{
				b.m_EnableSent = false;
				Send(b, "OnDisable");
			}
			if (!live && b is MonoBehaviour mb) StopCoroutines(mb);
		}

		// ---- frame loop ----

		internal static void Frame(float dt)
		{
			frameCount++;
			deltaTime = dt;
			time += dt;
			inFrame = true;
			foreach (Behaviour b in Running())
				if (!b.m_Started && Ready(b)) { b.m_Started = true; Send(b, "Start"); }
			foreach (Behaviour b in Running())
				if (b.m_Started && Ready(b)) Send(b, "Update");
			RunInvokes();
			RunCoroutines();
			foreach (Behaviour b in Running())
				if (b.m_Started && Ready(b)) Send(b, "LateUpdate");
			inEndOfFrame = true;
			RunCoroutines();
			inEndOfFrame = false;
			FlushDestroys();
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				LoadNow(load.Key, load.Value);
			}
			Input.EndFrame();
			inFrame = false;
		}

		static bool Ready(Behaviour b) { return b.m_EnableSent && !b.m_Destroyed && b.m_GameObject.IsLive; }

		static List<Behaviour> Running()
		{
			var list = new List<Behaviour>();
			foreach (GameObject go in objects)
				if (go.IsLive)
					foreach (Component c in go.m_Components)
						if (c is Behaviour b && b.m_EnableSent) list.Add(b);
			return list;
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in invokes.ToArray())
			{
				if (call.due > time) continue;
				invokes.Remove(call);
				if (call.target.m_Destroyed) continue;
				MethodInfo m = FindMethod(call.target.GetType(), call.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
				else Call(call.target, m, noArgs);
			}
		}

		// After the Updates: routines waiting for a frame, for seconds or for another routine; at the end of the frame: WaitForEndOfFrame.
		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				bool ready = inEndOfFrame
					? c.atEndOfFrame && c.endFrame <= frameCount
					: !c.atEndOfFrame && frameCount >= c.readyFrame && time >= c.readyTime && (c.waitFor == null || c.waitFor.done);
				if (ready) Resume(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Resume(Coroutine c)
		{
			c.atEndOfFrame = false;
			c.waitFor = null;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; break; }
				if (c.done) break;   // stopped from inside
				if (!moved)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine other)
				{
					if (other.done) continue;
					c.waitFor = other;
					c.readyFrame = 0;
					c.readyTime = 0;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					c.atEndOfFrame = true;
					c.endFrame = inFrame && !inEndOfFrame ? frameCount : frameCount + 1;
					return;
				}
				c.readyFrame = frameCount + 1;
				c.readyTime = y is WaitForSeconds w ? time + w.m_Seconds : 0;
				return;
			}
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)mb) c.done = true;
		}

		// ---- destroy ----

		internal static void FlushDestroys()
		{
			while (true)
			{
				var due = pendingDestroys.FindAll(p => p.Value <= time);
				if (due.Count == 0) return;
				pendingDestroys.RemoveAll(p => p.Value <= time);
				foreach (var p in due) DestroyNow(p.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				var all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is Behaviour b && b.m_EnableSent) { b.m_EnableSent = false; Send(b, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c is Behaviour b && b.m_Awoken) Send(b, "OnDestroy");
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components) { Forget(c); c.m_Destroyed = true; }
					g.m_Destroyed = true;
					objects.Remove(g);
				}
				Transform parent = go.transform.m_Parent;
				if (parent != null) parent.m_Children.Remove(go.transform);
			}
			else if (obj is Component comp)
			{
				if (comp is Transform)
				{
					Debug.LogError("Can't destroy the Transform of '" + comp.name + "'; destroy the GameObject instead.");
					return;
				}
				if (comp is Behaviour b)
				{
					if (b.m_EnableSent) { b.m_EnableSent = false; Send(b, "OnDisable"); }
					if (b.m_Awoken) Send(b, "OnDestroy");
				}
				comp.m_GameObject.m_Components.Remove(comp);
				Forget(comp);
				comp.m_Destroyed = true;
			}
			else obj.m_Destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_Children) CollectTree(child.gameObject, all);
		}

		static void Forget(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			StopCoroutines(mb);
			invokes.RemoveAll(i => i.target == (object)mb);
		}

		// ---- scenes ----

		// Single: every object outside the DontDestroyOnLoad scene (and outside prefabs) is destroyed first.
		// Awake/OnEnable of the new objects wait until the builder returns; then sceneLoaded.
		internal static void LoadNow(string name, LoadSceneMode mode)
		{
			Action build;
			if (!registered.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: the host has not registered it.");
				return;
			}
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.m_Destroyed && go.m_Scene != null && go.m_Scene != dontDestroyScene && go.transform.m_Parent == null)
						DestroyNow(go);
				foreach (SceneData s in scenes) s.loaded = false;
				scenes.Clear();
			}
			var scene = new SceneData(name);
			scenes.Add(scene);
			if (mode == LoadSceneMode.Single)
			{
				active = scene;
				levelLoadTime = time;
			}
			SceneData outer = building;
			building = scene;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			building = outer;
			scene.loaded = true;
			foreach (GameObject go in objects.ToArray())
				if (go.m_Scene == scene && go.transform.m_Parent == null) Sync(go);
			try { SceneManager.RaiseSceneLoaded(new Scene(scene), mode); }
			catch (Exception e) { Debug.LogException(e); }
			FlushDestroys();
		}

		// ---- instantiate ----

		internal static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>();
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object copy = (Object)New(original.GetType());
				CopyFields(original, copy, original.GetType(), map);
				copy.m_Name = original.name + "(Clone)";
				return copy;
			}
			SceneData scene = parent != null ? parent.gameObject.m_Scene : building ?? active;
			GameObject root = CloneTree(src, scene, map);
			root.m_Name = src.m_Name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c) CopyFields(c, pair.Value, c.GetType(), map);
			if (parent != null)
			{
				root.transform.m_Parent = parent;
				parent.m_Children.Add(root.transform);
			}
			if (place)
			{
				root.transform.rotation = rotation;
				root.transform.position = position;
			}
			Sync(root);
			return map[original];
		}

		// The objects and empty components, without messages; fields are copied once the whole map is known.
		static GameObject CloneTree(GameObject src, SceneData scene, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.m_Name, scene, src.transform is RectTransform ? new RectTransform() : new Transform());
			dst.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = dst;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component copy = c is Transform ? dst.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (copy != dst.transform) dst.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in src.transform.m_Children)
			{
				GameObject cc = CloneTree(child.gameObject, scene, map);
				cc.transform.m_Parent = dst.transform;
				dst.transform.m_Children.Add(cc.transform);
			}
			return dst;
		}

		// Stand-in types: every field not [NonSerialized]; game types: public or [SerializeField] ones, not readonly.
		static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AllInstance))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (t.Assembly != stubs && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		// Objects of the copied tree become their copies; arrays, lists, structs and [Serializable] classes are copied deeply.
		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			// A null value stays null on the clone, whereas in Unity a serialised string, array,
			// list or [Serializable] class field cannot hold null, so its clone there gets an
			// empty string, an empty collection or a new object.
			if (v == null) return null;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			// A delegate is handed to the clone as the same instance; Unity does not serialise
			// delegate fields, so its Instantiate leaves them on the clone as the clone's own
			// constructor set them.
			if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) r.Add(CopyValue(item, map));
				return r;
			}
			// Values of core-library types, such as a Dictionary, and of classes without
			// [Serializable] are shared with the original here; Unity's serialiser skips such
			// fields, so its clone keeps what its own constructor gave them.
			if (t.Assembly == typeof(object).Assembly || !(t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))) return v;
			object copy = t.IsValueType ? v : New(t);
			CopyFields(v, copy, t, map);
			return copy;
		}

		// As Unity's serialiser does for a new component: serialised fields left null become empty strings,
		// empty arrays and lists, and new [Serializable] objects (UnityEvents among them).
		internal static void FillSerialized(object o, int depth)
		{
			for (Type t = o.GetType(); t != null && t.Assembly != stubs && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(AllInstance))
				{
					if (f.GetValue(o) != null || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
					{
						object v = New(ft);
						if (ft.Assembly != stubs) FillSerialized(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}

		static object New(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}

		// ---- reset ----

		// Live objects get OnDisable/OnDestroy; then every object, scene, routine and pending call is forgotten.
		internal static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.IsLive && go.transform.m_Parent == null) DestroyNow(go);
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components) c.m_Destroyed = true;
				go.m_Destroyed = true;
			}
			objects.Clear();
			scenes.Clear();
			registered.Clear();
			pendingDestroys.Clear();
			pendingLoads.Clear();
			coroutines.Clear();
			invokes.Clear();
			building = null;
			dontDestroyScene = new SceneData("DontDestroyOnLoad") { loaded = true };
			active = new SceneData("") { loaded = true };   // Unity's untitled scene until the host loads one
			scenes.Add(active);
			time = levelLoadTime = 0;
			deltaTime = 0;
			frameCount = 0;
			SceneManager.ClearEvents();
		}
	}
}
