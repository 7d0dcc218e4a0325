/*
 * Reads the creation reply. It converts the string code to eCode, then builds a new cSamuraiParam
 * from the "param" hash, then fills the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍入手API
	/// </summary>
	public class cApiSamuraiCreateResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// 作製した侍データ
		private cSamuraiParam m_param;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// 作製した侍データ
		public cSamuraiParam param
		{
			get{ return m_param; }
			set{ m_param = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// A new param object is created on each Deserialize, so a reference the caller kept
			// from before stays unchanged.
			m_param = new cSamuraiParam();
			m_param.Deserialize(aParam.GetHash(familyList,"param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
