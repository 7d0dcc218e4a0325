using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// Event folder: an ID, a display priority and the quest IDs it holds.
    /// </summary>
    public class cEventFolderData
    {
		private int m_ID;
		private int m_Priority;

		private ushort[] m_Quest;
		public cEventFolderData() { }

		public void load(cBinaryReader reader)
		{
			m_ID = reader.getUShort();
			m_Priority = reader.getUShort();
			// The quest count prefixes the list in the binary data; zero gives an empty list.
			ushort size = reader.getUShort();
			m_Quest = new ushort[size];
			for (int i = 0; i < size; i++)
			{
				m_Quest[i] = reader.getUShort();
			}
		}
		public int ID { get { return m_ID; } }
		public int Priority 
		{ 
			get { return m_Priority; }
			set { m_Priority = value; } 
		}

		/// <summary>
		/// False when the folder was never loaded or does not hold quest_id.
		/// </summary>
		public bool check(int quest_id)
		{
			if (m_Quest != null)
			{
				for (int i = 0; i < m_Quest.Length; i++)
				{
					if (m_Quest[i] == quest_id)
					{
						return true;
					}
				}
			}
			return false;
		}
    }
}
