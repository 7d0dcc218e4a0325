// Replaces NGUI: UIPopupList, a list of choices and the chosen one; choosing runs onChange.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the choices (items, with itemData matched by position); setting a non-null value runs
/// onChange, and Start selects the first item if none is set.
/// </summary>
public class UIPopupList : MonoBehaviour
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			mSelectedItem = value;
			if (mSelectedItem == null) return;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	/// <summary>Position of the chosen item in items, or -1.</summary>
	public int valueInt { get { return (mSelectedItem != null) ? items.IndexOf(mSelectedItem) : -1; } }

	public object data
	{
		get
		{
			int index = valueInt;
			return (index > -1 && index < itemData.Count) ? itemData[index] : null;
		}
	}

	protected void Start()
	{
		if (string.IsNullOrEmpty(mSelectedItem))
		{
			if (items.Count > 0) value = items[0];
		}
		else
		{
			string s = mSelectedItem;
			mSelectedItem = null;
			value = s;
		}
	}

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}
}
