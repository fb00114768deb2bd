// Stand-in for Unity's RectTransform (UnityEngine): anchors, pivot and size laid out in screen pixels.
// Stub-only: GetScreenRect() gives the screen-pixel rect (origin bottom-left). A RectTransform without a
// RectTransform parent (the canvas root) covers the whole screen.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 anchorMinField = new Vector2(0.5f, 0.5f);
		internal Vector2 anchorMaxField = new Vector2(0.5f, 0.5f);
		internal Vector2 pivotField = new Vector2(0.5f, 0.5f);
		internal Vector2 sizeDeltaField = new Vector2(100f, 100f);
		internal Vector2 anchoredPositionField;

		internal RectTransform()
		{
		}

		RectTransform ParentRect
		{
			get { return parentField as RectTransform; }
		}

		public Vector2 anchorMin
		{
			get { return anchorMinField; }
			set { anchorMinField = value; }
		}

		public Vector2 anchorMax
		{
			get { return anchorMaxField; }
			set { anchorMaxField = value; }
		}

		public Vector2 pivot
		{
			get { return pivotField; }
			set { pivotField = value; }
		}

		public Vector2 sizeDelta
		{
			get { return sizeDeltaField; }
			set { sizeDeltaField = value; }
		}

		public Vector2 anchoredPosition
		{
			get { return anchoredPositionField; }
			set { anchoredPositionField = value; }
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
					size = new Vector2(ps.width * (anchorMaxField.x - anchorMinField.x), ps.height * (anchorMaxField.y - anchorMinField.y)) + sizeDeltaField;
				}
				return new Rect(-pivotField.x * size.x, -pivotField.y * size.y, size.x, size.y);
			}
		}

		// The anchors' reference point in the parent's local space (relative to the parent's pivot).
		Vector2 AnchorReference()
		{
			var p = ParentRect;
			if ((object)p == null)
				return Vector2.zero;
			var pr = p.rect;
			float ax = anchorMinField.x + (anchorMaxField.x - anchorMinField.x) * pivotField.x;
			float ay = anchorMinField.y + (anchorMaxField.y - anchorMinField.y) * pivotField.y;
			return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
		}

		internal override Vector3 LocalPosition
		{
			get
			{
				if ((object)ParentRect == null)
					return localPositionField;
				var a = AnchorReference() + anchoredPositionField;
				return new Vector3(a.x, a.y, localPositionField.z);
			}
			set
			{
				localPositionField = value;
				anchoredPositionField = new Vector2(value.x, value.y) - AnchorReference();
			}
		}

		// A point of this rect's local space in screen pixels (rotation ignored).
		internal Vector2 ScreenPoint(Vector2 local)
		{
			var p = ParentRect;
			if ((object)p == null)
				return new Vector2(pivotField.x * Screen.width + local.x, pivotField.y * Screen.height + local.y);
			var lp = LocalPosition;
			return p.ScreenPoint(new Vector2(lp.x + localScaleField.x * local.x, lp.y + localScaleField.y * local.y));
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
