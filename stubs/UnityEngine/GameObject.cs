// Stand-in for Unity's GameObject (the engine is not here): components, active state, scene; lifecycle messages go through Engine.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal SceneData m_Scene;   // null: a prefab (or made before any scene), outside every scene
		[NonSerialized] Transform m_Transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, Engine.building ?? Engine.active, new Transform()) { }

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, SceneData scene, Transform transform)
		{
			m_Name = name;
			m_Scene = scene;
			Engine.objects.Add(this);
			Attach(transform);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public Scene scene { get { return new Scene(m_Scene); } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.gameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		// In a loaded scene (not a prefab, not a scene whose builder is still running): gets messages.
		internal bool IsLive { get { return !m_Destroyed && m_Scene != null && m_Scene.loaded; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
				if (GetComponent(r.m_Type) == null) AddComponent(r.m_Type);
			if (type == typeof(RectTransform))
			{
				if (!(m_Transform is RectTransform)) ReplaceTransform(new RectTransform());
				return m_Transform;
			}
			Type single = null;
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				if (t.IsDefined(typeof(DisallowMultipleComponent), false)) single = t;
			if (single != null && GetComponent(single) != null)
			{
				Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because it doesn't allow multiple components of the same type.");
				return null;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Engine.FillSerialized(c, 0);
			Attach(c);
			Engine.SyncComponent(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			if (c is Transform t && m_Transform == null) m_Transform = t;
			m_Components.Add(c);
		}

		// AddComponent<RectTransform>(): the new transform takes the old one's place, parent and children.
		void ReplaceTransform(RectTransform rt)
		{
			Transform old = m_Transform;
			rt.m_GameObject = this;
			rt.m_Parent = old.m_Parent;
			rt.localPosition = old.m_LocalPosition;
			rt.m_LocalRotation = old.m_LocalRotation;
			rt.m_LocalScale = old.m_LocalScale;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rt.m_Children) child.m_Parent = rt;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}

		internal void SetSceneRecursive(SceneData s)
		{
			m_Scene = s;
			foreach (Transform child in m_Transform.m_Children) child.gameObject.SetSceneRecursive(s);
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t) return t;
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		// Depth first, this object first; inactive objects are skipped unless includeInactive.
		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components)
				if (c is T t) found.Add(t);
			foreach (Transform child in go.m_Transform.m_Children)
				Collect(child.gameObject, includeInactive, found);
		}
	}
}
