// Stand-in for Unity's event system (UnityEngine.EventSystems): UIBehaviour, EventSystem, pointer event data, pointer down/click handler interfaces and EventTrigger.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	// Unity's EventTrigger runs its inspector-set entries here; none are set in this stand-in, so
	// the handlers do nothing unless a subclass overrides them.
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
	{
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerClick(PointerEventData eventData) { }
	}
}
