// Stand-in for Unity's Random (UnityEngine): seedable random numbers backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		// In [0, 1], both ends included.
		public static float value
		{
			get { return (float)(rng.Next() / (double)(int.MaxValue - 1)); }
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded; returns min when the range is empty.
		public static int Range(int min, int max)
		{
			return max > min ? rng.Next(min, max) : min;
		}
	}
}
