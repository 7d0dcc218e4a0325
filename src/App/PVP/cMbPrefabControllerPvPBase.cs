/*
 * A base controller for PvP screens, driven by the Execute coroutine. Execute runs one fixed
 * sequence: setup, the Begin hook, activation, Reload, Show, the in animation, the Exec loop, the
 * out animation and Close, and subclasses override these hooks. SetParam supplies the screen's
 * state and the shared cPvPGenericInfo. SetGenericObject supplies the shared UI objects plus the
 * title and background callbacks. When a screen finishes, the owner reads NextState or NextScene
 * to choose what comes next.
 */
namespace Samurai.App.PVP
{
    using Samurai.UI;
    using System;
    using System.Collections;
    using UnityEngine;

    public class cMbPrefabControllerPvPBase : cMbPrefabController
    {
        GameObject[] m_GenericItem;
        Action<cMbPrefabControllerPVPUIPvPGeneric.TitlePattern> m_ChangeTitleAction;
        Action<Color> m_SetBackGroundColorAction;

        public string NextScene { get; protected set; }
        public cSceneControllerPVPMain.State State { get; private set; }
        public cSceneControllerPVPMain.State NextState { get; protected set; }
        public cSceneControllerPVPMain.State BackState { get; private set; }

        protected bool IsExecute { get; set; }
        protected cPvPGenericInfo ApiInfo { get; private set; }

        public float FadeOutTime { get; protected set; }
        public float FadeOutDelayTime { get; protected set; }

        /// <summary>
        /// Sets the defaults: a 0.35 second fade out, no delay, and an empty NextScene, which means
        /// no scene change is requested.
        /// </summary>
        public override void Awake()
        {
            base.Awake();
            FadeOutTime = 0.35f;
            FadeOutDelayTime = 0.0f;
            NextScene = string.Empty;
            ShowInit();
        }

        public virtual void Start()
        {
            InitializeEnd();
        }

        public void SetParam(cSceneControllerPVPMain.State state, cPvPGenericInfo apiInfo)
        {
            State = state;
            ApiInfo = apiInfo;
        }

        public void SetApiInfo(cPvPGenericInfo apiInfo)
        {
            ApiInfo = apiInfo;
        }

        public void SetGenericObject(GameObject[] genericItem, Action<cMbPrefabControllerPVPUIPvPGeneric.TitlePattern> changeTitleAction, Action<Color> setBackGroundColorAction)
        {
            m_GenericItem = genericItem;
            m_ChangeTitleAction = changeTitleAction;
            m_SetBackGroundColorAction = setBackGroundColorAction;
        }

        public void SetBackState(cSceneControllerPVPMain.State state)
        {
            BackState = state;
        }

        public void SetBackGroundColor(Color color)
        {
            // The callback comes from SetGenericObject, so that call must come first.
            m_SetBackGroundColorAction(color);
        }

        public virtual IEnumerator Load(cAssetBundle ab, aSceneController sc)
        {
            yield break;
        }

        protected virtual IEnumerator Reload()
        {
            yield break;
        }

        protected virtual IEnumerator UpdateInAnimation()
        {
            // Waits until the show animation stops playing.
            while (IsPlaying)
            {
                yield return null;
            }
        }

        protected virtual void Begin()
        {
        }

        protected virtual IEnumerator UpdateOutAnimation()
        {
            Hide();

            // The screen waits for its hide animation only when it stays in this scene; when
            // NextScene is set it returns at once.
            if (string.IsNullOrEmpty(NextScene))
            {
                while (IsPlaying)
                {
                    yield return null;
                }
            }
        }

        protected virtual IEnumerator Close()
        {
            yield break;
        }

        protected virtual IEnumerator Exec()
        {
            // Polls once a frame. The back button sets NextState to BackState and ends the loop,
            // and subclasses leave by clearing IsExecute.
            while (IsExecute)
            {
                if (BackButton)
                {
                    NextState = BackState;
                    IsExecute = false;
                }
            	yield return null;
            }
        }

        public IEnumerator Execute()
        {
            ShowInit();
            // Waits one frame at most; it does not loop until initialization completes.
            if (!IsInitialize) { yield return null; }

            IsExecute = true;

            Begin();
            SetSafeActive(true);
            yield return Reload();
            Show();

            yield return UpdateInAnimation();

            yield return Exec();

            // Cleared here as well, so the flag is false even when an overridden Exec returned on
            // its own.
            IsExecute = false;

            yield return UpdateOutAnimation();

            // Close runs as a separate coroutine through cGameManager, and Execute waits for it to
            // finish.
            yield return cGameManager.StartCoroutine(Close());
        }

        public virtual void OnBack()
        {
        }

        public virtual void OnMenu()
        {
        }
        
        //　GenericItemへのアクセスのラッパ
        protected void SetGenericActive(GenericItem item,bool enable)
        {
            // The enum value is the array index, so the array given to SetGenericActive must
            // follow GenericItem's order. An item with an in/out animation is shown or hidden only
            // when its state actually changes; any other item just has its active flag toggled.
            var inOut = m_GenericItem[(int)item].GetComponentInChildren<aMbUIInOutAnimation>();

            if(inOut != null)
            {
                if(enable && !inOut.IsShow)
                {
                    inOut.Show();
                }
                else if ( !enable && inOut.IsShow ) {
                    inOut.Hide();
                }
            }
            else
            {
                CSTransform.SetSafeActive( m_GenericItem[(int)item], enable );                
            }
           
        }

        protected void ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern pattern)
        {
            m_ChangeTitleAction(pattern);
        }

        /// <summary>
        /// The declaration order sets the indices 0 to 6 that SetGenericActive uses in
        /// m_GenericItem.
        /// </summary>
        protected enum GenericItem
        {
            Menu,
            Back,
            Bp,
            Title,

            NormalBackGround,
            SelectSamuraiBackGround,
            FullTouch,
        }

        /// <summary>
        /// Opens the shared menu and checks it every frame while it is open. A chosen scene name
        /// clears IsExecute to end Exec, and UpdateOutAnimation then skips its wait.
        /// </summary>
        protected IEnumerator GenericMenu()
        {
            GenericUI.ShowGenericMenu();
            while (GenericUI.IsGenericMenuShow)
            {
                NextScene = GenericUI.GetNextSceneName();

                if ( !string.IsNullOrEmpty( NextScene) ) {
                    IsExecute = false;
                    break;

                }

                yield return null;
            }
        }
    }
}
