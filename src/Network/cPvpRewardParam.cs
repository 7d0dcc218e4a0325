/*
 * Pairs a single rank with its reward items and converts them to and from the aParam text and
 * dictionary forms. Reward starts as an empty cItemParam array.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cPvpRewardParam : aParam
	{
		private int	m_Rank;
		public  int  Rank
		{
			get { return m_Rank;}
			set { m_Rank = value;}
		}
		private cItemParam[]	m_Reward = new cItemParam[0];
		public  cItemParam[]  Reward
		{
			get { return m_Reward;}
			set { m_Reward = value;}
		}

		public override string Serialize()
		{
			// The Reward array is written through Serialize_ObjectArr, the same helper the other
			// item lists use.
			return "{\"Rank\":" + m_Rank.ToString() + ","
			 + "\"Reward\":" + aParam.Serialize_ObjectArr(m_Reward) + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_Rank = aParam.Cast<int>(familyList, "Rank");
			m_Reward = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Reward", false), false);
		}
	}
}
