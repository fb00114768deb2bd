// Stand-in for Unity's Text (UnityEngine.UI) and TextAnchor (UnityEngine): a monospace text mesh handed to mesh effects, no rendering.
namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}

namespace UnityEngine.UI
{
	// Layout: four vertices (top-left, top-right, bottom-right, bottom-left) for every character of the string,
	// rich-text tags and line breaks included (those as zero-width quads at the pen). Cells are fontSize/2 wide and
	// fontSize high, from the top-left of the rect in local coordinates; a character that would pass the rect's
	// width wraps to the next line. Alignment is not applied.
	public class Text : Graphic
	{
		private static readonly string[] RichTags = { "b", "i", "color", "size" };

		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment;
		[SerializeField] private bool m_RichText = true;

		private Rect m_BuiltRect;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text != value)
				{
					m_Text = value ?? "";
					Rebuild();
				}
			}
		}

		public Font font
		{
			get { return m_Font; }
			set { m_Font = value; }
		}

		public int fontSize
		{
			get { return m_FontSize; }
			set
			{
				m_FontSize = value;
				Rebuild();
			}
		}

		public TextAnchor alignment
		{
			get { return m_Alignment; }
			set { m_Alignment = value; }
		}

		protected virtual void OnEnable()
		{
			Rebuild();
		}

		// The canvas update: a changed rect rebuilds the mesh.
		protected virtual void LateUpdate()
		{
			if (rectTransform != null && rectTransform.rect != m_BuiltRect)
			{
				Rebuild();
			}
		}

		private void Rebuild()
		{
			if (rectTransform == null)
			{
				return;
			}
			Rect r = m_BuiltRect = rectTransform.rect;
			float cw = m_FontSize * 0.5f;
			int columns = Mathf.Max(1, (int)(r.width / cw + 0.001f));
			var vh = new VertexHelper();
			int col = 0;
			int line = 0;
			string s = m_Text ?? "";
			for (int i = 0; i < s.Length; i++)
			{
				int tagEnd = m_RichText ? TagEnd(s, i) : -1;
				if (tagEnd >= 0)
				{
					for (; i <= tagEnd; i++)
					{
						AddQuad(vh, r, col, line, 0f);
					}
					i--;
				}
				else if (s[i] == '\n')
				{
					AddQuad(vh, r, col, line, 0f);
					col = 0;
					line++;
				}
				else
				{
					if (col >= columns)
					{
						col = 0;
						line++;
					}
					AddQuad(vh, r, col, line, 1f);
					col++;
				}
			}
			foreach (var effect in GetComponents<BaseMeshEffect>())
			{
				if (effect.enabled)
				{
					effect.ModifyMesh(vh);
				}
			}
		}

		private void AddQuad(VertexHelper vh, Rect r, int col, int line, float width)
		{
			float cw = m_FontSize * 0.5f;
			float x0 = r.xMin + col * cw;
			float x1 = x0 + width * cw;
			float top = r.yMax - line * m_FontSize;
			float bottom = top - m_FontSize;
			vh.AddVert(new UIVertex { position = new Vector3(x0, top, 0f) });
			vh.AddVert(new UIVertex { position = new Vector3(x1, top, 0f) });
			vh.AddVert(new UIVertex { position = new Vector3(x1, bottom, 0f) });
			vh.AddVert(new UIVertex { position = new Vector3(x0, bottom, 0f) });
		}

		// Index of the '>' closing a rich-text tag (<b>, </i>, <color=#ff0000>, <size=20>...) that starts at i, else -1.
		private static int TagEnd(string s, int i)
		{
			if (s[i] != '<')
			{
				return -1;
			}
			int end = s.IndexOf('>', i);
			if (end < 0)
			{
				return -1;
			}
			string tag = s.Substring(i + 1, end - i - 1).TrimStart('/');
			int eq = tag.IndexOf('=');
			string name = eq >= 0 ? tag.Substring(0, eq) : tag;
			return System.Array.IndexOf(RichTags, name) >= 0 ? end : -1;
		}
	}
}
