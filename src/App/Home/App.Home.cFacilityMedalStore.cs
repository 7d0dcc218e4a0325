/*
 * Runs the medal shop. Unlike the other facilities it has no base class, and its size comes from
 * the server list. setStock drops item packs that have no pack data, then rebuilds two
 * slot-indexed arrays: the raw shop parameters and a cItemAndStoreParam summary. It also
 * recomputes which currencies appear and adds any delivered presents to the player. buy checks the
 * slot, the quantity against the buyable count, where a negative count means unlimited, and the
 * balance for the item's currency before calling the server. load fills an id-keyed table of
 * cInfo, whose name and flavor text come from keys built from the id.
 */
using System.Linq;
using System.Collections.Generic;
namespace Samurai.App.Home
{
	/// <summary>
	/// メダルの施設.
	/// </summary>
	public class cFacilityMedalStore
	{

		//==============================================================
		// フィールド
		//==============================================================
		
		/// <summary>アイテムストック数</summary>
		private int m_StockMax;

		/// <summary>メダルの在庫情報</summary>
		private Samurai.Network.cFacilityShopItemParam[] m_MedalShopItemParam;

		/// <summary>購入処理コマンドリザルト</summary>
		private bool m_IsBuy = false;
        
        /// <summary>プレゼントが届いた</summary>
		private bool m_IsPresent = false;
        
        /// <summary>ソウルコインで購入できるアイテムを持っているかどうか</summary>
        private bool m_IsSoulCoin = false;
        
        /// <summary>スキルコインで購入できるアイテムを持っているかどうか</summary>
        private bool m_IsSkillCoin = false;

        /// <summary>メダルで購入できるアイテムを持っているかどうか</summary>
        private bool m_IsMedal = false;

		//==============================================================
		// サーバAPIアクセスで取得しているフィールド
		//==============================================================

		/// <summary>更新時刻</summary>
		private Samurai.App.Common.cTime m_UpdateTime;
		
		/// <summary>最大レベル</summary>
		private int m_OpenLevel;
		
		/// <summary>商品情報データ</summary>
		private Samurai.Network.cFacilityShopParam[] m_ShopList;

		/// <summary>商品更新にかかるコスト</summary>
		private Network.cMarketItemsUpdateParam m_ItemUpdateParam;

		/// <summary>商品更新は使われているか</summary>
		private bool m_IsItemUpdate;

        /// <summary>
        /// Keyed by id; when load sees a duplicate id, the first entry is kept.
        /// </summary>
        private Dictionary<uint, cInfo> m_Info = new Dictionary<uint,cInfo>();

        // サーバから受け取った必要な値
		public class cItemAndStoreParam
        {
            /// <summary>
            /// Values copied from one shop entry by setStock; buyableCount keeps the server's
            /// Count, where a negative value means no limit.
            /// </summary>
            public uint id;
            public string endAt = string.Empty;
            public Samurai.App.Common.cItem item;
			public int buyableCount;
			public int price;
			public Samurai.Network.cItemParam[] detailItems;
			public bool hasSprite;
			public int currency;
		}
		
		// サーバから受け取る必要な値
		cItemAndStoreParam[] m_ItemOfStore;

		/// <summary>
		/// 商品情報データ
		/// </summary>
		public Samurai.Network.cFacilityShopParam[] ShopList
		{
			get{ return m_ShopList; }
			set{ m_ShopList = value; }
		}

		/// <summary>
		/// 最大レベル
		/// </summary>
		public int OpenLevel
		{
			get{ return m_OpenLevel; }
			set{ m_OpenLevel = value; }
		}

		/// <summary>
		/// アイテムストック数
		/// </summary>
		public int StockMax
		{
			get{ return m_StockMax; }
		}

