/*
 * Reads the level-cap reply. It holds the result code, the player's gold and the updated samurai.
 * Note that the samurai comes from the "samurai" key here, not from "param" as in the other
 * samurai replies.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// レベル上限解放
	/// </summary>
	public class cApiSamuraiGradeupResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// プレイヤが所持する金貨量
		private uint m_money;
		// 更新後の侍データ
		private cSamuraiParam m_samurai;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// プレイヤが所持する金貨量
		public uint money
		{
			get{ return m_money; }
			set{ m_money = value; }
		}
		// 更新後の侍データ
		public cSamuraiParam samurai
		{
			get{ return m_samurai; }
			set{ m_samurai = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Gold is cast straight from "money" as a uint.
			m_money = aParam.Cast<uint>(familyList,"money");
			// A new cSamuraiParam is built on each call and filled from the "samurai" hash.
			m_samurai = new cSamuraiParam();
			m_samurai.Deserialize(aParam.GetHash(familyList,"samurai"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
