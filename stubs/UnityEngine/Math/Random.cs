// Stand-in for Unity's Random (UnityEngine is not on this machine): one seeded generator for the game.

namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Generator = new System.Random();

		// Restarts the sequence: the same seed gives the same numbers.
		public static void InitState(int seed)
		{
			s_Generator = new System.Random(seed);
		}

		// 0 to 1, both ends included.
		public static float value
		{
			get { return s_Generator.Next(0, 16777217) / 16777216f; }
		}

		// Both ends included; swapped ends work the same.
		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		// Max excluded; equal ends give min; with min above max the result lies in (max, min].
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive < maxExclusive)
				return minInclusive + (int)(Next() % (uint)(maxExclusive - minInclusive));
			if (minInclusive > maxExclusive)
				return minInclusive - (int)(Next() % (uint)(minInclusive - maxExclusive));
			return minInclusive;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, Mathf.PI * 2f);
				float radius = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius);
			}
		}

		static uint Next()
		{
			byte[] bytes = new byte[4];
			s_Generator.NextBytes(bytes);
			return System.BitConverter.ToUInt32(bytes, 0);
		}
	}
}
