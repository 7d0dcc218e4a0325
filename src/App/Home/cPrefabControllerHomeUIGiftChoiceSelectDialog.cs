/*
 * Shows a confirmation dialog for a gift choice with one samurai or weapon thumbnail, a title and
 * a confirmation sentence, then waits for the player to summon, tap the thumbnail, or decline.
 * Create loads the prefab and builds both thumbnails under the icon parent, so it must finish
 * before SetSamurai or SetWeapon, which use those thumbnails. Execute shows the dialog and loops
 * on the Press flags that Update refreshes each frame, then sets ExecSummon or ExecCatalog for the
 * caller. It finally hides the dialog and releases both thumbnail atlases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIGiftChoiceSelectDialog : aPrefabController
    {
        /// <summary>
        /// Scale passed to both thumbnails when Create builds them.
        /// </summary>
        private static readonly float ICON_SCALE = 0.9f;

        private UILabel m_Title;
        private UILabel m_Detail;
        private GameObject m_IconParent;
        private cMbUIControlButton m_NoButton;
        private cMbUIControlButton m_SummonButton;

        /// <summary>
        /// Each thumbnail is paired with its data field; a non-null data field decides which
        /// thumbnail's atlas Execute loads and which thumbnail's press Update reads.
        /// </summary>
        private cPrefabControllerCommonItemThumb m_ItemThumb;
        private cWeapon m_Weapon;
        private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;
        private cSamurai m_Samurai;

        /// <summary>
        /// The Press flags are rewritten by Update while input is polled; the Exec flags are the
        /// result Execute leaves behind after it returns.
        /// </summary>
        public bool PressNo { get; private set; }
        public bool PressSummon { get; private set; }
        public bool ExecSummon { get; private set; }
        public bool PressThumb { get; private set; }
        public bool ExecCatalog { get; private set; }

        //-------------------------------------------------
        public cPrefabControllerHomeUIGiftChoiceSelectDialog(aSceneController parentScene) : base(parentScene) { }

        //-------------------------------------------------
        public override void Awake()
        {
            // Children are looked up by name, so these strings must match the names registered in
            // the prefab's indexer.
            cMbUIControlIndexer control = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Title = control.getComponent<UILabel>("Title");
            m_Detail = control.getComponent<UILabel>("Detail");
            m_IconParent = control.getGameObject("IconParent");
            m_NoButton = control.getComponent<cMbUIControlButton>("NoButton");
            m_SummonButton = control.getComponent<cMbUIControlButton>("SummonButton");

            this.ShowInit();
        }

        //-------------------------------------------------
        public override void Start()
        {
            this.InitializeEnd();
        }

        //-------------------------------------------------
        public override void Update()
        {
            // No polling before initialization or while IsPlaying is true, so the flags keep their
            // previous values in those frames.
            if (!this.IsInitialize) { return; }
            if (this.IsPlaying) { return; }

            // True only in frames where the button reports Release, not for as long as it is held.
            this.PressNo = (m_NoButton.State == eBtnState.Release);
            this.PressSummon = (m_SummonButton.State == eBtnState.Release);
            // If both a weapon and a samurai are set, only the item thumbnail's press is read.
            if (m_ItemThumb != null && m_Weapon != null)
            {
                this.PressThumb = m_ItemThumb.Press;
            }
            else if (m_SamuraiThumb != null && m_Samurai != null)
            {
                this.PressThumb = m_SamuraiThumb.Press;
            }
        }

        //-------------------------------------------------
        public IEnumerator Create()
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load("UI/Home/UIGiftChoiceSelectDialog", false);
            while (ab.IsLoading) { yield return null; }

            // The UI_Over root is created when missing, because the prefab and both thumbnails are
            // placed in that layer.
            if( cUtility.GetRoot(eLayer.UI_Over, true) == null )
            {
                yield return cUtility.CreateRoot(eLayer.UI_Over);
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);

            // Both thumbnails are built on every Create, so Execute can release both atlases
            // whichever one was filled.
            m_ItemThumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            yield return m_ItemThumb.create(eLayer.UI_Over, ICON_SCALE);

            CSTransform.SetParentAndResetTransform(m_ItemThumb.Object, m_IconParent, true);

            m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
            yield return m_SamuraiThumb.create(eLayer.UI_Over, ICON_SCALE);
            CSTransform.SetParentAndResetTransform(m_SamuraiThumb.Object, m_IconParent, true);
        }

        //-------------------------------------------------
        // シーンから呼び出して使うための処理
        //-------------------------------------------------
        public IEnumerator Execute()
        {
            // Results from an earlier run are cleared before waiting, so a stale flag cannot end
            // this run at once.
            ExecSummon = false;
            ExecCatalog = false;
            PressNo = false;
            PressSummon = false;
            PressThumb = false;
            while (!this.IsInitialize) { yield return null; }

            this.Show(0f);
            // Only thumbnails whose data was set get an atlas and are shown; if both are set, both
            // appear.
            if (m_Weapon != null)
            {
                yield return m_ItemThumb.loadAtlas();
                m_ItemThumb.Show(0f);
            }
            if (m_Samurai != null)
            {
                yield return m_SamuraiThumb.loadAtlas();
                m_SamuraiThumb.Show(0f);
            }

            // Checks run in a fixed order: if summon and thumbnail both register in one frame,
            // summon wins, and a thumbnail tap beats No or Back.
            while (true)
            {
                if (this.PressSummon == true)
                {
                    this.ExecSummon = true;
                    break;
                }

                if (this.PressThumb == true)
                {
                    this.ExecCatalog = true;
                    break;
                }

                if (this.PressNo == true || this.BackButton)
                {
                    break;
                }
                yield return null;
            }

            this.Hide(0f);
            // Waits until the hide has deactivated the object before releasing atlases that the
            // shown thumbnails may still use.
            while (this.Object.activeSelf) { yield return null; }
            yield return m_ItemThumb.releaseAtlas();
            yield return m_SamuraiThumb.releaseAtlas();
        }

        //-------------------------------------------------
        public void SetSamurai( cSamurai samurai )
        {
            m_Samurai = samurai;
            m_SamuraiThumb.setSamurai(m_Samurai, eSamuraiThumbType.None);

            // Counts owned samurai with the same SortNo, including duplicates; for example, two
            // owned entries with that SortNo give a possession count of 2.
            int count = ParamManager.Player.SamuraiList.Count(x => x.Data.SortNo == samurai.Data.SortNo);
            m_SamuraiThumb.SetPossession(count);

            this.SetText(true, m_Samurai.Data.Name);
        }

        //-------------------------------------------------
        public void SetWeapon( cWeapon weapon )
        {
            m_Weapon = weapon;
            m_ItemThumb.setWeapon(m_Weapon, false, eItemThumbType.None );

            // Same count as for samurai, over the weapon list by SortNo.
            int count = ParamManager.Player.WeaponList.Count( x => x.Data.SortNo == weapon.Data.SortNo );
            m_ItemThumb.SetPossession(count);

            this.SetText(false, m_Weapon.Data.Name);
        }

        //-------------------------------------------------
        public void SetText( bool isSamurai, string Name )
        {
            // Name is inserted into the format text from ChoiceGachaDialogConfirm; only the title
            // depends on isSamurai.
            string title = isSamurai? Text.Get("ChoiceGachaDialogSamuraiTitle") : Text.Get("ChoiceGachaDialogWeaponTitle");
            m_Title.text = title;
            string detail = string.Format(Text.Get("ChoiceGachaDialogConfirm"), Name);
            m_Detail.text = detail;
        }
    }
}
