// Replaces NGUI: UIInput, a text field whose value shows in its label (defaultText when empty).
// There is no keyboard: text arrives by setting value (between the OnSelect messages that select
// and leave the field), which runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public string savedAs = "";
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	bool mDoInit = true;
	string mDefaultText = "";

	void Init()
	{
		if (!mDoInit) return;
		mDoInit = false;
		if (label != null) mDefaultText = label.text;
	}

	protected void Start()
	{
		Init();
		UpdateLabel();
	}

	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			Init();
			return mValue;
		}
		set
		{
			Init();
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}

	bool mSelected;

	/// <summary>Being typed into: from the OnSelect that selects the field to the one that leaves it.</summary>
	public bool isSelected { get { return mSelected; } }

	void OnSelect(bool selected)
	{
		mSelected = selected;
	}

	public void UpdateLabel()
	{
		Init();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
