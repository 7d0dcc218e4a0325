/*
 * Runs the market facility, or the secret shop when the constructor flag is true. Up to 21 stock
 * slots pair a server stock parameter with an item built from it, and setStock fills and clears
 * them. buy checks the player's balance for the slot's currency before asking the server, and only
 * marks the slot sold out after an OK response. The update cost and currency come from the update
 * parameter stored by setStock, and load reads per-level step counts and gem conversion costs from
 * the binary tables.
 */
namespace Samurai.App.Home
{
	/// <summary>
	/// マーケット施設.
	/// </summary>
	public class cFacilityMarket : cFacilityBase
	{
		//==============================================================
		// 定数
		//==============================================================

		public const int	StockMax			= 21;	// 在庫数max.

		/// <summary>
		/// Used both as the per-level width of m_ItemCount and as the length of m_GemCost.
		/// </summary>
		public const int	ItemCountMax		= 5;	// 確率のステップ数.

		/// <summary>
		/// Eight single-bit flags, bits 0 to 7, so all of them fit together in one byte like
		/// m_TimeFlag.
		/// </summary>
		public const byte	Purchase00	= 1 << 0;	// 購入時間フラグ.
		public const byte	Purchase03	= 1 << 1;	// 購入時間フラグ.
		public const byte	Purchase06	= 1 << 2;	// 購入時間フラグ.
		public const byte	Purchase09	= 1 << 3;	// 購入時間フラグ.
		public const byte	Purchase12	= 1 << 4;	// 購入時間フラグ.
		public const byte	Purchase15	= 1 << 5;	// 購入時間フラグ.
		public const byte	Purchase18	= 1 << 6;	// 購入時間フラグ.
		public const byte	Purchase21	= 1 << 7;	// 購入時間フラグ.

		/// <summary>レアの数.</summary>
		private const int RareMax_Kari = 5;

		//==============================================================
		// フィールド
		//==============================================================

		private byte		m_TimeFlag		= 0;

		/// <summary>
		/// Per level (20 rows) and per step, byte values read by load.
		/// </summary>
		private byte[,]		m_ItemCount;
		
		/// <summary>
		/// Parallel to m_ItemStockParam; the same index refers to the same stock entry in both.
		/// </summary>
		private Samurai.App.Common.cItem[]	m_ItemStock = new Samurai.App.Common.cItem[ StockMax ];
		private Samurai.Network.cItemStockParam[] m_ItemStockParam = new Samurai.Network.cItemStockParam[ StockMax ];

		// サーバからステータス取得用フィールド
		private Samurai.App.Common.cTime m_UpdateTime;	// 時間は通信で取得.

		// リザルト.
		private bool m_Result = false;

		// メダル交換の値段
		private int[]	m_GemCost;
		
		// レスポンスのデータをセットするする
		private Network.cMarketItemsUpdateParam m_UpdateParam;

		//==============================================================
		// クラス関数
		//==============================================================

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cFacilityMarket(bool flag )
			:base( !flag ? Samurai.App.Common.eFacility.Market : Samurai.App.Common.eFacility.Secret )
		{
		}

		/// <summary>
		/// 在庫取得.
		/// </summary>
		/// <param name="slot">指定スロット.</param>
		/// <returns></returns>
		public Samurai.App.Common.cItem getStock( int slot ){
			// An out-of-range slot returns null instead of throwing.
			if( slot>=0 && slot<StockMax ){
				return m_ItemStock[ slot ];
			}
			return null;
		}

		/// <summary>
		/// コマンドリザルト.
		/// </summary>
		public bool Result{
			get{ return m_Result; }
		}
		
		/// <summary>
		/// 購入処理.
		/// </summary>
		/// <param name="slot">指定アイテム.</param>
		/// <returns></returns>
		public System.Collections.IEnumerator buy( int slot ){

			m_Result = false;
			// Requires a valid slot that holds stock; otherwise Result stays false and no request
			// is made.
			if( slot>=0 && slot<StockMax && m_ItemStock[ slot ]!=null ){
				//かねちぇっく
				bool ok = false;
				Samurai.App.Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;
				// Currency 0 is checked against Money and any other value against Gem, although
				// isGemItem only treats 1 as a gem item.
				if( m_ItemStockParam[ slot ].Currency == 0 ){	// ゲームインマネー
					int price = (int)m_ItemStockParam[ slot ].Price;// なんかintとshortの型違いでエラーーが出るので毎回castとかしなくてもいいようキャストしちゃう
					if( player.Money >= price ){
						ok = true;
					}
				}
				else{	// ジェム
					int gem_price = (int)m_ItemStockParam[ slot ].Price;
					if( player.Gem >= gem_price ){
						ok = true;
					}
				}
				if( ok ){
					Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
					// Sends the server's own slot number and currency from the parameter, not the
					// local index.
					yield return cGameManager.StartCoroutine( server.buyItemStock( this, m_ItemStockParam[ slot ].Slot, m_ItemStockParam[ slot ].Currency ) );
					
					if( server.ResponseCode == Samurai.Network.eResponseCode.OK ){
						// The sold-out flag is set locally on success; the stock item itself
						// remains in place.
						m_ItemStockParam[ slot ].Soldout = true;
						m_Result = true;
					}
				}
			}
		}


