/*
 * Header menu for the help screens. Once initialized, Update samples the menu and back buttons
 * each frame, and a screen's loop calls Execute to act on them. Execute returns false when the
 * screen should end. NextScene then holds the name chosen in the generic menu, or is empty for a
 * plain back.
 */
using Samurai;
using Samurai.UI;

using System;
using UnityEngine;
using Samurai.Network;

namespace Samurai.App.Common
{
    /// <summary>
    /// ヘルプ画面メニューのインスタンスコントローラクラス
    /// </summary>
    public class cPrefabControllerCommonUIHelp : aPrefabController
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentScene">親Sceneの参照</param>
        public cPrefabControllerCommonUIHelp(aSceneController parentScene) : base(parentScene) 
        {
        }

        public bool MenuPress{ get { return m_MenuPress; } }
        public bool BackPress{ get { return m_BackPress; } }
        public string NextScene{ get { return m_NextScene; } }

        /// <summary>
        /// While the generic menu is open, only a scene chosen in it can end the screen. Otherwise
        /// a menu press opens the generic menu, and a back press ends the screen with an empty
        /// NextScene. Returns true to keep running.
        /// </summary>
        public bool Execute()
        {
            if (GenericUI.IsGenericMenuShow)
            {
                m_NextScene = GenericUI.GetNextSceneName();
                if (m_NextScene != string.Empty)
                {
                    return false;
                }
            }
            else
            {
                if (m_MenuPress)
                {
                    GenericUI.ShowGenericMenu();
                }
                else if (m_BackPress)
                {
                    m_NextScene = "";
                    return false;
                }
            }
            return true;
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            m_MenuButton     = indexer.getGameObject("MenuButton").GetComponent<cMbUIControlButton>();
            m_BackButton     = indexer.getGameObject("BackButton").GetComponent<cMbUIControlButton>();
            m_TitleImage     = indexer.getGameObject("Title/Image").GetComponent<UISprite>();

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }
            if (IsPlaying)
            {
                return;
            }

            // Each flag is true only in frames where its button's state is Release; it is
            // recomputed on every Update rather than held.
            m_MenuPress = (m_MenuButton.State == eBtnState.Release);
            m_BackPress = (m_BackButton.State == eBtnState.Release);
            // A true BackButton also counts as a back press, so it takes the same path as the
            // on-screen button.
            if( BackButton ) {
				m_BackPress = true;
			}
        }

        public void	SetTitle( bool help ) {
			m_TitleImage.spriteName = help ? "mnop_title03" : "mnop_title04";
		}
        #region protected variable

        private bool  m_MenuPress;
        private bool  m_BackPress;

        private cMbUIControlButton m_MenuButton;
        private cMbUIControlButton m_BackButton;

		private UISprite	m_TitleImage;
        private string      m_NextScene;

        #endregion
    }
}
