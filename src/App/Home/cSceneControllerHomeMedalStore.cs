/*
 * Runs the medal store scene as a loop of phases. Load syncs the shop list and builds the store,
 * currency-bar, two buy-dialog and restock-dialog controllers. Exec then runs ExecTop or
 * ExecContent again and again, according to m_Phase, until one of them sets Back. ExecTop shows
 * the shop banners and, on a tap, syncs that shop's stock and fills m_ItemOfStore through
 * GetGoods. ExecContent lists those goods and drives buying, restocking and the soul exchange
 * screen. Buying goes through ExecBuyConfirmation, which reads the m_BuySlot and m_BuyExecDialog
 * values that ExecContent set, and CloseDialog clears both.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using Samurai.App.Common;
	using Samurai.App.Home.MyPageStore;
	using Samurai.Sound;
	using Samurai.Network;
	using UnityEngine;
	using System.Linq;

	/// <summary>
	/// ホーム画面の勲章商店シーンのメインコントローラ
	/// </summary>
	public class cSceneControllerHomeMedalStore : aSceneController
	{
		#region メンバ変数
		/// <summary>
		/// Exec switches on this value on each pass, and ExecTop and ExecContent set it before they
		/// return. It starts at the enum's zero value.
		/// </summary>
		private eHomeMedalStorePhase m_Phase;										// シーンの動作状態
		private cPrefabControllerHomeUIFacilityMedalStore m_UIMedalStore;					// ホーム施設勲章商店のUI制御
		private cPrefabControllerHomeUIFacilityMedalStoreCommon m_UIMedalStoreCommon;		// ホーム施設勲章商店の使うパーツ類のUI制御
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIDialog;					// ホーム施設勲章商店の購入ダイアログのUI制御
		/// <summary>
		/// Both dialog fields hold the same controller type. Load creates this one with
		/// Type.ItemPack, and ExecContent picks it for goods whose item category is ItemPack.
		/// </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_UIItemPackDialog;			// ホーム施設勲章商店の購入ダイアログのUI制御

		/// <summary>
		/// Taken from the parameter manager in Awake. It holds the shop list and the selected
		/// shop's stock, plus the buy and restock results that are read after each request.
		/// </summary>
		private cFacilityMedalStore m_Store;
		/// <summary>
		/// Filled by GetGoods with one entry per stock slot. An entry's index is the slot number
		/// passed to m_Store.buy.
		/// </summary>
		private cFacilityMedalStore.cItemAndStoreParam[] m_ItemOfStore;

		private string m_NextScene = string.Empty;									// 次のシーンの名前
		/// <summary>
		/// While this is true, ExecContent's checks rebuild the goods view from m_ItemOfStore.
		/// GetGoods sets it, and ExecContent clears it only on entry, after the first build.
		/// </summary>
		private bool m_IsUpdateGoods = true;
		/// <summary>
		/// A one-shot flag for the time-of-day greeting. Exec sets it before the phase loop and
		/// PlayTimeSignalVoice clears it, so going back from the goods to the banners does not
		/// replay the greeting.
		/// </summary>
		private bool m_IsPlaySignalVoice = true;
		#endregion

		#region 更新
		/// <summary>
		/// Index into m_ItemOfStore of the goods being bought, or -1 when none is chosen.
		/// CloseDialog resets it.
		/// </summary>
		private int m_BuySlot = -1;
		/// <summary>
		/// Points at m_UIDialog or m_UIItemPackDialog while a purchase runs. CloseDialog sets it to
		/// null, and ExecBuyConfirmation then returns at once.
		/// </summary>
		private cPrefabControllerHomeUIFacilityMultipleBuyDialog m_BuyExecDialog = null;		// 購入ダイアログ
		private cPrefabControllerHomeUIMarketUpdateDialog m_UpdateDialog = null;				// 入荷ダイアログ
		
		private cTime m_NextArrivalTime = null;	//次回入荷時間		
		private cTime m_VisitTime = null;		//前回入荷確認時間
		private cTime m_Now = null;				//現在時刻
		/// <summary>
		/// The last seen money and gem counts. The phase loops compare them with the player's
		/// counts every frame and refresh the display only when one of them changed.
		/// </summary>
		private int m_MoneyRecord = 0;
		private int m_StoneRecord = 0;

		/// <summary>
		/// The shop chosen from the banners. ExecItemUpdate restocks and resyncs this shop.
		/// </summary>
		private int shopSelectID = 0;

		private cPlayer m_Player;

		#endregion

		/// <summary>
		/// Shows the banner screen and waits for a choice. A banner tap syncs that shop and moves
		/// to Content. Back goes to HomeMain, and a scene picked in the generic menu also ends with
		/// Back. m_Phase changes only on these exits, so a destroyed scene just ends the loop.
		/// </summary>
		public IEnumerator ExecTop()
		{
			var is_init = false;
			// is_init tells ShowBanner whether the store UI had to be shown here because it was
			// hidden.
			if (m_UIMedalStore.IsHide)
			{
				m_UIMedalStore.Show();
				is_init = true;
			}

			yield return m_UIMedalStore.ShowBanner(is_init);
			yield return null;
			m_UIMedalStore.PlayBottomRootAnim(false);

			m_UIMedalStoreCommon.UpdateShow();
			if (m_UIMedalStoreCommon.IsHide)
			{
				m_UIMedalStoreCommon.Show();
			}
			m_UIMedalStoreCommon.ChangeShowType(cPrefabControllerHomeUIFacilityMedalStoreCommon.ShowType.Common);

			GenericUI.FadeIn();
			while (GenericUI.IsFadePlaying)
				yield return null;
			PlayTimeSignalVoice();

			// Scroll blocking is turned off before the tutorial and any notices run.
			m_UIMedalStore.SetActiveBlockScrollView(false);
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No015));
			if (GameManager.Notice.Check())
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());

			// ループ
			cGameManager gm = cGameManager.GetInstance();
			// ExecContent's end-time checks compare against m_Now. GetGoods takes the server time
			// again later.
			this.m_Now = gm.ParamManager.GameServer.Time;
			while (!IsDestroy)
			{
				// 他の画面に遷移する処理
				var nextScene = string.Empty;
				// While the generic menu is open, this waits frame by frame. A non-empty
				// next-scene name from the menu ends the scene with Back.
				while (GenericUI.IsGenericMenuShow)
				{
					yield return null;
					nextScene = GenericUI.GetNextSceneName();
					if (nextScene != string.Empty)
					{
						m_NextScene = nextScene;
						m_Phase = eHomeMedalStorePhase.Back;
						yield break;
					}
				}

				int shopID = m_UIMedalStore.TapBanners();
				if (shopID >= 0)
				{
					shopSelectID = shopID;
					// The stock is synced and m_ItemOfStore rebuilt before Content runs, because
					// ExecContent reads the array right away.
					yield return cGameManager.StartCoroutine(DataUpdate(shopSelectID));
					m_Phase = eHomeMedalStorePhase.Content;
					break;
				}
				else if (m_UIMedalStoreCommon.PressBack && !GenericUI.IsGenericMenuShow)
				{
					//戻る
					m_NextScene = "HomeMain";
					m_Phase = eHomeMedalStorePhase.Back;
					break;
				}
				else if (m_UIMedalStoreCommon.PressMenu)
				{
					//メニュー
					GenericUI.ShowGenericMenu();
				}
				else if (m_UIMedalStoreCommon.PressTown)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
				}
				
				// Refresh the money and gem display only when either value changed, then record
				// the new values.
				if ((this.m_MoneyRecord != this.m_Player.Money) ||
					(this.m_StoneRecord != this.m_Player.Gem))
				{
					this.m_UIMedalStoreCommon.UpdateShow();
					this.m_MoneyRecord = this.m_Player.Money;
					this.m_StoneRecord = this.m_Player.Gem;
				}

				yield return null;
			}
		}

		/// <summary>
		/// Shows the selected shop's goods and handles taps. The loop ends on back, on a scene
		/// change, or when the scene is destroyed.
		/// </summary>
		public IEnumerator ExecContent()
		{
			// The view is rebuilt when GetGoods flagged new data, or when any entry meets the
			// end-time test (compare <= 0) that ExecBuyConfirmation treats as expired.
			if (m_IsUpdateGoods || m_ItemOfStore.Any(x => this.m_Now.compare(new cTime(x.endAt)) <= 0))
			{
				yield return cGameManager.StartCoroutine(m_UIMedalStore.SetGoods(m_ItemOfStore));
			}

			m_UIMedalStoreCommon.UpdateShow();
			m_UIMedalStore.UpdateShow();
			// Thumbnail loading is started here without being waited on.
			cGameManager.StartCoroutine(m_UIMedalStore.ThumbManager.execute());
			m_IsUpdateGoods = false;
			m_UIMedalStore.ShowGoods();
			yield return null;
			m_UIMedalStore.SetActiveBlockScrollView(false);
			m_UIMedalStore.PlayBottomRootAnim(true);

			if (m_UIMedalStore.IsHide) { m_UIMedalStore.Show(); }

			// The bar shows coin types only when the shop uses skill coins, soul coins or medals.
			// Otherwise the common display stays.
			var is_skillCoin = m_Store.IsSkillCoin;
			var is_soulCoin = m_Store.IsSoulCoin;
			var is_medal = m_Store.IsMedal;
			m_UIMedalStoreCommon.ChangeDisplayCurrency(is_skillCoin, is_soulCoin, is_medal);
			m_UIMedalStoreCommon.ChangeShowType((is_skillCoin || is_soulCoin || is_medal) ? cPrefabControllerHomeUIFacilityMedalStoreCommon.ShowType.Coin : cPrefabControllerHomeUIFacilityMedalStoreCommon.ShowType.Common);
			while (!IsDestroy)
			{
				// 他の画面に遷移する処理
				var nextScene = string.Empty;
				while (GenericUI.IsGenericMenuShow)
				{
					yield return null;
					nextScene = GenericUI.GetNextSceneName();
					if (nextScene != string.Empty)
					{
						m_NextScene = nextScene;
						m_Phase = eHomeMedalStorePhase.Back;
						yield break;
					}
				}

				var info = m_UIMedalStore.TapGoods();
				// A reference comparison finds the tapped entry itself in m_ItemOfStore. A null
				// tap, or an entry not found in the array, gives -1, and no dialog opens.
				m_BuySlot = (info != null)
						  ? System.Array.FindIndex(m_ItemOfStore, x => (object)x == (object)info)
						  : -1;
				if (0 <= m_BuySlot && m_BuySlot < m_ItemOfStore.Length)
				{
					// The scroll view stays blocked while the dialog is open, and CloseDialog
					// unblocks it.
					m_UIMedalStore.SetActiveBlockScrollView(true);
					if (m_ItemOfStore[m_BuySlot].item.Category == eItemCategory.ItemPack)
					{
						m_BuyExecDialog = m_UIItemPackDialog;
					}
					else
					{
						m_BuyExecDialog = m_UIDialog;
					}
					// The dialog is filled for the slot before ExecBuyConfirmation shows it.
					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_ItemOfStore[m_BuySlot]));
					
					// 購入操作
					yield return ExecBuyConfirmation();

					// A purchase may have run GetGoods, which replaces m_ItemOfStore and sets
					// m_IsUpdateGoods, so the list is rebuilt here.
					if (m_IsUpdateGoods || m_ItemOfStore.Any(x => m_Now.compare(new cTime(x.endAt)) <= 0))
					{
						yield return cGameManager.StartCoroutine(m_UIMedalStore.SetGoods(m_ItemOfStore));
					}

					m_UIMedalStoreCommon.UpdateShow();
					m_UIMedalStore.UpdateShow();
				}
				else if (m_UIMedalStoreCommon.PressBack && !GenericUI.IsGenericMenuShow)
				{
					//戻る
					m_Phase = eHomeMedalStorePhase.Top;
					m_UIMedalStore.PlayBottomRootAnim(false);
					break;
				}
				else if (m_UIMedalStoreCommon.PressMenu)
				{
					//メニュー
					GenericUI.ShowGenericMenu();
				}
				else if (m_UIMedalStoreCommon.PressTown)
				{
					GenericUI.ShowGenericMenu_OpenTownMenu();
				}
				//　入荷
				else if (m_UIMedalStore.PressItemUpdate)
				{
					yield return ExecItemUpdate();
					// ExecItemUpdate sets Back when the new-arrival dialog has sent the player to
					// HomeMarket.
					if (m_Phase == eHomeMedalStorePhase.Back)
					{
						break;
					}
					//　商品一覧更新
					if (m_IsUpdateGoods || m_ItemOfStore.Any(x => m_Now.compare(new cTime(x.endAt)) <= 0))
					{
						yield return cGameManager.StartCoroutine(m_UIMedalStore.SetGoods(m_ItemOfStore));
					}
					m_UIMedalStoreCommon.UpdateShow();
					m_UIMedalStore.UpdateShow();
				}
				//　魂交換
				else if (m_UIMedalStore.PressSoulChange)
				{
					// The soul exchange screen runs over the store background. The store UI is
					// faded out and hidden. If the soul screen chose no scene, the UI is restored
					// and faded in; otherwise the scene ends with Back.
					GenericUI.FadeOut();
					while (GenericUI.IsFadePlaying)
						yield return null;
					m_UIMedalStore.ShowBackgroundOnly();
					m_UIMedalStore.ShowTextBox(false);
					m_UIMedalStore.PlayBottomRootAnim(false);
					m_UIMedalStoreCommon.Hide();
					cPrefabControllerHomeUIFacilitySoul soulChange = new cPrefabControllerHomeUIFacilitySoul(this);
					yield return soulChange.create();
					yield return soulChange.execute();
					m_NextScene = soulChange.NextScene;
					soulChange.Destroy();
					if (m_NextScene == string.Empty)
					{
						m_UIMedalStoreCommon.UpdateShow();
						m_UIMedalStore.UpdateShow();
						m_UIMedalStore.Show();
						m_UIMedalStore.ShowGoods();
						m_UIMedalStore.PlayBottomRootAnim(true);
						m_UIMedalStoreCommon.Show();
						m_UIMedalStore.ShowTextBox(true);
						// On return, the coin display is used whatever currencies the shop uses.
						m_UIMedalStoreCommon.ChangeShowType(cPrefabControllerHomeUIFacilityMedalStoreCommon.ShowType.Coin);
						while (m_UIMedalStore.IsPlaying || m_UIMedalStore.IsPlayingAnim)
							yield return null;
						GenericUI.FadeIn();
						while (GenericUI.IsFadePlaying)
							yield return null;
					}
					else
					{
						m_Phase = eHomeMedalStorePhase.Back;
						break;
					}
				}
				if ((this.m_MoneyRecord != this.m_Player.Money) ||
					(this.m_StoneRecord != this.m_Player.Gem))
				{
					this.m_UIMedalStoreCommon.UpdateShow();
					this.m_MoneyRecord = this.m_Player.Money;
					this.m_StoneRecord = this.m_Player.Gem;
					// Unlike in ExecTop, a currency change here also rebuilds the goods view.
					yield return cGameManager.StartCoroutine(m_UIMedalStore.SetGoods(m_ItemOfStore));
				}

				yield return null;
			}
			// On the way back to the banners, wait for the bottom animation, then hide the soul
			// coin and restock buttons that GetGoods had set.
			if (m_Phase == eHomeMedalStorePhase.Top)
			{
				while (m_UIMedalStore.IsPlayingBottomRootAnim)
					yield return null;
				m_UIMedalStore.SetActiveSoulCoin(false);
				m_UIMedalStore.SetActiveItemUpdate(false);
				m_UIMedalStore.PlayBottomRootAnim(false);
			}
		}

		/// <summary>
		/// Runs the open buy dialog for m_ItemOfStore[m_BuySlot] until the player buys, closes it,
		/// or leaves for a shop. It needs the m_BuySlot and m_BuyExecDialog values set by
		/// ExecContent. The gem shop and money shop branches hide the dialog and run that screen.
		/// They then call this method again as a nested step and end when it returns.
		/// </summary>
		public IEnumerator ExecBuyConfirmation()
		{
			if (m_BuyExecDialog == null)
			{
				yield break;
			}

			m_BuyExecDialog.Show();
			m_BuyExecDialog.RepositionItem();
			SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

			while (!IsDestroy)
			{
				if (m_BuyExecDialog.PressBuy)
				{
					// An empty end time means the goods can always be bought. Otherwise buying is
					// allowed only while now.compare(end) is positive, using the server time at
					// the moment of the tap.
					var is_buy = string.IsNullOrEmpty(m_ItemOfStore[m_BuySlot].endAt);
					if (!is_buy)
					{
						var end = new cTime(m_ItemOfStore[m_BuySlot].endAt);
						cGameManager gm = cGameManager.GetInstance();
						var now = gm.ParamManager.GameServer.Time;
						is_buy = !(now.compare(end) <= 0);
					}
					if (!is_buy)
					{
						// Closing clears m_BuySlot and m_BuyExecDialog before the expiry message
						// is shown.
						yield return cGameManager.StartCoroutine(this.CloseDialog());
						// ShowOkDialog is called every frame while it returns true, so this waits
						// until the message is dismissed.
						while (GenericUI.ShowOkDialog(
							Text.Get("HomeFacilityMedalStorePurchaseExpiredTitle"),
							Text.Get("HomeFacilityMedalStorePurchaseExpired"))) { yield return null; }
						break;
					}

					m_BuyExecDialog.PlaySeSettlement();
					// m_BuySlot must still be valid here, which is why the dialog is closed only
					// after the buy request.
					yield return cGameManager.StartCoroutine(m_Store.buy(m_BuySlot, m_BuyExecDialog.BuyCount));
					// 通常
					SoundManager.PlayVoice("npc_medal_kakutei_0004_R", false, string.Empty, string.Empty);
					// On success, the kunoichi purchase skill cut-in plays when the server reports
					// a skill. Then GetGoods reloads the goods and sets m_IsUpdateGoods for
					// ExecContent.
					if (m_Store.IsBuy)
					{
						//くノ一の購入時スキル発動ここから
						var server = GameManager.ParamManager.GameServer;
						if (server.KunoichiSkill != null)
						{
							yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIKunoichiSkillCutIn.Execute(
								this,
								server.KunoichiSkill,
								eKunoichiSkill.No004
								));
						}
						//くノ一の購入時スキル発動ここまで

						GetGoods();
					}
					yield return cGameManager.StartCoroutine(this.CloseDialog());
					// When the store reports that the goods went to the present box, the player is
					// told after the dialog has closed.
					if (m_Store.IsPresent)
					{
						while (GenericUI.ShowOkDialog(
							Text.Get("HomeFacilityMedalStoreSendPresentBoxTitle"),
							Text.Get("HomeFacilityMedalStoreSendPresentBox"))) { yield return null; }
					}
					break;
				}
				else if (m_BuyExecDialog.PressClose)
				{
					//かえる
					yield return cGameManager.StartCoroutine(this.CloseDialog());
					break;
				}
				else if (m_BuyExecDialog.PressPlus || m_BuyExecDialog.LongPressPlus)
				{
					//+ボタン
					m_BuyExecDialog.AddBuyQuantity();
				}
				else if (m_BuyExecDialog.PressMinus || m_BuyExecDialog.LongPressMinus)
				{
					//-ボタン
					m_BuyExecDialog.ReduceBuyQuantity();
				}
				else if (m_BuyExecDialog.PressShop)
				{
					m_BuyExecDialog.Hide();
					cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(this);
					yield return cGameManager.StartCoroutine(GemShop.Run());
					m_UIMedalStoreCommon.UpdateShow();
					while (m_BuyExecDialog.IsPlaying) { yield return null; }
					// The dialog is filled again for the same slot, then shown by the nested call.
					yield return cGameManager.StartCoroutine(m_BuyExecDialog.SetGoods(m_ItemOfStore[m_BuySlot]));
					yield return ExecBuyConfirmation();
					break;
				}
				else if (m_BuyExecDialog.PressZenyShop)
				{
					m_BuyExecDialog.Hide();
					var store_util = new cMyPageStoreUtil();
					yield return cGameManager.StartCoroutine(store_util.Sync());
					var itemdata = store_util.getMoneyAddItem();
					if (itemdata != null)
					{
						yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(
							this,
							itemdata,
							store_util,
							eLayer.UI_Over));
					}
					// The money shop branch refreshes the dialog and both store views instead of
					// filling the goods again.
					m_BuyExecDialog.UpdateShow(false);
					m_UIMedalStoreCommon.UpdateShow();
					m_UIMedalStore.UpdateShow();
					yield return ExecBuyConfirmation();
					break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Shows the restock dialog with the shop's restock currency and cost. On confirm, if
		/// ArrivalCheck holds, the new-arrival message runs and leads to HomeMarket. Otherwise the
		/// stock of shopSelectID is renewed and synced, and GetGoods rebuilds the goods.
		/// </summary>
		private IEnumerator ExecItemUpdate()
		{
			m_UpdateDialog.Initialize(m_Store.GetUpdateCurrency(), m_Store.GetUpdateCost());
			yield return cGameManager.StartCoroutine(m_UpdateDialog.Exec());
			if (m_UpdateDialog.PressUpdate)
			{
				//　更新チェック
				if (ArrivalCheck)
				{
					//　新入荷ダイアログ
					yield return cGameManager.StartCoroutine(ExecArrivalDialog("HomeFacilityNewArrival1"));
				}
				else
				{
					// updateStock finishes before syncStock starts.
					yield return m_Store.updateStock(shopSelectID);
					yield return cGameManager.StartCoroutine(m_Store.syncStock(shopSelectID));
					GetGoods();
				}
			}
		}

		/// <summary>
		/// Rebuilds the goods array from m_Store and turns the soul coin and restock buttons on or
		/// off. When the shop allows restocking, it also records the visit time and the next
		/// restock time that ArrivalCheck compares against.
		/// </summary>
		public void GetGoods()
		{
			//　入荷ボタン開放処理
			m_UIMedalStore.SetActiveSoulCoin(m_Store.IsSoulCoin);
			m_UIMedalStore.SetActiveItemUpdate(m_Store.IsItemUpdate);
			if (m_Store.IsItemUpdate)
			{
				cGameManager gm = cGameManager.GetInstance();
				m_Now = gm.ParamManager.GameServer.Time;
				this.m_Now.update();
				// m_VisitTime is a copy, so later m_Now.update() calls do not move it.
				m_VisitTime = new cTime(m_Now);
				NextArrival();
			}

			//　品物作成
			m_ItemOfStore = new cFacilityMedalStore.cItemAndStoreParam[m_Store.StockMax];
			for (int i = 0; i < m_ItemOfStore.Length; i++)
				m_ItemOfStore[i] = m_Store.getStoreDataOfStock(i);
			m_IsUpdateGoods = true;
		}

		/// <summary>
		/// Resets and hides the buy dialog, unblocks the scroll view, releases the item icon and
		/// waits until the dialog is hidden. It then clears m_BuyExecDialog, so callers must not
		/// use that field afterwards.
		/// </summary>
		public IEnumerator CloseDialog()
		{
			m_BuyExecDialog.ResetButton();
			m_BuySlot = -1;
			m_BuyExecDialog.Hide();
			m_UIMedalStore.SetActiveBlockScrollView(false);
			yield return cGameManager.StartCoroutine(m_BuyExecDialog.ReleaseIcon());
			while (m_BuyExecDialog.IsShow)
				yield return null;
			m_BuyExecDialog = null;
		}

		/// <summary>
		/// Syncs the given shop's stock from the server, then rebuilds the goods with GetGoods.
		/// </summary>
		private IEnumerator DataUpdate(int id)
		{
			yield return cGameManager.StartCoroutine(m_Store.syncStock(id));
			GetGoods();

		}

		#region aSceneController 実装
		public override void Awake()
		{
			base.Awake();
			// The store is taken here so that Load can sync its shop list.
			m_Store = GameManager.ParamManager.MedalStore;
		}

		public override void Update()
		{
			if (!ExecWait)
				return;

			base.Update();
		}

		public override IEnumerator Load()
		{
			// ここは非同期ロードにしない!
			GenericUI.ShowLoading(true);
			while (!LoadWait)
				yield return null;

			// アセットバンドルのロード
			cAssetBundleBinder Binder = ResourceManager.LoadBinder("UI/Home/", new string[]
				{
					"UIFacilityMedalStore",
					"UIFacilityMedalStoreCommon",
					"UIFacilityMedalBuyDialog",
					"UIFacilityMedalStoreGoods",
					"UITownInvestDlg"
				});
			while (Binder.IsLoading)
				yield return null;

			// モジュール用のデータロード
			yield return cGameManager.StartCoroutine(m_Store.syncShopList());
			m_Player = GameManager.ParamManager.Player;
			// These are the starting values for the change checks in ExecTop and ExecContent.
			m_MoneyRecord = m_Player.Money;
			m_StoneRecord = m_Player.Gem;

			// モジュール生成
			m_UIMedalStore = new cPrefabControllerHomeUIFacilityMedalStore(this);
			yield return cGameManager.StartCoroutine(m_UIMedalStore.Create(m_Store.ShopList));

			m_UIMedalStoreCommon = new cPrefabControllerHomeUIFacilityMedalStoreCommon(this);
			yield return cGameManager.StartCoroutine(m_UIMedalStoreCommon.Create());

			m_UIDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			yield return cGameManager.StartCoroutine(m_UIDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.Default));

			m_UIItemPackDialog = new cPrefabControllerHomeUIFacilityMultipleBuyDialog(this);
			yield return cGameManager.StartCoroutine(m_UIItemPackDialog.Create(cPrefabControllerHomeUIFacilityMultipleBuyDialog.Type.ItemPack));
			m_UpdateDialog = new cPrefabControllerHomeUIMarketUpdateDialog(this);
			yield return cGameManager.StartCoroutine(m_UpdateDialog.Create());

			//　アセットバンドル破棄
			Binder.Release();

			// ジェネリックメニューのロード
			yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());

			GenericUI.ShowLoading(false);

			// ロード完了
			LoadEnd();
		}

		/// <summary>
		/// Picks the greeting by server hour: 7–11 gives 0001, 12–18 gives 0004, and 19–23 gives
		/// 0007. Hours 0–6 fall through to 0010; for example, hour 6 takes the last one.
		/// </summary>
		private string GetTimeSignalVoice()
		{
			cGameManager gm = cGameManager.GetInstance();
			cTime now = gm.ParamManager.GameServer.Time;
			if (now.Hour >= 7 && now.Hour < 12)
			{
				return "npc_medal_time_0001_R";
			}
			else if (now.Hour >= 12 && now.Hour < 19)
			{
				return "npc_medal_time_0004_R";
			}
			else if (now.Hour >= 19 && now.Hour < 24)
			{
				return "npc_medal_time_0007_R";
			}
			return "npc_medal_time_0010_R";
		}

		private void PlayTimeSignalVoice()
		{
			if (!m_IsPlaySignalVoice)
			{
				return;
			}
			m_IsPlaySignalVoice = false;
			string voiceString = GetTimeSignalVoice();
			SoundManager.PlayVoice(voiceString, false, string.Empty, string.Empty);
		}

		/// <summary>
		/// Starts the BGM, waits for the controllers and the goods items, then runs the phase loop.
		/// When Back ends the loop, it plays the leaving voice, fades out, hides and releases the
		/// UI, stops the BGM and loads m_NextScene.
		/// </summary>
		public override IEnumerator Exec()
		{
			yield return cGameManager.StartCoroutine(PlayBGM());

			while (!ExecWait)
				yield return null;

			// 初回フェードインまで待ち
			while (!m_UIMedalStore.IsInitialize)
				yield return null;
			while (!m_UIMedalStoreCommon.IsInitialize)
				yield return null;
			while (!m_UIDialog.IsInitialize)
				yield return null;
			while (!m_UIItemPackDialog.IsInitialize)
				yield return null;

			// The goods items are created once, before the first phase runs.
			yield return cGameManager.StartCoroutine(m_UIMedalStore.CreateItem());
			yield return null;
			while (m_UIMedalStore.IsPlaying || m_UIMedalStoreCommon.IsPlaying)
				yield return null;

			while (IsFirstShowWait())
				yield return null;

			bool isEndLoop = false;
			// The greeting is armed once per scene, so only the first ExecTop pass plays it.
			m_IsPlaySignalVoice = true;
			while (!IsDestroy)
			{
				switch (m_Phase)
				{
					case eHomeMedalStorePhase.Top:
						yield return cGameManager.StartCoroutine(ExecTop());
						break;

					case eHomeMedalStorePhase.Content:
						yield return cGameManager.StartCoroutine(ExecContent());
						break;

					case eHomeMedalStorePhase.Back:
						isEndLoop = true;
						break;
				}

				if (isEndLoop)
					break;

				yield return null;
			}

			// PlayVoice may return null, so acrossScene is called only on a voice that was
			// returned.
			var voice = SoundManager.PlayVoice("npc_medal_taiten_0001_R", false, string.Empty, string.Empty);
			if (voice != null)
			{
				voice.acrossScene(650);
			}

			// フェードアウト
			GenericUI.FadeOut();
			while (GenericUI.IsFadePlaying)
				yield return null;

			// モジュール破棄
			m_UIMedalStore.Hide();
			m_UIMedalStore.ReleaseFinalize();
			m_UIDialog.Hide();
			m_UIItemPackDialog.Hide();
			m_UIMedalStoreCommon.Hide();

			yield return cGameManager.StartCoroutine(StopBGM());

			while (IsLastHideWait())
				yield return null;

			SceneManager.NextScene(m_NextScene);
		}

		protected override bool IsFirstShowWait()
		{
			return false;
		}

		protected override bool IsLastHideWait()
		{
			return false;
		}
		#endregion

		#region BGM
		/// <summary>
		/// Loads the BGM_0071 cue sheet, starts the home BGM first if it is not playing, then plays
		/// BGM_0071.
		/// </summary>
		private IEnumerator PlayBGM()
		{
			//音源ロード
			yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0071", false));
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				yield return cSceneControllerHomeMain.PlayHomeBgm();
			}
			SoundManager.PlayBGM("BGM_0071", true, string.Empty, string.Empty);
		}

		/// <summary>
		/// Stops the reserved BGM and releases the cue sheet that PlayBGM loaded. It finishes
		/// without waiting.
		/// </summary>
		private IEnumerator StopBGM()
		{
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet("BGM_0071");
			yield break;
		}
		#endregion

		#region 状態管理
		/// <summary>
		/// uiに次回入荷時間を伝え、時計stop
		/// </summary>
		public void NextArrival()
		{
			// The value is kept for ArrivalCheck and passed to the UI for display.
			this.m_NextArrivalTime = new cTime(m_Store.ItemUpdateTime);
			this.m_UIMedalStore.SetItemUpdateTime(m_NextArrivalTime);
		}

		/// <summary>
		///　新入荷確認
		/// </summary>
		public bool ArrivalCheck
		{
			get
			{
				// m_Now is advanced before both comparisons, so the result depends on when the
				// property is read.
				this.m_Now.update();
				// True when now is after the last visit and not before the next arrival time, by
				// compare's sign convention.
				return
				  this.m_Now.compare(this.m_VisitTime) < 0
				  && !(this.m_Now.compare(this.m_NextArrivalTime) > 0);
			}
		}

		/// <summary>
		/// 　新入荷ダイアログ
		/// </summary>
		/// <param name="bodyLocalizeText"></param>
		/// <returns></returns>
		private IEnumerator ExecArrivalDialog(string bodyLocalizeText)
		{
			// Shows the info dialog and waits for it to close. It then sets HomeMarket and Back,
			// which ExecContent checks after ExecItemUpdate.
			GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),
									   Text.Get(bodyLocalizeText),
									   3, false);
			while (GenericUI.IsShowDialog)
				yield return null;
			m_NextScene = "HomeMarket";
			m_Phase = eHomeMedalStorePhase.Back;
		}
		#endregion
	}
}
