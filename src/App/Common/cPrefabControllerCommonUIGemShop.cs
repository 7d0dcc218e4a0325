/*
 * Runs the gem shop as a coroutine-driven popup. Run syncs purchase shop data with the game
 * server, loads the shop prefab and one item prefab per opened item, then polls the buttons each
 * frame until close or back is pressed. An item press goes through buy, which checks cMbPayment's
 * charge limit before handing the purchase to the store. The two legal notices can be opened from
 * inside Run or on their own. m_Running tells showLegal which of these cases applies. OnDestroy
 * tears down the child item controllers the shop created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Common
{
	/// <summary>
	/// 勾玉購入ショップ.
	/// Lists the purchase shop items that are open and buys the pressed one through cMbPayment,
	/// whose store answers whether it was paid. RunLegalSCT and RunLegalSOF show the shop's two
	/// legal notices.
	/// </summary>
	public class cPrefabControllerCommonUIGemShop : aPrefabController
	{
		/// <summary>
		/// 限定ショップの情報.
		/// </summary>
		public class PurchaseCampaign
		{
			public string Banner;
			public string OfficialURL;
		}

		private cMbUIControlIndexer		m_Indexer;
		private cMbUIControlButton		m_CloseButton;
		private cMbUIControlButton		m_SCTButton;
		private cMbUIControlButton		m_SOFButton;
		private UIScrollView			m_ScrollView;
		private UIGrid					m_Grid;
		private List<cPrefabControllerCommonUIGemShopItem>	m_Items = new List<cPrefabControllerCommonUIGemShopItem>();
		private PurchaseCampaign		m_Campaign = new PurchaseCampaign();
		/// <summary>
		/// True only while Run is active. showLegal reads it to decide whether closing a notice
		/// should also destroy the shop.
		/// </summary>
		private bool					m_Running;

		public cPrefabControllerCommonUIGemShop(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public IEnumerator create()
		{
			// Once the prefab exists, a further call does nothing, so the UI is never instantiated
			// twice.
			if (Object != null)
			{
				yield break;
			}
			var rm = ParentScene.ResourceManager;
			var ab = rm.Load("UI/Common/UIGemShop");
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload(false);
			// Waits for the controller to report it is initialized, so the buttons and grid that
			// Awake looks up are set before Run reads them.
			while (!IsInitialize) { yield return null; }
		}

		/// <summary>
		/// 実行. Returns when the shop is closed; the shop is destroyed then.
		/// </summary>
		public IEnumerator Run()
		{
			m_Running = true;
			GenericUI.ShowLoading(true);
			// The loading indicator covers the server sync and both prefab loads. It is hidden
			// only after every item exists.
			yield return cGameManager.StartCoroutine(ParamManager.GameServer.syncPurchaseShopItem(m_Campaign));
			yield return cGameManager.StartCoroutine(create());
			yield return cGameManager.StartCoroutine(createItems());
			GenericUI.ShowLoading(false);

			Show();
			while (true)
			{
				yield return null;
				// While any dialog is open, such as a legal notice or the charge-limit message, no
				// shop button is acted on.
				if (GenericUI.IsShowDialog)
				{
					continue;
				}
				// Close and back are checked first, so they win when several buttons release in
				// the same frame.
				if (m_CloseButton.State == eBtnState.Release || BackButton)
				{
					break;
				}
				if (m_SCTButton.State == eBtnState.Release)
				{
					yield return cGameManager.StartCoroutine(RunLegalSCT());
					continue;
				}
				if (m_SOFButton.State == eBtnState.Release)
				{
					yield return cGameManager.StartCoroutine(RunLegalSOF());
					continue;
				}
				// At most one pressed item is bought per frame. Its button is reset before the
				// purchase, so the same press is not seen again when polling resumes.
				foreach (cPrefabControllerCommonUIGemShopItem item in m_Items)
				{
					if (item.Pressed)
					{
						item.Object.GetComponentInChildren<cMbUIControlButton>().Reset();
						yield return cGameManager.StartCoroutine(buy(item.Item));
						break;
					}
				}
			}

			// The shop waits while IsPlaying before it is destroyed, so destruction comes only
			// after the hide has finished.
			Hide();
			while (IsPlaying) { yield return null; }
			m_Running = false;
			Destroy(true);
		}

		/// <summary>
		/// 特定商取引法に基づく表記.
		/// </summary>
		public IEnumerator RunLegalSCT()
		{
			yield return cGameManager.StartCoroutine(showLegal("GemStoreLegalSCTTitle", "GemStoreLegalSCT"));
		}

		/// <summary>
		/// 資金決済法に基づく表記.
		/// </summary>
		public IEnumerator RunLegalSOF()
		{
			yield return cGameManager.StartCoroutine(showLegal("GemStoreLegalSOFTitle", "GemStoreLegalSOF"));
		}

		/// <summary>
		/// Shown on its own (not from Run), the notice destroys the shop when it is closed.
		/// </summary>
		private IEnumerator showLegal(string titleKey, string textKey)
		{
			GenericUI.ShowTextDialog(Text.Get(titleKey), Text.Get(textKey));
			while (GenericUI.IsShowDialog) { yield return null; }
			// Run sets m_Running, so a notice opened from the shop leaves the shop open. A notice
			// shown on its own destroys the shop once it closes.
			if (!m_Running)
			{
				Destroy(true);
			}
		}

		private IEnumerator createItems()
		{
			var rm = ParentScene.ResourceManager;
			// One item prefab is loaded and instantiated per opened id, in the order the list
			// returns them. With no opened ids the grid stays empty.
			foreach (ePurchaseShopItem id in ParamManager.ManagementData.getPurchaseShopItemOpened())
			{
				var item = new cPrefabControllerCommonUIGemShopItem(ParentScene);
				var ab = rm.Load("UI/Common/UIGemShopItem");
				while (ab.IsLoading) { yield return null; }
				rm.InstantiatePrefabUI(ab.Object, item, eLayer.UI_Over);
				ab.Unload(false);
				while (!item.IsInitialize) { yield return null; }
				item.setItem(id);
				// Each item is parented to the grid, registered as a child controller, and kept in
				// m_Items so Run can poll its presses and OnDestroy can destroy it.
				m_Grid.AddChild(item.Object.transform);
				AddChildPrefabController(item);
				m_Items.Add(item);
			}
			// Layout runs once after all items are added, then the scroll view returns to its
			// start.
			m_Grid.Reposition();
			m_ScrollView.ResetPosition();
		}

		/// <summary>
		/// Items over the charge limit are refused with a dialog; the others go to the store.
		/// </summary>
		private IEnumerator buy(ePurchaseShopItem id)
		{
			cMbPayment payment = cMbPayment.getInstance();
			// With no payment instance, the press is ignored without any message.
			if (payment == null)
			{
				yield break;
			}
			if (!payment.isPossiblePurchase(id))
			{
				GenericUI.ShowOkDialog(Text.Get("CommonDlgTitleConfirm"), Text.Get("GemStoreChargeLimit"));
				yield break;
			}
			yield return cGameManager.StartCoroutine(payment.purchase(id));
			// After the purchase coroutine ends, whatever its outcome, every item is set again
			// with its own id so it reflects the state after the purchase.
			foreach (cPrefabControllerCommonUIGemShopItem item in m_Items)
			{
				item.setItem(item.Item);
			}
		}

		public override void Awake()
		{
			// Controls are found by name through the indexer on the prefab root, so these names
			// must match the prefab.
			m_Indexer		= Object.GetComponent<cMbUIControlIndexer>();
			m_CloseButton	= m_Indexer.getUIController<cMbUIControlButton>("CloseButton");
			m_SCTButton		= m_Indexer.getUIController<cMbUIControlButton>("SCTButton");
			m_SOFButton		= m_Indexer.getUIController<cMbUIControlButton>("SOFButton");
			m_ScrollView	= m_Indexer.getComponent<UIScrollView>("ScrollView");
			m_Grid			= m_Indexer.getComponent<UIGrid>("Grid");
			ShowInit();
		}

		public override void Start()
		{
			InitializeEnd();
		}

		public override void Update()
		{
		}

		public override void OnDestroy()
		{
			// Destroys each item still referenced and empties the list, so a later OnDestroy finds
			// nothing left to destroy.
			foreach (cPrefabControllerCommonUIGemShopItem item in m_Items)
			{
				if (item != null) item.Destroy(true);
			}
			m_Items.Clear();
		}
	}
}
