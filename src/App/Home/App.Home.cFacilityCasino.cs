/*
 * Runs the casino slot facility. It keeps per-level tables read by load, drum contents and "up"
 * flags filled from a server parameter by setStatus, and the stop positions and prize of a spin.
 * The sync, executeDrumUp and play coroutines each pass this instance to a game-server call and
 * report success through Result, which each of them first resets to false. executeDrumUp takes a
 * snapshot of the up flags, asks the server for a drum-up, resynchronises, and compares the two
 * flag sets to find up to two changed slots, which changeSlot later hands out. execute instead
 * spins locally with UnityEngine.Random. Drum index 0 is never filled or spun; drums run from 1 to
 * 7.
 */
namespace Samurai.App.Home
{
	/// <summary>
	/// カジノ施設.
	/// </summary>
	public class cFacilityCasino : cFacilityBase
	{
		//==============================================================
		// 定数
		//==============================================================

		/// <summary>ドラム毎のスロットの数.</summary>
		private const int SlotMax = 10;

		/// <summary>上げられるスロット数.</summary>
		private const int ChangeSlotMax = 8;

		/// <summary>ドラムの数(上限値).</summary>
		private const int DrumLimitMax = 8;

		/// <summary>獲得可能アイテム数.</summary>
		private const int PrizeMax = 5;

		//==============================================================
		// フィールド
		//==============================================================

		private byte[]  m_DrumUpLimit   = null;
		/// <summary>
		/// Per-level drum counts, 20 entries read by load; entry Level-1 belongs to the current
		/// level.
		/// </summary>
		private byte[]  m_DrumLimit     = null;
		/// <summary>
		/// Per-step slot values read by load, one entry per cost record.
		/// </summary>
		private byte[]  m_DrumUpSlot    = null;
		/// <summary>
		/// Drum-up costs indexed by step; NextCost picks the entry.
		/// </summary>
		private int[]   m_CostList      = null;
		/// <summary>
		/// Play cost taken from the server's PlayCost in setStatus.
		/// </summary>
		private int     m_Cost          = 0;

		/// <summary>
		/// Per drum and slot, whether the slot has been raised; setStatus overwrites rows 1–7 and
		/// row 0 stays false.
		/// </summary>
		private bool[,]	m_IsDrumUp		= new bool[ DrumLimitMax, SlotMax ];
		/// <summary>
		/// Per drum and slot prize items, built from the server arrays in setStatus; row 0 is never
		/// assigned.
		/// </summary>
		private Samurai.App.Common.cItem[,] m_DrumItem = null;
		/// <summary>
		/// Up to two changes found by executeDrumUp: row = change index, column 0 = drum number,
		/// column 1 = slot number.
		/// </summary>
		private int[,]	m_ChangeDrumUp	= new int[ 2, 2 ]; // [変化場所, 1要素目ドラム番号, 2要素目スロット番号]
		/// <summary>
		/// Stop slot per drum number for the last spin, with -1 meaning no stop; index 0 is unused
		/// because drums start at 1.
		/// </summary>
		private sbyte[] m_ResultDrumSlot= null;

		/// <summary>
		/// Drum-up cost read at the end of load.
		/// </summary>
		private int		m_DrumUpCost	= 0;

		// サーバAPIからの取得用フィールド
		private Samurai.Network.cCasinoSlotParam  m_SlotParamForDemo = null;

		// プレイ結果をレスポンスから取得するためのフィールド
		private int[]   m_ResultDrumSlotForDemo = null;

		//==============================================================
		// サーバAPIアクセスで取得しているフィールド
		private int						m_DrumUpCount	= 0;
		/// <summary>
		/// Prize of the last spin; null when nothing was won.
		/// </summary>
		private Samurai.App.Common.cItem		m_Prize			= null;
		/// <summary>
		/// Reset time parsed from a string by setTime.
		/// </summary>
		private Samurai.App.Common.cTime		m_ResetTime		= null;

