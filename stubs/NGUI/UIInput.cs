// Replaces NGUI: UIInput, a text field whose value shows in its label (defaultText when empty).
// Text arrives by setting value, which runs onChange; a touch selects the input (OnSelect), as the keyboard needs.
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

	/// <summary>The input that a touch selected, which the keyboard types into.</summary>
	public static UIInput selection;

	public bool isSelected { get { return selection == this; } }

	/// <summary>Selected by a touch; when the keyboard is done, its text is kept in savedAs.</summary>
	void OnSelect(bool selected)
	{
		if (selected)
			selection = this;
		else if (selection == this)
		{
			selection = null;
			savedAs = mValue;
		}
	}

	public void UpdateLabel()
	{
		Init();
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}
