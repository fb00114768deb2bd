// Stand-in for Unity's Time (UnityEngine): advanced by Engine.RunFrame.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float timeScale
		{
			get { return scale; }
			set { scale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			// The frame time is used as given, with no cap, unlike Unity, which limits deltaTime
			// by Time.maximumDeltaTime.
			deltaTime = dt * scale;
			time += deltaTime;
			unscaledTime += dt;
			frameCount++;
		}

		internal static void ResetState()
		{
			scale = 1f;
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
			frameCount = 0;
		}
	}
}
