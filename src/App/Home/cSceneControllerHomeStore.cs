/*
 * Runs a store scene in the home area. The scene loads its UI prefabs, syncs stock from the shared
 * market facility, then loops over phases (Top, Buy, Update, Return). Each phase coroutine sets
 * m_Phase before it ends, and that value picks the next phase. The phases share m_Item, which
 * GetGoods fills from m_Store. They also share m_BuySlot, where ItemMax means nothing is selected,
 * and m_BuyExecDialog, which ExecTop picks and CloseDialog clears. When the phase becomes Return,
 * Exec fades out, hides the UI, stops BGM and moves to m_NextScene.
 */
using System.Collections;
using System.Linq;

using Samurai.App.Common;
using Samurai.Network;
using Samurai.Sound;
using Samurai.App.Home.MyPageStore;

namespace Samurai.App.Home {

	/// <summary>
	/// ホームシーン：商店
	/// </summary>
	public class cSceneControllerHomeStore : aSceneController {

		/// <summary> 得意先アイテムの最大 </summary>
		private const int ItemMax = 21;

		/// <summary> 購入スロット </summary>
		private int m_BuySlot = ItemMax;

		/// <summary> 商品アイテム </summary>
		private cItem[] m_Item = new cItem[ ItemMax ];

		/// <summary> 施設情報 </summary>
		private cFacilityMarket m_Store;

		/// <summary> 次の入荷時間 </summary>
		private cTime m_NextArrivalTime;

		/// <summary> 訪問時の時間 </summary>
		private cTime m_VisitTime;

		/// <summary> 現在の時間 </summary>
		private cTime m_Now;

		/// <summary> 状態 </summary>
		private eHomeStorePhase m_Phase = eHomeStorePhase.Top;

		/// <summary> 金額更新記録 </summary>
		private int m_MoneyRecord = 0;

		/// <summary> 命石更新記録 </summary>
		private int m_StoneRecord = 0;

		/// <summary> 遷移先シーン </summary>
		private string m_NextScene = string.Empty;

		/// <summary> プレイヤーデータ </summary>
		private cPlayer m_Player;

		//========================================================================
		// ユーザーインターフェイス
		//========================================================================
		/// <summary> ダンゴヤ </summary>
		private cPrefabControllerHomeUIFacilityStore m_UIStore;

		/// <summary> 共通メニュー </summary>
		private cPrefabControllerHomeUIFacilityStoreCommon m_UIStoreCommon;

		/// <summary> 購入確認ダイアログ（単品） </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog;

		/// <summary> 購入確認ダイアログ（功章） </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIBadgeDialog;

		/// <summary> 購入確認ダイアログ </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog;

		/// <summary> 投資確認ダイアログ </summary>
		private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog;

		/// <summary> 入荷確認ダイアログ </summary>
		private cPrefabControllerHomeUIMarketUpdateDialog m_UpdateDialog;

		/// <summary> 初期化フラグ </summary>
		private bool m_isFirst = true;

		/// <summary> アイテム表示位置調整のフラグ </summary>
		private bool m_isRepostion = true;

		/// <summary> ダンゴ屋トップ </summary>
		public IEnumerator ExecTop()
		{
			// Goods are set on the first entry and after an investment, which sets m_isFirst back
			// to true. Exec sets the goods itself and clears the flag, so the first ExecTop does
			// not set them twice.
			if (m_isFirst == true)
			{
				yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
			}
			m_isFirst = false;

			// 表示
			m_UIStore.Show();

			// Items are repositioned one frame after Show, and only on the first Top entry, since
			// nothing here sets m_isRepostion back to true.
			yield return null;

			if (m_isRepostion == true)
			{
				m_UIStore.RepositionItem();
			}
			m_isRepostion = false;

			m_UIStoreCommon.UpdateShow();

			// Scrolling is unblocked here, blocked while a purchase dialog is open, and unblocked
			// again by CloseDialog.
			m_UIStore.SetActiveBlockScrollView( false );

			//++++チュートリアル開始確認+++++++++++++++++++++++++++
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(
				this,
				ePartTutorial.No003
			));

