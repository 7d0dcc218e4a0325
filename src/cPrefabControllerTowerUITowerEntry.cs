/*
 * Runs the tower floor entry screen, where the player reviews the party for the current floor and
 * either enters the battle or leaves. Awake binds the labels, buttons and anchors by name, and
 * Create builds six samurai thumbnails plus HP gauges. Create must finish before Execute. Update
 * then turns this frame's button, swipe and thumbnail state into fields. Execute polls those
 * fields in a loop, handling at most one action per frame through a sub-coroutine: entry check,
 * party editing, deck paging, intimacy view, menus or enemy detail. The loop ends when NextScene
 * becomes non-empty or back is pressed. OnDestroy starts releasing the thumbnail atlases.
 */
namespace Samurai
{
    namespace App
    {
        namespace Tower
        {
            using App.Battle;
            using App.Common;
            using App.Home;
            using App.Home.MyPageStore;
            using Samurai.App;
            using Samurai.Network;
            using Samurai.UI;
            using System;
            using System.Collections;
            using System.Linq;
            using UnityEngine;

            public class cPrefabControllerTowerUITowerEntry : aPrefabController
            {
                /// <summary>
                /// Sizes both thumbnail arrays and the number of "SamuraiN" anchors looked up in
                /// Awake; UpdateDeckInfo walks m_Thumb.Length, so only the first six deck slots are
                /// ever drawn on this screen.
                /// </summary>
                private const int MaxSamurai = 6;

                private cMbUIControlButton m_Friendly;
                private cMbUIControlButton m_Kunoichi;
                private cMbUIControlButton m_Edit;
                private cMbUIControlButton m_Detail;
                private cMbUIControlButton m_LeftArrow;
                private cMbUIControlButton m_RightArrow;
                private cMbUIControlButton m_Entry;
                private cMbUIControlButton m_FriendlyClose;
                private cMbUIControlButton m_EnemyDetailButton;
                private UILabel m_EntryAp;
                private UILabel m_LeaderSkill;
                private UILabel m_LeaderSkillDetail;
                private UILabel m_CombatPower;
                private UILabel m_FloorText;
                private UILabel m_HierarchyTitle;
                private UILabel m_RecommendationLevel;
                private UILabel m_RecommendationPower;
                private UISprite m_PartyNumber;
                private cMbUISimpleFade m_FriendlyFade;
                private GameObject m_PageCursor;
                private cMbUIControlSwipe m_DeckSwipe;
                /// <summary>
                /// Input flags written by Update on each frame it is not blocked, read by Execute's
                /// loop and by ExecuteFriendly, and zeroed by ClearButton.
                /// </summary>
                private bool m_IsFriendly;
                private bool m_IsKunoichi;
                private bool m_IsEdit;
                private bool m_IsDetail;
                private bool m_IsLeftArrow;
                private bool m_IsRightArrow;
                /// <summary>
                /// The two swipe flags are only refreshed when a DeckSwipe component was found;
                /// otherwise they stay false.
                /// </summary>
                private bool m_IsLeftSwipe;
                private bool m_IsRightSwipe;
                private bool m_IsEntry;
                private bool m_IsFriendlyClose;
                private bool m_IsEnemyDetailButton;
                /// <summary>
                /// Set by EditSamurai or EditSamuraiOne when the edit dialog returned a scene;
                /// Execute then skips its Hide at the end.
                /// </summary>
                private bool m_NoHide;
                /// <summary>
                /// Cell width of the PageGrid, truncated to int; UpdateDeckInfo places the page
                /// cursor at this width times the deck index.
                /// </summary>
                private int m_PageCursorWidth;
                private GameObject[] m_ThumbBase = new GameObject[MaxSamurai];
                private cPrefabControllerCommonSamuraiThumb[] m_Thumb;
                /// <summary>
                /// -1 means no thumbnail was tapped; Update stores the tapped index, and Execute
                /// consumes it and puts -1 back.
                /// </summary>
                private int m_SelectSamuraiSlot = -1;
                private cPrefabControllerTowerUITowerSamuraiList m_EditSamuraiBg;
                private cPrefabControllerHomeUIQuestDeckDetailDialog m_DeckDetailDialog;
                private cPrefabControllerCommonUIHpGaugeThumb[] m_HpGaugeThumb;
                /// <summary>
                /// Samurai whose thumbnail is long-pressed; Execute shows its detail popup and then
                /// clears it to null.
                /// </summary>
                private cSamurai m_HoldSamurai;

                /// <summary>
                /// Supplied by Create and used afterwards for the map, the shared menu and back
                /// buttons, hiding and showing items, and the kunoichi change callbacks.
                /// </summary>
                private cPrefabControllerTowerUITowerMain.CreateParam m_Param;

                /// <summary>
                /// Result reported by ExecuteCheckEntry through its callback: OK starts the battle,
                /// NG stays on the screen, and EDIT opens the party editor because no front member
                /// is alive.
                /// </summary>
                private enum CheckEntry
                {
                    OK = 0,
                    NG = 1,
                    EDIT = 2,
                }

                /// <summary>
                /// NextScene starts empty, which is the condition that keeps Execute's loop
                /// running.
                /// </summary>
                public cPrefabControllerTowerUITowerEntry(aSceneController parentScene) : base(parentScene)
                {
                    NextScene = string.Empty;
                }

