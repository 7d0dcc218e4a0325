/*
 * Pairs a rune serial with a slot number, the element type of cSamuraiParam's Runes array, and
 * converts the pair to and from the aParam text and dictionary forms.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cRuneSlotParam : aParam
	{
		private uint	m_Serial;
		public  uint  Serial
		{
			get { return m_Serial;}
			set { m_Serial = value;}
		}
		private uint	m_Slot;
		public  uint  Slot
		{
			get { return m_Slot;}
			set { m_Slot = value;}
		}

		public override string Serialize()
		{
			return "{\"Serial\":" + m_Serial.ToString() + ","
			 + "\"Slot\":" + m_Slot.ToString() + ","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_Serial = aParam.Cast<uint>(familyList, "Serial");
			m_Slot = aParam.Cast<uint>(familyList, "Slot");
		}
	}
}
