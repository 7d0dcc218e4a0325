/*
 * Runs the pharmacy, where mobile items are crafted. It tracks how many items can still be made,
 * which the server sets through the MakeCount setter, and the server time of the last sync or
 * make. Cost and discount are both derived from the item's base price and the facility level. make
 * checks count, money and materials locally, in that order, before sending the create request, and
 * load reads the 20-level make limit table.
 */
namespace Samurai.App.Home
{
    /// <summary>
    /// ファーマシー施設.
    /// </summary>
	public class cFacilityPharmacy : cFacilityBase
	{
		//==============================================================
		// フィールド
		//==============================================================

		private int		m_MakeCount	= 0;
		/// <summary>
		/// Per-level make limits, 20 entries; getMakeMax reads index Level-1.
		/// </summary>
		private byte[]	m_MakeMax;

		//サーバ通信用.
		private bool	m_Result	= false;
		
		/// <summary>
		/// The server time recorded after the last sync or make request.
		/// </summary>
		private Samurai.App.Common.cTime	m_syncTime;

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cFacilityPharmacy()
			: base( Samurai.App.Common.eFacility.Pharmacy )
		{
		}

		/// <summary>
		/// アイテム作成可能数を同期する.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator syncMakeCount(){
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			// The server call receives this instance; the time below is recorded whatever the
			// response code.
			yield return cGameManager.StartCoroutine( server.getMobileItemCreateCount( this ) );

			//ローカルの時間更新.
			m_syncTime = new Samurai.App.Common.cTime( server.Time );
		}
		
		/// <summary>
		/// 割引率.
		/// </summary>
		public int getDiscount( Samurai.App.Common.eMobileItem id ){
			// Level 1 or lower gives no discount.
			if( Level <= 1 ){return 0;}

			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			Samurai.App.Common.cMobileItemData data = pm.getMobileItemData( id );

			float price     = data.Price * 10;
			// This is the levelled cost, equal to getCost before integer truncation.
			float discount  = data.Price * 10 / Level;

			// Percent saved against the level-1 cost; for example, Price 50 at level 4 gives 500
			// and 125, so (375/500)·100 = 75, and level 2 gives 50.
			return (int)((price - discount) / price * 100);
		}

		/// <summary>
		/// 作成コスト.
		/// </summary>
		public int getCost( Samurai.App.Common.eMobileItem id ){
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;

			Samurai.App.Common.cMobileItemData data = pm.getMobileItemData( id );

			// Integer division: for example, Price 50 at level 3 gives 500/3 = 166.
			int dicountCost = data.Price * 10 / Level;
			return dicountCost;
		}

		/// <summary>
		/// コマンドリザルト.
		/// </summary>
		public bool Result{
			get{ return m_Result; }
		}

		/// <summary>
		/// アイテム作成.
		/// </summary>
		public System.Collections.IEnumerator make( Samurai.App.Common.eMobileItem id )
		{
			// Any failed check below exits with Result false and no request sent.
			m_Result = false;

			//カウントが切れていたら失敗.
			if( m_MakeCount <= 0 ){
				yield break;
			}

			//カネが足りなかったら失敗.
			int cost = getCost( id );
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			if( pm.Player.Money < cost  ){
				yield break;
			}

			//素材が足りなかったら失敗.
			Samurai.App.Common.cMobileItemData data = pm.getMobileItemData( id );
			// The material check is delegated to the item's composite materials.
			if( !data.Materials.check() ){
				yield break;
			}


			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.createMobileItem( this, id ) );

			//ローカルの時間更新.
			m_syncTime = new Samurai.App.Common.cTime( server.Time );

			if( server.ResponseCode == Samurai.Network.eResponseCode.OK ){
				m_Result = true;
			}
		}

		/// <summary>
		/// 素材の取得.
		/// </summary>
		public Samurai.App.Common.cCompositeMaterials getMaterials( Samurai.App.Common.eMobileItem id ){
			cGameParamManager pm = cGameManager.GetInstance().ParamManager;
			Samurai.App.Common.cMobileItemData data = pm.getMobileItemData( id );
			return data.Materials;
		}

		public int getMaterialsNum( Samurai.App.Common.eMobileItem id ){

			int materialCount = 0;
			Samurai.App.Common.cCompositeMaterials materials = getMaterials( id );
			// Counts the non-zero item ids among four material slots.
			for( int i=0; i<4; ++i ){
				if( (int)materials.getItem( i ) != 0 ){ ++materialCount; }
			}
			return materialCount;
		}

		public override void load( cBinaryReader reader )
		{
			// Layout: the amount table, then one make-limit byte for each of 20 levels.
			loadAmountTable( reader );

			m_MakeMax       = new byte[20];
			for( int i=0; i<20; ++i ){
				m_MakeMax[i]        = reader.getByte();
			}
		}
		
		/// <summary>
		/// 作れる個数.
		/// </summary>
		public int MakeCount{
			get{ return m_MakeCount; }
			set{ m_MakeCount = value; }
		}
		
		/// <summary>
		/// 作れる個数減らす.
		/// </summary>
		public void addMakeCount(){
			// Subtracts one and does no check against zero.
			m_MakeCount -= 1;
		}
		
		/// <summary>
		/// 作れる個数の上限.
		/// </summary>
		public byte getMakeMax(){
			// Level 1 reads index 0.
			return m_MakeMax[ Level-1 ];
		}

		/// <summary>
		/// 最後に時間をもらった時刻.
		/// </summary>
		public Samurai.App.Common.cTime getSyncTime{
			get{ return m_syncTime; }
		}
	}
}
