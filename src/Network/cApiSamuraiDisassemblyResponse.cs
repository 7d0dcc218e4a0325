/*
 * Reads the disassembly reply. It holds the result code, two separate item arrays for direct
 * rewards and for presents, a count of skill books and the notices. Both item arrays start empty,
 * so they are not null before Deserialize runs.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 侍分解API
	/// </summary>
	public class cApiSamuraiDisassemblyResponse : aApiResponse
	{
		// データコード
		public enum eCode
		{
			OK				= 0,	// エラーなし
		}


		// 結果コード
		private eCode m_code;
		// アイテム報酬
		private cItemParam[] m_Items = new cItemParam[0];
		// プレゼントアイテム
		private cItemParam[] m_Presents = new cItemParam[0];
		// スキル悟りの書数
		private uint m_SkillCoin;

		// 結果コード
		public eCode code
		{
			get{ return m_code; }
			set{ m_code = value; }
		}
		// アイテム報酬
		public cItemParam[] Items
		{
			get{ return m_Items; }
			set{ m_Items = value; }
		}
		// プレゼントアイテム
		public cItemParam[] Presents
		{
			get{ return m_Presents; }
			set{ m_Presents = value; }
		}
		// スキル悟りの書数
		public uint SkillCoin
		{
			get{ return m_SkillCoin; }
			set{ m_SkillCoin = value; }
		}


		// JSONデータからの読み込み
		public override void Deserialize( Dictionary<string,object> familyList )
		{
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList,"code"));
			// Items and Presents come from different keys but use the same object reader with both
			// flags false, so they stay two distinct lists.
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList,"Items",false),false);
			m_Presents = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList,"Presents",false),false);
			// SkillCoin is read directly as a uint from its key through aParam.Cast.
			m_SkillCoin = aParam.Cast<uint>(familyList,"SkillCoin");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList,"Notices",true),true);
		}
	}
}
