// Stand-in for Unity's engine: Gradient, GradientColorKey, GradientAlphaKey.
using System;

namespace UnityEngine
{
	public struct GradientColorKey
	{
		public Color color;
		public float time;

		public GradientColorKey(Color col, float time)
		{
			color = col;
			this.time = time;
		}
	}

	public struct GradientAlphaKey
	{
		public float alpha;
		public float time;

		public GradientAlphaKey(float alpha, float time)
		{
			this.alpha = alpha;
			this.time = time;
		}
	}

	[Serializable]
	public class Gradient
	{
		/// <summary>
		/// Both key arrays stay fixed at opaque white at times 0 and 1, so Evaluate returns opaque
		/// white for any time, whereas Unity's Gradient lets colorKeys, alphaKeys and SetKeys
		/// replace its keys.
		/// </summary>
		private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
		private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

		public Color Evaluate(float time)
		{
			Color c = Color.white;
			int n = m_ColorKeys.Length;
			if (n > 0)
			{
				int i = Segment(n, k => m_ColorKeys[k].time, time);
				if (i < 0)
					c = m_ColorKeys[0].color;
				else if (i >= n - 1)
					c = m_ColorKeys[n - 1].color;
				else
					c = Color.Lerp(m_ColorKeys[i].color, m_ColorKeys[i + 1].color, Ratio(m_ColorKeys[i].time, m_ColorKeys[i + 1].time, time));
			}
			float a = 1f;
			n = m_AlphaKeys.Length;
			if (n > 0)
			{
				int i = Segment(n, k => m_AlphaKeys[k].time, time);
				if (i < 0)
					a = m_AlphaKeys[0].alpha;
				else if (i >= n - 1)
					a = m_AlphaKeys[n - 1].alpha;
				else
					a = Mathf.Lerp(m_AlphaKeys[i].alpha, m_AlphaKeys[i + 1].alpha, Ratio(m_AlphaKeys[i].time, m_AlphaKeys[i + 1].time, time));
			}
			c.a = a;
			return c;
		}

		private static int Segment(int count, Func<int, float> time, float t)
		{
			if (t <= time(0))
				return -1;
			for (int i = 0; i < count - 1; i++)
				if (t < time(i + 1))
					return i;
			return count - 1;
		}

		private static float Ratio(float t0, float t1, float t)
		{
			return t1 > t0 ? (t - t0) / (t1 - t0) : 0f;
		}
	}
}
