/*
 * Plays the PvP win or lose judgment animation. Create loads the asset bundle and instantiates the
 * prefab. Awake finds the "Judgement" object and hashes the two result state paths. SetWinOrLose
 * sets the animator parameters, and Update plays a sound once when a result state begins. After
 * the animation it counts down a three second timer, and Press turns true when the timer runs out.
 */
namespace Samurai.App.PVP
{
    using Common;
    using Samurai.UI;
    using Sound;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cPrefabControllerPVPUIPvPJudgment : aPrefabController
    {
        /// <summary>
        /// The integer given to the animator's "PvPJudgment" parameter: 0 for a win, 1 for a loss.
        /// </summary>
        private bool m_WinFlag;
        const int WIN = 0;
        const int LOSE = 1;

        private cMbUIControlButton m_Button;
        private GameObject m_SwitchObject;
        private bool m_PlayedSe;

        //State
        private int m_StateJudgment_Win;
        private int m_StateJudgment_Lose;

        //タイマー
        private float m_Time = 3f;

        public cPrefabControllerPVPUIPvPJudgment(aSceneController parentScene)
            : base(parentScene)
        {
        }

        public bool Press
        {
            get
            {
                // True once the countdown reaches zero or less.
                return m_Time <= 0f;
            }          
        }

        public void SetWinOrLose(bool winFlag,bool timeOver)
        {
            m_WinFlag = winFlag;

            SwitchWinOrLose(timeOver);
        }

        private void SwitchWinOrLose(bool timeOver)
        {
            // Before Awake has found the object, this call does nothing and no animator parameters
            // are set.
            if(m_SwitchObject == null)
            {
                return;
            }

            var animator = m_SwitchObject.GetComponent<Animator>();

            var hash = Animator.StringToHash("PvPJudgment");
            animator.SetInteger(hash, m_WinFlag ? WIN : LOSE);
            hash = Animator.StringToHash("timeOver");
            animator.SetBool(hash,timeOver);
        }

        // ジャッジメントの演出が始まったら音を鳴らすメソッド
        private void PlaySe()
        {
            // Ensures the sound plays only once for this controller.
            if (m_PlayedSe) return;

            var animator = m_SwitchObject.GetComponent<Animator>();
            var stateInfo = animator.GetCurrentAnimatorStateInfo(0);

            // The full path hash of layer 0 is compared with the hashes built in Awake, so the
            // sound waits until the animator actually enters a result state.
            if (stateInfo.fullPathHash == m_StateJudgment_Win)
            {
                cSoundManager.GetInstance().PlaySE("se1060");
                m_PlayedSe = true;
            }
            else if (stateInfo.fullPathHash == m_StateJudgment_Lose)
            {
                cSoundManager.GetInstance().PlaySE("se1061");
                m_PlayedSe = true;
            }
        }


        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/PVP/UIPvPJudgment");
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            // The bundle is unloaded right after instantiation, passing false.
            ab.Unload(false);
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_SwitchObject = indexer.getGameObject("Judgement");

            m_StateJudgment_Win = Animator.StringToHash("Base Layer.UIPvPJudgment_Win");
            m_StateJudgment_Lose = Animator.StringToHash("Base Layer.UIPvPJudgment_Lose");

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            // Nothing runs until Start has marked initialization done.
            if (!IsInitialize) { return; }

            PlaySe();

            // The sound check still runs while the animation plays, but the timer does not.
            if (IsPlaying) { return; }

            if(m_Time > 0f)
            {
                m_Time -= Time.deltaTime;
            }
        }
    }
}
