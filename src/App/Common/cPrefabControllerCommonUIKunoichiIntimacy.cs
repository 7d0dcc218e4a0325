/*
 * Shows the bond (intimacy) screen for one kunoichi. The expected order is create, which loads the
 * prefab and starts building the dialog, then SetKunoichi for her figure atlases, then
 * LoadSamuraiIcon for one thumbnail per samurai she has a bond value with, then execute. execute
 * shows the screen and loops until back, a generic menu scene change or a thumbnail press. A
 * pressed thumbnail opens the dialog for that samurai. On exit execute hides everything, finishes
 * the thumbnail atlas manager and releases the atlases SetKunoichi loaded. SceneName then holds
 * the scene to go to next.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    //========================================================================
    /// <summary>
    /// くノ一絆ゲージ画面クラス
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiIntimacy : aPrefabController
    {
        /// <summary>
        /// Figure positions for kunoichi IDs 1 to 4, indexed by ID minus 1. Other IDs keep the
        /// figure's prefab position.
        /// </summary>
        private static readonly Vector3[] Kunoichi2DPos = {
			                                        new Vector3( 60, -90 ,0),new Vector3( 110, -47, 0), new Vector3( 72, -110, 0), new Vector3( 94, -93, 0)
		                                          };
        //--------------------------------
        private UIScrollView m_ScrollView;
        private UIGrid m_ScrollGrid;
        private Collider m_ScrollCollider;

        private UISprite m_Figure;
        private UISprite m_FigureShadow;
        private UISprite m_KunoichiBG;

        private cMbUIControlButton m_BackButton;
        private cMbUIControlButton m_MenuButton;

        private cMbUIControlIndexer m_indexer;
        private cKunoichi m_Kunoichi;

        /// <summary>
        /// Index-aligned with m_SamuraiThumb, because both are filled in the same loop of
        /// LoadSamuraiIcon.
        /// </summary>
        private List<cSamuraiData> m_SamuraiDataList;

        /// <summary>
        /// Created in Start and used by LoadSamuraiIcon, execute and the final cleanup.
        /// </summary>
        private cThumbAtlasManager m_ThumbManager;
        private cPrefabControllerCommonSamuraiThumb[] m_SamuraiThumb;

        // 各種ダイアログ
        private cPrefabControllerCommonUIKunoichiIntimacyDialog m_Dialog;
        private cMbCommonUIKunoichiIntimacyEffect m_IntimacyEffect;
        /// <summary>
        /// Empty while the screen runs. execute sets it to the scene chosen when the loop ends.
        /// </summary>
        private string m_SceneName;
        //--------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public cPrefabControllerCommonUIKunoichiIntimacy(aSceneController parentScene) : base(parentScene) { }

        // プロパティ
        public string SceneName { get { return this.m_SceneName; } }

        /// <summary>
        /// 生成(初回1回だけ呼び出してください)
        /// </summary>
        public override void Awake()
        {
            //レイアウトIndexer取得
            this.m_indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_ScrollView = this.m_indexer.getComponent<UIScrollView>("ScrollView");
            this.m_ScrollGrid = this.m_indexer.getComponent<UIGrid>("ScrollGrid");
            // The scroll area's BoxCollider is handed to the thumbnail atlas manager in
            // LoadSamuraiIcon.
            this.m_ScrollCollider = this.m_indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>();

            this.m_Figure = this.m_indexer.getComponent<UISprite>("Figure");
            this.m_FigureShadow = this.m_indexer.getComponent<UISprite>("FigureShadow");
            this.m_KunoichiBG = this.m_indexer.getComponent<UISprite>("KunoichiBG");
            this.m_IntimacyEffect = this.m_indexer.getComponent<cMbCommonUIKunoichiIntimacyEffect>("IntimacyEffect");

            this.m_MenuButton = this.m_indexer.getComponent<cMbUIControlButton>("MenuButton");
            this.m_BackButton = this.m_indexer.getComponent<cMbUIControlButton>("BackButton");

            // シーン名
            this.m_SceneName = string.Empty;
            // 配列生成
            this.m_SamuraiDataList = new List<cSamuraiData>();

            ShowInit();
        }

        /// <summary>
        /// Besides finishing initialization, Start creates the thumbnail atlas manager, so it must
        /// run before LoadSamuraiIcon.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();

            // サムライサムネイルをオープンしておく
            this.m_ThumbManager = new cThumbAtlasManager();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
        }

        /// <summary>
        /// 生成
        /// </summary>
        public IEnumerator create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiIntimacy");
            while (ab.IsLoading) yield return ab;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload();

            this.m_Dialog = new cPrefabControllerCommonUIKunoichiIntimacyDialog(this.ParentScene);
            // The dialog's creation is started but not awaited. It runs alongside the rest of the
            // setup until a thumbnail press uses the dialog.
            cGameManager.StartCoroutine(this.m_Dialog.create());
        }

        /// <summary>
        /// くノ一セット
        /// </summary>
        public IEnumerator SetKunoichi(cKunoichi kuno)
        {
            this.m_Kunoichi = kuno;

            System.Collections.ArrayList coroutineList = new ArrayList();
            // The item-skin figure atlas and both mark atlases load together as pooled coroutines.
            // execute releases all three on exit.
            cCoroutine.Pool(kuno.loadAtlas(eKunoichiSkinMode.ItemOnly, false), coroutineList, false);
            cCoroutine.Pool(kuno.loadMarkBlurAtlas(false), coroutineList, false);
            cCoroutine.Pool(kuno.loadMarkAtlas(false), coroutineList, false);
            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }

            // The figure and its shadow are sized from the atlas entry named by the sprite already
            // set in the prefab, and the shadow shares the figure's atlas and size.
            var size = kuno.getAtlasSize(this.m_Figure.spriteName);
            this.m_Figure.atlas = kuno.getAtlas();
            this.m_Figure.width = (int)size.x;
            this.m_Figure.height = (int)size.y;

            this.m_FigureShadow.atlas = this.m_Figure.atlas;
            this.m_FigureShadow.width = this.m_Figure.width;
            this.m_FigureShadow.height = this.m_Figure.height;

            this.m_KunoichiBG.color = kuno.Data.Color1;

            var pos = this.m_Figure.gameObject.transform.localPosition;

            // IDs start at 1, so ID 3 uses the third entry (72, -110). The z coordinate is kept
            // from the current position.
            var index = (int)kuno.ID - 1;
            if (index < Kunoichi2DPos.Length)
            {
                pos = new Vector3(Kunoichi2DPos[index].x, Kunoichi2DPos[index].y, pos.z);
                this.m_Figure.gameObject.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// /サムライアイコンロード
        /// </summary>
        public IEnumerator LoadSamuraiIcon()
        {
            // The samurai IDs come back sorted ascending, so the thumbnails appear in ID order.
            var uniqueIds = this.m_Kunoichi
                .GetIntimacyUniqueIds()
                .OrderBy(x => x)
                .ToArray();

            // createArray fills the array with one thumbnail per ID before any samurai is
            // assigned.
            this.m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb[uniqueIds.Length];
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(
                this.ParentScene,
                m_SamuraiThumb,
                eLayer.UI,
                0.9f,
                true
            ));

            // 武将データを元にサムライを生成
            for (var i = 0; i < uniqueIds.Count(); i++)
            {
                var thumb = m_SamuraiThumb[i];
                var uniqueId = uniqueIds[i];

                var samuraiData = this.ParamManager.getSamuraiData((eSamurai)uniqueId);
                // A fresh samurai built from the master data is used only for display on the
                // thumbnail. Bond values come from the kunoichi via setIntimacy.
                var viewSamurai = new cSamurai(samuraiData, 0);

                thumb.setSamurai(viewSamurai, eSamuraiThumbType.None);
                thumb.setIntimacy(this.m_Kunoichi);
                thumb.SetStarDisp(false);

                this.m_SamuraiDataList.Add(samuraiData);
            }

            // Registering the thumbnails with the collider lets the manager handle their atlases
            // as the list scrolls. execute starts it and finish ends it.
            this.m_ThumbManager.add(this.m_SamuraiThumb, this.m_ScrollCollider);

            for (int i = 0; i < m_SamuraiThumb.Length; ++i)
            {
                Samurai.App.UICommon.cListPanelUtility.Initialize(this.m_ScrollView.gameObject, m_SamuraiThumb[i].Object);
                this.AddChildPrefabController(m_SamuraiThumb[i]);
                // The thumbnails are moved under the grid and Reposition lays them out once they
                // are all in place.
                m_SamuraiThumb[i].Object.transform.parent = m_ScrollGrid.transform;
            }
            this.m_ScrollGrid.Reposition();
        }

        public IEnumerator execute()
        {
            while (!IsInitialize) yield return null;
            // The screen is not shown until this controller and every thumbnail report that they
            // are initialized.
            foreach (var itm in m_SamuraiThumb)
            {
                while (!itm.IsInitialize) yield return null;
            }

            // 初期値をセット
            this.m_IntimacyEffect.Initialize();

            // 画面表示
            Show();

            // 画面表示が終わるのを待つ
            while (IsPlaying) yield return null; 

            // サブリストの非同期処理を実行
            cGameManager.StartCoroutine(this.m_ThumbManager.execute());

            // メインループ
            while (true)
            {
                // Only one branch is taken per frame: the menu, then back, then a scene picked
                // from the generic menu, and otherwise the thumbnail presses.
                if (m_MenuButton.State == eBtnState.Release)
                {
                    GenericUI.ShowGenericMenu();
                }
                else if (this.m_BackButton.State == eBtnState.Release || this.BackButton)
                {
                    // シーン遷移
                    this.m_SceneName = "CommonKunoichiDetail";
                    break;
                }
                else if(GenericUI.GetNextSceneName() != string.Empty)
                {
                    // A scene chosen from the generic menu ends the screen, and the kunoichi list
                    // cannot be returned to.
                    this.m_SceneName = GenericUI.GetNextSceneName();
                    // 一覧画面には戻れないようにする
                    cSceneControllerHomeMain.isShowKunoichiList = false;
                    break;
                }
                else
                {
                    // Each pressed thumbnail opens the dialog for the samurai at the same index.
                    // The loop waits for the dialog to finish before checking the remaining
                    // thumbnails.
                    for (int i = 0; i < m_SamuraiThumb.Length; ++i)
                    {
                        var thumb = this.m_SamuraiThumb[i];
                        var chara = new cSamurai(this.m_SamuraiDataList[i], 0);

                        if (thumb.Press)
                        {
                            yield return cGameManager.StartCoroutine(m_Dialog.Initialize(m_Kunoichi, chara));
                            yield return cGameManager.StartCoroutine(m_Dialog.execute());
                        }
                    }
                }
                yield return null;
            }

            // 画面非表示
            Hide();

            // The thumbnails are hidden alongside the screen, then the code waits for the hide
            // animation before any atlas is released.
            foreach (var itm in m_SamuraiThumb)
            {
                itm.Hide();
            }

            // 画面非表示が終わるのを待つ
            while (this.IsPlaying) yield return null;

            // The thumbnail manager finishes first, and then the three kunoichi atlases loaded in
            // SetKunoichi are released.
            yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
            this.m_Kunoichi.releaseAtlas();
            this.m_Kunoichi.releaseMarkBlurAtlas();
            this.m_Kunoichi.releaseMarkAtlas();
        }
        //--------------------------------
    }
}
