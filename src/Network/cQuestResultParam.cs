/*
 * Carries the outcome of a finished quest: player experience, a per-samurai experience array,
 * several reward item lists, money, and two bonus item lists. Serialize writes the fields in
 * declaration order and Deserialize reads the same keys. The uint array goes through Serialize_Arr
 * and Deserialize_Arr, while the item lists go through the object-array helpers typed as
 * cItemParam. Every array field starts empty rather than null, so even a fresh instance passes
 * arrays, not nulls, to those helpers.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cQuestResultParam : aParam
	{
		private uint	m_PlayerExp;
		public  uint  PlayerExp
		{
			get { return m_PlayerExp;}
			set { m_PlayerExp = value;}
		}
		private uint[]	m_SamuraiExp = new uint[0];
		public  uint[]  SamuraiExp
		{
			get { return m_SamuraiExp;}
			set { m_SamuraiExp = value;}
		}
		private cItemParam[]	m_QuestReward = new cItemParam[0];
		public  cItemParam[]  QuestReward
		{
			get { return m_QuestReward;}
			set { m_QuestReward = value;}
		}
		private cItemParam[]	m_MissionReward = new cItemParam[0];
		public  cItemParam[]  MissionReward
		{
			get { return m_MissionReward;}
			set { m_MissionReward = value;}
		}
		private cItemParam[]	m_BattleReward = new cItemParam[0];
		public  cItemParam[]  BattleReward
		{
			get { return m_BattleReward;}
			set { m_BattleReward = value;}
		}
		private cItemParam[]	m_ItemBox = new cItemParam[0];
		public  cItemParam[]  ItemBox
		{
			get { return m_ItemBox;}
			set { m_ItemBox = value;}
		}
		private uint	m_Money;
		public  uint  Money
		{
			get { return m_Money;}
			set { m_Money = value;}
		}
		private cItemParam[]	m_BattleBonus = new cItemParam[0];
		public  cItemParam[]  BattleBonus
		{
			get { return m_BattleBonus;}
			set { m_BattleBonus = value;}
		}
		private cItemParam[]	m_LuckBonus = new cItemParam[0];
		public  cItemParam[]  LuckBonus
		{
			get { return m_LuckBonus;}
			set { m_LuckBonus = value;}
		}

		public override string Serialize()
		{
			// SamuraiExp uses Serialize_Arr with both flags false, the same call cSamuraiParam
			// makes for its numeric arrays. The six cItemParam arrays use Serialize_ObjectArr
			// instead.
			return "{\"PlayerExp\":" + m_PlayerExp.ToString() + ","
			 + "\"SamuraiExp\":" + aParam.Serialize_Arr(m_SamuraiExp, false, false) + ","
			 + "\"QuestReward\":" + aParam.Serialize_ObjectArr(m_QuestReward) + ","
			 + "\"MissionReward\":" + aParam.Serialize_ObjectArr(m_MissionReward) + ","
			 + "\"BattleReward\":" + aParam.Serialize_ObjectArr(m_BattleReward) + ","
			 + "\"ItemBox\":" + aParam.Serialize_ObjectArr(m_ItemBox) + ","
			 + "\"Money\":" + m_Money.ToString() + ","
			 + "\"BattleBonus\":" + aParam.Serialize_ObjectArr(m_BattleBonus) + ","
			 + "\"LuckBonus\":" + aParam.Serialize_ObjectArr(m_LuckBonus) + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_PlayerExp = aParam.Cast<uint>(familyList, "PlayerExp");
			// Deserialize_Arr<uint> turns the list under SamuraiExp into uint values. The reward
			// lists that follow are handed to Deserialize_ObjectArr<cItemParam> instead.
			m_SamuraiExp = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "SamuraiExp", false));
			m_QuestReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "QuestReward", false), false);
			m_MissionReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "MissionReward", false), false);
			m_BattleReward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "BattleReward", false), false);
			m_ItemBox = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "ItemBox", false), false);
			// Money is read between the item lists, matching its place in Serialize. Each read is
			// a lookup by key, so the order does not change the result, but keeping the two
			// methods aligned makes them easy to compare.
			m_Money = aParam.Cast<uint>(familyList, "Money");
			m_BattleBonus = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "BattleBonus", false), false);
			m_LuckBonus = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "LuckBonus", false), false);
		}
	}
}
