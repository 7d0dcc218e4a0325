/*
 * Fills a status panel for a samurai used as feed material: rarity stars, name, element icon,
 * feed-type label, how many the player owns, and a profile text. SetSamurai stores the samurai and
 * applies it at once. Each widget is optional and is skipped when it is not assigned in the
 * inspector. The owned count comes from the player's samurai list held by the game manager. The
 * feed-type label maps grouped feed types onto one text key each.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.App.Home;
using Samurai.App.Common;

namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/CommonMaterialSamuraiStatus")]
    public class cMbUICommonMaterialSamuraiStatus : aMb
    {
        [SerializeField]
        private cMbUICommonRarity m_Rarity;
        [SerializeField]
        private UILabel m_IntroInfo;
        [SerializeField]
        private UISprite m_Element;
        [SerializeField]
        private UILabel m_SamuraiName;
        [SerializeField]
        private UILabel m_Possess;
        [SerializeField]
        private UILabel m_Type;

        private cSamurai m_Samurai;

        public void SetSamurai(cSamurai sam, cSamurai pre_sam = null)
        {
            // This must be stored before ApplySamuraiParam runs, because that method reads only
            // this field. The second argument is not used here.
            m_Samurai = sam;

            ApplySamuraiParam();
        }

        private void ApplySamuraiParam()
        {
            if (m_Samurai == null)
            {
                return;
            }

            // A samurai without a feed type is left alone, so the labels keep whatever the
            // previous samurai showed.
            if (m_Samurai.Data.FeedType == eFeedType.None)
            {
                return;
            }

            cSamurai sam = m_Samurai;

            if (m_Rarity)
            {
                // The parts level is passed as the rank, which picks the filled-star sprite inside
                // cMbUICommonRarity.
                m_Rarity.SetRarity(sam.Rare, sam.getRareMax(), sam.SamuraiPartsLevel);
            }

            if( m_SamuraiName != null )
            {
                m_SamuraiName.text = sam.Name;
            }

            if( m_Element != null )
            {
                m_Element.spriteName = Utility.getElementIconName( sam.Element );
            }

            if (m_Type != null)
            {
                m_Type.text = this.getFeedTypeText(sam.Data.FeedType);
            }

            if (m_Possess != null)
            {
                m_Possess.text = this.getPossessCount().ToString();
            }

            if(m_IntroInfo != null)
            {
                // The key is the ID padded to four digits: ID 12 reads the text
                // SamuraiProfileExplanation0012.
                m_IntroInfo.text = string.Format( Text.Get(string.Format( "SamuraiProfileExplanation{0:0000}", (int)sam.ID)) );
            }
        }

        private int getPossessCount()
        {
            // Sums Count over every owned entry with the same ID, so separate entries add up. For
            // example, entries with counts 2 and 1 give 3.
            List<cSamurai> list = cGameManager.GetInstance().ParamManager.Player.SamuraiList;
            
            int count = 0;
            foreach( cSamurai sam in list )
            {
                if( sam.ID == m_Samurai.ID )
                {
                    count += sam.Count;
                }
            }

            return count;
        }

        private string getFeedTypeText( eFeedType type )
        {
            switch( type )
            {
                case eFeedType.PramUp:              return Text.Get("CommonSamuraiTypeParamup");    // パラメータアップ
                case eFeedType.LevelupType:         return Text.Get("CommonSamuraiTypeLevelup");    // レベルアップ
                // All five command-levelup types share one label.
                case eFeedType.CommandLevelupType1:
                case eFeedType.CommandLevelupType2:
                case eFeedType.CommandLevelupType3:
                case eFeedType.CommandLevelupType4:
                case eFeedType.CommandLevelupType5: return Text.Get("CommonSamuraiTypeCommand");    // コマンドスキル

                case eFeedType.Progress:            return Text.Get("CommonSamuraiTypeProgress");   // 進化
            }

            // Any feed type not listed, None included, yields null for the label.
            return null;
        }
    }
}
