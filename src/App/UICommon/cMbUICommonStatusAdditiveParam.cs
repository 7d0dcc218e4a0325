/*
 * Shows a bonus stat as "+N", hidden at zero or below, and highlights it against an earlier value.
 * SetCurrent and Current update the text, while Prev holds the earlier value, with -1 meaning
 * none. ShowStatusChange picks between the limit style, the outlined up style and the plain
 * no-change style, and toggles the effect object. HideStatusChange also resets Prev to -1, so a
 * later ShowStatusChange without a new Prev takes the limit-over or no-change path.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.UICommon
{
	[AddComponentMenu(Constant.cSamuraiRootName + "/" + Constant.cUserInterfaceName + "/CommonStatusAdditiveParam")]
	public class cMbUICommonStatusAdditiveParam : aMb
	{
		[SerializeField]
		UILabel m_Current;

		/// <summary>
		/// -1 marks that no previous value is set.
		/// </summary>
		int m_ParamPrev = -1;
		int m_ParamCurrent;

		[SerializeField]
		GameObject m_UpEffect;
		

		bool m_IsLimitOver;
		 

		public void SetCurrent( int current, bool isLimitOver = false )
		{
			m_IsLimitOver	= isLimitOver;
			Current			= current;
		}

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

		/// <summary>
		/// パラメータ変更を表示する.
		/// </summary>
		public void ShowStatusChange()
		{
			// 付加ステータスのリッチな上限超え表示とそれ以外の両対応.
			bool isLimitOver	= m_IsLimitOver;

			// 以下通常.
			if( m_ParamPrev >= 0 && m_ParamPrev != m_ParamCurrent )
			{
				bool Reverse = false;

				// Increase and decrease both get the up style here; the limit-over flag takes
				// precedence over either.
				bool increase = (m_ParamCurrent > m_ParamPrev);
				
				if( Reverse )
				{
					increase = ! increase;
				}

				if( m_Current != null )
				{
					if( isLimitOver )
					{
						setupLabel_Limit( m_Current );
					}else if( increase ){
						setupLabel_Up( m_Current );
					}else{
						setupLabel_Up( m_Current );
					}

					// The effect is shown for any change, up or down, as long as the label exists.
					if( m_UpEffect != null ){
						CSTransform.SetSafeActive(m_UpEffect,true);
					}
				}
			}
			else
			if( isLimitOver )
			{
				// No change but over the limit: limit style is applied without the effect.
				if( m_Current != null )
				{
					setupLabel_Limit( m_Current );
				}

				if( m_UpEffect != null ){
					CSTransform.SetSafeActive(m_UpEffect,false);
				}
			}else{
				HideStatusChange();
			}
		}

		/// <summary>
		/// 本当何も変わってない場合はこちらを使ってください.
		/// </summary>
		public void HideStatusChange()
		{
			m_ParamPrev = -1;
			if( m_Current != null )
			{
				setupLabel_NoChange( m_Current );
			}

			if( m_UpEffect != null ){
				CSTransform.SetSafeActive(m_UpEffect,false);
			}
		}


		void setupLabel_NoChange( UILabel label )
		{
			// Same fill color as setupLabel_Up, with the outline removed.
			var color = App.Common.Utility.calcHexColorRGBA( 0xFFF100FF );
			label.color			= color;
			label.effectStyle	= UILabel.Effect.None;
		}


		void setupLabel_Up( UILabel label )
		{
			var color = App.Common.Utility.calcHexColorRGBA( 0xFFF100FF );
			var edge = App.Common.Utility.calcHexColorRGBA( 0xFFF10018 );
			label.color = color;
			label.effectColor = edge;
			label.effectDistance = new Vector2( 2,2);
			label.effectStyle	= UILabel.Effect.Outline8;
		}

		void setupLabel_Limit( UILabel label )
		{
			var color = App.Common.Utility.calcHexColorRGBA( 0xFF0000FF );
			var edge = App.Common.Utility.calcHexColorRGBA( 0xFF000018 );
			label.color = color;
			label.effectColor = edge;
			label.effectDistance = new Vector2( 2,2);
			label.effectStyle	= UILabel.Effect.Outline8;
		}


		protected virtual void ApplyCurrent()
		{

			if( m_Current == null ){
				return;
			}

			// Zero or negative values hide the label; 5 shows "+5".
			if( m_ParamCurrent > 0 ){

				// ＋の表記をつけて表示.
				m_Current.text = ("+" + m_ParamCurrent);
				CSTransform.SetSafeActive(m_Current.cachedGameObject,true);
			}
			else
			{
				CSTransform.SetSafeActive(m_Current.cachedGameObject,false);
			}
		}
	}
}
