// Replaces NGUI: UIGrid, which lays its children out in cells when repositioned.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = false;
	public System.Comparison<Transform> onCustomSort;

	/// <summary>Setting true makes the grid reposition on its next update.</summary>
	public bool repositionNow
	{
		set
		{
			if (value) enabled = true;
		}
	}

	/// <summary>The children to lay out (active ones only when hideInactive), in sorting order.</summary>
	public List<Transform> GetChildList()
	{
		Transform myTrans = transform;
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < myTrans.childCount; ++i)
		{
			Transform t = myTrans.GetChild(i);
			if (!hideInactive || (t != null && t.gameObject.activeInHierarchy)) list.Add(t);
		}

		if (sorting != Sorting.None && arrangement != Arrangement.CellSnap)
		{
			if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
			else if (sorting == Sorting.Horizontal) list.Sort(SortHorizontal);
			else if (sorting == Sorting.Vertical) list.Sort(SortVertical);
			else if (onCustomSort != null) list.Sort(onCustomSort);
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index < list.Count) ? list[index] : null;
	}

	public void AddChild(Transform trans)
	{
		if (trans == null) return;
		trans.parent = transform;
		ResetPosition(GetChildList());
	}

	public bool RemoveChild(Transform t)
	{
		List<Transform> list = GetChildList();
		if (list.Remove(t))
		{
			ResetPosition(list);
			return true;
		}
		return false;
	}

	static int SortByName(Transform a, Transform b)
	{
		return string.Compare(a.name, b.name);
	}

	static int SortHorizontal(Transform a, Transform b)
	{
		return a.localPosition.x.CompareTo(b.localPosition.x);
	}

	static int SortVertical(Transform a, Transform b)
	{
		return b.localPosition.y.CompareTo(a.localPosition.y);
	}

	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		Reposition();
		enabled = false;
	}

	public virtual void Reposition()
	{
		ResetPosition(GetChildList());
	}

	/// <summary>
	/// Puts the listed children in cells: along a row of maxPerLine (0 = unlimited) then down for
	/// Horizontal, down a column then right for Vertical, or rounds each to its nearest cell for
	/// CellSnap; the whole block is then shifted so that the pivot sits at the grid's origin.
	/// </summary>
	protected void ResetPosition(List<Transform> list)
	{
		int x = 0;
		int y = 0;
		int maxX = 0;
		int maxY = 0;

		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0) pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0) pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal) pos = new Vector3(cellWidth * x, -cellHeight * y, pos.z);
			else pos = new Vector3(cellWidth * y, -cellHeight * x, pos.z);
			t.localPosition = pos;

			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}

		if (pivot == UIWidget.Pivot.TopLeft) return;

		Vector2 po = NGUIMath.GetPivotOffset(pivot);
		float fx, fy;
		if (arrangement == Arrangement.Horizontal)
		{
			fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
			fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
		}
		else
		{
			fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
			fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
		}
		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;
			pos.x -= fx;
			pos.y -= fy;
			t.localPosition = pos;
		}
	}
}
