// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, the current EventSystem and pointer events.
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
}
