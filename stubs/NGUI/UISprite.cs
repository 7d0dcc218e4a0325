// Replaces NGUI: UISprite, a widget that shows one named sprite of an atlas.
using UnityEngine;

/// <summary>
/// Finds its atlas sprite by name and caches it until the atlas or name changes; with no name it
/// takes the atlas's first sprite. OnFill turns the sprite's rectangle, and that rectangle inset by
/// the borders, into texture coordinates for Fill. MakePixelPerfect sizes the widget from the
/// sprite plus padding, rounded up to even, so a 15x20 sprite with no padding at pixelSize 1
/// becomes 16x20.
/// </summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";

	[System.NonSerialized] protected UISpriteData mSprite;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas == value) return;
			mAtlas = value;
			mSprite = null;
			mChanged = true;
			if (string.IsNullOrEmpty(mSpriteName) && mAtlas != null && mAtlas.spriteList.Count > 0)
			{
				mSprite = mAtlas.spriteList[0];
				mSpriteName = mSprite.name;
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value)) value = "";
			if (mSpriteName == value) return;
			mSpriteName = value;
			mSprite = null;
			mChanged = true;
		}
	}

	public override Material material
	{
		get { return (mAtlas != null) ? mAtlas.spriteMaterial : null; }
		set { }
	}

	public override Texture mainTexture
	{
		get
		{
			Material mat = material;
			return (mat != null) ? mat.mainTexture : null;
		}
		set { }
	}

	/// <summary>The atlas entry named by spriteName; with no name, the atlas's first sprite (whose name is then taken).</summary>
	public UISpriteData GetAtlasSprite()
	{
		if (mSprite != null && mSprite.name == mSpriteName) return mSprite;
		mSprite = null;
		if (mAtlas == null) return null;
		if (!string.IsNullOrEmpty(mSpriteName))
		{
			mSprite = mAtlas.GetSprite(mSpriteName);
		}
		else if (mAtlas.spriteList.Count > 0)
		{
			mSprite = mAtlas.spriteList[0];
			if (mSprite != null) mSpriteName = mSprite.name;
		}
		return mSprite;
	}

	/// <summary>Takes the sprite's own size (padding included, rounded up to even) unless the sprite is tiled or a sliced one with borders.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		bool hasBorder = (sp.borderLeft | sp.borderRight | sp.borderTop | sp.borderBottom) != 0;
		if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
		{
			float pixelSize = (mAtlas != null) ? mAtlas.pixelSize : 1f;
			int x = Mathf.RoundToInt(pixelSize * (sp.width + sp.paddingLeft + sp.paddingRight));
			int y = Mathf.RoundToInt(pixelSize * (sp.height + sp.paddingTop + sp.paddingBottom));
			if ((x & 1) == 1) ++x;
			if ((y & 1) == 1) ++y;
			width = x;
			height = y;
		}
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		UISpriteData sp = GetAtlasSprite();
		if (tex == null || sp == null) return;

		Rect outer = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
		Rect inner = NGUIMath.ConvertToTexCoords(new Rect(sp.x + sp.borderLeft, sp.y + sp.borderTop,
			sp.width - sp.borderLeft - sp.borderRight, sp.height - sp.borderBottom - sp.borderTop), tex.width, tex.height);

		int offset = verts.size;
		Fill(verts, uvs, cols, outer, inner);
		if (onPostFill != null) onPostFill(this, offset, verts, uvs, cols);
	}

	/// <summary>Reads the first quad a fill produced: its corner positions and texture coordinates as (xMin, yMin, xMax, yMax), and its colour.</summary>
	protected void GetBaseRectInfo(ref Vector4 rect, ref Vector4 uvRect, ref Color32 color, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		if (verts.size > 0)
		{
			float x0 = verts[0].x, y0 = verts[0].y, x1 = x0, y1 = y0;
			for (int i = 1; i < verts.size; ++i)
			{
				x0 = Mathf.Min(x0, verts[i].x);
				y0 = Mathf.Min(y0, verts[i].y);
				x1 = Mathf.Max(x1, verts[i].x);
				y1 = Mathf.Max(y1, verts[i].y);
			}
			rect = new Vector4(x0, y0, x1, y1);
		}
		if (uvs.size > 0)
		{
			float u0 = uvs[0].x, v0 = uvs[0].y, u1 = u0, v1 = v0;
			for (int i = 1; i < uvs.size; ++i)
			{
				u0 = Mathf.Min(u0, uvs[i].x);
				v0 = Mathf.Min(v0, uvs[i].y);
				u1 = Mathf.Max(u1, uvs[i].x);
				v1 = Mathf.Max(v1, uvs[i].y);
			}
			uvRect = new Vector4(u0, v0, u1, v1);
		}
		if (cols.size > 0) color = cols[0];
	}
}
