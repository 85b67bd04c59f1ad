// Stand-in for Unity's selectable UI controls (the engine is not here): navigation between Selectables, Button clicks, Slider and Dropdown values with their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		public enum Mode { None = 0, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		bool m_Interactable = true;
		Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }

		/// <summary>
		/// Only explicit and automatic modes lead anywhere here; Unity's Navigation also has
		/// horizontal and vertical modes, which this stub's Mode does not define.
		/// </summary>
		public virtual Selectable FindSelectableOnUp()
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnUp;
			if (m_Navigation.mode == Navigation.Mode.Automatic) return FindSelectable(transform.rotation * Vector3.up);
			return null;
		}

		// The active, interactable Selectable lying most nearly in the direction from this one's edge,
		// nearer ones preferred: the best dot(dir, offset) / distance².
		public Selectable FindSelectable(Vector3 dir)
		{
			dir = dir.normalized;
			Vector3 from = transform.position;
			var rt = transform as RectTransform;
			if (rt != null)
			{
				Vector3 local = Quaternion.Inverse(transform.rotation) * dir;
				float reach = Mathf.Max(Mathf.Abs(local.x), Mathf.Abs(local.y));
				Rect r = rt.rect;
				from = transform.TransformPoint(new Vector3(r.center.x + r.width * 0.5f * local.x / reach, r.center.y + r.height * 0.5f * local.y / reach, 0f));
			}
			Selectable best = null;
			float bestScore = 0f;
			foreach (var other in Object.FindObjectsOfType<Selectable>())
			{
				if (other == this || !other.interactable || other.navigation.mode == Navigation.Mode.None) continue;
				var ort = other.transform as RectTransform;
				Vector3 to = ort != null ? other.transform.TransformPoint(new Vector3(ort.rect.center.x, ort.rect.center.y, 0f)) : other.transform.position;
				Vector3 offset = to - from;
				float along = Vector3.Dot(dir, offset);
				if (along <= 0f) continue;
				float score = along / offset.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = other; }
			}
			return best;
		}
	}

	/// <summary>
	/// Nothing in this stub ever invokes onClick, unlike Unity's Button, which invokes it on a
	/// pointer click or submit; code must call onClick.Invoke itself.
	/// </summary>
	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }

		/// <summary>
		/// The range stays at 0 to 1 because this stub has no minValue or maxValue properties and
		/// no whole-number rounding, unlike Unity's Slider.
		/// </summary>
		float m_MinValue = 0f;
		float m_MaxValue = 1f;
		float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Clamped to the range; onValueChanged fires only when the value changes.
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = Mathf.Clamp(value, m_MinValue, m_MaxValue);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			string m_Text;
			public OptionData(string text) { m_Text = text; }
			public string text { get { return m_Text; } set { m_Text = value; } }
		}

		List<OptionData> m_Options = new List<OptionData>();
		int m_Value;
		DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		// Clamped to the options; onValueChanged fires only when the value changes.
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void ClearOptions() { m_Options.Clear(); m_Value = 0; }

		public void AddOptions(List<string> options)
		{
			foreach (var text in options) m_Options.Add(new OptionData(text));
		}
	}
}
