// Replaces NGUI: NGUIText, the text settings and glyph metrics that labels prepare before printing.
// There is no font to read, so glyphs are measured by a fixed rule: a full-width (CJK) character
// is fontSize wide and any other character half that.
using System.Collections.Generic;
using UnityEngine;

public static class NGUIText
{
	public enum Alignment
	{
		Automatic,
		Left,
		Center,
		Right,
		Justified,
	}

	public class GlyphInfo
	{
		public Vector2 v0;
		public Vector2 v1;
		public float advance = 0f;
	}

	public static int fontSize = 16;
	public static float fontScale = 1f;
	public static float spacingY = 0f;
	public static float finalSpacingX = 0f;
	public static int rectWidth = 1000000;
	public static int regionWidth = 1000000;
	public static bool encoding = false;
	public static bool premultiply = false;
	public static bool useSymbols = false;

	public static float finalLineHeight { get { return (fontSize + spacingY) * fontScale; } }

	/// <summary>Glyphs come from the fixed rule, so there is nothing to load for the text.</summary>
	public static void Prepare(string text) { }

	/// <summary>No font with symbols is loaded, so no sequence matches one.</summary>
	public static BMSymbol GetSymbol(string text, int index, int textLength)
	{
		return null;
	}

	static bool IsFullWidth(int ch)
	{
		return (ch >= 0x1100 && ch <= 0x115F) || (ch >= 0x2E80 && ch <= 0xA4CF) || (ch >= 0xAC00 && ch <= 0xD7A3)
			|| (ch >= 0xF900 && ch <= 0xFAFF) || (ch >= 0xFE30 && ch <= 0xFE4F) || (ch >= 0xFF00 && ch <= 0xFF60)
			|| (ch >= 0xFFE0 && ch <= 0xFFE6);
	}

	public static GlyphInfo GetGlyph(int ch, int prev)
	{
		float w = IsFullWidth(ch) ? fontSize : Mathf.Round(fontSize * 0.5f);
		GlyphInfo glyph = new GlyphInfo();
		glyph.v0 = new Vector2(0f, -fontSize) * fontScale;
		glyph.v1 = new Vector2(w, 0f) * fontScale;
		glyph.advance = w * fontScale;
		return glyph;
	}

	public static float GetGlyphWidth(int ch, int prev)
	{
		return GetGlyph(ch, prev).advance;
	}

	static int HexValue(char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return -1;
	}

	static bool IsHex(string text, int start, int count)
	{
		for (int i = 0; i < count; ++i)
		{
			if (HexValue(text[start + i]) < 0) return false;
		}
		return true;
	}

	static float HexByte(string text, int start)
	{
		return ((HexValue(text[start]) << 4) | HexValue(text[start + 1])) / 255f;
	}

	public static bool ParseSymbol(string text, ref int index)
	{
		int sub = 0;
		bool bold = false, italic = false, underline = false, strike = false, ignoreColor = false;
		return ParseSymbol(text, ref index, null, false, ref sub, ref bold, ref italic, ref underline, ref strike, ref ignoreColor);
	}

	/// <summary>
	/// Reads the markup tag that starts at index ([b] [i] [u] [s] [c] [sub] [sup], their closing
	/// forms, [-], [AA] alpha, [RRGGBB], [RRGGBBAA], [url=...] and [/url]); on success index moves
	/// past it and the styles and colour stack are updated.
	/// </summary>
	public static bool ParseSymbol(string text, ref int index, BetterList<Color> colors, bool premultiply,
		ref int sub, ref bool bold, ref bool italic, ref bool underline, ref bool strike, ref bool ignoreColor)
	{
		int length = text.Length;
		if (index < 0 || index + 3 > length || text[index] != '[') return false;

		int close = text.IndexOf(']', index + 1);
		if (close == -1)
		{
			if (string.CompareOrdinal(text, index, "[url=", 0, 5) == 0)
			{
				index = length;
				return true;
			}
			return false;
		}

		string tag = text.Substring(index + 1, close - index - 1);
		switch (tag)
		{
			case "-":
				if (colors != null && colors.size > 1) --colors.size;
				break;
			case "b": bold = true; break;
			case "i": italic = true; break;
			case "u": underline = true; break;
			case "s": strike = true; break;
			case "c": ignoreColor = true; break;
			case "/b": bold = false; break;
			case "/i": italic = false; break;
			case "/u": underline = false; break;
			case "/s": strike = false; break;
			case "/c": ignoreColor = false; break;
			case "sub": sub = 1; break;
			case "sup": sub = 2; break;
			case "/sub":
			case "/sup": sub = 0; break;
			case "/url": break;
			default:
				if (tag.StartsWith("url="))
				{
					break;
				}
				if (tag.Length == 2 && IsHex(tag, 0, 2))
				{
					break;
				}
				if ((tag.Length == 6 || tag.Length == 8) && IsHex(tag, 0, tag.Length))
				{
					if (colors != null)
					{
						Color c = new Color(HexByte(tag, 0), HexByte(tag, 2), HexByte(tag, 4),
							(tag.Length == 8) ? HexByte(tag, 6) : ((colors.size > 0) ? colors[colors.size - 1].a : 1f));
						if (premultiply && c.a != 1f) c = Color.Lerp(new Color(0f, 0f, 0f, 0f), c, c.a);
						colors.Add(c);
					}
					break;
				}
				return false;
		}
		index = close + 1;
		return true;
	}

	/// <summary>
	/// Lays out text with the prepared settings, wrapping at regionWidth: for each character index its
	/// line and its left and right edge (both -1 for markup and line breaks); returns each line's width.
	/// </summary>
	public static List<float> Layout(string text, out int[] lines, out float[] left, out float[] right)
	{
		int n = text.Length;
		lines = new int[n];
		left = new float[n];
		right = new float[n];
		List<float> widths = new List<float>();
		int line = 0;
		float x = 0f;
		float lineWidth = 0f;
		int prev = 0;

		for (int i = 0; i < n; ++i)
		{
			lines[i] = line;
			left[i] = right[i] = -1f;
			char ch = text[i];

			if (ch == '\n')
			{
				widths.Add(lineWidth);
				++line;
				x = lineWidth = 0f;
				prev = 0;
				continue;
			}
			if (ch < ' ') continue;

			if (encoding && ch == '[')
			{
				int end = i;
				if (ParseSymbol(text, ref end))
				{
					for (int j = i + 1; j < end; ++j)
					{
						lines[j] = line;
						left[j] = right[j] = -1f;
					}
					i = end - 1;
					continue;
				}
			}

			float w = GetGlyphWidth(ch, prev);
			if (x > 0f && Mathf.RoundToInt(x + w) > regionWidth)
			{
				widths.Add(lineWidth);
				++line;
				x = lineWidth = 0f;
				lines[i] = line;
			}
			left[i] = x;
			right[i] = x + w;
			lineWidth = x + w;
			x += w + finalSpacingX;
			prev = ch;
		}
		widths.Add(lineWidth);
		return widths;
	}

	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		int[] lines;
		float[] left, right;
		List<float> widths = Layout(text, out lines, out left, out right);
		float maxWidth = 0f;
		foreach (float w in widths) maxWidth = Mathf.Max(maxWidth, w);
		float height = widths.Count * fontSize * fontScale + (widths.Count - 1) * spacingY * fontScale;
		return new Vector2(maxWidth, height);
	}
}
