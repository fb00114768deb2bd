// Stand-in for Unity's Image (UnityEngine.UI): sprite and image type holder, no rendering.
namespace UnityEngine.UI
{
	public class Image : Graphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public Sprite sprite { get; set; }
		public Type type { get; set; }
	}
}
