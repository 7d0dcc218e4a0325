/*
 * Stores a fixed number of rewards, each with a category, ID, count and rarity flag. They are
 * filled from a binary reader, either as items or as money amounts, and read back by index. Out of
 * range, most accessors return a neutral value, while Get indexes the array directly and throws.
 */
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// 報酬
	/// </summary>
	public struct sReward
	{
		/// <summary>
		/// カテゴリ
		/// </summary>
		public eItemCategory Category;

		/// <summary>
		/// ID
		/// </summary>
		public uint ID;

		/// <summary>
		/// 個数
		/// </summary>
		public int Count;

		/// <summary>
		/// レアかどうか
		/// </summary>
		public bool Rare;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public sReward(eItemCategory category, uint id, int count, bool rare = false)
		{
			Category = category;
			ID = id;
			Count = count;
			Rare = rare;
		}
	}

	/// <summary>
	/// フィールド報酬リスト
	/// </summary>
	public class cRewardList
	{
		/// <summary>
		/// 報酬リスト
		/// </summary>
		private sReward[] m_Reward;

		/// <summary>
		/// 報酬リストの個数
		/// </summary>
		private int m_Count;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cRewardList(int count)
		{
			// The count sets the capacity for the life of the list, and each load method fills
			// exactly this many entries.
			m_Reward = new sReward[count];
			m_Count = count;
		}

		/// <summary>
		/// アイテムを読み込み
		/// </summary>
		public void loadItem(cBinaryReader Reader)
		{
			for (int i = 0; i < m_Count; i ++)
			{
				m_Reward[i] = new sReward();
				// Each item entry reads six bytes in order: a rarity byte, where only 1 counts as
				// rare, a category byte, then a 16-bit ID and a 16-bit count.
				m_Reward[i].Rare = (Reader.getByte() == 1) ? true : false;
				m_Reward[i].Category = (eItemCategory)Reader.getByte();
				m_Reward[i].ID = Reader.getUShort();
				m_Reward[i].Count = Reader.getUShort();
			}
		}

		/// <summary>
		/// お金を読み込み
		/// </summary>
		public void loadMoney(cBinaryReader Reader)
		{
			// Each money entry reads a 32-bit amount and leaves ID at 0 and Rare false, so GetItem
			// returns null for it.
			for (int i = 0; i < m_Count; i ++)
			{
				m_Reward[i] = new sReward();
				m_Reward[i].Category = eItemCategory.Money;
				m_Reward[i].Count = Reader.getInt();
			}
		}

		/// <summary>
		/// 報酬リストの個数
		/// </summary>
		public int Count
		{
			get 
			{
				return m_Count;
			}
		}

		/// <summary>
		/// 報酬の取得
		/// </summary>
		public sReward Get(int index)
		{
			return m_Reward[index];
		}

		/// <summary>
		/// アイテムの取得
		/// </summary>
		public cItem GetItem(int index)
		{
			if ((index < 0) || (index >= m_Count))
			{
				return null;
			}
			// An ID of 0 marks a slot with no item, as in money entries, so no cItem is built.
			if (m_Reward[index].ID == 0)
			{
				return null;
			}
			return new cItem(m_Reward[index].Category, m_Reward[index].ID, m_Reward[index].Count);
		}

		/// <summary>
		/// 報酬の設定
		/// </summary>
		public void Set(int index, sReward reward)
		{
			if ((index < 0) || (index >= m_Count))
			{
				return;
			}
			m_Reward[index].Category = reward.Category;
			m_Reward[index].Rare = reward.Rare;
			m_Reward[index].ID = reward.ID;
			m_Reward[index].Count = reward.Count;
		}

		/// <summary>
		/// 報酬カテゴリの取得
		/// </summary>
		public eItemCategory GetItemCategory(int index)
		{
			if ((index < 0) || (index >= m_Count))
			{
				return eItemCategory.None;
			}
			return m_Reward[index].Category;
		}

		/// <summary>
		/// 報酬のIDの取得
		/// </summary>
		public uint GetItemID(int index)
		{
			if ((index < 0) || (index >= m_Count))
			{
				return 0;
			}
			return m_Reward[index].ID;
		}

		/// <summary>
		/// レアかどうか
		/// </summary>
		public bool GetRarity(int index)
		{
			if ((index < 0) || (index >= m_Count))
			{
				return false;
			}
			return m_Reward[index].Rare;
		}

		/// <summary>
		/// アイテムのインデックスを取得
		/// </summary>
		public int GetIndex(cItem item)
		{
			for (int i = 0; i < m_Count; i ++)
			{
				// Matches on category and ID only, ignoring count and rarity. It returns the first
				// match, or -1 if none matches. item must not be null.
				if ((m_Reward[i].Category == item.Category) && (m_Reward[i].ID == item.ID))
				{
					return i;
				}
			}
			return -1;
		}
	}
}
