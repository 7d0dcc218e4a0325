/*
 * Holds a looping clock over an alpha curve. Icons sample it through getIconAlpha and fade in
 * step.
 */
using UnityEngine;



using Samurai.App.Common;
using Samurai.App.Battle;


namespace Samurai.App.UICommon
{
	public class cMbStatusIconRoot : aMb
	{
		[SerializeField]
		private AnimationCurve m_AlphaCurve;
		private float m_Time;
		
		public float getIconAlpha()
		{
			return this.m_AlphaCurve.Evaluate(m_Time);
		}

		public void Update()
		{
			m_Time += Time.deltaTime;
			
			// Time wraps to 0 after the last key, so the curve repeats.
			if(m_Time > this.m_AlphaCurve.keys[this.m_AlphaCurve.length-1].time)
			{
				m_Time = 0.0f;
			}
		}
	}
}
