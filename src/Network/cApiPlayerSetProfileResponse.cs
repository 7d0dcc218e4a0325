/*
 * Parses the profile reply. Deserialize reads the code, the comment string sent back, and the base
 * response's notices.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// プロファイル登録
	public class cApiPlayerSetProfileResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// コメント
		private string m_comment;
		public  string comment { get { return this.m_comment; } set { this.m_comment = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_comment = aParam.GetString( familyList, "comment" );
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