                /// <summary>
                /// Empty while the screen is active; any non-empty value ends Execute's loop. It
                /// becomes "BattleMain?Tower=true" on entry, "HomeMain" on quest expiry, or
                /// whatever a menu or dialog hands back.
                /// </summary>
                public string NextScene { get; private set; }

                public override void Awake()
                {
                    // Every element is fetched by its name in the prefab's indexer, so renaming a
                    // child in the prefab breaks the matching lookup here.
                    cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
                    m_Friendly = indexer.getComponent<cMbUIControlButton>("Friendly");
                    m_Kunoichi = indexer.getComponent<cMbUIControlButton>("Kunoichi");
                    m_Edit = indexer.getComponent<cMbUIControlButton>("Edit");
                    m_Detail = indexer.getComponent<cMbUIControlButton>("Detail");
                    m_LeftArrow = indexer.getComponent<cMbUIControlButton>("LeftArrow");
                    m_RightArrow = indexer.getComponent<cMbUIControlButton>("RightArrow");
                    m_Entry = indexer.getComponent<cMbUIControlButton>("Entry");
                    m_FriendlyClose = indexer.getComponent<cMbUIControlButton>("FriendlyClose");
                    m_EnemyDetailButton = indexer.getComponent<cMbUIControlButton>("EnemyDetail");
                    m_EntryAp = indexer.getComponent<UILabel>("EntryAp");
                    m_LeaderSkill = indexer.getComponent<UILabel>("LeaderSkill");
                    m_LeaderSkillDetail = indexer.getComponent<UILabel>("LeaderSkillDetail");
                    m_CombatPower = indexer.getComponent<UILabel>("CombatPower");
                    m_FloorText = indexer.getComponent<UILabel>("FloorText");
                    m_HierarchyTitle = indexer.getComponent<UILabel>("HierarchyTitle");
                    m_RecommendationLevel = indexer.getComponent<UILabel>("RecommendationLevel");
                    m_RecommendationPower = indexer.getComponent<UILabel>("RecommendationPower");
                    m_FriendlyFade = indexer.getComponent<cMbUISimpleFade>("FriendlyFade");
                    m_PartyNumber = indexer.getComponent<UISprite>("PartyNumber");
                    // Anchor names are one-based: i = 0 looks up "Samurai1", and i = 5 looks up
                    // "Samurai6".
                    for (int i = 0; i < MaxSamurai; i++)
                    {
                        m_ThumbBase[i] = indexer.getGameObject("Samurai" + (i + 1));
                    }
                    m_PageCursor = indexer.getGameObject("PageCursor");
                    m_PageCursorWidth = (int)indexer.getComponent<UIGrid>("PageGrid").cellWidth;
                    m_DeckSwipe = indexer.getComponent<cMbUIControlSwipe>("DeckSwipe");
                    // Intimacy effects are initialized once here, before ExecuteFriendly can
                    // switch the thumbnails into intimacy mode.
                    indexer.getComponent<cMbCommonUIKunoichiIntimacyEffect>("IntimacyEffectList").Initialize();

                    ShowInit();
                }

                public override void Start()
                {
                    InitializeEnd();
                }

                /// <summary>
                /// Nothing is polled before initialization or while an animation plays; in those
                /// frames every flag keeps the value it last held.
                /// </summary>
                public override void Update()
                {
                    if (IsInitialize == false)
                        return;

                    //演出中は操作禁止
                    if (IsPlaying)
                    {
                        return;
                    }

                    m_IsFriendly = (m_Friendly.State == eBtnState.Release);
                    m_IsKunoichi = (m_Kunoichi.State == eBtnState.Release);
                    m_IsEdit = (m_Edit.State == eBtnState.Release);
                    m_IsDetail = (m_Detail.State == eBtnState.Release);
                    m_IsLeftArrow = (m_LeftArrow.State == eBtnState.Release);
                    m_IsRightArrow = (m_RightArrow.State == eBtnState.Release);
                    m_IsEntry = (m_Entry.State == eBtnState.Release);
                    // The device back button counts as closing the intimacy view, so
                    // ExecuteFriendly's wait ends on either input.
                    m_IsFriendlyClose = (m_FriendlyClose.State == eBtnState.Release || BackButton);
                    m_IsEnemyDetailButton = (m_EnemyDetailButton.State == eBtnState.Release);

                    if (m_DeckSwipe != null)
                    {
                        m_IsLeftSwipe = m_DeckSwipe.IsSwipe(eSwipeDirection.Left, 0);
                        m_IsRightSwipe = m_DeckSwipe.IsSwipe(eSwipeDirection.Right, 0);
                    }

                    // m_Thumb is null until Create runs. For each thumbnail, Press is checked
                    // before Hold. A later pressed slot overwrites an earlier one, and the first
                    // held slot ends the scan. Neither field is reset here, so a tap stays pending
                    // until Execute consumes it.
                    if (m_Thumb != null)
                    {
                        for (int i = 0; i < m_Thumb.Length; i++)
                        {
                            if (m_Thumb[i].Press)
                            {
                                m_SelectSamuraiSlot = i;
                            }
                            else if (m_Thumb[i].Hold)
                            {
                                m_HoldSamurai = m_Thumb[i].Samurai;
                                break;
                            }
                        }
                    }
                }

