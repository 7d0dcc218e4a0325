/*
 * Maps one item, identified by category and id, to the quests and difficulties in which it drops,
 * read from a binary stream.
 */
namespace Samurai.App.Common
{
	public class cItemDropQuest
	{
		private eItemCategory m_Category;
		private uint m_ID;
		private sItemDropQuest[] m_Quest;

		public cItemDropQuest()
		{
		}

		public sItemDropQuest[] QuestArray { get { return m_Quest; } }

		public bool check(eItemCategory category, uint id)
		{
			return (category == m_Category && m_ID == id);
		}

		public void load(cBinaryReader reader)
		{
			// アイテム種別
			m_Category = (eItemCategory)reader.getUShort(); 
			// ID
			m_ID = (uint)reader.getUShort();

			// 配列
			int len = reader.getUShort();
			m_Quest = new sItemDropQuest[len];
			// TableData
			for (int i=0; i < len; i++)
			{
				// Entries on the fresh array are set field by field, two ushort reads each: quest
				// id, then difficulty.
				m_Quest[i].ID = reader.getUShort();				// クエストID
				m_Quest[i].Difficulty = (eQuestDifficulty)reader.getUShort();	// 難易度
			}
		}
	}
}
