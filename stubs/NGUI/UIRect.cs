// Replaces NGUI: UIRect, the base of widgets and panels with their anchors.
using UnityEngine;

/// <summary>
/// Base for panels and widgets: four anchor points (left and bottom relative 0, right and top 1)
/// share a target, and while any target is set, Update calls the subclass's OnAnchor every frame
/// before OnUpdate; GetSides gives the edge midpoints of worldCorners.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		/// <summary>Sides (left, top, right, bottom) of the target's rectangle in relativeTo's space, or null when the target is no UIRect.</summary>
		public Vector3[] GetSides(Transform relativeTo)
		{
			if (target == null) return null;
			UIRect rect = target.GetComponent<UIRect>();
			return (rect != null) ? rect.GetSides(relativeTo) : null;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	GameObject mGo;
	Transform mTrans;

	public GameObject cachedGameObject
	{
		get
		{
			if (mGo == null) mGo = gameObject;
			return mGo;
		}
	}

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; }
	}

	public abstract float alpha { get; set; }

	public abstract Vector3[] localCorners { get; }

	public abstract Vector3[] worldCorners { get; }

	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		Vector3[] c = worldCorners;
		Vector3[] sides = new Vector3[4];
		sides[0] = Vector3.Lerp(c[0], c[1], 0.5f);
		sides[1] = Vector3.Lerp(c[1], c[2], 0.5f);
		sides[2] = Vector3.Lerp(c[2], c[3], 0.5f);
		sides[3] = Vector3.Lerp(c[3], c[0], 0.5f);
		if (relativeTo != null)
		{
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	/// <summary>Position of an anchor's plain (non-UIRect) target in the given parent's space.</summary>
	protected Vector3 GetLocalPos(AnchorPoint ac, Transform trans)
	{
		if (ac.target == null) return Vector3.zero;
		return (trans != null) ? trans.InverseTransformPoint(ac.target.position) : ac.target.position;
	}

	public void SetAnchor(GameObject go)
	{
		Transform t = (go != null) ? go.transform : null;
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		UpdateAnchors();
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = (go != null) ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
		UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	protected abstract void OnAnchor();

	public abstract void SetRect(float x, float y, float width, float height);

	protected virtual void OnUpdate() { }

	protected void Update()
	{
		if (isAnchored) OnAnchor();
		OnUpdate();
	}
}
