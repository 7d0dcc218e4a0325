// Stand-in for Unity's engine: Color32.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Color32 : IEquatable<Color32>
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color32(Color c)
		{
			return new Color32((byte)Mathf.Round(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.Round(Mathf.Clamp01(c.g) * 255f), (byte)Mathf.Round(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.Round(Mathf.Clamp01(c.a) * 255f));
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}

		public override bool Equals(object other)
		{
			return other is Color32 && Equals((Color32)other);
		}

		public bool Equals(Color32 other)
		{
			return r == other.r && g == other.g && b == other.b && a == other.a;
		}

		public override int GetHashCode()
		{
			return r | (g << 8) | (b << 16) | (a << 24);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
		}
	}
}
