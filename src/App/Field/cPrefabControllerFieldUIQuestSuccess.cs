/*
 * Shows the quest-success banner with the current kunoichi's mark and reports when it may be
 * dismissed. create loads the kunoichi's mark atlas and then instantiates the prefab, whose Awake
 * puts that atlas on both mark sprites. Finished turns true once the three-second countdown runs
 * out or the button is released, and OnDestroy releases the atlas.
 */
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
namespace Samurai.App.Field
{
    public class cPrefabControllerFieldUIQuestSuccess : aPrefabController
    {
        private cMbUIControlButton m_Button;
        /// <summary>
        /// Assigned in create before the prefab exists, because Awake reads it. It is nulled after
        /// release so a second OnDestroy call does not release the atlas again.
        /// </summary>
        private cKunoichiData m_KunoichiData;
        private float m_CountDown = 3.0f;

        public cPrefabControllerFieldUIQuestSuccess(aSceneController parentScene) : base(parentScene)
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
            var res = resourceManager.Load("UI/Field/UIQuestSuccess", false);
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
            var uiControlIndexer = Object.GetComponent<cMbUIControlIndexer>();
            var mark1 = uiControlIndexer.getGameObject("Mark1").GetSafeComponent<UISprite>();
            var mark2 = uiControlIndexer.getGameObject("Mark2").GetSafeComponent<UISprite>();
            var markAddAtlas = m_KunoichiData.getMarkAddAtlas();
            mark2.atlas = markAddAtlas;
            mark1.atlas = markAddAtlas;
            mark2.spriteName = "mark";
            mark1.spriteName = "mark";
            // Only Mark1 receives the kunoichi's Color1. Mark2 keeps its own color.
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
            // Ticks only after initialization and the show animation, so the three seconds begin
            // once the banner is fully shown. A release zeroes the countdown immediately.
            if (m_CountDown > 0.0f)
            {
                m_CountDown -= Time.deltaTime;
                if (m_Button.State == eBtnState.Release)
                    m_CountDown = 0.0f;
            }
        }
    }
}
