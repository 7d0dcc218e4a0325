/*
 * Collects the unlock messages to show the player: kunoichi unlocks added directly, and samurai
 * unlocks derived from quest IDs carried in server notices. Each entry holds two formatted text
 * lines and the kunoichi or samurai to display. AddSamurai also marks the quest as unlocked.
 * Update later refreshes samurai entries so each one shows the player's highest-level copy.
 */
using System.Linq;
using System.Collections.Generic;

using Samurai.App.Common;

using Samurai.Network;

namespace Samurai.App.Common
{
    public class cQuestOpenList
    {
        public enum Type
        {                   // 解除要素のタイプ
            Kunoichi,        // くノ一を解除
            Samurai,        // サムライを解除
        }

        public class cInfo
        {
            public Type type;
            public string text1;
            public string text2;
            public eKunoichi kunoichi;
            public cSamurai samurai;
        }

        /// <summary>
        /// Entries keep the order they were added; Infos exposes this same list, not a copy.
        /// </summary>
        private List<cInfo> m_Infos = new List<cInfo>();

        public cQuestOpenList ()
        {
        }

        public bool Empty
        {
            get { return m_Infos.Count == 0; }
        }
        public List<cInfo> Infos
        {
            get { return m_Infos; }
        }

        public void AddKunoichi ( eKunoichi kunoichi, int stage )
        {
            // None means there is nothing to unlock, so no entry is added.
            if( kunoichi == eKunoichi.None ){
                return;
            }

            // くノ一
            string kunoichiName = Text.Get( string.Format( "CommonKunoichiName{0:000}", (int)kunoichi ) );

            cInfo info = new cInfo();
            info.type = Type.Kunoichi;
            info.text1	= string.Format( Text.Get( "QuestOpenKunoichi1" ), kunoichiName );
            info.text2	= string.Format( Text.Get( "QuestOpenKunoichi2" ), stage );
            info.kunoichi = kunoichi;
            m_Infos.Add( info );
        }

        public void AddSamurai( int questId ) 
        {
            var param = cGameManager.GetInstance().ParamManager;
            var samuraiData = param.getSamuraiDataFromQuest( questId);
            // Quests that have no samurai data add nothing, and their unlock flag is left
            // unchanged.
            if (samuraiData == null)
            {
                return;
            }
            cSamurai[] samurais = param.Player.findSamurais(samuraiData.ID)
                                .OrderByDescending(v => v.Level).ToArray();
            // The player's highest-level copy is shown if they own one. Otherwise a new samurai is
            // built from the quest's samurai data.
            cSamurai samurai = (samurais.Length == 0)? new cSamurai(samuraiData, 0) : samurais[0];
            var quest = cGameManager.GetInstance().ParamManager.QuestTable.get( questId );
            // Marking the quest as unlocked here is a side effect of building the message.
            quest.setQuestFlag( eQuestClearFlag.Unlock );
            AddSamurai( new cSamurai(samurai, false, false), quest.Title );
        }

        private void AddSamurai ( cSamurai samurai,string stage )
        {
            cInfo info = new cInfo();
            info.type = Type.Samurai;
            info.text1	= string.Format( Text.Get( "QuestOpenSamurai1" ), samurai.Name );
            info.text2	= string.Format( Text.Get( "QuestOpenSamuraiStageTitle2" ), stage );
            info.samurai = samurai;
            m_Infos.Add( info );
        }

        public void Clear()
        {
            m_Infos.Clear();
        }

        public void CheckNotice ( cNoticeParam[] noticeParams )
        {
            foreach( var noticeParam in noticeParams ){
                // Only samurai-unlock notices are handled; every value in ValuesA is treated as a
                // quest ID.
                if( noticeParam.NoticeType == (uint)eNoticeType.UnlockSamurai ){
                    foreach( var questId in noticeParam.ValuesA )
                    {
                        AddSamurai(questId);
                    }
                }
            }
        }

        public void Update()
        {
            for( int i = 0; i < Infos.Count; ++i )
            {
                // Only samurai entries change. If the player now owns that samurai, the entry is
                // replaced with their highest-level copy; otherwise it keeps the samurai it
                // already has.
                if( m_Infos[i].type == Type.Samurai )
                {
                    var param = cGameManager.GetInstance().ParamManager;
                    cSamurai[] samurais = param.Player.findSamurais(m_Infos[i].samurai.ID)
                                    .OrderByDescending(v => v.Level).ToArray();
                    if( samurais.Length > 0 )
                    {
                        m_Infos[i].samurai = new cSamurai(samurais[0], false, false);
                    }
                }
            }
        }
    }
}
