/*
 * Shows a samurai's command skills as a list of items, where item i stands for command position i
 * + 2. Icon prefab controllers are assigned per item, and IsLoading reports whether any assigned
 * icon is still loading. SetParam stores the samurai and pushes it to every item along with home,
 * quest and display flags. UpdateGauge and SetCommandDiff instead compare a new and an old state
 * of the samurai, item by item.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/UISamuraiCommandList")]
    public class cMbUICommonSamuraiCommandList : aMb
    {
        [SerializeField]
        private List<cMbUICommonSamuraiCommandListItem>     m_ListItems;
        [SerializeField]
        private bool                m_ForHome;
        /// <summary>
        /// Not serialized, so it stays false unless set through ForQuest before SetParam.
        /// </summary>
        private bool                m_ForQuest;

        private Common.cSamurai     m_Samurai;

        public bool ForHome { set{ m_ForHome = value; } }
        public bool ForQuest { set { m_ForQuest = value; } }


        public bool IsLoading
        {
            get
            {
                // Items without an icon controller are ignored, so an empty list, or one with no
                // icons, reads as not loading.
                foreach( var itr in this.m_ListItems )
                {
                    if( itr.IconPrefab == null )
                        continue;

                    if( itr.IconPrefab.IsLoading == true )
                    {
                        return true;
                    }
                }
                return false;
            }
        }
       
        public void SetPrefabController( Common.cPrefabControllerCommonUICommandSkillButton cont, int index )
        {
            // Out-of-range indices are ignored. The array overload relies on this when it is given
            // more controllers than there are items.
            if( 0 <= index && index < this.m_ListItems.Count )
            {
                this.m_ListItems[index].IconPrefab = cont;
            }
        }

        public void SetPrefabController( Common.cPrefabControllerCommonUICommandSkillButton[] cont )
        {
            for( int i = 0; i < cont.Length; ++i )
            {
                SetPrefabController( cont[i], i );
            }
        }

        public void SetParam( Common.cSamurai sam, bool noUpdateIcon = false, bool show_cost = true, bool isNotLearnGrayout = false )
        {
            m_Samurai = sam;
            Apply(noUpdateIcon, show_cost, isNotLearnGrayout);
        }

        public void UpdateGauge(Samurai.App.Common.cSamurai newSamurai, Samurai.App.Common.cSamurai oldSamurai)
        {
            m_Samurai   = newSamurai;
            for (int i = 0; i < this.m_ListItems.Count; ++i)
            {
                // The offset of 2 maps a list index to a command position, matching Apply and
                // SetCommandDiff.
                this.m_ListItems[i].UpdateGauge(m_Samurai, oldSamurai, i + 2);
            }
        }

        private void Apply(bool noUpdateIcon = false, bool show_cost = true, bool isNotLearnGrayout = false)
        {
            for (int i = 0; i < this.m_ListItems.Count; ++i)
            {
                // Passes both the command position i + 2 and the raw list index i.
                this.m_ListItems[i].SetParam( m_Samurai, i + 2, i, this.m_ForHome, this.m_ForQuest, noUpdateIcon, show_cost, isNotLearnGrayout );
            }
        }

        public void SetCommandDiff( Common.cSamurai newSamurai, Common.cSamurai oldSamurai )
        {
            if( newSamurai   == null ) return;
            if( oldSamurai   == null ) return;
            // The diff applies only to two states of the same samurai, identified by Serial.
            // Otherwise the items are left as they are.
            if( newSamurai.Serial != oldSamurai.Serial ) return;

            for( int i = 0; i < this.m_ListItems.Count; ++i )
            {
                var pos     = i + 2;
                var new_cmd = newSamurai.getCommand( pos );
                var old_cmd = oldSamurai.getCommand( pos );

                this.m_ListItems[i].SetCommandDiff( new_cmd, old_cmd );
            }
        }

    }
}
