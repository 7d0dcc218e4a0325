/*
 * Drives the training facility's top screen, which has one button per training course plus an
 * invest button. Create loads and instantiates the UI prefab the same way as the common header,
 * yielding each frame until the bundle is loaded. SetUp reads the facility data and, for each
 * course from Beginner to Master, shows either the unlocked panel with capacity, current count,
 * cost and time, or the locked panel with the level needed. Update keeps one press flag per
 * button, and PressTrainingCourse turns the four course flags into a single eTraining value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    
    public class cPrefabControllerHomeUIFacilityTrainingTop : aPrefabController
    {
        private cMbUIControlIndexer m_Indexer = null;
        private cMbUIControlButton m_BeginnerButton = null;
        private bool m_pressBeginner = false;
        private cMbUIControlButton m_MiddleButton = null;
        private bool m_pressMiddle = false;
        private cMbUIControlButton m_SeniorButton = null;
        private bool m_pressSenior = false;
        private cMbUIControlButton m_MasterButton = null;
        private bool m_pressMaster = false;
        private cMbUIControlButton m_InvestButton = null;
        private bool m_pressInvest = false;

        public cPrefabControllerHomeUIFacilityTrainingTop(aSceneController parentScene) : base(parentScene)
        {

        }

        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIFacilityTrainingTop");
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload();
        }

        public void SetUp()
        {
            // SetUp uses m_Indexer, so Awake must have run first. Calling it again rebuilds every
            // course from the current facility data.
            cFacilityTraining training = GameManager.ParamManager.Training;

            //各指導別にセット.
            for (int i = (int)eTraining.Beginner; i <= (int)eTraining.Master; i++)
            {
                //解放レベル設定.
                int unLockLv = training.getUnLockLv((eTraining)i);
                // Course objects are matched by the enum's integer value, not its name, so the
                // prefab's CourseButton children follow the numbering of eTraining from Beginner
                // to Master.
                string tmp = "CourseButton" + i.ToString();
                // A course opens once the facility level reaches its unlock level, inclusive. With
                // unlock level 5, level 5 opens it and level 4 shows the locked panel with 5.
                if (training.Level >= unLockLv)
                {
                    //UI共通.
                    GameObject go = m_Indexer.getGameObject(tmp + "/Lock");
                    // Each branch sets both Lock and UnLock, so a later SetUp call can switch a
                    // course either way.
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject(tmp + "/UnLock");
                    CSTransform.SetSafeActive(go, true);
                    cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, tmp, (button) =>
                    {
                        button.isEnabled = true;
                    });

                    //指導人数(分母).
                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, tmp + "/bunbo", (text) =>
                    {
                        // The denominator label shows the course's capacity and the numerator its
                        // current samurai count, both read from training on every call.
                        text.text = string.Format(Text.Get("HomeTrainingCountBunbo"), training.getCapacity((eTraining)i));
                    });

                    //指導人数(分子).
                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, tmp + "/bunsi", (text) =>
                    {
                        text.text = string.Format(Text.Get("HomeTrainingCountBunsi"), training.getSamuraiCount((eTraining)i));
                    });

                    //指導料金.
                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, tmp + "/money", (text) =>
                    {
                        text.text = string.Format(Text.Get("HomeTrainingCost"), training.getBaseCost((eTraining)i));
                    });

                    //指導時間.
                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, tmp + "/time", (text) =>
                    {
                        // The raw getTime value goes into the format string; the status item
                        // multiplies this same value by 3600 to get seconds.
                        text.text = string.Format(Text.Get("HomeTrainingTimenum1"), training.getTime((eTraining)i));
                    });
                }
                else {
                    //UI共通.
                    GameObject go = m_Indexer.getGameObject(tmp + "/UnLock");
                    CSTransform.SetSafeActive(go, false);
                    go = m_Indexer.getGameObject(tmp + "/Lock");
                    CSTransform.SetSafeActive(go, true);
                    cUtility.searchIndexAndSetupComponent<UIButton>(m_Indexer, tmp, (button) =>
                    {
                        button.isEnabled = false;
                    });

                    cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, tmp + "/unlockLv", (text) =>
                    {
                        text.text = string.Format(Text.Get("HomeTrainingUnlockLv"), unLockLv);
                    });
                }
            }

            //指導所レベル.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "facilityLv", (text) =>
            {
                text.text = training.Level.ToString();
            });
        }

        public eTraining PressTrainingCourse()
        {
            // The checks run in a fixed order, so if several course flags are set at once the
            // lowest course wins. With none set it returns None. The invest flag is not part of
            // this and is read through PressInvest.
            if(PressBeginner()){ return eTraining.Beginner; }
            if (PressMiddle()){ return eTraining.Middle; }
            if (PressSenior()){ return eTraining.Senior; }
            if (PressMaster()){ return eTraining.Master; }
            return eTraining.None;
        }
        public bool PressBeginner() { return m_pressBeginner; }
        public bool PressMiddle() { return m_pressMiddle; }
        public bool PressSenior() { return m_pressSenior; }
        public bool PressMaster() { return m_pressMaster; }
        public bool PressInvest() { return m_pressInvest; }
        #region Interface

        public override void Awake()
        {
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // Course buttons are found by their Center paths, while the invest button is fetched
            // straight from the indexer.
            m_BeginnerButton = SearchUIController<cMbUIControlButton>("Center/BeginnerButton");
            m_MiddleButton = SearchUIController<cMbUIControlButton>("Center/MiddleButton");
            m_SeniorButton = SearchUIController<cMbUIControlButton>("Center/SeniorButton");
            m_MasterButton = SearchUIController<cMbUIControlButton>("Center/MasterButton");
            m_InvestButton = m_Indexer.getUIController<cMbUIControlButton>("InvestButton");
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
            // Each flag is set on Release and cleared only when its button reports NormalIn; other
            // states leave it unchanged.
            if (!IsInitialize) return;
            if (IsPlaying) return;

            if (m_BeginnerButton.State == eBtnState.Release)
            {
                m_pressBeginner = true;
            }else if (m_BeginnerButton.State == eBtnState.NormalIn)
            {
                m_pressBeginner = false;
            }
            if (m_MiddleButton.State == eBtnState.Release)
            {
                m_pressMiddle = true;
            }
            else if (m_MiddleButton.State == eBtnState.NormalIn)
            {
                m_pressMiddle = false;
            }
            if (m_SeniorButton.State == eBtnState.Release)
            {
                m_pressSenior = true;
            }
            else if (m_SeniorButton.State == eBtnState.NormalIn)
            {
                m_pressSenior = false;
            }
            if (m_MasterButton.State == eBtnState.Release)
            {
                m_pressMaster = true;
            }
            else if (m_MasterButton.State == eBtnState.NormalIn)
            {
                m_pressMaster = false;
            }
            if (m_InvestButton.State == eBtnState.Release)
            {
                m_pressInvest = true;
            }
            else if (m_InvestButton.State == eBtnState.NormalIn)
            {
                m_pressInvest = false;
            }
        }
        #endregion
    }
}
