/*
 * Parses the option-set reply, reading only the result code and the base response's notices; the
 * saved options are not read back here.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// パラメータ設定
	public class cApiOptionParamSetResponse : aApiResponse {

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
