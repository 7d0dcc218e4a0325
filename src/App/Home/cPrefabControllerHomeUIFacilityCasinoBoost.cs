/*
 * Drives the casino boost screen. Create loads and instantiates its prefab. The SetUp coroutine
 * builds ten prize icons under PrizeGrid and fills every label from the shared casino and player
 * parameters, and Init tears those icons down again. ApplyDrumUp re-reads casino state after a
 * boost, ChangeDrum switches the selected drum, and both redraw the icon row for that drum. Update
 * only records button releases as flags, which the owning scene polls through PressBoost and
 * PressDrumButton; nothing here acts on a press itself.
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
	//	カジノ-ブースト画面クラス
	public class cPrefabControllerHomeUIFacilityCasinoBoost : aPrefabController {
		// 抽選数
		private const int SLOT_MAX = 10;
		// 回数
		private const int DRUM_MAX = 8;

		/// <summary>
		/// Set in Awake from the prefab, so every method that looks up labels or objects needs
		/// Awake to have run first.
		/// </summary>
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_BoostButton;
		/// <summary>
		/// Each press flag turns true when its button reports Release and false when it reports
		/// Press, and it stays set in between; reading it does not clear it.
		/// </summary>
		private bool				m_pressBoost;
		/// <summary>
		/// Drum buttons 1 to 7 are bound to the prefab objects RankButton0 to RankButton6, one
		/// index below the drum number they stand for.
		/// </summary>
		private cMbUIControlButton	m_Drum1Button;
		private bool 				m_pressDrum1;
		private cMbUIControlButton	m_Drum2Button;
		private bool 				m_pressDrum2;
		private cMbUIControlButton	m_Drum3Button;
		private bool 				m_pressDrum3;
		private cMbUIControlButton	m_Drum4Button;
		private bool 				m_pressDrum4;
		private cMbUIControlButton	m_Drum5Button;
		private bool 				m_pressDrum5;
		private cMbUIControlButton	m_Drum6Button;
		private bool 				m_pressDrum6;
		private cMbUIControlButton	m_Drum7Button;
		private bool 				m_pressDrum7;

		// 選択中の回数
		private int m_Drum = 1;

		// 回数ボタンの状態
		eHomeCasinoDrumButtonState[] m_DrumButtonState = new eHomeCasinoDrumButtonState[DRUM_MAX];

		// 抽選させるアイテムリスト
		private cItem[,] m_PrizeList = new cItem[DRUM_MAX, SLOT_MAX];

		// ブーストされたかどうか
		private bool[,] m_IsDrumUp = new bool[DRUM_MAX, SLOT_MAX];

		// UIサムネリスト
		private cPrefabControllerHomeUIFacilityCasinoItemIcon[]	m_UIPrizeItem = new cPrefabControllerHomeUIFacilityCasinoItemIcon[SLOT_MAX];


		//! コンストラクタ
		public cPrefabControllerHomeUIFacilityCasinoBoost( aSceneController parentScene ) : base ( parentScene ) {
		}

		//! 初期化関数
		public void Init()
		{
			// Only icons currently parented to PrizeGrid are removed, and slots still null because
			// SetUp has not run are skipped. SetUp creates every slot anew, so it must run again
			// before SetThumbnail is used.
			UIGrid grid = m_Indexer.getComponent<UIGrid>( "PrizeGrid" );
			for ( int i = 0 ; i < m_UIPrizeItem.Length ; i++ )
			{
				if ( m_UIPrizeItem[i] != null && CSTransform.GetParent( m_UIPrizeItem[i].Object ) == grid.gameObject )
				{
					// The icon's thumbnail atlas is released before the icon is destroyed, so the
					// atlas loaded by its last SetUp is let go along with it.
					grid.RemoveChild(m_UIPrizeItem[i].Object.transform);
					// サムネアトラスリリース
					m_UIPrizeItem[i].releaseIcon();
					m_UIPrizeItem[i].Destroy( true );
				}
			}
		}
		// 作成
		public IEnumerator Create()
		{
			cResourceManager	rm = ParentScene.ResourceManager;

			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoBoost" );
			// Waits one frame at a time until the bundle has loaded, then instantiates the prefab
			// bound to this controller before unloading the bundle handle.
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}

		//! 初回は設定
		public IEnumerator SetUp()
		{

			cFacilityCasino casino = GameManager.ParamManager.Casino;

			cResourceManager rm = ParentScene.ResourceManager;

			// サムネ生成
			cAssetBundle	ab = rm.Load( "UI/Home/UIFacilityCasinoItemIcon" );
			// The icon bundle is loaded once and instantiated SLOT_MAX (10) times, giving one
			// controller per prize slot, before the bundle is unloaded.
			while( ab.IsLoading )
			{
				yield return null;
			}
			for ( int i = 0 ; i < m_UIPrizeItem.Length ; i++ )
			{
				cPrefabControllerHomeUIFacilityCasinoItemIcon item = new cPrefabControllerHomeUIFacilityCasinoItemIcon( ParentScene );
				rm.InstantiatePrefabUI( ab.Object, item, eLayer.UI );
				m_UIPrizeItem[i] = item;
			}
			ab.Unload( false );

			// 子を登録
			GameObject grid = m_Indexer.getGameObject( "PrizeGrid" );
			// Each icon is registered as a child controller and moved under PrizeGrid. Reposition
			// then lays out all ten, so it has to come after the reparenting.
			for ( int i = 0 ; i < m_UIPrizeItem.Length ; i++ )
			{
				AddChildPrefabController( m_UIPrizeItem[i] );
				m_UIPrizeItem[i].Object.transform.parent = grid.transform;
			}
			UIGrid uigrid = m_Indexer.getComponent<UIGrid>( "PrizeGrid" );
			uigrid.Reposition();

			// The boost cost label is written only here. ApplyDrumUp does not refresh it, although
			// SetBoost reads the same cost to gate the button.
			int boostcost = casino.DrumUpCost;
			// ブースト代金
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "BoostMoney" , delegate(UILabel text)
				{
					text.text = String.Format( Text.Get( "HomeCasinoNum" ), boostcost );
				}
			);

			SetBoost();
			m_PrizeList = casino.getAllPrize;
			m_IsDrumUp = casino.getIsDrumUp;
			// init is false because the freshly created icons hold no earlier item, so there is no
			// atlas to release.
			SetThumbnail( false );

			// Passing firstset true is the only path that writes the Title labels; later redraws
			// from ChangeDrum update only the lock and select markers.
			SetDrumButton( true );
		}

		// ブーストをする
		public void ApplyDrumUp()
		{
			cFacilityCasino casino = GameManager.ParamManager.Casino;

			// ブースト状況を更新
			SetBoost();

			// After a boost the whole prize grid and its drum-up flags are read again. The redraw
			// uses init true so each icon releases the atlas of the item it showed before.
			m_PrizeList = casino.getAllPrize;
			m_IsDrumUp = casino.getIsDrumUp;
			SetThumbnail( true );
		}

		// ブースト時の回数ボタン押した反映
		public void ChangeDrum( int drum )
		{
			// m_Drum is used directly as the first index into the [DRUM_MAX, SLOT_MAX] arrays, so
			// it must lie between 0 and 7; the drum buttons only yield 1 to 7.
			m_Drum = drum;

			// ボタン状態
			SetDrumButton( false );
			// サムネ反映
			SetThumbnail( true );
		}

		//! サムネ反映
		private void SetThumbnail( bool init )
		{

			// Init makes each icon release its previous item's atlas before SetUp replaces the
			// item.
			if ( init )
			{
				for ( int i = 0 ; i < m_UIPrizeItem.Length ; i++ )
				{
					m_UIPrizeItem[i].Init();
				}
			}

			for ( int i = 0 ; i < m_UIPrizeItem.Length ; i++ )
			{
				// Icon i shows slot i of the selected drum. For example, with m_Drum 3 the icons
				// show m_PrizeList[3,0] to m_PrizeList[3,9], each with its own drum-up flag.
				m_UIPrizeItem[i].SetUp( m_PrizeList[m_Drum, i], m_IsDrumUp[m_Drum, i] );
			}

		}

		//! ブースト状況設定
		private void SetBoost()
		{
			cPlayer player = GameManager.ParamManager.Player;
			cFacilityCasino casino = GameManager.ParamManager.Casino;

			int playcost = casino.Cost;
			// プレイ代金
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "BeforeMoney" , delegate(UILabel text)
				{
					text.text = String.Format( Text.Get( "HomeCasinoNum" ), playcost );
				}
			);

			// ブーストしたら？
			int nextplaycost = casino.NextCost;
			// When boosting would leave the play cost unchanged, the after-boost label shows the
			// max-money text instead of a number.
			if ( nextplaycost == playcost )
			{
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AfterMoney" , delegate(UILabel text)
					{
						text.text = Text.Get( "HomeCasinoBoostMaxMoney" );
					}
				);
			}
			else
			{
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "AfterMoney" , delegate(UILabel text)
					{
						text.text = String.Format( Text.Get( "HomeCasinoNum" ), nextplaycost );
					}
				);
			}


			// 抽選回数上限
			int bunbo = casino.DrumUpLimit;
			// 抽選回数
			int bunsi = casino.DrumUpCount;
			// Count shows boosts used over the limit, for example 3 of 5. The CountMax marker is
			// shown only when the two are equal.
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Count" , delegate(UILabel text)
				{
					text.text = String.Format( Text.Get( "HomeCasinoBoostCount" ),bunsi, bunbo );
				}
			);
			bool disp = false;
			if ( bunsi == bunbo )
			{
				disp = true;
			}
			CSTransform.SetSafeActive( m_Indexer.getGameObject( "CountMax" ), disp );

			bool buttonEnable;
			// ブースト代金
			int boostcost = casino.DrumUpCost;
			// The button is enabled only when the player can afford DrumUpCost and fewer boosts
			// than the limit have been used. For example, a cost of 500 with 400 money disables it
			// even if boosts remain.
			if ( boostcost > player.Money || bunsi >= bunbo )
			{
				buttonEnable = false;
			}else{
				buttonEnable = true;
			}
			// ボタン有効無効設定
			cUtility.searchIndexAndSetupComponent<UIButton>( m_Indexer, "BoostButton" , delegate(UIButton button)
				{
					button.isEnabled = buttonEnable;
				}
			);

			TimeSpan leftTime;
			// 再挑戦時間
			cTime nowTime = new cTime();
			cTime endTime = casino.getTime;
			// The remaining time is nowTime.diff(endTime) when compare returns a positive value,
			// and a zero span otherwise.
			if ( nowTime.compare( endTime ) > 0 )
			{
				leftTime = nowTime.diff( endTime );
			}else{
				leftTime = new TimeSpan(0,0,0,0,0);
			}

			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "ResetTime" , delegate(UILabel text)
				{
					// Only the Hours and Minutes components are formatted. TimeSpan.Hours is the
					// hour part within a day (0 to 23), so whole days do not appear.
					text.text = String.Format( Text.Get( "HomeCasinoBoostTime2" ),leftTime.Hours, leftTime.Minutes );
				}
			);
		}

		//! 回数ボタンの状態を設定
		private void SetDrumButton( bool firstset )
		{
			cFacilityCasino casino = GameManager.ParamManager.Casino;
			// 初期設定
			for ( int i = 0; i < DRUM_MAX ; i+=1 )
			{
				// Index 0 is marked None and gets no UI work, because only drums 1 to 7 have
				// buttons.
				if ( i == 0 )
				{
					m_DrumButtonState[i] = eHomeCasinoDrumButtonState.None;
				}else{
					// Select is checked before Lock, so the chosen drum shows as selected even
					// above DrumLimit. For example, m_Drum 3 with DrumLimit 4 gives Normal for 1,
					// 2 and 4, Select for 3, and Lock for 5 to 7.
					if ( i == m_Drum )
					{
						m_DrumButtonState[i] = eHomeCasinoDrumButtonState.Select;
					}else
					if ( i > casino.DrumLimit )
					{
						m_DrumButtonState[i] = eHomeCasinoDrumButtonState.Lock;
					}else{
						m_DrumButtonState[i] = eHomeCasinoDrumButtonState.Normal;
					}

					if ( firstset )
					{
						// Object names use i-1, matching RankButton0 for drum 1, while the title
						// text is formatted with the drum number i itself.
						cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Title"+(i-1) , delegate(UILabel text)
							{
								text.text =  String.Format( Text.Get( "HomeCasinoRankButton" ),i );
							}
						);
					}
					// The lock and select markers are switched together, so at most one of them is
					// visible; None falls to the default branch and hides both.
					GameObject lock_  = m_Indexer.getGameObject( "Lock"+(i-1) );
					GameObject select = m_Indexer.getGameObject( "Select"+(i-1) );
					switch ( m_DrumButtonState[i] )
					{
						case eHomeCasinoDrumButtonState.Lock:
							CSTransform.SetSafeActive( lock_, true );
							CSTransform.SetSafeActive( select, false );
							break;
						case eHomeCasinoDrumButtonState.Select:
							CSTransform.SetSafeActive( lock_, false );
							CSTransform.SetSafeActive( select, true );
							break;
						case eHomeCasinoDrumButtonState.Normal:
							CSTransform.SetSafeActive( lock_, false );
							CSTransform.SetSafeActive( select, false );
							break;
						default:
							CSTransform.SetSafeActive( lock_, false );
							CSTransform.SetSafeActive( select, false );
							break;
					}
				}

			}
		}

		//! ブーストボタンを押したか
		public bool PressBoost()
		{
			return m_pressBoost;
		}

		//! 回数ボタンを押したか
		public int PressDrumButton()
		{
			// Drums are checked from 1 upward, so if several flags are set the lowest drum wins;
			// -1 means no drum button release is recorded.
			int ret = -1;
			if ( m_pressDrum1 )
			{
				ret = 1;
			}else
			if ( m_pressDrum2 )
			{
				ret = 2;
			}else
			if ( m_pressDrum3 )
			{
				ret = 3;
			}else
			if ( m_pressDrum4 )
			{
				ret = 4;
			}else
			if ( m_pressDrum5 )
			{
				ret = 5;
			}else
			if ( m_pressDrum6 )
			{
				ret = 6;
			}else
			if ( m_pressDrum7 )
			{
				ret = 7;
			}
			return ret;
		}

	//#############################################################
	// aPrefabController
	//#############################################################
		//! 始動
		public override void Awake() {
			m_Indexer =			Object.GetComponent<cMbUIControlIndexer>();
			m_BoostButton =		m_Indexer.getUIController<cMbUIControlButton>( "BoostButton" );
			m_Drum1Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton0" );
			m_Drum2Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton1" );
			m_Drum3Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton2" );
			m_Drum4Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton3" );
			m_Drum5Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton4" );
			m_Drum6Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton5" );
			m_Drum7Button =		m_Indexer.getUIController<cMbUIControlButton>( "RankButton6" );

			ShowInit();
		}

		//! 時間のかかる初期化処理の終了報告
		public override void Start() {
			InitializeEnd();
		}

		//! 更新
		public override void Update() {
			// Input is ignored until IsInitialize is set and while IsPlaying is true; during that
			// time the flags keep their last values.
			if ( !IsInitialize )
			{
				return;
			}
			if ( IsPlaying )
			{
				return;
			}

			// A button in neither the Release nor the Press state leaves its flag unchanged, so a
			// recorded release lasts until the next press.
			if ( m_BoostButton.State == eBtnState.Release ) { m_pressBoost = true; }
			else if ( m_BoostButton.State == eBtnState.Press ) { m_pressBoost = false; }

			if ( m_Drum1Button.State == eBtnState.Release ) { m_pressDrum1 = true; }
			else if ( m_Drum1Button.State == eBtnState.Press ) { m_pressDrum1 = false; }

			if ( m_Drum2Button.State == eBtnState.Release ) { m_pressDrum2 = true; }
			else if ( m_Drum2Button.State == eBtnState.Press ) { m_pressDrum2 = false; }

			if ( m_Drum3Button.State == eBtnState.Release ) { m_pressDrum3 = true; }
			else if ( m_Drum3Button.State == eBtnState.Press ) { m_pressDrum3 = false; }

			if ( m_Drum4Button.State == eBtnState.Release ) { m_pressDrum4 = true; }
			else if ( m_Drum4Button.State == eBtnState.Press ) { m_pressDrum4 = false; }

			if ( m_Drum5Button.State == eBtnState.Release ) { m_pressDrum5 = true; }
			else if ( m_Drum5Button.State == eBtnState.Press ) { m_pressDrum5 = false; }

			if ( m_Drum6Button.State == eBtnState.Release ) { m_pressDrum6 = true; }
			else if ( m_Drum6Button.State == eBtnState.Press ) { m_pressDrum6 = false; }

			if ( m_Drum7Button.State == eBtnState.Release ) { m_pressDrum7 = true; }
			else if ( m_Drum7Button.State == eBtnState.Press ) { m_pressDrum7 = false; }
		}
	}
}
