/*
 * Holds the full state of one samurai: identity, small byte-sized stats, equipment flags, command
 * levels and experience, training state, the int attributes named with an a prefix, rune slots and
 * skills. Serialize writes every field in declaration order as one object, and Deserialize reads
 * each key back with a type that matches its field, so both methods must be changed together when
 * a field is added or renamed. The primitive arrays go through Serialize_Arr and Deserialize_Arr,
 * and Runes goes through the object-array helpers.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cSamuraiParam : aParam
	{
		private uint	m_Serial;
		public  uint  Serial
		{
			get { return m_Serial;}
			set { m_Serial = value;}
		}
		private uint	m_ID;
		public  uint  ID
		{
			get { return m_ID;}
			set { m_ID = value;}
		}
		/// <summary>
		/// Level, Type, Rank, EquipComp, Team and Luck are bytes, so each holds 0 to 255 and prints
		/// as a plain decimal.
		/// </summary>
		private byte	m_Level;
		public  byte  Level
		{
			get { return m_Level;}
			set { m_Level = value;}
		}
		private byte	m_Type;
		public  byte  Type
		{
			get { return m_Type;}
			set { m_Type = value;}
		}
		private byte	m_Rank;
		public  byte  Rank
		{
			get { return m_Rank;}
			set { m_Rank = value;}
		}
		private byte	m_EquipComp;
		public  byte  EquipComp
		{
			get { return m_EquipComp;}
			set { m_EquipComp = value;}
		}
		private byte	m_Team;
		public  byte  Team
		{
			get { return m_Team;}
			set { m_Team = value;}
		}
		private byte	m_Luck;
		public  byte  Luck
		{
			get { return m_Luck;}
			set { m_Luck = value;}
		}
		/// <summary>
		/// Weapon is a single uint here, not a cWeaponParam object like the entries of
		/// cPvpPlayerListParam's Weapon array.
		/// </summary>
		private uint	m_Weapon;
		public  uint  Weapon
		{
			get { return m_Weapon;}
			set { m_Weapon = value;}
		}
		private uint	m_Exp;
		public  uint  Exp
		{
			get { return m_Exp;}
			set { m_Exp = value;}
		}
		private uint	m_Parts;
		public  uint  Parts
		{
			get { return m_Parts;}
			set { m_Parts = value;}
		}
		/// <summary>
		/// Equip, CommandLevel and CommandExp start as empty arrays rather than null, and nothing
		/// here requires them to have the same length.
		/// </summary>
		private bool[]	m_Equip = new bool[0];
		public  bool[]  Equip
		{
			get { return m_Equip;}
			set { m_Equip = value;}
		}
		private byte[]	m_CommandLevel = new byte[0];
		public  byte[]  CommandLevel
		{
			get { return m_CommandLevel;}
			set { m_CommandLevel = value;}
		}
		private uint[]	m_CommandExp = new uint[0];
		public  uint[]  CommandExp
		{
			get { return m_CommandExp;}
			set { m_CommandExp = value;}
		}
		private uint	m_QuestCount;
		public  uint  QuestCount
		{
			get { return m_QuestCount;}
			set { m_QuestCount = value;}
		}
		private byte	m_Training;
		public  byte  Training
		{
			get { return m_Training;}
			set { m_Training = value;}
		}
		/// <summary>
		/// TrainingFinish is kept as a raw string, with no date parsing. A null value is written
		/// by Serialize as an empty string.
		/// </summary>
		private string	m_TrainingFinish;
		public  string  TrainingFinish
		{
			get { return m_TrainingFinish;}
			set { m_TrainingFinish = value;}
		}
		private bool	m_Star5Action;
		public  bool  Star5Action
		{
			get { return m_Star5Action;}
			set { m_Star5Action = value;}
		}
		private uint	m_CustomCommand;
		public  uint  CustomCommand
		{
			get { return m_CustomCommand;}
			set { m_CustomCommand = value;}
		}
		/// <summary>
		/// The a-prefixed attributes are signed ints, unlike the unsigned base fields, so they can
		/// hold negative values and write them with a leading minus sign.
		/// </summary>
		private int	m_aHP;
		public  int  aHP
		{
			get { return m_aHP;}
			set { m_aHP = value;}
		}
		private int	m_aMP;
		public  int  aMP
		{
			get { return m_aMP;}
			set { m_aMP = value;}
		}
		private int	m_aAtk;
		public  int  aAtk
		{
			get { return m_aAtk;}
			set { m_aAtk = value;}
		}
		private int	m_aDef;
		public  int  aDef
		{
			get { return m_aDef;}
			set { m_aDef = value;}
		}
		private int	m_aMAtk;
		public  int  aMAtk
		{
			get { return m_aMAtk;}
			set { m_aMAtk = value;}
		}
		private int	m_aMDef;
		public  int  aMDef
		{
			get { return m_aMDef;}
			set { m_aMDef = value;}
		}
		private int	m_aAgi;
		public  int  aAgi
		{
			get { return m_aAgi;}
			set { m_aAgi = value;}
		}
		private int	m_aLuck;
		public  int  aLuck
		{
			get { return m_aLuck;}
			set { m_aLuck = value;}
		}
		private int	m_aFaith;
		public  int  aFaith
		{
			get { return m_aFaith;}
			set { m_aFaith = value;}
		}
		private int	m_aCare;
		public  int  aCare
		{
			get { return m_aCare;}
			set { m_aCare = value;}
		}
		/// <summary>
		/// Each entry pairs a rune serial with a slot number. The array starts empty rather than
		/// null.
		/// </summary>
		private cRuneSlotParam[]	m_Runes = new cRuneSlotParam[0];
		public  cRuneSlotParam[]  Runes
		{
			get { return m_Runes;}
			set { m_Runes = value;}
		}
		private uint[]	m_SamuraiSkill = new uint[0];
		public  uint[]  SamuraiSkill
		{
			get { return m_SamuraiSkill;}
			set { m_SamuraiSkill = value;}
		}
		private bool	m_CooperateAction;
		public  bool  CooperateAction
		{
			get { return m_CooperateAction;}
			set { m_CooperateAction = value;}
		}
		private bool	m_VigilityAction;
		public  bool  VigilityAction
		{
			get { return m_VigilityAction;}
			set { m_VigilityAction = value;}
		}

		/// <summary>
		/// Equip is the only array written with true as the first flag of Serialize_Arr.
		/// CommandLevel, CommandExp and SamuraiSkill all pass false, false. Byte and uint fields
		/// print with no sign, so a Level of 12 becomes "Level":12. TrainingFinish is the only
		/// string and is concatenated without ToString.
		/// </summary>
		public override string Serialize()
		{
			return "{\"Serial\":" + m_Serial.ToString() + ","
			 + "\"ID\":" + m_ID.ToString() + ","
			 + "\"Level\":" + m_Level.ToString() + ","
			 + "\"Type\":" + m_Type.ToString() + ","
			 + "\"Rank\":" + m_Rank.ToString() + ","
			 + "\"EquipComp\":" + m_EquipComp.ToString() + ","
			 + "\"Team\":" + m_Team.ToString() + ","
			 + "\"Luck\":" + m_Luck.ToString() + ","
			 + "\"Weapon\":" + m_Weapon.ToString() + ","
			 + "\"Exp\":" + m_Exp.ToString() + ","
			 + "\"Parts\":" + m_Parts.ToString() + ","
			 + "\"Equip\":" + aParam.Serialize_Arr(m_Equip, true, false) + ","
			 + "\"CommandLevel\":" + aParam.Serialize_Arr(m_CommandLevel, false, false) + ","
			 + "\"CommandExp\":" + aParam.Serialize_Arr(m_CommandExp, false, false) + ","
			 + "\"QuestCount\":" + m_QuestCount.ToString() + ","
			 + "\"Training\":" + m_Training.ToString() + ","
			 + "\"TrainingFinish\":\"" + m_TrainingFinish + "\","
			 + "\"Star5Action\":" + (m_Star5Action?"true":"false") + ","
			 + "\"CustomCommand\":" + m_CustomCommand.ToString() + ","
			 + "\"aHP\":" + m_aHP.ToString() + ","
			 + "\"aMP\":" + m_aMP.ToString() + ","
			 + "\"aAtk\":" + m_aAtk.ToString() + ","
			 + "\"aDef\":" + m_aDef.ToString() + ","
			 + "\"aMAtk\":" + m_aMAtk.ToString() + ","
			 + "\"aMDef\":" + m_aMDef.ToString() + ","
			 + "\"aAgi\":" + m_aAgi.ToString() + ","
			 + "\"aLuck\":" + m_aLuck.ToString() + ","
			 + "\"aFaith\":" + m_aFaith.ToString() + ","
			 + "\"aCare\":" + m_aCare.ToString() + ","
			 + "\"Runes\":" + aParam.Serialize_ObjectArr(m_Runes) + ","
			 + "\"SamuraiSkill\":" + aParam.Serialize_Arr(m_SamuraiSkill, false, false) + ","
			 + "\"CooperateAction\":" + (m_CooperateAction?"true":"false") + ","
			 + "\"VigilityAction\":" + (m_VigilityAction?"true":"false") + ","
			 + "}";
		}
		/// <summary>
		/// Each value is read with the same type as its field: byte for the small stats, uint for
		/// identities, experience and counts, and int for the a-prefixed attributes. A type change
		/// in a field must be matched in its Cast call here.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_Serial = aParam.Cast<uint>(familyList, "Serial");
			m_ID = aParam.Cast<uint>(familyList, "ID");
			m_Level = aParam.Cast<byte>(familyList, "Level");
			m_Type = aParam.Cast<byte>(familyList, "Type");
			m_Rank = aParam.Cast<byte>(familyList, "Rank");
			m_EquipComp = aParam.Cast<byte>(familyList, "EquipComp");
			m_Team = aParam.Cast<byte>(familyList, "Team");
			m_Luck = aParam.Cast<byte>(familyList, "Luck");
			m_Weapon = aParam.Cast<uint>(familyList, "Weapon");
			m_Exp = aParam.Cast<uint>(familyList, "Exp");
			m_Parts = aParam.Cast<uint>(familyList, "Parts");
			// The three primitive arrays are rebuilt from the lists under the same keys Serialize
			// writes, and each call replaces the existing array with the result of
			// Deserialize_Arr.
			m_Equip = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Equip", false));
			m_CommandLevel = aParam.Deserialize_Arr<byte>(aParam.GetList(familyList, "CommandLevel", false));
			m_CommandExp = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "CommandExp", false));
			m_QuestCount = aParam.Cast<uint>(familyList, "QuestCount");
			m_Training = aParam.Cast<byte>(familyList, "Training");
			m_TrainingFinish = aParam.GetString(familyList, "TrainingFinish");
			m_Star5Action = aParam.Cast<bool>(familyList, "Star5Action");
			m_CustomCommand = aParam.Cast<uint>(familyList, "CustomCommand");
			m_aHP = aParam.Cast<int>(familyList, "aHP");
			m_aMP = aParam.Cast<int>(familyList, "aMP");
			m_aAtk = aParam.Cast<int>(familyList, "aAtk");
			m_aDef = aParam.Cast<int>(familyList, "aDef");
			m_aMAtk = aParam.Cast<int>(familyList, "aMAtk");
			m_aMDef = aParam.Cast<int>(familyList, "aMDef");
			m_aAgi = aParam.Cast<int>(familyList, "aAgi");
			m_aLuck = aParam.Cast<int>(familyList, "aLuck");
			m_aFaith = aParam.Cast<int>(familyList, "aFaith");
			m_aCare = aParam.Cast<int>(familyList, "aCare");
			// Runes is rebuilt through Deserialize_ObjectArr typed as cRuneSlotParam. SamuraiSkill
			// is a plain uint array read the same way as CommandExp.
			m_Runes = aParam.Deserialize_ObjectArr<cRuneSlotParam>(aParam.GetList(familyList, "Runes", false), false);
			m_SamuraiSkill = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "SamuraiSkill", false));
			// The two action flags are read last, mirroring their place at the end of Serialize.
			m_CooperateAction = aParam.Cast<bool>(familyList, "CooperateAction");
			m_VigilityAction = aParam.Cast<bool>(familyList, "VigilityAction");
		}
	}
}
