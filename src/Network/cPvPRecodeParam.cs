/*
 * Carries one PvP record entry as a flat JSON-like object. Serialize builds the text by string
 * concatenation in a fixed key order, and Deserialize reads the same keys back from an already
 * parsed dictionary through the aParam helpers. The nested Samurai entry is handed to
 * cSamuraiParam, so its layout follows that class.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cPvPRecodeParam : aParam
	{
		private string	m_ID;
		public  string  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}
		private bool	m_IsAttack;
		public  bool  IsAttack
		{
			get { return m_IsAttack;}
			set { m_IsAttack = value;}
		}
		private bool	m_IsWin;
		public  bool  IsWin
		{
			get { return m_IsWin;}
			set { m_IsWin = value;}
		}
		private int	m_RankUpValue;
		public  int  RankUpValue
		{
			get { return m_RankUpValue;}
			set { m_RankUpValue = value;}
		}
		private cSamuraiParam	m_Samurai;
		public  cSamuraiParam  Samurai
		{
			get { return m_Samurai;}
			set { m_Samurai = value;}
		}
		private string	m_Name;
		public  string  Name
		{
			get { return m_Name;}
			set { m_Name = value;}
		}
		private int	m_Level;
		public  int  Level
		{
			get { return m_Level;}
			set { m_Level = value;}
		}
		private string	m_DateTime;
		public  string  DateTime
		{
			get { return m_DateTime;}
			set { m_DateTime = value;}
		}

		/// <summary>
		/// Strings are wrapped in quotes, while numbers and booleans are written bare, with
		/// booleans as lowercase true or false. ToString is called on ID, Name and DateTime, so
		/// they must be set before this runs. A null Samurai is written as the literal null.
		/// </summary>
		public override string Serialize()
		{
			return "{\"ID\":\"" + m_ID.ToString() + "\","
			 + "\"IsAttack\":" + (m_IsAttack?"true":"false") + ","
			 + "\"IsWin\":" + (m_IsWin?"true":"false") + ","
			 + "\"RankUpValue\":" + m_RankUpValue.ToString() + ","
			 + "\"Samurai\":" + (m_Samurai != null ? m_Samurai.Serialize() : "null") + ","
			 + "\"Name\":\"" + m_Name.ToString() + "\","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"DateTime\":\"" + m_DateTime.ToString() + "\","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_ID = aParam.GetString(familyList, "ID");
			m_IsAttack = aParam.Cast<bool>(familyList, "IsAttack");
			m_IsWin = aParam.Cast<bool>(familyList, "IsWin");
			m_RankUpValue = aParam.Cast<int>(familyList, "RankUpValue");
			// A fresh cSamuraiParam is created on every call, replacing any earlier one, and it
			// fills itself from the nested dictionary under the Samurai key.
			m_Samurai = new cSamuraiParam();
			m_Samurai.Deserialize(aParam.GetHash(familyList, "Samurai"));
			m_Name = aParam.GetString(familyList, "Name");
			m_Level = aParam.Cast<int>(familyList, "Level");
			m_DateTime = aParam.GetString(familyList, "DateTime");
		}
	}
}
