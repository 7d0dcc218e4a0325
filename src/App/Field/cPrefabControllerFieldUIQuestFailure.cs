/*
 * Shows the quest-failure banner and tracks when it may close. create loads and instantiates the
 * prefab, and Finished turns true after three seconds of countdown or as soon as the button is
 * released.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;
namespace Samurai.App.Field
{
    public class cPrefabControllerFieldUIQuestFailure : aPrefabController
    {
        private cMbUIControlButton m_Button;
        /// <summary>
        /// Seconds left. Counting starts only once initialization and the show animation are done.
        /// </summary>
        private Single m_CountDown = 3.0f;

        public cPrefabControllerFieldUIQuestFailure(aSceneController parentScene) : base(parentScene)
        {
        }

        public Boolean Finished
        {
            get { return this.m_CountDown <= 0.0f; }
        }

        public IEnumerator create()
        {
            cResourceManager resourceManager = this.ParentScene.ResourceManager;
            cAssetBundle res = resourceManager.Load("UI/Field/UIQuestFailure", false);
            while (res.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(res.Object, this, eLayer.UI);
            res.Unload(false);
        }

        public override void Awake()
        {
            m_Button = Object.GetSafeComponent<cMbUIControlButton>();
            Object.GetComponent<UIPlayTween>().enabled = false;
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize)
                return;
            if (IsPlaying)
                return;
            if (m_Button == null)
                return;
            if (m_CountDown > 0.0f)
            {
                m_CountDown -= Time.deltaTime;
                // A release ends the wait at once instead of letting the remaining time run out.
                if (m_Button.State == eBtnState.Release)
                    m_CountDown = 0.0f;
            }
        }
    }
}
