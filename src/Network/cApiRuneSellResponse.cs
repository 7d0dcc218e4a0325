/*
 * Reads the sale reply. It holds the result code, the player's gold after the sale and the
 * notices, read in that order.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ルーン売却API
	/// </summary>
	public class cApiRuneSellResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// プレイヤが所持する金貨量
		private uint m_Money;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// プレイヤが所持する金貨量
		public uint Money
		{
			get{ return m_Money; }
			set{ m_Money = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Money is read straight from the "Money" key as a uint, through aParam.Cast, rather
			// than through a string.
			m_Money = aParam.Cast<uint>(familyList,"Money");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
