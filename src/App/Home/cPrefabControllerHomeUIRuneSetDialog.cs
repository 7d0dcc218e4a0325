/*
 * Runs the rune-equip dialog for one samurai. Create loads the dialog prefab and two rune detail
 * panels. Execute then sorts the player's runes into six per-slot lists, shows the open slot's
 * list in a virtual grid and loops until the dialog closes. Update only copies button and panel
 * presses into member flags each frame. The Execute loop handles one pending flag per pass, in a
 * fixed priority order. UpdateComponent recomputes the equip and select marks and the status
 * preview, and the grid callback ApplyListItem moves the shared highlight frames onto thumbnails.
 */
using Samurai.App.Common;
using Samurai.UI;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIRuneSetDialog : aPrefabController
    {
        /// <summary>
        /// アニメーション
        /// </summary>
        private Vector3 DetailPos1 = new Vector3(50f, 54f, 0);
        /// <summary>
        /// DetailPos2 is the right-hand column that the equip detail moves to while the select
        /// detail sits at DetailPos1 (x 50 against x 400). MoveDetailDialog slides along x only and
        /// applies y at the end.
        /// </summary>
        private Vector3 DetailPos2 = new Vector3(400f, 54f, 0);

        /// <summary>
        /// MoveDetailDialog takes this full duration for every slide, whatever the distance, so a
        /// move from 50 to 400 and a move from 400 to 50 both last 0.15 s.
        /// </summary>
        private float DetailMoveTime = 0.15f; // 1回あたりのアニメーション時間(秒)


        /// <summary>
        /// ソートボタン
        /// </summary>
        cMbUIControlButton m_ButtonSort;

        /// <summary>
        /// グリッド.
        /// </summary>
        cMbUIVirtualGrid m_VGrid;

        /// <summary>
        /// スクロール
        /// </summary>
        Samurai.App.UICommon.cMbUICommonScrollViewController m_Scroll;

        /// <summary>
        /// ステータス表示.
        /// </summary>
        cMbHomeRuneSetStatus m_Status;
        /// <summary>
        /// 装備数ラベル.
        /// </summary>
        UILabel m_LabelRuneCount;
        /// <summary>
        /// 装備最大数ラベル.
        /// </summary>
        UILabel m_LabelRuneMax;

        /// <summary>
        /// ソート種類表示.
        /// </summary>
        UILabel m_LabelSort;

        // 装備フォーカスフレーム.
        GameObject m_EquipFrame;
        // 選択フォーカスフレーム.
        GameObject m_SelectFrame;

        /// <summary>
        /// 初期化済み.
        /// </summary>
        bool m_Initialized;

        /// <summary>
        /// These are per-frame snapshots written by Update. The Execute loop reads them, and for
        /// equip, remove and the favorites it also clears them after handling.
        /// </summary>
        bool m_IsButtonSort;
        bool m_IsEquip;
        bool m_IsRemove;

        /// <summary>
        /// These are true while the favorite button on the select detail or the equip detail is
        /// reported pressed. Execute toggles that panel's rune and clears the flag.
        /// </summary>
        bool m_IsSelectDetailFavorite;
        bool m_IsEquipDetailFavorite;

        /// <summary>
        /// The setter is for callers. Execute sets it itself when a close button is released and
        /// breaks on the next loop pass, which runs only when no other input is pending.
        /// </summary>
        public bool IsClose { private get; set; }
        /// <summary>
        /// A caller sets this to request the generic menu. Execute clears it before running the
        /// menu callback, and the dialog closes only if the result callback returns true.
        /// </summary>
        public bool IsMenu { private get; set; }

        /// <summary>
        /// 実行中.
        /// </summary>
        public bool IsExecute { get; private set; }
        /// <summary>
        /// 遷移先のシーン名.
        /// </summary>
        public string NextScene { get; private set; }

        /// <summary>
        /// 選択中のアイテム.
        /// </summary>
        cPrefabControllerCommonItemThumb m_SelectPress;
        /// <summary>
        /// 選択中のアイテム.
        /// </summary>
        cPrefabControllerCommonItemThumb m_Select;

        /// <summary>
        /// 表示するルーンのソート管理.
        /// </summary>
        cRuneSortManager m_SortManager;
        /// <summary>
        /// ソートダイアログ.
        /// </summary>
        cPrefabControllerCommonUISortDialog m_SortDialog;

        /// <summary>
        /// サムネイル管理.
        /// </summary>
        cThumbAtlasManager m_ThumbManager;
        /// <summary>
        /// ルーンアイテム.
        /// </summary>
        cPrefabControllerCommonItemThumb[] m_ThumbItems;

        /// <summary>
        /// 戦国武将.
        /// </summary>
        cSamurai m_Samurai;
        /// <summary>
        /// リストのパラメーター.
        /// </summary>
        ArrayList m_ItemParams;

        /// <summary>
        /// Update sets this when a slot tab button is pressed and never resets it. Execute clears
        /// it after switching, so a press is remembered until it is handled.
        /// </summary>
        public eRuneSlot? m_SelectTabSlot;
        /// <summary>
        /// 開いてる武器スロット
        /// </summary>
        public eRuneSlot TabSlot { private get; set; }
        /// <summary>
        /// 武器スロットボタンの一時保存
        /// </summary>
        ButtonInfo[] m_ButtonInfo = new ButtonInfo[6];
        /// <summary>
        /// Each entry pairs one slot tab's highlight object with its button. Entry i is found by
        /// the names TypeSelect(i+1) and TypeButton(i+1), and index i is cast straight to
        /// eRuneSlot.
        /// </summary>
        class ButtonInfo
        {
            public GameObject select;
            public cMbUIControlButton button;
        }

        /// <summary>
        /// タブ毎のルーンリストパラメーター.
        /// </summary>
        ArrayList[] m_TabItemParams = new ArrayList[]
        {
            new ArrayList(),
            new ArrayList(),
            new ArrayList(),
            new ArrayList(),
            new ArrayList(),
            new ArrayList()
        };

        /// <summary>
        /// These hold deferred visibility for the two highlight frames. ApplyListItem sets them
        /// during grid refresh, and the next Update applies them and resets them to null (null
        /// means no change).
        /// </summary>
        bool? m_IsEquipActive;
        bool? m_IsSelectActive;

        /// <summary>
        /// The select detail shows a tapped rune that is not equipped. The equip detail shows the
        /// rune equipped in the open slot. When both are visible, the select detail sits at
        /// DetailPos1 and the equip detail at DetailPos2.
        /// </summary>
        cPrefabControllerHomeUIRuneDetail m_SelectDetail;
        cPrefabControllerHomeUIRuneDetail m_EquipDetail;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        cMbUIControlButton m_CloseBtn;

        cMbUIControlButton m_BackFilterBtn;

        public cPrefabControllerHomeUIRuneSetDialog(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// コールバック登録.
        /// </summary>
        public override void Awake()
        {
            // Awake runs after the prefab has been instantiated. Every control is looked up by
            // name through the prefab's indexer component.
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_ButtonSort = indexer.getComponent<cMbUIControlButton>("ButtonSort");
            // The loop creates six entries, one per slot, matching the six lists in
            // m_TabItemParams.
            for (int i = 0; i < m_ButtonInfo.Length; ++i)
            {
                m_ButtonInfo[i] = new ButtonInfo();
                m_ButtonInfo[i].select = indexer.getGameObject(string.Format("TypeSelect{0}", i + 1));
                m_ButtonInfo[i].button = indexer.getComponent<cMbUIControlButton>(string.Format("TypeButton{0}", i + 1));
            }
            m_VGrid = indexer.getComponent<cMbUIVirtualGrid>("Grid");
            m_Scroll = indexer.getComponent<Samurai.App.UICommon.cMbUICommonScrollViewController>("Scroll");
            m_Status = indexer.getComponent<cMbHomeRuneSetStatus>("Status");
            m_LabelRuneCount = indexer.getComponent<UILabel>("LabelRuneCount");
            m_LabelRuneMax = indexer.getComponent<UILabel>("LabelRuneMax");
            m_LabelSort = indexer.getComponent<UILabel>("LabelSort");
            m_EquipFrame = indexer.getGameObject("EquipFrame");
            m_SelectFrame = indexer.getGameObject("SelectFrame");

            m_CloseBtn = indexer.getComponent<cMbUIControlButton>("CloseBtn");
            m_BackFilterBtn = indexer.getComponent<cMbUIControlButton>("BackFilterBtn");

            ShowInit();
        }

        /// <summary>
        /// 開始処理.
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // Input is ignored until Start has called InitializeEnd and while a show or hide
            // animation plays, so the flags keep their last values during that time.
            if (!IsInitialize) return;
            if (IsPlaying) return;

            // ソートボタン.
            m_IsButtonSort = (m_ButtonSort.State == eBtnState.Release);

            m_IsEquip = m_SelectDetail.PressEquip;
            m_IsRemove = m_EquipDetail.PressRemove;

            // m_SelectPress is recomputed only once thumbnails exist. The first pressed thumbnail
            // that holds a rune wins, and thumbnails with an empty grid cell are skipped.
            if (m_ThumbItems != null)
            {
                // リストの武器選択
                m_SelectPress = null;
                foreach (var thumb in m_ThumbItems)
                {
                    if (thumb == null) continue;

                    if (thumb.Press && thumb.Rune != null)
                    {
                        m_SelectPress = thumb;
                        break;
                    }
                }
            }

            // 武器スロットボタン検証
            for (int i = 0; i < m_ButtonInfo.Length; ++i)
            {
                // Only the first pressed tab is taken. The selected tab has input mode None (see
                // SetRuneSlot).
                if (m_ButtonInfo[i].button.Pressed)
                {
                    m_SelectTabSlot = (eRuneSlot)i;
                    break;
                }
            }

            // This applies the frame visibility that ApplyListItem decided during the last grid
            // refresh, then drops it so the frames are not toggled again.
            if (m_IsEquipActive != null)
            {
                CSTransform.SetSafeActive(m_EquipFrame, (bool)m_IsEquipActive);
                m_IsEquipActive = null;
            }
            if (m_IsSelectActive != null)
            {
                CSTransform.SetSafeActive(m_SelectFrame, (bool)m_IsSelectActive);
                m_IsSelectActive = null;
            }

            m_IsSelectDetailFavorite = m_SelectDetail.PressFavorite;
            m_IsEquipDetailFavorite = m_EquipDetail.PressFavorite;

        }

        public override void OnDestroy()
        {
            // This stops the grid coroutine mode that Initialize started.
            m_VGrid.CoroutineModeEnd();

            base.OnDestroy();
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <returns>コルーチン.</returns>
        public IEnumerator Create()
        {
            // 詳細用プレハブ
            m_SelectDetail = new cPrefabControllerHomeUIRuneDetail(ParentScene);
            m_EquipDetail = new cPrefabControllerHomeUIRuneDetail(ParentScene);
            ArrayList corList = new ArrayList();
            // The two detail panels and the dialog's own asset bundle load together in one pooled
            // coroutine list.
            cCoroutine.Pool(m_SelectDetail.Create(eLayer.UI_Over), corList);
            cCoroutine.Pool(m_EquipDetail.Create(eLayer.UI_Over), corList);

            // 自分のプレハブ
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIRuneSetDialog");
            cCoroutine.Pool(cCoroutine.IsLoading(ab), corList);

            // Run is called each frame until it reports that the pool has finished, after which
            // the loaded prefab object can be instantiated.
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
            // Instantiating the prefab triggers Awake and Start, and the bundle is unloaded once
            // its object has been used.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload();

            // 初期化まで待つ
            while (!m_SelectDetail.IsInitialize) yield return null;
            while (!m_EquipDetail.IsInitialize) yield return null;
        }

        /// <summary>
        /// 実行.
        /// </summary>
        /// <param name="samurai">表示する戦国武将.</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator Execute(cSamurai samurai, System.Func<cSamurai, cRune, IEnumerator> applyRune,
            System.Func<IEnumerator>executeGenericMenu,
            System.Func<bool>resultGenericMenu)
        {
            // IsExecute stays true until the exit animation and the atlas release have started,
            // which callers can poll.
            IsExecute = true;
            m_Samurai = samurai;

            // 初期化待ち.
            while (!IsInitialize) yield return null;
            // Initialize rebuilds the rune lists on every call, but it creates the thumbnails, the
            // sort manager and the sort dialog only on the first call.
            yield return Initialize();

            Show();
            ShowItem();

            // 演出待ち.
            while (IsPlaying) yield return null;

            // NextScene is reset to empty here and not assigned again in this dialog.
            NextScene = string.Empty;

            IsClose = false;
            // Each pass handles at most one input, in this priority: sort, thumbnail selection,
            // equip or remove, tab switch, select favorite, equip favorite, then close or menu. It
            // then yields a frame.
            for (; ; )
            {

                if (m_IsButtonSort)
                {
                    // ソートボタン
                    yield return ExecuteSortDialog();
                }
                else if (m_SelectPress != null)
                {
                    // 選択
                    yield return ExecuteSelect(m_SelectPress);
                    m_SelectPress = null;
                }
                else if (m_IsEquip || m_IsRemove)
                {
                    // 装着 or 装着解除
                    bool equip = m_IsEquip;

                    // Equip uses the selected rune. Remove, or equip with nothing selected, sends
                    // a null rune for the open slot.
                    var rune = ((m_Select != null) && equip) ? m_Select.Rune : null;

                    // 解除ボタンを押したが、解除対象がいない
                    if (m_IsRemove && m_Samurai.getRune(TabSlot) == null)
                    {
                        // A remove press with nothing equipped in the slot is dropped without
                        // calling the server.
                        m_IsRemove = false;
                        continue;
                    }
                    // 装着を行う
                    yield return ParamManager.GameServer.equipRune(m_Samurai, rune, TabSlot);
                    // After equipping, the select detail closes and the equip detail shows the new
                    // rune at DetailPos1. If the equip detail was already visible (parked at
                    // DetailPos2), it slides back while its content reloads.
                    if (equip)
                    {
                        m_SelectDetail.Hide();

                        if (m_EquipDetail.IsHide)
                        {
                            while (m_SelectDetail.IsPlaying) yield return null;
                            m_EquipDetail.Object.transform.localPosition = new Vector3(DetailPos1.x, DetailPos1.y, 0f);
                            yield return m_EquipDetail.SetRune(rune, m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Equip);
                            m_EquipDetail.Show();
                        }
                        else
                        {
                            // Loading the content runs in parallel with the slide, and the 0.15 s
                            // delay holds the slide until the select detail has begun hiding.
                            cGameManager.StartCoroutine(m_EquipDetail.SetRune(rune, m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Equip));
                            yield return MoveDetailDialog(m_EquipDetail.Object.transform, DetailPos1, 0.15f);
                        }
                        SoundManager.PlaySE("se394");
                    }
                    else
                    {
                        m_EquipDetail.Hide();
                    }

                    // The caller's callback receives the rune after the server call, or null on
                    // remove.
                    yield return applyRune(m_Samurai, rune);
                    // 装着したら選択を解除.
                    if (equip) m_Select = null;

                    m_IsEquip = false;
                    m_IsRemove = false;

                    // UpdateComponent now sees the new equipment and marks that rune as equipped.
                    // Because m_Select was cleared above, the status preview falls back to the
                    // current stats.
                    UpdateComponent();
                    // 強化お知らせ.
                    if (GameManager.Notice.Check()) yield return GameManager.Notice.Execute();
                }
                else if (m_SelectTabSlot != null)
                {
                    // 武器スロットボタン押下
                    if (m_SelectTabSlot != TabSlot)
                    {
                        // Pressing the tab that is already open does nothing except clear the
                        // request.
                        yield return SetRuneSlot((eRuneSlot)m_SelectTabSlot);
                    }
                    m_SelectTabSlot = null;

                }
                else if (m_IsSelectDetailFavorite)
                {
                    // This toggles favorite on the rune shown in the select detail. The list is
                    // re-sorted only when the current sort order depends on the favorite flag.
                    yield return m_SelectDetail.SetRuneFavorite();

                    // ソートで好き状態が利用される場合はソート更新
                    if (m_SortManager.SortType == eRuneSort.Favorite)
                    {
                        UpdateShowSort();
                    }

                    m_IsSelectDetailFavorite = false;

                }
                else if (m_IsEquipDetailFavorite)
                {
                    yield return m_EquipDetail.SetRuneFavorite();

                    // ソートで好き状態が利用される場合はソート更新
                    if (m_SortManager.SortType == eRuneSort.Favorite)
                    {
                        UpdateShowSort();
                    }

                    m_IsEquipDetailFavorite = false;

                }
                else
                {
                    // IsClose is checked before the close buttons, so a release sets IsClose and
                    // the loop breaks one frame later.
                    if (IsClose) { break; }

                    if (IsMenu)
                    {
                        IsMenu = false;
                        yield return executeGenericMenu();
                        if (resultGenericMenu()) { break; }
                    }
                    else if (m_CloseBtn.State == eBtnState.Release ||
                        m_BackFilterBtn.State == eBtnState.Release)
                    {
                        IsClose = true;
                    }
                }
                yield return null;
            }

            // On exit the dialog and both detail panels hide together, and the loop waits for the
            // dialog's own exit animation.
            Hide();
            m_SelectDetail.Hide();
            m_EquipDetail.Hide();

            // 退場演出待ち.
            while (IsPlaying) yield return null;

            IsExecute = false;
            IsClose = false;

            // These yields release the thumbnail atlases and the detail atlases. m_Initialized
            // stays true, so the next Execute reuses the thumbnails and restarts the atlas manager
            // in Initialize.
            yield return m_ThumbManager.finish();
            yield return m_SelectDetail.ReleaseAtlas();
            yield return m_EquipDetail.ReleaseAtlas();
        }

        private IEnumerator SetRuneSlot(eRuneSlot type)
        {
            // This updates the tab visuals, clears the selection, points the grid at the slot's
            // list and then arranges the equip detail for that slot.
            TabSlot = type;
            for (int i = 0; i < m_ButtonInfo.Length; ++i)
            {
                // The open tab shows its highlight and its button mode is None, while the other
                // tabs keep input mode Self.
                var enable = (i == (int)type);
                CSTransform.SetSafeActive(m_ButtonInfo[i].select, enable);
                m_ButtonInfo[i].button.Mode = (enable ? eBtnInputMode.None : eBtnInputMode.Self);
            }

            m_Select = null;
            // The grid receives the tab's own list instance, so the in-place sort in
            // UpdateShowSort reorders exactly what the grid shows.
            m_ItemParams = m_TabItemParams[(int)type];
            m_VGrid.Clear();
            m_VGrid.SetParam(m_ItemParams);

            m_SortDialog.ChangeRuneSortScene(m_SortManager, m_SortManager.SortType, eLayer.UI);
            UpdateShowSort();
            m_Scroll.ResetScroll(true);

            UpdateComponent();


            m_SelectDetail.Hide();

            // If the equip detail is hidden, the method waits for the select detail's hide
            // animation before placing the equip detail.
            if (m_EquipDetail.IsHide)
            {
                while (m_SelectDetail.IsPlaying) yield return null;
            }

            // With a rune equipped in the slot, the equip detail shows it at DetailPos1. From a
            // visible state it slides back from wherever it was (for example x 400) while its
            // content loads. With no rune equipped, the panel hides.
            if (m_Samurai.getRune(type) != null)
            {
                if (m_EquipDetail.IsHide)
                {
                    m_EquipDetail.Object.transform.localPosition = new Vector3(DetailPos1.x, DetailPos1.y, 0f);
                    yield return m_EquipDetail.SetRune(m_Samurai.getRune(type), m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Equip);
                }
                else
                {
                    cGameManager.StartCoroutine(m_EquipDetail.SetRune(m_Samurai.getRune(type), m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Equip));
                    yield return MoveDetailDialog(m_EquipDetail.Object.transform, DetailPos1, 0.15f);
                }
                m_EquipDetail.Show();

                // アイテム詳細の演出待ち.
                while (m_EquipDetail.IsPlaying) yield return null;
            }
            else
            {
                m_EquipDetail.Hide();
            }
        }

        /// <summary>
        /// ソートダイアログ実行.
        /// </summary>
        private IEnumerator ExecuteSortDialog()
        {
            // The dialog opens focused on the current sort type.
            m_SortDialog.UpdateFocus(m_SortManager.SortType);
            m_SortDialog.Show();
            m_SortDialog.ShowDialogItem();

            for (; ; )
            {
                // The yield comes before the check, so the dialog gets at least one frame before
                // ClosePress is read.
                yield return null;
                if (m_SortDialog.ClosePress) { break; }
            }

            // ソート変更
            m_SortManager.ChangeSort(m_SortDialog.SortRuneType);
            UpdateShowSort();
            m_SortDialog.Hide();
        }

        /// <summary>
        /// 選択ボタン押下を実行.
        /// </summary>
        /// <param name="thumb">対象のボタン.</param>
        private IEnumerator ExecuteSelect(cPrefabControllerCommonItemThumb thumb)
        {
            // タップされたら、詳細を表示する.

            cRune rune = thumb.Rune;
            // A thumbnail whose cell has no rune is ignored.
            if (rune == null) { yield break; }

            // 選択武器の詳細同期.
            if (m_Select != thumb)
            {
                // Tapping the rune that is already equipped in this slot does not open the select
                // detail. If the select detail is open, it closes and the equip detail slides back
                // to DetailPos1.
                if (thumb.Rune == m_Samurai.getRune(TabSlot))
                {
                    if (m_SelectDetail.IsHide == false)
                    {
                        m_SelectDetail.Hide();
                        cGameManager.StartCoroutine(m_EquipDetail.SetRune(m_Samurai.getRune(TabSlot), m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Equip));
                        yield return MoveDetailDialog(m_EquipDetail.Object.transform, DetailPos1, 0.15f);
                    }
                }
                else
                {
                    // For any other rune, the select detail loads it and is placed at DetailPos1.
                    // If only the equip detail was visible, the equip detail slides to DetailPos2
                    // so the two sit side by side.
                    yield return m_SelectDetail.SetRune(rune, m_Samurai, cPrefabControllerHomeUIRuneDetail.State.Select);
                    m_SelectDetail.Object.transform.localPosition = new Vector3(DetailPos1.x, DetailPos1.y, 0f);

                    if ((m_EquipDetail.IsHide == false) && (m_SelectDetail.IsHide))
                    {
                        cGameManager.StartCoroutine(MoveDetailDialog(m_EquipDetail.Object.transform, DetailPos2));
                    }
                    m_SelectDetail.Show();
                }
            }

            // This is stored even for the equipped rune. UpdateComponent then finds it equipped
            // and clears m_Select again.
            m_Select = thumb;

            // Refreshing here moves the select frame and updates the status preview for the new
            // selection.
            UpdateComponent();
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <returns>コルーチン.</returns>
        private IEnumerator Initialize()
        {
            // The per-slot lists are rebuilt from the player's current runes on every Execute, so
            // changes made since the last run appear.
            UpdateSelectListItemParam();

            if (!m_Initialized)
            {
                // 事前に生成しておくサムネイル数.
                var count = Mathf.Max(m_TabItemParams.Select(x => x.Count).ToArray());
                // The pool holds enough thumbnails for the largest tab, capped by the grid's
                // visible maximum. For example, tabs with 3 and 10 runes and a GridItemMax of 20
                // give 10 thumbnails. All-empty tabs give zero.
                m_ThumbItems = new cPrefabControllerCommonItemThumb[Mathf.Min(m_VGrid.GridItemMax, count)];

                yield return cPrefabControllerCommonItemThumb.createArray(
                    ParentScene,
                    m_ThumbItems,
                    eLayer.UI_Over,
                    0.8f
                );

                foreach (var thumb in m_ThumbItems)
                {
                    thumb.setNew(true, true);

                    AddChildPrefabController(thumb);

                    var gridItem = cMbUICommonRuneThumbGridItem.AddComponentToItemThumb(thumb);
                    // Each thumbnail is wrapped as a grid item whose apply callback is
                    // ApplyListItem, so frame placement happens whenever the grid binds a
                    // parameter to it.
                    gridItem.SetApplyCallback(ApplyListItem);

                    m_VGrid.AddItem(gridItem);
                }

                // The grid's coroutine mode keeps running until OnDestroy calls CoroutineModeEnd.
                cGameManager.StartCoroutine(m_VGrid.CoroutineMode());

                // サムネイル管理を作成.
                m_ThumbManager = new cThumbAtlasManager();
                // The atlas manager tracks the same thumbnail array. It is started in Initialize
                // and finished in Execute on exit.
                m_ThumbManager.add(m_ThumbItems, null);

                m_SortManager = new cRuneSortManager(Common.cRuneSortComparer.eSortScene.Default);

                //ソートウインドウ.
                m_SortDialog = new Samurai.App.Common.cPrefabControllerCommonUISortDialog(ParentScene);
                yield return m_SortDialog.Create(m_SortManager, m_SortManager.SortType, eLayer.UI_Over);
                while (!m_SortDialog.IsInitialize) yield return null;
            }

            // SetRuneSlot runs without being awaited, so Execute continues to Show while the equip
            // detail animates.
            cGameManager.StartCoroutine(SetRuneSlot(TabSlot));
            m_SelectPress = null;

            cGameManager.StartCoroutine(m_ThumbManager.execute());

            // 初期化済チェック.
            m_Initialized = true;
        }

        /// <summary>
        /// リスト表示項目の更新.
        /// </summary>
        void UpdateSelectListItemParam()
        {
            // Each list is cleared in place rather than replaced, so a grid still holding one of
            // them sees the new contents.
            foreach (ArrayList list in m_TabItemParams)
            {
                list.Clear();
            }
            {
                var list = ParamManager.Player.getRuneList();
                foreach (cRune rune in list)
                {
                    var param = new cRuneThumbGridItemParam(rune, false);
                    // Runes are bucketed by the numeric value of their data slot, which must fall
                    // within 0 to 5 to index the six lists.
                    m_TabItemParams[(int)rune.Data.Slot].Add(param);
                }
            }

        }

        /// <summary>
        /// ルーンソートの表示更新.
        /// </summary>
        void UpdateShowSort()
        {
            // The label updates even before the thumbnails exist, and in that case the re-sort is
            // skipped.
            m_LabelSort.text = m_SortManager.SortText;
            if (m_ThumbItems == null) return;
            m_VGrid.Clear();
            var list = m_TabItemParams[(int)TabSlot];
            // This sorts the open tab's list in place with the manager's comparer. The list is the
            // same one the grid holds, so Refresh redraws it in the new order.
            list.Sort(new cRuneThumbGridItemParam.cComparer(m_SortManager));
            m_VGrid.Refresh();
        }

        /// <summary>
        /// 表示対象アイテムの表示
        /// </summary>
        void ShowItem()
        {
            // Nothing is shown until Initialize has created the thumbnail array.
            if (m_ThumbItems == null) return;

            foreach (var item in m_ThumbItems)
            {
                item.Show();
            }
            m_VGrid.Refresh();
            // ForceUpdate makes the grid apply parameters to its items, and ResetScroll returns
            // the list to its start.
            m_VGrid.ForceUpdate();
            m_Scroll.ResetScroll(true);
        }

        /// <summary>
        /// 表示ステータスの更新.
        /// </summary>
        void UpdateComponent(cSamurai material = null)
        {
            cPlayer player = ParamManager.Player;

            // 所持数の表示.
            int runeCount = player.getRuneList().Count;
            int runeMax = player.RuneMax;
            // The over format is used once the count reaches the limit. For example, 100 runes
            // with a maximum of 100 uses CommonNumeratorOver.
            if (runeCount >= runeMax)
            {
                m_LabelRuneCount.text = string.Format(Text.Get("CommonNumeratorOver"), runeCount);
            }
            else
            {
                m_LabelRuneCount.text = string.Format(Text.Get("CommonNumerator"), runeCount);
            }
            m_LabelRuneMax.text = string.Format("/{0}", runeMax);

            // Both frames start hidden here, and ApplyListItem turns on the ones that have a
            // marked thumbnail after the grid refresh at the end.
            CSTransform.SetSafeActive(m_EquipFrame, false);
            CSTransform.SetSafeActive(m_SelectFrame, false);

            // 練兵場解放レベルで与えられた武器スロット＝解放スロット数
            int openSlot = m_Samurai.RuneOpenValue;

            // Only the open tab's parameters are refreshed. A rune whose slot index is at or above
            // RuneOpenValue is disabled: with a value of 3, slots 0 to 2 stay usable and slots 3
            // to 5 are locked.
            foreach (cRuneThumbGridItemParam item in m_ItemParams)
            {
                cRune rune = item.Rune;
                if (rune == null) continue;

                item.Equip = false;
                item.Select = false;
                // 対象戦国武将が装着しているか確認.
                if (m_Samurai.Runes.Any(x => x.Serial == rune.Serial))
                {
                    // Runes are matched by Serial against every rune the samurai wears. If the
                    // equipped rune is also the selected one, the selection is dropped, so an
                    // equipped rune is never marked as selected.
                    item.Equip = true;
                    // 選択表示中の場合.
                    if (m_Select != null && m_Select.Rune.Serial == rune.Serial)
                    {
                        m_Select = null;
                        item.Select = false;
                    }
                }
                else if (m_Select != null && m_Select.Rune.Serial == rune.Serial)
                {
                    // 選択表示中.
                    item.Select = true;
                }

                // スロット開放レベルを超えていたら，解放するまで入力不可
                item.ButtonMode = ((int)rune.Data.Slot >= openSlot) ? eBtnInputMode.Disable : eBtnInputMode.Self;
            }

            // ステータスの表示更新.
            cSamurai samuraiNext;
            if (m_Select != null)
            {
                // The preview works on a copy of the samurai with the selected rune placed in its
                // slot. m_Status compares the current stats against that copy, and with no
                // selection it compares the samurai with itself.
                samuraiNext = new cSamurai(m_Samurai, false, false);

                // The rune is copied before setRune so that the rune in the player's list is not
                // placed on the preview samurai.
                cRune rune = new cRune(m_Select.Rune, 0);
                samuraiNext.setRune(rune, rune.Data.Slot);

                m_Status.Apply(m_Samurai, samuraiNext);
            }
            else
            {
                m_Status.Apply(m_Samurai, m_Samurai);
            }

            //　装着品の切り替わり.
            m_VGrid.Refresh();

        }

        /// <summary>
        /// 表示アイテムをセットされているか.
        /// </summary>
        private void ApplyListItem(cRuneThumbGridItemParam param, cPrefabControllerCommonItemThumb thumb)
        {
            // One equip frame and one select frame are shared by the whole grid and reparented to
            // whichever thumbnail is bound to a marked parameter. Equip takes precedence when both
            // flags are set.
            if (param.Equip)
            {
                m_EquipFrame.transform.parent = thumb.Object.transform;
                m_EquipFrame.transform.localPosition = Vector3.zero;
                m_EquipFrame.transform.localScale = Vector3.one;
            }
            else if (param.Select)
            {
                m_SelectFrame.transform.parent = thumb.Object.transform;
                m_SelectFrame.transform.localPosition = Vector3.zero;
                m_SelectFrame.transform.localScale = Vector3.one;
            }

            // 表示状態によってアクティブ切り替え
            if (m_IsEquipActive == null) m_IsEquipActive = false;
            if (m_IsSelectActive == null) m_IsSelectActive = false;

            // After moving a frame, this scans all grid items currently bound. A frame is marked
            // visible only if some visible item carries that mark, so a frame moved onto an item
            // that has since scrolled out stays hidden.
            List<cMbUIVirtualGridItem> items = m_VGrid.GetGridItems();
            foreach (cMbUIVirtualGridItem item in items)
            {
                // Items without parameters or with a negative index are skipped.
                if (item != null && item.Param != null && item.ParamIndex >= 0)
                {
                    cRuneThumbGridItemParam itemParam = (cRuneThumbGridItemParam)item.Param[item.ParamIndex];
                    if (itemParam != null)
                    {
                        if (itemParam.Equip) m_IsEquipActive = true;
                        if (itemParam.Select) m_IsSelectActive = true;
                    }
                }
            }
        }

        /// <summary>
        /// The delay lets callers start a slide after another panel begins hiding. Only x is
        /// interpolated during the slide, and y is applied at the end.
        /// </summary>
        private IEnumerator MoveDetailDialog(Transform trans, Vector3 position, float delay = 0f)
        {
            yield return new WaitForSeconds(delay);

            float time = 0f;
            // x is interpolated from its starting value, not from the current one. For example, 50
            // to 400 over 0.15 s gives 225 at 0.075 s.
            float startX = trans.localPosition.x;

            while (time < DetailMoveTime)
            {
                time += Time.deltaTime;
                Vector3 pos = trans.localPosition;
                // Mathf.Lerp clamps t to 1, so the last frame, where time passes DetailMoveTime,
                // does not overshoot.
                pos.x = Mathf.Lerp(startX, position.x, time / DetailMoveTime);
                trans.localPosition = pos;
                yield return null;
            }

            // The final assignment snaps x and y exactly and forces z to 0.
            trans.localPosition = new Vector3(position.x, position.y, 0);
        }
    }
}