		/// <summary>
		/// メダルの在庫情報
		/// </summary>
		/// <param name="slot">指定アイテム</param>
		/// <returns>アイテム情報</returns>
		public Samurai.App.Common.cItem getStock( int slot ){
			// m_StockMax is 0 until setStock runs, so before that the slot getters return null or
			// empty without touching the arrays.
			if( slot>=0 && slot < m_StockMax ){
				return m_ItemOfStore[ slot ].item;
			}
			return null;
		}

		public string getStockOfEndAt( int slot ){
			if( slot >= 0 && slot < m_StockMax ){
				return m_ItemOfStore[ slot ].endAt;
			}
			return string.Empty;
		}

		public cItemAndStoreParam getStoreDataOfStock( int slot ){
			if( slot >= 0 && slot < m_StockMax ){
				return m_ItemOfStore[ slot ];
			}
			return null;
		}


		/// <summary>
		/// プレゼントが届いたかのセット
		/// </summary>
		public bool IsPresent{
			get{ return m_IsPresent; }
		}
        
        /// <summary>
		/// コマンドリザルト
		/// </summary>
		public bool IsBuy {
			get{ return m_IsBuy; } 
		}
		
		/// <summary>
		/// ソウルコインで購入できるアイテムを持っているかどうか
		/// true：購入できるアイテムを持っている
		/// false：購入できるアイテムを持っていない
		/// </summary>
		public bool IsSoulCoin{
			get{ return m_IsSoulCoin; }
		}
		
		/// <summary>
		/// スキルコインで購入できるアイテムを持っているかどうか
		/// true：購入できるアイテムを持っている
		/// false：購入できるアイテムを持っていない
		/// </summary>
		public bool IsSkillCoin{
			get{ return m_IsSkillCoin; }
		}

		/// <summary>
		/// メダルで購入できるアイテムを持っているかどうか
		/// true：購入できるアイテムを持っている
		/// false：購入できるアイテムを持っていない
		/// </summary>
		public bool IsMedal
		{
			get{ return m_IsMedal; }
		}
		
		/// <summary>
		/// 商品更新は使われているか
		/// true：使われている
		/// false：使われていない
		/// </summary>
		public bool IsItemUpdate
		{
			get{ return m_IsItemUpdate; }
		}
		
		/// <summary>
		/// 商品リスト更新時刻
		/// </summary>
		public Samurai.App.Common.cTime ItemUpdateTime
		{
			get{ return m_UpdateTime; }
		}

		/// <summary>
		/// 商品リスト更新料金
		/// </summary>
		/// <returns>料金</returns>
		public Network.cMarketItemsUpdateParam ItemUpdateParam
		{
			get{ return m_ItemUpdateParam; }
		}
		
		/// <summary>
		/// 購入処理
		/// </summary>
		/// <param name="slot">指定アイテム</param>
		/// <param name="quantity">個数</param>
		/// <returns></returns>
		public System.Collections.IEnumerator buy( int slot, int quantity )
		{
			m_IsBuy = false;
			// Rejects a bad slot or an empty entry before anything else, leaving IsBuy false.
			if( slot < 0 || slot >= m_StockMax
			 || m_ItemOfStore[ slot ].item == null )
				yield break;

			// 購入可能数が負なら個数制限なし
			int stock = ( m_ItemOfStore[ slot ].buyableCount >= 0 ) ? m_ItemOfStore[ slot ].buyableCount : quantity;
			if( quantity <= 0 || quantity > stock )
				yield break;

			//かねちぇっく
			Samurai.App.Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// The price and currency come from the raw parameter at the same index as
			// m_ItemOfStore.
			int price = m_MedalShopItemParam[ slot ].Price;
			bool isBuy = false;
			// An unknown currency code leaves isBuy false, so no request is sent.
			switch( m_MedalShopItemParam[slot].Currency )
			{
				case (int)Samurai.App.Common.eCurrency.Medal:    isBuy=( player.Medal >= price ); break;
				case (int)Samurai.App.Common.eCurrency.Money:    isBuy=( player.Money >= price ); break;
				case (int)Samurai.App.Common.eCurrency.Gem:      isBuy=( player.Gem >= price ); break;
				case (int)Samurai.App.Common.eCurrency.PaidGem:  isBuy=( player.PaidGem >= price ); break;
				case (int)Samurai.App.Common.eCurrency.SoulCoin: isBuy=( player.SoulCoin >= price ); break;
				case (int)Samurai.App.Common.eCurrency.SkillCoin:isBuy=( player.SkillCoin >= price ); break;
				default: isBuy=false; break;
			}
			if( isBuy )
			{
				Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
				yield return cGameManager.StartCoroutine( server.buyFacilityShopItem( this, m_MedalShopItemParam[ slot ], quantity ) );
				// Both sides are cast to int before comparing.
				if( (int)server.ResponseCode == (int)Samurai.Network.eResponseCode.OK )
				{
					m_IsBuy = true;
				}
			}
		}
		
