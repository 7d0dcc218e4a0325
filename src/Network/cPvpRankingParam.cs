/*
 * Represents one row of a PvP ranking: a samurai snapshot, rank, player name and level, and
 * offence and defence combat power. Serialize and Deserialize use the same key names, and
 * SamuraiData is nested as a cSamuraiParam object.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cPvpRankingParam : aParam
	{
		private cSamuraiParam	m_SamuraiData;
		public  cSamuraiParam  SamuraiData
		{
			get { return m_SamuraiData;}
			set { m_SamuraiData = value;}
		}
		private uint	m_Rank;
		public  uint  Rank
		{
			get { return m_Rank;}
			set { m_Rank = value;}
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
		private uint	m_OffenceCombatPower;
		public  uint  OffenceCombatPower
		{
			get { return m_OffenceCombatPower;}
			set { m_OffenceCombatPower = value;}
		}
		private uint	m_DefenceCombatPower;
		public  uint  DefenceCombatPower
		{
			get { return m_DefenceCombatPower;}
			set { m_DefenceCombatPower = value;}
		}
		private string	m_ID;
		public  string  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}

		public override string Serialize()
		{
			// A null SamuraiData is emitted as the literal null. Name and ID must be set, because
			// ToString is called on them.
			return "{\"SamuraiData\":" + (m_SamuraiData != null ? m_SamuraiData.Serialize() : "null") + ","
			 + "\"Rank\":" + m_Rank.ToString() + ","
			 + "\"Name\":\"" + m_Name.ToString() + "\","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"OffenceCombatPower\":" + m_OffenceCombatPower.ToString() + ","
			 + "\"DefenceCombatPower\":" + m_DefenceCombatPower.ToString() + ","
			 + "\"ID\":\"" + m_ID.ToString() + "\","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			// A new SamuraiData is allocated on every call, so a reference a caller kept to the
			// earlier object no longer matches this instance afterwards.
			m_SamuraiData = new cSamuraiParam();
			m_SamuraiData.Deserialize(aParam.GetHash(familyList, "SamuraiData"));
			m_Rank = aParam.Cast<uint>(familyList, "Rank");
			m_Name = aParam.GetString(familyList, "Name");
			// Level is read as a byte to match its field, while Rank and both combat powers are
			// read as uint.
			m_Level = aParam.Cast<byte>(familyList, "Level");
			m_OffenceCombatPower = aParam.Cast<uint>(familyList, "OffenceCombatPower");
			m_DefenceCombatPower = aParam.Cast<uint>(familyList, "DefenceCombatPower");
			m_ID = aParam.GetString(familyList, "ID");
		}
	}
}