			//++++３段飯処理+++++++++++++++++++++++++++
			if (GameManager.Notice.Check() == true)
			{
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
			}

			string next_scene = string.Empty;

			// Inputs are polled every frame in a fixed priority: goods tap, back, menu, town,
			// restock, scene jump, then currency change. Every break leaves this coroutine, and
			// Exec enters ExecTop again if the phase is still Top.
			while ( IsDestroy == false )
			{
				// 購入アイテム
				m_BuySlot = m_UIStore.TapGoods();
				// TapGoods returns ItemMax when nothing was tapped; otherwise it returns the slot
				// index into m_Item.
				if ( m_BuySlot != ItemMax )
				{
					// 個数チェック
					cPlayer Player = GameManager.ParamManager.Player;
					int count = 0;
					// The owned count is what the player holds. For Mobile items it also includes
					// the mobile item list. The slot's bundle size is then added. For example,
					// owning 90 with a slot of 15 gives 105, which is refused whenever CountMax is
					// below 105.
					cItem itm = Player.ItemList.find( m_Item[ m_BuySlot ].Category, m_Item[ m_BuySlot ].ID );

					if ( itm != null )
					{
						count = itm.Count;
						if ( itm.Category == eItemCategory.Mobile )
						{
							count += Player.MobileItemList.getCount( (eMobileItem)itm.ID );
						}
					}

					count += m_Item[ m_BuySlot ].Count;

					if ( count > cItem.CountMax ) {
						GenericUI.ShowCommonDialog(
							Text.Get( "CommonDlgTitleConfirm" ),
							Text.Get( "HomeFacilityBuyItemOverMsg" ),
							3
						);
						while( GenericUI.IsShowDialog == true )
						{
							yield return null;
						}
						// The purchase is refused and the phase stays Top, so the store screen is
						// entered again.
						break;
					}

					// Equip items that any of the player's samurai needs use the badge dialog; all
					// other items use the single dialog.
					m_UIStore.SetActiveBlockScrollView( true );

					//装備系のアイテムの場合は[功章]の確認ダイアログ
                    if (m_Item[m_BuySlot].Category == eItemCategory.Equip &&
						ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)m_Item[m_BuySlot].ID)) == true)
						m_BuyExecDialog = m_UIBadgeDialog;
					else
						m_BuyExecDialog = m_UIDialog;

