/*
 * Parses the reply to the create-count request. Deserialize converts the code string into eCode,
 * reads the count as an int and fills the notices list kept by the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// アイテムを作成できる数の取得
	public class cApiMobileItemCreateCountResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// アイテム数
		private int m_count;
		public  int count { get { return this.m_count; } set { this.m_count = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// count is cast to a signed int, unlike the uint money field in the item-create reply.
			this.m_count = aParam.Cast<int>( familyList, "count" );
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
