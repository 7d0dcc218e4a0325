// Stand-in for Unity's engine: ColorUtility.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class ColorUtility
	{
		private static readonly Dictionary<string, Color32> s_Named = new Dictionary<string, Color32>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", new Color32(255, 0, 0, 255) },
			{ "cyan", new Color32(0, 255, 255, 255) },
			{ "blue", new Color32(0, 0, 255, 255) },
			{ "darkblue", new Color32(0, 0, 160, 255) },
			{ "lightblue", new Color32(173, 216, 230, 255) },
			{ "purple", new Color32(128, 0, 128, 255) },
			{ "yellow", new Color32(255, 255, 0, 255) },
			{ "lime", new Color32(0, 255, 0, 255) },
			{ "fuchsia", new Color32(255, 0, 255, 255) },
			{ "white", new Color32(255, 255, 255, 255) },
			{ "silver", new Color32(192, 192, 192, 255) },
			{ "grey", new Color32(128, 128, 128, 255) },
			{ "black", new Color32(0, 0, 0, 255) },
			{ "orange", new Color32(255, 165, 0, 255) },
			{ "brown", new Color32(165, 42, 42, 255) },
			{ "maroon", new Color32(128, 0, 0, 255) },
			{ "green", new Color32(0, 128, 0, 255) },
			{ "olive", new Color32(128, 128, 0, 255) },
			{ "navy", new Color32(0, 0, 128, 255) },
			{ "teal", new Color32(0, 128, 128, 255) },
			{ "aqua", new Color32(0, 255, 255, 255) },
			{ "magenta", new Color32(255, 0, 255, 255) },
		};

		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			if (string.IsNullOrEmpty(htmlString))
				return false;
			Color32 c;
			if (htmlString[0] != '#')
			{
				if (!s_Named.TryGetValue(htmlString, out c))
					return false;
				color = c;
				return true;
			}
			string hex = htmlString.Substring(1);
			uint v;
			if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
				return false;
			switch (hex.Length)
			{
			case 3:
				c = new Color32(Nibble(v >> 8), Nibble(v >> 4), Nibble(v), 255);
				break;
			case 4:
				c = new Color32(Nibble(v >> 12), Nibble(v >> 8), Nibble(v >> 4), Nibble(v));
				break;
			case 6:
				c = new Color32((byte)(v >> 16), (byte)(v >> 8), (byte)v, 255);
				break;
			case 8:
				c = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
				break;
			default:
				return false;
			}
			color = c;
			return true;
		}

		private static byte Nibble(uint v)
		{
			return (byte)((v & 0xF) * 17);
		}
	}
}
