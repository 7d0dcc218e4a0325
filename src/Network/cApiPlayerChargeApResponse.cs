/*
 * Parses the AP restore reply. Deserialize reads the code, the AP value and the time it last
 * changed, the free and paid gem counts, and the base response's notices. All counts are unsigned,
 * and ApAt is stored as the raw server string.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// Apの回復
	public class cApiPlayerChargeApResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// 行動力
		private uint m_Ap;
		public  uint Ap { get { return this.m_Ap; } set { this.m_Ap = value; } }

		// Apの状態が変更された時間
		private string m_ApAt;
		public  string ApAt { get { return this.m_ApAt; } set { this.m_ApAt = value; } }

		// 無償石
		private uint m_GemFree;
		public  uint GemFree { get { return this.m_GemFree; } set { this.m_GemFree = value; } }

		// 有償石
		private uint m_GemPaid;
		public  uint GemPaid { get { return this.m_GemPaid; } set { this.m_GemPaid = value; } }
		
		
		
		
		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code     = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_Ap = aParam.Cast<uint>( familyList, "Ap" );
			this.m_ApAt = aParam.GetString( familyList, "ApAt" );
			// Free and paid gems are read from separate keys and kept apart; nothing here sums
			// them.
			this.m_GemFree = aParam.Cast<uint>( familyList, "GemFree" );
			this.m_GemPaid = aParam.Cast<uint>( familyList, "GemPaid" );
			this.m_Notices  = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
