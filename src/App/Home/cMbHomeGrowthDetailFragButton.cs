/*
 * Wraps the evolution-fragment button and its rank-up effect. Apply allows input only while
 * fragments remain and effects are enabled, and shows the effect only when a rank-up is possible.
 * SetRankupEffectEnable sets the flag that Apply reads on its next call.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 進化の欠片ボタン用
	/// </summary>
	public class cMbHomeGrowthDetailFragButton : aMb
	{
		#region inspector
		[SerializeField]
		private cMbUIControlButton m_Button = null;
		[SerializeField]
		private GameObject m_Effect = null;
		#endregion
		#region メンバ変数
		private bool m_EffectEnable = true;
		#endregion
		#region プロパティ
		public bool Press
		{
			get { return m_Button.SafeCheckTap(); }
		}
		public eBtnInputMode Mode
		{
			set { m_Button.Mode = value; }
		}
		#endregion
		
		#region publicメソッド
		public void Apply(cSynthUtil synthUtil)
		{
			// A null util only hides the effect and leaves the button mode as it was.
			if (synthUtil == null)
			{
				if (m_Effect != null)
				{
					CSTransform.SetSafeActive(m_Effect, false);
				}
				return;
			} 
			// Example: FragRemain 0 disables input (NoInput2) even while effects are enabled.
			m_Button.Mode = (synthUtil.FragRemain != 0 && m_EffectEnable) ? eBtnInputMode.Normal : eBtnInputMode.NoInput2;
			if (m_Effect != null)
			{
				CSTransform.SetSafeActive(m_Effect, m_EffectEnable && synthUtil.CanRankup);
			}
		}
		/** 
		 * 更新用のエフェクトを有効
		 * @param enable falseでボタンを押せなくして、エフェクトを無効
		 */
		public void SetRankupEffectEnable(bool enable, bool quick = false)
		{
			m_EffectEnable = enable;
			// Without quick, the new flag waits for the next Apply. With quick, the effect is
			// shown or hidden at once, regardless of CanRankup.
			if (quick)
			{
				CSTransform.SetSafeActive(m_Effect, m_EffectEnable);
			}
		}
		#endregion
	}
}
