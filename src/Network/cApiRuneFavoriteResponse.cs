/*
 * Reads the favorite-change reply. The string "code" entry becomes an eCode, where only OK is
 * named, and the "Notices" list becomes the inherited notice array.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ルーンお気に入り変更API
	/// </summary>
	public class cApiRuneFavoriteResponse : aApiResponse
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
