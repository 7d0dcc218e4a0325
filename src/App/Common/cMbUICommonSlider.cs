/*
 * Binds an integer range to a stepped UISlider and a number label. SetRange sizes the slider's
 * steps. The Value setter and Apply map the integer onto the slider's 0–1 position, and OnChange
 * maps the slider position back and reports it through CallBackOnChange. Awake applies the
 * serialized m_Min/m_Max only when SetRange has not already run.
 */
using Samurai.UI;
using System;
using UnityEngine;

namespace Samurai.App.Common
{
	[AddComponentMenu(Constant.cSamuraiRootName + "/App/UICommon/cMbUICommonSlider")]
	public class cMbUICommonSlider : aMb
	{
		[SerializeField]
		UISlider m_Slider;

		[SerializeField]
		UILabel m_CurrentNum;

		[SerializeField]
		int m_Min = 0;
		[SerializeField]
		int m_Max = 10;

		/// <summary>
		/// 表示用のRangeはSetRangeで設定する.
		/// </summary>
		/// <param name="min"></param>
		/// <param name="max"></param>
		public void SetRange( int min, int max )
		{
			m_Min = min;
			m_Max = max;

			// Steps include both ends, so min 0 and max 10 gives 11 steps. A max below min
			// disables the collider and pins the slider to its full position.
			int count = max - min + 1;
			if( count > 0 ){
				m_Slider.numberOfSteps = count;
				m_Slider.gameObject.GetComponent<BoxCollider>().enabled = true;
			}else{
				m_Slider.numberOfSteps = 0;
				m_Slider.value = 1.0f;
				m_Slider.gameObject.GetComponent<BoxCollider>().enabled = false;
			}

			m_Initialized = true;
		}

		

		System.Action<float> m_Callback;

		public Action<int> CallBackOnChange { private get; set; }

		public int Value
		{
			set{
				m_Value = value;
				Apply();
			}
			get{ 
				return m_Value;
			}
		}

		public override void Awake ()
		{
			base.Awake ();
		
			if( !m_Initialized ){
				SetRange( m_Min, m_Max );
				Apply();
			}

		}

		public void Apply()
		{
			if( m_CurrentNum != null ){
				m_CurrentNum.text = m_Value.ToString();
			}

			if( m_Slider != null ){
				float f = 0.0f;
			
				// Linear map, e.g. min 2, max 6, value 3 gives 0.25. A single-point or inverted
				// range shows full for a positive min and empty otherwise.
				if( m_Min < m_Max){
					f = (float)(m_Value - m_Min) / (float)(m_Max - m_Min);
				}
				else if( m_Min > 0 ){
					f = 1.0f;
				}

				m_Slider.value = f;
			}
		}

		public void OnChange()
		{
			float value = m_Slider.value;
		
			// Inverse of Apply, rounded to the nearest step: min 0, max 10, slider 0.46 gives 5.
			// The callback receives the new value before the label and slider are re-applied.
			m_Value = m_Min + Mathf.RoundToInt( value * (float)(m_Max - m_Min) );
			if( CallBackOnChange != null ){
				CallBackOnChange( m_Value );
			}
			Apply();
		}

		int m_Value; 
		bool m_Initialized;
	}
}
