// Replaces NGUI: UILocalize, which puts the localized text of its key into the label beside it.
using System.Collections.Generic;
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key = "";

	static List<UILocalize> mActive = new List<UILocalize>();

	bool mStarted = false;

	protected void OnEnable()
	{
		mActive.Add(this);
		if (mStarted) OnLocalize();
	}

	protected void OnDisable()
	{
		mActive.Remove(this);
	}

	protected void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	/// <summary>The key is the label's own text when none is set.</summary>
	protected void OnLocalize()
	{
		UILabel lbl = GetComponent<UILabel>();
		if (lbl == null) return;
		if (string.IsNullOrEmpty(key)) key = lbl.text;
		if (!string.IsNullOrEmpty(key)) lbl.text = Localization.Get(key);
	}

	public static void LocalizeAll()
	{
		foreach (UILocalize loc in mActive.ToArray())
		{
			if (loc != null && loc.mStarted) loc.OnLocalize();
		}
	}
}
