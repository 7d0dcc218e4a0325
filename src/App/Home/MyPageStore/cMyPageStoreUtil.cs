/*
 * Builds the flat list of shop entries shown on the my page store and answers per-entry questions
 * about it for the UI. Sync must run first. It refreshes gem-shop and money-shop data from the
 * server, then fills the list with a title placeholder at index 0, every opened gem item, and then
 * every opened money item, recording how many of each went in. Those counts split the list into
 * index ranges that the price and currency checks read. A per-index buy-count array, reset on each
 * Sync, backs the purchase limit check. Every overload taking an item maps it to its index through
 * getindex, where 0 means not found.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.Network;

namespace Samurai.App.Home.MyPageStore
{
	/// <summary>
	/// マイページのストア表示ユーティリティ
	/// 既存MyPageStore.csでやってた辺りを摘出
	/// </summary>
	public class cMyPageStoreUtil {
		/// <summary>
		/// サーバインスタンス
		/// </summary>
		private cGameServer					m_Server;

		/// <summary>
		/// パラメータマネージャインスタンス
		/// </summary>
		private	cGameParamManager			m_PM;

		private Samurai.App.Common.cPlayer	m_Player;
		private Samurai.App.Common.cManagementData	m_MD;

		/// <summary>
		/// データ同期のために、データを取得できてたらON
		/// </summary>
		private bool						m_SyncOk;

		/// <summary>
		/// １ページ内のデータを列挙
		/// 最初は０番に「ゲーム内通貨」表示用のダミーデータを入れておくので
		/// 実データは１ーの配列になる
		/// </summary>
		private List<Samurai.App.Common.cShopItemData>	m_ItemData=new List<Samurai.App.Common.cShopItemData>();

		/// <summary>
		/// アイテムの購入状況
		/// </summary>
		private int[]						m_ItemBuyCount;

		/// <summary>
		/// データのリアルマネー系開始点
		/// (0==使わない/-1==未計算)
		/// </summary>
		private int							m_Real=-1;

		/// <summary>
		/// データのGem系開始点
		/// (0==リアルマネー系しか無い仕様、現状Gem==Missingpiece)
		/// </summary>
		private int							m_Gem=-1;

		/// <summary>
		/// データのゲーム内通貨系開始点
		/// (0==Gem系しか無い仕様)
		/// </summary>
		private int							m_Zeni=-1;

		/// <summary>
		/// Caches the shared parameter manager and the player, server and management data it
		/// exposes; nothing is fetched from the server until Sync runs.
		/// </summary>
		public cMyPageStoreUtil()
		{
			//  初期化とかしとく
			m_SyncOk=false;
			m_PM=cGameManager.GetInstance().ParamManager;
			m_Player=m_PM.Player;
			m_Server=m_PM.GameServer;
			m_MD=m_PM.ManagementData;
		}

		/// <summary>
		/// データ同期
		/// </summary>
		/// <returns>The sync.</returns>
		public IEnumerator Sync()
		{
			// Cleared first so SyncOk reads false while the server calls below are in flight; it
			// becomes true only once the list and buy counts are rebuilt.
			m_SyncOk=false;
			//  価格のサーバデータ同期
			yield return cGameManager.StartCoroutine(m_Server.syncGemShopItem());
			yield return cGameManager.StartCoroutine(m_Server.syncMoneyShopItem());

			//  新品のためにクリア
			m_ItemData.Clear();
			m_ItemBuyCount=null;

			// 最初はゲーム内通貨表示用ダミー
			Samurai.App.Common.cShopItemData dummy=new Samurai.App.Common.cShopItemData();
			dummy.Name=Text.Get("HomeMyPageGemShopTitle");
			// The placeholder carries only the shop title; every index-based check below treats
			// index 0 as no item, so it never prices, counts or sells out.
			m_ItemData.Add(dummy);  // 配列は0から始めます

			// Start of the gem segment as read by getPrice, isGemItem and isMoneyItem; no real
			// money entries are added, so gem entries begin right after the placeholder.
			m_Real=1; // 1番要素目からリアルマネー表示用　サムライポイントは表示しないのであった

			// Gem表示用　Gem系は連番表記前提
			// 17で一旦区切り
			m_Gem=0;
			// Walks every gem shop ID from Money01 up to MAX, keeping only entries that exist and
			// are opened; m_Gem ends as the number kept, which is the length of the gem segment.
			for(Samurai.App.Common.eGemShopItem id=Samurai.App.Common.eGemShopItem.Money01;
							id<Samurai.App.Common.eGemShopItem.MAX; // ←ここが番兵。少ない要素数なので如何ようにも
							id++)
			{
				Samurai.App.Common.cShopItemData	dat=m_MD.getGemShopItemData(id);
				if(dat!=null){
					// 表示オフなら飛ばしまくる
					if(!dat.isOpened){
						continue;
					}
					m_ItemData.Add(dat);
					m_Gem++;
				}
			}

			// ゲーム内通貨表示用　Gem系は連番表記前提
			// 17で一旦区切り
			m_Zeni=0;

			// Same filtering for the money shop, starting at Weapon02, so IDs below it are not
			// looked at; money entries land right after the gem segment.
			for(Samurai.App.Common.eMoneyShopItem id=Samurai.App.Common.eMoneyShopItem.Weapon02;
							id<Samurai.App.Common.eMoneyShopItem.MAX; // ←ここが番兵。少ない要素数なので如何ようにも
							id++)
			{
				Samurai.App.Common.cShopItemData	dat=m_MD.getMoneyShopItemData(id);
				if(dat!=null){
					// 表示オフなら飛ばしまくる
					if(!dat.isOpened){
						continue;
					}
					m_ItemData.Add(dat);
					m_Zeni++;
				}
			}

			// One counter per list entry, all zero. Example: 3 gem and 2 money entries give a list
			// of 6, with gems at indices 1 to 3, money items at 4 and 5, and a six-slot counter
			// array.
			m_ItemBuyCount=new int[m_ItemData.Count];
			m_SyncOk=true;
		}

		/// <summary>
		/// 全ページ数
		/// </summary>
		public int PageCount{
			get{
				// Ceiling of the entry count over four, placeholder included: 6 entries give
				// (6+3)/4 = 2 pages, 8 give 2, 9 give 3.
				int pageCount = (m_ItemData.Count + 3) / 4;
				return pageCount;
			}
		}


		/// <summary>
		/// １ページ分のデータ
		/// </summary>
		public List<Samurai.App.Common.cShopItemData> DataList{
			// Returns the same list object that Sync clears and refills, so a caller holding it
			// sees each new sync.
			get{return m_ItemData;}
		}


		/// <summary>
		/// データ同期準備が出来たら立ってる
		/// </summary>
		public bool SyncOk{
			get{return m_SyncOk;}
		}

		/// <summary>
		/// サムネイルが必要な要素かどうか
		/// アイテムだったらtrue/スロットの開放だったらfalse
		/// </summary>
		/// <returns><c>true</c>, if thumb was hased, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool hasThumb(int idx)
		{
			// Index 0 and out-of-range indices have no thumbnail, and neither do entries whose
			// category is None.
			if(idx<=0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			if(dat.ItemCategory == Samurai.App.Common.eItemCategory.None){
				return false;
			}
			return true;
		}
		/// <summary>
		/// An item not in the list maps to index 0 and so returns false; the other item overloads
		/// below fall back the same way.
		/// </summary>
		public bool hasThumb(Samurai.App.Common.cShopItemData itm)
		{
			return hasThumb(getindex(itm));
		}


		/// <summary>
		/// 要素Indexのアイテムがゲーム内通貨を増やすアイテムかどうか判定
		/// </summary>
		/// <returns><c>true</c>, if money add item was ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isMoneyAddItem(int idx)
		{
			if(idx<=0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			// Only gem-priced entries qualify, and then the ID must equal Money01 or Money02 of
			// the gem shop enum.
			if(dat.GemCost<=0){
				return false;
			}

			if(dat.ID==(uint)Samurai.App.Common.eGemShopItem.Money01){
				return true;
			}
			if(dat.ID==(uint)Samurai.App.Common.eGemShopItem.Money02){
				return true;
			}
			return false;
		}
		public bool isMoneyAddItem(Samurai.App.Common.cShopItemData itm)
		{
			return isMoneyAddItem(getindex(itm));
		}

		/// <summary>
		/// マネー増やすアイテムのデータを返す
		/// </summary>
		/// <returns>The money add item.</returns>
		public Samurai.App.Common.cShopItemData getMoneyAddItem()
		{
			// Returns the first matching entry in list order, or null when none qualifies, which
			// includes the empty list before Sync.
			for(int i=0;i<m_ItemData.Count;i++){
				if(isMoneyAddItem(i)){
					return m_ItemData[i];
				}
			}
			return null;
		}


		/// <summary>
		/// 要素Indexのアイテムがサムライ所持割合拡張かどうか判定
		/// </summary>
		/// <returns><c>true</c>, if ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isSamuraiSlotItem(int idx)
		{
			if(idx<=0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			if(dat.GemCost<=0){
				return false;
			}
			
			if(dat.ID==(uint)Samurai.App.Common.eGemShopItem.SamuraiSlot){
				return true;
			}
			return false;
		}
		public bool isSamuraiSlotItem(Samurai.App.Common.cShopItemData itm)
		{
			return isSamuraiSlotItem(getindex(itm));
		}


		/// <summary>
		/// サムライ所持割合拡張アイテムのデータを返す
		/// </summary>
		/// <returns>The samurai slot item.</returns>
		public Samurai.App.Common.cShopItemData getSamuraiSlotItem()
		{
			// Same first-match scan as getMoneyAddItem, using the samurai slot check.
			for(int i=0;i<m_ItemData.Count;i++){
				if(isSamuraiSlotItem(i)){
					return m_ItemData[i];
				}
			}
			return null;
		}


		/// <summary>
		/// 要素Indexのアイテムが武器所持割合拡張かどうか判定
		/// </summary>
		/// <returns><c>true</c>, if ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isWeaponSlotItem(int idx)
		{
			if(idx<=0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			if(dat.GemCost<=0){
				return false;
			}
			
			if(dat.ID==(uint)Samurai.App.Common.eGemShopItem.WeaponSlot){
				return true;
			}
			return false;
		}
		public bool isWeaponSlotItem(Samurai.App.Common.cShopItemData itm)
		{
			return isWeaponSlotItem(getindex(itm));
		}

		/// <summary>
		/// 武器拡張アイテムのデータを返す
		/// </summary>
		/// <returns>The weapon slot item.</returns>
		public Samurai.App.Common.cShopItemData getWeaponSlotItem()
		{
			for(int i=0;i<m_ItemData.Count;i++){
				if(isWeaponSlotItem(i)){
					return m_ItemData[i];
				}
			}
			return null;
		}


		/// <summary>
		/// 要素Indexのアイテムが所持品拡張かどうか判定
		/// </summary>
		/// <returns><c>true</c>, if item slot item was ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isItemSlotItem(int idx)
		{
			if(idx<=0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			if(dat.GemCost<=0){
				return false;
			}
			
			if(dat.ID==(uint)Samurai.App.Common.eGemShopItem.BagSlot){
				return true;
			}
			return false;
		}
		public bool isItemSlotItem(Samurai.App.Common.cShopItemData itm)
		{
			return isItemSlotItem(getindex(itm));
		}


		/// <summary>
		/// 要素Indexのアイテムが所持枠がどれだけか返す
		/// -1==カウントなし
		/// </summary>
		/// <returns>The count.</returns>
		/// <param name="idx">Index.</param>
		public int getCount(int idx)
		{
			// Returns -1 where a held count has no meaning: the placeholder, out-of-range indices,
			// money entries, and category None entries that are neither samurai nor weapon slot
			// items.
			if(idx==0){
				return -1;
			}
			if(idx>=m_ItemData.Count){
				return -1;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			if(dat.ItemCategory == Samurai.App.Common.eItemCategory.None){
				if(isSamuraiSlotItem(idx)){
					return m_Player.SamuraiSlotCount;
				}
				if(isWeaponSlotItem(idx)){
					return m_Player.WeaponSlotCount;
				}
				return -1;
			}
			// Weapons are counted one by one in the player's weapon list by matching ItemID, so
			// two copies of the same weapon give 2.
			if(dat.ItemCategory==Samurai.App.Common.eItemCategory.Weapon){
				int				weaponCount=0;
				var weapons=m_Player.WeaponList;
				foreach(var wp in weapons){
					if((uint)wp.ID==dat.ItemID){
						weaponCount++;
					}
				}
				return weaponCount;
			}
			if(dat.ItemCategory==Samurai.App.Common.eItemCategory.MultiContinue){
				return m_Player.MultiPlayContinueItem;
			}
			if(dat.ItemCategory==Samurai.App.Common.eItemCategory.Money){
				return -1;
			}
			// Other categories look the item up in the player's inventory; an item never obtained
			// counts as 0 rather than -1.
			Samurai.App.Common.cItem	itm=m_Player.ItemList.find(dat.ItemCategory,dat.ItemID);
			if(itm==null){
				return 0;
			}
			return itm.Count;
		}
		public int getCount(Samurai.App.Common.cShopItemData itm)
		{
			return getCount(getindex(itm));
		}


		/// <summary>
		/// 取得した後の所持数を返す
		/// 取得後に万が一枠がオーバーしない限りは倍数を返す
		/// ガチャチケットをひくと例外が起こるが今はむいか√
		/// </summary>
		/// <returns>The after count.</returns>
		/// <param name="idx">Index.</param>
		public int getAfterCount(int idx)
		{
			// Adds one purchase unit to the current count: a weapon held twice with Unit 1 gives
			// 3, and a samurai slot count of 10 with Unit 5 gives 15.
			int				afterCount		=getCount(idx);
			// Index 0 and out-of-range indices give 0 here even though getCount returned -1 for
			// them.
			if(idx==0){
				return 0;
			}
			if(idx>=m_ItemData.Count){
				return 0;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			// A category None entry that matches none of the three slot checks keeps the unchanged
			// value from getCount.
			if(dat.ItemCategory == Samurai.App.Common.eItemCategory.None){
				if(isSamuraiSlotItem(idx)){
					afterCount+=dat.Unit;
				}else if(isWeaponSlotItem(idx)){
					afterCount+=dat.Unit;
				}else if(isItemSlotItem(idx)){
					return 123; // スロット拡張の場合
				}
			}else{
				afterCount+=dat.Unit;
			}

			return afterCount;
		}
		public int getAfterCount(Samurai.App.Common.cShopItemData itm)
		{
			return getAfterCount(getindex(itm));
		}

		/// <summary>
		/// 品切れ状態かどうか判定
		/// </summary>
		/// <returns>The sold out.</returns>
		/// <param name="idx">Index.</param>
		public bool isSoldOut(int idx)
		{
			if(idx==0){
				return false;
			}
			if(idx>=m_ItemData.Count){
				return false;
			}
			Samurai.App.Common.cShopItemData	dat=m_ItemData[idx];
			// Slot expansions sell out once the player's slot count reaches the maximum held by
			// the parameter manager; other category None entries fall through to the limit check.
			if(dat.ItemCategory == Samurai.App.Common.eItemCategory.None){
				if(isSamuraiSlotItem(idx)){
					return (m_Player.SamuraiSlotCount >= m_PM.SamuraiSlotMax);
				}
				if(isWeaponSlotItem(idx)){
					return (m_Player.WeaponSlotCount >= m_PM.WeaponSlotMax);
				}
			}

			// 購入個数制限に引っ掛かってるかどうか
			if(dat.Limit>0){
				// A positive Limit is compared with purchases counted since the last Sync: Limit 3
				// with 3 successful buys is sold out, with 2 it is not. Limit 0 always reads as
				// sold out and a negative Limit never does.
				return (dat.Limit<=m_ItemBuyCount[idx]);
			}else if(dat.Limit==0){
				return true; // 無制限と思ってた仕様をくつがえすわ
			}
			return false;
		}
		public bool isSoldOut(Samurai.App.Common.cShopItemData itm)
		{
			return isSoldOut(getindex(itm));
		}

		/// <summary>
		/// 価格を返す(万が一データが無い場合は0を返す)
		/// </summary>
		/// <returns>The price.</returns>
		/// <param name="idx">Index.</param>
		public int getPrice(int idx)
		{
			// Picks the price field by segment: gem entries report GemCost, money entries
			// GameMoneyCost, and index 0 or anything past the money segment reports 0. With 3 gem
			// and 2 money entries, index 3 gives GemCost and index 4 GameMoneyCost.
			if(idx<m_Real){
				return 0;
			}
			if(idx<m_Real+m_Gem){
				return m_ItemData[idx].GemCost;
			}
			if(idx<m_Real+m_Gem+m_Zeni){
				return m_ItemData[idx].GameMoneyCost;
			}
			return 0;
		}
		public int getPrice(Samurai.App.Common.cShopItemData itm)
		{
			return getPrice(getindex(itm));
		}


		/// <summary>
		/// Gemアイテムかどうか判定
		/// </summary>
		/// <returns><c>true</c>, if gem item was ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isGemItem(int idx)
		{
			// Only indices inside the gem segment count, so an item missing from the list, which
			// maps to 0, is not a gem item.
			if(idx<m_Real){
				return false;
			}
			if(idx<m_Real+m_Gem){
				return true;
			}
			return false; // 該当が無い場合はゲーム内通貨アイテムということにする
		}
		public bool isGemItem(Samurai.App.Common.cShopItemData itm)
		{
			return isGemItem(getindex(itm));
		}

		/// <summary>
		/// ゲーム内通貨アイテムかどうか判定
		/// </summary>
		/// <returns><c>true</c>, if money item was ised, <c>false</c> otherwise.</returns>
		/// <param name="idx">Index.</param>
		public bool isMoneyItem(int idx)
		{
			// True only for the range right after the gem segment, of length m_Zeni.
			if(idx<m_Real+m_Gem){
				return false;
			}
			if(idx<m_Real+m_Gem+m_Zeni){
				return true;
			}
			return false;
		}
		public bool isMoneyItem(Samurai.App.Common.cShopItemData itm)
		{
			return isMoneyItem(getindex(itm));
		}


		/// <summary>
		/// 対象アイテムが何番目の要素のデータなのか返す
		/// 無い場合は0番を返すので0番要素は使わないようにしたい
		/// 0番の理由は要素Indexの有効性〜省ける
		/// </summary>
		/// <returns>The index.</returns>
		/// <param name="itm">Itm.</param>
		private int getindex(Samurai.App.Common.cShopItemData itm)
		{
			// Starts at 1 so the placeholder is never matched; comparison uses == against the
			// entries added by the latest Sync.
			for(int i=1;i<m_ItemData.Count;i++){
				if(itm==m_ItemData[i]){
					return i; // 見つかった
				}
			}
			return 0;
		}


		/// <summary>
		/// 購入
		/// </summary>
		/// <returns>The buy.</returns>
		/// <param name="itm">Itm.</param>
		public IEnumerator buy(Samurai.App.Common.cShopItemData itm)
		{
			var server=m_PM.GameServer;

			// Anything outside the gem segment, including items missing from the list, goes
			// through the money-shop purchase.
			if(isGemItem(itm))
			{
				Samurai.App.Common.eGemShopItem	itmid=(Samurai.App.Common.eGemShopItem)itm.ID;
				// The gem-shop ID picks the server call, and each call is awaited so the response
				// code read below belongs to it.
				switch(itmid){
				case Samurai.App.Common.eGemShopItem.Money01:
					// 無料Gem→ゲーム内通貨交換
					yield return cGameManager.StartCoroutine(server.exchangeFreeGemToMoney(itm));
					break;
				case Samurai.App.Common.eGemShopItem.SamuraiSlot:
				case Samurai.App.Common.eGemShopItem.WeaponSlot:
					// 残りの枠が１つしか無いスロット拡張の場合だけ特別
					yield return cGameManager.StartCoroutine(server.extendSlot(itm));
					break;
				default:
					// Gemで買えるアイテム
					yield return cGameManager.StartCoroutine(server.buyGemShopItem(itm));
					break;
				}
			}else{
				// ゲーム内通貨で買えるアイテム
				yield return cGameManager.StartCoroutine(server.buyMoneyShopItem(itm));
			}

			// Only a successful response counts toward the limit checked by isSoldOut; this needs
			// the counter array, so buy requires a completed Sync.
			if(server.ResponseCode == Network.eApiResponseCode.SUCCESS){
				m_ItemBuyCount[getindex(itm)]++;
			}

		}

		/// <summary>
		/// サーバが返してきた結果が「成功」「失敗」どちらであったかのステータスを返す
		/// よくわかんないステータスにだけはしないように
		/// </summary>
		/// <value>The response code.</value>
		public Network.eApiResponseCode ResponseCode{
			get{
				// Reads whatever status the most recent server call left, whether it came from buy
				// or from elsewhere.
				return m_PM.GameServer.ResponseCode;
			}
		}
	}

}
