// Stand-in for Unity's RectTransform (UnityEngine): anchors, pivot and size laid out in screen pixels.
// Stub-only: GetScreenRect() gives the screen-pixel rect (origin bottom-left). A RectTransform without a
// RectTransform parent (the canvas root) covers the whole screen.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition { get; set; }

		internal RectTransform()
		{
		}

		RectTransform ParentRect
		{
			get { return parentField as RectTransform; }
		}

		public Rect rect
		{
			get
			{
				Vector2 size;
				var p = ParentRect;
				if ((object)p == null)
					size = new Vector2(Screen.width, Screen.height);
				else
				{
					var ps = p.rect;
					size = new Vector2(ps.width * (anchorMax.x - anchorMin.x), ps.height * (anchorMax.y - anchorMin.y)) + sizeDelta;
				}
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		// The anchors' reference point in the parent's local space (relative to the parent's pivot).
		Vector2 AnchorReference()
		{
			var p = ParentRect;
			if ((object)p == null)
				return Vector2.zero;
			var pr = p.rect;
			float ax = anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x;
			float ay = anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y;
			return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
		}

		public override Vector3 localPosition
		{
			get
			{
				if ((object)ParentRect == null)
					return localPositionField;
				var a = AnchorReference() + anchoredPosition;
				return new Vector3(a.x, a.y, localPositionField.z);
			}
			set
			{
				localPositionField = value;
				anchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
			}
		}

		// A point of this rect's local space in screen pixels (rotation ignored).
		internal Vector2 ScreenPoint(Vector2 local)
		{
			var p = ParentRect;
			if ((object)p == null)
				return new Vector2(pivot.x * Screen.width + local.x, pivot.y * Screen.height + local.y);
			var lp = localPosition;
			return p.ScreenPoint(new Vector2(lp.x + localScale.x * local.x, lp.y + localScale.y * local.y));
		}

		public Rect GetScreenRect()
		{
			var r = rect;
			var a = ScreenPoint(new Vector2(r.xMin, r.yMin));
			var b = ScreenPoint(new Vector2(r.xMax, r.yMax));
			return new Rect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y));
		}
	}
}
