/*
 * Parses the player-info reply. After the code, a new cPlayerParam is built and filled from the
 * nested object under key param, then the base response's notices are read. The key is lowercase,
 * unlike the Param key in the option-get reply.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// プレイヤー情報取得
	public class cApiPlayerParamGetResponse : aApiResponse {

		// レスポンスコード
		public enum eCode {
			OK = 0,
		}


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code { get { return this.m_code; } set { this.m_code = value; } }

		// プレイヤーパラメータ
		private cPlayerParam m_param;
		public  cPlayerParam param { get { return this.m_param; } set { this.m_param = value; } }

		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code   = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Replaced with a fresh object on each Deserialize call, never updated in place.
			this.m_param = new cPlayerParam();
			this.m_param.Deserialize( aParam.GetHash( familyList, "param" ) );
			this.m_Notices  = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
