/*
 * Drives one slot in the training status list, which shows as empty, locked at a given level, or
 * holding a samurai with a remaining-time readout. SetUp stores the mode, samurai and unlock
 * level, picks the base sprite, enables or disables the base button, and calls ChangeShow so that
 * one of the Empty, Lock and Contain child objects is active. In the Contain case it also starts
 * the LoadIcon coroutine, which fills the thumbnail once the samurai's atlas loads; releaseIcon
 * frees that atlas. Update keeps m_press set from the base button for PressButton.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    
    public class cPrefabControllerHomeUIFacilityTrainingStatusItem : aPrefabController
    {
        // Control.
        private cMbUIControlIndexer m_Indexer = null;
        private cMbUIControlButton m_Button = null;
        private bool m_press = false;
        private eHomeTrainingStatusMode m_Mode = eHomeTrainingStatusMode.Empty;
        private cSamurai m_Samurai = null;
        /// <summary>
        /// Used only in Lock mode, where it is formatted into the Lv label. It is -1 when SetUp is
        /// called without a level.
        /// </summary>
        private int m_UnLockLv;

        public cPrefabControllerHomeUIFacilityTrainingStatusItem(aSceneController parentScene) : base(parentScene)
        {

        }

        public eHomeTrainingStatusMode Mode { get { return m_Mode; } }
        public cSamurai Samurai { get { return m_Samurai; } }

        /// <summary>
        /// 情報設定.
        /// </summary>
        public void SetUp(eHomeTrainingStatusMode mode,cSamurai samurai,int Lv = -1)
        {
            // SetUp reads m_Indexer, which is assigned in Awake, so Awake must run first. Each
            // call overwrites the previous mode, samurai and level.
            cFacilityTraining training = GameManager.ParamManager.Training;

            // m_Mode has to be set before ChangeShow runs, because ChangeShow reads the field
            // rather than the parameter.
            m_Mode = mode;
            m_Samurai = samurai;
            m_UnLockLv = Lv;

            switch (mode)
            {
                case eHomeTrainingStatusMode.Empty: //空き.
                    cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Base", (spr) =>
                    {
                        spr.spriteName = "tws_plate00";
                    });
                    cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "Base", (btn) =>
                    {
                        btn.isEnabled = true;
                    });
                    ChangeShow();

                    break;

                case eHomeTrainingStatusMode.Lock:
                    cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Base", (spr) =>
                    {
                        spr.spriteName = "tws_plate01";
                    });
                    cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "Base", (btn) =>
                    {
                        btn.isEnabled = false;
                    });
                    ChangeShow();
                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", (text) =>
                    {
                        text.text = string.Format(Text.Get("HomeTrainingUnlockLv2"), m_UnLockLv);
                    });
                    break;

                case eHomeTrainingStatusMode.Contain:
                    //サムライアイコン設定.
                    cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Base", (spr) =>
                    {
                        spr.spriteName = "tws_plate00";
                    });
                    cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, "Base", (btn) =>
                    {
                        //ボタンを無効に.
                        cTime time = new cTime();
                        // The button is enabled only when compare returns a positive value against
                        // the samurai's training time, the case the inline note marks as time up;
                        // otherwise it stays disabled.
                        if (time.compare(m_Samurai.TrainingTime) > 0)
                        {
                            //時間切れ.
                            btn.isEnabled = true;
                        }
                        else {
                            btn.isEnabled = false;
                        }
                    });
                    ChangeShow();
                    // The icon loads asynchronously, so the thumbnail is filled some frames after
                    // SetUp returns, while the time label and gauge below are set at once.
                    cGameManager.StartCoroutine(LoadIcon());
                    //残り時間.
                    int hour;
                    int minute;
                    float rate;
                    cTime time2 = new cTime();
                    // Same test as for the button, made with a fresh cTime. When it is positive,
                    // hour and minute come from the difference, and rate is that difference in
                    // seconds over the course length, which is getTime hours times 3600. For
                    // example, a 3-hour course with a 1.5-hour difference gives 5400 / 10800 =
                    // 0.5. Otherwise hour and minute are 0 and rate is 1.
                    if (time2.compare(m_Samurai.TrainingTime) > 0)
                    {
                        TimeSpan span = time2.diff(m_Samurai.TrainingTime);
                        hour = span.Hours;
                        minute = span.Minutes;
                        rate = (float)span.TotalSeconds / ((float)training.getTime(m_Samurai.Training) * 3600.0f);
                    }
                    else {
                        hour = 0;
                        minute = 0;
                        rate = 1.0f;
                    }

                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Time", (text) =>
                    {
                        text.text = string.Format(Text.Get("HomeTrainingRemainTimeNum"), hour, minute);
                    });
                    cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>(m_Indexer, "Gauge", (spr) =>
                    {
                        // The gauge shows the complement of rate: the 0.5 example fills half the
                        // gauge, and rate 1 gives power 0.
                        spr.power = 1.0f - rate;
                    });

                    //キャンセルは消す
                    CSTransform.SetSafeActive(m_Indexer.getGameObject("Cansel"), false);
                    break;
            }
        }

        /// <summary>
        /// 表示切り替え.
        /// </summary>
        public void ChangeShow()
        {
            GameObject go;
            // A mode value outside these three cases leaves all three child objects as they were.
            switch (m_Mode)
            {
                case eHomeTrainingStatusMode.Empty:
                    go = m_Indexer.getGameObject("Empty");
                    CSTransform.SetSafeActive(go, true);
                    go = m_Indexer.getGameObject("Lock");
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject("Contain");
                    CSTransform.SetSafeActive(go, false);
                    break;

                case eHomeTrainingStatusMode.Lock:
                    go = m_Indexer.getGameObject("Empty");
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject("Lock");
                    CSTransform.SetSafeActive(go, true);
                    go = m_Indexer.getGameObject("Contain");
                    CSTransform.SetSafeActive(go, false);
                    break;

                case eHomeTrainingStatusMode.Contain:
                    go = m_Indexer.getGameObject("Empty");
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject("Lock");
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject("Contain");
                    CSTransform.SetSafeActive(go, true);
                    break;
            }
        }

        private IEnumerator LoadIcon()
        {
            // A null samurai skips loading and leaves the thumbnail sprite unchanged. The sprite
            // is set only after the nested loadThumbAtlas coroutine finishes.
            if(m_Samurai != null) {
                yield return cGameManager.StartCoroutine(m_Samurai.loadThumbAtlas());
                //サムライアイコン取得.
                cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Thumbnail", (spr) =>
                    {
                        spr.atlas = m_Samurai.getThumbAtlas();
                        spr.spriteName = "thumbnail";
                    }
                );
            }
        }

        /// <summary>
        /// Counterpart of LoadIcon: it releases the current samurai's thumb atlas, and does nothing
        /// when there is no samurai.
        /// </summary>
        public void releaseIcon()
        {
            if (m_Samurai != null)
            {
                m_Samurai.releaseThumbAtlas();
            }
        }

        /// <summary>
        /// ボタン押しチェック.
        /// </summary>
        public bool PressButton() { return m_press; }
        #region Interface

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // The button comes from the same Base object whose sprite and UIButton SetUp changes.
            m_Button = SearchUIController<cMbUIControlButton>("Base");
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
            if (!IsInitialize) return;
            if (IsPlaying) return;

            // As in the other controllers here, the flag is set on Release and stays true until
            // the button returns to NormalIn.
            if (m_Button.State == eBtnState.Release)
            {
                m_press = true;
            }
            else if (m_Button.State == eBtnState.NormalIn)
            {
                m_press = false;
            }
        }
        #endregion
    }
}
