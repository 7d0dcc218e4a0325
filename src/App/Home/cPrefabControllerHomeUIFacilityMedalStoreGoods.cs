/*
 * One goods cell of the medal store. createArray loads the cell prefab once and instantiates it
 * into every array slot. SetUp fills the name, purchase limit, price, owned count, equip badge and
 * remaining time for one item, then SetPossible enables or disables the buy button and colors the
 * price by whether the player can afford it. Update latches a press flag that PressGoods returns,
 * and SoldOut refreshes the cell and marks it sold out.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Home;

namespace Samurai.App.Home
{

	/// <summary>
	/// 勲章交換所商品UI
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMedalStoreGoods : aPrefabController
	{

		
		private cMbUIControlIndexer m_Indexer;

		/// <summary>
		/// The button and its latched press flag differ only in letter case; Update writes the flag
		/// and PressGoods reads it.
		/// </summary>
		private cMbUIControlButton	m_PressGoods;
		private bool 				m_pressGoods;

		//露店で販売している商品情報
		private cFacilityMedalStore.cItemAndStoreParam 	m_ItemData;
		/// <summary>
		/// Stays 0 when SetUp gets data without an item.
		/// </summary>
		private int										m_Price;
		private UISprite 								m_PriceSprite;          //  通貨のスプライト
		/// <summary>
		/// Captured once in SetUp and not re-read later, so SetPossible compares the price with
		/// that stored amount.
		/// </summary>
		private int 									m_HaveCurrency;         //  設定されているアイコンで応じた所持通貨

		public cPrefabControllerHomeUIFacilityMedalStoreGoods(aSceneController parentScene)
			: base(parentScene)
		{
		}
		
		// Use this for initialization
		public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerHomeUIFacilityMedalStoreGoods[] array)
		{
			// A null or empty array returns without loading anything.
			if (array == null)
				yield break;
			
			if (array.Length == 0)
				yield break;
			
			cResourceManager rm = parentScene.ResourceManager;
			
			// 勲章交換所商品ページ
			cAssetBundle ab = rm.Load("UI/Home/UIFacilityMedalStoreGoods");
			
			while (ab.IsLoading) {
				yield return null;
			}
			
			// Every slot gets a new controller instantiated from the same loaded object.
			for (int i = 0; i < array.Length; i++) {
				array[i] = new cPrefabControllerHomeUIFacilityMedalStoreGoods (parentScene);
				rm.InstantiatePrefabUI (ab.Object, array [i], eLayer.UI);
			}
			
			ab.Unload ();
		}

		/// <summary>
		/// 子供を追加
		/// </summary>
		/// <param name="prefab"></param>
		public void SetChild(aPrefabController prefab)
		{
			// The child is placed under the "Thumbnail" node at local origin with unit scale.
			GameObject node 		= m_Indexer.getGameObject("Thumbnail");
			
			AddChildPrefabController(prefab);
			
			prefab.Object.transform.parent 			= node.transform;
			prefab.Object.transform.localPosition 	= Vector3.zero;
			prefab.Object.transform.localScale 		= Vector3.one;
		}

		/// <summary>
		/// 商品を押したかどうかのチェック
		/// </summary>
		/// <returns><c>true</c>, if goods was pressed, <c>false</c> otherwise.</returns>
		public bool PressGoods()
		{
			return m_pressGoods;
		}

		/// <summary>
		/// 商品の設定
		/// </summary>
		/// <param name="itemData">Item data.</param>
		/// <param name="nowtime">Nowtime.</param>
		public void SetUp(cFacilityMedalStore.cItemAndStoreParam itemData,cTime nowtime)
		{
			m_ItemData = itemData;
			var item = itemData.item;
			// Without an item, name and price both show the "HomeFacilityNoArrival" text and the
			// limit label stays empty.
			m_Price = 0;
			m_HaveCurrency = GetHaveCurrency ((eCurrency)itemData.currency);
			string name 			= Text.Get ("HomeFacilityNoArrival");
			string none 			= Text.Get ("HomeFacilityNoArrival");
			string price 			= Text.Get ("HomeFacilityNoArrival");
			string limitQuantity 	= string.Empty;
			bool isShortage = false;

			//アイテムが設定されているとき
			if(item != null)
			{
				// The medal-store info name is used when one exists for this id; otherwise the
				// item's own name is used.
				var info = cGameManager.GetInstance().ParamManager.MedalStore.getInfo(itemData.id);
				name = (info == null)? item.Name:info.Name;
				// A buyableCount of 3 gives the limit text formatted with "3"; a negative count
				// shows the no-arrival text.
				limitQuantity 	= ((m_ItemData.buyableCount >= 0)) ?
								string.Format(Text.Get("HomeFacilityMedalStoreLimitCount"),m_ItemData.buyableCount.ToString()) : none;
				m_Price		  	= m_ItemData.price;
				price 		  	= m_Price.ToString();
				// For example, holding 50 with a price of 80 sets isShortage, and the price is
				// shown with the pink format.
				isShortage 	  	= m_HaveCurrency < m_Price;

				// UpdateShow reads m_ItemData.item, so it is only called here once the item is
				// known to exist.
				UpdateShow();

				m_PriceSprite.spriteName = GetCurrencyImageName((eCurrency)m_ItemData.currency);

				bool isEquip = item.Category == eItemCategory.Equip;

				// The badge shows only for equip items that at least one samurai in the player's
				// list needs.
				bool isVisibleBadge = (isEquip &&
				                       ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)item.ID)));
				CSTransform.SetSafeActive(m_Indexer.getGameObject ("Badge"),isVisibleBadge);
			} 

			// Runs whether or not an item is set, using the data's endAt.
			SetDisplayEndAt (m_ItemData.endAt,nowtime);

			//商品名
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Name",
			                                                (text) => {
				text.text = name;
			});

			//商品個数
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Quantity",
			                                                (text) =>
			                                                {
				text.text = limitQuantity;
			});

			//商品値段
			m_Indexer.searchIndexAndSetupComponent<UILabel>("Num",
															(text) =>
															{
				// SetPossible, called at the end, rewrites this same label using a different text
				// key.
				if(isShortage)
				{
					text.text = string.Format (Text.Get("HomePharmacyNumPink"), price);
				}else{
					text.text = price;
				}
			});

			//判定
			SetPossible ();
		}

		/// <summary>
		/// 表示アップデートandボタン制御
		/// </summary>
		public void UpdateShow()
		{
			//所持個数 アイテムパック系であれば個数は調べず、表示もしない
			if(m_ItemData.item.Category == eItemCategory.ItemPack)
			{
				//所持個数
				m_Indexer.searchIndexAndSetupComponent<UILabel>("HasQuantity",
				                                                (text) =>
				                                                {
					text.text = Text.Get("HomeFacilityMedalStoreUnCountPack");
				});
				return;
			}

			//所持個数
			int count = GameManager.ParamManager.Player.GetHaveCount(m_ItemData.item);
			m_Indexer.searchIndexAndSetupComponent<UILabel>("HasQuantity",
			                                                (text) =>
			                                                {
				text.text = count.ToString();
			});
		}

		public void SetDisplayEndAt(string endat,cTime nowtime)
		{
			UILabel labelTime = m_Indexer.getComponent<UILabel> ("Time");
			// A null or empty end time hides the time label.
			if (string.IsNullOrEmpty (endat)) {
				CSTransform.SetSafeActive(labelTime.gameObject,false);
				return;
			}
			cTime goodsTime = new cTime (endat);
			var timespan = nowtime.diff (goodsTime);
			int day = timespan.Days;
			int hour = timespan.Hours;
			int min = timespan.Minutes;

			string mes;
			// When compare returns zero or less, the label shows 0 minutes; otherwise the largest
			// unit is used: 120 days hides the label, 2 days 5 hours shows 2 days, 3 hours 10
			// minutes shows 3 hours, and 45 minutes shows 45 minutes.
			if (nowtime.compare (goodsTime) <= 0) {
				mes = string.Format( Text.Get("HomeFacilityMedalStoreLimitTimeMinutes"),0);

			} else if (day > 99) {
				mes = string.Empty;
			} else if (day > 0) {
				mes =  string.Format( Text.Get("HomeFacilityMedalStoreLimitTimeDay"),day);
			} else {
				if (hour > 0) {
					mes = string.Format( Text.Get("HomeFacilityMedalStoreLimitTimeHour"), hour);
				} else {
					mes = string.Format( Text.Get("HomeFacilityMedalStoreLimitTimeMinutes"), min);
				}
			}

			if (mes == string.Empty) {
				CSTransform.SetSafeActive(labelTime.gameObject,false);
			} else {
				CSTransform.SetSafeActive(labelTime.gameObject,true);
				labelTime.text = mes;
			}
		}

		/// <summary>
		/// 売り切れ
		/// </summary>
		public void SoldOut()
		{
			// Refreshes the owned count and button state from the current data, then shows the
			// sold-out object; it does not change buyableCount itself.
			UpdateShow ();
			// ボタン等の制御
			SetPossible();

			// 売り切れ
			GameObject soldOut = m_Indexer.getGameObject("SoldOut");
			CSTransform.SetSafeActive(soldOut, true);

		}

		/// <summary>
		/// 商品の購入が可能かを設定します
		/// </summary>
		public void SetPossible()
		{
			// 可能かのフラグ
			System.Boolean isPossible = true;

			// The button is disabled when there is no item or when buyableCount is exactly 0; a
			// negative or positive count leaves it enabled.
			if (m_ItemData.item == null)
			{
				m_PressGoods.Mode = eBtnInputMode.Disable;
			}
			else
			{
				// ０になったら
				if (m_ItemData.buyableCount == 0)
					isPossible = false;

				m_PressGoods.Mode  = (isPossible == false) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
			}


			m_Indexer.searchIndexAndSetupComponent<UILabel>("Num",
			                                                (text) => {

				//所持通貨が足りているかのチェック(true:不足している）
				if(m_HaveCurrency < m_Price)
				{
					//色を変えて表示
					text.text = string.Format(Text.Get("HomeFacilityMarketNumPink"), m_Price);
				}
				else
				{
					text.text = m_Price.ToString();
				}

			});
		}

		/// <summary>
		/// ウェイク
		/// </summary>
		public override void Awake()
		{
			m_Indexer				= Object.GetComponent<cMbUIControlIndexer>();

			m_PressGoods			= m_Indexer.getUIController<cMbUIControlButton>("Button");
			m_PriceSprite			= m_Indexer.getComponent<UISprite>		("PriceSprite");

			ShowInit();
		}

		/// <summary>
		/// スタート
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
			
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			if(IsInitialize == false)
			{
				return;
			}
			
			if(IsPlaying == true)
			{
				return;
			}

			// Once the button reports Release, the flag stays true until the button reports Idle;
			// other states leave it unchanged.
			if( m_PressGoods.State == eBtnState.Release)
			{
				m_pressGoods = true;
			}

			if( m_PressGoods.State == eBtnState.Idle)
			{
				m_pressGoods = false;
			}
		}

		/// <summary>
		/// 通貨のスプライト名を取得できます
		/// </summary>
		/// <returns>The currency image name.</returns>
		/// <param name="currency">Currency.</param>
		string GetCurrencyImageName(eCurrency currency)
		{
			// Gem and PaidGem share one sprite, and an unknown currency gives an empty sprite
			// name.
			switch(currency)
			{
			case eCurrency.Medal:			return "co_i_medal";
			case eCurrency.Money:			return "co_i_money";
			case eCurrency.SoulCoin:		return "co_i_soulcoin";
			case eCurrency.Gem:				return "co_i_moneystone";
			case eCurrency.PaidGem:			return "co_i_moneystone";
            case eCurrency.SkillCoin:       return "co_i_skillmedal";
			default:						return string.Empty;
			}
		}

		/// <summary>
		/// 通貨に応じた保有数を取得
		/// </summary>
		/// <returns></returns>
		/// <param name="currency"></param>
		int GetHaveCurrency(eCurrency currency)
		{
			// An unknown currency gives 0 held, so any positive price counts as a shortage.
			switch(currency)
			{
			case eCurrency.Medal:			return GameManager.ParamManager.Player.Medal;
			case eCurrency.Money:			return GameManager.ParamManager.Player.Money;
			case eCurrency.Gem:				return GameManager.ParamManager.Player.Gem;
			case eCurrency.PaidGem:			return GameManager.ParamManager.Player.PaidGem;
			case eCurrency.SoulCoin:		return GameManager.ParamManager.Player.SoulCoin;
            case eCurrency.SkillCoin:       return GameManager.ParamManager.Player.SkillCoin;
			default:						return 0;
			}
		}
		
	}
	
}
