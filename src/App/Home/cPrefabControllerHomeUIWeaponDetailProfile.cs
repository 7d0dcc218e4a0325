/*
 * Loads the weapon profile prefab, shows the weapon's flavour text and reports clicks on its arrow
 * button. Create loads and instantiates the prefab, and Awake binds the indexer and the arrow
 * button. SetProfile writes the weapon's Data.Flavor into the "IntroInfo" label. Callers poll
 * PressArrow after each Update.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIWeaponDetailProfile : aPrefabController
    {
        // ---------- Assetとの依存関係あり
        cMbUIControlIndexer m_Indexer;

        private cMbUIControlButton m_Arrow;
        private bool m_PressArrow;

        public cPrefabControllerHomeUIWeaponDetailProfile(aSceneController parentScene) : base(parentScene)
        { }

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle bundle = rm.Load( "UI/Home/UIWeaponDetailProfile", false );
	        while ( bundle.IsLoading ){ yield return null; }// ロード終了するまでリソースマネージャに譲る

            rm.InstantiatePrefabUI( bundle.Object, this, eLayer.UI, string.Empty );
            bundle.Unload( false );
        }


        public void SetProfile( cWeapon weapon )
        {
            // The label is looked up by name on every call, and its text is set through the
            // callback.
            cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "IntroInfo", text =>
            {
                text.text = weapon.Data.Flavor;
            });
        }


        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Arrow = m_Indexer.getComponent<cMbUIControlButton>( "Arrow" );

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if( IsInitialize == false )
            {
                return;
            }

            if( IsPlaying == true )
            {
                return;
            }

            // The flag is cleared at the start of every active frame, so PressArrow is true only
            // in the frame the button reports Release. While not initialized or playing, the flag
            // keeps its last value.
            m_PressArrow = false;
            if( m_Arrow.State == eBtnState.Release )
            {
                m_PressArrow = true;
            }
        }

        public bool PressArrow
        {
            get { return m_PressArrow; }
        }
    }

}
