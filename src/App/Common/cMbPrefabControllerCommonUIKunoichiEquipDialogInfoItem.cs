/*
 * Shows one stat line of the equip dialog. Given a name and a signed value, it prints the name and
 * the magnitude with a plus or minus template and shows the matching icon; given null, it hides
 * the line.
 */
using System;
using UnityEngine;
using Samurai.UI;
using Samurai;

namespace Samurai.App.Common
{
    public class cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem : aMb
    {
        #region Serialize

        [SerializeField]
        private UILabel m_ItemName;
        
        [SerializeField]
        private UILabel m_Value;

        [SerializeField]
        private UISprite m_Add;
        [SerializeField]
        private UISprite m_Decrease;

        [SerializeField]
        private GameObject m_Drilling;

        #endregion Serialize


        public void SetLabel(KunoichiEquipStatusInfo data = null)
        {
            bool isActive = data != null;
            // The drilling marker is hidden in every case.
            CSTransform.SetSafeActive(this.m_Drilling, false);
            CSTransform.SetSafeActive(this.m_ItemName.gameObject, isActive);
            CSTransform.SetSafeActive(this.m_Value.gameObject, isActive);
            CSTransform.SetSafeActive(this.m_Add.gameObject, isActive);
            CSTransform.SetSafeActive(this.m_Decrease.gameObject, isActive);
            if (isActive == false) { return; }

            this.m_ItemName.text = data.Name;
            // Zero is not positive, so it takes the minus template and the decrease icon. For
            // example, -15 shows 15 with the minus template and the decrease sprite.
            bool isPlus = data.Value > 0;
            string format = isPlus == false ? "CommonKunoichiDetailMinusPercent" : "CommonKunoichiDetailPlusPercent";
            this.m_Value.text = string.Format(Text.Get(format), Math.Abs(data.Value).ToString());

            CSTransform.SetSafeActive(this.m_Add.gameObject, isPlus);
            CSTransform.SetSafeActive(this.m_Decrease.gameObject, isPlus == false);
        }
    }
}
