/*
 * Fills one row of the PvP ranking list with the name, level and combat values, the rank as text
 * or as a top-three sprite, highlighting for the player's own row, and an optional leader
 * thumbnail. Pressing the detail button stores the row's player ID in PressID, where a caller can
 * poll for it and clear it with ResetDetailButton.
 */
namespace Samurai.App.PVP
{
    using Samurai.App.Common;
    using System;
    using UnityEngine;

    public class cMbPrefabControllerPVPUIPvPRankingItem : cMbPrefabController
    {
        private static readonly string DefaultRankingSpriteBG = "ranking_bg_no_etc";
        /// <summary>
        /// The rank number is appended to this prefix for ranks 1–3, for example rank 2 gives
        /// "ranking_bg_no_2"; every other rank uses DefaultRankingSpriteBG.
        /// </summary>
        private static readonly string NoRankingSpriteBG = "ranking_bg_no_";
        [SerializeField]
        private GameObject m_thumParent;
        [SerializeField]
        private UILabel m_Ranking;
        [SerializeField]
        private UILabel m_UserName;
        [SerializeField]
        private UILabel m_PlayerLevel;
        [SerializeField]
        private UILabel m_OffenceCombat;
        [SerializeField]
        private UILabel m_DefenceCombat;
        [SerializeField]
        private GameObject m_DetailButtonObject;
        [SerializeField]
        private GameObject m_frameMyRank;
        [SerializeField]
        private UISprite m_RankingNumberSprite;
        private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;
        private string m_PlayerID;

        /// <summary>
        /// Holds the player ID from the last PressDetail until ResetDetailButton sets it to empty;
        /// before any press it is null.
        /// </summary>
        public string PressID { get; private set;}

        public string Name { get; private set; }

        public string Rank { get; private set;}

        public cPrefabControllerCommonSamuraiThumb SamuraiThumb
        {
            get { return this.m_SamuraiThumb; }
        }

        /// <summary>
        /// Attaches the thumbnail under m_thumParent, keeping its local transform, and disables its
        /// input before filling the row.
        /// </summary>
        public void SetRankingData(cPrefabControllerCommonSamuraiThumb samuraiThum, cSamurai leaderSamurai, string userName, int level, uint ranking, uint offenceCombat, uint defenceCombat, bool isMyRank, string playerID)
        {
            this.m_SamuraiThumb = samuraiThum;
            CSTransform.SetParentNoChangeLocalTransform(this.m_SamuraiThumb.Object, this.m_thumParent);
            this.m_SamuraiThumb.setButtonMode(eBtnInputMode.NoInput2);
            this.SetRankingData(leaderSamurai, userName, level, ranking, offenceCombat, defenceCombat, isMyRank, playerID);
        }

        /// <summary>
        /// This overload only updates a thumbnail that was already stored, if there is one.
        /// </summary>
        public void SetRankingData(cSamurai leaderSamurai, string userName, int level, uint ranking, uint offenceCombat, uint defenceCombat, bool isMyRank, string playerID)
        {
            this.m_PlayerID = playerID;
            this.Name = userName;
            this.Rank = ranking.ToString();
            this.m_UserName.text = this.Name;
            this.m_UserName.color = !isMyRank ? Color.white : Color.yellow;
            this.m_PlayerLevel.text = Text.Get("PvPRankingUserLevelYellow") + level.ToString();
            this.m_OffenceCombat.text = offenceCombat.ToString();
            this.m_DefenceCombat.text = defenceCombat.ToString();
            // The label and sprite are reset to their defaults first, so a refilled row does not
            // keep an earlier top-three state.
            CSTransform.SetSafeActive(this.m_Ranking.gameObject, true);
            this.m_RankingNumberSprite.spriteName = DefaultRankingSpriteBG;
            // Ranking 0 means unranked and shows the "none" text in the suffix format; 1–3 hide
            // the label and use the numbered sprite; 4 and above show the formatted number.
            if (ranking == 0)
            {
                this.m_Ranking.text = string.Format(Text.Get("PvPCommonRankingSuffix"), Text.Get("PvPRankingNone"));
            }
            else if (ranking < 4)
            {
                CSTransform.SetSafeActive(this.m_Ranking.gameObject, false);
                this.m_RankingNumberSprite.spriteName = NoRankingSpriteBG + ranking.ToString();
            }
            else
            {
                this.m_Ranking.text = string.Format(Text.Get("PvPCommonRankingSuffix"), ranking);
            }
            CSTransform.SetSafeActive(this.m_frameMyRank, isMyRank);
            // The detail button is hidden on the player's own row.
            CSTransform.SetSafeActive(this.m_DetailButtonObject, !isMyRank);
            if (this.m_SamuraiThumb != null)
            {
                this.m_SamuraiThumb.setSamurai(leaderSamurai, eSamuraiThumbType.None);
            }
        }

        public void ShowThumb()
        {
            if (this.m_SamuraiThumb != null)
            {
                this.m_SamuraiThumb.Show(0f);
            }
        }

        public void PressDetail()
        {
            this.PressID = this.m_PlayerID;
        }

        public void ResetDetailButton()
        {
            this.PressID = string.Empty;
        }
    }
}
