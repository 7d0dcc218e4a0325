/*
 * Builds and runs a dialog that lists ticket gachas, one row per entry in the list passed to
 * Create. The Create coroutine loads the dialog prefab, then builds one item thumbnail and one row
 * controller per gacha. The thumbnails, rows and gacha entries share the same index. A frame later
 * the rows go into the grid and the scroll view is laid out. ShowAll and HideAll play the show or
 * hide and a sound effect, then wait until playback ends. The caller polls PressBackButton and the
 * two Check methods, which read button release states and return the data of the first row whose
 * button was released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    //----------------------------------------
    //チケット一覧ダイアログ
    //----------------------------------------
    public class cPrefabControllerHomeUIGachaTicketListDialog : aPrefabController
    {
        public cPrefabControllerHomeUIGachaTicketListDialog(aSceneController parentScene) : base(parentScene) { }

        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        private List<cPrefabControllerHomeUIGachaTicketListItem> m_ListItem;
        private List<cItem> m_TicketList;
        private cMbUIControlButton m_BackButton;
        private cMbUIControlButton m_BackFilter;
        private List<cGachaOperationData.cGachaListData> m_TicketGachaList;
        private UnityEngine.GameObject m_NoItemLabel;

        //背景ボタンを押したかどうか
        public bool PressBackButton
        {
            // Closing counts as requested when the base back flag is set, or when the close button
            // or the background filter collider is in Release state, so a tap outside the panel
            // also closes the dialog.
            get { return this.BackButton || this.m_BackButton.State == eBtnState.Release || this.m_BackFilter.State == eBtnState.Release; }
        }


        /// <summary>
        /// 一覧を作る
        /// </summary>
        public IEnumerator Create(List<cGachaOperationData.cGachaListData> gachas)
        {
            cResourceManager rm = this.ParentScene.ResourceManager;

            // The binder covers both the dialog and the row prefab, so it is held until both
            // rm.Load calls below have finished and is released only after the rows are built.
            cAssetBundleBinder binder = rm.LoadBinder("UI/Home", new string[] {
                "UIGachaTicketListDialog"
                , "UIGachaTicketListItem"
            });
            // Each wait yields one frame at a time until the load completes, so Create must run as
            // a coroutine.
            while (binder.IsLoading) { yield return null; }

            cAssetBundle ab = rm.Load("UI/Home/UIGachaTicketListDialog");
            while (ab.IsLoading) { yield return null; }
            // The dialog is instantiated under this controller on the UI_Over layer and centred on
            // its parent.
            UnityEngine.GameObject instance = rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            instance.transform.localPosition = UnityEngine.Vector3.zero;
            ab.Unload(false);

            //残ってたら削除
            NGUITools.DestroyChildren(this.m_Grid.transform);

            //チケットガシャ一覧
            m_TicketGachaList = gachas;
            // This count sizes the thumbnail array and the row loop; when it is zero no rows are
            // built and the NoItem label is shown at the end.
            int gacha_count = m_TicketGachaList.Count;


            //アイテムのサムネイル
            cPrefabControllerCommonItemThumb[] item_thumbnails = new cPrefabControllerCommonItemThumb[gacha_count];
            // createArray fills every slot of item_thumbnails before the setup loop reads them;
            // the yield waits for it to finish.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(this.ParentScene, item_thumbnails, eLayer.UI_Over, 1.0f, 0));

            //セットアップ
            for (int i = 0; i < gacha_count; ++i)
            {
                // The ticket is found through the first button's Ticket value cast to
                // eGachaTicket, so every gacha entry needs at least one button definition.
                cItem ticket = GameManager.ParamManager.Player.ItemList.find((eGachaTicket)gachas[i].Param.Buttons[0].Ticket);
                item_thumbnails[i].setItem(ticket, eItemThumbType.None);
                item_thumbnails[i].setVerySimple();
                item_thumbnails[i].setButtonMode(eBtnInputMode.NoInput);
                // Atlases load one thumbnail at a time, because each load is awaited before the
                // next iteration.
                yield return cGameManager.StartCoroutine(item_thumbnails[i].loadAtlas());
            }

            ab = rm.Load("UI/Home/UIGachaTicketListItem");
            while (ab.IsLoading) { yield return null; }
            m_ListItem = new List<cPrefabControllerHomeUIGachaTicketListItem>();
            for (int i = 0; i < gacha_count; ++i)
            {
                // Rows are appended in gacha order, so m_ListItem[i], item_thumbnails[i] and
                // gachas[i] stay aligned.
                m_ListItem.Add(new cPrefabControllerHomeUIGachaTicketListItem(this.ParentScene));
                rm.InstantiatePrefabUI(ab.Object, m_ListItem[i], eLayer.UI_Over);
                // SetThumbnail moves the thumbnail object into this row's thumbnail anchor.
                m_ListItem[i].SetThumbnail(item_thumbnails[i].Object);
                m_ListItem[i].SetTicketData(gachas[i]);
                item_thumbnails[i].Show();
            }
            ab.Unload(false);
            binder.Release();


            //生成し終わったので次のフレームで他の初期化をする
            yield return null;
            // Each row's root object becomes a child of the grid.
            this.m_ListItem.ForEach(x =>
            {
                this.m_Grid.AddChild(x.Object.transform);
            });
            // After one more frame the grid is laid out, the scroll view is reset to its start,
            // and its scroll bounds are recomputed.
            yield return null;
            this.m_Grid.Reposition();
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
            // The NoItem label is visible only when there are no gachas.
            CSTransform.SetSafeActive(this.m_NoItemLabel, gacha_count <= 0); 
        }

        /// <summary>
        /// 全部出す
        /// </summary>
        public IEnumerator ShowAll()
        {
            // m_ListItem is built in Create, so ShowAll must run after Create has finished.
            this.Show();
            SoundManager.PlaySE("se009");

            this.m_ListItem.ForEach(x =>
            {
                x.Show();
            });

            while (this.IsPlaying)
            {
                yield return null;
            }
        }
        /// <summary>
        /// 全部消す
        /// </summary>
        public IEnumerator HideAll(bool play_se=true)
        {
            // Only the dialog itself is hidden; pass play_se false to close without the sound
            // effect.
            this.Hide();
            if( play_se )
            {
                SoundManager.PlaySE("se003");
            }
            while (this.IsPlaying)
            {
                yield return null;
            }
        }






        /// <summary>
        /// 詳細ボタンを押したか
        /// </summary>
        public cItem CheckItemListDetailButton()
        {            
            // Rows are scanned in list order and the first released detail button wins; the result
            // is null when none was released, so callers can poll this every frame.
            foreach (var x in this.m_ListItem)
            {
                if (x.PressDetail)
                {
                    return x.Ticket;
                }
            }
            return null;
        }




        /// <summary>
        /// 召喚を押したか
        /// </summary>
        public cGachaOperationData.cGachaListData CheckItemListSummonButton()
        {
            // This uses the same first-match scan as the detail check, but returns the row's gacha
            // data so the caller knows which summon was chosen.
            foreach (var x in this.m_ListItem)
            {
                if (x.PressSummon)
                {
                    return x.GachaData;
                }
            }
            return null;
        }


        public override void Awake()
        {
            // Every named entry must exist in the prefab's indexer, because the grid, scroll view,
            // both buttons and the label are all resolved from it here.
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Grid                 = indexer.getGameObject("Grid").GetComponent<UIGrid>();
            this.m_ScrollView           = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();

            this.m_BackButton   = indexer.getComponent<cMbUIControlButton>("BtnConfirmClose");
            this.m_BackFilter   = indexer.getComponent<cMbUIControlButton>("BackFilterCollider");
            this.m_NoItemLabel  = indexer.getGameObject("NoItem");

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            // Update does nothing beyond these guards; all input is read through the polling
            // members.
            if (!this.IsInitialize)
                return;


            if (this.IsPlaying)
                return;
        }
    }
}
