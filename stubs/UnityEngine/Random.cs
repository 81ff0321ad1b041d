// Stand-in for Unity's Random (UnityEngine): System.Random underneath, seeded with a fixed value so a run repeats itself.
namespace UnityEngine
{
	public static class Random
	{
		const int FixedSeed = 0;
		const int Steps = 1 << 24;

		static System.Random generator = new System.Random(FixedSeed);

		static Random()
		{
			UnityHost.Player.ResetHooks += ResetState;
		}

		// A float from 0 to 1, both ends included.
		public static float value
		{
			get { return generator.Next(0, Steps + 1) / (float)Steps; }
		}

		// The upper bound is excluded; equal bounds give min.
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return generator.Next(min, max);
			}
			if (min > max)
			{
				return generator.Next(max + 1, min + 1);
			}
			return min;
		}

		// Both bounds are included.
		public static float Range(float min, float max)
		{
			return min + value * (max - min);
		}

		// The host's Reset starts the sequence again from the fixed seed.
		static void ResetState()
		{
			generator = new System.Random(FixedSeed);
		}
	}
}
