/*
 * Holds one rune sub-effect as an ID, level and slot, all unsigned, and converts it to and from
 * the aParam text and dictionary forms. cRuneParam keeps an array of these in its SubEffects
 * field.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cRuneSubEffectParam : aParam
	{
		private uint	m_ID;
		public  uint  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}
		private uint	m_Level;
		public  uint  Level
		{
			get { return m_Level;}
			set { m_Level = value;}
		}
		private uint	m_Slot;
		public  uint  Slot
		{
			get { return m_Slot;}
			set { m_Slot = value;}
		}

		public override string Serialize()
		{
			return "{\"ID\":" + m_ID.ToString() + ","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"Slot\":" + m_Slot.ToString() + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_ID = aParam.Cast<uint>(familyList, "ID");
			m_Level = aParam.Cast<uint>(familyList, "Level");
			m_Slot = aParam.Cast<uint>(familyList, "Slot");
		}
	}
}
