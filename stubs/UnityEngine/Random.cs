// Stand-in for UnityEngine.Random: seedable random numbers on System.Random, with a fixed seed at start so runs repeat.
using System;

namespace UnityEngine
{
	public static class Random
	{
		public const int DefaultSeed = 0;

		static int s_Seed = DefaultSeed;
		static System.Random s_Rng = new System.Random(DefaultSeed);

		public static int seed
		{
			get { return s_Seed; }
			set { InitState(value); }
		}

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Rng = new System.Random(seed);
		}

		// In [0, 1], both ends included.
		public static float value
		{
			get { return s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); }
		}

		// Both ends included.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max excluded; when max < min the result is in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return s_Rng.Next(min, max);
			}
			if (min == max)
			{
				return min;
			}
			return min - s_Rng.Next(0, min - max);
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = s_Rng.NextDouble() * 2 * Math.PI;
				float r = (float)Math.Sqrt(value);
				return new Vector2(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle));
			}
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				double angle = s_Rng.NextDouble() * 2 * Math.PI;
				float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
				return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
		}
	}
}
