// Stand-in for UnityEngine.Random (Unity engine, not available outside Unity): only the members the game uses, backed by System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Rng = new System.Random(s_Seed);

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Rng = new System.Random(seed);
		}

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		// Uniform in [0, 1], both ends included as in Unity.
		public static float value { get { return s_Rng.Next(0x1000001) / (float)0x1000000; } }

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// max exclusive; when max < min the result lies in (max, min] as in Unity.
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
			{
				return (int)(minInclusive + s_Rng.NextInt64((long)maxExclusive - minInclusive));
			}
			if (minInclusive > maxExclusive)
			{
				return (int)(minInclusive - s_Rng.NextInt64((long)minInclusive - maxExclusive));
			}
			return minInclusive;
		}
	}
}
