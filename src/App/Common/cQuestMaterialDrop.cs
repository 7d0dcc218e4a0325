/*
 * Builds a lookup from an item (category plus number) to the quests that drop it, together with
 * each quest's difficulty, by reading it from a binary stream. load must run before any other
 * call, since IsData and GetData read the dictionary it creates. GetData returns the raw quest
 * list for an item. GetSortedList reorders such a list so that quests the player can currently
 * play come first, then the rest, and caps the result at c_ListValue entries.
 */
using System.Linq;
using System.Collections.Generic;

namespace Samurai.App.Common
{
    public class cQuestMaterialDrop
    {
        /// <summary>
        /// Maximum number of entries GetSortedList returns.
        /// </summary>
        private const int c_ListValue = 20;

        public class cQuestData
        {
            public cQuestData ( int id, eQuestDifficulty dif )
            {
                ID = id;
                Difficulty = dif;
            }

            public int ID
            {
                get;
                private set;
            }

            public eQuestDifficulty Difficulty
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Keyed first by item category, then by item number; each list holds every drop quest read
        /// for that pair.
        /// </summary>
        private Dictionary<eItemCategory, Dictionary<int, List<cQuestData>>> m_QuestMaterialDrop = null;

        public cQuestMaterialDrop ()
        {
        }

        /// <summary>
        /// 読込
        /// </summary>
        public void load ( cBinaryReader reader )
        {
            // The stream holds a count of records; each record is a category, a number and a quest
            // count, then that many (quest ID, difficulty) pairs, all read as ushort.
            int data_num = reader.getInt();
            // Any earlier contents are replaced, so load can be called again to reset the table.
            m_QuestMaterialDrop = new Dictionary<eItemCategory, Dictionary<int, List<cQuestData>>>();
            for( int i = 0;i < data_num;++i ){
                eItemCategory category = (eItemCategory)reader.getUShort();
                ushort number = reader.getUShort();
                if( !m_QuestMaterialDrop.ContainsKey( category ) ){
                    m_QuestMaterialDrop.Add( category, new Dictionary<int, List<cQuestData>>() );
                }
                // A record whose category and number were already seen appends to the existing
                // list instead of replacing it.
                if( !m_QuestMaterialDrop[category].ContainsKey( number ) ){
                    m_QuestMaterialDrop[category].Add( number, new List<cQuestData>() );
                }
                int list_num = reader.getUShort();
                for( int j = 0;j < list_num;++j ){
                    cQuestData data = new cQuestData( reader.getUShort(), (eQuestDifficulty)reader.getUShort() );
                    m_QuestMaterialDrop[category][number].Add( data );
                }
            }
        }

        /// <summary>
        /// GET
        /// </summary>
        public List<cQuestData> GetData ( eItemCategory category,int number )
        {
            // Returns null rather than an empty list when the item has no drop quests, so callers
            // must check.
            if( !IsData( category,number ) ){
                return null;
            }
            return m_QuestMaterialDrop[category][number];
        }

        public List<cQuestData> GetData ( cItem item )
        {
            return GetData( item.Category, (int)item.ID );
        }

        public List<cQuestData> GetSortedList ( List<cQuestData> sortList )
        {
            // Add fills this same list in place and stops at c_ListValue. For example, 15 playable
            // and 10 unplayable quests give all 15 playable ones followed by the first 5
            // unplayable ones.
            List<cQuestData> result = new List<cQuestData>();
            cQuestTable qt = cGameManager.GetInstance().ParamManager.QuestTable;
            // Where keeps source order, so within each group quests stay in the order they were
            // loaded.
            List<cQuestData> preList = sortList.Where( x =>
            {
                cQuestInfomation qi = qt.get( x.ID );
                return qi.checkPlayable( x.Difficulty, true, eKunoichi.None );
            } ).ToList();
            result = Add( result, preList );
            List<cQuestData> postList = sortList.Where( x =>
            {
                cQuestInfomation qi = qt.get( x.ID );
                return !qi.checkPlayable( x.Difficulty, true, eKunoichi.None );
            } ).ToList();
            result = Add( result, postList );
            return result;
        }

        private List<cQuestData> Add ( List<cQuestData> result,List<cQuestData> addList )
        {
            for( int i = 0;i < addList.Count;++i ){
                // Checked before each append, so a list already at the limit gains nothing more.
                if( result.Count == c_ListValue ){
                    return result;
                }
                result.Add( addList[i] );
            }
            return result;
        }

        /// <summary>
        /// 指定アイテムのドロップクエストがあるか
        /// </summary>
        public bool IsData ( eItemCategory category,int number )
        {
            return m_QuestMaterialDrop.ContainsKey( category ) && m_QuestMaterialDrop[category].ContainsKey( number );
        }

        public bool IsData ( cItem item )
        {
            return IsData( item.Category, (int)item.ID );
        }
    }
}
