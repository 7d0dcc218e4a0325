// Stand-in for Unity's engine: Random (xorshift128, seeded at start-up like Unity).
using System;

namespace UnityEngine
{
	public class Random
	{
		/// <summary>
		/// Unlike Unity's Random.state, nothing here exposes these four words, so only InitState
		/// can reset them.
		/// </summary>
		private static uint s_X;
		private static uint s_Y;
		private static uint s_Z;
		private static uint s_W;

		static Random()
		{
			InitState((int)(DateTime.UtcNow.Ticks ^ Environment.TickCount));
		}

		public static void InitState(int seed)
		{
			s_X = (uint)seed;
			s_Y = s_X * 1812433253u + 1u;
			s_Z = s_Y * 1812433253u + 1u;
			s_W = s_Z * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		public static float value
		{
			get { return (Next() & 0x7FFFFFu) / 8388607f; }
		}

		public static float Range(float min, float max)
		{
			float t = value;
			return t * min + (1f - t) * max;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
				return (int)(min + Next() % (uint)(max - min));
			if (min > max)
				return (int)(min - Next() % (uint)(min - max));
			return min;
		}
	}
}