		/// <summary>
		/// ジェムアイテムかどうか.
		/// </summary>
		/// <param name="slot">スロット.</param>
		/// <returns></returns>
		public bool isGemItem( int slot ){
			// Empty slots report false; this also serves slots beyond the number of items
			// received.
			if( m_ItemStockParam[ slot ] == null )	return false;
			if( m_ItemStockParam[ slot ].Currency == 1 ){
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// 価格.
		/// </summary>
		/// <param name="slot">スロット.</param>
		/// <returns></returns>
		public int GetPrice( int slot ){
			if( m_ItemStockParam[ slot ] == null )	return 0;
			return (int)m_ItemStockParam[ slot ].Price;
		}
		
		/// <summary>
		/// 売り切れかどうか.
		/// </summary>
		/// <param name="slot">スロット.</param>
		/// <returns></returns>
		public bool isSoldOut( int slot ){
			if( m_ItemStockParam[ slot ] == null )	return false;
			return m_ItemStockParam[ slot ].Soldout;
		}

		/// <summary>
		/// 更新料金.
		/// </summary>
		/// <returns></returns>
		public int GetUpdateCost()
		{
			// m_UpdateParam is set only by setStock, so calling this earlier dereferences null.
			return (int)m_UpdateParam.Cost;
		}
		
		/// <summary>
		/// 更新通貨種類.
		/// </summary>
		/// <returns></returns>
		public Samurai.App.Common.eCurrency GetCurrency()
		{
			// The raw currency code is cast directly to eCurrency.
			return ( Samurai.App.Common.eCurrency )m_UpdateParam.Currency;
		}

		/// <summary>
		/// アイテム同期.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator syncStock()
		{
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.getItemStock( this ) );
		}

		/// <summary>
		/// アイテム更新.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator updateStock()
		{
            Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.updateItemStock( this ) );
		}
		
		/// <summary>
		/// データをセットする.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="param"></param>
		public void setStock( Samurai.Network.cItemStockParam[] item, Samurai.Network.cMarketItemsUpdateParam param ){
			// Reuses the current update time, so a call of the three-argument overload must come
			// first to set m_UpdateTime.
			setStock( item, m_UpdateTime.IsoString, param );
		}

		/// <summary>
		/// データをセットする.
		/// </summary>
		/// <param name="item"></param>
		/// <param name="tm"></param>
		/// <param name="param"></param>
		public void setStock( Samurai.Network.cItemStockParam[] item, string tm, Samurai.Network.cMarketItemsUpdateParam param ){

			//全部入らんよ.
			int itemCount = item.Length;
			// Stock beyond 21 items is ignored and unused slots are set to null; for example, 15
			// items leave slots 15–20 empty.
			for( int i=0; i<StockMax; ++i ){
				if( i < itemCount ){
					//あれば書き換える.
					m_ItemStockParam[ i ] = item[ i ];
					// The item's category, ID and count are copied from the server parameter.
					m_ItemStock[ i ] = new Samurai.App.Common.cItem( (Samurai.App.Common.eItemCategory)item[ i ].Category, item[ i ].ID, (int)item[ i ].Count );
				}else{
					//無ければ突然の死.
					m_ItemStockParam[ i ] = null;
					m_ItemStock[ i ] = null;
				}
			}

			// Both of these are replaced on every call.
			m_UpdateTime    = new Samurai.App.Common.cTime( tm );
			m_UpdateParam   = param;
		}

		/// <summary>
		/// 読み込み.
		/// </summary>
		/// <param name="reader"></param>
		public override void load( cBinaryReader reader )
		{
			//==============================================================
			// 初期化
			//==============================================================
			loadAmountTable( reader );

			//==============================================================
			// パラメータ.
			//==============================================================
			m_ItemCount     = new byte[ 20,ItemCountMax ];
			// Each level's record is ItemCountMax step bytes followed by one time-flag byte;
			// m_TimeFlag is rewritten for each level.
			for( int i=0; i<20; ++i ){
				for( int r=0; r<ItemCountMax; ++r){
					m_ItemCount[i,r] = reader.getByte();
				}

				//==============================================================
				// 時間.
				//==============================================================
				m_TimeFlag = reader.getByte();
			}

			// Sized ItemCountMax, one cost per probability step.
			m_GemCost = new int[ItemCountMax];
			for( int i=0; i<ItemCountMax; ++i ){
				// Nステップ毎のゲーム内通貨→ジェム変換のコスト.
				m_GemCost[ i ] = reader.getInt();
			}
		}

		/// <summary>
		/// 時間設定.
		/// </summary>
		/// <returns></returns>
		public byte getTimeflag(){
			// Bits correspond to the Purchase constants.
			return m_TimeFlag;
		}

		/// <summary>
		/// 更新時刻.
		/// </summary>
		public Samurai.App.Common.cTime UpdateTime{
			get{ return m_UpdateTime; }
		}
    }
}
