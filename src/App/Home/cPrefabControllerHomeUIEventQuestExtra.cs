/*
 * A home-screen UI part whose prefab holds two alternative children named "Event" and "Chara". The
 * type passed to the constructor decides which of them is active when the part wakes. It then runs
 * the base class's show-initialisation in Awake and marks initialisation done in Start.
 */
using UnityEngine;
using System;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIEventQuestExtra : aPrefabController
    {
        public enum Type
        {
            Event,
            Chara,
        }

        private Type m_Type;

        #region 初期化

        public cPrefabControllerHomeUIEventQuestExtra(
            aSceneController parentScene,
            Type type
            )
            : base(parentScene)
        {
            m_Type = type;
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            var eventObject = indexer.getGameObject("Event");
            var charaObject = indexer.getGameObject("Chara");
            // Only one of the two children stays active, because the enum has just these two
            // values; both children must exist under the indexer.
            eventObject.SetActive(m_Type == Type.Event);
            charaObject.SetActive(m_Type == Type.Chara);
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }
        #endregion

        #region 毎フレーム実行
        public override void Update()
        {
            if (IsInitialize == false)
                return;

            if (IsPlaying == true)
            {
                return;
            }
        }
        #endregion
    }
}
