// Replaces NGUI: UIProgressBar, a 0..1 value (snapped to numberOfSteps) that runs onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clamps value to 0..1 and runs onChange only when the stepped value changes.
/// </summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			float before = this.value;
			mValue = val;
			if (before != this.value && current == null && NGUITools.GetActive(gameObject) && EventDelegate.IsValid(onChange))
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}
