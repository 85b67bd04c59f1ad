// Stand-in for Unity's UnityEngine.EventSystems (the engine is not here): the current EventSystem, its selection and whether the pointer is over UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public interface ISelectHandler
	{
		void OnSelect(BaseEventData eventData);
	}

	public class EventSystem : UIBehaviour
	{
		// Enabled event systems; the first one is current.
		static readonly List<EventSystem> systems = new List<EventSystem>();

		[System.NonSerialized] GameObject selected;

		public static EventSystem current
		{
			get
			{
				systems.RemoveAll(s => s == null);
				return systems.Count > 0 ? systems[0] : null;
			}
			set
			{
				systems.Remove(value);
				systems.Insert(0, value);
			}
		}

		public GameObject currentSelectedGameObject { get { return selected; } }

		// Selects the object and sends OnSelect to its ISelectHandler components.
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == this.selected) return;
			this.selected = selected;
			if (selected == null) return;
			var data = new BaseEventData(this);
			foreach (var c in selected.GetComponents<Component>())
			{
				var b = c as Behaviour;
				if (c is ISelectHandler handler && (b == null || b.enabled && b.gameObject.activeInHierarchy))
					handler.OnSelect(data);
			}
		}

		// What the host set with Host.SetPointerOverUI.
		public bool IsPointerOverGameObject() { return UnityHost.Host.pointerOverUI; }
		public bool IsPointerOverGameObject(int pointerId) { return UnityHost.Host.pointerOverUI; }

		void OnEnable() { systems.Add(this); }
		void OnDisable() { systems.Remove(this); }

		internal static void ResetAll() { systems.Clear(); }
	}
}
