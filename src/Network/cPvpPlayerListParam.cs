/*
 * Holds one player entry of a PvP list together with that player's samurai, weapons and runes, and
 * converts it to and from JSON-like text in the aParam style. The three arrays start empty rather
 * than null. They are written and read through the aParam object-array helpers, with the element
 * types given as cSamuraiParam, cWeaponParam and cRuneParam.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cPvpPlayerListParam : aParam
	{
		private string	m_ID;
		public  string  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}
		private string	m_Name;
		public  string  Name
		{
			get { return m_Name;}
			set { m_Name = value;}
		}
		private byte	m_Level;
		public  byte  Level
		{
			get { return m_Level;}
			set { m_Level = value;}
		}
		private uint	m_Rank;
		public  uint  Rank
		{
			get { return m_Rank;}
			set { m_Rank = value;}
		}
		private cSamuraiParam[]	m_Samurai = new cSamuraiParam[0];
		public  cSamuraiParam[]  Samurai
		{
			get { return m_Samurai;}
			set { m_Samurai = value;}
		}
		private cWeaponParam[]	m_Weapon = new cWeaponParam[0];
		public  cWeaponParam[]  Weapon
		{
			get { return m_Weapon;}
			set { m_Weapon = value;}
		}
		private cRuneParam[]	m_Runes = new cRuneParam[0];
		public  cRuneParam[]  Runes
		{
			get { return m_Runes;}
			set { m_Runes = value;}
		}

		/// <summary>
		/// Level is a byte and Rank a uint, so neither prints a minus sign. ToString is called on
		/// ID and Name, so both must be non-null before this runs.
		/// </summary>
		public override string Serialize()
		{
			return "{\"ID\":\"" + m_ID.ToString() + "\","
			 + "\"Name\":\"" + m_Name.ToString() + "\","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"Rank\":" + m_Rank.ToString() + ","
			 + "\"Samurai\":" + aParam.Serialize_ObjectArr(m_Samurai) + ","
			 + "\"Weapon\":" + aParam.Serialize_ObjectArr(m_Weapon) + ","
			 + "\"Runes\":" + aParam.Serialize_ObjectArr(m_Runes) + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_ID = aParam.GetString(familyList, "ID");
			m_Name = aParam.GetString(familyList, "Name");
			m_Level = aParam.Cast<byte>(familyList, "Level");
			m_Rank = aParam.Cast<uint>(familyList, "Rank");
			// Each array is replaced by what Deserialize_ObjectArr returns for the list under its
			// key. The same false flags are passed to GetList and Deserialize_ObjectArr for all
			// three lists.
			m_Samurai = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList, "Samurai", false), false);
			m_Weapon = aParam.Deserialize_ObjectArr<cWeaponParam>(aParam.GetList(familyList, "Weapon", false), false);
			m_Runes = aParam.Deserialize_ObjectArr<cRuneParam>(aParam.GetList(familyList, "Runes", false), false);
		}
	}
}
