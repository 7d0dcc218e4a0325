/*
 * Loads the training facility's shared header prefab and reports presses of its return and menu
 * buttons to whoever polls it. Create runs as a coroutine that yields once per frame until the
 * asset bundle finishes loading, then instantiates the prefab on the UI layer and unloads the
 * bundle. Awake caches the indexer and both buttons and fills the money label. Update then keeps
 * one press flag per button for PressReturn and PressMenu to read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    
    public class cPrefabControllerHomeUIFacilityTrainingCommon : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer = null;
        private cMbUIControlButton m_ReturnButton = null;
        private bool m_pressReturn = false;
        private cMbUIControlButton m_MenuButton = null;
        private bool m_pressMenu = false;

        public cPrefabControllerHomeUIFacilityTrainingCommon(aSceneController parentScene) : base(parentScene)
        {

        }

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIFacilityTrainingCommon");
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload();
        }

        /// <summary>
        /// Re-reads the player's money each time it is called and writes it to the label at
        /// Top/Money/num, so it must be called again whenever money changes after Awake.
        /// </summary>
        public void UpdateShowMoney()
        {
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Top/Money/num", (text) =>
            {
                text.text = GameManager.ParamManager.Player.Money.ToString();
            });
        }
        public bool PressReturn() { return m_pressReturn; }
        public bool PressMenu() { return m_pressMenu; }
        #region Interface

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_ReturnButton = m_Indexer.getUIController<cMbUIControlButton>("BackButton");
            m_MenuButton = m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
            UpdateShowMoney();
            ShowInit();
        }

        // Use this for initialization
        public override void Start()
        {
            InitializeEnd();
        }

        // Update is called once per frame
        public override void Update()
        {
            // The flags keep their last value while not initialized or while IsPlaying is set. A
            // flag set on Release stays true across frames until the button reports NormalIn, so a
            // poller need not catch the exact frame of the press.
            if (!IsInitialize) return;
            if (IsPlaying) return;

            if (m_ReturnButton.State == eBtnState.Release)
            {
                m_pressReturn = true;
            }
            else if (m_ReturnButton.State == eBtnState.NormalIn)
            {
                m_pressReturn = false;
            }

            if (m_MenuButton.State == eBtnState.Release)
            {
                m_pressMenu = true;
            }
            else if (m_MenuButton.State == eBtnState.NormalIn)
            {
                m_pressMenu = false;
            }
        }
        #endregion
    }
}
