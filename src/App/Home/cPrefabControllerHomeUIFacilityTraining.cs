/*
 * Holds two training facility screens: a panel that only loads and shows its prefab, and a cancel
 * confirmation dialog with yes and no buttons. Each Create loads its bundle, instantiates the
 * prefab into the controller and unloads the bundle. Awake then calls ShowInit and Start marks
 * initialization done. The panel has no per-frame work. The dialog keeps yes and no flags that a
 * caller reads through PressYes and PressNo.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// 錬金工学センター臨時実装
    /// </summary>
    public class cPrefabControllerHomeUIFacilityTraining : aPrefabController
    {
        public cPrefabControllerHomeUIFacilityTraining(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// 非同期リソースの生成を開始する
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load(@"UI/Home/UIFacilityTraining", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        public override void Awake()
        {
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            // Nothing runs beyond the initialization and playing checks.
            if (this.IsPlaying) return;
        }
    }

    /// <summary>
    /// 錬金工学センター臨時実装のキャンセル確認ダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIFacilityTrainingCancelConfirmDlg : aPrefabController
    {

        cMbUIControlButton m_YesButton = null;
        /// <summary>
        /// Set by Update and read through PressYes; the same pattern holds for m_pressNo.
        /// </summary>
        bool m_pressYes = false;

        cMbUIControlButton m_NoButton = null;
        bool m_pressNo = false;


        public cPrefabControllerHomeUIFacilityTrainingCancelConfirmDlg(aSceneController parentScene) : base(parentScene) { }

        /// <summary>
        /// 非同期リソースの生成を開始する
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load(@"UI/Home/UIFacilityTrainingCancelConfirmDlg", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        public bool PressYes() { return m_pressYes; }
        public bool PressNo() { return m_pressNo; }

        public override void Awake()
        {
            // Both buttons are found by their paths under "Center", and Update reads both every
            // frame.
            m_YesButton = this.SearchUIController<cMbUIControlButton>("Center/YesButton");
            m_NoButton = this.SearchUIController<cMbUIControlButton>("Center/NoButton");
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;

            // Unlike the store's flags, these latch. Release sets the flag, other states leave it
            // set, and only the None state clears it.
            if (m_YesButton.State == eBtnState.Release) m_pressYes = true;
            if (m_YesButton.State == eBtnState.None) m_pressYes = false;

            if (m_NoButton.State == eBtnState.Release) m_pressNo = true;
            if (m_NoButton.State == eBtnState.None) m_pressNo = false;
        }
    }

}
