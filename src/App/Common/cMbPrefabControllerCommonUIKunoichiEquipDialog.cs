/*
 * Fills a weapon card for the equip dialog. SetLabel writes name, skill, attack values and icon,
 * then creates a non-interactive item thumb under m_Parent from the ItemThumb bundle and waits for
 * its atlas. It then lists the weapon's non-zero stat bonuses in the info rows. ShowItem and
 * ResetItem act on that thumb after SetLabel and do nothing if none was created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.UI;
using Samurai;


namespace Samurai.App.Common
{
    public class cMbPrefabControllerCommonUIKunoichiEquipDialog : aMb
    {
        #region Serialize

        [SerializeField]
        private List<cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem> m_InfoList;
        [SerializeField]
        private UILabel m_DefaultAtkValue;
        [SerializeField]
        private UILabel m_DefaultMatkValue;
        [SerializeField]
        private UILabel m_ItemName;
        [SerializeField]
        private UILabel m_SkillName;

        [SerializeField]
        private UISprite m_Icon;

        [SerializeField]
        private GameObject m_SkillDrilling;

        [SerializeField]
        private GameObject m_Parent;

        #endregion Serialize

        #region Field
        private cPrefabControllerCommonItemThumb m_Item;
        
        #endregion Field

        #region Method
        /// <summary>
        /// Returns at once on a null weapon, leaving labels and rows as they were.
        /// </summary>
        public IEnumerator SetLabel(cWeapon weapon, eLayer layer, aSceneController parentScene)
        {
            if (weapon == null) { yield break; }

            CSTransform.SetSafeActive(this.m_SkillDrilling, false);
            this.m_ItemName.text = weapon.Data.Name;
            // With an effect, the key is built from the enum name, since {0:G} formats an enum by
            // name; with no effect the unknown-skill key is used.
            this.m_SkillName.text = Text.Get(weapon.Effect != eWeaponEffect.None ? string.Format("CommonWeaponEffect{0:G}", weapon.Effect) : "CommonKunoichiDetailUnknownSkill");
            this.m_Icon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(weapon.Effect);
            // The localisation key is picked from the value itself, so the template can differ per
            // value; the value is inserted as text.
            this.m_DefaultAtkValue.text  = string.Format(Text.Get(Utility.GetPercentLocalizationKey(weapon.Atk_Permil)), weapon.Atk_Permil.ToString());
            this.m_DefaultMatkValue.text = string.Format(Text.Get(Utility.GetPercentLocalizationKey(weapon.MAtk_Permil)), weapon.MAtk_Permil.ToString());
            cAssetBundle ab = null;
            cResourceManager rm = parentScene.ResourceManager;
            ab = rm.Load("UI/Common/ItemThumb", false);
            while (ab.IsLoading == true) { yield return null; }
            yield return null;
            this.m_Item = new cPrefabControllerCommonItemThumb(parentScene);
            rm.InstantiatePrefabUI(ab.Object, this.m_Item, layer, string.Empty);
            ab.Unload(false);
            this.m_Item.setThumbScale(1f);
            this.m_Item.setRootObject(this.m_Parent, false, true);
            this.m_Item.setWeapon(weapon, false, eItemThumbType.Full);
            this.m_Item.setButtonMode(eBtnInputMode.NoInput);
            // Waits for the atlas so the thumb has its image before the rows are filled.
            yield return cGameManager.StartCoroutine(this.m_Item.loadAtlas());


            // Twelve stats in fixed order; zero values are dropped so the rows list only what the
            // weapon changes.
            List<KunoichiEquipStatusInfo> statusList = new List<KunoichiEquipStatusInfo>()
            {
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusPSAtk"), Value = weapon.Sp_Atk_Permil, },
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusHP"),    Value = weapon.HP_Permil    },
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusCP"),    Value = weapon.MP_Permil    },
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusDef"),   Value = weapon.Def_Permil   },
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusPSDef"), Value = weapon.Sp_Def_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusMSAtk"), Value = weapon.Sp_MAtk_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusMDef"), Value = weapon.MDef_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusMSDef"), Value = weapon.Sp_MDef_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusAgi"),   Value = weapon.Agi_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusLuk"),   Value = weapon.Luck_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusFaith"), Value = weapon.Faith_Permil},
                new KunoichiEquipStatusInfo{ Name = Text.Get("HomeCommonStatusHeal"),  Value = weapon.Care_Permil},
            }.Where(x => x.Value != 0).ToList();

            // Row i gets the i-th kept stat, or null, which hides it. With only HP and Agi
            // non-zero, row 0 shows HP, row 1 Agi and the rest are hidden. Stats beyond the row
            // count are not shown.
            Enumerable.Range(0, this.m_InfoList.Count).ForEach(i =>
                {
                    this.m_InfoList[i].SetLabel(statusList.Count > i ? statusList[i] : null);
                });
        }
        
        public void ShowItem()
        {
            if (this.m_Item == null) { return; }
            this.m_Item.Show(0f);
        }

        public void ResetItem()
        {
            if (this.m_Item == null) { return; }
            // Removes every child of m_Parent, including the thumb created in SetLabel.
            NGUITools.DestroyChildren(this.m_Parent.transform);
        }

        #endregion Method
    }

    /// <summary>
    /// Name is localised text; Value keeps the sign of the permil field, which picks plus or minus
    /// styling in the row.
    /// </summary>
    public class KunoichiEquipStatusInfo
    {
        public string Name { get; set; }
        public float Value { get; set; }
    }
}
