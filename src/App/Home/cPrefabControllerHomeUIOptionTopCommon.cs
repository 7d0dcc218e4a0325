/*
 * Provides the shared frame around option sub-screens: a menu button, a return button, a title
 * sprite and a common background. Create instantiates this prefab first and then a separate
 * background controller. Show and Hide forward to that background, so they need Create to have
 * finished. Update mirrors both buttons into flags each frame, and the callers read them through
 * PressMenu and PressReturn. executeMenu opens the generic menu and waits until it closes or
 * returns a scene name.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerHomeUIOptionTopCommon : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer;
        private cMbUIControlButton m_MenuButton;
        private bool m_PressMenu;
        private cMbUIControlButton m_ReturnButton;
        private bool m_PressReturn;
        private UISprite m_Title;
        private string m_NextScene;
        /// <summary>
        /// Created in Create; Show and Hide dereference it, so they depend on Create having
        /// finished.
        /// </summary>
        private cPrefabControllerCommonBackground m_UIBackground;

        public cPrefabControllerHomeUIOptionTopCommon(aSceneController parentScene) : base(parentScene)
        {
        }

        public IEnumerator Create()
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle ab = resourceManager.Load("UI/Home/UIOptionTopCommon", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
            this.m_UIBackground = new cPrefabControllerCommonBackground(base.ParentScene);
            ab = resourceManager.Load("UI/Common/Background", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(ab.Object, this.m_UIBackground, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        public IEnumerator executeMenu()
        {
            // NextScene is cleared first, so an empty value after the loop means the menu closed
            // without choosing a scene.
            this.m_NextScene = string.Empty;
            GenericUI.ShowGenericMenu();
            while (GenericUI.IsGenericMenuShow)
            {
                // The name is checked before the first yield, so a name that is already available
                // ends the coroutine in the same frame.
                this.m_NextScene = GenericUI.GetNextSceneName();
                if (this.m_NextScene != string.Empty)
                {
                    break;
                }
                yield return null;
            }
        }

        public override void Awake()
        {
            this.m_Indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_MenuButton = this.m_Indexer.getUIController<cMbUIControlButton>("MenuButton");
            this.m_ReturnButton = this.m_Indexer.getUIController<cMbUIControlButton>("ReturnButton");
            this.m_Title = this.m_Indexer.getComponent<UISprite>("Title");
            base.ShowInit();
        }

        /// <summary>
        /// Each title method only swaps the sprite name. Unlike the number sprites elsewhere, no
        /// MakePixelPerfect call follows.
        /// </summary>
        public void changeToCredit()
        {
            this.m_Title.spriteName = "mnop_title01";
        }

        public void changeToDefault()
        {
            this.m_Title.spriteName = "fdf_title02";
        }

        public void changeToMigrare()
        {
            this.m_Title.spriteName = "mnop_title02";
        }

        public void changeToSettings()
        {
            this.m_Title.spriteName = "mnop_title05";
        }

        /// <summary>
        /// The background hides with the same delay as the frame.
        /// </summary>
        public override void Hide(float delay = 0f)
        {
            base.Hide(delay);
            this.m_UIBackground.Hide(delay);
        }

        public bool PressMenu()
        {
            return this.m_PressMenu;
        }

        public bool PressReturn()
        {
            // A device back press counts as a return even when the on-screen button was not
            // touched.
            return (this.m_PressReturn || base.BackButton);
        }

        public override void Show(float delay = 0f)
        {
            base.Show(delay);
            this.m_UIBackground.Show(delay);
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize && !base.IsPlaying)
            {
                // Release sets a flag and None clears it, while any other state leaves it
                // unchanged, so a flag stays true from release until the button is back at None.
                // No flags change before initialisation or while an animation is playing.
                if (this.m_MenuButton.State == eBtnState.Release)
                {
                    this.m_PressMenu = true;
                }
                if (this.m_MenuButton.State == eBtnState.None)
                {
                    this.m_PressMenu = false;
                }
                if (this.m_ReturnButton.State == eBtnState.Release)
                {
                    this.m_PressReturn = true;
                }
                if (this.m_ReturnButton.State == eBtnState.None)
                {
                    this.m_PressReturn = false;
                }
            }
        }

        public string NextScene
        {
            get
            {
                return this.m_NextScene;
            }
        }
    }
}
