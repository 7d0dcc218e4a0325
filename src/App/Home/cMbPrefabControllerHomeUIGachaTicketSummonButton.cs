/*
 * Ticket variant of the gacha summon button. Set shows the received count and the ticket cost
 * through a localized format, and the stored id and param feed GetPlayRequest.
 */
using System;
using UnityEngine;

using Samurai.Network;
using Samurai.UI;


namespace Samurai.App.Home
{
	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////

	/**
	 * HOMEゲーム専用：　ガチャチケット召喚ボタンのプレファブコントローラ.
	 */
	public class cMbPrefabControllerHomeUIGachaTicketSummonButton : cMbPrefabController
	{
		[SerializeField]private UILabel				m_Value;			// 値
		[SerializeField]private UILabel				m_MultipleValue;	// 倍の値
		[SerializeField]private cMbUIControlButton	m_Button;

		private uint							m_ID;
		private cGachaButtonParam	m_Param ;

		public bool IsPress { get; private set; }
		public void Set( uint id, cGachaButtonParam param )
		{
			 m_ID		= id;
			m_Param		= param;

			// 倍系
			if( m_MultipleValue != null )
			{
				// 上目線
				m_MultipleValue.text		= (param.GetNum * param.Count ).ToString();
			}

			{
				// Ticket cost is BetNum times Count and fills the first placeholder of the
				// HomeGachaExeA text, so 1 ticket times 10 inserts 10.
				uint value		= param.BetNum * param.Count ;
				m_Value.text	= string.Format( Text.Get( "HomeGachaExeA" ) , value );
			}

		}

		public void Update()
		{
			// Recomputed every frame, true only while the button state is Release.
			IsPress = m_Button.State == eBtnState.Release;
		}
		public cApiGachaPlayRequest GetPlayRequest()
		{
			var request		= new cApiGachaPlayRequest();
			request.Id		= m_ID;

			request.button	= m_Param;

			return request;
		}
	}
}
