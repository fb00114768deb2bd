// Stand-in for Unity's Screen (UnityEngine): a fixed-size screen, 1280x720 at 160 dpi unless the player sets it.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; } = 1280;
		public static int height { get; } = 720;
		public static float dpi { get; private set; } = 160f;

		// Stub-only.
		public static void SetDpi(float dpi)
		{
			Screen.dpi = dpi;
		}

		internal static void ResetState()
		{
			dpi = 160f;
		}
	}
}
