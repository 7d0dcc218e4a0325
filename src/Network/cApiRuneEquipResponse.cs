/*
 * Reads the rune equip reply. The "code" entry is read as a string and converted to eCode, whose
 * only named value is OK, and the inherited m_Notices array is filled from the "Notices" list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// パラメータ指定の通常装備API
	/// </summary>
	public class cApiRuneEquipResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
