/*
 * Parses the reply to the item-count adjustment. Only the result code and the base response's
 * notices are read; no item data is read back.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// ユーザーが保持しているアイテムの数を調節に使用
	public class cApiMobileItemListSetResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
