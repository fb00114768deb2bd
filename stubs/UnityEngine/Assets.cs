// Stand-in for Unity's asset types (UnityEngine): textures, sprites, fonts, text assets.
namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Texture2D : Texture
	{
		readonly Color[] pixels;

		// Stub-only setter: imported textures without Read/Write are not readable.
		public bool isReadable { get; set; } = true;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = Color.white;
		}

		int Index(int x, int y)
		{
			return ((y % height) + height) % height * width + ((x % width) + width) % width;
		}

		public Color GetPixel(int x, int y)
		{
			if (!isReadable)
				throw new UnityException("Texture '" + name + "' is not readable, the texture memory can not be accessed from scripts.");
			return pixels[Index(x, y)];
		}

		/// <summary>
		/// Here only GetPixel checks isReadable, so writing to a texture that is not readable
		/// succeeds. Unity throws for SetPixel as it does for GetPixel.
		/// </summary>
		public void SetPixel(int x, int y, Color color)
		{
			pixels[Index(x, y)] = color;
		}
	}

	public enum SpriteMeshType
	{
		FullRect,
		Tight
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get; private set; }
		public Vector4 border { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight, Vector4 border = default(Vector4))
		{
			return new Sprite { texture = texture, rect = rect, textureRect = rect, border = border, name = texture != null ? texture.name : "" };
		}
	}

	public sealed class Font : Object
	{
	}

	public sealed class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(byte[] bytes)
		{
			data = bytes;
		}

		public string text
		{
			get { return System.Text.Encoding.UTF8.GetString(data); }
		}
	}
}
