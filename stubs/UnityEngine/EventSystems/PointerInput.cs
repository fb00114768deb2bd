// Stub-only (no Unity counterpart): the player's pointer, dispatched to handlers as Unity's event system does.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public static class PointerInput
	{
		// Down, Click and BeginDrag first test the hit; Up, DragTo and EndDrag go to the pressed or dragged object
		// as Unity's do, so they only need a live target.
		public static bool Down(GameObject target, Vector2 screenPos)
		{
			if (!IsHit(target, screenPos))
			{
				return false;
			}
			Send<IPointerDownHandler>(target, Data(screenPos, Vector2.zero), (h, e) => h.OnPointerDown(e));
			return true;
		}

		public static bool Up(GameObject target, Vector2 screenPos)
		{
			if (target == null)
			{
				return false;
			}
			Send<IPointerUpHandler>(target, Data(screenPos, Vector2.zero), (h, e) => h.OnPointerUp(e));
			return true;
		}

		public static bool Click(GameObject target, Vector2 screenPos)
		{
			if (!IsHit(target, screenPos))
			{
				return false;
			}
			PointerEventData data = Data(screenPos, Vector2.zero);
			Send<IPointerDownHandler>(target, data, (h, e) => h.OnPointerDown(e));
			Send<IPointerUpHandler>(target, data, (h, e) => h.OnPointerUp(e));
			Send<IPointerClickHandler>(target, data, (h, e) => h.OnPointerClick(e));
			return true;
		}

		public static bool BeginDrag(GameObject target, Vector2 screenPos)
		{
			if (!IsHit(target, screenPos))
			{
				return false;
			}
			Send<IBeginDragHandler>(target, Data(screenPos, Vector2.zero), (h, e) => h.OnBeginDrag(e));
			return true;
		}

		public static bool DragTo(GameObject target, Vector2 screenPos, Vector2 delta)
		{
			if (target == null)
			{
				return false;
			}
			Send<IDragHandler>(target, Data(screenPos, delta), (h, e) => h.OnDrag(e));
			return true;
		}

		public static bool EndDrag(GameObject target, Vector2 screenPos)
		{
			if (target == null)
			{
				return false;
			}
			Send<IEndDragHandler>(target, Data(screenPos, Vector2.zero), (h, e) => h.OnEndDrag(e));
			return true;
		}

		public static Vector2 ScreenCenter(GameObject target)
		{
			RectTransform rt = target.transform as RectTransform;
			if (rt != null)
			{
				return rt.GetScreenRect().center;
			}
			Camera cam = Camera.main;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(target.transform.position) : Vector2.zero;
		}

		// Active in hierarchy; its Graphics (if any) take raycasts; every raycast filter and CanvasGroup on it and its
		// parents lets the point through; and the topmost Graphic that takes the point (the last in hierarchy order
		// under the same root) is the target's or one of its children's, so a Graphic drawn over it blocks it.
		private static bool IsHit(GameObject target, Vector2 screenPos)
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			Graphic[] graphics = target.GetComponents<Graphic>();
			if (graphics.Length > 0 && Array.TrueForAll(graphics, g => !g.enabled || !g.raycastTarget))
			{
				return false;
			}
			if (!LetsThrough(target.transform, screenPos))
			{
				return false;
			}
			Graphic top = null;
			foreach (Graphic g in target.transform.root.GetComponentsInChildren<Graphic>())
			{
				if (g.enabled && g.raycastTarget && g.rectTransform.GetScreenRect().Contains(screenPos) && LetsThrough(g.transform, screenPos))
				{
					top = g;
				}
			}
			for (Transform t = top != null ? top.transform : null; t != null; t = t.parent)
			{
				if (t == target.transform)
				{
					return true;
				}
			}
			return top == null;
		}

		private static bool LetsThrough(Transform from, Vector2 screenPos)
		{
			for (Transform t = from; t != null; t = t.parent)
			{
				foreach (Component c in t.GetComponents<Component>())
				{
					if (c is Behaviour b && !b.enabled)
					{
						continue;
					}
					if (c is CanvasGroup group && !group.blocksRaycasts)
					{
						return false;
					}
					if (c is ICanvasRaycastFilter filter && !filter.IsRaycastLocationValid(screenPos, null))
					{
						return false;
					}
				}
			}
			return true;
		}

		private static PointerEventData Data(Vector2 screenPos, Vector2 delta)
		{
			return new PointerEventData(EventSystem.current)
			{
				position = screenPos,
				delta = delta,
				pointerId = 0,
				button = PointerEventData.InputButton.Left
			};
		}

		// The handlers of type T on the target, else on its nearest parent that has one; disabled ones are skipped.
		private static void Send<T>(GameObject target, PointerEventData data, Action<T, PointerEventData> call) where T : class, IEventSystemHandler
		{
			for (Transform t = target.transform; t != null; t = t.parent)
			{
				var handlers = new List<T>();
				foreach (Component c in t.GetComponents<Component>())
				{
					if (c is T h && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy)
					{
						handlers.Add(h);
					}
				}
				if (handlers.Count > 0)
				{
					foreach (T h in handlers)
					{
						call(h, data);
					}
					return;
				}
			}
		}
	}
}
