/*
 * Drives the casino top screen. SetUp fills the play cost, the remaining time and the facility
 * level from the shared casino and player parameters, and it decides whether the game button is
 * enabled. Update turns releases of the game, boost and invest buttons into flags for the scene to
 * poll. Only PressGame clears its flag on read.
 */
using Samurai.App;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
	//! 施設:カジノ
	//	カジノ-top画面クラス
	public class cPrefabControllerHomeUIFacilityCasinoTop : aPrefabController {
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_GameButton;
		private bool				m_pressGame;
		private cMbUIControlButton	m_BoostButton;
		private bool				m_pressBoost;
		private cMbUIControlButton	m_InvestButton;
		private bool				m_pressInvest;
		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoTop( aSceneController parentScene ) : base ( parentScene ) {
		}

		// 作成
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoTop" );
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}

		//! 初回は設定
		public void SetUp()
		{
			TimeSpan leftTime;

			cFacilityCasino casino = GameManager.ParamManager.Casino;
			cPlayer player = GameManager.ParamManager.Player;

			// The play cost is shown on the Money label and also gates the game button below.
			int playcost = casino.Cost;

			// プレイ代金
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Money" , delegate(UILabel text)
				{
					text.text = String.Format( Text.Get( "HomeCasinoNum" ), playcost );
				}
			);

			// 再挑戦時間
			cTime nowTime = new cTime();
			cTime endTime = casino.getTime;
			// The remaining time is nowTime.diff(endTime) when compare is positive and a zero span
			// otherwise. Only its Hours (0 to 23) and Minutes components are shown.
			if ( nowTime.compare( endTime ) > 0 )
			{
				leftTime = nowTime.diff( endTime );
			}else{
				leftTime = new TimeSpan(0,0,0,0,0);
			}

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Time" , delegate(UILabel text)
				{
					text.text = String.Format( Text.Get( "HomeCasinoBoostTime" ), leftTime.Hours, leftTime.Minutes );
				}
			);

			bool buttonEnable;
			// The game button stays enabled when the cost equals the money exactly; for example, a
			// cost of 100 with 100 money keeps it enabled.
			if ( playcost > player.Money )
			{
				buttonEnable = false;
			}else{
				buttonEnable = true;
			}
			// ボタン有効無効設定
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "GameButton" , delegate(UIButton button)
				{
					button.isEnabled = buttonEnable;
				}
			);
			// レベル
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "facilityLv" , delegate(UILabel text)
				{
					// The level is read from the casino when the label is set up, not cached.
					text.text = casino.Level.ToString();
				}
			);
		}

		//! ゲームボタンを押したか
		public bool PressGame()
		{
			// A read clears the flag, so only the first call after a release returns true.
			// PressBoost and PressInvest keep their flags set until the next press.
			bool result = m_pressGame;
			m_pressGame = false;
			return result;
		}

		//! ブーストボタンを押したか
		public bool PressBoost()
		{
			return m_pressBoost;
		}

		//! 投資ボタンを押したか
		public bool PressInvest()
		{
			return m_pressInvest;
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();
			m_GameButton =		m_Indexer.getUIController<cMbUIControlButton>( "GameButton" );
			m_BoostButton =		m_Indexer.getUIController<cMbUIControlButton>( "BoostButton" );
			m_InvestButton =	m_Indexer.getUIController<cMbUIControlButton>( "InvestButton" );
			ShowInit();
		}

		//! 時間のかかる初期化処理の終了報告
		public override void Start() {
			InitializeEnd();
		}

		//! 更新
		public override void Update() {
			// Input is ignored until IsInitialize is set and while IsPlaying is true.
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}

			// Each flag turns true on Release and false on Press, and it is otherwise left
			// unchanged between frames.
			if ( m_GameButton.State == eBtnState.Release ) { m_pressGame = true; }
			else if ( m_GameButton.State == eBtnState.Press ) { m_pressGame = false; }

			if ( m_BoostButton.State == eBtnState.Release ) { m_pressBoost = true; }
			else if ( m_BoostButton.State == eBtnState.Press ) { m_pressBoost = false; }

			if ( m_InvestButton.State == eBtnState.Release ) { m_pressInvest = true; }
			else if ( m_InvestButton.State == eBtnState.Press ) { m_pressInvest = false; }
		}
	}
}
