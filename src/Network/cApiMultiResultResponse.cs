/*
 * Holds the result of a multiplayer battle as returned by the server: player and per-stat
 * experience, money, reward item lists, one quest reward and a flag word. Deserialize reads each
 * field by key from the parsed hash. It builds the quest reward object in place and the arrays
 * through aParam helpers.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

namespace Samurai.Network
{
	/// <summary>レスポンスデータ</summary>
	public class cApiMultiResultResponse : aApiResponse
	{
		private eCode m_code;
		private int m_PlayerExp;
		/// <summary>
		/// Arrays start empty so their getters return empty rather than null before Deserialize;
		/// QuestReward has no such default and stays null until then.
		/// </summary>
		private int[] m_SamuraiExp = new int[0];
		private int m_Money;
		private cItemParam[] m_Item = new cItemParam[0];
		private cItemParam[] m_BattleReward = new cItemParam[0];
		private cItemParam m_QuestReward;
		/// <summary>
		/// Bit flags as described on Flag; test a single flag with a bitwise AND against its mask
		/// rather than comparing the whole value.
		/// </summary>
		private uint m_Flag;

		public cApiMultiResultResponse()
		{
		}

		/// <summary>処理結果コード</summary>
		public eCode code
		{
			get { return this.m_code; }
			set { this.m_code = value; }
		}

		/// <summary>プレイヤー経験値</summary>
		public int PlayerExp
		{
			get { return this.m_PlayerExp; }
			set { this.m_PlayerExp = value; }
		}

		/// <summary>武将経験値: [0：str, 1：vit, 2：int, 3：mnd, 4：agi, 5：dex]</summary>
		public int[] SamuraiExp
		{
			// Deserialize takes the list at whatever length the server sends, so check Length
			// before indexing the six slots named above.
			get { return this.m_SamuraiExp; }
			set { this.m_SamuraiExp = value; }
		}

		/// <summary>所持金</summary>
		public int Money
		{
			get { return this.m_Money; }
			set { this.m_Money = value; }
		}

		/// <summary>報酬アイテム</summary>
		public cItemParam[] Item
		{
			get { return this.m_Item; }
			set { this.m_Item = value; }
		}

		/// <summary>戦闘報酬アイテム</summary>
		public cItemParam[] BattleReward
		{
			get { return this.m_BattleReward; }
			set { this.m_BattleReward = value; }
		}

		/// <summary>任務報酬アイテム</summary>
		public cItemParam QuestReward
		{
			get { return this.m_QuestReward; }
			set { this.m_QuestReward = value; }
		}

		/// <summary>フラグ(1bit：置き換えあり, 2bit：競技新記録あり)</summary>
		public uint Flag
		{
			get { return this.m_Flag; }
			set { this.m_Flag = value; }
		}

		/// <summary>
		/// デシリアライズ
		/// </summary>
		/// <param name="familyList">逆シリアル化するハッシュ</param>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			//処理結果コード
			this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			//プレイヤー経験値
			this.m_PlayerExp = aParam.Cast<int>(familyList, "PlayerExp");
			//武将経験値
			this.m_SamuraiExp = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "SamuraiExp"));
			//所持金
			this.m_Money = aParam.Cast<int>(familyList, "Money");
			//報酬アイテム
			this.m_Item = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Item"));
			//戦闘報酬アイテム
			this.m_BattleReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "BattleReward"));
			//任務報酬アイテム
			this.m_QuestReward = new cItemParam();
			// Assigned a new object just before this read, so QuestReward is non-null once
			// Deserialize reaches this line.
			this.m_QuestReward.Deserialize(aParam.GetHash(familyList, "QuestReward"));
			//フラグ(1bit：置き換えあり, 2bit：競技新記録あり)
			this.m_Flag = aParam.Cast<uint>(familyList, "Flag");
			//お知らせ一覧
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true));
		}

		/// <summary>処理結果</summary>
		public enum eCode
		{
			/// <summary>OK</summary>
			OK = 0,
		}
	}
}
