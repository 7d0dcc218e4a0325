// Replaces NGUI: UILabel, a widget holding text and its style; resizing overflow modes size it
// by NGUIText's measured print.
using System.Collections.Generic;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	public enum Overflow
	{
		ShrinkContent,
		ClampContent,
		ResizeFreely,
		ResizeHeight,
	}

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] bool mEncoding = true;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Vector2 mEffectDistance = Vector2.one;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
	[SerializeField] int mSpacingX = 0;
	[SerializeField] int mSpacingY = 0;
	[SerializeField] bool mApplyGradient = false;
	[SerializeField] Color mGradientTop = Color.white;
	[SerializeField] Color mGradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			mChanged = true;
			ProcessText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				mChanged = true;
				ProcessText();
			}
		}
	}

	public bool supportEncoding
	{
		get { return mEncoding; }
		set
		{
			if (mEncoding != value)
			{
				mEncoding = value;
				mChanged = true;
				ProcessText();
			}
		}
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set
		{
			if (mEffectStyle != value)
			{
				mEffectStyle = value;
				mChanged = true;
			}
		}
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set
		{
			if (mEffectColor != value)
			{
				mEffectColor = value;
				mChanged = true;
			}
		}
	}

	public Vector2 effectDistance
	{
		get { return mEffectDistance; }
		set
		{
			if (mEffectDistance != value)
			{
				mEffectDistance = value;
				mChanged = true;
			}
		}
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			if (mOverflow != value)
			{
				mOverflow = value;
				mChanged = true;
				ProcessText();
			}
		}
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set
		{
			if (mAlignment != value)
			{
				mAlignment = value;
				mChanged = true;
			}
		}
	}

	public int spacingY
	{
		get { return mSpacingY; }
		set
		{
			if (mSpacingY != value)
			{
				mSpacingY = value;
				mChanged = true;
				ProcessText();
			}
		}
	}

	public bool applyGradient
	{
		get { return mApplyGradient; }
		set
		{
			if (mApplyGradient != value)
			{
				mApplyGradient = value;
				mChanged = true;
			}
		}
	}

	public Color gradientTop
	{
		get { return mGradientTop; }
		set
		{
			if (mGradientTop != value)
			{
				mGradientTop = value;
				mChanged = true;
			}
		}
	}

	public Color gradientBottom
	{
		get { return mGradientBottom; }
		set
		{
			if (mGradientBottom != value)
			{
				mGradientBottom = value;
				mChanged = true;
			}
		}
	}

	NGUIText.Alignment effectiveAlignment
	{
		get
		{
			if (mAlignment != NGUIText.Alignment.Automatic) return mAlignment;
			if (mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight) return NGUIText.Alignment.Right;
			if (mPivot == Pivot.Top || mPivot == Pivot.Center || mPivot == Pivot.Bottom) return NGUIText.Alignment.Center;
			return NGUIText.Alignment.Left;
		}
	}

	/// <summary>Puts this label's font size, spacing, region and encoding into NGUIText.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		// Scale is fixed at 1 and symbols and premultiplied alpha are off, whereas NGUI's UILabel
		// derives these from its font, material and symbol style.
		NGUIText.fontScale = 1f;
		NGUIText.spacingY = mSpacingY;
		NGUIText.finalSpacingX = mSpacingX;
		NGUIText.rectWidth = mWidth;
		NGUIText.regionWidth = (mOverflow == Overflow.ResizeFreely) ? 1000000 : mWidth;
		NGUIText.encoding = mEncoding;
		NGUIText.premultiply = false;
		NGUIText.useSymbols = false;
	}

	void ProcessText()
	{
		// Only the resizing modes act here; ShrinkContent and ClampContent leave the text and size
		// as they are, unlike NGUI, which shrinks the font or trims the text to fit.
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		UpdateNGUIText();
		Vector2 size = NGUIText.CalculatePrintedSize(mText);
		int w = Mathf.Max(minWidth, Mathf.CeilToInt(size.x));
		int h = Mathf.Max(minHeight, Mathf.CeilToInt(size.y));
		if ((w & 1) == 1) ++w;
		if ((h & 1) == 1) ++h;
		if (mOverflow == Overflow.ResizeFreely && mWidth != w)
		{
			mWidth = w;
			mChanged = true;
		}
		if (mHeight != h)
		{
			mHeight = h;
			mChanged = true;
		}
	}

	/// <summary>The link target of the [url=...] run printed under the given world position, or null.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		int index = GetCharacterIndexAtPosition(worldPos);
		if (index == -1) return null;
		int linkStart = mText.LastIndexOf("[url=", index, System.StringComparison.Ordinal);
		if (linkStart == -1) return null;
		linkStart += 5;
		int linkEnd = mText.IndexOf(']', linkStart);
		if (linkEnd == -1) return null;
		int urlEnd = mText.IndexOf("[/url]", linkEnd, System.StringComparison.Ordinal);
		if (urlEnd != -1 && index > urlEnd) return null;
		return mText.Substring(linkStart, linkEnd - linkStart);
	}

	int GetCharacterIndexAtPosition(Vector3 worldPos)
	{
		if (string.IsNullOrEmpty(mText)) return -1;
		Vector3 local = cachedTransform.InverseTransformPoint(worldPos);
		UpdateNGUIText();
		int[] lines;
		float[] left, right;
		List<float> widths = NGUIText.Layout(mText, out lines, out left, out right);

		Vector3[] c = localCorners;
		float lineHeight = NGUIText.finalLineHeight;
		int line = Mathf.FloorToInt((c[2].y - local.y) / lineHeight);
		if (line < 0 || line >= widths.Count) return -1;

		float start = c[0].x;
		NGUIText.Alignment align = effectiveAlignment;
		if (align == NGUIText.Alignment.Right) start = c[2].x - widths[line];
		else if (align == NGUIText.Alignment.Center) start = (c[0].x + c[2].x - widths[line]) * 0.5f;
		float x = local.x - start;

		for (int i = 0; i < mText.Length; ++i)
		{
			if (lines[i] == line && left[i] >= 0f && x >= left[i] && x < right[i]) return i;
		}
		return -1;
	}
}
