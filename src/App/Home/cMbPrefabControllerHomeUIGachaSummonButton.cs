/*
 * Lays out one gacha summon button from a cGachaButtonParam and turns a press into a play request.
 * Set picks the cost icon by bet type and moves the summon sprite depending on whether an option
 * label is shown. It also chooses sprite variants for paid gem bets, writes the total cost and
 * step progress, and keeps the id and param for GetPlayRequest. Update refreshes IsPress every
 * frame from the button state.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

using System;

namespace Samurai.App.Home
{

	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////

	/**
	 * HOMEゲーム専用：　ガチャ召喚ボタンのプレファブコントローラ.
	 */
	public class cMbPrefabControllerHomeUIGachaSummonButton : cMbPrefabController
	{
		[SerializeField]private UILabel			m_Option;			// オプション
		[SerializeField]private UISprite		m_Summon;			// 召喚
		[SerializeField]private UISprite		m_Multiple;			// 倍
		[SerializeField]private UILabel			m_MultipleValue;	// 倍の値
		[SerializeField]private GameObject		m_IcomPoint;		// コストアイコン(サムライポイント)
		[SerializeField]private GameObject		m_IcomGem;			// コストアイコン(赤コイン)
		[SerializeField]private GameObject		m_IcomPaidGem;		// コストアイコン(青コイン)
		[SerializeField]private UILabel			m_Value;			// 値
		[SerializeField]private GameObject		m_FreeBase;			// 無料用の処理
		[SerializeField]private GameObject		m_CostBase;			// 金額用の処理
		[SerializeField]private GameObject		m_Step;				// ステップ用の表示
		[SerializeField]private UISprite		m_StepNow;			// 今回で
		[SerializeField]private UISprite		m_StepMax;			// 何回以内で

		[SerializeField]private cMbUIControlButton	m_Button;

		// オプション系
		private static readonly int NormalSummonY		= 14;
		/// <summary>
		/// Summon sprite y position when an option line is shown, versus 14 when it is hidden.
		/// </summary>
		private static readonly int OneOlaySummonY		= 5;

		private static readonly int NormalValueWidth	= 64;
		/// <summary>
		/// Value label width for paid gem costs; all other bets use 64.
		/// </summary>
		private static readonly int PaidValueWidth		= 56;

		private uint							m_ID;
		private cGachaButtonParam	m_Param ;

		public bool IsPress { get; private set; }
		public void Set( uint id, cGachaButtonParam param )
		{
			 m_ID		= id;
			m_Param		= param;

			// アイコン系
			 bool is_paidgem = param.Bet == eGachaBet.PaidGem;
			// One cost icon is active for a Point, Gem or PaidGem bet; any other bet hides all
			// three.
			CSTransform.SetSafeActive( m_IcomPoint,  param.Bet == eGachaBet.Point );
			CSTransform.SetSafeActive( m_IcomGem,    param.Bet == eGachaBet.Gem );			// コインならコインにする
			CSTransform.SetSafeActive( m_IcomPaidGem, is_paidgem );

			// オプション系
			if( m_Option != null )
			{
				// 上目線
				var pos = m_Summon.transform.localPosition;

				if( String.IsNullOrEmpty( param.Option ) )
				{
					// 空なら表示しない
					CSTransform.SetSafeActive( m_Option.gameObject, false );
					pos.y = NormalSummonY;
				}
				else
				{
					// 空でないなら表示する
					CSTransform.SetSafeActive( m_Option.gameObject, true );
					m_Option.text = param.Option;
					pos.y = OneOlaySummonY;
				}

				m_Summon.transform.localPosition = pos;
			}

			// 倍系
			if( m_Multiple != null )
			{
				// 上目線
				 m_MultipleValue.text		= (param.GetNum * param.Count ).ToString();
				 // Buttons with a multiplier sprite use the ren and summons_02 or summons_04
				 // sprites; the multiplier text is GetNum times Count, so 1 and 10 show 10.
				 m_Multiple.spriteName		= is_paidgem? "ren_02" : "ren_01";
				 m_Summon.spriteName		= is_paidgem? "summons_04" : "summons_02";
			}
			else
			{
				// Buttons without a multiplier sprite use summons_01, or summons_03 for paid gem
				// bets.
				m_Summon.spriteName			= is_paidgem? "summons_03" : "summons_01";
			}

			// 金額系
			{
				// Total cost is BetNum times Count, so 300 and 10 give 3000; a total of 0 swaps
				// the cost block for the free block.
				var  value = param.BetNum * param.Count ;
				m_Value.text = value.ToString();
				 m_Value.width = is_paidgem? PaidValueWidth : NormalValueWidth;

				CSTransform.SetSafeActive( m_FreeBase, value == 0 );
				CSTransform.SetSafeActive( m_CostBase, value != 0 );
			}

			//ステップ系
			CSTransform.SetSafeActive( m_Step, (param.StepNum != 0 && param.MaxStepNum != 0 ) );
			// Step progress shows only when both step numbers are non-zero and uses two-digit
			// sprite names: step 3 of 5 selects st03 and ss05.
			if( m_Step.activeSelf )
			{
				m_StepNow.spriteName	= string.Format( "st{0:D2}", param.StepNum );
				m_StepMax.spriteName	= string.Format( "ss{0:D2}", param.MaxStepNum );
			}

		}

		public void Update()
		{
			// Recomputed every frame, true while the button state is Release and false otherwise.
			IsPress = m_Button.State == eBtnState.Release;
		}
		public cApiGachaPlayRequest GetPlayRequest()
		{
			// The request carries the stored id and the whole button param from the last Set call.
			var request		= new cApiGachaPlayRequest();
			request.Id		= m_ID;

			request.button	= m_Param;

			return request;
		}
	}

}
