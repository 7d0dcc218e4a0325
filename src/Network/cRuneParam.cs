/*
 * Describes one rune: its ID, serial, main effect, experience, level, slot, a list of sub-effects
 * and a favorite flag. Serialize and Deserialize use matching keys. The sub-effects are nested
 * cRuneSubEffectParam objects handled through the aParam object-array helpers. Every other field
 * is a value type, so only SubEffects could be null, and it starts as an empty array.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cRuneParam : aParam
	{
		private uint	m_ID;
		public  uint  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}
		private uint	m_Serial;
		public  uint  Serial
		{
			get { return m_Serial;}
			set { m_Serial = value;}
		}
		private uint	m_MainEffectID;
		public  uint  MainEffectID
		{
			get { return m_MainEffectID;}
			set { m_MainEffectID = value;}
		}
		private uint	m_Exp;
		public  uint  Exp
		{
			get { return m_Exp;}
			set { m_Exp = value;}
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
		private cRuneSubEffectParam[]	m_SubEffects = new cRuneSubEffectParam[0];
		public  cRuneSubEffectParam[]  SubEffects
		{
			get { return m_SubEffects;}
			set { m_SubEffects = value;}
		}
		private bool	m_Favorite;
		public  bool  Favorite
		{
			get { return m_Favorite;}
			set { m_Favorite = value;}
		}

		public override string Serialize()
		{
			// Unlike the string IDs in the PvP classes, ID here is a uint and is written bare,
			// without quotes.
			return "{\"ID\":" + m_ID.ToString() + ","
			 + "\"Serial\":" + m_Serial.ToString() + ","
			 + "\"MainEffectID\":" + m_MainEffectID.ToString() + ","
			 + "\"Exp\":" + m_Exp.ToString() + ","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"Slot\":" + m_Slot.ToString() + ","
			 + "\"SubEffects\":" + aParam.Serialize_ObjectArr(m_SubEffects) + ","
			 + "\"Favorite\":" + (m_Favorite?"true":"false") + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_ID = aParam.Cast<uint>(familyList, "ID");
			m_Serial = aParam.Cast<uint>(familyList, "Serial");
			m_MainEffectID = aParam.Cast<uint>(familyList, "MainEffectID");
			m_Exp = aParam.Cast<uint>(familyList, "Exp");
			m_Level = aParam.Cast<uint>(familyList, "Level");
			m_Slot = aParam.Cast<uint>(familyList, "Slot");
			// SubEffects is replaced by what Deserialize_ObjectArr returns for the SubEffects
			// list, with the same false flags as the other object lists.
			m_SubEffects = aParam.Deserialize_ObjectArr<cRuneSubEffectParam>(aParam.GetList(familyList, "SubEffects", false), false);
			m_Favorite = aParam.Cast<bool>(familyList, "Favorite");
		}
	}
}
