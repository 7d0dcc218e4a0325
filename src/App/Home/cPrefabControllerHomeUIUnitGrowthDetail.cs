/*
 * Drives the samurai detail screen. Create builds the child page controllers (status, an optional
 * resistance page, skill, profile, accessory, catalog and overlay), instantiates this controller's
 * own UI prefab and queues the portrait atlas and 3D model loads. Update polls input into m_Press
 * and pumps the load queue, while Execute, executeCatalogMode and executeProfileFull read m_Press
 * and turn it into dialogs, server calls or an exit. m_IsDialogPhase pauses that polling while a
 * dialog owns the screen. Create must finish before Execute or ExecuteForCatalog runs, and both
 * end by draining the load queue and releasing the model, voice and atlases.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.Home.MyPageStore;
using Samurai.Network;
using Samurai.Sound;
using Samurai.ThreeD;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// 侍強化詳細クラスです
    /// </summary>
    public class cPrefabControllerHomeUIUnitGrowthDetail : aPrefabController
    {
        /// <summary>
        /// The aspect constants below match these sizes: 600 by 600 gives 1, and 800 high over 640
        /// wide gives 1.25.
        /// </summary>
        private const int FigWidth = 600;
        private const int FigHeight = 600;
        private const int FigFullWidth = 640;
        private const int FigFullHeight = 800;
        private const float FigAspect = 1f;
        private const float FigFullAspect = 1.25f;
        /// <summary>
        /// These values build ActorCameraPosition and ActorCameraEulerAngle, which initialize3D
        /// writes onto the Detail3D root camera each time Create runs.
        /// </summary>
        private const float SAMURAI_CAM_POS_X = 0.72f;
        private const float SAMURAI_CAM_POS_Y = 1.2f;
        private const float SAMURAI_CAM_POS_Z = 6.25f;
        private const float SAMURAI_CAM_ROT_X = 5.67f;
        private const float SAMURAI_CAM_ROT_Y = -172.8805f;
        private const float SAMURAI_CAM_ROT_Z = 0.5696f;
        private const float ActorCameraFieldOfView = 20f;
        private const float ActorCameraNearClip = 0.3f;
        private const float ActorCameraFarClip = 400f;
        /// <summary>
        /// Multiplied into the scale argument that loadActor passes to the model loader, after the
        /// samurai's own scale has been pulled halfway toward one.
        /// </summary>
        private const float ActorScale = 1.3499999f;

        private static readonly Vector3 ActorCameraPosition = new Vector3(SAMURAI_CAM_POS_X, SAMURAI_CAM_POS_Y, SAMURAI_CAM_POS_Z);
        private static readonly Vector3 ActorCameraEulerAngle = new Vector3(SAMURAI_CAM_ROT_X, SAMURAI_CAM_ROT_Y, SAMURAI_CAM_ROT_Z);
        /// <summary>
        /// ActorLightPosition is used only when initialize3D has to create the "light" child
        /// itself. ActorPosition is where loadActor moves the model after the loader has placed it
        /// at height 100.
        /// </summary>
        private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2f);
        private static readonly Vector3 ActorPosition = new Vector3(0.2f, -0.25f, 0f);

        /// <summary>
        /// Holds the press decoded by checkButton. Each check starts by resetting it to None, but
        /// while IsDialogPhase is true the check returns before that reset, so the previous value
        /// stays until a dialog flow ends.
        /// </summary>
        private ePress m_Press;
        private cSamurai m_Samurai;
        /// <summary>
        /// Holds the samurai whose atlas is currently loaded and applied to the sprites, which can
        /// differ from m_Samurai. ReleaseThumb releases the atlas through this field and then
        /// clears it.
        /// </summary>
        private cSamurai m_LoadAtlasTargetSamurai;
        private cMbUIControlIndexer m_Indexer;
        private UICenterOnChild m_Center;
        /// <summary>
        /// Once RequestExit sets this, Update stops polling input. The load queue is still pumped.
        /// </summary>
        private bool m_RqExit;
        private bool m_IsDialogPhase;
        /// <summary>
        /// m_IsCatalogMode is true while executeCatalogMode runs, whether it was entered from the
        /// main loop or from ExecuteForCatalog. m_ExecuteCatalog is true only on the
        /// ExecuteForCatalog path, which leaves the catalog status in place when the mode ends.
        /// </summary>
        private bool m_IsCatalogMode;
        private bool m_ExecuteCatalog;
        private eDetailResult m_DetailResult;
        private cPrefabControllerHomeUIUnitGrowthDetailOver m_UIOver;
        private cPrefabControllerHomeUIUnitGrowthDetailStatus m_Status;
        private cPrefabControllerCommonUIResistance m_Resistance;
        private cPrefabControllerHomeUIUnitGrowthDetailSkill m_Skill;
        private cPrefabControllerHomeUIUnitGrowthDetailProfile m_Profile;
        private cPrefabControllerHomeUIUnitGrowthDetailAccessory m_Accessory;
        private cPrefabControllerHomeUIUnitGrowthDetailCatalogInfo m_Catalog;
        private cPrefabControllerHomeUIUnitCraftTreeDlg m_CraftTree;
        private cPrefabControllerCommonUIBackgroundSamurai m_BackgroundSamurai;
        private cPrefabControllerHomeUIUnitEquipAllConfirmDialog m_EquipAllDialog;
        private cPrefabControllerHomeUIUnitGrowthDetailStrengtheningConfirmDlg m_Strengthening;
        private cPrefabControllerHomeUIRuneSetDialog m_RuneSetDialog;
        private cMbActorControllerCommonSamurai m_SamuraiActor;
        private cSceneControllerHomeUnitGrowthDetail m_GrowthDetailScene;
        private cMbUIControlButton m_BtFig2D;
        private cMbUIControlButton m_BtFigFull;
        private cMbUIControlSwipe m_SwipeHorizontal;
        private UISprite m_SpFig2D;
        private UISprite m_SpFigFull;
        private cMbUISimpleFade m_Fig2D;
        private GameObject m_Stand;
        private cMbUISimpleFade m_FigFull;
        private cMbUIPageScroll m_mbPageScroll;
        private UILabel m_CharaName;
        private UILabel m_CharaVoice;
        private UILabel m_Illustratior;
        private UILabel m_FragCount;
        private cMbUIControlButton m_LockBtn;
        private UISprite m_LockSprite;
        private cItem m_AccessorySelect;
        /// <summary>
        /// Keeps the raw accessory press so that the CommandPopup branch can pass the exact skill
        /// button to CommandPopupExecute after checkButton has collapsed it into one ePress value.
        /// </summary>
        private cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress m_AccPress;
        /// <summary>
        /// Set at the end of Create. It gates Update's input polling and whether SetSimpleMode
        /// pushes its flag into the children.
        /// </summary>
        private bool m_IsCreated;
        private bool m_RequestQuestEntry;
        /// <summary>
        /// Makes the next PlayVoice call do nothing once, after which the flag clears itself.
        /// RequestQuestEntry sets it together with the quest entry request.
        /// </summary>
        private bool m_BlockOncePlayVoice;
        private cUIEnvironment m_Env;
        private cMbCriAtomSource m_Voice;
        private cSynthUtil m_SynthUtil;
        private cPrefabControllerHomeUIUnitGrowthDetailBase m_DetailBase;
        private UIPanel m_DetailBasePanel;
        /// <summary>
        /// The last money value seen. Execute's idle branch compares it with the player's current
        /// money and refreshes the craft tree and accessory items when they differ.
        /// EquipAllAccessory updates it after spending, so that purchase does not trigger that
        /// refresh.
        /// </summary>
        private int m_MoneyRecord;
        private cPlayer m_Player;
        /// <summary>
        /// The release check for module No019 is made once, in the constructor. When it is false,
        /// no resistance controller is created, its page is not added and every resistance call in
        /// this class is skipped.
        /// </summary>
        private bool m_ModuleRelease_Resistance;
        /// <summary>
        /// Simple mode is passed to the status, accessory and detail base controllers. It also
        /// hides the lock container, disables the catalog button, and makes Execute skip the List
        /// phase request and the No007 tutorial.
        /// </summary>
        private bool m_isSimple;
        /// <summary>
        /// Together with m_RqLoadAtlasSamurai, this lets only one loadSamuraiAtlas run at a time
        /// and applies only the most recent request.
        /// </summary>
        private bool m_IsLoadingAtlas;
        private cSamurai m_RqLoadAtlasSamurai;
        private Camera m_ActorDetailCamera;
        /// <summary>
        /// Same latest-request-wins pair as the atlas fields, used by loadActor. Here, a request
        /// that is superseded mid-load also clears the busy flag.
        /// </summary>
        private cSamurai m_RqLoadSamurai;
        private bool m_actorLoading;
        /// <summary>
        /// -1 means no slot is selected. Otherwise the value is an index into
        /// m_Accessory.Accessory, and the craft tree and attachAccessory use it.
        /// </summary>
        private int m_AccessorySelectSlot = -1;
        /// <summary>
        /// Init matches no real page, so the first onCenter call always applies a page layout.
        /// </summary>
        private ePage m_CurrentPage = ePage.Init;
        private cTapChecker m_TapChecker = new cTapChecker();
        /// <summary>
        /// Holds the pending atlas and model load coroutines. Update advances them every frame,
        /// IsLoadingResource reports whether any remain, and both exit paths wait for the list to
        /// empty before releasing the actor.
        /// </summary>
        private ArrayList m_ResourceLoadCoroutine = new ArrayList();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene">親シーン</param>
        public cPrefabControllerHomeUIUnitGrowthDetail(aSceneController parentScene) : base(parentScene)
        {
            // The parent may be another scene type. The cast then gives null, the menu delegates,
            // background and SynthUtil stay unset, and the methods that test m_GrowthDetailScene
            // return early.
            m_GrowthDetailScene = parentScene as cSceneControllerHomeUnitGrowthDetail;
            if (m_GrowthDetailScene != null)
            {
                ExecuteGenericMenuFunc = m_GrowthDetailScene.ExecuteGenericMenu;
                ResultGenericMenuFunc = m_GrowthDetailScene.CheckMenu;
                BackGround = m_GrowthDetailScene.BackGround;
                m_SynthUtil = m_GrowthDetailScene.SynthUtil;
            }
            m_Player = GameManager.ParamManager.Player;
            // Baseline for the money-change check in Execute's idle branch.
            m_MoneyRecord = m_Player.Money;
            m_ModuleRelease_Resistance = ParamManager.ManagementData.checkModuleRelease(eModuleRelease.No019);
        }

        /// <summary>
        /// 詳細の結果
        /// </summary>
        public eDetailResult Result
        {
            get
            {
                return m_DetailResult;
            }
        }

        /// <summary>
        /// ダイアログ表示中か
        /// </summary>
        public bool IsDialogPhase()
        {
            return m_IsDialogPhase;
        }

        /// <summary>
        /// ステータス
        /// </summary>
        public cPrefabControllerHomeUIUnitGrowthDetailStatus Status
        {
            get
            {
                return m_Status;
            }
        }

        /// <summary>
        /// Set from the scene in the constructor or by the caller. On a Menu press, Execute and
        /// executeCatalogMode yield the returned coroutine and then call ResultGenericMenuFunc to
        /// decide whether to leave their loop.
        /// </summary>
        public Func<IEnumerator> ExecuteGenericMenuFunc { private get; set; }

        public Func<bool> ResultGenericMenuFunc { private get; set; }

        /// <summary>
        /// While this is true, checkButton ignores left and right swipes, so the shown samurai
        /// cannot be switched. Execute sets it around catalog view.
        /// </summary>
        public bool SealSamuraiChange { get; set; }

        public cPrefabControllerCommonBackground BackGround { private get; set; }

        /// <summary>
        /// クエスト出撃のリクエスト
        /// </summary>
        public bool RequestQuestEntry
        {
            // Setting this also sets m_BlockOncePlayVoice, so the voice that loadActor would play
            // after loading is skipped once.
            set
            {
                m_RequestQuestEntry = value;
                m_BlockOncePlayVoice = value;
            }
        }

        /// <summary>
        /// Filled by the flows that can send the player to a quest: craft tree, evolution, rank-up
        /// and character quest. When both IDs are above zero after one of those flows, Execute
        /// opens the quest entry popup. The values stay readable by the caller after Execute
        /// returns.
        /// </summary>
        public int QuestID { get; private set; }

        public int QuestStageID { get; private set; }

        public eQuestDifficulty QuestStageDifficulty { get; private set; }

        /// <summary>
        /// リソース読み込み中か
        /// </summary>
        public bool IsLoadingResource
        {
            get
            {
                // True while an atlas or model load is still queued.
                return m_ResourceLoadCoroutine.Count > 0;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            // The load queue is advanced before any early return, so model and atlas loads keep
            // progressing before creation completes, during show or hide animations and after an
            // exit request.
            if (m_ResourceLoadCoroutine.Count > 0)
            {
                cCoroutine.Run(m_ResourceLoadCoroutine, 50);
            }
            // Input is polled only after Create has finished, the controller is initialized, no
            // animation is playing and no exit has been requested.
            if (!m_IsCreated)
            {
                return;
            }
            if (!IsInitialize)
            {
                return;
            }
            if (IsPlaying)
            {
                return;
            }
            if (m_RqExit)
            {
                return;
            }
            checkButton();
        }

        /// <summary>
        /// ボタン入力チェック
        /// </summary>
        private void checkButton()
        {
            // While the dialog phase flag is set, dialogs own the input and m_Press keeps its
            // previous value.
            if (IsDialogPhase())
            {
                return;
            }
            m_Press = ePress.None;

            // While the rune set dialog is running, presses reach it through its own flags instead
            // of m_Press, and the method always returns inside this block.
            if (m_RuneSetDialog.IsExecute)
            {
                if (m_Accessory != null)
                {
                    m_AccPress = m_Accessory.checkButton();
                    switch (m_AccPress)
                    {
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem1:
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem2:
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem3:
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem4:
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem5:
                        case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem6:
                            // Subtracts 29 from the accessory press value and casts the result to
                            // eRuneSlot, so each RuneItem press selects a tab slot in the open
                            // dialog. This depends on the two enums lining up at that offset.
                            eRuneSlot selectSlot = (eRuneSlot)((int)m_AccPress - 29);
                            m_RuneSetDialog.m_SelectTabSlot = selectSlot;
                            break;
                    }
                }
                // Inside the rune dialog, Back closes the dialog instead of leaving the screen,
                // and the menu button raises the dialog's own menu request.
                if (BackButton)
                {
                    m_RuneSetDialog.IsClose = true;
                    return;
                }
                if (m_DetailBase.BtnMenu)
                {
                    m_RuneSetDialog.IsMenu = true;
                    return;
                }
                return;
            }

            // The checks below run in priority order, and the first one that hits wins: lock,
            // fragment add, accessory panel, swipes, back or exit, menu, the two figures, catalog,
            // evolution, the detail toggles and finally page scrolling.
            if (m_LockBtn.SafeCheckTap())
            {
                m_Press = ePress.Lock;
                return;
            }
            if (m_Status.FragButton.Press)
            {
                m_Press = ePress.FragAdd;
                return;
            }

            // Reads the accessory panel's press once per check. Any value recognised below sets
            // m_Press, which ends the check before swipes are considered.
            if (m_Accessory != null)
            {
                m_AccPress = m_Accessory.checkButton();
                switch (m_AccPress)
                {
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem4:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem5:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpItem6:
                        // The press value minus one serves both as the selected slot and as the
                        // index used to fetch the accessory item. The AccessoryTap branch and the
                        // craft tree read both.
                        m_AccessorySelectSlot = (int)m_AccPress - 1;
                        m_AccessorySelect = m_Accessory.Accessory[m_AccessorySelectSlot];
                        m_Press = ePress.AccessoryTap;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.PowerUp:
                        m_Press = ePress.PowerUp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CharaQuest:
                        m_Press = ePress.CharaQuest;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.Weapon:
                        m_Press = ePress.WeaponTap;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.WeaponDetail:
                        m_Press = ePress.WeaponHold;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.EquipAll:
                        m_Press = ePress.EquipAll;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.EquipAllAndGradeUp:
                        m_Press = ePress.EquiqAllAndGradeUp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUp:
                        m_Press = ePress.GradeUp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.GradeUpHelp:
                        m_Press = ePress.GradeUpHelp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.LeaderSkillDetail:
                        m_Press = ePress.LeaderSkillDetail;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SkillChange:
                        m_Press = ePress.SkillChange;
                        break;
                    // All samurai skill, catalog skill and command skill buttons collapse into
                    // CommandPopup. The exact button survives in m_AccPress.
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillNormal1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillNormal2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillNormal3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillCatalog1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillCatalog2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillCatalog3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillCatalog4:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.SamuraiSkillCatalog5:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CommandSkill1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CommandSkill2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CommandSkill3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CommandSkill4:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.CommandSkill5:
                        m_Press = ePress.CommandPopup;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem1:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem2:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem3:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem4:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem5:
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneItem6:
                        // Outside the dialog, the slot is stored as TabSlot before the dialog
                        // opens. Inside the dialog, the block above writes m_SelectTabSlot to
                        // switch tabs instead.
                        eRuneSlot tabSlot = (eRuneSlot)((int)m_AccPress - 29);
                        m_RuneSetDialog.TabSlot = tabSlot;
                        m_Press = ePress.RuneSet;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneHelp:
                        m_Press = ePress.RuneHelp;
                        break;
                    case cPrefabControllerHomeUIUnitGrowthDetailAccessory.ePress.RuneSet:
                        m_Press = ePress.RuneSetDialog;
                        break;
                }
            }
            if (m_Press != ePress.None)
            {
                return;
            }

            // A left swipe moves to the next samurai and a right swipe to the previous one. Both
            // play the page-change sound here and end Execute with ChangeSamuraiNext or
            // ChangeSamuraiPrev. isSwipeEnable blocks both while a generic menu or any dialog is
            // shown.
            if (isSwipeEnable() && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Left, 0) && !SealSamuraiChange)
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
                m_Press = ePress.NextSamurai;
                return;
            }
            if (isSwipeEnable() && m_SwipeHorizontal.IsSwipe(eSwipeDirection.Right, 0) && !SealSamuraiChange)
            {
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
                m_Press = ePress.PrevSamurai;
                return;
            }
            // The back button and the detail base's exit button both map to Back.
            if (BackButton || m_DetailBase.BtnExit)
            {
                m_Press = ePress.Back;
                return;
            }
            if (m_DetailBase.BtnMenu)
            {
                m_Press = ePress.Menu;
                return;
            }
            if (m_BtFig2D.SafeCheckTap())
            {
                m_Press = ePress.FigureSmall;
                return;
            }
            if (m_BtFigFull.SafeCheckTap())
            {
                m_Press = ePress.FigureFull;
                return;
            }
            if (m_Status.CatalogButton.SafeCheckTap())
            {
                m_Press = ePress.CatalogView;
                return;
            }
            if (m_Status.EvoButton.SafeCheckTap())
            {
                m_Press = ePress.Evolve;
                return;
            }
            if (m_Status.DetailPress)
            {
                m_Press = ePress.DetailMove;
                return;
            }
            if (m_Status.DetailClose)
            {
                m_Press = ePress.DetailClose;
                return;
            }
            // Page scrolling receives input only when no other press was found in this check.
            if (isSwipeEnable())
            {
                m_mbPageScroll.CheckInputAndAction();
            }
        }

        /// <summary>
        /// ページが中央に来た時の処理
        /// </summary>
        /// <param name="obj">中央のオブジェクト</param>
        private void onCenter(GameObject obj)
        {
            // Falls back to Status when the centred object matches no page. Pages are matched by
            // object instead of by index, because each page's index shifts when the resistance
            // page is not added.
            ePage page = ePage.Status;
            GameObject pageObj = m_mbPageScroll.GetPageObj(m_mbPageScroll.CurrentIndex);
            if (pageObj != null)
            {
                // Tests for null because a page controller can be missing, for example resistance
                // when its module is not released.
                Func<aPrefabController, bool> isPage = (aPrefabController p) => p != null && p.Object == pageObj;
                if (isPage(m_Status))
                {
                    page = ePage.Status;
                }
                else if (isPage(m_Skill))
                {
                    page = ePage.Skill;
                }
                else if (isPage(m_Profile))
                {
                    page = ePage.Profile;
                }
                else if (isPage(m_Resistance))
                {
                    page = ePage.Resistance;
                }
            }
            if (m_CurrentPage == page)
            {
                return;
            }
            // Leaving the skill page closes its popup and asks it to exit. Entering it calls
            // RequestStart in the switch below.
            if (m_CurrentPage == ePage.Skill && m_Skill != null)
            {
                m_Skill.ClosePopup();
                m_Skill.RequestExit();
            }
            m_CurrentPage = page;
            // The resistance and skill pages show the model and background but hide the right-hand
            // accessory and catalog panels. Profile hides the model in favour of the 2D portrait.
            // Status, the default, also enables the catalog button unless catalog mode or simple
            // mode is on.
            switch (m_CurrentPage)
            {
                case ePage.Resistance:
                    showSamurai3DAndBackSamurai(true);
                    showSamuraiFig2DProfile(false);
                    showCatalogButton(false, false);
                    HideRightInfo();
                    break;
                case ePage.Skill:
                    showSamurai3DAndBackSamurai(true);
                    showSamuraiFig2DProfile(false);
                    showCatalogButton(false, false);
                    HideRightInfo();
                    m_Skill.RequestStart();
                    break;
                case ePage.Profile:
                    showSamurai3DAndBackSamurai(false);
                    showSamuraiFig2DProfile(true);
                    showCatalogButton(false, false);
                    break;
                default:
                    showSamurai3DAndBackSamurai(true);
                    showSamuraiFig2DProfile(false);
                    showCatalogButton(!m_IsCatalogMode && !m_isSimple, false);
                    break;
            }
        }

        /// <summary>
        /// レイヤーの初期化
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator initializeLayer()
        {
            // Creates each root layer only when it is missing, so running Create again does not
            // duplicate roots. The creations run side by side through one list.
            eLayer uiover = eLayer.UI_Over;
            eLayer layer3D = eLayer.Detail3D;
            eLayer effect = eLayer.UIEffect3D_Over;
            ArrayList coroutineList = new ArrayList();
            if (cUtility.GetRoot(layer3D, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(layer3D), coroutineList, false);
            }
            if (cUtility.GetRoot(uiover, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(uiover), coroutineList, false);
            }
            if (cUtility.GetRoot(effect, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(effect), coroutineList, false);
            }
            // Each frame, Run is called on the list, and the loop continues while it reports
            // pending work.
            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }
        }

        /// <summary>
        /// 生成を行います
        /// </summary>
        /// <param name="sam">侍</param>
        /// <returns>コルーチン</returns>
        public IEnumerator Create(cSamurai sam)
        {
            // The layers must exist first, because initialize3D looks up the Detail3D root and its
            // camera.
            yield return cGameManager.StartCoroutine(initializeLayer());
            initialize3D();

            ArrayList corList = new ArrayList();
            cResourceManager rm = ParentScene.ResourceManager;
            m_Samurai = sam;
            // Destroys the child controllers left by an earlier Create and removes them from the
            // page scroll before new ones are built.
            ReleaseObject();

            // The home and common binders are loaded and awaited up front. They are released only
            // after every child has been set up, keeping the shared assets loaded while the
            // children instantiate.
            cAssetBundleBinder homeBinder = rm.LoadBinder("UI/Home", new string[] { "UIUnitGrowthDetail", "UIUnitGrowthDetailProfile", "UIUnitGrowthDetailSkill", "UIUnitGrowthDetailStatus", "UIUnitGrowthDetailAccessory", "UIUnitAccessoryItem", "UIUnitGrowthDetailOver" });
            cCoroutine.Pool(cCoroutine.IsLoading(homeBinder, false), corList, false);
            cAssetBundleBinder commonBinder = rm.LoadBinder("UI/Common", new string[] { "UIBackgroundSamurai", "SamuraiThumb", "ItemThumb", "UICommandSkillButton", "UIHexIcon", "UISkillIcon" });
            cCoroutine.Pool(cCoroutine.IsLoading(commonBinder, false), corList, false);
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }

            // All children are constructed before any Create runs. m_UIOver and m_Status must
            // already exist when the main prefab is instantiated, because Awake reads their swipe,
            // page scroll, centring and lock controls.
            m_Profile = new cPrefabControllerHomeUIUnitGrowthDetailProfile(ParentScene, false);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance = new cPrefabControllerCommonUIResistance(ParentScene);
            }
            m_Skill = new cPrefabControllerHomeUIUnitGrowthDetailSkill(ParentScene, false);
            m_Status = new cPrefabControllerHomeUIUnitGrowthDetailStatus(ParentScene, m_SynthUtil, m_isSimple);
            m_Accessory = new cPrefabControllerHomeUIUnitGrowthDetailAccessory(ParentScene);
            m_Catalog = new cPrefabControllerHomeUIUnitGrowthDetailCatalogInfo(ParentScene);
            m_UIOver = new cPrefabControllerHomeUIUnitGrowthDetailOver(ParentScene);
            m_BackgroundSamurai = new cPrefabControllerCommonUIBackgroundSamurai(ParentScene);
            m_Strengthening = new cPrefabControllerHomeUIUnitGrowthDetailStrengtheningConfirmDlg(ParentScene, false);
            m_RuneSetDialog = new cPrefabControllerHomeUIRuneSetDialog(ParentScene);

            // Every child's Create and the main prefab load go into one list and run together. The
            // main prefab is instantiated only after that list has drained.
            eLayer itemlayer = eLayer.UI_Over;
            cCoroutine.Pool(m_Profile.Create(m_Samurai, itemlayer), corList, false);
            if (m_ModuleRelease_Resistance)
            {
                cCoroutine.Pool(m_Resistance.Create(m_Samurai, itemlayer, false, false), corList, false);
            }
            cCoroutine.Pool(m_Skill.Create(m_Samurai, itemlayer), corList, false);
            cCoroutine.Pool(m_Status.Create(m_Samurai, itemlayer), corList, false);
            cCoroutine.Pool(m_Catalog.Create(m_Samurai), corList, false);
            cCoroutine.Pool(m_Accessory.Create(m_Samurai), corList, false);
            cCoroutine.Pool(m_BackgroundSamurai.Create(), corList, false);
            cCoroutine.Pool(m_Strengthening.Create(), corList, false);
            cCoroutine.Pool(m_RuneSetDialog.Create(), corList, false);
            cCoroutine.Pool(m_UIOver.Create(), corList, false);

            cAssetBundle ab = rm.Load("UI/Home/UIUnitGrowthDetail", false);
            cCoroutine.Pool(cCoroutine.IsLoading(ab, false), corList, false);
            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
            // Instantiates the prefab under the UI layer with this controller attached, which
            // leads into Awake. The bundle is then unloaded with false, so the instantiated
            // objects stay alive.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);

            // Waits for each child's IsInitialize in turn, then for this controller's own flag,
            // before any page is added to the scroll.
            while (!m_Status.IsInitialize)
            {
                yield return null;
            }
            if (m_ModuleRelease_Resistance)
            {
                while (!m_Resistance.IsInitialize)
                {
                    yield return null;
                }
            }
            while (!m_Skill.IsInitialize)
            {
                yield return null;
            }
            while (!m_Profile.IsInitialize)
            {
                yield return null;
            }
            while (!m_Catalog.IsInitialize)
            {
                yield return null;
            }
            while (!m_Accessory.IsInitialize)
            {
                yield return null;
            }
            while (!m_BackgroundSamurai.IsInitialize)
            {
                yield return null;
            }
            while (!m_Strengthening.IsInitialize)
            {
                yield return null;
            }
            while (!m_RuneSetDialog.IsInitialize)
            {
                yield return null;
            }
            while (!m_UIOver.IsInitialize)
            {
                yield return null;
            }
            while (!IsInitialize)
            {
                yield return null;
            }

            // Pages are added in the order Status, Resistance (when released), Skill, Profile. The
            // later ChangePage(0) calls in ShowItems and executeCatalogMode therefore always land
            // on Status.
            m_mbPageScroll.AddPage(m_Status.Object, "CommonStatusTitle");
            if (m_ModuleRelease_Resistance)
            {
                m_mbPageScroll.AddPage(m_Resistance.Object, "CommonResistanceTitle");
            }
            m_mbPageScroll.AddPage(m_Skill.Object, "CommonSkillTitle");
            m_mbPageScroll.AddPage(m_Profile.Object, "CommonWeaponDetails_Detail");
            m_mbPageScroll.Reposition();

            // Pushes the stored simple-mode and catalog-button state into the new children,
            // because a SetSimpleMode call made before creation only stored the flag.
            m_BackgroundSamurai.SetPosGrowthDetail();
            m_Status.SetSimpleMode(m_isSimple);
            m_Accessory.SetSimpleMode(m_isSimple);
            CSTransform.SetSafeActive(m_Status.LockContainer, !m_isSimple);
            showCatalogButton(!m_isSimple, true);
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }

            commonBinder.Release();
            homeBinder.Release();

            applyFullView();
            // The atlas and model loads are queued, not awaited. Update advances them, and
            // m_IsCreated is set before they finish, so input starts at once.
            cCoroutine.Pool(loadSamuraiAtlas(m_Samurai), m_ResourceLoadCoroutine, false);
            cCoroutine.Pool(loadActor(m_Samurai), m_ResourceLoadCoroutine, false);
            m_IsCreated = true;
        }

        /// <summary>
        /// 侍を設定します
        /// </summary>
        /// <param name="samurai">侍</param>
        /// <returns>コルーチン</returns>
        public IEnumerator SetupSamurai(cSamurai samurai)
        {
            // Releases the previous atlas, then reconfigures every page for the new samurai. It
            // waits for the accessory to set up and load before reapplying simple mode, then
            // queues the atlas and model loads as Create does.
            ReleaseThumb();
            m_Samurai = samurai;
            m_Profile.SetupSamurai(m_Samurai);
            m_Status.SetupSamurai(m_Samurai);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.SetupSamuraiNoThumb(m_Samurai);
            }
            m_Skill.SetupSamurai(m_Samurai);
            applyLockButton();
            applyFullView();
            if (m_CraftTree != null)
            {
                m_CraftTree.ChangeSamurai(m_Samurai);
            }
            yield return cGameManager.StartCoroutine(m_Accessory.SetupSamuraiAndLoad(m_Samurai, null));
            m_Status.SetSimpleMode(m_isSimple);
            m_Accessory.SetSimpleMode(m_isSimple);
            CSTransform.SetSafeActive(m_Status.LockContainer, !m_isSimple);
            showCatalogButton(!m_isSimple, true);
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }
            cCoroutine.Pool(loadSamuraiAtlas(m_Samurai), m_ResourceLoadCoroutine, false);
            cCoroutine.Pool(loadActor(m_Samurai), m_ResourceLoadCoroutine, false);
        }

        /// <summary>
        /// カタログ表示用のステータスを設定します
        /// </summary>
        /// <param name="sam">侍</param>
        public void SetupCatalogStatus(cSamurai sam)
        {
            // Catalog view forces non-simple mode, catalog mode and an open detail on the status
            // page, hides the lock container and disables the catalog button. It then fills every
            // page with the given samurai, which may differ from m_Samurai.
            m_Status.SetSimpleMode(false);
            m_Status.SetCatalogMode(true);
            CSTransform.SetSafeActive(m_Status.LockContainer, false);
            m_Status.OpenDetail();
            showCatalogButton(false, true);
            m_BackgroundSamurai.SetPosGrowthDetail();
            m_Accessory.SetCatalogMode(true);
            m_Profile.SetupSamurai(sam);
            m_Status.SetupSamurai(sam);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.SetupSamuraiNoThumb(sam);
            }
            m_Skill.SetupSamurai(sam);
            m_Accessory.SetupSamurai(sam);
            setFullViewInfo(sam);
        }

        /// <summary>
        /// カタログ表示用のステータスを終了します
        /// </summary>
        /// <param name="sam">侍</param>
        public void FinishCatalogStatus(cSamurai sam)
        {
            // Reverses SetupCatalogStatus. It closes the detail, restores the lock container,
            // re-enables the catalog button only when Status is the current page, then refills the
            // pages with the given samurai.
            m_Status.SetSimpleMode(false);
            m_Status.SetCatalogMode(false);
            CSTransform.SetSafeActive(m_Status.LockContainer, true);
            m_Status.CloseDetail();
            showCatalogButton(m_CurrentPage == ePage.Status, true);
            m_BackgroundSamurai.SetPosGrowthDetail();
            m_Accessory.SetCatalogMode(false);
            m_Profile.SetupSamurai(sam);
            m_Status.SetupSamurai(sam);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.SetupSamuraiNoThumb(sam);
            }
            m_Skill.SetupSamurai(sam);
            m_Accessory.SetupSamurai(sam);
            setFullViewInfo(sam);
        }

        /// <summary>
        /// シンプルモードを設定します
        /// </summary>
        /// <param name="isSimple">シンプルモード</param>
        public void SetSimpleMode(bool isSimple)
        {
            // The flag is always stored. Children receive it only after Create has finished;
            // before that, Create and SetupSamurai apply the stored value later.
            m_isSimple = isSimple;
            if (m_IsCreated)
            {
                m_Status.SetSimpleMode(isSimple);
                m_Accessory.SetSimpleMode(isSimple);
                CSTransform.SetSafeActive(m_Status.LockContainer, !m_isSimple);
                m_DetailBase.SetSimpleMode(isSimple);
                showCatalogButton(!isSimple, true);
            }
        }

        private void applyFullView()
        {
            setFullViewInfo(m_Samurai);
        }

        private void setFullViewInfo(cSamurai sam)
        {
            // A null samurai leaves the previous name, voice actor and illustrator labels in
            // place.
            if (sam != null)
            {
                m_CharaName.text = sam.Name;
                m_CharaVoice.text = sam.Data.VoiceActor;
                m_Illustratior.text = sam.Data.Illustrator;
            }
        }

        public override void Awake()
        {
            // Runs when Create instantiates the main prefab. It looks up the named indexer
            // components, borrows the swipe, page scroll, centring and lock controls owned by
            // m_UIOver and m_Status, and subscribes onCenter to centring changes.
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Center = m_UIOver.CenterOnChild;
            m_BtFig2D = m_Indexer.getComponent<cMbUIControlButton>("Fig2D");
            m_BtFigFull = m_Indexer.getComponent<cMbUIControlButton>("FigFull");
            m_SpFig2D = m_Indexer.getComponent<UISprite>("Fig2D");
            m_SpFigFull = m_Indexer.getComponent<UISprite>("FigFull");
            m_Fig2D = m_Indexer.getComponent<cMbUISimpleFade>("Fig2DBase");
            m_FigFull = m_Indexer.getComponent<cMbUISimpleFade>("FigFullBase");
            m_Stand = m_Indexer.getGameObject("Stand");
            m_CharaName = m_Indexer.getComponent<UILabel>("CharaName");
            m_CharaVoice = m_Indexer.getComponent<UILabel>("CharaVoice");
            m_Illustratior = m_Indexer.getComponent<UILabel>("Illustrator");
            m_FragCount = m_Indexer.getComponent<UILabel>("FragCount");
            m_SwipeHorizontal = m_UIOver.SwipeHorizontal;
            m_LockBtn = m_Status.LockBtn;
            m_LockSprite = m_Status.LockSprite;
            m_mbPageScroll = m_UIOver.PageScroll;
            m_Center.onCenter = onCenter;

            // Both figure fades are activated but hidden at once, so later Show and Hide calls
            // start from a hidden state.
            CSTransform.SetSafeActive(m_Fig2D.gameObject, true);
            m_Fig2D.HideForce();
            CSTransform.SetSafeActive(m_FigFull.gameObject, true);
            m_FigFull.HideForce();

            applyLockButton();
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// 侍アトラスの読み込み
        /// </summary>
        /// <param name="sam">侍</param>
        /// <returns>コルーチン</returns>
        private IEnumerator loadSamuraiAtlas(cSamurai sam)
        {
            // Example: load A starts, then B is requested and waits in the loop below. When A's
            // load returns, the pending request is B, so A skips applying sprites, clears the busy
            // flag, and B proceeds. If C is requested before B starts, B leaves at the reference
            // check.
            m_RqLoadAtlasSamurai = sam;
            while (m_IsLoadingAtlas)
            {
                yield return null;
            }
            if (!ReferenceEquals(m_RqLoadAtlasSamurai, sam))
            {
                yield break;
            }
            m_IsLoadingAtlas = true;
            // Releases the previous atlas before loading, and records the target so ReleaseThumb
            // can release it later even if a newer request wins.
            ReleaseThumb();
            m_LoadAtlasTargetSamurai = sam;
            yield return cGameManager.StartCoroutine(m_LoadAtlasTargetSamurai.loadAtlas(false));
            // Sprites are applied only when this request is still the latest.
            if (ReferenceEquals(m_RqLoadAtlasSamurai, sam))
            {
                applySamuraiSprite();
            }
            m_IsLoadingAtlas = false;
        }

        private void ReleaseObject()
        {
            // Pages are removed from the page scroll before they are destroyed. The catalog,
            // accessory, craft tree, overlay and background controllers are destroyed without a
            // scroll removal. Each field is nulled so later null checks treat the controller as
            // gone.
            if (m_Profile != null)
            {
                m_mbPageScroll.RemovePage(m_Profile.Object);
                m_Profile.Destroy(true);
                m_Profile = null;
            }
            if (m_Status != null)
            {
                m_mbPageScroll.RemovePage(m_Status.Object);
                m_Status.Destroy(true);
                m_Status = null;
            }
            if (m_Resistance != null)
            {
                m_mbPageScroll.RemovePage(m_Resistance.Object);
                m_Resistance.Destroy(true);
                m_Resistance = null;
            }
            if (m_Skill != null)
            {
                m_mbPageScroll.RemovePage(m_Skill.Object);
                m_Skill.Destroy(true);
                m_Skill = null;
            }
            if (m_Catalog != null)
            {
                m_Catalog.Destroy(true);
                m_Catalog = null;
            }
            if (m_Accessory != null)
            {
                m_Accessory.Destroy(true);
                m_Accessory = null;
            }
            if (m_CraftTree != null)
            {
                m_CraftTree.Destroy(true);
                m_CraftTree = null;
            }
            if (m_UIOver != null)
            {
                m_UIOver.Destroy(true);
                m_UIOver = null;
            }
            if (m_BackgroundSamurai != null)
            {
                m_BackgroundSamurai.Destroy(true);
                m_BackgroundSamurai = null;
            }
            ReleaseThumb();
        }

        private void ReleaseThumb()
        {
            // The background sprite drops its atlas reference before the atlas itself is released.
            if (m_BackgroundSamurai != null)
            {
                m_BackgroundSamurai.setAtlas(null);
            }
            if (m_LoadAtlasTargetSamurai != null)
            {
                m_LoadAtlasTargetSamurai.releaseAtlas();
                m_LoadAtlasTargetSamurai = null;
            }
        }

        public override void OnDestroy()
        {
            // Destroys the children first, then the model. ReleaseActor also unloads unused
            // assets.
            ReleaseObject();
            ReleaseActor();
        }

        private bool isSwipeEnable()
        {
            // Swiping and page scrolling are turned off while a generic menu, a common dialog or
            // this controller's own dialog phase is active.
            if (GenericUI.IsGenericMenuShow || GenericUI.IsShowDialog || IsDialogPhase())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// デバッグ表示
        /// </summary>
        /// <param name="pc">デバッグUI</param>
        private void DebugCallback(cPrefabControllerGenericUIDebug pc)
        {
            if (m_Samurai == null)
            {
                return;
            }
            // Builds the debug text from the experience value, then one line per command from
            // Command2 up to the maximum, stopping at the first empty command.
            string text = "EXP:" + m_Samurai.Exp;
            for (int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
            {
                if (m_Samurai.Command[i] == null)
                {
                    break;
                }
                text = text + "\nCOMEXP:" + m_Samurai.Command[i].Exp;
            }
            pc.SetText(text);
        }

        #region 実行
        /// <summary>
        /// 侍詳細の実行を行います
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator Execute()
        {
            // ベンチマーク
            Samurai.SDebug.cLoadCheck check = new Samurai.SDebug.cLoadCheck(eTTY.UI);
            check.TimeLog("samurai detail load start!");

            // ジェネリックUIにデバック情報渡し
            GenericUI.SetDebugTextCallback(this.DebugCallback);

            // The quest target and the result are cleared on every run, so the caller sees only
            // values produced by this run.
            QuestID = 0;
            QuestStageID = 0;
            QuestStageDifficulty = eQuestDifficulty.Normal;
            m_DetailResult = eDetailResult.None;

            m_IsDialogPhase = false;

            // The List phase request is made only outside simple mode.
            if (!m_isSimple)
            {
                cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.List;
            }
            //開始処理
            Show(0);
            ShowItems();
            showSamurai3DAndBackSamurai(true);

            check.TimeLog("samurai detail load end");

            GenericUI.FadeIn(0);

            // Tutorial part No007 runs only outside simple mode and while its flag is unset. The
            // accessory panel is applied first so the tutorial shows the current state.
            if (!m_isSimple && !cPrefabControllerCommonUITutorial.checkPartTutorialFlag(ePartTutorial.No007))
            {
                m_Accessory.Apply(false);
                yield return cGameManager.StartCoroutine(Samurai.App.Common.cPrefabControllerCommonUITutorial.execute(ParentScene, ePartTutorial.No007));
            }

            //おしらせ表示
            cGameManager gameMng = cGameManager.GetInstance();
            if (gameMng.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }

            // クエスト解禁表示
            if (GameManager.ParamManager.CheckNeedQuestOpenExec)
            {
                yield return cGameManager.StartCoroutine(GameManager.ParamManager.QuestOpenExec(ParentScene));
            }

            m_DetailResult = eDetailResult.None;
            bool loop = true;

            // These caller flags let the loop re-enter a flow without a press: an accessory slot
            // (0 or more), the fragment rank-up, or evolution. They are set here from a resumed
            // quest entry, and by the branches below when the quest popup closes without a scene
            // change.
            int callerAccessorySlot = -1;
            bool callerGradeUp = false;
            bool callerEvolution = false;

            cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
            // When the screen opens with RequestQuestEntry and a stored quest ID, the quest entry
            // popup opens first. Example: the stored Caller is UnitDetailRankup and the popup is
            // closed in place; callerGradeUp is then set and the loop's first pass opens the
            // fragment flow. If the popup leads to a quest or another scene, loop becomes false
            // and the main loop never runs.
            if (m_RequestQuestEntry && resultParam.QuestID > 0)
            {
                m_RequestQuestEntry = false;

                bool cancelQuestEntry = false;
                if (!resultParam.CancelQuestEntry)
                {
                    QuestID = resultParam.QuestID;
                    QuestStageID = resultParam.QuestID;
                    QuestStageDifficulty = resultParam.Difficulty;
                    yield return cGameManager.StartCoroutine(executeQuestEntry(delegate (bool x) { cancelQuestEntry = x; }, resultParam.Caller));
                }
                // The CancelQuestEntry flag is consumed once. When it was set, the popup is
                // skipped and cancelQuestEntry stays false, so the caller's flow resumes directly.
                resultParam.CancelQuestEntry = false;
                if (cancelQuestEntry)
                {
                    loop = false;
                }
                else
                {
                    if (resultParam.Caller == eQuestEntryCaller.UnitDetailRankup)
                    {
                        callerGradeUp = true;
                    }
                    else if (resultParam.Caller == eQuestEntryCaller.UnitDetailAccessory)
                    {
                        callerAccessorySlot = resultParam.CallerAccessorySlot;
                    }
                    else if (resultParam.Caller == eQuestEntryCaller.UnitDetailEvolution)
                    {
                        callerEvolution = true;
                    }
                }
                yield return null;
            }

            bool isSkillClose = false;

            while (loop)
            {
                m_TapChecker.Update();

                // Forcing None while a resumed accessory or rank-up flow is pending keeps menu,
                // back and the other press branches from running before that flow.
                if (callerGradeUp || callerAccessorySlot >= 0)
                {
                    m_Press = ePress.None;
                }
                ///////////////////////////////////////////////////////////////////////////////////
                //メニュー呼出
                ///////////////////////////////////////////////////////////////////////////////////
                if (m_Press == ePress.Menu && ExecuteGenericMenuFunc != null)
                {
                    // Yields the generic menu coroutine, then ends the loop only if the menu
                    // result asks for it.
                    yield return ExecuteGenericMenuFunc();

                    if (ResultGenericMenuFunc != null && ResultGenericMenuFunc())
                    {
                        loop = false;
                    }
                }
                else if (m_Press == ePress.Back)
                {
                    loop = false;
                }
                else if (m_Press == ePress.CharaQuest)
                {
                    // Reads the character quest from the rarity-max data. Zero means there is
                    // none, and the press then does nothing. Otherwise the method resets the
                    // stored quest entry result, the quest select statics and the capacity-limit
                    // caller, and ends with that quest set as both IDs at Normal difficulty.
                    cSamuraiData samdata = cSamurai.GetRareMaxSamuraiData(m_Samurai.Data);
                    int specialCommandQuest = samdata.SpecialCommandQuest;
                    if (specialCommandQuest != 0)
                    {
                        resultParam.Reset();

                        cSceneControllerHomeQuestSelect.InitializeStaticComponent();
                        cSceneControllerHomeUnitGrowthDetail.Prop.CapacityLimitDialogCaller = null;

                        loop = false;
                        QuestID = specialCommandQuest;
                        QuestStageID = specialCommandQuest;
                        QuestStageDifficulty = eQuestDifficulty.Normal;
                    }
                }
                else if (m_Press == ePress.Lock)
                {
                    yield return cGameManager.StartCoroutine(executeLockChange());
                }
                else if (m_Press == ePress.NextSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiNext;
                    loop = false;
                }
                else if (m_Press == ePress.PrevSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiPrev;
                    loop = false;
                }
                else if (m_Press == ePress.DetailMove)
                {
                    m_Status.ChangeDetail();
                    m_Press = ePress.None;
                }
                else if (m_Press == ePress.DetailClose)
                {
                    m_Status.CloseDetail();
                    m_Press = ePress.None;
                }
                else if (m_Press == ePress.CatalogView)
                {
                    // Catalog view runs with samurai switching sealed. Afterwards the loop ends if
                    // the generic menu result says so, which catalog mode's own Menu branch can
                    // produce.
                    SealSamuraiChange = true;
                    yield return executeCatalogMode();
                    SealSamuraiChange = false;
                    loop = !ResultGenericMenuFunc();
                }
                else if (m_Press == ePress.AccessoryTap || callerAccessorySlot >= 0)
                {
                    // Records the full-equip state before the craft tree opens, so the rune-open
                    // notice below fires only when this action completed the set.
                    bool beforeSetFullEquip = m_Samurai.isEquipComp;

                    // A pending callerAccessorySlot reopens the craft tree on that slot with its
                    // material view open, then the flag is cleared. A fresh tap uses the slot
                    // chosen in checkButton.
                    bool requestDetailCalled = callerAccessorySlot >= 0;
                    if (requestDetailCalled)
                    {
                        m_AccessorySelectSlot = callerAccessorySlot;
                        m_AccessorySelect = m_Accessory.Accessory[m_AccessorySelectSlot];
                        callerAccessorySlot = -1;
                    }

                    yield return cGameManager.StartCoroutine(execCraftTreeDialog(requestDetailCalled));

                    m_Accessory.UpdateAllEquipButton();
                    //クエスト遷移処理
                    if (QuestID > 0 && QuestStageID > 0)
                    {
                        // The craft tree copies its quest target into QuestID and QuestStageID.
                        // Leaving for a quest stores the slot and material index 0 in the result
                        // and ends the loop. Closing the popup sets callerAccessorySlot, and
                        // continue skips the rest, so the next pass reopens the craft tree on the
                        // same slot.
                        bool cancelQuestEntry = false;
                        yield return cGameManager.StartCoroutine(executeQuestEntry(delegate (bool x) { cancelQuestEntry = x; }, eQuestEntryCaller.UnitDetailAccessory));
                        if (cancelQuestEntry)
                        {
                            resultParam.CallerAccessorySlot = m_AccessorySelectSlot;
                            resultParam.CallerMaterialIndex = 0;

                            loop = false;
                        }
                        else
                        {
                            callerAccessorySlot = m_AccessorySelectSlot;
                            continue;
                        }
                    }
                    // The rune-open notice appears only when the equip count is 11, the set is
                    // complete now, and it was not complete before this action.
                    if (m_Samurai.EquipCompCount == 11 && m_Samurai.isEquipComp && !beforeSetFullEquip)
                    {
                        yield return cGameManager.StartCoroutine(GradeupOpenRune());
                    }
                    m_Skill.SetSamurai(m_Samurai);
                }
                else if (m_Press == ePress.FigureSmall && m_CurrentPage == ePage.Profile)
                {
                    yield return cGameManager.StartCoroutine(executeProfileFull());
                }
                else if (m_Press == ePress.PowerUp)
                {
                    yield return cGameManager.StartCoroutine(ExecuteStrengthening());
                }
                else if (m_Press == ePress.Evolve || callerEvolution)
                {
                    // The evolution flag is consumed first. The quest popup handling mirrors the
                    // accessory branch: leaving for a quest ends the loop, and closing the popup
                    // sets callerEvolution again so continue reruns the evolution dialog.
                    callerEvolution = false;
                    yield return cGameManager.StartCoroutine(ExecuteEvolution());
                    //クエスト遷移処理
                    if (QuestID > 0 && QuestStageID > 0)
                    {
                        bool cancelQuestEntry = false;
                        yield return cGameManager.StartCoroutine(executeQuestEntry(delegate (bool x) { cancelQuestEntry = x; }, eQuestEntryCaller.UnitDetailEvolution));
                        if (cancelQuestEntry)
                        {
                            loop = false;
                        }
                        else
                        {
                            callerEvolution = true;
                            continue;
                        }
                    }
                }
                else if (m_Press == ePress.GradeUpHelp)
                {
                    // The help dialog runs under the dialog phase so input polling pauses while it
                    // is open.
                    m_IsDialogPhase = true;
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonWebDetailDialog.Execute(ParentScene, cPrefabControllerCommonWebDetailDialog.InfoId.GradeUpHelp));
                    m_IsDialogPhase = false;
                }
                else if (m_Press == ePress.GradeUp)
                {
                    // The confirm dialog is loaded before ExecuteGradeUp, which reuses
                    // m_EquipAllDialog, and is destroyed afterwards.
                    yield return LoadEquipAndGradeUpDialog();
                    yield return cGameManager.StartCoroutine(ExecuteGradeUp());
                    ReleaseEquipAndGradeUpDialog();
                }
                else if (m_Press == ePress.LeaderSkillDetail)
                {
                    m_Accessory.ClosePopup();
                    yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitLeaderSkillDialog.Execute(m_Samurai, ParentScene));
                }
                else if (m_Press == ePress.SkillChange)
                {
                    m_IsDialogPhase = true;
                    m_Accessory.ClosePopup();
                    // The skill change dialog receives a callback that reapplies the accessory
                    // panel.
                    yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitEquipSkillDialog.Execute(ParentScene, m_Samurai, () =>
                    {
                        m_Accessory.Apply(false);
                    }));
                    m_IsDialogPhase = false;
                }
                else if (m_Press == ePress.WeaponTap)
                {
                    // Asks the scene for the Equipment phase and leaves the loop.
                    cSceneControllerHomeUnitGrowthDetail.Prop.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Equipment;
                    loop = false;
                }
                else if (m_Press == ePress.WeaponHold)
                {
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(ParentScene, m_Samurai.getWeapon(), eLayer.UI_Over));
                }
                else if (m_Press == ePress.FragAdd || callerGradeUp)
                {
                    // Accessory buttons are disabled during the rank-up flow and re-enabled on
                    // each exit path except continue, where the next pass disables them again.
                    callerGradeUp = false;
                    m_Accessory.ButtonEnable(false);
                    yield return cGameManager.StartCoroutine(ExecuteFragAdd());
                    //クエスト遷移処理
                    if (QuestID > 0 && QuestStageID > 0)
                    {
                        bool cancelQuestEntry = false;
                        yield return cGameManager.StartCoroutine(executeQuestEntry(delegate (bool x) { cancelQuestEntry = x; }, eQuestEntryCaller.UnitDetailRankup));
                        if (cancelQuestEntry)
                        {
                            resultParam.CallerMaterialIndex = 0;

                            loop = false;
                            m_Accessory.ButtonEnable(true);
                        }
                        else
                        {
                            callerGradeUp = true;
                            continue;
                        }
                    }
                    else
                    {
                        m_Accessory.ButtonEnable(true);
                    }
                }
                else if (m_Press == ePress.EquipAll)
                {
                    // Uses the same before-and-after full-equip check as the AccessoryTap branch.
                    // EquipAllAccessory itself destroys the dialog loaded here and loads a new
                    // one.
                    yield return cGameManager.StartCoroutine(LoadEquipAndGradeUpDialog());
                    bool luck = m_Samurai.isEquipComp;
                    yield return cGameManager.StartCoroutine(EquipAllAccessory());
                    ReleaseEquipAndGradeUpDialog();

                    if (m_Samurai.EquipCompCount == 11 && m_Samurai.isEquipComp && !luck)
                    {
                        yield return cGameManager.StartCoroutine(GradeupOpenRune());
                    }
                    m_Skill.SetSamurai(m_Samurai);
                    if (GameManager.Notice.Check())
                    {
                        yield return GameManager.Notice.Execute();
                    }
                }
                else if (m_Press == ePress.EquiqAllAndGradeUp)
                {
                    yield return cGameManager.StartCoroutine(LoadEquipAndGradeUpDialog());
                    yield return cGameManager.StartCoroutine(EquipAllAndGradeUp());
                    ReleaseEquipAndGradeUpDialog();
                }
                else if (m_Press == ePress.CommandPopup)
                {
                    // Runs the popup for the exact button stored in m_AccPress. The tap checker is
                    // cleared so the tap that opened the popup does not count as a closing tap.
                    yield return cGameManager.StartCoroutine(m_Accessory.CommandPopupExecute(m_AccPress));
                    m_TapChecker.Clear();
                    isSkillClose = false;
                }
                else
                {
                    // Closing the popup takes two steps: a tap seen in the idle branch sets
                    // isSkillClose, and the next pass that reaches this else block closes the
                    // popup. That check comes before the rune branches, so such a pass only closes
                    // the popup.
                    if (isSkillClose)
                    {
                        m_Accessory.ClosePopup();
                        m_TapChecker.Clear();
                        isSkillClose = false;
                    }
                    else
                    {
                        if (m_Press == ePress.RuneHelp)
                        {
                            m_IsDialogPhase = true;
                            yield return cGameManager.StartCoroutine(cPrefabControllerCommonWebDetailDialog.Execute(ParentScene, cPrefabControllerCommonWebDetailDialog.InfoId.RuneHelp));
                            m_IsDialogPhase = false;
                        }
                        else if (m_Press == ePress.RuneSetDialog)
                        {
                            yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIRuneSetBonus.Execute(ParentScene, m_Samurai));
                        }
                        else if (m_Press == ePress.RuneSet)
                        {
                            yield return cGameManager.StartCoroutine(ExecuteRuneSet());
                            loop = !ResultGenericMenuFunc();
                        }
                        else
                        {
                            // When the player's money has changed since the last record, for
                            // example after a store purchase, the craft tree and accessory items
                            // are refreshed and the new value is recorded. A tap on the same pass
                            // is left for a later pass.
                            if (m_MoneyRecord != m_Player.Money)
                            {
                                if (m_CraftTree != null)
                                {
                                    m_CraftTree.ShowUpdate();
                                }

                                if (m_Accessory != null)
                                {
                                    m_Accessory.RequestApplyAccessoryItem();
                                }

                                m_MoneyRecord = m_Player.Money;
                            }
                            else if (m_TapChecker.Tap)
                            {
                                isSkillClose = true;
                                m_TapChecker.Clear();
                            }
                        }
                    }
                }
                // The accessory controller's Execute runs on every pass, after the press handling.
                m_Accessory.Execute();
                yield return null;
            }

            Debug.Log("GrowthDetail Close");

            // Teardown order: stop the voice, fade out unless already faded, hide the pages, wait
            // for the accessory to finish, then drain the load queue so no model arrives after
            // release. After that it releases the actor, the cue sheet loaded by loadActor for B07
            // samurai, the accessory atlas and the portrait atlas.
            StopVoice();
            GenericUI.HideLineMessage();
            if (GenericUI.IsNotCalledFadeOut)
            {
                GenericUI.FadeOut(0);
            }
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }

            if (m_Accessory != null)
            {
                m_Accessory.RequestExit();
            }
            showSamurai3DAndBackSamurai(false);
            HideItems();
            Hide(0f);

            while (!m_Accessory.ExecOver)
            {
                yield return null;
            }
            while (IsLoadingResource)
            {
                yield return null;
            }
            ReleaseActor();
            StopVoice();
            if (m_Samurai.Data.FeedType == eFeedType.B07)
            {
                SoundManager.ReleaseCueSheetImmediate(m_Samurai.Data.CueSheetName);
            }
            yield return cGameManager.StartCoroutine(m_Accessory.ReleaseAtlas());
            ReleaseThumb();

            GenericUI.ClearDebugTextCallback();
        }
        /// <summary>
        /// UIを退避します
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator escapeUI()
        {
            // Passed to the quest entry popup, together with recoveryUI, so the popup can hide and
            // later restore the detail screen and model.
            HideItems();
            showSamurai3DAndBackSamurai(false);
            m_SamuraiActor.Hide();
            m_BackgroundSamurai.SafeHide(0f);
            SafeHide(0f);
            while (IsPlaying)
            {
                yield return null;
            }
        }
        /// <summary>
        /// UIを復帰します
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator recoveryUI()
        {
            m_BackgroundSamurai.SafeShow(0f);
            showSamurai3DAndBackSamurai(true);
            m_SamuraiActor.Show();
            Show(0f);
            ShowItems(0);
            while (IsPlaying)
            {
                yield return null;
            }
        }
        /// <summary>
        /// クエスト出撃の実行
        /// </summary>
        /// <param name="sceneChange">シーン遷移するかの通知</param>
        /// <param name="caller">呼び出し元</param>
        /// <returns>コルーチン</returns>
        private IEnumerator executeQuestEntry(Action<bool> sceneChange, eQuestEntryCaller caller)
        {
            // Saves the previous dialog phase and restores it at the end, so calls made from
            // inside another dialog flow do not turn input back on early.
            bool old = m_IsDialogPhase;
            m_IsDialogPhase = true;
            m_DetailBase.SafeHide(0f);

            cQuestEntryResultParam resultParam = ParamManager.QuestEntryResult;
            cFriend friend = resultParam.Friend;
            cPrefabControllerHomeUIPopupQuestEntryMain ui = new cPrefabControllerHomeUIPopupQuestEntryMain(ParentScene, true);
            ui.EscapeUIFunc = escapeUI;
            ui.RecoveryUIFunc = recoveryUI;
            yield return ui.Create(QuestStageID, QuestStageDifficulty, null, friend);
            yield return ui.Execute(QuestStageID);

            // Going to a quest calls sceneChange(true), fades out, and records the caller, target,
            // friend, wave flag and campaign in the stored result with GotoQuest true. The caller
            // value lets Execute resume the right flow when the screen reopens. SafeSceneChange
            // does the same with GotoQuest false and the popup's NextScene.
            if (ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToQuest || ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest)
            {
                sceneChange(true);
                if (GenericUI.IsNotCalledFadeOut)
                {
                    GenericUI.FadeOut(0f);
                    yield return new WaitWhile(() => GenericUI.IsFadePlaying);
                }
                bool isWave = ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.ToWaveQuest;
                resultParam.Reset();
                resultParam.Caller = caller;
                resultParam.QuestID = QuestStageID;
                resultParam.Difficulty = QuestStageDifficulty;
                resultParam.Friend = ui.Friend;
                resultParam.WaveMode = isWave;
                resultParam.NeedRecovery = true;
                resultParam.GotoQuest = true;
                resultParam.NextScene = string.Empty;
                resultParam.ApCampaignID = ui.ApCampaignID;
            }
            else if (ui.Result == cPrefabControllerHomeUIPopupQuestEntryMain.eResult.SafeSceneChange)
            {
                sceneChange(true);
                if (GenericUI.IsNotCalledFadeOut)
                {
                    GenericUI.FadeOut(0f);
                    yield return new WaitWhile(() => GenericUI.IsFadePlaying);
                }
                resultParam.Reset();
                resultParam.Caller = caller;
                resultParam.QuestID = QuestStageID;
                resultParam.Difficulty = QuestStageDifficulty;
                resultParam.Friend = ui.Friend;
                resultParam.NeedRecovery = true;
                resultParam.GotoQuest = false;
                resultParam.NextScene = ui.NextScene;
                resultParam.ApCampaignID = ui.ApCampaignID;
            }
            else
            {
                // When the popup is cancelled, the quest target is cleared so the caller's loop
                // does not reopen the popup. The chosen friend is kept, the status and equip
                // buttons are refreshed, and the detail base is shown again.
                QuestID = 0;
                QuestStageID = 0;
                sceneChange(false);
                resultParam.Friend = ui.Friend;
                ApplyStatus(false, false);
                m_Accessory.UpdateAllEquipButton();
                m_DetailBase.Show(0f);
            }
            m_IsDialogPhase = old;
            ui.Destroy(true);
            ui = null;
        }
        /// <summary>
        /// クエスト進行・侍強化（レアリティ）詳細クラスの実行を行います
        /// </summary>
        /// <returns>コルーチン</returns>
        public IEnumerator ExecuteForCatalog()
        {
            // Runs catalog mode as the whole session, without the main loop. The flag stops
            // executeCatalogMode from reverting the catalog status on the way out.
            m_ExecuteCatalog = true;

            // ジェネリックUIにデバック情報渡し
            GenericUI.SetDebugTextCallback(this.DebugCallback);

            QuestID = 0;
            QuestStageID = 0;
            QuestStageDifficulty = eQuestDifficulty.Normal;
            m_DetailResult = eDetailResult.None;

            m_IsDialogPhase = false;

            //開始処理
            Show(0);
            ShowItems();
            showSamurai3DAndBackSamurai(true);

            m_DetailResult = eDetailResult.None;

            // The teardown after catalog mode mirrors Execute's: fade, hide, wait for the
            // accessory and the load queue, then release the actor, the cue sheet and the atlases.
            yield return executeCatalogMode();
            StopVoice();

            GenericUI.HideLineMessage();
            if (GenericUI.IsNotCalledFadeOut)
            {
                GenericUI.FadeOut(0);
                yield return new WaitWhile(() => GenericUI.IsFadePlaying);
            }
            if (m_Accessory != null)
            {
                m_Accessory.RequestExit();
            }
            showSamurai3DAndBackSamurai(false);
            HideItems();
            Hide(0);

            while (!m_Accessory.ExecOver)
            {
                yield return null;
            }
            while (IsLoadingResource)
            {
                yield return null;
            }
            ReleaseActor();
            StopVoice();
            if (m_Samurai.Data.FeedType == eFeedType.B07)
            {
                SoundManager.ReleaseCueSheetImmediate(m_Samurai.Data.CueSheetName);
            }
            yield return cGameManager.StartCoroutine(m_Accessory.ReleaseAtlas());
            ReleaseThumb();

            GenericUI.ClearDebugTextCallback();
            m_ExecuteCatalog = false;
        }
        /// <summary>
        /// 合成ダイアログの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteStrengthening()
        {
            // Given to the strengthening dialog so it can show the before and after samurai on the
            // status page with a diff.
            var oldApply = new Action<cSamurai, cSamurai>((oldSamurai, newSamurai) =>
            {
                m_Status.SetSamuraiOld(oldSamurai);
                m_Status.SetSamurai(newSamurai);
                m_Status.ReqApply(true);
            });

            {
                // Puts the status page in synthesis mode with the rank-up effect off and starts
                // the detail fade without waiting for it. The dialog's final callback fades the
                // detail back.
                m_Status.IsSynthesis = true;
                m_Status.SetRankupEffectEnable(false, true);
                cGameManager.StartCoroutine(m_Status.FadeDetailStrengthening(true));
            }

            m_IsDialogPhase = true;
            m_Accessory.ClosePopup();
            yield return m_Strengthening.Execute(m_Samurai, m_GrowthDetailScene.SynthUtil, () => m_SamuraiActor, oldApply, () =>
            {
                cGameManager.StartCoroutine(m_Status.FadeDetailStrengthening(false));
            });

            {
                m_Status.IsSynthesis = false;
                m_Status.SetRankupEffectEnable(true, false);
                m_Status.SetSimpleMode(m_isSimple);
            }
            // Refreshes the pages with the current samurai without a diff.
            UpdateSamurai(m_Samurai, false);
            m_IsDialogPhase = false;
        }
        /// <summary>
        /// 進化ダイアログの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteEvolution()
        {
            var oldApply = new Action<cSamurai, cSamurai>((oldSamurai, newSamurai) =>
            {
                m_Status.SetSamuraiOld(oldSamurai);
                m_Status.SetSamurai(newSamurai);
                m_Status.ReqApply(true);
            });

            m_IsDialogPhase = true;
            cPrefabControllerHomeUIEvolutionConfirmDlg dialog = new cPrefabControllerHomeUIEvolutionConfirmDlg(ParentScene);

            yield return dialog.Create(m_Samurai, oldApply);
            yield return dialog.Execute();

            // The quest target is copied even when no evolution happened, so Execute can open the
            // quest popup after this returns.
            QuestID = dialog.QuestID;
            QuestStageID = dialog.QuestStageID;
            QuestStageDifficulty = dialog.Difficulty;
            dialog.Destroy(true);

            if (dialog.IsEvolution)
            {
                // Each non-None entry of the rarity-up feed list becomes its numeric value plus
                // cSamurai.MatrialSirialBase, and the resulting array is sent to the server as the
                // materials.
                uint[] materials = m_Samurai.Data.RarityUpFeedId.Where(v => v != eSamurai.None).Select(v => (uint)v + cSamurai.MatrialSirialBase).ToArray();
                {
                    cGameServer server = ParamManager.GameServer;
                    yield return server.compositeSamuraiRarity(m_Samurai, materials);
                    // Only on a _BLANK response does the method play the grade-up trigger and
                    // evolution animation, replace m_Samurai with the samurai the server returned,
                    // and then show notices and quest unlocks.
                    if (server.ResponseCode == eApiResponseCode._BLANK)
                    {
                        m_SamuraiActor.Anim.SetTrigger(Animator.StringToHash("GradeUp"));
                        yield return cPrefabControllerHomeSamuraiPowerUpAnimtion.ExecuteEvolution(ParentScene);
                        m_Samurai = server.getLastSamuraiComposited();

                        // おしらせ表示
                        if (GameManager.Notice.Check())
                        {
                            yield return GameManager.Notice.Execute();
                        }

                        // クエスト解禁表示
                        if (GameManager.ParamManager.CheckNeedQuestOpenExec)
                        {
                            yield return GameManager.ParamManager.QuestOpenExec(ParentScene);
                        }
                    }
                }
            }
            // UpdateSamurai runs whether or not the evolution happened. The old-state reset and
            // diff clearing run only after an evolution.
            UpdateSamurai(m_Samurai, true);
            if (dialog.IsEvolution)
            {
                m_Status.SetSimpleMode(m_isSimple);

                SetSamuraiOld(null);
                ApplyStatus(false, false);
                ClearStatusChange();
            }

            dialog = null;
            m_IsDialogPhase = false;
            m_Press = ePress.None;
        }
        /// <summary>
        /// 魂の欠け
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteFragAdd()
        {
            // StartFragAdd prepares the SynthUtil state, and the dialog stores the player's answer
            // in FragAddConfirmYes. After a yes and a rank-up, the method calls itself until the
            // player declines or the parts level reaches its maximum. Each call sets the dialog
            // phase again.
            m_IsDialogPhase = true;
            m_GrowthDetailScene.SynthUtil.StartFragAdd(m_Samurai);
            bool result = false;
            yield return ExecuteFragAddDialog();
            result = m_GrowthDetailScene.SynthUtil.FragAddConfirmYes;
            if (result)
            {
                yield return ExecuteFragAddResult();
            }
            UpdateSamurai(m_Samurai, true);
            if (GameManager.Notice.Check())
            {
                yield return GameManager.Notice.Execute();
            }
            m_IsDialogPhase = false;
            if (result && !m_Samurai.isSamuraiPartsLevelMax())
            {
                yield return cGameManager.StartCoroutine(ExecuteFragAdd());
            }
        }

        /// <summary>
        /// 魂の欠片ダイアログの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteFragAddDialog()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }
            int remain = m_GrowthDetailScene.SynthUtil.FragRemain;
            cItem fragItem = m_GrowthDetailScene.SynthUtil.FragItem;
            cItem elementFragItem = m_GrowthDetailScene.SynthUtil.ElementFragItem;
            cItem almightyFragItem = m_GrowthDetailScene.SynthUtil.AlmightyFragItem;

            cSamurai sam_before;
            cSamurai sam_after;
            // Computes the before and after samurai for the remaining fragment count and shows
            // that preview on the status page before the dialog opens.
            m_GrowthDetailScene.SynthUtil.calcSamuraiRankUp(m_Samurai, remain, out sam_before, out sam_after);
            m_Status.SetSamuraiOld(sam_before);
            m_Status.SetSamurai(sam_after);
            m_Status.ReqApply(true);
            cPrefabControllerHomeUIRankUpConfirmDlg dialog = new cPrefabControllerHomeUIRankUpConfirmDlg(ParentScene);
            yield return cGameManager.StartCoroutine(dialog.Create(remain, fragItem, elementFragItem, almightyFragItem, sam_before));
            yield return cGameManager.StartCoroutine(dialog.Execute());

            m_GrowthDetailScene.SynthUtil.FragAddConfirmYes = dialog.Yes;

            // A non-zero quest from the dialog becomes the target that Execute's FragAdd branch
            // opens after this flow.
            if (dialog.QuestID != 0)
            {
                //ジェネリックUI　クエストクリア後遷移のキャラクリエストから発動
                //渡されてきた値をもとにシーン遷移を行いクエスト解放侍強化でクエスト解禁を実行する
                QuestID = dialog.QuestID;
                QuestStageID = dialog.QuestStageID;
                QuestStageDifficulty = dialog.Difficulty;
            }
            dialog.Destroy(true);
            dialog = null;
        }

        /// <summary>
        /// 魂の欠片 - 結果表示
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteFragAddResult()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }
            cSynthUtil util = m_GrowthDetailScene.SynthUtil;
            if (util.CanRankup)
            {
                // The old state is set before the server rank-up, so the following
                // ApplyStatus(false, true) can show the change.
                SetSamuraiOld(m_Samurai);
                yield return util.Rankup();
                ApplyStatus(false, true);
                m_Status.SetRankupEffectEnable(false, true);
                m_SamuraiActor.Anim.SetTrigger(Animator.StringToHash("GradeUp"));
                yield return cPrefabControllerHomeSamuraiPowerUpAnimtion.ExecuteRankup(ParentScene, m_Samurai.SamuraiPartsLevel);
                m_Status.SetRankupEffectEnable(true, false);
                m_Status.SetSimpleMode(m_isSimple);

                SetSamuraiOld(null);
                ApplyStatus(false, false);
                ClearStatusChange();

                //特殊報酬チェック
                bool isGradeComplete = (m_Samurai.EquipCompCount == 11 ? m_Samurai.isEquipComp : false);
                string bonus = string.Empty;
                // The parts level after the rank-up picks the bonus message: any of the three
                // first-rune-open levels, the intimacy limit level or the skill power-up level.
                // Any other level shows no bonus dialog.
                if (m_Samurai.SamuraiPartsLevel == cSamurai.FirstRuneOpen1 ||
                    m_Samurai.SamuraiPartsLevel == cSamurai.FirstRuneOpen2 ||
                    m_Samurai.SamuraiPartsLevel == cSamurai.FirstRuneOpen3)
                {
                    if (isGradeComplete)
                    {
                        bonus = Text.Get("PowerUpBonusRank1Get");
                    }
                    else
                    {
                        bonus = Text.Get("PowerUpBonusRank1Get2");
                    }
                }
                else if (m_Samurai.SamuraiPartsLevel == cSamurai.IntimacyLimitOpen)
                {
                    bonus = Text.Get("PowerUpBonusRank2Get");
                }
                else if (m_Samurai.SamuraiPartsLevel == cSamurai.SamuraiSkillPowerUpRank)
                {
                    bonus = Text.Get("PowerUpBonusRank3Get");
                }

                if (!string.IsNullOrEmpty(bonus))
                {
                    SoundManager.PlaySE("se389");
                    GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), bonus, 3, false);
                    while (GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                }
            }
            else
            {
                string text = "魂の欠片が不足しています。\nランクアップできませんでした";
                GenericUI.ShowOkDialog("ランクアップ失敗(仮)", text);
                while (GenericUI.IsShowDialog)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// ルーンセットの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteRuneSet()
        {
            // Accessory buttons and the rank-up effect stay off while the dialog runs. The dialog
            // receives the accessory reload method and the menu delegates, and afterwards the
            // state is restored and the samurai refreshed with a diff.
            m_Accessory.ButtonEnable(false);
            m_Status.SetRankupEffectEnable(false, true);
            yield return cGameManager.StartCoroutine(m_RuneSetDialog.Execute(m_Samurai, m_Accessory.SetupSamuraiAndLoad, ExecuteGenericMenuFunc, ResultGenericMenuFunc));
            m_Status.SetRankupEffectEnable(true, false);
            m_Status.SetSimpleMode(m_isSimple);
            m_Accessory.ButtonEnable(true);

            SetSamuraiOld(null);
            ApplyStatus(false, false);
            ClearStatusChange();
            UpdateSamurai(m_Samurai, true);
        }
        /// <summary>
        /// お気に入り変更
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator executeLockChange()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }

            // The favourite flag is flipped locally before the request. The new value selects
            // Favorite, or NonRegister when the flag is now false.
            m_Samurai.Favo = !m_Samurai.Favo;

            bool chk = false;
            m_GrowthDetailScene.DetailServer.connectionOrder_TeamChange(m_Samurai,
                                                                          !m_Samurai.Favo ? (int)eSamuraiTeamSetting.NonRegister
                                                                                          : (int)eSamuraiTeamSetting.Favorite,
                                                                          (eApiResponseCode res) =>
                                                                          {
                                                                              chk = true;
                                                                          });
            // Waits until the callback fires, whatever response code it carries, then updates the
            // sprite from the local flag.
            while (!chk)
            {
                yield return null;
            }
            applyLockButton();
            SoundManager.PlaySE("se026");
        }
        private void applyLockButton()
        {
            m_LockSprite.spriteName = m_Samurai.Favo ? "co_k_rock" : "co_k_unrock";
        }

        /// <summary>
        /// プロフィール
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator executeProfileFull()
        {
            // Hides the 2D profile and the overlay and shows the full figure. The dialog phase is
            // not set, so Update keeps writing m_Press, and the loop ends on FigureFull, a tap on
            // the full figure, or on Back.
            showSamuraiFig2DProfile(false);
            showSamuraiFull(true);
            m_UIOver.Hide(0f);
            while (true)
            {
                yield return null;
                if (m_Press == ePress.FigureFull) break;
                if (m_Press == ePress.Back) break;
            }
            m_UIOver.Show(0f);
            showSamuraiFull(false);
            showSamuraiFig2DProfile(m_CurrentPage == ePage.Profile);
        }
        /// <summary>
        /// カタログモード
        /// </summary>
        private IEnumerator executeCatalogMode()
        {
            m_IsCatalogMode = true;

            // Fades out only when no fade-out is already in effect, and needFadeIn remembers to
            // fade back in at the end.
            bool needFadeIn = false;
            if (GenericUI.IsNotCalledFadeOut)
            {
                needFadeIn = true;
                GenericUI.FadeOut(0);
                yield return new WaitWhile(() => GenericUI.IsFadePlaying);
            }

            bool catalogModeBefore = false;
            if (BackGround != null)
            {
                // Remembers the background's previous catalog mode so it can be restored on the
                // way out.
                catalogModeBefore = BackGround.SetCatalogMode(true);
            }

            // The catalog controller starts from m_Samurai, and the pages are filled with its
            // Current samurai.
            m_Catalog.SetupSamurai(m_Samurai);
            SetupCatalogStatus(m_Catalog.Current);

            if (m_CurrentPage != ePage.Profile)
            {
                m_Catalog.SafeShow(0f);
            }

            // The lock button is hidden through its parent. The parent is later restored to the
            // button's own previous active state.
            bool lockBtnShow = m_LockBtn.gameObject.activeSelf;
            m_LockBtn.gameObject.transform.parent.gameObject.SetSafeActive(false);

            GenericUI.FadeIn(0);

            m_DetailResult = eDetailResult.None;

            bool loop = true;
            bool isSkillClose = false;
            while (loop)
            {
                m_TapChecker.Update();
                if (m_Press == ePress.Menu)
                {
                    if (ExecuteGenericMenuFunc != null)
                    {
                        yield return ExecuteGenericMenuFunc();

                        if (ResultGenericMenuFunc != null && ResultGenericMenuFunc())
                        {
                            loop = false;
                            // Leaving through the menu cancels the final fade-in, so the menu's
                            // transition stays faded out.
                            needFadeIn = false;
                        }
                    }
                }
                else if (m_Press == ePress.Back)
                {
                    loop = false;
                }
                else if (m_Press == ePress.NextSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiNext;
                    loop = false;
                }
                else if (m_Press == ePress.PrevSamurai)
                {
                    m_DetailResult = eDetailResult.ChangeSamuraiPrev;
                    loop = false;
                }
                else if (m_Press == ePress.DetailMove)
                {
                    m_Status.ChangeDetail();
                    m_Press = ePress.None;
                }
                else if (m_Press == ePress.DetailClose)
                {
                    m_Status.CloseDetail();
                    m_Press = ePress.None;
                }
                else if (m_Press == ePress.FigureSmall && m_CurrentPage == ePage.Profile)
                {
                    yield return cGameManager.StartCoroutine(executeProfileFull());
                }
                else if (m_Catalog.CheckInputAndChangeSamurai())
                {
                    // The catalog's own input is checked only when no earlier press matched. A
                    // change of samurai refills every page and closes any open skill popup.
                    SetupCatalogStatus(m_Catalog.Current);
                    m_Accessory.ClosePopup();
                }
                else if (m_Press == ePress.LeaderSkillDetail)
                {
                    m_Accessory.ClosePopup();
                    yield return cGameManager.StartCoroutine(cPrefabControllerHomeUIUnitLeaderSkillDialog.Execute(m_Catalog.Current, ParentScene));
                }
                else if (m_Press == ePress.CommandPopup)
                {
                    yield return cGameManager.StartCoroutine(m_Accessory.CommandPopupExecute(m_AccPress));
                    m_TapChecker.Clear();
                    isSkillClose = false;
                }
                else
                {
                    if (isSkillClose)
                    {
                        m_Accessory.ClosePopup();
                        m_TapChecker.Clear();
                        isSkillClose = false;
                    }
                    else
                    {
                        if (m_TapChecker.Tap)
                        {
                            isSkillClose = true;
                            m_TapChecker.Clear();
                        }
                    }
                }
                yield return null;
            }
            m_Accessory.ClosePopup();

            if (GenericUI.IsNotCalledFadeOut)
            {
                GenericUI.FadeOut(0);
                yield return new WaitWhile(() => GenericUI.IsFadePlaying);
            }

            if (m_CurrentPage != ePage.Profile)
            {
                m_Accessory.SafeShow(0f);
            }
            m_Catalog.SafeHide(0f);

            m_LockBtn.gameObject.transform.parent.gameObject.SetSafeActive(lockBtnShow);

            // On the ExecuteForCatalog path the catalog status is left in place. Otherwise the
            // pages return to m_Samurai.
            if (!m_ExecuteCatalog)
            {
                FinishCatalogStatus(m_Samurai);
            }

            if (BackGround != null)
            {
                BackGround.SetCatalogMode(catalogModeBefore);
            }

            // Waits for queued loads to finish, then clears catalog mode and returns the scroll to
            // the Status page.
            while (IsLoadingResource)
            {
                yield return null;
            }

            m_IsCatalogMode = false;
            m_mbPageScroll.ChangePage(0, true);
            if (needFadeIn)
            {
                GenericUI.FadeIn(0);
            }
        }
        /// <summary>
        /// 昇格ダイアログの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteGradeUp()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }
            m_IsDialogPhase = true;
            // The dialog compares NeedZeny with current money. OK blocks the detail base, sets the
            // old state, runs the server grade-up and then the demo. Buying money syncs the store,
            // shows the store dialog when an item exists, then calls this method again so the
            // dialog reopens with the new balance.
            m_EquipAllDialog.Initialize(m_Accessory.NeedZeny, ParamManager.Player.Money, cPrefabControllerHomeUIUnitEquipAllConfirmDialog.DialogMode.GradeUp);
            yield return m_EquipAllDialog.Execute();
            if (m_EquipAllDialog.PressOK)
            {
                m_DetailBase.Block(true);
                SetSamuraiOld(m_Samurai);
                yield return m_GrowthDetailScene.SynthUtil.gradeUp(m_Samurai);
                yield return ExecuteGradeUpDemo();
                m_DetailBase.Block(false);
            }
            else
            {
                if (m_EquipAllDialog.PressZenyBuy)
                {
                    cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                    yield return cGameManager.StartCoroutine(store_util.Sync());
                    var itemdata = store_util.getMoneyAddItem();

                    if (itemdata != null)
                    {
                        yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util, eLayer.UI_Over));
                    }
                    yield return cGameManager.StartCoroutine(ExecuteGradeUp());
                }
            }
            cGameManager gameMng = cGameManager.GetInstance();
            if (gameMng.Notice.Check())
            {
                yield return cGameManager.StartCoroutine(gameMng.Notice.Execute());
            }

            m_IsDialogPhase = false;
            if (GameManager.Notice.Check())
            {
                yield return GameManager.Notice.Execute();
            }
        }
        /// <summary>
        /// 昇格演出ダイアログの実行
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator ExecuteGradeUpDemo()
        {
            if (m_GrowthDetailScene == null)
            {
                yield break;
            }
            // Applies the status and accessory diff, with the accessory re-request set, then plays
            // the grade-up trigger and the grade-up animation for the current equip count.
            ApplyStatus(true, true);
            m_SamuraiActor.Anim.SetTrigger(Animator.StringToHash("GradeUp"));
            yield return cPrefabControllerHomeSamuraiPowerUpAnimtion.ExecuteGradeUp(ParentScene, m_Samurai.EquipCompCount);

            string bonus = null;
            // The bonus depends on the equip count. At 3 and 7, a CP bonus is read from the
            // level-up constants. At 5, 9 and 11, the retained skill at index 1, 2 or 3 is used;
            // for example a count of 9 formats the name of getSamuraiSkillRetention(2, true). Any
            // other count shows no dialog.
            if (m_Samurai.EquipCompCount == 3)
            {
                bonus = string.Format(Text.Get("PowerUpBonusGrade1Get"), ParamManager.ConstantsSamuraiLevelupData.GradeUp3BonusCp);
            }
            else if (m_Samurai.EquipCompCount == 7)
            {
                bonus = string.Format(Text.Get("PowerUpBonusGrade1Get"), ParamManager.ConstantsSamuraiLevelupData.GradeUp7BonusCp);
            }
            else if (m_Samurai.EquipCompCount == 5)
            {
                eSamuraiSkill skill = m_Samurai.getSamuraiSkillRetention(1, true);
                string name = ParamManager.getSamuraiSkillData(skill).Name;
                bonus = string.Format(Text.Get("PowerUpBonusGrade2Get"), name);
            }
            else if (m_Samurai.EquipCompCount == 9)
            {
                eSamuraiSkill skill = m_Samurai.getSamuraiSkillRetention(2, true);
                string name = ParamManager.getSamuraiSkillData(skill).Name;
                bonus = string.Format(Text.Get("PowerUpBonusGrade2Get"), name);
            }
            else if (m_Samurai.EquipCompCount == 11)
            {
                eSamuraiSkill skill = m_Samurai.getSamuraiSkillRetention(3, true);
                string name = ParamManager.getSamuraiSkillData(skill).Name;
                bonus = string.Format(Text.Get("PowerUpBonusGrade2Get"), name);
            }

            if (!string.IsNullOrEmpty(bonus))
            {
                SoundManager.PlaySE("se389");
                GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), bonus, 3, false);
                while (GenericUI.IsShowDialog)
                {
                    yield return null;
                }
            }

            // After the message, refreshes the skill page and clears the old state and the diff.
            m_Skill.SetSamurai(m_Samurai);

            SetSamuraiOld(null);
            ApplyStatus(false, false);
            ClearStatusChange();
        }
        /// <summary>
        /// ルーン解放
        /// </summary>
        private IEnumerator GradeupOpenRune()
        {
            // A RuneOpenValue of zero or less selects the second text.
            string message = m_Samurai.RuneOpenValue <= 0 ?
                    Text.Get("PowerUpBonusGrade3Get2") :
                    Text.Get("PowerUpBonusGrade3Get");
            SoundManager.PlaySE("se389");
            GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), message, 3, false);
            while (GenericUI.IsShowDialog)
            {
                yield return null;
            }
        }
        #endregion

        /// <summary>
        /// 終了するようにリクエストします
        /// </summary>
        public void RequestExit()
        {
            // 動的にオブジェクトを読み込む場合がある
            m_RqExit = true;
            // The exit request is also passed to the skill and status pages, when they exist.
            if (m_Skill != null)
            {
                m_Skill.RequestExit();
            }
            if (m_Status != null)
            {
                m_Status.RequestExit();
            }
        }
        public void SyncSamurai(cSamurai sam)
        {
            // Replaces the samurai on each existing child through SetSamurai, without refreshing
            // the lock sprite or labels and without queueing atlas or model loads.
            m_Samurai = sam;
            if (m_Profile != null)
            {
                m_Profile.SetSamurai(m_Samurai);
            }
            if (m_Skill != null)
            {
                m_Skill.SetSamurai(m_Samurai);
            }
            if (m_Status != null)
            {
                m_Status.SetSamurai(m_Samurai);
            }
            if (m_Accessory != null)
            {
                m_Accessory.SetSamurai(m_Samurai);
            }
            if (m_Resistance != null)
            {
                m_Resistance.SetupSamuraiNoThumb(m_Samurai);
            }
        }
        /// <summary>
        /// パフォーマンス・プロフィール・リザスト・アビリリスト
        /// 以下のPrefabの表示を行います
        /// </summary>
        /// <param name="page"></param>
        private void ShowItems(int page = 0)
        {
            // Shows the overlay and every page, repositions the scroll and jumps to the requested
            // page; page 0 is Status.
            m_UIOver.Show(0);
            m_Status.Show(0);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.Show(0);
            }
            m_Skill.Show(0);
            m_Profile.Show(0);
            m_mbPageScroll.Reposition();
            m_mbPageScroll.ChangePage(page, true);
        }
        private void HideItems()
        {
            m_Status.SafeHide(0f);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.SafeHide(0f);
            }
            m_Skill.SafeHide(0f);
            m_Profile.SafeHide(0f);
            m_UIOver.SafeHide(0f);
        }

        private void showSamurai3DAndBackSamurai(bool sw)
        {
            // Besides the right-hand panels and the background fade, this switches the actor
            // camera, which initialize3D leaves disabled, and the stand object.
            if (sw)
            {
                ShowRightInfo();
                m_BackgroundSamurai.StartFadeIn();
            }
            else
            {
                HideRightInfo();
                m_BackgroundSamurai.StartFadeOut();
            }
            m_ActorDetailCamera.enabled = sw;
            m_Stand.SetSafeActive(sw);
        }

        private void showCatalogButton(bool sw, bool force = false)
        {
            m_Status.CatalogButton.Mode = sw ? eBtnInputMode.Enable : eBtnInputMode.Inactive;
        }
        private void showSamuraiFig2DProfile(bool sw)
        {
            cMbUISimpleFade fade = m_Fig2D.GetComponent<cMbUISimpleFade>();
            if (sw)
            {
                fade.Show();
            }
            else
            {
                fade.Hide();
            }
        }
        private void showSamuraiFull(bool sw = true)
        {
            var fig = m_FigFull;
            // The full figure and the detail base panel are shown one at a time. m_DetailBasePanel
            // must have been supplied through setDetailBase first.
            var base_p = m_DetailBasePanel.GetComponent<cMbUISimpleFade>();
            if (sw)
            {
                fig.Show();
                base_p.Hide();
            }
            else
            {
                fig.Hide();
                base_p.Show();
            }
        }

        /// <summary>
        /// 侍SPRITE適用
        /// </summary>
        private void applySamuraiSprite()
        {
            // Does nothing until an atlas has loaded. The same atlas goes to both figure sprites
            // and the background, which is then shown.
            if (m_LoadAtlasTargetSamurai == null)
            {
                return;
            }
            m_SpFig2D.atlas = m_LoadAtlasTargetSamurai.getAtlas();
            m_SpFigFull.atlas = m_LoadAtlasTargetSamurai.getAtlas();
            m_BackgroundSamurai.setAtlas(m_LoadAtlasTargetSamurai.getAtlas());
            m_BackgroundSamurai.Show(0f);
        }
        private void applyFragCount()
        {
            if (m_FragCount != null)
            {
                // Shows the current count of the fragment item held by SynthUtil.
                m_FragCount.text = m_GrowthDetailScene.SynthUtil.FragItem.Count.ToString();
            }
        }

        /// <summary>
        /// 演出クリア
        /// </summary>
        public void ClearStatusChange()
        {
            if (m_Status != null)
            {
                m_Status.ClearStatusChange();
            }
            if (m_Accessory != null)
            {
                m_Accessory.ClearStatusChange();
            }
        }

        /// <summary>
        /// 演出クリア（時間指定、if文で呼ぶと止まらない）
        /// </summary>
        /// <param name="sec"></param>
        public IEnumerator ClearStatusChange(float sec)
        {
            // Started without waiting after equip effects, so the diff display clears 1.5 seconds
            // later while the loop goes on.
            yield return new WaitForSeconds(sec);
            ClearStatusChange();
        }

        /// <summary>
        /// 状態変化を適用する
        /// </summary>
        /// <param name="gradeup">GradeUp状態を適用する</param>
        /// <param name="diff">演出を見せる</param>
        public void ApplyStatus(bool gradeup = false, bool diff = false)
        {
            // The status page is always applied. The gradeup flag makes the accessory re-request
            // its data before it is applied, and diff controls whether changes are shown.
            m_Status.Apply(diff);
            if (gradeup)
            {
                m_Accessory.ReqAccessory();
            }
            m_Accessory.Apply(diff);
        }
        /// <summary>
        /// 状態変化前のデータを設定します
        /// </summary>
        /// <param name="sam"></param>
        public void SetSamuraiOld(cSamurai sam)
        {
            // When the status page is missing, the accessory is skipped too.
            if (m_Status == null)
            {
                return;
            }
            m_Status.SetSamuraiOld(sam);
            if (m_Accessory == null)
            {
                return;
            }
            m_Accessory.SetSamuraiOld(sam);
        }
        /// <summary>
        /// The catalog panel is visible only in catalog mode, and the accessory panel is shown
        /// either way.
        /// </summary>
        private void ShowRightInfo()
        {
            //カタログは侍強化画面がメインなので専用の動作に切り替えの為
            if (m_IsCatalogMode)
            {
                m_Catalog.SafeShow(0f);
            }
            else
            {
                m_Catalog.SafeHide(0f);
            }

            if (m_Accessory != null)
            {
                m_Accessory.SafeShow(0f);
            }
        }
        private void HideRightInfo()
        {
            m_Catalog.SafeHide(0f);
            if (m_Accessory != null)
            {
                m_Accessory.SafeHide(0f);
            }
        }
        private IEnumerator execCraftTreeDialog(bool openMaterial)
        {
            m_IsDialogPhase = true;

            // The craft tree is created once and kept. Later samurai changes reach it through
            // ChangeSamurai in SetupSamurai and UpdateSamurai.
            if (m_CraftTree == null)
            {
                m_CraftTree = new cPrefabControllerHomeUIUnitCraftTreeDlg(ParentScene, m_GrowthDetailScene.SynthUtil);
                yield return cGameManager.StartCoroutine(m_CraftTree.Create());
                m_CraftTree.SetSamurai(m_Samurai);
                while (!m_CraftTree.IsInitialize)
                {
                    yield return null;
                }
            }
            yield return cGameManager.StartCoroutine(m_CraftTree.Execute(m_AccessorySelectSlot, openMaterial));

            // The quest fields are overwritten from the craft tree on every run. Execute opens the
            // quest popup when both IDs are above zero.
            bool attached = m_CraftTree.Attached;
            //ジェネリック渡し
            QuestID = m_CraftTree.questID;
            QuestStageID = m_CraftTree.stageQuestID;
            QuestStageDifficulty = m_CraftTree.difficulty;
            // Attaching runs attachAccessory. Otherwise the craft tree and accessory items are
            // refreshed, since materials or money may have changed.
            if (attached)
            {
                yield return cGameManager.StartCoroutine(attachAccessory());
            }
            else
            {
                m_CraftTree.ShowUpdate();
                m_Accessory.RequestApplyAccessoryItem();
            }
            m_IsDialogPhase = false;
        }
        /// <summary>
        /// 装着
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator attachAccessory()
        {
            // Sets the old state before the server call so ApplyStatus can show the diff. It waits
            // one frame before playing the sound and slot effect, then clears the diff after 1.5
            // seconds.
            SetSamuraiOld(m_Samurai);
            // The selected item's ID is cast through int to eEquipItem, and the slot comes from
            // m_AccessorySelectSlot.
            yield return cGameManager.StartCoroutine(m_GrowthDetailScene.SynthUtil.setEquipItem(m_Samurai, m_AccessorySelectSlot, (eEquipItem)(int)m_AccessorySelect.ID));
            m_CraftTree.ShowUpdate();
            ApplyStatus(false, true);

            yield return null;

            SoundManager.PlaySE("se461");
            m_Accessory.PlayItemEffect(m_AccessorySelectSlot);
            cGameManager.StartCoroutine(ClearStatusChange(1.5f));
        }

        /// <summary>
        /// すべて装着
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator EquipAllAccessory()
        {
            // Replaces any loaded confirm dialog with a fresh one, then shows the cost against
            // current money. A money purchase leads to a recursive call, which reloads the dialog
            // once more.
            m_IsDialogPhase = true;
            cPlayer player = GameManager.ParamManager.Player;
            // The instance already in m_EquipAllDialog is destroyed and a fresh one is loaded in
            // its place.
            if (m_EquipAllDialog != null)
            {
                ReleaseEquipAndGradeUpDialog();
            }
            yield return LoadEquipAndGradeUpDialog();

            m_EquipAllDialog.Initialize(m_Accessory.NeedZeny, player.Money, cPrefabControllerHomeUIUnitEquipAllConfirmDialog.DialogMode.EquipAll);
            yield return cGameManager.StartCoroutine(m_EquipAllDialog.Execute());

            if (m_EquipAllDialog.PressOK)
            {
                SetSamuraiOld(m_Samurai);
                // Records which of the six slots already held an item. Example: with slots 0 and 3
                // filled before, effects play only for slots 1, 2, 4 and 5.
                bool[] beforeEquip = Enumerable.Range(0, 6).Select(x => m_Samurai.getEquipItem(x, true) != eEquipItem.None).ToArray();

                yield return cGameManager.StartCoroutine(m_GrowthDetailScene.SynthUtil.setEquipItemAll(m_Samurai, false, m_Accessory.NeedZeny));
                if (m_GrowthDetailScene.SynthUtil.EquipResult)
                {
                    ApplyStatus(false, true);

                    yield return null;

                    SoundManager.PlaySE("se461");
                    for (int i = 0; i < beforeEquip.Length; i++)
                    {
                        if (beforeEquip[i] == false)
                        {
                            m_Accessory.PlayItemEffect(i);
                        }
                    }
                    cGameManager.StartCoroutine(ClearStatusChange(1.5f));

                    // Records the money after spending, so Execute's idle branch does not treat
                    // this as an outside change.
                    m_MoneyRecord = m_Player.Money;
                }
            }
            else
            {
                if (m_EquipAllDialog.PressZenyBuy)
                {
                    cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                    yield return cGameManager.StartCoroutine(store_util.Sync());
                    var itemdata = store_util.getMoneyAddItem();

                    if (itemdata != null)
                    {
                        yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util, eLayer.UI_Over));
                    }
                    yield return cGameManager.StartCoroutine(EquipAllAccessory());
                }
            }
            m_IsDialogPhase = false;
        }

        /// <summary>
        /// すべて装着 + 昇格
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator EquipAllAndGradeUp()
        {
            // Uses the dialog that the caller loaded, without reloading it. A purchase then retry
            // calls this method again on that same dialog.
            m_IsDialogPhase = true;
            cPlayer player = GameManager.ParamManager.Player;
            m_EquipAllDialog.Initialize(m_Accessory.NeedZeny, player.Money, cPrefabControllerHomeUIUnitEquipAllConfirmDialog.DialogMode.EquipAndGradeUp);
            yield return cGameManager.StartCoroutine(m_EquipAllDialog.Execute());

            if (m_EquipAllDialog.PressOK)
            {
                // Two copies: old is the before-state for the status diff, and oldEquipped is turned into
                // an equipped-but-not-graded view for the intermediate step.
                cSamurai old = new cSamurai(m_Samurai, false, false);
                cSamurai oldEquipped = new cSamurai(m_Samurai, false, false);
                SetSamuraiOld(old);
                bool[] beforeEquip = Enumerable.Range(0, 6).Select(x => m_Samurai.getEquipItem(x, true) != eEquipItem.None).ToArray();
                yield return cGameManager.StartCoroutine(m_GrowthDetailScene.SynthUtil.setEquipAllAndGradeUp(m_Samurai, false, m_Accessory.NeedZeny));
                if (m_GrowthDetailScene.SynthUtil.EquipResult)
                {
                    // Every slot of the copy is marked equipped to build an
                    // equipped-but-not-graded view. The screen shows that view, waits 0.2 seconds,
                    // plays effects for newly filled slots, waits 1 second, then switches to the
                    // server result and runs the grade-up demo.
                    Enumerable.Range(0, 6).ForEach(slot =>
                    {
                        oldEquipped.setEquipItem(slot, true, true);
                    });
                    // Keeps the server-updated samurai, because UpdateSamurai overwrites m_Samurai
                    // with the intermediate copy.
                    cSamurai resSamurai = m_Samurai;
                    UpdateSamurai(oldEquipped, true);
                    ApplyStatus(false, false);

                    yield return new WaitForSeconds(0.2f);

                    SoundManager.PlaySE("se461");
                    for (int i = 0; i < beforeEquip.Length; i++)
                    {
                        if (beforeEquip[i] == false)
                        {
                            m_Accessory.PlayItemEffect(i);
                        }
                    }

                    yield return new WaitForSeconds(1f);

                    UpdateSamurai(resSamurai, true);
                    yield return ExecuteGradeUpDemo();
                }
            }
            else
            {
                if (m_EquipAllDialog.PressZenyBuy)
                {
                    cMyPageStoreUtil store_util = new cMyPageStoreUtil();
                    yield return cGameManager.StartCoroutine(store_util.Sync());
                    var itemdata = store_util.getMoneyAddItem();

                    if (itemdata != null)
                    {
                        yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene, itemdata, store_util, eLayer.UI_Over));
                    }
                    yield return cGameManager.StartCoroutine(EquipAllAndGradeUp());
                }
            }
            m_IsDialogPhase = false;
            if (GameManager.Notice.Check())
            {
                yield return GameManager.Notice.Execute();
            }
        }

        /// <summary>
        /// 装備全解放＋昇格ダイアログのロード
        /// </summary>
        /// <returns>コルーチン</returns>
        private IEnumerator LoadEquipAndGradeUpDialog()
        {
            // Without an accessory controller nothing is created, and m_EquipAllDialog keeps its
            // previous value.
            if (m_Accessory == null)
            {
                yield break;
            }
            m_EquipAllDialog = new cPrefabControllerHomeUIUnitEquipAllConfirmDialog(ParentScene);
            yield return m_EquipAllDialog.Create(m_Accessory.NeedItems);
        }
        /// <summary>
        /// 装備全解放＋昇格ダイアログの解放
        /// </summary>
        private void ReleaseEquipAndGradeUpDialog()
        {
            // Destroys the dialog but leaves the field set; EquipAllAccessory relies on that
            // non-null value to release before reloading.
            m_EquipAllDialog.Destroy(true);
        }

        /// <summary>
        /// 3D表示の初期化
        /// </summary>
        private void initialize3D()
        {
            // Reads the unit growth detail environment entry, which supplies the light settings
            // and the model's rim and outline parameters.
            cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
            m_Env = paramManager.UIEnvironmentTable.get(eUIEnvironment.P04_Unit_UnitGrowthDetailStatus);
            eLayer layer = eLayer.Detail3D;
            GameObject root = cUtility.GetRoot(layer, true);
            Camera camera = cUtility.GetRootCamera(layer, true);
            if (camera != null)
            {
                camera.transform.position = ActorCameraPosition;
                // Resets the rotation before applying the Euler angles, so repeated Create calls
                // do not accumulate rotation.
                camera.transform.rotation = Quaternion.identity;
                camera.transform.Rotate(ActorCameraEulerAngle);
                camera.nearClipPlane = ActorCameraNearClip;
                camera.farClipPlane = ActorCameraFarClip;
                // The field of view is set through the vertical-aspect adjust component. The
                // camera stays disabled until showSamurai3DAndBackSamurai turns it on.
                camera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
                camera.enabled = false;
            }
            m_ActorDetailCamera = camera;

            // The light is created only when the root has no "light" child, so it is made once per
            // root.
            Transform lightTransform = root.transform.Find("light");
            if (lightTransform == null)
            {
                GameObject lightObj = new GameObject("light");
                Light light = lightObj.AddComponent<Light>();
                lightObj.name = "light";
                CSTransform.SetParentNoChangeLocalTransform(lightObj, root, true);
                light.type = LightType.Directional;
                // The culling mask uses the Unity layer named after the enum member, so this light
                // reaches only objects on Detail3D.
                light.cullingMask = LayerMask.GetMask(layer.ToString());
                light.transform.position = ActorLightPosition;
                m_Env.apply(light);
            }
        }

        /// <summary>
        /// 侍モデルの読み込み
        /// </summary>
        /// <param name="samurai">侍</param>
        /// <returns>コルーチン</returns>
        private IEnumerator loadActor(cSamurai samurai)
        {
            // Latest request wins. Example: A is loading when B is requested; B waits, A notices
            // it is superseded, clears the busy flag and drops its result, and B then starts while
            // A's loader finishes. A request superseded before it starts leaves at the check
            // below.
            m_RqLoadSamurai = samurai;
            while (m_actorLoading)
            {
                yield return null;
            }
            bool cancelLoad = !ReferenceEquals(samurai, m_RqLoadSamurai);
            if (cancelLoad)
            {
                yield break;
            }
            // Destroys the existing model before the new load begins.
            if (m_SamuraiActor != null)
            {
                UnityEngine.Object.Destroy(m_SamuraiActor.gameObject);
                m_SamuraiActor = null;
            }
            m_actorLoading = true;

            cSamuraiResourceLoader loader = new cSamuraiResourceLoader(ParentScene, eLayer.Detail3D);
            loader.Position = new Vector3(0f, 100f, 0f);
            // Example: a Scale of 1.0 gives sc 0.75 and a loader argument of 0.75 × 1.35 / 1.0 ≈
            // 1.01. A Scale of 2.0 gives sc 1.25 and 1.25 × 1.35 / 2.0 ≈ 0.84.
            float sc = (samurai.Scale + 0.5f) * 0.5f;
            cGameManager.StartCoroutine(loader.Load(samurai, 0, null, sc * ActorScale / samurai.Scale));
            while (loader.IsLoading)
            {
                // Once superseded, the busy flag is released so the newer load can start, and this
                // loader's result is not taken.
                if (!cancelLoad && !ReferenceEquals(samurai, m_RqLoadSamurai))
                {
                    cancelLoad = true;
                    m_actorLoading = false;
                }
                yield return null;
            }

            if (!cancelLoad)
            {
                cMbActorControllerCommonSamurai samactor = loader.getLastLoadSamuraiActor();
                m_SamuraiActor = samactor;
                if (samactor != null)
                {
                    samactor.gameObject.transform.position = ActorPosition;
                    samactor.gameObject.transform.Rotate(new Vector3(0f, (float)samurai.Data.RotateY, 0f));
                    samactor.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
                    samactor.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);
                    // The model starts fully transparent and hidden for one frame, then is shown
                    // and its alpha raised to 1.
                    samactor.changeAlpha(0f, 100f);
                    samactor.Hide();
                    yield return null;
                    samactor.Show();
                    samactor.changeAlpha(1f, 0.125f);
                }
                m_actorLoading = false;
            }
            // The loader is released whether or not the load was cancelled.
            loader.Release();

            // The cue sheet for B07 samurai is loaded before the voice plays. Both teardown paths
            // release it.
            if (m_Samurai.Data.FeedType == eFeedType.B07)
            {
                yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(m_Samurai.Data.CueSheetName, false));
            }
            PlayVoice();
        }

        /// <summary>
        /// 侍モデルの解放
        /// </summary>
        public void ReleaseActor()
        {
            if (m_SamuraiActor != null)
            {
                UnityEngine.Object.Destroy(m_SamuraiActor.gameObject);
                m_SamuraiActor = null;
            }
            cGameManager.UnloadUnusedAssets();
        }

        /// <summary>
        /// ボイス再生
        /// </summary>
        private void PlayVoice()
        {
            // Skips the voice once after a quest entry request, then clears that block.
            if (m_BlockOncePlayVoice)
            {
                m_BlockOncePlayVoice = false;
                return;
            }
            if (m_Samurai.Data.FeedType == eFeedType.B07)
            {
                // Picks the cue by server hour: catalog mode always uses 0001, hours up to 6 use
                // 0005, 7 to 11 use 0002, 12 to 18 use 0003, and later hours use 0004. Example:
                // hour 12 plays 0003.
                int hour = GameManager.ParamManager.GameServer.Time.Hour;
                if (m_IsCatalogMode)
                {
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0001", false, string.Empty, string.Empty);
                }
                else if (hour <= 6)
                {
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0005", false, string.Empty, string.Empty);
                }
                else if (hour <= 11)
                {
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0002", false, string.Empty, string.Empty);
                }
                else if (hour <= 18)
                {
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0003", false, string.Empty, string.Empty);
                }
                else
                {
                    m_Voice = SoundManager.PlayVoice(m_Samurai.Data.CueSheetName, "samurai_kyara_0004", false, string.Empty, string.Empty);
                }
                if (m_Voice != null)
                {
                    // Turning off auto-destroy keeps the source alive so StopVoice can fade it.
                    // StopVoice then re-enables auto-destroy and drops the reference.
                    m_Voice.AutoDestroy = false;
                }
            }
        }

        /// <summary>
        /// ボイス停止
        /// </summary>
        private void StopVoice()
        {
            if (m_Voice != null)
            {
                m_Voice.StopFade();
                m_Voice.AutoDestroy = true;
                m_Voice = null;
            }
        }

        /// <summary>
        /// 詳細ベースを設定します
        /// </summary>
        /// <param name="detail">詳細ベース</param>
        /// <param name="panel">パネル</param>
        public void setDetailBase(cPrefabControllerHomeUIUnitGrowthDetailBase detail, UIPanel panel)
        {
            // Can be called before Create. Simple mode is applied at once, and ExecuteGradeUp,
            // showSamuraiFull and executeQuestEntry later use the detail base and its panel.
            m_DetailBase = detail;
            m_DetailBasePanel = panel;
            if (m_DetailBase != null)
            {
                m_DetailBase.SetSimpleMode(m_isSimple);
            }
        }

        /// <summary>
        /// 侍を更新します
        /// </summary>
        /// <param name="samurai">侍</param>
        /// <param name="show_diff">差分を見せる</param>
        public void UpdateSamurai(cSamurai samurai, bool show_diff = true)
        {
            // Sets up every page for the given samurai. The status page receives it as both the
            // old and the current samurai before ReqApply. Lock sprite, labels, fragment count and
            // simple-mode visibility are refreshed.
            m_Samurai = samurai;
            m_Profile.SetupSamurai(m_Samurai);
            if (m_ModuleRelease_Resistance)
            {
                m_Resistance.SetupSamuraiNoThumb(m_Samurai);
            }
            m_Skill.SetupSamurai(m_Samurai);
            m_Accessory.SetupSamurai(m_Samurai);
            if (m_CraftTree != null)
            {
                m_CraftTree.ChangeSamurai(m_Samurai);
            }
            m_Status.SetSamuraiOld(samurai);
            m_Status.SetSamurai(samurai);
            m_Status.ReqApply(show_diff);
            applyLockButton();
            applyFullView();
            applyFragCount();
            m_Accessory.SetSimpleMode(m_isSimple);
            CSTransform.SetSafeActive(m_Status.LockContainer, !m_isSimple);
        }

        /// <summary>
        /// The enum values do not equal page scroll indices when the resistance page is absent.
        /// Init is the starting value that matches no page.
        /// </summary>
        public enum ePage
        {
            Status = 0,
            Resistance = 1,
            Skill = 2,
            Profile = 3,
            Init = 4,
        }

        /// <summary>
        /// Values written by checkButton and read by Execute, executeCatalogMode and
        /// executeProfileFull.
        /// </summary>
        public enum ePress
        {
            None = 0,
            Back = 1,
            Menu = 2,
            PageUp = 3,
            PageDown = 4,
            FragAdd = 5,
            PowerUp = 6,
            Evolve = 7,
            GradeUp = 8,
            GradeUpHelp = 9,
            LeaderSkillDetail = 10,
            SkillChange = 11,
            AccessoryTap = 12,
            WeaponHold = 13,
            WeaponTap = 14,
            Lock = 15,
            FigureSmall = 16,
            FigureFull = 17,
            CatalogView = 18,
            DetailMove = 19,
            DetailClose = 20,
            PrevSamurai = 21,
            NextSamurai = 22,
            EquipAll = 23,
            EquiqAllAndGradeUp = 24,
            CommandPopup = 25,
            RuneHelp = 26,
            RuneSetDialog = 27,
            RuneSet = 28,
            CharaQuest = 29,
        }
    }
}
