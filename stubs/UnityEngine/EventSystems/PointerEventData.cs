// Stand-in for Unity's PointerEventData and the pointer handler interfaces (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		/// <summary>
		/// The event system argument is dropped in this stub, unlike Unity's PointerEventData,
		/// which keeps it through its BaseEventData base.
		/// </summary>
		public PointerEventData(EventSystem eventSystem)
		{
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public int pointerId { get; set; }
		public InputButton button { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
