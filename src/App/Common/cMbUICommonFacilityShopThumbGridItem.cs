/*
 * Drives one cell of a virtual grid that lists medal-store goods. The grid calls the callbacks
 * wired up in Initialize. OnChangeParam and OnRefresh pass the indexed entry to SetUp, and an
 * index with no entry goes to OnClear. SetUp fills the labels, price and badges and then calls
 * SetPossible to set the button and price text. SetUp and OnClear only raise request flags for the
 * thumbnail, and Update carries them out on a later frame, once the thumbnail is not loading. So
 * thumbnail work runs only after SetThumb has given the cell a controller.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Samurai.UI;

namespace Samurai.App.Common
{
	/// <summary>
	/// GridのItemクラス
	/// </summary>
	public class cMbUICommonFacilityShopThumbGridItem : aMb
	{
		/************************************
		 * メンバ宣言
		 ***********************************/
		//サムネイルの状態フラグ
		private const int ThumbStateLoading = 8;
		private const int ThumbStateSpriteLoaded = 16;
		private const int ThumbStateSpriteError = 96;

		//保持データ
		private Home.cFacilityMedalStore.cItemAndStoreParam m_ItemData;
		/// <summary>
		/// Thumbnail controller set by SetThumb. While it is null, Update and OnClear leave the
		/// thumbnail alone.
		/// </summary>
		private cPrefabControllerCommonItemThumb m_Thumb;

		[SerializeField]
		private cMbUIVirtualGridItem m_GridItem;
		[SerializeField]
		private cMbUIControlButton m_PressGoods;
		[SerializeField]
		private GameObject m_SoldOutObj;
		[SerializeField]
		private UISprite m_PriceSprite;
		[SerializeField]
		private UILabel m_NameLabel;
		[SerializeField]
		private UILabel m_TimeLabel;
		[SerializeField]
		private UILabel m_QuantityLabel;
		[SerializeField]
		private UILabel m_HasQuantityLabel;
		[SerializeField]
		private UILabel m_NumLabel;
		[SerializeField]
		private GameObject m_Badge;
		[SerializeField]
		private GameObject m_ThumbParent;
		[SerializeField]
		private GameObject m_PaidGem;

		/// <summary>
		/// Price of the current item. SetUp resets it to 0, and it stays 0 when the entry has no
		/// item. SetPossible compares it with m_HaveCurrency.
		/// </summary>
		private int m_Price;
		private int m_HaveCurrency;		///< 所持金
		/// <summary>
		/// Pending work for Update. m_RqThumbUpdate asks for the thumbnail to be set and loaded,
		/// and m_RqThumbClear asks for the previous sprite to be dropped first.
		/// </summary>
		private bool m_RqThumbUpdate = false;
		private bool m_RqThumbClear = false;

		/// <summary>
		/// Wires the grid callbacks as soon as the object wakes, so m_GridItem has to be assigned
		/// in the inspector.
		/// </summary>
		public override void Awake()
		{
			Initialize();
		}

		/// <summary>
		/// ボタン長押しを検知して無ければTapと判定
		/// </summary>
		/// <returns></returns>
		public bool TapCheck()
		{
			// A tap is reported only when the goods button is in the Release state; any other
			// state returns false.
			return (m_PressGoods.State == eBtnState.Release);
		}

		public Home.cFacilityMedalStore.cItemAndStoreParam ItemData
		{
			get { return m_ItemData; }
		}

		/// <summary>
		/// サムネイルをセット
		/// </summary>
		/// <param name="prefab"></param>
		public void SetThumb(cPrefabControllerCommonItemThumb prefab)
		{
			// The thumbnail itself takes no input, since presses are read from m_PressGoods. It is
			// reparented under m_ThumbParent with zero offset and unit scale.
			prefab.setButtonMode(eBtnInputMode.NoInput);
			prefab.Object.transform.parent = m_ThumbParent.transform;
			prefab.Object.transform.localPosition = Vector3.zero;
			prefab.Object.transform.localScale = Vector3.one;
			m_Thumb = prefab;
		}

		/// <summary>
		/// 表示オブジェクトのセット
		/// </summary>
		/// <param name="itemData"></param>
		public void SetUp(Home.cFacilityMedalStore.cItemAndStoreParam itemData)
		{
			//前のデータ退避
			Home.cFacilityMedalStore.cItemAndStoreParam oldData = m_ItemData;
			m_ItemData = itemData;
			// A reload is always requested. A clear is added only when other non-null data was
			// shown before, so the first SetUp, or a repeat with the same object, skips the
			// release step in Update.
			m_RqThumbUpdate = true;
			if( oldData != null && oldData != itemData )
			{
 				m_RqThumbClear = true;
			}
			//
			cItem item = itemData.item;
			m_Price = 0;
			m_HaveCurrency = GetHaveCurrency((eCurrency)itemData.currency);
			//
			string itemName = Text.Get("HomeFacilityNoArrival");
			string itemCount = Text.Get("HomeFacilityNoArrival");
			string priceValue = Text.Get("HomeFacilityNoArrival");
			string productCount = string.Empty;
			bool isBreak = false;

			if (item != null)
			{              
				//アイテム名
				Home.cFacilityMedalStore.cInfo storeInfo = cGameManager.GetInstance().ParamManager.MedalStore.getInfo(itemData.id);
				// The store's own name wins over the item's name when store info exists for this
				// id.
				itemName = storeInfo == null ? item.Name : storeInfo.Name;

				// A non-negative buyableCount fills the limit format, so 3 gives the format with
				// "3". A negative count falls back to the placeholder text.
				productCount = m_ItemData.buyableCount >= 0 ? string.Format(Text.Get("HomeFacilityMedalStoreLimitCount"), itemData.buyableCount.ToString()) : itemCount;

				m_Price = m_ItemData.price;
				priceValue = m_Price.ToString();
				// For example, holding 40 against a price of 50 sets isBreak.
				isBreak = (m_HaveCurrency < m_Price);

				// UpdateShow reads m_ItemData.item, which is known to be non-null here.
				UpdateShow();

				//Sprite Change
				m_PriceSprite.spriteName = GetCurrencyImageName((eCurrency)m_ItemData.currency);

				//この装備を必要としている侍がいればバッジを表示
				bool needEquip = item.Category == eItemCategory.Equip
					&& cGameManager.GetInstance().ParamManager.Player.SamuraiList.Any(x => x.isNeedEquipItem((eEquipItem)item.ID));
				// The badge shows only for Equip items that at least one samurai in the player's
				// list needs.
				CSTransform.SetSafeActive(m_Badge, needEquip);
			}

			//入手期限
			cTime serverTime = cGameManager.GetInstance().ParamManager.GameServer.Time;
			SetDisplayEndAt(m_ItemData.endAt, serverTime);
		
			m_NameLabel.text = itemName;
			m_QuantityLabel.text = productCount;
			// SetPossible runs at the end and rewrites m_NumLabel from m_Price, so its text is
			// what finally shows.
			if( isBreak )
			{
				m_NumLabel.text = string.Format(Text.Get("HomePharmacyNumPink"),priceValue);
			}
			else
			{
				m_NumLabel.text = priceValue;
			}

			// Paid gems show their own object and hide the price sprite; every other currency
			// shows the sprite instead.
			CSTransform.SetSafeActive(m_PaidGem, m_ItemData.currency == (int)eCurrency.PaidGem);
			CSTransform.SetSafeActive(m_PriceSprite.gameObject, m_ItemData.currency != (int)eCurrency.PaidGem);
			SetPossible();
		}

		public void UpdateShow()
		{
			// Item packs show a fixed text instead of a held count. This method expects
			// m_ItemData.item to be non-null.
			if (m_ItemData.item.Category == eItemCategory.ItemPack)
			{
				m_HasQuantityLabel.text = Text.Get("HomeFacilityMedalStoreUnCountPack");
			}
			else
			{
				int haveCount = cGameManager.GetInstance().ParamManager.Player.GetHaveCount(m_ItemData.item);
				m_HasQuantityLabel.text = haveCount.ToString();
			}
			// Re-reads the player's currency so that SetPossible compares the price against the
			// current amount.
			m_HaveCurrency = GetHaveCurrency((eCurrency)m_ItemData.currency);
			SetPossible();
		}

		public void SetPossible()
		{
			//在庫なし
			bool enablePurchase = true;
			
			// A null item only disables the button and leaves the sold-out marker as it was.
			if (m_ItemData.item == null)
			{
				m_PressGoods.Mode = eBtnInputMode.Disable;
			}
			else
			{
				// Only an exact 0 counts as sold out; negative or positive counts keep the button
				// enabled.
				if (m_ItemData.buyableCount == 0)
				{
					enablePurchase = false;
				}

				CSTransform.SetSafeActive(m_SoldOutObj, !enablePurchase);

				m_PressGoods.Mode = enablePurchase ? eBtnInputMode.Enable : eBtnInputMode.Disable;
			}

			// Unaffordable prices use the pink format; SetUp's earlier price text is replaced
			// here.
			if( m_HaveCurrency < m_Price )
			{
				m_NumLabel.text = string.Format(Text.Get("HomeFacilityMarketNumPink"),m_Price);
			}
			else
			{
				m_NumLabel.text = m_Price.ToString();
			}
		}

		/// <summary>
		/// 販売期限のセット
		/// </summary>
		public void SetDisplayEndAt(string endat, cTime nowtime)
		{
			//無制限
			if (string.IsNullOrEmpty(endat))
			{
				// An empty or null end time means no limit, so the label is hidden.
				CSTransform.SetSafeActive(m_TimeLabel.gameObject, false);
				return;
			}

			//終了日時をセットして残り日数・時間・分を計算して表示
			cTime ed = new cTime(endat);
			// The days, hours and minutes come from the TimeSpan returned by diff.
			TimeSpan dt = nowtime.diff(ed);
			int day = dt.Days;
			int hour = dt.Hours;
			int min = dt.Minutes;

			string timeText;
			// A compare result of 0 or less is treated as expired and shows the minutes text with
			// 0.
			if (nowtime.compare(ed) <= 0)
			{
				//期限切れ
				timeText = string.Format(Text.Get("HomeFacilityMedalStoreLimitTimeMinutes"), 0);

			}
			else if (day > 99)
			{
				// More than 99 days gives an empty text, which hides the label below.
				timeText = string.Empty;
			}
			else if (day > 0)
			{
				// The largest non-zero unit is shown. Two days five hours shows 2 days; zero days
				// three hours shows 3 hours; forty-five minutes shows 45.
				timeText = string.Format(Text.Get("HomeFacilityMedalStoreLimitTimeDay"), day);
			}
			else if (hour > 0)
			{
				timeText = string.Format(Text.Get("HomeFacilityMedalStoreLimitTimeHour"), hour);
			}
			else
			{
				timeText = string.Format(Text.Get("HomeFacilityMedalStoreLimitTimeMinutes"), min);
			}

			if (timeText == string.Empty)
			{
				CSTransform.SetSafeActive(m_TimeLabel.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_TimeLabel.gameObject, true);
				m_TimeLabel.text = timeText;
			}
		}

		/// <summary>
		/// 通貨に応じた画像名を返す
		/// </summary>
		/// <param name="currency"></param>
		/// <returns></returns>        
		private string GetCurrencyImageName(eCurrency currency)
		{
			// Gem and PaidGem share one sprite name, and a currency not listed yields an empty
			// name.
			string imageName = string.Empty;
			switch (currency)
			{
			case eCurrency.Medal: imageName = "co_i_medal"; break;
			case eCurrency.Money: imageName = "co_i_money"; break;
			case eCurrency.Gem: imageName = "co_i_moneystone"; break;
			case eCurrency.PaidGem: imageName = "co_i_moneystone"; break;	
			case eCurrency.SoulCoin: imageName = "co_i_soulcoin"; break;	
			case eCurrency.SkillCoin: imageName = "co_i_skillmedal"; break;
			}
			return imageName;
		}

		/// <summary>
		/// 通貨の所持数を返します。
		/// </summary>
		/// <param name="currency"></param>
		/// <returns></returns>
		private int GetHaveCurrency(eCurrency currency)
		{
			switch (currency)
			{
			case eCurrency.Medal: return cGameManager.GetInstance().ParamManager.Player.Medal;
			case eCurrency.Money: return cGameManager.GetInstance().ParamManager.Player.Money;
			case eCurrency.Gem: return cGameManager.GetInstance().ParamManager.Player.Gem;
			case eCurrency.PaidGem: return cGameManager.GetInstance().ParamManager.Player.PaidGem;
			case eCurrency.SoulCoin: return cGameManager.GetInstance().ParamManager.Player.SoulCoin;
			case eCurrency.SkillCoin: return cGameManager.GetInstance().ParamManager.Player.SkillCoin;				
			}
			// Currencies not listed count as holding 0.
			return 0;
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="index"></param>
		public void OnChangeParam(ArrayList array, int index)
		{
			// An index outside the list hides the cell through OnClear. Entries must be
			// cFacilityShopThumbGridItemParam, or the cast throws.
			if (0 <= index && index < array.Count)
			{
				cFacilityShopThumbGridItemParam param = (cFacilityShopThumbGridItemParam)array[index];
				CSTransform.SetSafeActive(this.gameObject, true);
				SetUp(param.item);
			}
			else
			{
				OnClear();
			}
		}

		/// <summary>
		/// 全消し
		/// </summary>
		public void OnClear()
		{
			if(m_Thumb != null)
			{
				// Requests a release and cancels any load, so Update drops the sprite without
				// loading another. Unity does not call Update on the object deactivated below
				// until it is active again.
				m_RqThumbClear = true;
				m_RqThumbUpdate = false;
				m_Thumb.hideFigure();
			}
			CSTransform.SetSafeActive(this.gameObject, false);
		}

		/// <summary>
		/// 更新
		/// </summary>
		/// <param name="index"></param>
		public void OnRefresh(ArrayList array, int index)
		{
			if (0 <= index && index < array.Count)
			{
				cFacilityShopThumbGridItemParam param = (cFacilityShopThumbGridItemParam)array[index];
				CSTransform.SetSafeActive(this.gameObject, true);
				SetUp(param.item);
			}
			else
			{
				OnClear();
			}
		}

		public void Update()
		{
			if(m_Thumb != null)
			{
				bool atlasFlag = m_Thumb.Atlas != null;
				bool isLoading = m_Thumb.checkState(ThumbStateLoading);	//ロード中確認
				bool isLoaded = m_Thumb.checkState(ThumbStateSpriteLoaded);	//ロード完了確認
				bool notResource = m_Thumb.checkState(ThumbStateSpriteError);		//ロード失敗確認

				// Nothing happens while the thumbnail is loading; the flags wait for a later
				// frame.
				if(isLoading == false)
				{
					if(m_RqThumbClear)
					{
						if(isLoaded)
						{
							// Clear path: the loaded state is turned off first.
							m_Thumb.offState(ThumbStateSpriteLoaded);
						}
						if(atlasFlag)
						{
							// If an atlas is still held, it is released this frame with
							// m_RqThumbUpdate left set. A later frame, with the clear flag now
							// reset, takes the update branch below.
							m_Thumb.requestForceRelease();
						}
						else if(m_RqThumbUpdate)
						{
							if(m_Thumb != null)
							{
								SetItem();
							}
							// When requestLoad returns false, m_RqThumbUpdate stays set and the
							// load is retried on the next frame that is not loading.
							if(m_Thumb.requestLoad(true))
							{
								m_RqThumbUpdate = false;
							}
						}
						m_RqThumbClear = false;
					}
					else if(m_RqThumbUpdate && !notResource)
					{
						if(atlasFlag)
						{
							Debug.Log("err.");
						}
						if(m_Thumb != null)
						{
							SetItem();
						}
						if(m_Thumb.requestLoad(true))
						{
							m_RqThumbUpdate = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// サムネイルに表示アイテムをセット
		/// </summary>
		private void SetItem()
		{
			// A pack without its own sprite shows its first detail item with the pack's count, so
			// detailItems needs at least one entry; rarity and the category icon are hidden.
			if( m_ItemData.item != null && m_ItemData.item.Category == eItemCategory.ItemPack && !m_ItemData.hasSprite )
			{
				m_Thumb.setItem(new cItem((eItemCategory)m_ItemData.detailItems[0].Category, m_ItemData.detailItems[0].ID, m_ItemData.item.Count), eItemThumbType.None);
				m_Thumb.setDisableRarity();
				m_Thumb.setDisableCategoryIcon();
			}
			else
			{
				m_Thumb.setItem(m_ItemData.item, eItemThumbType.None);
			}

		}

		public void Initialize()
		{
			// The grid invokes these three callbacks for each cell it shows, refreshes or empties.
			m_GridItem.OnChangeParam = OnChangeParam; // コールバックに登録
			m_GridItem.OnClear = OnClear; // コールバックに登録
			m_GridItem.OnRefresh = OnRefresh; // コールバックに登録
		}
	}

	/// <summary>
	/// カタログのリストパネルに渡すパラメータ
	/// </summary>
	public class cFacilityShopThumbGridItemParam
	{
		/// <summary>
		/// The store entry passed to SetUp when the grid shows or refreshes this index.
		/// </summary>
		public Home.cFacilityMedalStore.cItemAndStoreParam item;
		public int Check; // ライセンスカードの場合は装備数
		public eBtnInputMode ButtonMode = eBtnInputMode.Enable;
		public cFacilityShopThumbGridItemParam(Home.cFacilityMedalStore.cItemAndStoreParam item = null)
		{
			this.item = item;
		}
	}

	/// <summary>
	/// アイテムサムネイルのリストパネルに渡すパラメータ
	/// </summary>
	public class cItemThumbGridItemParam
	{
		public cItem Item;
		public int Check; // ライセンスカードの場合は装備数
		public int SortKey; // 交換所などでソートキーに使います。
		public int MaterialValue;
		public eBtnInputMode ButtonMode = eBtnInputMode.Enable;
		public cItemThumbGridItemParam(cItem item = null)
		{
			this.Item = item;
		}

		public class cComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				cItemThumbGridItemParam x_ = (cItemThumbGridItemParam)x;
				cItemThumbGridItemParam y_ = (cItemThumbGridItemParam)y;
				// Sorts by SortKey in descending order: keys 5 and 2 give 2 - 5 = -3, so the key
				// of 5 comes first.
				return y_.SortKey - x_.SortKey;
			}
		}
	}

}