                /// <summary>
                /// Must run before Execute. The thumbnails are built before the gauges because the
                /// gauge factory takes m_Thumb. The intimacy close button's collider stays disabled
                /// until ExecuteFriendly turns it on.
                /// </summary>
                public IEnumerator Create(cPrefabControllerTowerUITowerMain.CreateParam param)
                {
                    m_Param = param;
                    m_FriendlyClose.GetComponent<BoxCollider>().enabled = false;
                    m_HpGaugeThumb = new cPrefabControllerCommonUIHpGaugeThumb[MaxSamurai];
                    m_Thumb = new cPrefabControllerCommonSamuraiThumb[MaxSamurai];
                    yield return cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, m_Thumb, eLayer.UI_Over, 1.0f, true);

                    yield return cPrefabControllerCommonUIHpGaugeThumb.createArray(ParentScene, m_HpGaugeThumb, m_Thumb, eLayer.UI_Over, 1.0f);
                    // Each gauge is moved under the matching "SamuraiN" anchor with zero local
                    // position and unit scale, so it sits at the anchor's origin; this relies on
                    // both arrays having MaxSamurai entries.
                    for (int i = 0; i < m_HpGaugeThumb.Length; i++)
                    {
                        Transform trans = m_HpGaugeThumb[i].Object.transform;
                        trans.parent = m_ThumbBase[i].transform;
                        trans.localPosition = Vector3.zero;
                        trans.localScale = Vector3.one;
                    }
                }

                /// <summary>
                /// Main loop of the screen. The else-if chain is a priority order: entry comes
                /// first, and the tower status check runs only on frames with no other input. Each
                /// pass handles at most one action and then waits a frame.
                /// </summary>
                public IEnumerator Execute()
                {
                    yield return InitializeData();

                    foreach (cPrefabControllerCommonUIHpGaugeThumb thumb in m_HpGaugeThumb)
                    {
                        thumb.Show();
                    }

                    foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumb)
                    {
                        thumb.Show();
                    }

                    Show();

                    bool startBattle = false;

                    // Discards any tap or hold that Update captured before the screen was shown,
                    // so the loop does not start by opening a dialog.
                    m_HoldSamurai = null;
                    m_SelectSamuraiSlot = -1;

                    var check = CheckEntry.NG;
                    while (string.IsNullOrEmpty(NextScene))
                    {
                        //入室
                        if (m_IsEntry)
                        {
                            // Resets the result before each check, because ExecuteCheckEntry can
                            // end without calling the callback, for example when the capacity
                            // dialog sets NextScene.
                            check = CheckEntry.NG;
                            yield return ExecuteCheckEntry(x => check = x);

                            switch (check)
                            {
                                //OKならバトルへ
                                case CheckEntry.OK:
                                    // startBattle lets the end of Execute skip waiting for the
                                    // hide animation; setting NextScene ends the loop on the next
                                    // test.
                                    startBattle = true;
                                    SoundManager.PlaySE("se458", false, string.Empty, string.Empty);
                                    NextScene = "BattleMain?Tower=true";
                                    break;

                                //NG(生存→Y）なら侍選択へ
                                case CheckEntry.EDIT:
                                    yield return EditSamurai();
                                    break;

                                //それ以外は何もしない
                                default:
                                    break;
                            }
                        }
                        //隊列編成表示
                        else if (m_IsEdit)
                        {
                            yield return EditSamurai();
                        }
                        //侍詳細デッキ表示
                        else if (m_IsDetail)
                        {
                            yield return DetailSamurais();
                        }
                        else if (m_SelectSamuraiSlot != -1)
                        {
                            yield return EditSamuraiOne(m_SelectSamuraiSlot);
                            m_SelectSamuraiSlot = -1;
                        }
                        else if (m_HoldSamurai != null)
                        {
                            // The popup is shown with the samurai's tower-run HP, and its own HP
                            // is restored afterwards. For example, with stored HP 1200 and tower
                            // HP 300, the popup shows 300 and the samurai holds 1200 again after
                            // the popup closes.
                            cTowerDeck members = ParamManager.Player.TowerMember;
                            cTowerDeck.cTowerSamurai info = members.getMember(members.FindMemberIndex(m_HoldSamurai.Serial));

                            int hp_back = m_HoldSamurai.HP;
                            m_HoldSamurai.HP = info.HP;
                            yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(m_HoldSamurai, ParentScene, eLayer.UI_Over, true, false, false, true);
                            m_HoldSamurai.HP = hp_back;
                            m_HoldSamurai = null;
                        }
                        //左矢印
                        else if (m_IsLeftArrow || m_IsRightSwipe)
                        {
                            SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
                            yield return UpdateDeckInfo(-1);
                        }
                        //右矢印
                        else if (m_IsRightArrow || m_IsLeftSwipe)
                        {
                            SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
                            yield return UpdateDeckInfo(+1);
                        }
                        //なつき度
                        else if (m_IsFriendly)
                        {
                            yield return ExecuteFriendly();
                        }
                        //くノ一一閃
                        else if (m_IsKunoichi)
                        {
                            yield return GenericKunoichi();

                            // Leaves the loop at once, without the usual one-frame wait, when the
                            // kunoichi menu chose a scene.
                            if (string.IsNullOrEmpty(NextScene) == false)
                            {
                                break;
                            }
                        }
                        //敵情報
                        else if (m_IsEnemyDetailButton)
                        {
                            yield return ExecuteEnemyDetail();
                        }
                        else if (m_Param.common.PressBack)
                        {
                            break;
                        }
                        //メニュー
                        else if (m_Param.common.PressMenu)
                        {
                            yield return GenericMenu();
                        }
                        else if (cTower.CheckStatus() == false)
                        {
                            yield return ExecuteQuestOutOfDate();
                            NextScene = "HomeMain";
                        }

                        yield return null;
                    }

