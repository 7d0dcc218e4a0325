/*
 * Parses the reply to the article-freshness check. Deserialize reads the code, the newest article
 * id as an int, and the base response's notices.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// 掲示板記事の新しさ取得
	public class cApiOfficialInfoSimpleResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// 最新記事ID
		private int m_newestID;
		public  int newestID { get { return this.m_newestID; } set { this.m_newestID = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code      = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Only the newest id is read here; the article list itself is parsed by
			// cApiOfficialInfoResponse.
			this.m_newestID  = aParam.Cast<int>( familyList, "newestID" );
			this.m_Notices  = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
