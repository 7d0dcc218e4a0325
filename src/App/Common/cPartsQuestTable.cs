/// <summary>
/// パーツからクエストを探すテーブル
/// </summary>
namespace Samurai.App.Common
{    
	public class cPartsQuestTable
    {
        private cItemDropQuestTable m_ItemDropQuestTable;      // アイテムのドロップ一覧.

        public cPartsQuestTable()
        {
		}

		/// <summary>
		/// Must be called before getPartsList or isPartsList, which use the attached table without
		/// a null check.
		/// </summary>
		public void attach( cItemDropQuestTable drop		)
        {
			this.m_ItemDropQuestTable = drop;
		}

		public struct Info
        {
			public int quest_id;
			public cItem item;
			public eQuestDifficulty difficulty;
		};

		/// <summary>
		/// Returns null, not an empty array, when the item has no drop entry or its quest array is
		/// empty. Otherwise it returns one Info per quest in the same order, each holding the given
		/// item reference.
		/// </summary>
		public Info[] getPartsList( cItem item )
        {
			cItemDropQuest itemDropQuest = m_ItemDropQuestTable.getItemDropQuest( item );
			if ( itemDropQuest == null ) {
				return null;
			}

			sItemDropQuest[] itemDropQuestArray = itemDropQuest.QuestArray;
			if ( itemDropQuestArray == null ||
				 itemDropQuestArray.Length == 0 ) {
				return null;
			}

			Info[] infoArray = new Info[ itemDropQuestArray.Length ];
			for ( int i = 0; i < itemDropQuestArray.Length; i++ ) {
				infoArray[ i ].quest_id         = itemDropQuestArray[ i ].ID;
				infoArray[ i ].difficulty       = itemDropQuestArray[ i ].Difficulty;
				infoArray[ i ].item             = item;
			}

			return infoArray;
		}

		/// <summary>
		/// Performs the same checks as getPartsList and returns whether that method would produce a
		/// result.
		/// </summary>
		public bool isPartsList(cItem item )
        {
			cItemDropQuest itemDropQuest = m_ItemDropQuestTable.getItemDropQuest( item );
			if ( itemDropQuest == null ) {
				return false;
			}

			sItemDropQuest[] itemDropQuestArray = itemDropQuest.QuestArray;
			if ( itemDropQuestArray == null ||
				 itemDropQuestArray.Length == 0 ) {
				return false;
			}

			return true;
		}
	}
}
