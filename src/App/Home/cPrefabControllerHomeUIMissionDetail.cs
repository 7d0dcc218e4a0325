/*
 * Shows a popup for one mission: its title, its detail text, a scrollable row of reward thumbnails
 * and a Challenge button. Create loads the prefab and one thumbnail per reward, then fills in the
 * text and decides whether Challenge is enabled. Execute opens the popup and lays out the grid. It
 * then loops on flags that Update writes each frame: Challenge, a selected thumbnail or close. A
 * selected thumbnail opens an item info popup and the loop continues. On exit the popup hides,
 * waits for its animation and releases the thumbnail atlases. NextScene ends up as the mission's
 * jump scene only when Challenge ended the loop, and is empty otherwise.
 */
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.UI;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// マイページミッションの詳細.
    /// </summary>
    public class cPrefabControllerHomeUIMissionDetail : aPrefabController
    {
        /// <summary>
        /// キーアサインコンポーネント.
        /// </summary>
        private cMbUIControlIndexer m_Indexer;

        /// <summary>
        /// Holds one thumbnail per reward, at the same index as the rewards list.
        /// </summary>
        private cPrefabControllerCommonItemThumb[] m_Thumb;

        /// <summary>
        /// 挑戦ボタン.
        /// </summary>
        private cMbUIControlButton m_Challenge;

        /// <summary>
        /// 閉じるボタン.
        /// </summary>
        private cMbUIControlButton m_Close;
        /// <summary>
        /// プレハブ外のクローズボタン.
        /// </summary>
        private cMbUIControlButton m_BlackFilter;

        /// <summary>
        /// 挑戦ボタンが押されたか.
        /// </summary>
        private bool m_IsChallenge;

        /// <summary>
        /// 閉じるボタンが押されたか.
        /// </summary>
        private bool m_IsClose;

        /// <summary>
        /// This scale is handed to createArray, and each thumbnail's localScale is set back to one
        /// after it joins the grid.
        /// </summary>
        private readonly float ItemThumbScale = 0.7f;

        public string NextScene { get; private set; }

        private string m_JumpScene;

        private cItem m_SelectItem;

        public cPrefabControllerHomeUIMissionDetail(aSceneController parentScene) : base(parentScene) { }

        public IEnumerator Create(uint id, bool noChallenge = false)
        {
            var mission = this.ParamManager.Mission;
            var rewards = mission.Rewards(id);
            // This scene is both the Challenge target and one of the inputs that decide whether
            // Challenge is enabled.
            m_JumpScene = mission.GetScene(id);

            var corList = new ArrayList();
            var rm = this.ParentScene.ResourceManager;

            m_Thumb = new cPrefabControllerCommonItemThumb[rewards.Count];
            // Thumbnail creation is queued in corList, and the Run loop below drives it after the
            // prefab is instantiated.
            cCoroutine.Pool(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, m_Thumb, eLayer.Generic, ItemThumbScale, 0, true), corList, false);

            cAssetBundle ab = rm.Load("UI/Home/UIMissionDetail");
            while (ab.IsLoading == true)
            {
                yield return null;
            }
            // The code below uses m_Indexer and m_Challenge, which Awake assigns, so it relies on
            // Awake having run by this point.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.Generic);
            ab.Unload();

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }

            // ミッション内容をセット
            m_Indexer.getComponent<UILabel>("Title").text = mission.GetTitle(id);
            m_Indexer.getComponent<UILabel>("Detail").text = mission.GetDetail(id);
            // Challenge is disabled when the caller passes noChallenge, when the mission is
            // already complete, or when its scene is not a valid jump target. Otherwise it is
            // enabled.
            if (noChallenge || mission.GetComplete(id) || !cUtility.IsSceneJump(m_JumpScene))
            {
                m_Challenge.Mode = eBtnInputMode.Disable;
            }
            else
            {
                m_Challenge.Mode = eBtnInputMode.Enable;
            }

            // The list is reused, this time for the atlas loads of the thumbnails.
            corList.Clear();
            var grid = m_Indexer.getComponent<UIGrid>("Grid");
            for (int i = 0; i < m_Thumb.Length; i++)
            {
                var thumb = m_Thumb[i];
                // rewards[i] pairs with m_Thumb[i] because the array was sized to rewards.Count.
                // An empty reward list creates no thumbnails and leaves the grid empty.
                var reward = rewards[i];
                thumb.setItem(reward);
                // Items that have a detail view stay pressable. Every other item has its collider
                // deactivated, so it can never become m_SelectItem.
                thumb.setButtonMode(Utility.IsItemDetail(thumb.Item) ? eBtnInputMode.Enable : eBtnInputMode.DeactiveCollider);
                cCoroutine.Pool(thumb.loadAtlas(), corList, false);
                grid.AddChild(thumb.Object.transform);
                thumb.Object.transform.localScale = Vector3.one;
            }

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
        }

        public IEnumerator Execute()
        {
            //==================================================
            // メインループ.
            //==================================================
            SoundManager.PlaySE("se009");

            foreach (var thumb in m_Thumb)
            {
                thumb.Show();
            }
            Show();

            // ポップアップ内のアイテムサムネイル原点を左寄せ、及びスクロールビューの制御
            var grid = m_Indexer.getComponent<UIGrid>("Grid");
            var scview = m_Indexer.getComponent<UIScrollView>("ScrollView");
            // The grid is repositioned first, so shouldMoveHorizontally is judged against the
            // laid-out content.
            grid.Reposition();
            // Content wider than the view is pinned left so it starts at the first reward. Content
            // that fits is centred.
            if (scview.shouldMoveHorizontally == true)
            {
                scview.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                scview.contentPivot = UIWidget.Pivot.Center;
            }
            scview.ResetPosition();
            scview.InitScrollBounds(true, false);

            m_SelectItem = null;
            NextScene = string.Empty;
            // Only one action is taken per frame, in this priority: Challenge, then a selected
            // item, then close.
            while (true)
            {
                if (m_IsChallenge)
                {
                    NextScene = m_JumpScene;
                    break;
                }
                else if(m_SelectItem != null)
                {
                    // The loop waits for the info popup to finish, then clears the selection so
                    // the same item does not reopen at once. Update can set it again if a
                    // thumbnail is still pressed or held.
                    yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemThumbInfoPopup(this.ParentScene, m_SelectItem);
                    m_SelectItem = null;
                }
                else if (m_IsClose)
                {
                    break;
                }

                yield return null;
            }

            //==================================================
            // 終了アニメーション.
            //==================================================
            SoundManager.PlaySE("se003");
            // The popup and every thumbnail start their hide animations together.
            Hide();

            foreach (var thumb in m_Thumb)
            {
                thumb.Hide();
            }

            // アニメーションの終了待ち.
            while (this.IsPlaying == true)
            {
                yield return null;
            }

            // The atlases are released only after the hide animation has finished.
            yield return this.Release();
        }

        public override void Awake()
        {
            // キーアサインコンポーネントをゲームオブジェクトから取得
            m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            m_Challenge = m_Indexer.getComponent<cMbUIControlButton>("Challenge");
            m_Close = m_Indexer.getComponent<cMbUIControlButton>("Close");

            m_BlackFilter = m_Indexer.getComponent<cMbUIControlButton>("BlackFilter");

            // 最小化アニメーション.
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (this.IsInitialize == false)
            {
                return;
            }

            //==================================================
            // アニメーション中はタッチ検知させない.
            //==================================================
            if (this.IsPlaying == true)
            {
                return;
            }

            m_IsChallenge = (m_Challenge.State == eBtnState.Release);
            // Close is set by the close button, by the black filter behind the popup, or by
            // BackButton.
            m_IsClose = (m_Close.State == eBtnState.Release || m_BlackFilter.State == eBtnState.Release || BackButton == true);

            // The first thumbnail in array order that is pressed or held supplies the selection
            // for this frame.
            foreach (var thumb in m_Thumb)
            {
                if (thumb.Press || thumb.Hold)
                {
                    m_SelectItem = thumb.Item;
                    break;
                }
            }
        }

        private IEnumerator Release()
        {
            ArrayList corList = new ArrayList();
            foreach (var thumb in m_Thumb)
            {
                cCoroutine.Pool(thumb.releaseAtlas(), corList, false);
            }
            
            // The method waits until every queued releaseAtlas coroutine has been run to
            // completion.
            while (cCoroutine.Run(corList, 50) == true)
            {
                yield return null;
            }
        }
    }
}
