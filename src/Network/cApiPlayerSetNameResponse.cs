/*
 * Parses the name-registration reply. Deserialize reads the code, the name string returned by the
 * server, and the base response's notices.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// ユーザー名登録
	public class cApiPlayerSetNameResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// ユーザー名
		private string m_name;
		public  string name { get { return this.m_name; } set { this.m_name = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_name = aParam.GetString( familyList, "name" );
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
