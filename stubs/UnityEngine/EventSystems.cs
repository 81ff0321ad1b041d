// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, the current EventSystem, pointer events and the EventTrigger that a scene wires to them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start()
		{
		}
	}

	public class EventSystem : UIBehaviour
	{
		// Set by the EventSystem that was enabled last; null when there is none.
		public static EventSystem current;

		static EventSystem()
		{
			UnityHost.Player.ResetHooks += () => current = null;
		}

		GameObject selected;

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}
	}

	public class BaseEventData
	{
		readonly EventSystem eventSystem;

		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public enum EventTriggerType
	{
		PointerDown = 2,
		PointerUp = 3
	}

	// A control whose pointer events call the handlers wired to them in the inspector.
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[Serializable]
		public class TriggerEvent : UnityEventBase
		{
			public void Invoke(BaseEventData eventData)
			{
				InvokePersistentCalls();
			}
		}

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers = new List<Entry>();

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerDown, eventData);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			Execute(EventTriggerType.PointerUp, eventData);
		}

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers)
			{
				if (entry.eventID == id && entry.callback != null)
				{
					entry.callback.Invoke(eventData);
				}
			}
		}
	}
}
