// Stand-in for UniRx's trigger components and UI extensions (UniRx.Triggers, UniRx): pointer/drag streams, lifecycle hooks, Button clicks.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UniRx.Triggers
{
	// Added to a GameObject by TakeUntilDisable and AddTo; the engine calls OnDisable/OnDestroy by name.
	public class ObservableLifecycleTrigger : MonoBehaviour
	{
		[NonSerialized]
		internal Action disabled;
		[NonSerialized]
		internal Action onDestroyed;

		internal static ObservableLifecycleTrigger Of(GameObject gameObject)
		{
			var t = gameObject.GetComponent<ObservableLifecycleTrigger>();
			return t != null ? t : gameObject.AddComponent<ObservableLifecycleTrigger>();
		}

		void OnDisable()
		{
			disabled?.Invoke();
		}

		void OnDestroy()
		{
			disabled?.Invoke();
			var d = onDestroyed;
			onDestroyed = null;
			d?.Invoke();
		}
	}

	/// <summary>
	/// The streams of these triggers never send OnCompleted, because there is no OnDestroy here.
	/// UniRx's trigger components complete their streams when the object is destroyed.
	/// </summary>
	public abstract class ObservablePointerTriggerBase : MonoBehaviour
	{
		[NonSerialized]
		Subject<PointerEventData> events;

		internal IObservable<PointerEventData> Events => events ??= new Subject<PointerEventData>();

		protected void Raise(PointerEventData eventData)
		{
			events?.OnNext(eventData);
		}

		internal static IObservable<PointerEventData> Of<T>(Component component) where T : ObservablePointerTriggerBase
		{
			var t = component.GetComponent<T>();
			return (t != null ? t : component.gameObject.AddComponent<T>()).Events;
		}
	}

	public class ObservablePointerDownTrigger : ObservablePointerTriggerBase, IPointerDownHandler
	{
		public void OnPointerDown(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerUpTrigger : ObservablePointerTriggerBase, IPointerUpHandler
	{
		public void OnPointerUp(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservablePointerClickTrigger : ObservablePointerTriggerBase, IPointerClickHandler
	{
		public void OnPointerClick(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservableBeginDragTrigger : ObservablePointerTriggerBase, IBeginDragHandler
	{
		public void OnBeginDrag(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservableDragTrigger : ObservablePointerTriggerBase, IDragHandler
	{
		public void OnDrag(PointerEventData eventData) { Raise(eventData); }
	}

	public class ObservableEndDragTrigger : ObservablePointerTriggerBase, IEndDragHandler
	{
		public void OnEndDrag(PointerEventData eventData) { Raise(eventData); }
	}

	public static class ObservableTriggerExtensions
	{
		public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservablePointerDownTrigger>(component);
		}

		public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservablePointerUpTrigger>(component);
		}

		public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservablePointerClickTrigger>(component);
		}

		public static IObservable<PointerEventData> OnBeginDragAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservableBeginDragTrigger>(component);
		}

		public static IObservable<PointerEventData> OnDragAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservableDragTrigger>(component);
		}

		public static IObservable<PointerEventData> OnEndDragAsObservable(this Component component)
		{
			return ObservablePointerTriggerBase.Of<ObservableEndDragTrigger>(component);
		}
	}
}

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		// A disposed subscription's listener stays on the button but passes nothing on.
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return new AnonObservable<Unit>(o =>
			{
				var slot = new Slot();
				button.onClick.AddListener(() => { if (!slot.IsDisposed) o.OnNext(Unit.Default); });
				return slot;
			});
		}
	}
}
