/*
 * Shows the quest-start banner marked for the player's current kunoichi and reports when it may
 * close. create loads that kunoichi's mark atlas before instantiating the prefab, because Awake
 * assigns the atlas to the Mark1 and Mark2 sprites. Finished turns true three seconds after the
 * banner is shown, or at once on a button release, and OnDestroy hands the atlas back.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
namespace Samurai.App.Field
{
    public class cPrefabControllerFieldUIQuestStart : aPrefabController
    {
        private cMbUIControlButton m_Button;
        /// <summary>
        /// Set in create and read in Awake, so create must run first. It is cleared in OnDestroy so
        /// the atlas is released only once.
        /// </summary>
        private cKunoichiData m_KunoichiData;
        private float m_CountDown = 3.0f;

        public cPrefabControllerFieldUIQuestStart(aSceneController parentScene) : base(parentScene)
        {
        }

        public bool Finished
        {
            get { return m_CountDown <= 0f; }
        }

        public IEnumerator create()
        {
            m_KunoichiData = GameManager.ParamManager.Player.Kunoichi.Data;
            yield return cGameManager.StartCoroutine(m_KunoichiData.loadMarkAddAtlas(false));
            cResourceManager resourceManager = ParentScene.ResourceManager;
            var res = resourceManager.Load("UI/Field/UIQuestStart", false);
            while (res.IsLoading)
                yield return null;
            resourceManager.InstantiatePrefabUI(res.Object, this, eLayer.UI);
            res.Unload(false);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            if (m_KunoichiData != null)
            {
                m_KunoichiData.releaseMarkAddAtlas();
                m_KunoichiData = null;
            }
        }

        public override void Awake()
        {
            m_Button = Object.GetSafeComponent<cMbUIControlButton>();
            Object.GetComponent<UIPlayTween>().enabled = false;
            Object.GetComponent<BoxCollider>().enabled = false;
            var uiControlIndexer = Object.GetComponent<cMbUIControlIndexer>();
            var mark1 = uiControlIndexer.getGameObject("Mark1").GetSafeComponent<UISprite>();
            var mark2 = uiControlIndexer.getGameObject("Mark2").GetSafeComponent<UISprite>();
            var markAddAtlas = m_KunoichiData.getMarkAddAtlas();
            mark2.atlas = markAddAtlas;
            mark1.atlas = markAddAtlas;
            mark2.spriteName = "mark";
            mark1.spriteName = "mark";
            // Both marks share the atlas and the "mark" sprite, but only Mark1 is tinted with the
            // kunoichi's Color1.
            mark1.color = m_KunoichiData.Color1;
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize || IsPlaying || m_Button == null)
                return;
            // Counts down only while initialized, not playing and with a button found. A release
            // zeroes the countdown, which makes Finished true.
            if (m_CountDown > 0.0f)
            {
                m_CountDown -= Time.deltaTime;
                if (m_Button.State == eBtnState.Release)
                    m_CountDown = 0.0f;
            }
        }
    }
}
