/*
 * Runs the kunoichi dress (skin) selection window. Create builds the candidate skin list, with the
 * default "None" entry first and then that kunoichi's skins, and makes one list item per entry at
 * the same index. It loads the window prefab, places the items in the scroll grid, waits for
 * initialization and calls SetUp. Execute polls input each frame until back or decide is pressed,
 * and pauses its input handling while a preview request is pending. The caller reads
 * RequestPreview, getSelectSkin, isSkinChange and isFinish, and calls PreviewOK to resume.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// くノ一着せ替え確認ウィンドウ
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiDetailDressSelect : aPrefabController
    {
        //--------------------------------
        private cMbUIControlButton m_BackFilterBtn;
        private cMbUIControlButton m_BackBtn;
        private cMbUIControlButton m_DecideBtn;

        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        //--------------------------------

        // 変数
        //--------------------------------
        cKunoichi m_Kunoichi;
        /// <summary>
        /// Index-aligned with m_ListItem: entry i is the skin shown by item i, and entry 0 is
        /// always the None skin.
        /// </summary>
        System.Collections.Generic.List<cKunoichiSkinItemData> m_SkindataList;
        private cPrefabControllerCommonUIKunoichiDetailDressSelectItem[] m_ListItem;
        /// <summary>
        /// Index into m_SkindataList and m_ListItem of the highlighted skin. getSelectSkin and
        /// SetEnableDecideBtn read it.
        /// </summary>
        private int m_SelectIndex;
        /// <summary>
        /// Set true only after Execute has hidden the window and released the atlases.
        /// </summary>
        private bool m_isFinish;
        /// <summary>
        /// While true, Execute ignores all input until the caller clears it with PreviewOK.
        /// </summary>
        private bool m_RequestPreview;
        /// <summary>
        /// True only when Execute ended through the decide button rather than through back.
        /// </summary>
        private bool m_isSkinChange;
        //--------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerCommonUIKunoichiDetailDressSelect(aSceneController parentScene) : base(parentScene) { }
        //--------------------------------

        //--------------------------------
        bool PressBackFilter { get { return m_BackFilterBtn.State == eBtnState.Release; } }
        /// <summary>
        /// Also true when the scene's hardware back input is active.
        /// </summary>
        bool PressBack { get { return m_BackBtn.State == eBtnState.Release || this.BackButton; } }
        bool PressDecide { get { return m_DecideBtn.State == eBtnState.Release;} }
        public cKunoichiSkinItemData getSelectSkin { get { return m_SkindataList[m_SelectIndex]; } }
        public bool isFinish { get { return m_isFinish; } }
        public bool RequestPreview { get { return m_RequestPreview; } }
        public bool isSkinChange { get { return m_isSkinChange; } }
        //--------------------------------

        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="kunoichi"></param>
        public IEnumerator Create(cKunoichi kunoichi)
        {
            m_Kunoichi = kunoichi;
            //スキンデータを作る。
            m_SkindataList = new System.Collections.Generic.List<cKunoichiSkinItemData>();
            // The None entry goes first, so the default dress is always offered even when the
            // kunoichi has no skins. Null entries from the skin array are skipped.
            m_SkindataList.Add(GameManager.ParamManager.getKunoichiSkinItemData(eKunoichiSkinItem.None));
            cKunoichiSkinItemData[] skin_List = GameManager.ParamManager.getKunoichiSkinItemDataArray(m_Kunoichi.ID);
            for (int i = 0; i < skin_List.Length; i++)
            {
                if (skin_List[i] != null)
                {
                    m_SkindataList.Add(skin_List[i]);
                }
            }

            //リストの生成
            m_ListItem = new cPrefabControllerCommonUIKunoichiDetailDressSelectItem[m_SkindataList.Count];
            // One item per skin entry, created on the same UI_Over layer as the window so that
            // they draw together.
            yield return cPrefabControllerCommonUIKunoichiDetailDressSelectItem.createArray(this.ParentScene, m_ListItem, eLayer.UI_Over);

             //本体の生成
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiDetailDressSelect");
            while (ab.IsLoading) yield return null;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload();

            // Each item is registered with the scroll view, parented under the grid at the origin,
            // and tracked as a child controller of this window.
            for (int i = 0; i < m_ListItem.Length; i++)
            {
                Samurai.App.UICommon.cListPanelUtility.Initialize(this.m_ScrollView.gameObject, m_ListItem[i].Object);
                m_ListItem[i].setRootObject(this.m_Grid.gameObject, false, true);
                m_ListItem[i].Object.transform.localPosition = Vector3.zero;
                this.AddChildPrefabController(m_ListItem[i]);
            }
            //ソーティング用
            this.m_Grid.enabled = true;


            while (!this.IsInitialize) yield return null;

            yield return this.SetUp();

        }

        /// <summary>
        /// セットアップ関数
        /// </summary>
        /// <returns></returns>
        public IEnumerator SetUp()
        {

            for (int i = 0; i < m_ListItem.Length; i++)
            {
                // Each item decides from the data whether the skin is owned and whether it is the
                // one currently worn.
                m_ListItem[i].SetData(this.m_Kunoichi, this.m_SkindataList[i]);
            }

            System.Collections.ArrayList colList = new ArrayList();
            for (int i = 0; i < m_ListItem.Length; i++)
            {
                // All thumbnail atlases load as pooled coroutines, and Run is polled once per
                // frame until it reports they are done.
                cCoroutine.Pool(m_ListItem[i].loadAtlas(), colList);
            }

            while (cCoroutine.Run(colList, 50))
            {
                yield return null;
            }

            // Takes the last item flagged as selected, which is the one whose skin matches the
            // worn skin. If none match, m_SelectIndex keeps its previous value, which is 0 on
            // first use.
            for (int i = 0; i < m_ListItem.Length; i++)
            {
                if (m_ListItem[i].isSelect == true)
                {
                    m_SelectIndex = i;
                }
            }
            this.SetEnableDecideBtn();
        }

        /// <summary>
        /// Returns the first item whose button was released this frame, or -1 when none was.
        /// </summary>
        private int PressItemIndex()
        {
            for (int i = 0; i < m_ListItem.Length; i++)
            {
                if (m_ListItem[i].PressButton == true)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Decide is enabled only when the highlighted skin differs from the worn one. Example:
        /// list [None, A, B] with skin A worn gives index 1 and a disabled button; selecting index
        /// 2 enables it.
        /// </summary>
        private void SetEnableDecideBtn()
        {
            bool is_enable = false;
            if (m_SkindataList[m_SelectIndex].ID != this.m_Kunoichi.Skin)
            {
                is_enable = true;
            }

            this.m_DecideBtn.Mode = is_enable ? eBtnInputMode.Default : eBtnInputMode.Disable;
        }

        /// <summary>
        /// Lets Execute take input again after the caller has finished showing the preview.
        /// </summary>
        public void PreviewOK()
        {
            m_RequestPreview = false;
        }

        public void ReleaseAtlas()
        {
            for (int i = 0; i < m_ListItem.Length; i++)
            {
                if (m_ListItem[i] != null)
                {
                    m_ListItem[i].ReleaseAtlas();
                }
            }
        }


        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        public IEnumerator Execute()
        {

            // All result flags are reset, so Execute can run again on the same window.
            this.m_isFinish = false;
            this.m_RequestPreview = false;
            this.m_isSkinChange = false;
            this.Show();

            while (true)
            {
                if (this.m_RequestPreview == false)
                {

                    int press_index = this.PressItemIndex();
                    // Back is checked before item presses, so pressing back and an item in the
                    // same frame closes the window without changing the selection.
                    if (this.PressBackFilter == true || this.PressBack == true)
                    {
                        break;
                    }

                    // Pressing the already selected item does nothing. A new choice moves the
                    // highlight, updates the decide button and asks the caller for a preview.
                    if (press_index != -1 && press_index != m_SelectIndex)
                    {
                        for (int i = 0; i < m_ListItem.Length; i++)
                        {
                            m_ListItem[i].Select(press_index == i);
                            m_SelectIndex = press_index;
                        }
                        this.SetEnableDecideBtn();

                        this.m_RequestPreview = true;

                    }
                    else if (this.PressDecide == true)
                    {
                        m_isSkinChange = true;
                        break;
                    }
                }

                yield return null;
            }

            // The window waits for its hide animation before releasing the item atlases, so
            // thumbnails do not vanish while still on screen.
            this.Hide();

            while (this.IsPlaying == true) yield return null;

            ReleaseAtlas();
            this.m_isFinish = true;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_BackFilterBtn = indexer.getComponent<cMbUIControlButton>("BackFilterBtn");
            this.m_BackBtn = indexer.getComponent<cMbUIControlButton>("BackBtn");
            this.m_DecideBtn = indexer.getComponent<cMbUIControlButton>("DecideBtn");

            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");

            ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
        }
    }
}