		// リザルト.
		private bool m_Result = false;
		
		//==============================================================
		// 内部関数.
		//==============================================================

		/// <summary>
		/// クリア.
		/// </summary>
		private void clear(){
			// Only the drum-up count is reset here; tables and drum contents are left alone.
			m_DrumUpCount	= 0;
		}

		/// <summary>
		/// クリア.
		/// </summary>
		private void clearResult(){
			// -1 marks every drum as having no stop, so drums a later spin does not reach keep -1.
			for( int i=0; i<DrumLimitMax; ++i ){
				m_ResultDrumSlot[ i ] = -1;
			}
			// Clears the prize so that a spin which wins nothing leaves getPrize returning null.
			m_Prize	= null;
		}
		
		//==============================================================
		// メンバ関数
		//==============================================================

		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cFacilityCasino()
			: base( Samurai.App.Common.eFacility.Casino )
		{
			// The 8x10 shape matches m_IsDrumUp so that the same drum and slot index works in both
			// arrays.
			m_DrumItem		= new Samurai.App.Common.cItem[ DrumLimitMax, SlotMax ];

			// This must be allocated before clearResult runs below, because clearResult writes all
			// eight entries.
			m_ResultDrumSlot= new sbyte[ DrumLimitMax ];
			
			clearResult();
			clear();
		}

		/// <summary>
		/// コマンドリザルト.
		/// </summary>
		public bool Result{
			// Shared by sync, executeDrumUp and play; it is only meaningful after the coroutine
			// has finished.
			get{ return m_Result; }
		}

