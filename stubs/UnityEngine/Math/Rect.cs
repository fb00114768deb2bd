// Stand-in for Unity's Rect (UnityEngine): 2D rectangle from a corner position and a size.
using System;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y)
		{
		}

		public float xMin { get { return x; } set { width += x - value; x = value; } }
		public float yMin { get { return y; } set { height += y - value; y = value; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		// Min edges inside, max edges outside; a negative size counts from the other corner.
		public bool Contains(Vector2 point)
		{
			// Unity's Contains(Vector2) returns false for any point when width or height is
			// negative; this stub measures from the lower corner, so such a rect still contains
			// points.
			var x0 = Mathf.Min(x, x + width);
			var y0 = Mathf.Min(y, y + height);
			return point.x >= x0 && point.x < x0 + Mathf.Abs(width) && point.y >= y0 && point.y < y0 + Mathf.Abs(height);
		}

		public static bool operator ==(Rect a, Rect b) { return a.Equals(b); }
		public static bool operator !=(Rect a, Rect b) { return !a.Equals(b); }

		public bool Equals(Rect other) { return x.Equals(other.x) && y.Equals(other.y) && width.Equals(other.width) && height.Equals(other.height); }
		public override bool Equals(object other) { return other is Rect r && Equals(r); }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}
}
