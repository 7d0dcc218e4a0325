/*
 * Parses the option-get reply. After the code, a new cOptionParam is built and fills itself from
 * the nested object under Param, then the base response's notices are read.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// パラメータ取得
	public class cApiOptionParamGetResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// パラメータ
		private cOptionParam m_Param;
		public  cOptionParam Param { get { return this.m_Param; } set { this.m_Param = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code  = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// A fresh cOptionParam is created on every call, so a second Deserialize replaces the
			// old object instead of updating it.
			this.m_Param = new cOptionParam();
			this.m_Param.Deserialize( aParam.GetHash( familyList, "Param" ) );
			this.m_Notices  = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
