// Stand-in for Unity's RectTransformUtility (UnityEngine): screen point to a rect's local point, screen-space canvases.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// Local point relative to the rect's pivot, in the rect's own units (screen pixels scaled by rect/screen size).
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Rect screen = rect.GetScreenRect();
			Rect local = rect.rect;
			Vector2 pivot = rect.pivot;
			float sx = screen.width != 0f ? local.width / screen.width : 1f;
			float sy = screen.height != 0f ? local.height / screen.height : 1f;
			localPoint = new Vector2((screenPoint.x - screen.x - pivot.x * screen.width) * sx, (screenPoint.y - screen.y - pivot.y * screen.height) * sy);
			return true;
		}
	}
}
