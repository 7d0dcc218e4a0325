/*
 * Reads the multi-samurai reply. Unlike the single fetch, "param" here is a list, turned into a
 * cSamuraiParam array, followed by the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍一斉取得API
	/// </summary>
	public class cApiSamuraiParamsGetResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// 侍パラメータ配列
		private cSamuraiParam[] m_param = new cSamuraiParam[0];

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// 侍パラメータ配列
		public cSamuraiParam[] param
		{
			get{ return m_param; }
			// Starts as an empty array, so it is not null before Deserialize runs.
			set{ m_param = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Passes false for both flags, as other non-notice object lists do, where the notice
			// read passes true.
			m_param = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList,"param",false),false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
