/*
 * Wraps a UISlider: Value reads and writes its position, SetStep sets how many stops it has, and
 * each change is forwarded to a single callback.
 */
using UnityEngine;
using System;
using Samurai;
using Samurai.App;
using Samurai.App.Common;

public class cMbCommonSliderSelectSlider : aMb {

	[SerializeField]
	private UISlider m_Slider;

	/// <summary>
	/// スライダー変更時のコールバック
	/// </summary>
	private Action<float> m_Callback = null;

	public float Value
	{
		get{ return m_Slider.value;}
		set{ m_Slider.value = value;}
	}
	
	public void SetStep(int step)
	{
		// Zero steps locks the slider: its collider is disabled so it ignores input, and the value
		// is pinned to 1.
		if(step == 0)
		{
			m_Slider.numberOfSteps = 0;
			m_Slider.GetComponent<BoxCollider>().enabled = false;
			m_Slider.value = 1.0f;
		}
		else
		{
			// The slider gets step + 1 stops, so a step of 4 gives five stops from 0 to 1.
			m_Slider.numberOfSteps = step+1;
			m_Slider.GetComponent<BoxCollider>().enabled = true;
		}
	}
	
	public void AddCallback(Action<float> callback)
	{
		// This replaces any earlier callback instead of adding to it.
		m_Callback = callback;
	}

	public void OnSliderChange()
	{
		if(m_Callback != null) m_Callback(m_Slider.value);
	}
}
