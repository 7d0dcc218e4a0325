/*
 * Runs the home market scene. Load builds the market view, a shared header, two purchase dialogs,
 * an invest dialog and a stock-update dialog, and Exec waits for them before fetching stock into a
 * 21-slot array and showing it. A phase loop in Exec then runs ExecTop, ExecConfirmation or
 * ExecItemUpdate. Each may change m_Phase to pick the next step, and Return ends the loop, fades
 * out and moves to m_NextScene. ExecTop stores the chosen slot and dialog in m_BuySlot and
 * m_BuyExecDialog for ExecConfirmation, and CloseDialog clears both. When ArrivalCheck fires, the
 * scene reloads itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace Samurai.App.Home
{
	using System.Collections;
	using System;
	using Common;
	using Network;
	using Sound;
	using MyPageStore;

	public class cSceneControllerHomeMarket : aSceneController
	{
		/// <summary>
		/// Serves as both the slot count and the "nothing selected" value of m_BuySlot, because
		/// valid slots run from 0 to 20.
		/// </summary>
		private const int ItemMax = 21;

		private cFacilityMarket m_Market;							

		private cTime m_NextArrivalTime;							// 次回入荷時刻
		private cTime m_VisitTime;                                  // 本日の最初の来訪時刻
		private cTime m_Now;                                        // 現在時刻

		private eHomeMarketPhase m_Phase;							// 状態

		private int m_MoneyRecord;										// 資金表示用
		private int m_StoneRecord;										// 天然石表示用

		private cPlayer m_Player;										// プレイヤー情報

		private cPrefabControllerHomeUIFacilityMarket m_UIMarket;				// 施設
		private cPrefabControllerHomeUIFacilityMarketCommon m_UIMarketCommon;	// 施設共通オブジェクト
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog;	// 購入ダイアログ
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIBadgeDialog;	// 購入ダイアログ
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog;	// 購入実行用ダイアログ
		private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog;				// 投資ダイアログ
		private cPrefabControllerHomeUIMarketUpdateDialog m_UpdateDialog;			// 商品更新ダイアログ

		/// <summary>
		/// Holding ItemMax means no slot is chosen. ExecTop treats any other value returned by
		/// TapGoods as a tap, and CloseDialog restores ItemMax.
		/// </summary>
		private int m_BuySlot = ItemMax;									// 選択スロット番号
		private cItem[] m_Item = new cItem[ItemMax];					// 購入しようとした商品
		private string	m_NextScene = string.Empty;					// 次シーン
		/// <summary>
		/// While true, the next ExecTop pushes m_Item to the view again. Exec clears it after the
		/// first display, and ExecInvest sets it again after restocking.
		/// </summary>
		private bool	m_isFirst = true;							// シーンが最初の場合だけ、強制実行する場合に使う
		/// <summary>
		/// Only the first ExecTop repositions the list; after that this file only clears it.
		/// </summary>
		private bool	m_isReposition = true;						// スクロール位置をリポジションするかの指示

		#region MonoBehaviour

		public override void Awake()
		{
			base.Awake();

			this.m_Market = GameManager.ParamManager.Market;
		}

		public override void Update()
		{
			// Base update is skipped entirely until ExecWait reports the scene ready.
			if( !this.ExecWait )
			{
				return;
			}

			base.Update();
		}

		#endregion // MonoBehaviour

		#region Load

		// 静的素材・動的素材ロード
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading(true);

			while( !this.LoadWait )
			{
				yield return null;
			}

			//---------------------------------------------------------------
			// 画像・アニメーション等をBundleから読む
			//---------------------------------------------------------------

			cAssetBundleBinder Binder = ResourceManager.LoadBinder
			(
				"UI/Home",
				"UIFacilityMarket",
				"UIMarketChara",
				"UIFacilityMarketCommon",
				"UIFacilitySinglePurchaseDialog",
				"UIFacilityBadgePurchaseDialog",
				"UITownInvestDlg",
				"UIFacilityMarketGoods",
				"UIMarketUpdateDialog"
			);

			while( Binder.IsLoading )
			{
				yield return null;
			}

			//---------------------------------------------------------------
			// プレハブ作成
			//---------------------------------------------------------------

			// 施設本体
			this.m_UIMarket = new cPrefabControllerHomeUIFacilityMarket(this);
			// The market view is created alone and awaited before the player snapshot and the
			// other prefabs.
			yield return cGameManager.StartCoroutine(this.m_UIMarket.Create());

			// プレイヤー情報
			this.m_Player = GameManager.ParamManager.Player;
			
			// ローカルデータを格納
			this.m_MoneyRecord = m_Player.Money;
			// The snapshot lets ExecTop notice later money or gem changes and refresh the header
			// only then.
			this.m_StoneRecord = m_Player.Gem;

			// 同時作成
			ArrayList coroutineList = new ArrayList();

			// 施設共通オブジェクト
			this.m_UIMarketCommon = new cPrefabControllerHomeUIFacilityMarketCommon( this );
			// Each Create coroutine is queued here rather than started, and the Run loop below
			// drives the whole list until Run returns false.
			cCoroutine.Pool( this.m_UIMarketCommon.Create(), coroutineList, false );

			// ご購入確定全アイテム対応ダイアログ
			this.m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog( this );
			cCoroutine.Pool( this.m_UIDialog.Create( cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Single ), coroutineList, false );

			// ご購入確定バッジ対応ダイアログ
			this.m_UIBadgeDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog( this );
			cCoroutine.Pool( this.m_UIBadgeDialog.Create( cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Badge ), coroutineList, false );

			// 投資
			this.m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg( this );
			cCoroutine.Pool( this.m_UIInvestDialog.Create(), coroutineList, false );

			// 商品更新
			this.m_UpdateDialog = new cPrefabControllerHomeUIMarketUpdateDialog( this );
			cCoroutine.Pool( this.m_UpdateDialog.Create(), coroutineList, false );

			// 　同時ロード
			while( cCoroutine.Run( coroutineList, 50 ) )
			{
				yield return null;
			}

			// UIが作成され次第、メモリ開放
			Binder.Release();

			// The shared generic menu is loaded only when it does not exist yet, so reloading this
			// scene does not load it twice.
			if ( GenericUI.IsNotExistGenericMenu )
			{
				yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
			}

			GenericUI.ShowLoading(false);

			// Signals the base controller that loading is finished.
			this.LoadEnd();
		}

		#endregion // Load

		#region Execute
		// 時報を取得
		private string GetTimeSignalVoice()
		{
			// 時間帯ごとのボイスID
			cGameManager       GameManager = cGameManager.GetInstance();
			// The voice is chosen from the server clock's hour, not the device's.
			cGameServer        GameServer = GameManager.ParamManager.GameServer;
			cTime              Time = GameServer.Time;

			// Hours map to four ranges. For example, hour 12 fails the first test (12 < 12 is
			// false) and matches the second. Any hour that no range covers falls to the last
			// branch.
			if (Time.Hour >= 7 && Time.Hour < 12)
			{
				// 07:00 ～ 11:59
				return "npc_rakuichi_time_0001_R";
			}
			else if (Time.Hour >= 12 && Time.Hour < 19)
			{
				// 12:00 ～ 18:59
				return "npc_rakuichi_time_0004_R";
			}
			else if (Time.Hour >= 19 && Time.Hour < 24)
			{
				// 19:00 ～ 23:59
				return "npc_rakuichi_time_0007_R";
			}
			else
			{
				// 00:00 ～ 06:59
				return "npc_rakuichi_time_0010_R";
			}
		}

		/// <summary>
		/// 時報再生
		/// </summary>
		private void PlayTimeSignalVoice()
		{
			// 再生するボイスを取得
			string voiceName = GetTimeSignalVoice();
			// Plays the voice chosen by hour.
			SoundManager.PlayVoice(voiceName, false);
		}

		// 実行
		public override IEnumerator Exec()
		{
			// --------------------------------------------------------------------
			// 演出
			// --------------------------------------------------------------------

			// BGM
			yield return cGameManager.StartCoroutine( this.PlayBGM() );

			// 全ての準備待ち
			while( !ExecWait )
			{
				yield return null;
			}

			// Each created UI must report IsInitialize before the market and header are shown.
			while( !m_UIMarket.IsInitialize )
			{
				yield return null;
			}

			while( !m_UIMarketCommon.IsInitialize )
			{
				yield return null;
			}

			while( !m_UIDialog.IsInitialize )
			{
				yield return null;
			}

			while( !m_UIBadgeDialog.IsInitialize )
			{
				yield return null;
			}

			while( !m_UIInvestDialog.IsInitialize )
			{
				yield return null;
			}

			// 構築完了
			m_UIMarket.Show(0f);
			m_UIMarketCommon.Show(0f);

			// --------------------------------------------------------------------
			// 可変データ生成
			// --------------------------------------------------------------------

			cGameServer server = GameManager.ParamManager.GameServer;

			// サーバーから取得した時刻を取得、来訪時刻は別インスタンスとして保持する
			m_Now = server.Time;
			// A separate cTime holds the visit time, so the later m_Now.update() calls in GetGoods
			// and ArrivalCheck leave it fixed.
			m_VisitTime = new cTime(this.m_Now);

			// 在庫の情報を取得
			yield return cGameManager.StartCoroutine( this.m_Market.syncStock() );
			// Runs after syncStock so that m_Item and the next-arrival time come from fresh stock.
			GetGoods();

			// アイテムを作成
			yield return cGameManager.StartCoroutine(this.m_UIMarket.CreateItem());

			// 品揃えを表示
			yield return null;
			// These frames let CreateItem's items and their thumbnails start before SetGoods
			// assigns the goods.
			yield return null;
			// The extra frames before this give the items made by CreateItem, and then their
			// thumbnails, time to start before the goods are assigned and shown.
			yield return cGameManager.StartCoroutine(this.m_UIMarket.SetGoods( m_Item ));
			// Goods were just applied, so the first ExecTop must not apply them again.
			m_isFirst = false;

			//--------------------------------------------------------------------
			// 実行
			//--------------------------------------------------------------------

			// シーン完了フラグ
			bool end = false;

			// 初回表示の待ち
			while(IsFirstShowWait())
			{
				yield return null;
			}

			// The scene fades in only after goods are shown and the first-show wait ends.
			GenericUI.FadeIn(0.0f);

			// 時報ボイス再生
			this.PlayTimeSignalVoice();

			while( !IsDestroy )
			{

				// Each phase coroutine runs to completion and one frame passes before m_Phase is
				// read again. When ExecTop breaks without changing the phase, it simply runs
				// again.
				switch( m_Phase )
				{
					// 品揃え表示
				case eHomeMarketPhase.Top :
					yield return cGameManager.StartCoroutine( this.ExecTop() );
					break;

					// 購入確認
				case eHomeMarketPhase.Buy :
					yield return cGameManager.StartCoroutine( this.ExecConfirmation() );
					break;

					// 商品更新
				case eHomeMarketPhase.Update :
					yield return cGameManager.StartCoroutine( this.ExecItemUpdate() );
					break;
					
				// シーン遷移待ち
				case eHomeMarketPhase.Return :
					end = true;
					break;

				}

				// 完了
				if( end )
				{
					break;
				}

				yield return null;
			}

			// お辞儀ボイス再生
			cMbCriAtomSource voice = SoundManager.PlayVoice("npc_rakuichi_taiten_0001_R", false);

			// 次シーンへの移行時にボイスが切られないようにする
			if (voice != null)
			{
				// Keeps the farewell voice playing through the scene change.
				voice.acrossScene(650L);
			}

			// アイコン解放
			yield return cGameManager.StartCoroutine( this.m_UIMarket.ReleaseIcon() );

			// フェード
			GenericUI.FadeOut(0.0f);

			// Hiding and stopping the BGM wait until the fade-out has finished.
			while( GenericUI.IsFadePlaying )
			{
				yield return null;
			}

			// --------------------------------------------------------------------
			// 終了処理
			// --------------------------------------------------------------------

			// 非表示
			m_UIMarket.Hide(0f);
			m_UIDialog.Hide(0f);
			m_UIBadgeDialog.Hide(0f);
			m_UIMarketCommon.Hide(0f);
			m_UIInvestDialog.Hide(0f);

			// BGM
			yield return cGameManager.StartCoroutine( this.StopBGM() );

			// 終了待ち
			while( IsLastHideWait() )
			{
				yield return null;
			}

			// 次シーンに遷移する
			SceneManager.NextScene ( m_NextScene );
		}

		// 初回起動時の各シーン用追加ウエイト
		protected override bool IsFirstShowWait()
		{
			// This scene adds no extra wait before its first display.
			return ( false );
		}

		// 最終終了時の各シーン用ウエイト
		protected override bool IsLastHideWait()
		{
			// This scene adds no extra wait before moving on.
			return ( false );
		}

		#endregion // Execute

		// トップへ戻る
		public IEnumerator ExecTop()
		{
			// Re-applies goods only when m_isFirst is set, for example after ExecInvest has
			// restocked.
			if( this.m_isFirst )
			{
				yield return cGameManager.StartCoroutine(this.m_UIMarket.SetGoods( m_Item ));
			}
			m_isFirst = false;
			this.m_UIMarket.Show(0f);

			// One frame passes after Show before the item list is repositioned.
			yield return null;

			if( this.m_isReposition )
			{
				this.m_UIMarket.RepositionItem();
			}
			this.m_isReposition = false;

			// ユーザーの情報更新
			m_UIMarketCommon.UpdateShow();

			// スワイプ受付を許可
			this.m_UIMarket.SetActiveBlockScrollView( false );

			// ヘルプ
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonUITutorial.execute ( this, ePartTutorial.No004 ) );

			// Queued notices are shown before the input loop starts.
			if( GameManager.Notice.Check() )
			{
				// 告知表示
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}

			string next_scene = string.Empty;

			// Inputs are polled once per frame, and the first one matched ends this pass.
			while( !this.IsDestroy )
			{
				// 商品をタップ
				this.m_BuySlot = m_UIMarket.TapGoods();

				if( this.m_BuySlot != ItemMax )
				{
					cPlayer player = GameManager.ParamManager.Player;

					int count = 0;
					// Adds the owned count, any separately tracked mobile items and the slot's
					// purchase count. For example, owning 5 plus 3 more in the mobile list plus a
					// purchase of 10 gives 18, which is then compared with cItem.CountMax.
					cItem itm = player.ItemList.find( m_Item[m_BuySlot].Category , m_Item[m_BuySlot].ID );
					if( itm != null )
					{
						count = itm.Count;

						if( itm.Category == eItemCategory.Mobile )
						{
							count += player.MobileItemList.getCount( ( eMobileItem )itm.ID );
						}
					}

					count += m_Item[this.m_BuySlot].Count;

					// When over the limit, a dialog is shown and the loop breaks with the phase
					// still Top, so ExecTop starts over.
					if( count > cItem.CountMax )
					{
						GenericUI.ShowCommonDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("HomeFacilityBuyItemOverMsg"), 3, false);
						while( GenericUI.IsShowDialog )
						{
							yield return null;
						}
						break;
					}

					// Scrolling is blocked while the purchase dialog is open, and CloseDialog
					// unblocks it.
					this.m_UIMarket.SetActiveBlockScrollView( true );

					// 装備品で、侍で必要な情報を見る（バッジ）
					if( m_Item[this.m_BuySlot].Category == eItemCategory.Equip && ParamManager.Player.SamuraiList.Any(x=>x.isNeedEquipItem( ( eEquipItem ) m_Item[this.m_BuySlot].ID)) )
					{
						// 付ける部分つきの表記
						this.m_BuyExecDialog = this.m_UIBadgeDialog;
					}
					else
					{
						// Equipment that any samurai needs uses the badge dialog; everything else
						// uses the standard one.
						this.m_BuyExecDialog = this.m_UIDialog;
					}

					// 購入ダイアログに値を入れる
					yield return cGameManager.StartCoroutine( m_BuyExecDialog.SetGoods( m_Item[this.m_BuySlot], GetCurrencyTypeOfSlot( this.m_BuySlot ), this.m_Market.GetPrice( this.m_BuySlot ) ) );

					// フェーズ切り替え
					this.m_Phase = eHomeMarketPhase.Buy;

					// The dialog is filled with the slot's currency and market price before the
					// phase changes to Buy.
					break;
				}

				// キャンセル
				if ( m_UIMarketCommon.PressBack && !GenericUI.IsGenericMenuShow)
				{
					// Back is ignored while the generic menu is open.
					this.m_NextScene = "HomeMain";
					this.m_Phase = eHomeMarketPhase.Return;

					break;
				}

				// メニュー
				if ( m_UIMarketCommon.PressMenu )
				{
					GenericUI.ShowGenericMenu();
					// The phase is unchanged, so ExecTop restarts after the menu call.
					break;
				}

				// 城下分布へ戻る
				if ( m_UIMarketCommon.PressTown )
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
					break;
				}

				// 商品更新
				if( m_UIMarket.PressUpdate )
				{
					this.m_Phase = eHomeMarketPhase.Update;

					break;
				}

				// 何かのウィンドウが起動
				if ( ( next_scene = GenericUI.GetNextSceneName() ) != string.Empty )
				{
					// The assignment inside the condition captures any scene requested by a
					// generic window, and that scene becomes the destination.
					this.m_NextScene = next_scene;
					this.m_Phase = eHomeMarketPhase.Return;

					break;
				}

				// 天然石か貨幣が更新
				if( this.m_MoneyRecord != this.m_Player.Money || this.m_StoneRecord != this.m_Player.Gem )
				{
					// 情報を更新
					m_UIMarketCommon.UpdateShow();

					// ローカルに格納する
					this.m_MoneyRecord = this.m_Player.Money;
					// After the header is refreshed, the arrival check can end this phase with a
					// reload instead of re-showing goods.
					this.m_StoneRecord = this.m_Player.Gem;

					// 入荷チェック
					if( this.ArrivalCheck )
					{
						// エラーダイアログ出し終わるまで待つ
						yield return cGameManager.StartCoroutine( this.ExecArrivalDialog("HomeFacilityNewArrival1") );
						// ExecArrivalDialog has already set the Return phase, so nothing else runs
						// here.
						yield break;

					}

					// 品揃えを表示
					yield return cGameManager.StartCoroutine(this.m_UIMarket.SetGoods( m_Item ));
				}

				yield return null;
			}
		}

		// 購入確認ページ
		public IEnumerator ExecConfirmation()
		{
			// The dialog to show is the one ExecTop stored in m_BuyExecDialog.
			this.m_BuyExecDialog.Show(0f);
			SoundManager.PlaySE("se009");

			// メインループ
			while( !this.IsDestroy )
			{
				// キャンセルが押された
				if ( this.m_BuyExecDialog.PressClose )
				{
					// CloseDialog clears the slot and the dialog reference before returning to
					// Top.
					yield return cGameManager.StartCoroutine( CloseDialog() );
					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				// 購入が押された
				if( this.m_BuyExecDialog.PressBuy )
				{
					this.m_BuyExecDialog.PlaySeSettlement();
					// The purchase voice plays whether or not the buy succeeded; only success
					// triggers the cut-in and view refresh.
					yield return cGameManager.StartCoroutine( this.m_Market.buy( this.m_BuySlot ) );
					SoundManager.PlayVoice( "npc_rakuichi_kakutei_0004_R" );

					// 成功時
					if( this.m_Market.Result )
					{
						// くの一スキルが発動していればカットイン
						cGameServer GameServer = GameManager.ParamManager.GameServer;
						// The cut-in plays only when the server reported an active skill.
						if(GameServer.KunoichiSkill != null )
						{
							// くの一
							yield return 
								cGameManager.StartCoroutine( 
									cPrefabControllerHomeUIKunoichiSkillCutIn.Execute ( 
										this , GameServer.KunoichiSkill , eKunoichiSkill.No004
									)
								);
						}
						// 表示を更新
						this.ShowUpdate();
					}


					// The dialog closes whether the purchase succeeded or failed.
					yield return cGameManager.StartCoroutine( CloseDialog() );
					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				// ショップが押された
				if( m_BuyExecDialog.PressShop )
				{
					// The dialog is hidden while the gem shop runs, then refilled with current
					// price data. Staying in Buy makes ExecConfirmation show it again.
					this.m_BuyExecDialog.Hide(0f);
					// 天然石をショップ表示
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
					yield return cGameManager.StartCoroutine( GemShop.Run() );

					this.m_UIMarketCommon.UpdateShow();

					// ダイアログの演出が終わるまで待つ
					while( this.m_BuyExecDialog.IsPlaying )
					{
						yield return null;
					}
					// ダイアログに値を入れなおす
					yield return cGameManager.StartCoroutine(this.m_BuyExecDialog.SetGoods( m_Item[this.m_BuySlot], GetCurrencyTypeOfSlot( this.m_BuySlot ), this.m_Market.GetPrice( this.m_BuySlot ) ) );

					m_Phase = eHomeMarketPhase.Buy;

					break;
				}

				// お得なお小遣いが押された
				if (m_BuyExecDialog.PressZenyShop)
				{
					this.m_BuyExecDialog.Hide(0f);

					// 資金不足の際にお得なお小遣いへのナビゲーションで使われる
					// 情報をわたしておく
					cMyPageStoreUtil store_util = new cMyPageStoreUtil();
					// Store data is synced first, and the store dialog opens only when it yields a
					// money item.
					yield return cGameManager.StartCoroutine( store_util.Sync() );

					cShopItemData itemdata = store_util.getMoneyAddItem();

					if( itemdata != null)
					{
						//ショップデータを扱える状態だったら
						yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute ( this , itemdata , store_util , eLayer.UI_Over ) );
					}

					// ダイアログ表示を更新
					this.m_BuyExecDialog.UpdateShow( true );

					this.m_UIMarketCommon.UpdateShow();
					this.m_UIMarket.UpdateGoods();

					 // Staying in Buy makes ExecConfirmation reopen the refreshed dialog.
					 m_Phase = eHomeMarketPhase.Buy;

					break;
				}

				yield return null;
			}
		}

		// 投資の実行
		public IEnumerator ExecInvest()
		{
			// レベルアップ確認
			int level = m_Market.Level;

			m_UIInvestDialog.Show(0f);
			SoundManager.PlaySE("se009");

			// The level read above is compared after investing to detect a level-up.
			m_UIInvestDialog.Setup(m_Market);

			// メインループ
			while( !this.IsDestroy )
			{
				// 了承
				if( m_UIInvestDialog.PressYes )
				{
					// The invest amount is the market's cost for the next level.
					int cost = m_Market.getNextLevelAmount();
					SoundManager.PlayVoice("npc_rakuichi_shisetsu_0002");

					yield return cGameManager.StartCoroutine( this.m_Market.invest( cost ) );
					// 在庫を再取得
					yield return cGameManager.StartCoroutine( this.m_Market.syncStock() );
					GetGoods();

					// 品揃えを表示
					this.m_isFirst = true;
					// Stock changed, so m_isFirst makes the next ExecTop push the new goods to the
					// view.
					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				// 拒否された
				if( m_UIInvestDialog.PressNo )
				{
					// 品揃えを表示
					this.m_Phase = eHomeMarketPhase.Top;

					break;
				}

				yield return null;
			}


			//ダイアログを落とす
			m_UIInvestDialog.Hide(0f);

			// 消え終わるまで待つ
			while(m_UIInvestDialog.IsPlaying)
			{
				// The level-up check waits until the invest dialog has finished hiding.
				yield return null;
			}

			// レベルアップ？
			if( this.m_Market.Level > level )
			{
				// ダイアログ生成
				cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);
				// Creates the level-up dialog, plays the facility expansion, shows the dialog with
				// the new level and then destroys it.
				yield return cGameManager.StartCoroutine( dialog.Create() );

				// 施設拡張
				yield return cGameManager.StartCoroutine( cPrefabControllerHomeUIFacilityLevelUp.LevelUp( this , this.m_Market.Level ) );

				// ダイアログ表示
				yield return cGameManager.StartCoroutine( dialog.Execute( this.m_Market.Level , eFacility.Market ) );

				// 終わったら消す
				dialog.Destroy( true );
			}

		}

		// 商品更新の実行
		private IEnumerator ExecItemUpdate()
		{
			// ダイアログを先行構築
			m_UpdateDialog.Initialize( m_Market.GetCurrency() , m_Market.GetUpdateCost() );

			// ダイアログ
			yield return cGameManager.StartCoroutine( m_UpdateDialog.Exec() );

			// The button states are read after the dialog coroutine has finished.
			if( m_UpdateDialog.PressUpdate )
			{
				// 入荷チェック
				if( this.ArrivalCheck )
				{
					// エラーダイアログ出し終わるまで待つ
					yield return cGameManager.StartCoroutine( this.ExecArrivalDialog("HomeFacilityNewArrival1") );
					// Every action first runs the arrival check; if it fires, the scene reloads
					// instead of acting.
					yield break;

				}

				// 更新処理を実行
				yield return cGameManager.StartCoroutine( this.m_Market.updateStock() );

				// 可変データを再取得
				GetGoods();

				// 商品表示
				yield return cGameManager.StartCoroutine( this.m_UIMarket.SetGoods( m_Item ) );

				// The goods were already applied above, so Top does not need m_isFirst.
				this.m_Phase = eHomeMarketPhase.Top;
			}
			else
			{
				// Initialize runs on every entry to this phase, so returning to Update reopens the
				// dialog with a freshly read currency and cost.
				if( m_UpdateDialog.PressBuyGem )
				{
					// 入荷チェック
					if( this.ArrivalCheck )
					{
						// エラーダイアログ出し終わるまで待つ
						yield return cGameManager.StartCoroutine( this.ExecArrivalDialog("HomeFacilityNewArrival1") );
						yield break;

					}

					// 閉じる
					this.m_UpdateDialog.Hide(0f);

					// 天然石をショップ表示
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
					yield return cGameManager.StartCoroutine( GemShop.Run() );

					// 商品更新に戻る
					this.m_Phase = eHomeMarketPhase.Update;
				}
				else if( m_UpdateDialog.PressBuyMoney )
				{
					// 入荷チェック
					if( this.ArrivalCheck )
					{
						// エラーダイアログ出し終わるまで待つ
						yield return cGameManager.StartCoroutine( this.ExecArrivalDialog("HomeFacilityNewArrival1") );
						yield break;

					}

					// 閉じる
					this.m_UpdateDialog.Hide(0f);

					// 資金不足の際にお得なお小遣いへのナビゲーションで使われる
					// 情報をわたしておく
					cMyPageStoreUtil store_util = new cMyPageStoreUtil();
					yield return cGameManager.StartCoroutine( store_util.Sync() );

					cShopItemData itemdata = store_util.getMoneyAddItem();

					if( itemdata != null)
					{
						//ショップデータを扱える状態だったら
						yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute ( this , itemdata , store_util , eLayer.UI_Over ) );
					}

					this.m_UIMarket.UpdateGoods();

					// The phase returns to Update so the stock-update dialog opens again after the
					// store.
					m_Phase = eHomeMarketPhase.Update;
				}
				else
				{
					// ダイアログを閉じて終わり。
					this.m_Phase = eHomeMarketPhase.Top;
				}
			}
		}

		// 可変データの取得
		public void GetGoods()
		{
			// 商品を取得して格納
			for( int a = 0; a < ItemMax; a++ )
			{
				// Copies all 21 slots from the market's current stock.
				m_Item[a] = this.m_Market.getStock( a );
			}

			// Refreshes the current time along with the goods, then reads the next arrival time.
			this.m_Now.update();

			NextArrival();
		}

		public void NextArrival()
		{
			// A new cTime is built from the market's UpdateTime and sent to the view.
			this.m_NextArrivalTime = new cTime( this.m_Market.UpdateTime );
			this.m_UIMarket.UpdateNextArrivalTime( this.m_NextArrivalTime );
		}

		public bool ArrivalCheck
		{
			get
			{
				// The current time is refreshed on every read, so each check uses the latest time.
				this.m_Now.update();

				// True only when the comparison with the visit time is negative and the comparison
				// with the next arrival time is not positive.
				return this.m_Now.compare( this.m_VisitTime ) < 0 && !( this.m_Now.compare( this.m_NextArrivalTime ) > 0 );
			}
		}

		private IEnumerator ExecArrivalDialog( string bodyLocalizeText )
		{
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get( bodyLocalizeText ), 3, false);

			while( GenericUI.IsShowDialog )
			{
				yield return null;
			}

			// Returning to "HomeMarket" reloads this scene with fresh stock.
			this.m_NextScene = "HomeMarket";
			this.m_Phase = eHomeMarketPhase.Return;
		}

		// ダイアログ復帰
		public IEnumerator CloseDialog()
		{
			// Buttons are reset so the same press does not trigger again when a dialog is next
			// shown.
			m_BuyExecDialog.ResetButton();

			this.m_BuySlot = ItemMax;
			this.m_BuyExecDialog.Hide(0f);
			this.m_UIMarket.SetActiveBlockScrollView( false );

			// icon消滅
			yield return cGameManager.StartCoroutine( this.m_BuyExecDialog.ReleaseIcon() );

			// Cleared last, because ReleaseIcon above still uses the reference.
			this.m_BuyExecDialog = null;
		}

		// 更新
		public void ShowUpdate()
		{
			this.m_UIMarket.UpdateGoods();
		}

		// BGM
		IEnumerator PlayBGM()
		{
			// The home BGM starts first when it is not playing, and then this scene's cue plays.
			yield return SoundManager.LoadCueSheet("BGM_0010");

			//メインのBGMが再生されていない場合は再生する
			if(!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}

			SoundManager.PlayBGM( "BGM_0010" , true );

			yield break;
		}

		// BGMを消す
		IEnumerator StopBGM()
		{
			// Stops the reserved BGM and releases the cue sheet loaded by PlayBGM.
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0010");
			yield break;
		}

		// スロットから通貨種別を取得
		private eCurrency GetCurrencyTypeOfSlot( int slot )
		{
			// Gem slots are priced in gems and every other slot in money.
			bool IsGem =  this.m_Market.isGemItem( slot );

			if (IsGem)
			{
				return eCurrency.Gem;
			}
			else
			{
				return  eCurrency.Money;
			}
		}


	}
}
