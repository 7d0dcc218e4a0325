// Replaces NGUI: UIBasicSprite, the sprite type, flip and fill amount shared by sprites.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public enum Flip
	{
		Nothing,
		Horizontally,
		Vertically,
		Both,
	}

	[SerializeField] protected Type mType = Type.Simple;
	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1.0f;

	public virtual Type type
	{
		get { return mType; }
		set
		{
			if (mType != value)
			{
				mType = value;
				mChanged = true;
			}
		}
	}

	public Flip flip
	{
		get { return mFlip; }
		set
		{
			if (mFlip != value)
			{
				mFlip = value;
				mChanged = true;
			}
		}
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				mChanged = true;
			}
		}
	}

	/// <summary>Adds the widget's quad: its corners, the outer texture rectangle (flipped as set) and its colour.</summary>
	protected void Fill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols, Rect outer, Rect inner)
	{
		// Every type draws one plain quad here, ignoring fillAmount and inner; NGUI's
		// UIBasicSprite slices, tiles or cuts the quad by type and fill.
		Vector4 v = drawingDimensions;
		float u0 = outer.xMin, u1 = outer.xMax, v0 = outer.yMin, v1 = outer.yMax;
		if (mFlip == Flip.Horizontally || mFlip == Flip.Both)
		{
			float t = u0;
			u0 = u1;
			u1 = t;
		}
		if (mFlip == Flip.Vertically || mFlip == Flip.Both)
		{
			float t = v0;
			v0 = v1;
			v1 = t;
		}
		Color32 c = color;

		verts.Add(new Vector3(v.x, v.y));
		verts.Add(new Vector3(v.x, v.w));
		verts.Add(new Vector3(v.z, v.w));
		verts.Add(new Vector3(v.z, v.y));

		uvs.Add(new Vector2(u0, v0));
		uvs.Add(new Vector2(u0, v1));
		uvs.Add(new Vector2(u1, v1));
		uvs.Add(new Vector2(u1, v0));

		cols.Add(c);
		cols.Add(c);
		cols.Add(c);
		cols.Add(c);
	}
}
