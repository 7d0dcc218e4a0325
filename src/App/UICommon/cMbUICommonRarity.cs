/*
 * Displays a samurai's rarity as a row of star sprites: filled stars up to the current rarity,
 * blank stars up to the maximum rarity, and hidden slots beyond that. SetRarity redraws only when
 * the rarity, maximum or rank changed. In thumbnail mode the rank picks the filled-star sprite
 * from the samurai thumbnail helper; otherwise it comes from the experience table. A reverse flag
 * fills the row from the last slot.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/UIRarity")]
    public class cMbUICommonRarity : MonoBehaviour
    {
        [SerializeField]
        private  UIGrid             m_Grid;
        [SerializeField]
        private List<UISprite>      m_Star;
        [SerializeField]
        private bool                m_ReverseFlag;
        [SerializeField]
        private bool                m_ForThumbnail;

        /// <summary>
        /// These start values make the first SetRarity call redraw, unless its arguments happen to
        /// match them.
        /// </summary>
        private int                 m_Rank                  = -1;
        private Common.eRare        m_Rarity                = Common.eRare.Max;
        private Common.eRare        m_RarityMax             = Common.eRare.Max;

        public void Start()
        {
            m_Grid.Reposition();
        }

        public void SetRarity( Common.eRare rarity, Common.eRare rarity_max, int rank = 0 )
        {
            bool    dirty   = false;
            if( rarity      != m_Rarity    ){ m_Rarity     = rarity;       dirty   = true; }
            if( rarity_max  != m_RarityMax ){ m_RarityMax  = rarity_max;   dirty   = true; }
            if( rank        != m_Rank      ){ m_Rank       = rank;         dirty   = true; }

            if( dirty == true )
            {
                this.apply();
            }
        }

        private void apply()
        {
            // Enum values act as zero-based counts. For example, rarity 2 with maximum 4 gives 3
            // filled stars, 2 blank stars and 5 shown slots.
            var enable_count    = (int)m_Rarity  + 1;
            var extra_count     = (int)m_RarityMax - (int)m_Rarity;
            var count = enable_count + extra_count;

            string star_name;
            string none_name;

            if( m_ForThumbnail == true )
            {
                star_name = Common.cPrefabControllerCommonSamuraiThumb.getStarName(m_Rank);
                none_name = Common.cPrefabControllerCommonSamuraiThumb.getBlankStarName();
            }
            else
            {
                var color = cGameManager.GetInstance().ParamManager.ExpTable.getSamuraiPartsStar( m_Rank );
                star_name = "sm_rarity_rank"+color;
                none_name = "sm_rarity_rank_none";
            }

            if( m_ReverseFlag == true )
            {
                // Walks the slots from the end, blanks first. With the numbers above, the last two
                // slots are blank, the three before them are filled, and earlier slots are hidden.
                for( int i = 0;i < m_Star.Count; ++i )
                {
                    var ui = m_Star[ (m_Star.Count-1)-i ];
                    CSTransform.SetSafeActive( ui.gameObject, i < count );
                    ui.spriteName = ( i < extra_count ) ? none_name : star_name;
                }
            }
            else
            {
                for( int i = 0;i < m_Star.Count; ++i )
                {
                    var ui = m_Star[i];
                    CSTransform.SetSafeActive( ui.gameObject, i < count );
                    ui.spriteName = ( i < enable_count ) ? star_name : none_name;
                }
            }
            // The grid can only lay out in an active hierarchy. Otherwise, enabling the grid lets
            // it lay out when it next runs.
            if( gameObject.activeInHierarchy )
            {
                m_Grid.Reposition();
            }
            else
            {
                m_Grid.enabled = true;
            }
        }
    }
}