					// The chosen dialog is loaded with the item, its currency (Gem when the store
					// marks the slot as a gem item, else Money) and the store price.
					// ExecConfirmation relies on m_BuyExecDialog being set here.
					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_Item[m_BuySlot] ,GetCurrencyTypeOfSlot( m_BuySlot ) , m_Store.GetPrice(m_BuySlot)));

					m_Phase = eHomeStorePhase.Buy;
					break;
				}

				// Back is ignored while the generic menu is open.
				if ( m_UIStoreCommon.PressBack == true && GenericUI.IsGenericMenuShow == false )
				{
					m_NextScene = "HomeMain";
					m_Phase = eHomeStorePhase.Return;
					break;
				}

				if ( m_UIStoreCommon.PressMenu == true )
				{
					//ゲーム内メニュー
					GenericUI.ShowGenericMenu();
					// Menu and town only open the generic menu. The phase stays Top, and a scene
					// jump picked there is caught by the GetNextSceneName check.
					break;
				}

				if ( m_UIStoreCommon.PressTown == true )
				{
					//街メニュー登場
					GenericUI.ShowGenericMenu_OpenTownMenu();
					break;
				}

				// 入荷
				if ( m_UIStore.PressUpdate == true )
				{
					m_Phase = eHomeStorePhase.Update;
					break;
				}

				//ジャンプチェック
				next_scene = GenericUI.GetNextSceneName();
				// An empty name means no jump was requested.
				if( next_scene != string.Empty )
				{
					m_NextScene = next_scene;
					m_Phase = eHomeStorePhase.Return;
					break;
				}

				// 値段観察
				if ( ( m_MoneyRecord != m_Player.Money ) || ( m_StoneRecord != m_Player.Gem ) )
				{
					// Runs only when money or gems changed since the last record. It refreshes the
					// header, stores the new values, checks for a restock, then redraws the goods.
					m_UIStoreCommon.UpdateShow();
					m_MoneyRecord = m_Player.Money;
					m_StoneRecord = m_Player.Gem;

					// 商店訪問中に入荷チェック
					if ( ArrivalCheck == true )
					{
						// A restock since the visit sends the player to this same scene again.
						// yield break skips the redraw, since the scene is being left.
						yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
						yield break;
					}

					yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
				}

				yield return null;
			}
		}

		/// <summary> 購入確認 </summary>
		public IEnumerator ExecConfirmation()
		{
			// m_BuyExecDialog must have been set by ExecTop. Every exit through CloseDialog nulls
			// it and returns the phase to Top.
			m_BuyExecDialog.Show();
			SoundManager.PlaySE( "se009" );

			while ( IsDestroy == false )
			{
				// 確定
				if ( m_BuyExecDialog.PressBuy == true )
				{
					// 購入キャンセルボタンを押せなくする
					m_BuyExecDialog.PlaySeSettlement();
					// 購入
					yield return cGameManager.StartCoroutine(m_Store.buy(m_BuySlot));
					// The voice plays after the buy coroutine, whether or not the buy succeeded.
					SoundManager.PlayVoice("npc_yorozu_kakutei_0004_R");
					
					//くノ一の購入効果
					if (m_Store.Result == true)
					{
						// Only after a successful buy: if the server holds a kunoichi skill, its
						// cut-in plays before the goods are refreshed.
						cGameServer Server = GameManager.ParamManager.GameServer;
						if (Server.KunoichiSkill != null)
						{
							yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(
								this,
								Server.KunoichiSkill,
								eKunoichiSkill.No004
							));
						}
						ShowUpdate();
					}

					// Both the confirm and close paths go through CloseDialog, which resets
					// m_BuySlot to ItemMax and unblocks scrolling.
					yield return cGameManager.StartCoroutine(CloseDialog());

					m_Phase = eHomeStorePhase.Top;
					break;
				}

				// 終了
				if ( m_BuyExecDialog.PressClose == true )
				{
					yield return cGameManager.StartCoroutine(CloseDialog());

					m_Phase = eHomeStorePhase.Top;
					break;
				}

				// 命石ショップ
				if ( m_BuyExecDialog.PressShop == true )
				{
					m_BuyExecDialog.Hide();
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
					yield return cGameManager.StartCoroutine(GemShop.Run());
					// After the gem shop the header is refreshed. The dialog's hide animation must
					// finish before SetGoods reloads it with the same slot. The phase stays Buy,
					// so the dialog is shown again with the new balance.
					m_UIStoreCommon.UpdateShow();

					// 再表示する際、足らなくてショップに移った場合、足りていて再表示される場合
					// ※金額をSetGoodsする前に更新を想定している
					while (m_BuyExecDialog.IsPlaying == true)
					{
						yield return null;
					}

					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_Item[m_BuySlot] ,GetCurrencyTypeOfSlot( m_BuySlot ) , m_Store.GetPrice(m_BuySlot)));
					m_Phase = eHomeStorePhase.Buy;
					break;
				}

				// 銭ショップ
				if ( m_BuyExecDialog.PressZenyShop == true )
				{
					m_BuyExecDialog.Hide();

					//ショップ情報同期
					cMyPageStoreUtil store_util = new cMyPageStoreUtil();
					// The shop info is synced first, and the add-money dialog opens only if a
					// money item exists. The buy dialog, header and goods are then refreshed, and
					// the phase stays Buy.
					yield return cGameManager.StartCoroutine( store_util.Sync() );

					//金追加商品の情報取得
					cShopItemData itemdata = store_util.getMoneyAddItem();
					if (itemdata != null)
					{
						//追加金ダイアログ
						yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute(this, itemdata, store_util, eLayer.UI_Over) );
					}

					m_BuyExecDialog.UpdateShow( true );
					m_UIStoreCommon.UpdateShow();
					m_UIStore.UpdateGoods();

					m_Phase = eHomeStorePhase.Buy;
					break;
				}

				yield return null;
			}

		}

		/// <summary> 投資 </summary>
		public IEnumerator ExecInvest()
		{
			// The level is captured before investing, so the level-up sequence runs only if the
			// investment raised it.
			int level = m_Store.Level;

			m_UIInvestDialog.Show();
			SoundManager.PlaySE( "se009" );

			m_UIInvestDialog.Setup( m_Store );

			while ( IsDestroy == false )
			{
				if ( m_UIInvestDialog.PressYes == true )
				{
					// The cost is read just before investing. Stock is synced again and m_Item
					// reloaded, and m_isFirst makes the next ExecTop redraw the goods.
					int cost = m_Store.getNextLevelAmount();

					SoundManager.PlayVoice("npc_yorozu_shisetsu_0002");

					// 投資
					yield return cGameManager.StartCoroutine(m_Store.invest(cost));
					yield return cGameManager.StartCoroutine(m_Store.syncStock());

					GetGoods();

					m_isFirst = true;

					m_Phase = eHomeStorePhase.Top;
					break;
				}
				if ( m_UIInvestDialog.PressNo == true )
				{
					m_Phase = eHomeStorePhase.Top;
					break;
				}

				yield return null;
			}

			// 施設レベルアップ通知
			m_UIInvestDialog.Hide();
			// The dialog's hide animation must finish before any level-up display starts.
			while ( m_UIInvestDialog.IsPlaying == true )
			{
				yield return null;
			}

			if ( m_Store.Level > level )
			{
				// 施設レベルアップ
				cPrefabControllerHomeUIFacilityLevelUpDialog dialog = new cPrefabControllerHomeUIFacilityLevelUpDialog(this);
				// The level-up sequence creates the dialog, plays the level-up effect, runs the
				// dialog with the new level for the Store facility, then destroys it.
				yield return cGameManager.StartCoroutine(dialog.Create());

				yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIFacilityLevelUp.LevelUp(this, m_Store.Level));
				yield return cGameManager.StartCoroutine(dialog.Execute(m_Store.Level, eFacility.Store));
				dialog.Destroy();
			}
		}

		/// <summary> 入荷 </summary>
		private IEnumerator ExecItemUpdate()
		{
			// 入荷ウインドウ表示
			m_UpdateDialog.Initialize( m_Store.GetCurrency(), m_Store.GetUpdateCost() );
			// The Press flags are read once after this coroutine finishes, and they choose one
			// branch below.
			yield return cGameManager.StartCoroutine(m_UpdateDialog.Exec());

			// 更新
			if ( m_UpdateDialog.PressUpdate == true )
			{
				// ダンゴ屋で入荷更新している間に入荷時間になったので・・・
				if ( ArrivalCheck == true )
				{
					// Each branch checks for a restock first; a restock since the visit reloads
					// the scene instead of continuing.
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}

				// After updateStock, GetGoods reloads m_Item and the next arrival time. The phase
				// then falls through to Top.
				yield return cGameManager.StartCoroutine(m_Store.updateStock());

				GetGoods();

				// 商品一覧表示
				yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
			}
			else if( m_UpdateDialog.PressBuyGem == true )
			{
				//命石購入
				if ( ArrivalCheck == true )
				{
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}
				m_UpdateDialog.Hide();
				cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
				yield return cGameManager.StartCoroutine(GemShop.Run());
				// The phase stays Update after a gem or money purchase, so the restock dialog
				// reopens with the new balance.
				m_Phase = eHomeStorePhase.Update;
				yield break;
			}
			else if( m_UpdateDialog.PressBuyMoney == true )
			{
				//銭購入
				if ( ArrivalCheck == true )
				{
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
					yield break;
				}
				m_UpdateDialog.Hide();
				//ショップ情報同期
				cMyPageStoreUtil store_util = new cMyPageStoreUtil();
				yield return cGameManager.StartCoroutine( store_util.Sync() );

				//金追加商品の情報取得
				cShopItemData itemdata = store_util.getMoneyAddItem();
				if (itemdata != null)
				{
					//追加金ダイアログ
					yield return cGameManager.StartCoroutine( cMyPageStoreDialog.Execute(this, itemdata, store_util, eLayer.UI_Over) );
				}
				m_UIStore.UpdateGoods();
				
				m_Phase = eHomeStorePhase.Update;
				yield break;
			}

			// Any other choice, such as closing the dialog, returns to the store top.
			m_Phase = eHomeStorePhase.Top;
		}

		/// <summary> 商品取得 </summary>
		public void GetGoods()
		{
			// 得意先商品
			for ( int a=0; a<ItemMax; a++ )
			{
				// All ItemMax slots are read from the facility; m_Item is replaced slot by slot.
				m_Item[a] = m_Store.getStock(a);
			}

			// 時間更新
			m_Now.update();

			// 次の入荷時間
			NextArrival();
		}

		/// <summary> 次の入荷時間 </summary>
		public void NextArrival()
		{
			// A new cTime is built from the store's UpdateTime and passed to the UI; ArrivalCheck
			// compares against it.
			m_NextArrivalTime = new cTime(m_Store.UpdateTime);
			m_UIStore.UpdateNextArrivalTime(m_NextArrivalTime);
		}

		/// <summary> 入荷されているかチェック </summary>
		public bool ArrivalCheck
		{
			get
			{
				m_Now.update();
				// Reading this property refreshes m_Now, so it changes state. It needs m_Now and
				// m_VisitTime from Exec and m_NextArrivalTime from GetGoods to be set first.
				return m_Now.compare(m_VisitTime) < 0 && m_Now.compare(m_NextArrivalTime) <= 0;
			}
		}

		/// <summary> 入荷追加ダイアログ </summary>
		private IEnumerator ExecArrivalDialog(string bodyLocalizeText)
		{
			GenericUI.ShowCommonDialog(
				Text.Get("HomeInfo"),
				Text.Get(bodyLocalizeText),
				3
			);

			while ( GenericUI.IsShowDialog == true )
			{
				yield return null;
			}

			// Returning to "HomeStore" loads this scene again, so stock and visit time are taken
			// afresh.
			m_NextScene = "HomeStore";
			m_Phase = eHomeStorePhase.Return;
		}

		/// <summary> ダイアログを閉じて初期化 </summary>
		public IEnumerator CloseDialog()
		{
			m_BuyExecDialog.ResetButton();

			// The slot is cleared before the icon release, and m_BuyExecDialog is nulled only
			// after ReleaseIcon has run on it.
			m_BuySlot = ItemMax;
			m_BuyExecDialog.Hide();

			m_UIStore.SetActiveBlockScrollView( false );

			yield return cGameManager.StartCoroutine(m_BuyExecDialog.ReleaseIcon());

			m_BuyExecDialog = null;
		}

		/// <summary> ダンゴ表示更新 </summary>
		public void ShowUpdate()
		{
			m_UIStore.UpdateGoods();
		}

		/// <summary> 起動時処理 </summary>
		public override void Awake()
		{
			base.Awake();
			// The facility is read in Awake, so every phase works on the same store object.
			m_Store = GameManager.ParamManager.Store;

			return;
		}

		/// <summary> 更新 </summary>
		public override void Update()
		{
			// The base update runs only once ExecWait is true.
			if (ExecWait == false)
			{
				return;
			}

			base.Update();
		}

		/// <summary> ロード </summary>
		public override IEnumerator Load()
		{
			// ロードインジケータ
			GenericUI.ShowLoading( true );

			while (LoadWait == false)
			{
				yield return null;
			}

			// One binder loads all the UI prefabs from "UI/Home". It is released only after every
			// Create coroutine has finished.
			cAssetBundleBinder Binder= ResourceManager.LoadBinder(
				"UI/Home",
				"UIFacilityStore",
				"UIStoreChara",
				"UIFacilityStoreCommon",
				"UIFacilitySinglePurchaseDialog",
				"UIFacilityBadgePurchaseDialog",
				"UITownInvestDlg",
				"UIFacilityStoreGoods",
				"UIMarketUpdateDialog"
			);

			while (Binder.IsLoading == true)
			{
				yield return null;
			}

			// ユーザーインターフェイス生成
			m_UIStore = new cPrefabControllerHomeUIFacilityStore(this);
			yield return cGameManager.StartCoroutine(m_UIStore.Create());

			m_Player = GameManager.ParamManager.Player;

			// The starting money and gems are recorded, so the first ExecTop poll sees no change.
			m_MoneyRecord = m_Player.Money;
			m_StoneRecord = m_Player.Gem;

			ArrayList coroutineList = new ArrayList();

			// ユーザーインターフェイス生成
			m_UIStoreCommon = new cPrefabControllerHomeUIFacilityStoreCommon( this );
			// These Create coroutines are pooled and stepped together; Run is called once per
			// frame until it returns false.
			cCoroutine.Pool( m_UIStoreCommon.Create(), coroutineList );
			m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			cCoroutine.Pool(m_UIDialog.Create( cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Single ), coroutineList);
			m_UIBadgeDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			cCoroutine.Pool(m_UIBadgeDialog.Create( cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Badge ), coroutineList);
			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			cCoroutine.Pool(m_UIInvestDialog.Create(), coroutineList);
			m_UpdateDialog = new cPrefabControllerHomeUIMarketUpdateDialog(this);
			cCoroutine.Pool(m_UpdateDialog.Create(), coroutineList);

			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}

			Binder.Release();

			//メニュー
			if (GenericUI.IsNotExistGenericMenu == true)
			{
				yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
			}

			// ロードインジケータ
			GenericUI.ShowLoading( false );

			// LoadEnd marks the load as finished.
			LoadEnd();
		}

		/// <summary> 時報再生 </summary>
		private string GetTimeSignalVoice()
		{
			cGameManager GM = cGameManager.GetInstance();
			cGameServer Server = GM.ParamManager.GameServer;
			cTime time = Server.Time;

			// 時報 7:00-
			if (time.Hour >= 7 && time.Hour < 12)
			{
				return "npc_yorozu_time_0001_R";
			}
			// 時報 12:00-
			else if (time.Hour >= 12 && time.Hour < 19)
			{
				return "npc_yorozu_time_0004_R";
			}
			// 時報 19:00-
			else if (time.Hour >= 19 && time.Hour < 24)
			{
				return "npc_yorozu_time_0007_R";
			}
			// 時報 0:00-
			else
			{
				return "npc_yorozu_time_0010_R";
			}
		}
		private void PlayTimeSignalVoice()
		{
			string voiceName = GetTimeSignalVoice();
			SoundManager.PlayVoice( voiceName );
		}

		/// <summary> 実行 </summary>
		public override IEnumerator Exec()
		{
			yield return PlayBGM();

			while ( ExecWait == false )
			{
				yield return null;
			}
			// Exec waits until these UI objects report IsInitialize before showing them.
			while( m_UIStore.IsInitialize == false )
			{
				yield return null;
			}
			while( m_UIStoreCommon.IsInitialize == false )
			{
				yield return null;
			}
			while( m_UIDialog.IsInitialize == false )
			{
				yield return null;
			}
			while( m_UIBadgeDialog.IsInitialize == false )
			{
				yield return null;
			}
			while( m_UIInvestDialog.IsInitialize == false )
			{
				yield return null;
			}

			// 表示
			m_UIStore.Show();
			m_UIStoreCommon.Show();

			//サーバ情報
			cGameServer Server = GameManager.ParamManager.GameServer;

			// 現在時刻
			m_Now = Server.Time;

			// 訪問時刻
			m_VisitTime = new cTime(m_Now);

			// データ取得
			yield return cGameManager.StartCoroutine(m_Store.syncStock());

			// GetGoods runs after the visit time is recorded and stock is synced. It fills m_Item
			// and the next arrival time, which ArrivalCheck needs.
			GetGoods();

			yield return cGameManager.StartCoroutine(m_UIStore.CreateItem());

			// The goods made by CreateItem, and then their thumbnails, start before they are shown.
			yield return null;
			yield return null;


			// 商品一覧表示
			yield return cGameManager.StartCoroutine(m_UIStore.SetGoods(m_Item));
			// The goods were set just above, so the first ExecTop skips SetGoods.
			m_isFirst = false;

			// フェードイン待ち
			bool end = false;
			// IsFirstShowWait always returns false here, so the fade-in starts at once.
			while ( IsFirstShowWait() )
			{
				yield return null;
			}
			GenericUI.FadeIn();
			PlayTimeSignalVoice();	// 時報再生

			// The phase dispatch runs until m_Phase becomes Return or the scene is destroyed.
			while( IsDestroy == false )
			{
				switch ( m_Phase )
				{
					case eHomeStorePhase.Top: //商店トップ
						yield return cGameManager.StartCoroutine(ExecTop());
						break;
					case eHomeStorePhase.Buy: //購入確認
						yield return cGameManager.StartCoroutine(ExecConfirmation());
						break;
					case eHomeStorePhase.Update: //入荷
						yield return cGameManager.StartCoroutine(ExecItemUpdate());
						break;
					case eHomeStorePhase.Return: //遷移
						end = true;
						break;
				}

				if ( end == true )
				{
					break;
				}

				yield return null;
			}

			cMbCriAtomSource voice = SoundManager.PlayVoice("npc_yorozu_taiten_0001_R");
			if (voice != null) {
				// The exit voice is kept playing across the scene change.
				voice.acrossScene(650L);
			}

			// アイコン解放
			yield return cGameManager.StartCoroutine(m_UIStore.ReleaseIcon());

			// フェードアウト待ち
			GenericUI.FadeOut();
			// The UI is hidden only after the fade-out has finished.
			while ( GenericUI.IsFadePlaying == true )
			{
				yield return null;
			}

			// 非表示
			m_UIStore.Hide();
			m_UIDialog.Hide();
			m_UIBadgeDialog.Hide();
			m_UIStoreCommon.Hide();
			m_UIInvestDialog.Hide();

			yield return cGameManager.StartCoroutine(StopBGM());

			// 非表示待ち
			while ( IsLastHideWait() )
			{
				yield return null;
			}

			// m_NextScene is "HomeMain" after back, a name from the generic menu, or "HomeStore"
			// after a restock.
			SceneManager.NextScene( m_NextScene );
		}

		//==========================================================
		// 表示アニメーション制御
		//==========================================================
		/// <summary> 最初のエントリ時の表示アニメーション終了待ち </summary>
		protected override bool IsFirstShowWait()
		{
			// 常に終了
			return false;
		}

		/// <summary> 最後のエントリの表示アニメーション終了待ち </summary>
		protected override bool IsLastHideWait()
		{
			// 常に終了
			return false;
		}

		//==========================================================
		// BGM 再生
		//==========================================================
		/// <summary> BGM を再生 </summary>
		private IEnumerator PlayBGM()
		{
			// The store cue sheet is loaded and the home BGM started if it is not playing, then
			// the store BGM plays. StopBGM releases this cue sheet.
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0012"));

			// ホームBGMを再生していなかったら再生する
			if( cSceneControllerHomeMain.IsBgmPlaying == false )
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);
			}

			SoundManager.PlayBGM("BGM_0012", true);
		}

		/// <summary> BGM を停止 </summary>
		private IEnumerator StopBGM()
		{
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0012");

			yield break;
		}

		private eCurrency GetCurrencyTypeOfSlot( int slot )
		{
			// Gem-priced slots use Gem; every other slot uses Money.
			bool is_gem = m_Store.isGemItem(slot);
			if(is_gem) return eCurrency.Gem;

			return eCurrency.Money;
		}

	}
}
