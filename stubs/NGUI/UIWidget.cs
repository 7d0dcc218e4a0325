// Replaces NGUI: UIWidget, a rectangle with colour, depth, size and pivot (nothing is drawn).
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public enum AspectRatioSource
	{
		Free,
		BasedOnWidth,
		BasedOnHeight,
	}

	public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public OnPostFillCallback onPostFill;
	public bool autoResizeBoxCollider = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	[System.NonSerialized] protected bool mChanged = true;

	Vector3[] mCorners = new Vector3[4];

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				mChanged = true;
			}
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			Vector3 before = cachedTransform.TransformPoint(localCorners[0]);
			mPivot = value;
			mChanged = true;
			Vector3 after = cachedTransform.TransformPoint(localCorners[0]);
			cachedTransform.position += before - after;
		}
	}

	public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public virtual int minWidth { get { return 2; } }

	public virtual int minHeight { get { return 2; } }

	public int width
	{
		get { return mWidth; }
		set
		{
			if (value < minWidth) value = minWidth;
			if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (value < minHeight) value = minHeight;
			if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value);
		}
	}

	public Vector2 localSize
	{
		get
		{
			Vector3[] c = localCorners;
			return c[2] - c[0];
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			mCorners[0] = new Vector3(x0, y0);
			mCorners[1] = new Vector3(x0, y1);
			mCorners[2] = new Vector3(x1, y1);
			mCorners[3] = new Vector3(x1, y0);
			return mCorners;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] local = localCorners;
			Vector3[] world = new Vector3[4];
			for (int i = 0; i < 4; ++i) world[i] = cachedTransform.TransformPoint(local[i]);
			return world;
		}
	}

	/// <summary>Left, bottom, right and top edges of the widget in its own space.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector3[] c = localCorners;
			return new Vector4(c[0].x, c[0].y, c[2].x, c[2].y);
		}
	}

	/// <summary>
	/// This stub always returns null because nothing is drawn, whereas in NGUI the panel assigns
	/// each widget to a draw call and this gives that draw call.
	/// </summary>
	public UIDrawCall drawCall { get { return null; } }

	public virtual Material material
	{
		get { return null; }
		set { }
	}

	public virtual Texture mainTexture
	{
		get
		{
			Material mat = material;
			return (mat != null) ? mat.mainTexture : null;
		}
		set { }
	}

	public virtual Shader shader
	{
		get
		{
			Material mat = material;
			return (mat != null) ? mat.shader : null;
		}
		set { }
	}

	public void SetDimensions(int w, int h)
	{
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) h = Mathf.RoundToInt(w / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		mChanged = true;
	}

	public override void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		float fx = Mathf.Lerp(x, x + width, po.x);
		float fy = Mathf.Lerp(y, y + height, po.y);
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		if (po.x == 0.5f) finalWidth = (finalWidth >> 1) << 1;
		if (po.y == 0.5f) finalHeight = (finalHeight >> 1) << 1;
		if (finalWidth < minWidth) finalWidth = minWidth;
		if (finalHeight < minHeight) finalHeight = minHeight;

		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Floor(fx + 0.5f);
		pos.y = Mathf.Floor(fy + 0.5f);
		cachedTransform.localPosition = pos;
		mWidth = finalWidth;
		mHeight = finalHeight;
		mChanged = true;
	}

	/// <summary>Rounds the position to whole units; subclasses also take their natural size.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		cachedTransform.localPosition = pos;
	}

	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	protected override void OnAnchor()
	{
		Transform trans = cachedTransform;
		Transform parent = trans.parent;
		Vector3 pos = trans.localPosition;
		Vector2 pvt = pivotOffset;

		float lt = pos.x - pvt.x * mWidth;
		float rt = lt + mWidth;
		float bt = pos.y - pvt.y * mHeight;
		float tt = bt + mHeight;

		lt = AnchorSide(leftAnchor, parent, true, lt);
		rt = AnchorSide(rightAnchor, parent, true, rt);
		bt = AnchorSide(bottomAnchor, parent, false, bt);
		tt = AnchorSide(topAnchor, parent, false, tt);

		Vector3 newPos = new Vector3(Mathf.Round(Mathf.Lerp(lt, rt, pvt.x)), Mathf.Round(Mathf.Lerp(bt, tt, pvt.y)), pos.z);
		int w = Mathf.FloorToInt(rt - lt + 0.5f);
		int h = Mathf.FloorToInt(tt - bt + 0.5f);
		if (w < minWidth) w = minWidth;
		if (h < minHeight) h = minHeight;

		if ((pos - newPos).sqrMagnitude > 0.001f) trans.localPosition = newPos;
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			mChanged = true;
		}
	}

	float AnchorSide(AnchorPoint ap, Transform parent, bool horizontal, float current)
	{
		if (ap.target == null) return current;
		Vector3[] sides = ap.GetSides(parent);
		if (sides != null)
		{
			return horizontal
				? Mathf.Lerp(sides[0].x, sides[2].x, ap.relative) + ap.absolute
				: Mathf.Lerp(sides[3].y, sides[1].y, ap.relative) + ap.absolute;
		}
		Vector3 lp = GetLocalPos(ap, parent);
		return (horizontal ? lp.x : lp.y) + ap.absolute;
	}
}
