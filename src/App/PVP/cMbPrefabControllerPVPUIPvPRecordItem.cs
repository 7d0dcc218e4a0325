/*
 * Fills one battle record row. It toggles the new, attack or defence and win or lose markers,
 * shows rank-change text only when the change is nonzero, and writes the name, level and time. It
 * then moves the given thumbnail under the icon base.
 */
namespace Samurai.App.PVP
{
    using Samurai.App.Common;
    using Samurai.Network;
    using System;
    using UnityEngine;

    public class cMbPrefabControllerPVPUIPvPRecordItem : cMbPrefabController
    {
        [SerializeField]
        private GameObject m_New;
        [SerializeField]
        private GameObject m_Attack;
        [SerializeField]
        private GameObject m_Defence;
        [SerializeField]
        private GameObject m_Win;
        [SerializeField]
        private GameObject m_Lose;
        [SerializeField]
        private UILabel m_LabelRank;
        [SerializeField]
        private GameObject m_IconBase;
        [SerializeField]
        private UILabel m_LabelName;
        [SerializeField]
        private UILabel m_LabelLevel;
        [SerializeField]
        private UILabel m_LabelDateTime;
        /// <summary>
        /// Uniform scale applied to the thumbnail's x and y inside the row; z stays 1.
        /// </summary>
        private static readonly float ThumbScale = 0.7f;

        public void Set(cPvPRecodeParam param, cPrefabControllerCommonSamuraiThumb thumb, bool isNew)
        {
            CSTransform.SetSafeActive(this.m_New, isNew);
            CSTransform.SetSafeActive(this.m_Attack, param.IsAttack);
            CSTransform.SetSafeActive(this.m_Defence, !param.IsAttack);
            CSTransform.SetSafeActive(this.m_Win, param.IsWin);
            CSTransform.SetSafeActive(this.m_Lose, !param.IsWin);
            // A zero RankUpValue hides the label; otherwise a win picks the rank-up text and a
            // loss the rank-down text, each formatted with the value.
            if (param.RankUpValue == 0)
            {
                CSTransform.SetSafeActive(this.m_LabelRank.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_LabelRank.gameObject, true);
                this.m_LabelRank.text = string.Format(Text.Get(!param.IsWin ? "PvPRecordRankDown" : "PvPRecordRankUp"), param.RankUpValue);
            }
            this.m_LabelName.text = param.Name;
            this.m_LabelLevel.text = string.Format(Text.Get("PvPRecordLevel"), param.Level);
            this.m_LabelDateTime.text = param.DateTime;

            // Position and scale are set after reparenting, so the thumbnail sits at the icon
            // base's origin at 0.7 scale whatever transform it had before.
            CSTransform.SetParent(thumb.Object, this.m_IconBase, true);
            thumb.Object.transform.localPosition = Vector3.zero;
            thumb.Object.transform.localScale = new Vector3(ThumbScale, ThumbScale, 1f);   
        }
    }
}