                    // After an edit dialog has moved on, the screen is not hidden here. When a
                    // battle follows, the hide animation is left running; otherwise Execute waits
                    // until it finishes.
                    if (m_NoHide == false)
                    {
                        Hide();

                        //戦闘に進むなら必要な演出なので待つ必要はない
                        if (startBattle == false)
                        {
                            while (IsPlaying)
                            {
                                yield return null;
                            }
                        }
                    }
                }

                public override void OnDestroy()
                {
                    // Release is started on the game manager, which is not being destroyed, so the
                    // atlas release can continue over later frames after this controller goes
                    // away.
                    cGameManager.StartCoroutine(Release());
                    base.OnDestroy();
                }

                #region 入室確認を開始します
                //*********************************************
                //入室確認を開始します
                //*********************************************
                IEnumerator ExecuteCheckEntry(Action<CheckEntry> setCheckEntry)
                {
                    //フロア情報取得
                    cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo(ParamManager.Tower.EnterableFloor);

                    //プレイヤー
                    cPlayer player = ParamManager.Player;

                    // Checks run in a fixed order, and the first failing one decides the outcome.
                    // An out-of-sync clock only triggers a sync, and this attempt ends as NG; the
                    // player has to press entry again.
                    if (ParamManager.GameServer.checkSyncTime() == false)
                    {
                        yield return SyncTime();
                    }
                    //侍がいない
                    else if (player.TowerDeck.getSamurai(0) == null)
                    {
                        // An empty leader slot is taken to mean the deck has no samurai at all.
                        GenericUI.ShowCommonDialog(Text.Get("QuestNoSamuraiTitle"), Text.Get("QuestNoSamuraiMain"), 3, false);
                    }
                    //侍ストック不足
                    else if (player.FreeSamuraiSlotCount <= 0)
                    {
                        // When the capacity dialog hands back a scene, the method stops without
                        // calling the callback, so the result stays NG and the new NextScene ends
                        // Execute's loop.
                        yield return ExecuteCapacityLimitDlg(true);
                        if (string.IsNullOrEmpty(NextScene) == false)
                            yield break;
                    }
                    //武具ストック不足
                    else if (player.FreeWeaponSlotCount <= 0)
                    {
                        yield return ExecuteCapacityLimitDlg(false);
                        if (string.IsNullOrEmpty(NextScene) == false)
                            yield break;
                    }
                    //編成コスト超過
                    else if (player.TowerDeck.Cost > player.DeckCost)
                    {
                        // The tower deck's cost must not exceed the player's deck cost limit; the
                        // same limit decides whether edits are uploaded.
                        GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3, false);
                    }
                    //APが足りない状態で回復しても足りない
                    else if (player.ApMax < floor.Life)
                    {
                        // With floor.Life 10 and ApMax 8, even a full recovery is not enough, so
                        // the shortage dialog opens with false. With ApMax 20 and Ap 5, the next
                        // branch opens it with true.
                        yield return cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, false);
                    }
                    //APが足りない
                    else if (player.Ap < floor.Life)
                    {
                        yield return cPrefabControllerHomeUIQuestStaminaShortageDlg.ExecStaminaShortageDlg(ParentScene, true);
                    }
                    //パーティ編成表示
                    else
                    {
                        //生存チェック
                        if (CheckSurvival() == false)
                        {
                            // The player waits for this dialog to close, and EDIT then makes
                            // Execute open the full party editor right away.
                            GenericUI.ShowCommonDialog(Text.Get("TowerNoSurvivalDialogTitle"), Text.Get("TowerNoSurvivalDialog"), 3, false);
                            while (GenericUI.IsShowDialog)
                            {
                                yield return null;
                            }

                            setCheckEntry(CheckEntry.EDIT);
                            yield break;
                        }

                        //バトルに進む
                        setCheckEntry(CheckEntry.OK);
                        yield break;
                    }
                    // Every branch that showed a dialog without leaving early reaches this point,
                    // waits for the dialog to close, and reports NG.
                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }

                    //進まない
                    setCheckEntry(CheckEntry.NG);
                }
                #endregion

                #region
                /// <summary>
                /// The generic menu is loaded on first use behind a loading indicator. When it
                /// closes, the kunoichi change callback runs if m_Param reports that one is needed.
                /// </summary>
                IEnumerator GenericMenu()
                {
                    if (GenericUI.IsNotExistGenericMenu)
                    {
                        GenericUI.ShowLoading(true);
                        yield return GenericUI.LoadGenericMenu();
                        GenericUI.ShowLoading(false);
                    }

                    GenericUI.ShowGenericMenu();

                    while (GenericUI.IsGenericMenuShow)
                    {
                        // Assigned on every frame while the menu is open, so the value read last
                        // wins, even an empty one.
                        NextScene = GenericUI.GetNextSceneName();
                        yield return null;
                    }

                    if (m_Param.checkChangeKunoichiFunc())
                    {
                        yield return m_Param.changeKunoichiFunc(true, false);
                    }
                }
                #endregion

                #region
                IEnumerator GenericKunoichi()
                {
                    if (GenericUI.IsNotExistGenericMenu)
                    {
                        GenericUI.ShowLoading(true);
                        yield return GenericUI.LoadGenericMenu();
                        GenericUI.ShowLoading(false);
                    }

                    GenericUI.ShowGenericMenu_OpenKunoichiList();

                    while (GenericUI.IsGenericMenuShow)
                    {
                        // Unlike GenericMenu, only a non-empty name is kept, so an earlier choice
                        // is not overwritten by an empty one.
                        var next = GenericUI.GetNextSceneName();
                        if (string.IsNullOrEmpty(next) == false)
                            NextScene = next;
                        yield return null;
                    }

                    if (m_Param.checkChangeKunoichiFunc())
                    {
                        yield return m_Param.changeKunoichiFunc(true, false);
                    }
                }
                #endregion

                #region パーティなつき度ダイアログを開始します
                //*********************************************
                //パーティなつき度ダイアログを開始します
                //*********************************************
                IEnumerator ExecuteFriendly()
                {
                    //フレンドリーを閉じる用のボタンのコライダをONにします
                    m_FriendlyClose.GetComponent<BoxCollider>().enabled = true;

                    //フレンドリーのフェードINをかける
                    m_FriendlyFade.Show();

                    //抜刀なつき度情報をセットする
                    cKunoichi kunoichi = ParamManager.Player.Kunoichi;
                    // Every thumbnail switches to intimacy display for the player's kunoichi,
                    // including empty slots.
                    foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumb)
                    {
                        thumb.setIntimacy(kunoichi);
                    }

                    SoundManager.PlaySE("se009", false, string.Empty, string.Empty);

                    //閉じるまで待つ
                    while (m_IsFriendlyClose == false)
                    {
                        // m_IsFriendlyClose is set by Update from the close button or the back
                        // button; the collider enabled above is what makes the close button
                        // tappable.
                        yield return null;
                    }

                    SoundManager.PlaySE("se003", false, string.Empty, string.Empty);

                    //なつき度の種別を元に戻す
                    foreach (cPrefabControllerCommonSamuraiThumb thumb in m_Thumb)
                    {
                        //サムライがいるなら、以前の状態に戻す
                        if (thumb.Samurai != null)
                        {
                            // Occupied thumbnails return to their normal display with the same
                            // samurai; empty ones are left as they are.
                            thumb.setSamurai(thumb.Samurai, eSamuraiThumbType.None);
                        }
                    }

                    //フレンドリーのフェードOUTをかける
                    m_FriendlyFade.Hide();

                    //フレンドリーを閉じる用のボタンのコライダをOFFにします
                    m_FriendlyClose.GetComponent<BoxCollider>().enabled = false;

                    //ボタンがタップされてたらリセットしておく
                    ClearButton();
                }
                #endregion

                #region 隊列編成ダイアログをを開始します
                //*********************************************
                //隊列編成ダイアログをを開始します
                //*********************************************
                IEnumerator EditSamurai()
                {
                    //編成を開く

                    //*******************
                    //編成画面を読み込む
                    //*******************
                    cPrefabControllerHomeUIPartyOrganizationDialog edit_samurai = new cPrefabControllerHomeUIPartyOrganizationDialog(ParentScene);

                    //全てのプレハブをロード
                    yield return edit_samurai.Create();

                    // The editor shares the map and the common menu and back buttons from m_Param,
                    // so those controls keep working while it is open.
                    edit_samurai.setBase(m_Param.map);
                    edit_samurai.MenuButton = m_Param.common.MenuControlButton;
                    edit_samurai.BackButtonControl = m_Param.common.BackControlButton;

                    cPlayer player = ParamManager.Player;

                    // Opens the whole tower deck at the current deck number in Tower mode; the
                    // main screen's items are hidden while the editor runs.
                    yield return edit_samurai.CreateDialogSamuraiAll(player.TowerCurrentDeckNo, cPrefabControllerHomeUIPartyOrganizationDialog.Type.Tower, player.TowerDeck, null);
                    yield return m_Param.HideItems();

                    yield return edit_samurai.execute();

                    if (m_Param.checkChangeKunoichiFunc())
                    {
                        yield return m_Param.changeKunoichiFunc(true, false);
                    }

                    // If the editor chose another scene, the method returns at once. Items stay
                    // hidden, m_NoHide stops Execute from hiding the screen, and the rest of this
                    // method does not run.
                    NextScene = edit_samurai.NextScene;
                    if (string.IsNullOrEmpty(NextScene) == false)
                    {
                        m_NoHide = true;
                        yield break;
                    }

                    yield return m_Param.ShowItems();
                    GenericUI.ShowConnecting(true);
                    // An offset of 0 refreshes the labels and thumbnails for the edited deck
                    // without changing the deck number.
                    yield return UpdateDeckInfo(0);

                    // The deck is sent to the server only when its cost is within the limit; an
                    // over-cost deck stays local, and the entry check later refuses it.
                    if (player.TowerDeck.Cost <= player.DeckCost)
                    {
                        yield return ParamManager.GameServer.setTowerDeck();
                    }
                    GenericUI.ShowConnecting(false);
                    edit_samurai.Destroy(true);
                }
                #endregion

                #region 隊列編成ダイアログをを開始します
                //*********************************************
                //隊列編成ダイアログをを開始します
                //*********************************************
                IEnumerator EditSamuraiOne(int slot)
                {
                    //編成を開く

                    //*******************
                    //編成画面を読み込む
                    //*******************
                    cPrefabControllerHomeUIPartyOrganizationDialog edit_samurai = new cPrefabControllerHomeUIPartyOrganizationDialog(ParentScene);

                    //全てのプレハブをロード
                    yield return edit_samurai.Create();

                    edit_samurai.setBase(m_Param.map);
                    edit_samurai.MenuButton = m_Param.common.MenuControlButton;
                    edit_samurai.BackButtonControl = m_Param.common.BackControlButton;

                    cPlayer player = ParamManager.Player;

                    // Same flow as EditSamurai, except that the editor opens on the tapped slot
                    // instead of the whole deck.
                    yield return edit_samurai.CreateDialogSamurai(1, slot, cPrefabControllerHomeUIPartyOrganizationDialog.Type.Tower, player.TowerDeck, null);
                    yield return m_Param.HideItems();

                    yield return edit_samurai.execute();

                    if (m_Param.checkChangeKunoichiFunc())
                    {
                        yield return m_Param.changeKunoichiFunc(true, false);
                    }

                    NextScene = edit_samurai.NextScene;
                    if (string.IsNullOrEmpty(NextScene) == false)
                    {
                        m_NoHide = true;
                        yield break;
                    }

                    yield return m_Param.ShowItems();

                    GenericUI.ShowConnecting(true);
                    yield return UpdateDeckInfo(0);

                    if (player.TowerDeck.Cost <= player.DeckCost)
                    {
                        yield return ParamManager.GameServer.setTowerDeck();
                    }
                    GenericUI.ShowConnecting(false);

                    edit_samurai.Destroy(true);
                }
                #endregion

                #region 侍詳細ダイアログを開始します
                //*********************************************
                //侍詳細ダイアログを開始します
                //*********************************************
                IEnumerator DetailSamurais()
                {
                    // The detail dialog is created on first use and kept for later calls; both
                    // detail methods wait for it to finish initializing.
                    if (m_DeckDetailDialog == null)
                    {
                        m_DeckDetailDialog = new cPrefabControllerHomeUIQuestDeckDetailDialog(ParentScene);
                        yield return m_DeckDetailDialog.create();
                    }

                    while (m_DeckDetailDialog.IsInitialize == false)
                    {
                        yield return null;
                    }

                    // Passes the samurai currently shown on the six thumbnails, so empty slots
                    // arrive as null entries.
                    yield return m_DeckDetailDialog.SetData(GameManager.ParamManager.Player.Kunoichi, m_Thumb.Select(x => x.Samurai).ToArray(), false);
                    yield return m_DeckDetailDialog.execute();
                }

                IEnumerator DetailSamurai(cSamurai samurai)
                {
                    if (m_DeckDetailDialog == null)
                    {
                        m_DeckDetailDialog = new cPrefabControllerHomeUIQuestDeckDetailDialog(ParentScene);
                        yield return m_DeckDetailDialog.create();
                    }

                    while (m_DeckDetailDialog.IsInitialize == false)
                    {
                        yield return null;
                    }

                    cDeck deck = ParamManager.Player.TowerDeck;
                    // Unlike DetailSamurais, this method reads seven slots, 0 through 6, straight
                    // from the tower deck instead of from the thumbnails.
                    cSamurai[] samurais = Enumerable.Range(0, 7).Select(i => deck.getSamurai(i)).ToArray();
                    yield return m_DeckDetailDialog.SetData(GameManager.ParamManager.Player.Kunoichi, samurais, false);
                    yield return m_DeckDetailDialog.execute();
                }
                #endregion

                #region フロアごとの初期化をします
                //*********************************************
                //フロアごとの初期化をします
                //*********************************************
                IEnumerator InitializeData()
                {
                    //******************
                    //初期化
                    //******************
                    cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo(ParamManager.Tower.EnterableFloor);

                    // The AP cost shown is the floor's Life value, the same value
                    // ExecuteCheckEntry compares against Ap and ApMax.
                    m_EntryAp.text = floor.Life.ToString();
                    m_FloorText.text = string.Format(Text.Get("TowerMainFloor"), floor.No);
                    // The text key pads both numbers to three digits; for example, tower ID 2 and
                    // floor 15 give "TowerHierarchy_002_015".
                    m_HierarchyTitle.text = Text.Get(string.Format("TowerHierarchy_{0:000}_{1:000}", ParamManager.Tower.ID, floor.No));
                    m_RecommendationLevel.text = string.Format(Text.Get("TowerRecommendationLevel"), floor.SamuraiLevel);
                    m_RecommendationPower.text = string.Format(Text.Get("TowerRecommendationPower"), floor.SamuraiPower);

                    //戦力、隊列ストック、腕輪ゲージ
                    yield return UpdateDeckInfo(0);
                }
                #endregion

                #region 現在のデッキ情報にあいます。
                //*********************************************
                //現在のデッキ情報にあいます。
                //*********************************************
                IEnumerator UpdateDeckInfo(int addIndex)
                {
                    cPlayer player = ParamManager.Player;
                    // The deck index wraps by one step: stepping back from 0 gives DeckMax - 1,
                    // and stepping forward from DeckMax - 1 gives 0. Any index below 0 becomes the
                    // last deck, and any index past the end becomes the first.
                    int index = player.TowerCurrentDeckNo + addIndex;
                    if (index < 0)
                        index = cTowerDeck.DeckMax - 1;
                    else if (index >= cTowerDeck.DeckMax)
                        index = 0;
                    // The new current deck is stored before player.TowerDeck is read below.
                    player.setTowerCurrentDeck(index);

                    //戦力
                    cDeck deck = player.TowerDeck;

                    //リーダースキル
                    cSamurai leader = deck.getSamurai(0);
                    // The leader is slot 0. With no leader, or a leader whose skill type is None,
                    // the label turns white with the "none" text and the detail is cleared;
                    // otherwise it shows the skill's name in yellow and its flavor text.
                    if (leader == null || leader.getLeaderSkill() == cLeaderSkillData.eType.None)
                    {
                        m_LeaderSkill.color = Color.white;
                        m_LeaderSkill.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
                        m_LeaderSkillDetail.text = string.Empty;
                    }
                    else
                    {
                        cLeaderSkillData skill = ParamManager.getLeaderSkillData(leader.getLeaderSkill());
                        m_LeaderSkill.color = Color.yellow;
                        m_LeaderSkill.text = skill.Name;
                        m_LeaderSkillDetail.text = skill.Flavor;
                    }

                    //パーティ番号
                    m_PartyNumber.spriteName = string.Format("no_t_p{0}", (index + 1));
                    m_PartyNumber.MakePixelPerfect();

                    m_CombatPower.text = deck.TotalPower.ToString();

                    //ページ
                    m_PageCursor.transform.localPosition = new Vector3(m_PageCursorWidth * index, 0, 0);

                    //サムライ
                    {
                        // Runs in two passes. First, atlases are released for thumbnails whose
                        // shown samurai is leaving, and all releases run together to completion.
                        // Then the new samurai are assigned, and atlases are loaded only for
                        // changed slots.
                        var colList = new ArrayList();
                        for (int i = 0; i < m_Thumb.Length; i++)
                        {
                            cPrefabControllerCommonSamuraiThumb thumb = m_Thumb[i];
                            cSamurai old = deck.getSamurai(i);
                            cSamurai current = thumb.Samurai;

                            // Here old is the deck's samurai for the slot and current is what the
                            // thumbnail shows. If both have ID 100, the atlas is kept. If the deck
                            // now has ID 205, the atlas is released and reloaded. If the slot is
                            // now empty, the atlas is released and the thumbnail is blanked.
                            bool is_release = (current != null && (old == null || old.ID != current.ID));
                            if (is_release)
                                cCoroutine.Pool(thumb.releaseAtlas(), colList);
                        }
                        while (cCoroutine.Run(colList))
                        {
                            yield return null;
                        }
                        {
                            cTowerDeck members = player.TowerMember;
                            colList.Clear();
                            for (int i = 0; i < m_Thumb.Length; i++)
                            {
                                cPrefabControllerCommonSamuraiThumb thumb = m_Thumb[i];
                                cSamurai old = deck.getSamurai(i);
                                cSamurai current = thumb.Samurai;

                                //編成データがあるなら
                                if (old == null == false && old.Friend == false)
                                {
                                    // The tower-run record is found by serial. The gauge is that
                                    // record's HP over the samurai's maximum: 300 of 1200 gives
                                    // 0.25.
                                    cTowerDeck.cTowerSamurai info = members.getMember(members.FindMemberIndex(old.Serial));

                                    m_HpGaugeThumb[i].SetGaugeActive(true);
                                    m_HpGaugeThumb[i].SetGauge((float)info.HP / (float)old.HPMax);

                                    thumb.setSamurai(old, eSamuraiThumbType.None);
                                    // Dead members get input mode All, and living ones get Enable.
                                    thumb.setButtonMode(info.IsDead ? eBtnInputMode.All : eBtnInputMode.Enable);

                                    bool is_load = current == null || old.ID != current.ID;
                                    if (is_load)
                                        cCoroutine.Pool(thumb.loadAtlas(), colList);

                                    // Slot 0 is flagged as leader; blank slots clear the flag
                                    // below so an earlier leader mark does not remain.
                                    if (i == 0)
                                        thumb.SetLeader(true);
                                }
                                //編成データがないなら
                                else
                                {
                                    m_HpGaugeThumb[i].SetGaugeActive(false);
                                    thumb.setBlank(false);
                                    thumb.setButtonMode(eBtnInputMode.Enable);
                                    thumb.SetLeader(false);
                                }
                            }

                            while (cCoroutine.Run(colList))
                            {
                                yield return null;
                            }
                        }
                    }
                }
                #endregion

                #region ボタンを全て解除します
                //*********************************************
                //ボタンを全て解除します
                //*********************************************
                private void ClearButton()
                {
                    // Called after a dialog, so the next pass of Execute's loop finds no pending
                    // input until Update recomputes the flags.
                    m_IsFriendly = false;
                    m_IsKunoichi = false;
                    m_IsEdit = false;
                    m_IsDetail = false;
                    m_IsLeftArrow = false;
                    m_IsRightArrow = false;
                    m_IsLeftSwipe = false;
                    m_IsRightSwipe = false;
                    m_IsEntry = false;
                    m_IsFriendlyClose = false;
                    m_IsEnemyDetailButton = false;
                }
                #endregion

                #region クエストの有効期限切れを処理します
                //*********************************************
                //クエストの有効期限切れを処理します
                //*********************************************
                IEnumerator ExecuteQuestOutOfDate()
                {
                    // The player has to close the OK dialog before the tower status is cleared;
                    // Execute then sends the screen to HomeMain.
                    GenericUI.ShowOkDialog(Text.Get("TowerQuestOutOfDateTitle"), Text.Get("TowerQuestOutOfDate"));
                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }

                    cTower.CheckAndClearStatus();
                }
                #endregion

                #region 変数全解放処理
                //*********************************************
                //変数全解放処理
                //*********************************************
                private IEnumerator Release()
                {
                    // Nothing to release if Create never ran. Null thumbnails are skipped, and all
                    // releases run together until each has finished.
                    if (m_Thumb == null)
                        yield break;

                    var colList = new ArrayList();
                    foreach (cPrefabControllerCommonSamuraiThumb obj in m_Thumb)
                    {
                        if (obj == null)
                            continue;

                        cCoroutine.Pool(obj.releaseAtlas(), colList);
                    }
                    while (cCoroutine.Run(colList))
                    {
                        yield return null;
                    }
                }
                #endregion

                #region タイム、くノ一絆情報の同期をします
                //*********************************************
                //データの同期をします
                //*********************************************
                private IEnumerator SyncTime()
                {
                    // The time sync completes before the kunoichi data is synced.
                    cGameServer server = ParamManager.GameServer;
                    yield return server.syncTime();
                    yield return server.syncKunoichi(ParamManager.Player.Kunoichi);
                }
                #endregion

                #region 容量制限ダイアログを開始します。
                /// <summary>
                /// is_samurai selects the samurai-slot or the weapon-slot version of the capacity
                /// dialog and of the store item.
                /// </summary>
                IEnumerator ExecuteCapacityLimitDlg(bool is_samurai)
                {
                    cPrefabControllerCommonUICapacityLimitDlg capacityLimitDlg = new cPrefabControllerCommonUICapacityLimitDlg(ParentScene);
                    yield return capacityLimitDlg.Create(eLayer.UI_Over);
                    yield return capacityLimitDlg.execute(is_samurai);

                    // Copied whatever the reaction, so an empty value leaves the caller's loop
                    // running.
                    NextScene = capacityLimitDlg.NextScene;

                    // Close and ToList end here. Extension syncs the store and opens the purchase
                    // dialog for the matching slot item; if the store has no such item, nothing is
                    // shown.
                    switch (capacityLimitDlg.Reaction)
                    {
                        //キャンセルの場合はそのまま
                        case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Close:
                        case cPrefabControllerCommonUICapacityLimitDlg.eReaction.ToList:
                            break;

                        //拡張の場合は、店舗に飛ぶ
                        case cPrefabControllerCommonUICapacityLimitDlg.eReaction.Extension:
                            //購入ボタンの表示/非表示の制御と商品情報を取得する。
                            cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                            yield return store_util.Sync();

                            //どのアイテムを買うか
                            cShopItemData itemdata;
                            if (is_samurai == true)
                                itemdata = store_util.getSamuraiSlotItem();
                            else
                                itemdata = store_util.getWeaponSlotItem();

                            if (itemdata != null)
                            {
                                yield return cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util, eLayer.UI_Over);
                            }
                            break;
                    }
                }
                #endregion

                #region 生存チェック
                //*********************************************
                //生存チェック
                //*********************************************
                private bool CheckSurvival()
                {
                    // Only the first four deck slots count, and empty ones are skipped. The result
                    // is true when any of those members is not dead in the tower record. With
                    // slots 0 and 2 filled and both dead, or with all four empty, it returns
                    // false.
                    cPlayer player = ParamManager.Player;
                    cTowerDeck menber = player.TowerMember;
                    cDeck deck = player.TowerDeck;

                    //サムライの取得
                    var notnull = Enumerable.Range(0, 4).Select(i => deck.getSamurai(i)).Where(x => x != null);
                    var survival = notnull.Any(x => menber.getMember(menber.FindMemberIndex(x.Serial)).IsDead == false);
                    return survival;
                }
                #endregion

                #region 敵情報ダイアログを開始します
                //*********************************************
                //敵情報ダイアログを開始します
                //*********************************************
                IEnumerator ExecuteEnemyDetail()
                {
                    //******************
                    //データ取得
                    //******************
                    //タワー情報
                    cTower tower = ParamManager.Tower;

                    //フロア情報
                    cTowerData.cFloor floor = ParamManager.TowerData.getFloorInfo(ParamManager.Tower.EnterableFloor);

                    //敵取得
                    cEnemy[] enemies = floor.EnemyParty[ParamManager.Tower.Wave].BattleEnemys;

                    //敵の並び順
                    int[] indexes = floor.EnemyParty[ParamManager.Tower.Wave].BattleIndexes;

                    // Writes the current HP onto the wave's enemy objects as HPMax minus the
                    // damage recorded for that enemy's battle index. For example, HPMax 5000 with
                    // indexes[1] = 3 and EnemyDamage[3] = 1200 gives 3800. The loop stops at the
                    // shortest of the three arrays.
                    for (int i = 0, length = Mathf.Min(enemies.Length, tower.EnemyDamage.Length, indexes.Length); i < length; i++)
                    {
                        enemies[i].HP = enemies[i].HPMax - tower.EnemyDamage[indexes[i]];
                    }

                    //***************
                    //ダイアログを開く
                    //***************
                    cPrefabControllerBattleUIEnemyDetail ed = new cPrefabControllerBattleUIEnemyDetail(ParentScene);
                    // A new dialog is built for each view and destroyed afterwards; the flags are
                    // then cleared so the tap that opened it does not fire again.
                    yield return ed.Create(enemies, eLayer.UI_Over);
                    yield return ed.execute();
                    ed.Destroy(true);
                    ClearButton();
                }
                #endregion
            }
        }
    }
}
