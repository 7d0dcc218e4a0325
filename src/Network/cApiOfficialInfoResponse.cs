/*
 * Parses the article list reply. Deserialize reads the code, turns the articles list into
 * cOfficialInfoParam objects, and fills the base response's notices.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// 掲示板記事リスト取得
	public class cApiOfficialInfoResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// 記事一覧
		private cOfficialInfoParam[] m_articles = new cOfficialInfoParam[]{};
		/// <summary>
		/// Empty by default, so reading articles before Deserialize gives zero entries instead of
		/// null.
		/// </summary>
		public  cOfficialInfoParam[] articles { get { return this.m_articles; } set { this.m_articles = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code     = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			this.m_articles = aParam.Deserialize_ObjectArr<cOfficialInfoParam>( aParam.GetList(familyList, "articles", false), false );
			this.m_Notices  = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
