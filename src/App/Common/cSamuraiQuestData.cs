/*
 * Links a samurai to a quest that unlocks when any listed kunoichi's intimacy with that samurai
 * reaches QuestKunoichiLevel. It also holds an optional collaboration quest gated on a single
 * kunoichi at CollaboQuestKunoichiLevel. build parses a record from binary and returns null when
 * the quest ID is 0. CheckQuest and CheckCollaboQuest look up the player's kunoichi and set the
 * Unlock flag on the quest table entry when the threshold is met.
 */
using System;
using System.Collections;

namespace Samurai.App.Common
{
    public class cSamuraiQuestData
    {
        /// <summary>
        /// Private, so instances come only from build.
        /// </summary>
        private cSamuraiQuestData(int quest)
        {
            m_QuestID = quest;
        }

        /// <summary>
        /// Static, so any change applies to every record.
        /// </summary>
        public static int QuestKunoichiLevel = 2;           // ここに紐づくクエスト解禁のキャラの親愛度反映
        public static int CollaboQuestKunoichiLevel = 11;   // ここに紐づくコラボクエスト解禁のキャラの親愛度反映

        private int m_QuestID;
        private eKunoichi[] m_Kunoichi;

        private int m_CollaboQuestID;
        private eKunoichi m_CollaboKunoichi;
        private eCommandAction m_CollaboCommand;

        /// <summary>
        /// 親愛度が２になると出現するクエストの情報
        /// </summary>
        public int QuestID { get { return m_QuestID; } }

        /// <summary>
        /// 対象のくのいち
        /// </summary>
        public eKunoichi QuestKunoichi { get { return m_Kunoichi != null ? m_Kunoichi[0] : eKunoichi.None; } }

        /// <summary>
        /// 対象のくのいちリスト
        /// </summary>
        public eKunoichi[] QuestKunoichiList { get { return m_Kunoichi; } }

        /// <summary>
        /// くのいち派生コラボクエスト
        /// </summary>
        public int CollaboQuestID { get { return m_CollaboQuestID; } }

        /// <summary>
        /// 対象のくのいち
        /// </summary>
        public eKunoichi CollaboQuestKunoichi { get { return m_CollaboKunoichi; } }

        /// <summary>
        /// クエスト時のコマンド
        /// </summary>
        public eCommandAction CollaboCommand { get { return m_CollaboCommand; } }

        /// <summary>
        /// クエスト開放のチェック
        /// </summary>
        /// <param name="sam"></param>
        public bool CheckQuest(eSamurai sam)
        {
            // Records with no quest or no kunoichi list never unlock.
            if (m_QuestID == 0) { return false; }
            if (m_Kunoichi == null) { return false; }

            var manager = cGameManager.GetInstance();
            var player = manager.ParamManager.Player;

            // Kunoichi the player does not have are skipped. The first one at level 2 or above
            // unlocks the quest and ends the check, so a list where only the second qualifies
            // still returns true.
            foreach (var k in m_Kunoichi)
            {
                var Kunoichi = player.findKunoichi(k);

                if (Kunoichi == null) { continue; }
                if (Kunoichi.GetIntimacyLevel(sam) >= QuestKunoichiLevel)
                {
                    var quest = manager.ParamManager.QuestTable.get(m_QuestID);
                    quest.setQuestFlag(eQuestClearFlag.Unlock);
                    return true;
                }
            }
            return false;
        }

        public bool CheckCollaboQuest(eSamurai sam)
        {
            // The collaboration quest is optional; a 0 ID means build found none.
            if (m_CollaboQuestID == 0) { return false; }
            if (m_CollaboKunoichi == eKunoichi.None) { return false; }

            var manager = cGameManager.GetInstance();
            var player = manager.ParamManager.Player;
            var Kunoichi = player.findKunoichi(m_CollaboKunoichi);

            if (Kunoichi == null) { return false; }
            // Unlocks only at intimacy 11 or above with this one kunoichi.
            if (Kunoichi.GetIntimacyLevel(sam) >= CollaboQuestKunoichiLevel)
            {
                var quest = manager.ParamManager.QuestTable.get(m_CollaboQuestID);
                quest.setQuestFlag(eQuestClearFlag.Unlock);
                return true;
            }
            return false;
        }

        public static cSamuraiQuestData build(cBinaryReader reader)
        {
            var cqid = reader.getUShort();
            // A 0 ID ends the record after two bytes and yields null, so callers must handle a
            // missing record.
            if (cqid == 0) { return null; }

            var root = new cSamuraiQuestData(cqid);
            var result = new ArrayList();
            // Reads kunoichi bytes until one equals None; two entries followed by None give a
            // two-element array.
            while(true)
            {
                var k = (eKunoichi)reader.getByte();
                if (k == eKunoichi.None) { break; }
                result.Add(k);
            }
            // An empty list is stored as null, so QuestKunoichi returns None and CheckQuest
            // returns false.
            root.m_Kunoichi = result.Count <= 0 ? null : (eKunoichi[])result.ToArray(typeof(eKunoichi));

            // コラボレーション派生クエストを調べる
            cqid = reader.getUShort();
            // The second ID is always read, but the kunoichi and command fields follow only when
            // it is nonzero; otherwise the collaboration ID stays 0.
            if (cqid > 0)
            {
                root.m_CollaboQuestID = cqid;
                root.m_CollaboKunoichi = (eKunoichi)reader.getByte();
                root.m_CollaboCommand = (eCommandAction)reader.getUShort();
            }

            return root;
        }

        public bool checkQuest(int quest_id)
        {
            // 0 is rejected first, since it would otherwise match an unset collaboration ID.
            if (quest_id == 0) { return false; }

            return quest_id == m_QuestID || quest_id == m_CollaboQuestID;
        }
    }
}
