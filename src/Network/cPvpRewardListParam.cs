/*
 * Describes the reward items given to a span of ranks from StartRank to EndRank, and converts it
 * to and from the aParam text and dictionary forms. Reward holds cItemParam entries and starts as
 * an empty array.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cPvpRewardListParam : aParam
	{
		private int	m_StartRank;
		public  int  StartRank
		{
			get { return m_StartRank;}
			set { m_StartRank = value;}
		}
		private int	m_EndRank;
		public  int  EndRank
		{
			get { return m_EndRank;}
			set { m_EndRank = value;}
		}
		private cItemParam[]	m_Reward = new cItemParam[0];
		public  cItemParam[]  Reward
		{
			get { return m_Reward;}
			set { m_Reward = value;}
		}

		public override string Serialize()
		{
			return "{\"StartRank\":" + m_StartRank.ToString() + ","
			 + "\"EndRank\":" + m_EndRank.ToString() + ","
			 + "\"Reward\":" + aParam.Serialize_ObjectArr(m_Reward) + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_StartRank = aParam.Cast<int>(familyList, "StartRank");
			m_EndRank = aParam.Cast<int>(familyList, "EndRank");
			// Reward is replaced by whatever Deserialize_ObjectArr returns for the Reward list.
			m_Reward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Reward", false), false);
		}
	}
}
