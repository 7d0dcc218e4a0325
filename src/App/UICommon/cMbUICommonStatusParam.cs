/*
 * Displays a stat's current and maximum value and the change from earlier values. The Current,
 * Current_Permil and Max setters re-render their labels immediately, while Prev and MaxPrev only
 * store the comparison baseline, with -1 meaning none. ShowStatusChange turns the differences into
 * signed labels with up or down styling and an animation, and Cost-type params invert the up/down
 * coloring. IsComma adds group separators, and isKunoichi switches the current value to a
 * localized percent text built from the permil value.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.UICommon
{
	[AddComponentMenu(Constant.cSamuraiRootName + "/" + Constant.cUserInterfaceName + "/CommonStatusParam")]
	public class cMbUICommonStatusParam : aMb
	{
		[SerializeField]
		UILabel m_Current;

		[SerializeField]
		UILabel m_Up;

		[SerializeField]
		UILabel m_Max;

		[SerializeField]
		UILabel m_MaxUp;

		[SerializeField]
		bool m_ShowSlash = true;

		[SerializeField]
		eCommonStatusParamType	m_ParamType;
		[SerializeField]
		bool					m_ChangeCurrentColor;

		/// <summary>
		/// -1 means no baseline; ShowStatusChange then hides the change display.
		/// </summary>
		int m_ParamPrev = -1;
		int m_ParamMaxPrev = -1;

		int m_ParamCurrent;
		/// <summary>
		/// Shown instead of m_ParamCurrent when isKunoichi is set.
		/// </summary>
		float m_ParamCurrent_Permil;

		int m_ParamMax;

		int m_ParamPrevAdditive;
		int m_ParamAdditive;

		bool m_isKunoichi;

		public bool isKunoichi
		{
			set{
				this.m_isKunoichi	= value;
			}
		}

		public bool IsComma { private get; set; }

		public int Current
		{
			set
			{
				m_ParamCurrent = value;
				ApplyCurrent();
			}
			get 
			{ 
				return m_ParamCurrent;
			}
		}

		public float Current_Permil
		{
			set
			{
				m_ParamCurrent_Permil = value;
				ApplyCurrent();
			}
			get 
			{ 
				return m_ParamCurrent_Permil;
			}
		}

		public int Prev
		{
			set
			{
				m_ParamPrev = value;
			}
			get 
			{ 
				return m_ParamPrev;
			}
		}

		public int Max
		{
			set
			{
				m_ParamMax = value;
				ApplyMax();
			}
			get 
			{ 
				return m_ParamMax;
			}
		}

		public int MaxPrev
		{
			set
			{
				m_ParamMaxPrev = value;
			}
			get 
			{ 
				return m_ParamMaxPrev;
			}
		}

		public bool ReverseUpDownColor{
			get{
				return m_ParamType == eCommonStatusParamType.Cost;
			}
		}

		/// <summary>
		/// パラメータ変更を表示する.
		/// </summary>
		public virtual void ShowStatusChange()
		{
			// Needs a baseline that differs from the current value; otherwise HideStatusChange
			// runs, which also hides the max-up label before the max section below decides it
			// again.
			if( m_ParamPrev >= 0 && m_ParamPrev != m_ParamCurrent )
			{
				ApplyUp();

				// 色用.
				bool increase = (m_ParamCurrent > m_ParamPrev);
				// For Cost params a rise is colored as a decrease and vice versa.
				if( ReverseUpDownColor ){
					increase = ! increase;
				}

				if( m_Up != null )
				{
					CSTransform.SetSafeActive( m_Up.gameObject, true );
					if( increase ){
						App.Common.Utility.setupLabel_ParamUp( m_Up );
					}else{
						App.Common.Utility.setupLabel_ParamDown( m_Up );
					}

					App.Common.Utility.setupParamChangeObjAnimation( m_Up.gameObject );
				}
				if( m_Current != null && m_ChangeCurrentColor ){
					if( increase ){
						App.Common.Utility.setupLabel_ParamUp( m_Current );
					}else{
						App.Common.Utility.setupLabel_ParamDown( m_Current );
					}
				}
			}else{
				HideStatusChange();
			}

			if( m_MaxUp != null )
			{
				// The max-up label appears only for an increase; a lower max hides it, though
				// ApplyMax still re-renders the max text.
				if( m_ParamMaxPrev >= 0 && m_ParamMaxPrev != m_ParamMax )
				{
					ApplyMax();

					// 上げ.
					bool increase = (m_ParamMax > m_ParamMaxPrev);
					CSTransform.SetSafeActive( m_MaxUp.gameObject, increase );
					if( increase ){
						// 色用.
						App.Common.Utility.setupLabel_ParamUp( m_MaxUp );
						App.Common.Utility.setupParamChangeObjAnimation( m_MaxUp.gameObject );
					}
				}else{
					CSTransform.SetSafeActive( m_MaxUp.gameObject, false );
				}
			}
		}

		/// <summary>
		/// 本当何も変わってない場合はこちらを使ってください.
		/// </summary>
		public virtual void HideStatusChange()
		{
			// Clears only the current-value baseline; MaxPrev is kept.
			m_ParamPrev = -1;
			if( m_Up != null )
			{
				CSTransform.SetSafeActive( m_Up.gameObject, false );
			}
			if( m_MaxUp != null )
			{
				CSTransform.SetSafeActive( m_MaxUp.gameObject, false );
			}

			if( m_Current != null )
			{
				App.Common.Utility.setupLabel_ParamNoChange( m_Current, m_ParamType);
			}
		}


		protected virtual void ApplyCurrent()
		{

			if( m_Current == null ){
				return;
			}



			if( m_isKunoichi )
			{
				// The localization key is chosen from the permil value, and that value is inserted
				// into the resulting text.
				m_Current.text = string.Format( Text.Get( App.Common.Utility.GetPercentLocalizationKey(m_ParamCurrent_Permil) ), m_ParamCurrent_Permil.ToString() );

			}
			else if( IsComma  )
			{
				// Group separators, e.g. 1234567 shows as 1,234,567 under an English culture.
				m_Current.text = string.Format("{0:#,0}",m_ParamCurrent);

			}else 
			{
				m_Current.text = m_ParamCurrent.ToString();
			}
		}

		void ApplyUp()
		{
			if( m_Up == null ){
				return;
			}

			// A zero delta leaves the previous text as it was.
			int delta = m_ParamCurrent - m_ParamPrev;
			if( delta > 0 ){

				// ＋の表記をつけて表示.
				m_Up.text = ("+" + delta);
			}
			else if( delta < 0 )
			{
				m_Up.text = delta.ToString();
			}
		}

		protected virtual void ApplyMax()
		{
			if( m_Max == null ){
				return;
			}

			// With m_ShowSlash the max reads as "/120", placed after the current value.
			if( m_ShowSlash )
			{
				if( IsComma )
				{
					m_Max.text = string.Format("/{0:#,0}",m_ParamMax);
				}else{
					m_Max.text = "/" + m_ParamMax;
				}
			}
			else
			{
				if( IsComma )
				{
					m_Max.text = string.Format("{0:#,0}",m_ParamMax);
				}else{
					m_Max.text = m_ParamMax.ToString();
				}
			}

			if( m_MaxUp == null ){
				return;
			}

			// Signed delta for the max, formatted the same way as ApplyUp.
			int delta = m_ParamMax - m_ParamMaxPrev;
			if( delta > 0 ){
				
				// ＋の表記をつけて表示.
				m_MaxUp.text = ("+" + delta);
			}
			else if( delta < 0 )
			{
				m_MaxUp.text = delta.ToString();
			}
		}

		/**
		 * 最大値増加で色変えだけしたい時用.
		 * @parem prevMax 以前の値.
		 */
		public virtual void ChangeMaxColor( int prevMax )
		{
			if( m_Max == null ){ return; }

			// A negative prevMax or an unchanged max clears the color instead.
			if( m_ParamMax != prevMax && prevMax >= 0 )
			{
				bool increase = (m_ParamMax > prevMax);
				if( ReverseUpDownColor ){
					increase = ! increase;
				}
				if( increase ){
					App.Common.Utility.setupLabel_ParamUp( m_Max );
				}else{
					App.Common.Utility.setupLabel_ParamDown( m_Max );
				}
			}else{
				ClearMaxColor();
			}
		}

		/**
		 * 最大値増加は色なしで暗い色に戻す.
		 */
		public virtual void ClearMaxColor()
		{
			if( m_Max == null ){ return; }

			App.Common.Utility.setupLabel_ParamNoChange( m_Max, m_ParamType );
		}
	}
}
