/*
 * Loads the drop-quest records for all items from a binary stream into an array, then looks one up
 * by item category and id.
 */
using System;


namespace Samurai.App.Common
{
	public class cItemDropQuestTable
	{
		private cItemDropQuest[] m_Table;

		public cItemDropQuestTable()
		{
		}

		public void load(cBinaryReader reader)
		{
			// 配列
			int len = reader.getInt();
			m_Table = new cItemDropQuest[len];
			// TableData
			for (int i=0; i < len; i++)
			{
				m_Table[i] = new cItemDropQuest();
				m_Table[i].load(reader);
			}
		}

		public cItemDropQuest getItemDropQuest(cItem item)
		{
			// FindIndex scans the array in order and returns the first match, so if a category and
			// id pair appears twice, only the earlier record is found; no match returns null.
			int index = Array.FindIndex(m_Table, (cItemDropQuest obj) => { return obj.check(item.Category, item.ID); });
			return (index < 0 ) ? null : m_Table[index];
		}

		public cItemDropQuest getItemDropQuest(eItemCategory category, uint id)
		{
			int index = Array.FindIndex(m_Table, (cItemDropQuest obj) => { return obj.check(category, id); });
			return (index < 0 ) ? null : m_Table[index];
		}
	}
}