		/// <summary>
		/// 売り切れかどうか
		/// </summary>
		/// <param name="slot">指定アイテム</param>
		/// <returns>true：売り切れ/false：売り切れでない</returns>
		public bool isSoldOut( int slot ){
			if( m_MedalShopItemParam[ slot ] == null )	return false;
			// Only a count of exactly 0 means sold out; negative counts, which mean unlimited,
			// never do.
			return ( m_MedalShopItemParam[ slot ].Count == 0);
		}

		/// <summary>
		/// ショップリストの情報を取得する
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator syncShopList()
		{
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.getFacilityShopList( this ) );
		}
		
		/// <summary>
		/// アイテム更新
		/// </summary>
		/// <param name="id">クエリパラメータ id </param>
		/// <returns></returns>
		public System.Collections.IEnumerator updateStock( int id )
		{
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.updateItemStock( this, id ) );
		}
		
		/// <summary>
		/// アイテムを同期する
		/// </summary>
		/// <param name="id">クエリパラメータ id </param>
		/// <returns></returns>
		public System.Collections.IEnumerator syncStock(int id)
		{
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.getFacilityShopItem(this, id));
		}

		/// <summary>
		/// [設定] アイテム在庫
		/// </summary>
		/// <param name="item">商品情報</param>
		/// <param name="present">プレゼントが届いた数</param>
		public void setStock( Samurai.Network.cFacilityShopItemParam[] item, int present = 0 )
		{
            // Presents are added to the player before filtering, and any non-zero value, including
            // a negative one, sets IsPresent.
            cGameManager.GetInstance().ParamManager.Player.PresentCount += present;
            m_IsPresent = (present != 0) ? true : false;

            // 表示出来ないアイテムパック(カテゴリー24)を排除
            cGameParamManager pm = cGameManager.GetInstance().ParamManager;
            // Keeps every entry outside category 24, and category-24 packs only if pack data
            // exists for them; slot numbers refer to this filtered list.
            item = item.Where(x => 24u != x.ItemCategory || null != pm.getItemPackItemData(x.ItemID)).ToArray();
            
			// Every array below is sized from the filtered length, so all slot indices share this
			// range.
			m_StockMax = item.Length;

			// メダル在庫情報
			m_MedalShopItemParam = new Samurai.Network.cFacilityShopItemParam[ m_StockMax ];

            // サーバから受け取る必要な値
            m_ItemOfStore = new cItemAndStoreParam[ m_StockMax ];
			// Reset on each call so that the flags describe only the current list.
			m_IsSoulCoin = false;
			m_IsSkillCoin = false;
			m_IsMedal = false;

			for( int i = 0; i < m_StockMax; ++i ){
				// メダル情報
				m_MedalShopItemParam[ i ] = item[ i ];

				//サーバから返却された商品を自分の施設の在庫に追加する
				Samurai.App.Common.cItem addItem = new Samurai.App.Common.cItem( (Samurai.App.Common.eItemCategory)(int)item[ i ].ItemCategory, item[ i ].ItemID, (int)item[ i ].ItemCount );

				// サーバから受け取る必要な値
				m_ItemOfStore[ i ] = new cItemAndStoreParam(){
					id = item[ i ].ID,
					item = addItem,
					buyableCount = item[ i ].Count,
					endAt = item[i].EndAt,
					
					price = item[ i ].Price,
					detailItems = item[i].DetailItems,
					
					hasSprite = item[i].HasSprite,
					currency = item[i].Currency
					
				};

				// 購入できるアイテムを持っているかどうか
				m_IsSoulCoin   =   m_IsSoulCoin    || item[ i ].Currency == 4;	// ソウルコイン
				// Raw codes are used here: 4 is soul coin, 5 is skill coin and 2 is medal. Each
				// flag becomes true if any single entry uses that currency.
				m_IsSkillCoin  =   m_IsSkillCoin   || item[ i ].Currency == 5;	// スキルコイン
				m_IsMedal      =   m_IsMedal       || item[ i ].Currency == 2;	// メダル
			}
		}
        
        /// <summary>
        /// API応答のデータをセットする
        /// </summary>
        /// <param name="res">施設情報</param>
		public void setUpdateParam( Network.cApiFacilityShopItemGetResponse res )
        {
			// An empty Time string turns IsItemUpdate off, but m_UpdateTime is still built from
			// that string.
			m_IsItemUpdate	=	( res.Time != string.Empty );
			m_UpdateTime	=	new Samurai.App.Common.cTime( res.Time );

			// The update cost and currency come from the same response.
			setItemUpdateParam ( res.Param );
		}

		/// <summary>
		/// 商品リスト更新データをセットする
		/// </summary>
		/// <param name="param">料金</param>
		public void setItemUpdateParam ( Network.cMarketItemsUpdateParam param )
		{
			m_ItemUpdateParam	=	param;
		}

		public cInfo getInfo( uint id )
		{
			cInfo info;
			// An id that was never loaded returns null.
			if ( !m_Info.TryGetValue ( id, out info ) ) return null;
			return info;
		}
		
		//--------------------------------------------------------------
		// バイナリ追加情報(Shop/AddItemLevelConstraint)
		//--------------------------------------------------------------
		public void load( cBinaryReader reader )
		{
			// Layout: a uint count, then that many pairs of uint id and uint levelMin. levelMin is
			// read only to advance the reader.
			var length = reader.getUInt ();
			for ( uint i = 0; i < length; ++i ) {
				uint id 		= reader.getUInt ();
				uint levelMin 	= reader.getUInt ();
				// Because of this skip, calling load again only adds new ids.
				if ( m_Info.ContainsKey ( id ) ) continue;
				// Stores the item id in cInfo's id field, so the text keys are built from the item
				// id.
				m_Info.Add ( id, new cInfo ( id ) );
			}
		}
        
		//--------------------------------------------------------------
		// クラス:情報
		//--------------------------------------------------------------
		public class cInfo
		{
			private uint 		id;
			public cInfo ( uint id )
			{
				this.id = id;
			}
			
			public string Name
			{
				// The id is zero-padded to three digits; for example, id 7 gives the key
				// CommonMedalShopItemName007, and ids above 999 print in full.
				get{ return Text.Get( string.Format( "CommonMedalShopItemName{0:000}", id ) ); }
			}
			
			public string Detail
			{
				get{ return Text.Get( string.Format( "CommonMedalShopItemFlavor{0:000}", id ) ); }
			}
		}


		/// <summary>
		/// 商品更新料金を返す
		/// </summary>
		public int GetUpdateCost()
		{
			// m_ItemUpdateParam is null until setUpdateParam or setItemUpdateParam has run.
			return (int)m_ItemUpdateParam.Cost;
		}

		/// <summary>
		/// 商品更新に使われている通貨を返す
		/// </summary>
		public Samurai.App.Common.eCurrency GetUpdateCurrency()
		{
			return ( Samurai.App.Common.eCurrency )m_ItemUpdateParam.Currency;
		}
    }
}
