/*
 * Parses the item-create reply. Deserialize reads the result code, the number of items obtained as
 * an int, the money obtained as a uint, and then the notices list from the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// アイテム作成
	public class cApiMobileItemCreateResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// 取得数
		private int m_count;
		public  int count { get { return this.m_count; } set { this.m_count = value; } }

		// 取得お金
		private uint m_money;
		public  uint money { get { return this.m_money; } set { this.m_money = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_count = aParam.Cast<int>( familyList, "count" );
			// money is cast as unsigned, so it cannot represent a negative amount.
			this.m_money = aParam.Cast<uint>( familyList, "money" );
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
