// Replaces NGUI: UIScrollView, which moves its panel's content (transform position and clip
// offset together) to show part of it; there is no dragging, only the calls below.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public enum ShowCondition
	{
		Always,
		OnlyIfNeeded,
		WhenDragging,
	}

	public delegate void OnDragNotification();

	/// <summary>World units the content travels for one unit of Scroll (before scrollWheelFactor), as NGUI's scroll momentum adds up to.</summary>
	const float ScrollTravel = 1.16f;

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public float scrollWheelFactor = 0.25f;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public UICenterOnChild centerOnChild;

	UIPanel mPanel;
	Bounds mBounds;
	bool mCalculatedBounds = false;
	List<System.Action<UIScrollView>> mActions = new List<System.Action<UIScrollView>>();

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	/// <summary>There is no input, so the content is never being dragged.</summary>
	public bool isDragging { get { return false; } }

	/// <summary>Bounds of the content widgets in the scroll view's own space, measured once until invalidated.</summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally
	{
		get
		{
			return movement == Movement.Horizontal || movement == Movement.Unrestricted
				|| (movement == Movement.Custom && customMovement.x != 0f);
		}
	}

	public bool canMoveVertically
	{
		get
		{
			return movement == Movement.Vertical || movement == Movement.Unrestricted
				|| (movement == Movement.Custom && customMovement.y != 0f);
		}
	}

	public bool shouldMoveHorizontally
	{
		get
		{
			float size = bounds.size.x;
			if (panel.hasClipping) size += panel.clipSoftness.x * 2f;
			return Mathf.RoundToInt(size - panel.width) > 0;
		}
	}

	public bool shouldMoveVertically
	{
		get
		{
			float size = bounds.size.y;
			if (panel.hasClipping) size += panel.clipSoftness.y * 2f;
			return Mathf.RoundToInt(size - panel.height) > 0;
		}
	}

	/// <summary>Registers a call made with this scroll view each time its content moves.</summary>
	public void AddAction(System.Action<UIScrollView> action)
	{
		mActions.Add(action);
	}

	public void InvalidateBounds()
	{
		mCalculatedBounds = false;
	}

	/// <summary>Measures the content again and brings it inside the view along the given axes at once.</summary>
	public void InitScrollBounds(bool horizontal, bool vertical = true)
	{
		InvalidateBounds();
		RestrictWithinBounds(true, horizontal, vertical);
	}

	/// <summary>Moves the content back inside the view (at once, or by a spring) if it has left it; true if it had.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical = true)
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;

		if (!instant)
		{
			Vector3 pos = transform.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(panel.gameObject, pos, 8f);
		}
		else MoveRelative(constraint);
		return true;
	}

	public void UpdateScrollbars()
	{
		UpdateScrollbars(true);
	}

	/// <summary>No scroll bars are linked; the actions added with AddAction are told of the move.</summary>
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (recalculateBounds) InvalidateBounds();
		foreach (System.Action<UIScrollView> action in mActions.ToArray()) action(this);
	}

	/// <summary>A press on the content (through a UIDragScrollView); its release recentres a centring child.</summary>
	public void Press(bool pressed)
	{
		if (!pressed && centerOnChild != null && centerOnChild.enabled) centerOnChild.Recenter();
	}

	/// <summary>Shows the content from the corner that contentPivot names (top-left by default).</summary>
	public void ResetPosition()
	{
		if (!NGUITools.GetActive(gameObject)) return;
		mCalculatedBounds = false;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	/// <summary>Scrolls to the fraction x (0 left, 1 right) and y (0 top, 1 bottom) of the content.</summary>
	void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		DisableSpring();
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;

		UIPanel p = panel;
		Vector4 clip = p.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (p.hasClipping)
		{
			left -= p.clipSoftness.x;
			right += p.clipSoftness.x;
			bottom -= p.clipSoftness.y;
			top += p.clipSoftness.y;
		}

		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);

		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			transform.localPosition = pos;
		}

		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 cr = p.baseClipRegion;
		p.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);

		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		UpdateScrollbars(false);
	}

	/// <summary>Moves the content at once as far as a mouse wheel turn of delta would carry it, then keeps it in view.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !NGUITools.GetActive(gameObject) || scrollWheelFactor == 0f) return;
		DisableSpring();

		Vector3 dir;
		if (movement == Movement.Horizontal) dir = new Vector3(1f, 0f, 0f);
		else if (movement == Movement.Vertical) dir = new Vector3(0f, 1f, 0f);
		else if (movement == Movement.Unrestricted) dir = new Vector3(1f, 1f, 0f);
		else dir = new Vector3(customMovement.x, customMovement.y, 0f);

		Vector3 worldOffset = -dir * (delta * scrollWheelFactor * ScrollTravel);
		MoveRelative(transform.InverseTransformPoint(worldOffset) - transform.InverseTransformPoint(Vector3.zero));
		if (restrictWithinPanel && panel.hasClipping) RestrictWithinBounds(true, canMoveHorizontally, canMoveVertically);
	}

	void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}
}
