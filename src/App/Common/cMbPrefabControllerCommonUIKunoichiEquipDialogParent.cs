/*
 * Confirm dialog for a weapon change. Setting parents it to a layer root and keeps the scene.
 * SetDialogNonEquip shows one popup for the new weapon, while SetDialogIsEquip shows the worn and
 * the new weapon with an arrow. Both run Execute, which opens the dialog and waits until Update
 * sees the end or OK button released; OK also sets the flag read through ChangeWeapon. Each popup
 * is hidden, then destroyed once the close animation ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai;

namespace Samurai.App.Common
{
    public class cMbPrefabControllerCommonUIKunoichiEquipDialogParent : cMbPrefabController
    {
        #region Serialize
        [SerializeField]
        private cMbUIControlButton m_EndButton;
        [SerializeField]
        private cMbUIControlButton m_OKButton;
        [SerializeField]
        private UILabel m_ChangeEquip;
        [SerializeField]
        private GameObject m_Arrow;

        [SerializeField]
        private UIGrid m_Grid;

        [SerializeField]
        private cMbUISimpleScaleAnim m_SimpleScale;

        #endregion Serialize

        #region Field
        private eLayer m_Layer;
        private aSceneController m_ParentScene;
        /// <summary>
        /// Set by Update from button releases and reset by Init at each Execute, so a previous
        /// answer never carries over.
        /// </summary>
        private bool m_IsEnd;

        private bool m_IsChange;

        #endregion Field
        #region Property
        /// <summary>
        /// Read by the caller after a SetDialog coroutine: true only when OK closed the dialog.
        /// </summary>
        public bool ChangeWeapon { get { return this.m_IsChange; } }
        #endregion Property

        #region Method

        public override void Awake()
        {
            base.Awake();
            this.ShowInit();
        }

        public void Start()
        {
            this.InitializeEnd();
            // Hides the object after initialising; Execute reactivates it, and Update only polls
            // while it is active.
            CSTransform.SetSafeActive(gameObject, false);
        }

        public void Setting(eLayer layer ,aSceneController parentScene)
        {
            this.m_Layer = layer;
            this.m_ParentScene = parentScene;
            GameObject root = cUtility.GetRoot( layer, true);
            Transform self = this.transform;
            // Keeps the local transform on reparent, then forces zero position and unit scale.
            CSTransform.SetParentNoChangeLocalTransform(self.gameObject, root, true);
            self.localPosition = Vector3.zero;
            self.localScale    = Vector3.one;
        }

        public IEnumerator SetDialogNonEquip(cWeapon weapon, string name)
        {
            cPrefabControllerCommonUIItemInfoPopupWeapon status_after = new cPrefabControllerCommonUIItemInfoPopupWeapon(this.m_ParentScene);
            // Popup for the new weapon, with null as the comparison base.
            yield return status_after.Create(weapon, this.m_Layer, null);

            status_after.setRootObject(this.m_Grid.gameObject, true, true);
            this.m_ChangeEquip.text = string.Format(Text.Get("CommonKunoichiDetailEquip"), name);
            status_after.Show(0f);
            // No worn weapon, so there is no before-to-after arrow.
            CSTransform.SetSafeActive(this.m_Arrow, false);

            this.m_Grid.enabled = true;

            yield return cGameManager.StartCoroutine(this.Execute());

            status_after.Hide(0f);

            // 演出終了待ち
            while (this.IsPlaying == true) { yield return null; }
            status_after.Destroy(true);
        }

        public IEnumerator SetDialogIsEquip(cWeapon equipWeapon, cWeapon weapon, string name)
        {
            cPrefabControllerCommonUIItemInfoPopupWeapon  status_before = new cPrefabControllerCommonUIItemInfoPopupWeapon(this.m_ParentScene);
            cPrefabControllerCommonUIItemInfoPopupWeapon status_after = new cPrefabControllerCommonUIItemInfoPopupWeapon(this.m_ParentScene);

            yield return status_before.Create(equipWeapon, this.m_Layer ,null);
            // The new weapon's popup gets the worn weapon as its comparison base.
            yield return status_after.Create(weapon, this.m_Layer, equipWeapon);

            status_before.setRootObject(this.m_Grid.gameObject, true, true);
            status_after.setRootObject(this.m_Grid.gameObject, true, true);
            this.m_ChangeEquip.text = string.Format(Text.Get("CommonKunoichiDetailEquip"), name);
            status_before.Show(0f);
            status_after.Show(0f);
            CSTransform.SetSafeActive(this.m_Arrow, true);

            this.m_Grid.enabled = true;

            yield return cGameManager.StartCoroutine(this.Execute());
            status_before.Hide(0f);
            status_after.Hide(0f);
            // 演出終了待ち
            while (this.IsPlaying == true) { yield return null; }

            status_before.Destroy(true);
            status_after.Destroy(true);
        }


        private void Init()
        {
            this.m_IsEnd = false;
            this.m_IsChange = false;
        }
        /// <summary>
        /// Opens the dialog, plays an opening sound and blocks until Update sets m_IsEnd, then
        /// closes.
        /// </summary>
        private IEnumerator Execute()
        {
            this.Init();
            CSTransform.SetSafeActive(gameObject, true);
            while (IsInitialize == false) { yield return null; }
            this.Show(0);
            this.m_SimpleScale.Show();
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            
            while (this.m_IsEnd == false) { yield return null; }
            this.Hide(0);
            this.m_SimpleScale.Hide();
        }

        public void Update()
        {
            // End is checked first, so if both buttons release in the same frame the dialog closes
            // without a change.
            if (this.m_EndButton.State == eBtnState.Release)
            {
                this.m_IsEnd = true;
                SoundManager.PlaySE("se003", false, string.Empty, string.Empty);
            }
            else if (this.m_OKButton.State == eBtnState.Release)
            {
                this.m_IsChange = true;
                this.m_IsEnd = true;
                SoundManager.PlaySE("se394", false, string.Empty, string.Empty);
            }
        }

        /// <summary>
        /// Runs OnDestroy explicitly before destroying the GameObject; the equip screen calls this
        /// from its Init.
        /// </summary>
        public void Destroy()
        {
            this.OnDestroy();
            UnityEngine.Object.Destroy(this.gameObject);
        }
        #endregion Method
    }
}
