/*
 * Records three flags named isOpen, isPlay and isGet for one quest and difficulty, and converts
 * them to and from the aParam text and dictionary forms. Every field is a value type, so Serialize
 * has no null to trip on. An instance left at its defaults writes 0 for both numbers and false for
 * each flag.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cQuestMaterialDropParam : aParam
	{
		private uint	m_quest;
		public  uint  quest
		{
			get { return m_quest;}
			set { m_quest = value;}
		}
		private uint	m_difficulty;
		public  uint  difficulty
		{
			get { return m_difficulty;}
			set { m_difficulty = value;}
		}
		private bool	m_isOpen;
		public  bool  isOpen
		{
			get { return m_isOpen;}
			set { m_isOpen = value;}
		}
		private bool	m_isPlay;
		public  bool  isPlay
		{
			get { return m_isPlay;}
			set { m_isPlay = value;}
		}
		private bool	m_isGet;
		public  bool  isGet
		{
			get { return m_isGet;}
			set { m_isGet = value;}
		}

		public override string Serialize()
		{
			// Booleans are written as lowercase true and false, the JSON literals, and the two
			// uint values are written bare.
			return "{\"quest\":" + m_quest.ToString() + ","
			 + "\"difficulty\":" + m_difficulty.ToString() + ","
			 + "\"isOpen\":" + (m_isOpen?"true":"false") + ","
			 + "\"isPlay\":" + (m_isPlay?"true":"false") + ","
			 + "\"isGet\":" + (m_isGet?"true":"false") + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_quest = aParam.Cast<uint>(familyList, "quest");
			m_difficulty = aParam.Cast<uint>(familyList, "difficulty");
			m_isOpen = aParam.Cast<bool>(familyList, "isOpen");
			m_isPlay = aParam.Cast<bool>(familyList, "isPlay");
			m_isGet = aParam.Cast<bool>(familyList, "isGet");
		}
	}
}