		/// <summary>
		/// 施設情報取得.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator sync(){
			// Reset first so that a failed or interrupted request reads as failure.
			m_Result = false;

			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.syncCasinoSlotParam( this ) );
			if( server.ResponseCode == Samurai.Network.eResponseCode.OK ){
				m_Result = true;
			}
		}

		/// <summary>
		/// スロットの交換.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator executeDrumUp()
		{
			// Stays false if the early exit below is taken or the request fails.
			m_Result = false;

			bool[,] BeforeDrumUp = new bool[DrumLimitMax, SlotMax];

			// スロットを交換前のステータスを取っておく
			for (int drumNo = 0; drumNo < DrumLimitMax; ++drumNo)
            {
                // Drum 0 is skipped, as it is in setStatus, so row 0 of the snapshot stays false.
                if (drumNo == 0)
                    continue;

                for(int slotNo = 0; slotNo < SlotMax; ++slotNo)
				{
					BeforeDrumUp[drumNo, slotNo] = m_IsDrumUp[drumNo, slotNo];
				}
			}

			// 交換回数をオーバーしている場合は、通信しない
			if (m_DrumUpCount >= DrumUpLimit) yield break;

			// サーバーと通信
			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            yield return cGameManager.StartCoroutine(server.upCasinoSlotDrum( this )); 
			if( server.ResponseCode == Samurai.Network.eResponseCode.OK ){
				m_Result = true;
			}

			// sync() resets m_Result, so the drum-up outcome is saved here and combined
			// afterwards; for example, drum-up OK but sync failed gives false.
			bool drumUpResult = m_Result;
			// 再度ステータスを取得
			yield return cGameManager.StartCoroutine( sync() );
			m_Result = m_Result && drumUpResult;

			// リザルト結果を全部0で初期化
			m_ChangeDrumUp[0, 0] = m_ChangeDrumUp[0, 1] = 0;
			// Zeroed so that a row with no change found reads as drum 0, slot 0, which is never a
			// real drum.
			m_ChangeDrumUp[1, 0] = m_ChangeDrumUp[1, 1] = 0;

			int count = 0;
			// 最終的に変化が起きたスロットを特定する
			for (int drumNo = 1; drumNo < DrumLimitMax && count < 2; ++drumNo)
			{
				for (int slotNo = 0; slotNo < SlotMax; ++slotNo)
				{
					// 前後で違いがあったら結果に入れておく
					if (BeforeDrumUp[drumNo, slotNo] != m_IsDrumUp[drumNo, slotNo])
					{
						m_ChangeDrumUp[count, 0] = drumNo;
						m_ChangeDrumUp[count, 1] = slotNo;
						count++;
					}
					// 2つ入っていたら抜ける
					if(count >= 2)
						break;
				}
			}
		}

		/// <summary>
		/// プレイ開始.
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator play()
		{
			m_Result = false;

			Samurai.Network.cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
			yield return cGameManager.StartCoroutine( server.playCasinoSlot( this ) );
			if( server.ResponseCode == Samurai.Network.eResponseCode.OK )
			{
				m_Result = true;
			}
		}

		/// <summary>
		/// 交換回数上限値.
		/// </summary>
		public int DrumUpLimit{
			// Level is 1-based, so level 1 reads index 0 of the 20-entry table loaded by load.
			get{ return m_DrumUpLimit[ Level - 1 ]; }
		}
		/// <summary>
		/// 交換回数上限値.
		/// </summary>
		public int DrumUpLimitMax{
			// Index 19 is the entry for level 20, the last one in the table.
			get{ return m_DrumUpLimit[ 19 ]; }
		}
		/// <summary>
		/// 交換回数.
		/// </summary>
		public int DrumUpCount{
			get{ return m_DrumUpCount; }
		}

		/// <summary>
		/// ドラム数.
		/// </summary>
		public int DrumLimit{
			get{ return m_DrumLimit[ Level - 1 ]; }
		}
		/// <summary>
		/// レベルを指定してドラム数.
		/// </summary>
		public int DrumLimit2( int lv ){
			// lv is 1-based like Level; valid values are 1 to 20.
			return m_DrumLimit[ lv - 1 ];
		}
		/// <summary>
		/// 現在のドラム数が何のLvからか.
		/// </summary>
		public int DrumOpenLevel(int drum){
			// Returns the first level from 1 to 19 whose drum count equals drum, and 0 when none
			// match; for example, if levels 1–4 have 3 drums and level 5 has 4, then drum 4 gives
			// 5.
			for (int i = 1; i < 20; ++i) {
				if (drum == DrumLimit2 (i))
					return i;
			}
			return 0;
		}

		/// <summary>
		/// コスト.
		/// </summary>
		public int Cost{
			get{ return m_Cost; }
		}

		/// <summary>
		/// 次の交換のコスト.
		/// </summary>
		public int NextCost{
			get{
				// Uses the next step's cost, clamped at the limit; for example, with limit 5,
				// count 2 gives index 3 and count 5 or more gives index 5. The cost table holds
				// N+1 entries, so index N exists.
				int costIndex = (m_DrumUpCount >= DrumUpLimit) ? DrumUpLimit : m_DrumUpCount + 1;
				return m_CostList[ costIndex ];
			}
		}

		/// <summary>
		/// スロットの中から景品取得.
		/// </summary>
		/// <param name="slot"></param>
		/// <returns></returns>
		public Samurai.App.Common.cItem getDrumItem( Samurai.App.Common.eDrum drum, int slot ){
			// drum is cast directly to the row index, so eDrum values are expected to line up with
			// drum numbers 1–7.
			return m_DrumItem[ (int)drum, slot ];
		}

		/// <summary>
		/// 実行.
		/// </summary>
		public bool execute(){
			//かねちぇっく
			Samurai.App.Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			// Compares against the server-provided play cost; when money is short, no state is
			// changed.
			if( player.Money < Cost )
				return false;

			clearResult();

			//ローカルで実行.
			executeLocal();

			return true;
		}

		/// <summary>
		/// ローカルで実行.
		/// </summary>
		private void executeLocal(){

			Samurai.App.Common.cPlayer player = cGameManager.GetInstance().ParamManager.Player;			
			
			clearResult();

			Samurai.App.Common.cItem prize = new Samurai.App.Common.cItem( Samurai.App.Common.eItemCategory.Casino, 1u );
			// Spins drums 1 to DrumLimit in order. Range(0, SlotMax) with ints excludes the upper
			// bound, so each stop is 0–9.
			for( int i=1; i<=DrumLimit; ++i ){
				int idx = UnityEngine.Random.Range( 0, SlotMax );
				m_ResultDrumSlot[i] = (sbyte)idx;

				//アイテム内容
				Samurai.App.Common.cItem item = getDrumItem( (Samurai.App.Common.eDrum)i, idx );
				// An Up slot passes the spin on to the next drum; the first non-Up stop ends the
				// spin and becomes the prize candidate.
				if( item.CasinoItem!=null && item.CasinoItem.ID==Samurai.App.Common.eCasinoItem.Up ){
					//上げ
					continue;
				}
				prize = item;
				break;
			}

			m_Prize = null;
			// Items with no casino data count as a win. The award is a new Mobile item added to
			// the player's list, not the item the drum landed on.
			if( prize.CasinoItem == null ){
				//当たり.
				m_Prize = new Samurai.App.Common.cItem(Samurai.App.Common.eItemCategory.Mobile, 1u);
				player.ItemList.add( m_Prize );
			}
		}

		/// <summary>
		/// リザルト処理でスロット確認.
		/// </summary>
		/// <param name="drum"></param>
		/// <returns></returns>
		private int getResultSlot( Samurai.App.Common.eDrum drum ){
			return m_ResultDrumSlot[ (int)drum ];
		}

		/// <summary>
		/// 結果.
		/// </summary>
		public Samurai.App.Common.cItem getPrize(){
			return m_Prize;
		}

		/// <summary>
		/// 読み込み.
		/// </summary>
		/// <param name="reader"></param>
		public override void load( cBinaryReader reader )
		{
			// Read order must match the binary layout: the amount table, 20 interleaved byte
			// pairs, then an int count of cost records, then the probability bytes, then an int
			// drum-up cost.
			loadAmountTable( reader );

			m_DrumUpLimit   = new byte[20];
			m_DrumLimit     = new byte[20];
			for( int i=0; i<20; ++i ){
				// Each level's record is the drum-up limit byte followed by the drum count byte.
				m_DrumUpLimit[i]        = reader.getByte();
				m_DrumLimit[i]          = reader.getByte();
			}

			// Each record is a short index, a ushort slot value and an int cost.
			int costCount = reader.getInt();	// 上げのコスト. N+1個.
			m_DrumUpSlot    = new byte[costCount];
			m_CostList      = new int[costCount];
			for( int i=0; i<costCount; ++i ){
				// 番号が順番通りか確認する.
				if( i != reader.getShort() ){ UnityEngine.Debug.Log( "BAD !!" ); }
				// The ushort is truncated to a byte.
				m_DrumUpSlot[i]         = (byte)reader.getUShort();
				m_CostList[i]           = reader.getInt();
			}

			for( int i=0; i<DrumLimitMax; ++i ){
				for( int j=0; j<SlotMax; ++j ){
					// 8x10 probability bytes are read only to advance the reader; their values are
					// discarded.
					reader.getByte();	// スロットの抽選確率.
				}
			}

			m_DrumUpCost = reader.getInt();// ドラム交換のコスト.
		}

		/// <summary>
		/// ステータスをセットする.
		/// </summary>
		public void setStatus( Samurai.Network.cCasinoSlotParam param ){
			// Kept for the debug getter. The loop below needs each of Drum1–Drum7 and Up1–Up7 to
			// hold at least SlotMax entries.
			m_SlotParamForDemo  = param;

			for( int i=0; i<DrumLimitMax; ++i ){
				if( i == 0 )	// ドラムが0は一個も無視する
					continue;

				for( int j=0; j<SlotMax; ++j ){

					switch(i)
					{
					case 1:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum1[j]);
								m_IsDrumUp[i, j] = param.Up1[j];
							break;
					case 2:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum2[j]);
								m_IsDrumUp[i, j] = param.Up2[j];
							break;
					case 3:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum3[j]);
								m_IsDrumUp[i, j] = param.Up3[j];
							break;
					case 4:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum4[j]);
								m_IsDrumUp[i, j] = param.Up4[j];
							break;
					case 5:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum5[j]);
								m_IsDrumUp[i, j] = param.Up5[j];
							break;
					case 6:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum6[j]);
								m_IsDrumUp[i, j] = param.Up6[j];
							break;
					case 7:
								m_DrumItem[i, j] = new Samurai.App.Common.cItem(param.Drum7[j]);
								m_IsDrumUp[i, j] = param.Up7[j];
							break;
					}
				}
			}
			// The count and cost come from the same response, so NextCost and execute use server
			// values after this call.
			m_DrumUpCount   = param.DrumUpCount;
			m_Cost          = param.PlayCost;
		}

		/// <summary>
		/// 結果をセットする.
		/// </summary>
		public void setResult( int[] result, Samurai.App.Common.cItem prize ){
			// The raw array is kept for debugging, then shifted so that result[k] becomes drum
			// k+1; for example, {3,7} sets drum 1 to slot 3 and drum 2 to slot 7, and the other
			// drums stay -1.
			m_ResultDrumSlotForDemo = result;
			clearResult();
			for (int i = 1; i <= result.Length; ++i) {
				m_ResultDrumSlot[i] = (sbyte)result [i-1];
			}
			// Assigned after clearResult, so the server's prize replaces the null set there.
			m_Prize   = prize;
		}
		
		/// <summary>
		/// 交換コスト.
		/// </summary>
		public int DrumUpCost {
			get{ return m_DrumUpCost; }
		}
		
		/// <summary>
		/// リセット時刻.
		/// </summary>
		public void setTime( string param ){
			// Parsing of the string is left to cTime.
			m_ResetTime = new Samurai.App.Common.cTime( param );
		}
		/// <summary>
		/// リセット時刻.
		/// </summary>
		public Samurai.App.Common.cTime getTime {
			get{ return m_ResetTime; }
		}

		/// <summary>
		/// 変化したスロット.
		/// </summary>
		public void changeSlot( int[] changeDrum , int[] changeSlot ){
			// Copies row i into changeDrum[i] and changeSlot[i]; the caller supplies both arrays
			// with at least two entries.
			for( int i=0; i<2; ++i ){										// 要素数2=[ドラム,場所]
				for( int j=0; j<2; ++j ){
					if( j==0 )	changeDrum[ i ] = m_ChangeDrumUp[ i, j ];	// 1要素目はドラム番号
					else		changeSlot[ i ] = m_ChangeDrumUp[ i, j ];	// 2要素目はスロット番号
				}
			}
		}

		/// <summary>
		/// getAllPrize.
		/// </summary>
		public Samurai.App.Common.cItem[,] getAllPrize{
			// Returns the live array, so any change a caller makes alters this facility's state.
			get{ return m_DrumItem; }
		}
		
		/// <summary>
		/// 上げ済みかどうか返す.
		/// </summary>
		public bool[,] getIsDrumUp{
			get{ return m_IsDrumUp; }
		}

		/// <summary>
		/// デバッグ用.
		/// </summary>
		public Samurai.Network.cCasinoSlotParam SlotParamForDemo{
			get{ return m_SlotParamForDemo; }
		}
		
		/// <summary>
		/// デバッグ用.
		/// </summary>
		public int[] ResultDrumSlotForDemo{
			get{ return m_ResultDrumSlotForDemo; }
		}
	}

}
