// Stand-in for Unity's Transform (the engine is not here): parent/children hierarchy, local TRS and world values from the parent chain.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		/// <summary>
		/// Unlike Unity, this stub has no public localRotation or localEulerAngles. Local rotation
		/// changes only through rotation, eulerAngles, Rotate and SetParent.
		/// </summary>
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

		public virtual Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		// Product of the scales up the chain (exact without rotation, as Unity's is an approximation too).
		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;
			return m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
			return new Vector3(v.x / m_LocalScale.x, v.y / m_LocalScale.y, v.z / m_LocalScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		// Around the object's own axis.
		public void Rotate(Vector3 axis, float angle)
		{
			rotation = rotation * Quaternion.AngleAxis(angle, axis);
		}

		public Transform parent { get { return m_Parent; } set { SetParent(value); } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
				gameObject.SetSceneRecursive(parent.gameObject.m_Scene);
			}
			if (worldPositionStays)
			{
				rotation = rot;
				position = pos;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				m_LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Engine.Sync(gameObject);
		}

		public int childCount { get { return m_Children.Count; } }
		/// <summary>
		/// A bad index throws the list's ArgumentOutOfRangeException, not Unity's "Transform child
		/// out of bounds" exception.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		// Path of child names separated by '/', inactive children included.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		/// <summary>
		/// A root object reports 0 here, while Unity gives its index among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return m_Parent == null ? 0 : m_Parent.m_Children.IndexOf(this); }

		public void SetSiblingIndex(int index)
		{
			// Root objects are left in place here, while Unity reorders them among the scene's
			// roots.
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Insert(Math.Max(0, Math.Min(index, m_Parent.m_Children.Count)), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
	}
}
