/*
 * Reads the multi-rune reply. It takes the result code, then the "Runes" list as cRuneParam
 * objects, then the notices. Runes starts as an empty array, so it is not null before Deserialize
 * runs.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ルーン複数取得API
	/// </summary>
	public class cApiRuneParamsGetResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// ルーンパラメータ配列
		private cRuneParam[] m_Runes = new cRuneParam[0];

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// ルーンパラメータ配列
		public cRuneParam[] Runes
		{
			get{ return m_Runes; }
			set{ m_Runes = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Runes passes false for both flags of GetList and Deserialize_ObjectArr, whereas the
			// notice read passes true for both.
			m_Runes = aParam.Deserialize_ObjectArr<cRuneParam>(aParam.GetList(familyList,"Runes",false),false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
