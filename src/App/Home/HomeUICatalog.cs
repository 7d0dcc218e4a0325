/*
 * Builds the catalog screens of the home UI: a weapon status panel, a five-tab filter bar, catalog
 * list rows and samurai thumbnail cells. Each controller loads its asset bundle in a coroutine,
 * polls it once per frame until loaded, instantiates the prefab and unloads the bundle. Awake then
 * finds child widgets by name through the prefab's control indexer and calls ShowInit, and Start
 * calls InitializeEnd. Update returns early until initialization is finished and while an effect
 * is playing. List rows are built by static coroutines that store each row's data and mark it for
 * a deferred apply, wait for every row to initialize and add the rows to a grid shared by all
 * rows; ReleaseList later frees the shared thumbnails and removes the rows from that grid.
 */
using Samurai;
using Samurai.App;
using Samurai.App.Home;
using Samurai.App.Home.Catalog;
using Samurai.App.Common;
using Samurai.App.UICommon;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Samurai.App.Home
{
    /// <summary>
    /// Weapon detail panel. Create loads the panel prefab onto the UI_Over layer and fills it from
    /// one weapon through SetWeapon, which sets the name, level, attack, sub-parameter rows,
    /// rarity, equip limit and icons; GridReposition lets callers lay the parameter rows out again.
    /// </summary>
    public class cPrefabControllerHomeUICatalogDetailWeaponStatus : aPrefabController
    {
        private const int WeaponStarMax = 7;

        /// <summary>
        /// Assigned in Awake. SetWeapon and SetCorrectionParameter look up every widget through it,
        /// so they need Awake to have run first.
        /// </summary>
        private cMbUIControlIndexer m_Indexer = null;

        private cWeapon m_Weapon = null;
        private UIGrid m_ParaGrid = null;
        private cMbUICommonRarity m_Rarity = null;

        public cPrefabControllerHomeUICatalogDetailWeaponStatus(aSceneController parentScene) : base(parentScene)
        {
        }

        /**
        * @brief 資源の構築
        */
        public IEnumerator Create(cWeapon weapon)
        {
            // The bundle is polled once per frame until it is loaded. It is unloaded only after
            // InstantiatePrefabUI, because the prefab is read from ab.Object.
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load(cResourceDefinesUI.HomeUICatalogDetailWeaponStatus);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }
            // プレハブからインスタンスを構築
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload();

            // 武器情報セット
            SetWeapon(weapon);
        }

        public override void Awake()
        {
            // インデクサ取得
            m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
            // 参照取得
            m_ParaGrid = m_Indexer.getComponent<UIGrid>("ParaGrid");
            m_Rarity = m_Indexer.getComponent<cMbUICommonRarity>("Rarity");

            // 初期化開始
            ShowInit();
        }

        public override void Start()
        {
            // ゲーム開始時初期化
            InitializeEnd();
        }

        public override void Update()
        {
            // 初期化完了待ち
            if (IsInitialize == false)
            {
                return;
            }
            // 演出中状態監視
            if (this.IsPlaying)
            {
                return;
            }
        }

        /**
         * @brief 武器情報セット
         */
        public void SetWeapon(cWeapon weapon)
        {
            m_Weapon = weapon;

            // Each label is found by its indexer name and filled inside the callback. The Lv label
            // shows Data.LevelMax rather than a current level, formatted with the shared parameter
            // format.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Name", (text) => {
                text.text = m_Weapon.Data.Name;
            });
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Lv", (text) => {
                text.text = string.Format(Text.Get(cTextFormat.CommonParamDefaultFormat), m_Weapon.Data.LevelMax);
            });
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "Atk", (text) => {
                text.text = string.Format(Text.Get(cTextFormat.CommonParamDefaultFormat), m_Weapon.Atk);
            });
            // Each sub-parameter row appears only when its value is above zero; for example HP 0
            // hides the HP row and HP 12 shows 12. The grid Reposition that follows closes the
            // gaps left by hidden rows.
            SetCorrectionParameter("HP", m_Weapon.HP);
            SetCorrectionParameter("Def", m_Weapon.Def);
            SetCorrectionParameter("MAtk", m_Weapon.MAtk);
            SetCorrectionParameter("MDef", m_Weapon.MDef);
            SetCorrectionParameter("SpAtk", m_Weapon.Sp_Atk_Disp);
            SetCorrectionParameter("SpDef", m_Weapon.Sp_Def_Disp);
            SetCorrectionParameter("SpMAtk", m_Weapon.Sp_MAtk_Disp);
            SetCorrectionParameter("SpMDef", m_Weapon.Sp_MDef_Disp);
            SetCorrectionParameter("Agi", m_Weapon.Agi);
            SetCorrectionParameter("Luck", m_Weapon.Luck);
            SetCorrectionParameter("Faith", m_Weapon.Faith);
            SetCorrectionParameter("Care", m_Weapon.Care);
            // 表示更新
            m_ParaGrid.Reposition();

            // レアリティセット
            m_Rarity.SetRarity(weapon.Rare, weapon.getRareMax());

            // The equip limit block is shown with a male or female text only for those two sex
            // values; any other value hides the whole block.
            GameObject equipLimitRoot = m_Indexer.getGameObject("EquipLimit");
            switch (m_Weapon.Sex)
            {
            case eSex.Male:
                CSTransform.SetSafeActive(equipLimitRoot, true);
                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "EquipLimitTarget", (text) => {
                    text.text = string.Format(Text.Get(cTextResourceDefinesUICommon.CommonWeaponDetails_MaleSamurai));
                });
                break;
            case eSex.Female:
                CSTransform.SetSafeActive(equipLimitRoot, true);
                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "EquipLimitTarget", (text) => {
                    text.text = string.Format(Text.Get(cTextResourceDefinesUICommon.CommonWeaponDetails_FemaleSamurai));
                });
                break;
            default:
                CSTransform.SetSafeActive(equipLimitRoot, false);
                break;
            }

            // Icons come from the weapon type and from ElementTrue, not from any other element
            // field.
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "WeaponType", (sprite) => {
                sprite.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
            });
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "Element", (sprite) => {
                sprite.spriteName = Utility.getElementIconName(m_Weapon.ElementTrue);
            });
            // The text key is "CommonWeaponEffect" followed by the general-format text of
            // m_Weapon.Effect, so each effect value needs a matching text entry.
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SkillEffect", (text) => {
                text.text = Text.Get(string.Format("CommonWeaponEffect{0:G}", m_Weapon.Effect));
            });
            cUtility.searchIndexAndSetupComponent<UISprite>(m_Indexer, "SkillEffectIcon", (icon) => {
                icon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(m_Weapon.Effect);
            });
        }

        /// <summary>
        /// Public entry point that lays out the parameter grid again, for callers that change rows
        /// after SetWeapon.
        /// </summary>
        public void GridReposition()
        {
            m_ParaGrid.Reposition();
        }

        /// <summary>
        /// The object named str is the value label, and its parent is the whole row, so the row is
        /// toggled through the parent. Example: str "Agi" with value 3 activates the row and writes
        /// 3 in the sub-parameter format; value 0 or a negative value deactivates the row and
        /// leaves the label unchanged.
        /// </summary>
        private void SetCorrectionParameter(string str, int value)
        {
            GameObject korobi = m_Indexer.getGameObject(str);
            if (value > 0)
            {
                CSTransform.SetSafeActive(CSTransform.GetParent(korobi), true);
                cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, str, (text) => {
                    text.text = string.Format(Text.Get(cTextFormat.CommonWeaponSubParamDefaultFormat), value);
                });
            }
            else
            {
                CSTransform.SetSafeActive(CSTransform.GetParent(korobi), false);
            }
        }
    }

    /// <summary>
    /// Filter bar of five tabs. Update reports a tab's release through TapFilter and keeps the
    /// chosen tab in CurrentFilter; updateFilter highlights the tab whose index is TapFilter.
    /// </summary>
    public class cPrefabControllerHomeUICatalogItemTab : aPrefabController
    {
        /// <summary>
        /// Sets the sizes of the button and effect arrays and the number of Tab1..Tab5 objects
        /// Awake looks up.
        /// </summary>
        private const int FilterMax = 5;

        /// <summary>
        /// Index of the tab released in the current frame. After the first Update it is -1 on
        /// frames with no release; before that it is 0.
        /// </summary>
        private int m_TapFilter;
        /// <summary>
        /// Last tab the user released. Unlike m_TapFilter it is not reset each frame, so it keeps
        /// the active filter.
        /// </summary>
        private int m_CurrentFilter;

        private cMbUIControlButton[] m_FilterButton;
        private cMbUICommonTabEffect[] m_FilterButtonEffect;

        public cPrefabControllerHomeUICatalogItemTab(aSceneController parentScene) : base(parentScene)
        {
            m_FilterButton = new cMbUIControlButton[FilterMax];
            m_FilterButtonEffect = new cMbUICommonTabEffect[FilterMax];

            m_CurrentFilter = m_TapFilter = 0;
        }

        public int TapFilter
        {
            get { return m_TapFilter; }
        }
        public int CurrentFilter
        {
            get { return m_CurrentFilter; }
        }

        /**
        * @brief 資源の構築
        */
        public IEnumerator create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            // Loads the HomeUIInventry prefab, named as it stands, and waits one frame per poll
            // until it is ready.
            cAssetBundle ab = rm.Load(cResourceDefinesUI.HomeUIInventry);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }
            // プレハブからインスタンスを構築
            rm.InstantiatePrefabUI(ab.Object, this);
            ab.Unload();
        }

        public override void Awake()
        {
            // インデクサ取得
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            for (int i = 0; i < FilterMax; ++i)
            {
                // Tab object names are one-based while the arrays are zero-based, for example i =
                // 0 reads "Tab1".
                int tabNo = i + 1;
                m_FilterButton[i] = indexer.getGameObject("Tab" + tabNo).GetComponent<cMbUIControlButton>();
                m_FilterButtonEffect[i] = indexer.getGameObject("Tab" + tabNo).GetComponent<cMbUICommonTabEffect>();
                // All highlight effects start off; Start turns on the one for the initial tab.
                m_FilterButtonEffect[i].SetEnable(false);
            }

            // 初期化開始
            ShowInit();
        }

        public override void Start()
        {
            // ゲーム開始時初期化
            InitializeEnd();
            // m_TapFilter is still 0 here, so the first tab is highlighted when the bar first
            // appears.
            updateFilter();
        }

        public override void Update()
        {
            // 初期化完了待ち
            if (IsInitialize == false)
            {
                return;
            }
            // 演出中状態監視
            if (this.IsPlaying)
            {
                return;
            }

            // Reset on every active frame so callers see a tap for one frame only. The loop stops
            // at the first released button in index order, and only then is CurrentFilter changed
            // and the highlight redrawn.
            m_TapFilter = -1;
            for (int i = 0; i < FilterMax; ++i)
            {
                if (m_FilterButton[i].State == eBtnState.Release)
                {
                    m_TapFilter = m_CurrentFilter = i;
                    updateFilter();
                    break;
                }
            }
        }

        /// <summary>
        /// Turns on only the effect whose index equals m_TapFilter and turns off the rest. It is
        /// called only from Start and after a release, so the tapped tab stays highlighted on later
        /// frames when m_TapFilter is -1.
        /// </summary>
        private void updateFilter()
        {
            for (int i = 0; i < FilterMax; ++i)
            {
                if (m_FilterButtonEffect[i] != null)
                {
                    m_FilterButtonEffect[i].SetEnable(i == m_TapFilter);
                }
            }
        }
    }

    /// <summary>
    /// A catalog list row. The eType given to Create decides what apply writes: menu title, icon
    /// and count, or quest titles with chapter, part and stage labels. The static Create*
    /// coroutines build whole lists of rows.
    /// </summary>
    public class cPrefabControllerHomeUICatalogListItem : aPrefabController
    {
        /// <summary>
        /// Row kind passed to Create; apply switches on it, and None makes apply return without
        /// writing anything.
        /// </summary>
        private enum eType
        {
            None,
            General,
            Menu,
            Chara,
            CharaStage,
            Event,
            EventStage,
            Chapter,
            Part,
            Stage,
            FirstDL,
        }
        /// <summary>
        /// Static and shared by every row. Each Create* coroutine replaces it with its grid
        /// argument, and ReleaseList removes rows from whichever grid was stored last.
        /// </summary>
        private static UIGrid m_Grid = null;
        /// <summary>
        /// Static thumbnails built only by CreateQuestList for character quest catalogs, one per
        /// catalog entry. ReleaseList frees them and sets the field back to null.
        /// </summary>
        private static iPrefabControllerCommonThumb[] m_Thumbs = null;

        private eCatalogMenuMode m_MenuMode;    // 表示メニュー
        private cQuestInfomation m_Quest;   // クエスト情報

        private UILabel m_Title;
        private cMbUIControlButton m_Button;

        private UISprite m_ThumbSp;
        private UILabel m_CountLabel;
        private GameObject m_ThumbPos;

        private UILabel m_ChapterAndPart;
        private UILabel m_ChapterAndPartMin;

        private eType m_Type;

        private cSamurai m_Samurai = null;
        /// <summary>
        /// Set by checkButton on a button release and cleared when Press is read.
        /// </summary>
        private bool m_Press;

        /// <summary>
        /// Indexed by (int)m_MenuMode together with m_titMenu. apply reads only indexes 2 through
        /// 11, and the icon and title for one mode share the same index.
        /// </summary>
        private string[] m_icnMenu = new string[] {
                                            null, null,
                                            "ic_m_story", "ic_m_samurai", "ic_m_weapon", "ic_m_weapon", "ic_m_item", "ic_m_enemy",
                                            "ic_m_story", "ic_m_story", "ic_m_story", "ic_m_story", null, null, null, null };
        private string[] m_titMenu = new string[] {
                                            null, null,
                                            "HomeCatalogScenario", "HomeCatalogSamurai", "HomeCatalogWeapon", "HomeCatalogKunoichiWeapon", "HomeCatalogItem", "HomeCatalogEnemy",
                                            "HomeCatalogFirstDL", "HomeCatalogMainStory", "HomeCatalogCharaQuest", "HomeCatalogEvent",
                                            null, null, null, null };

        private int m_count;
        /// <summary>
        /// Raised by each private setter. Update calls apply on each active frame while it is true,
        /// and apply clears it at its end.
        /// </summary>
        private bool m_reqApply = false;

        public cPrefabControllerHomeUICatalogListItem(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            // 参照取得
            m_Title = indexer.getComponent<UILabel>("Title");
            m_Button = indexer.getComponent<cMbUIControlButton>("Button");

            m_ThumbSp = indexer.getComponent<UISprite>("Thumb");
            m_CountLabel = indexer.getComponent<UILabel>("Count");
            m_ThumbPos = indexer.getGameObject("ThumbPos");

            m_ChapterAndPart = indexer.getComponent<UILabel>("Chapter");
            m_ChapterAndPartMin = indexer.getComponent<UILabel>("ChapterPartMin");

            // 初期化開始
            ShowInit();
        }

        public override void Start()
        {
            // ゲーム開始時初期化
            InitializeEnd();
        }

        public override void Update()
        {
            // 初期化完了待ち
            if (IsInitialize == false)
            {
                return;
            }
            // 演出中状態監視
            if (this.IsPlaying)
            {
                return;
            }

            // The button is checked before the deferred apply, so a press is latched even on the
            // frame a row is filled.
            checkButton();
            if (m_reqApply) { apply(); }
        }

        private void checkButton()
        {
            // Rows without a Button widget, or with the button inactive or disabled, never latch a
            // press.
            if (m_Button == null) { return; }
            if (m_Button.isActiveAndEnabled == false) { return; }
            if (m_Button.State == eBtnState.Release)
            {
                m_Press = true;
            }
        }

        /// <summary>
        /// Only instantiates on the UI layer and stores the row kind. The caller has to pass a
        /// bundle that has already finished loading and unload it afterwards.
        /// </summary>
        private void Create(cAssetBundle ab, eType type = eType.Menu)
        {
            m_Type = type;
            cResourceManager rm = ParentScene.ResourceManager;

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
        }

        /// <summary>
        /// Needs m_Thumbs built by CreateQuestList and an idx within it, plus m_Samurai set. The
        /// thumb is parented under ThumbPos with zero local position and unit scale, its atlas load
        /// is started as a separate coroutine, and it is registered as a child controller.
        /// </summary>
        private void SetThumb(int idx)
        {
            cPrefabControllerCommonSamuraiThumb thm = (cPrefabControllerCommonSamuraiThumb)m_Thumbs[idx];
            thm.setSamurai(m_Samurai, eSamuraiThumbType.Simple);
            cGameManager.StartCoroutine(thm.loadAtlas());
            thm.Object.transform.parent = m_ThumbPos.gameObject.transform;
            thm.Object.transform.localPosition = Vector3.zero;
            thm.Object.transform.localScale = Vector3.one;
            this.AddChildPrefabController(thm);
        }

        /// <summary>
        /// Like the other setters below, this only stores the value and marks the row for apply on
        /// a later Update.
        /// </summary>
        private void SetMode(eCatalogMenuMode mode)
        {
            m_MenuMode = mode;
            m_reqApply = true;
        }

        public eCatalogMenuMode GetMode()
        {
            return m_MenuMode;
        }

        private void SetCount(int count)
        {
            m_count = count;
            m_reqApply = true;
        }

        private void SetQuest(cQuestInfomation quest)
        {
            m_Quest = quest;
            m_reqApply = true;
        }

        private void SetSamurai(cSamurai sam)
        {
            m_Samurai = sam;
            m_reqApply = true;
        }

        public cQuestInfomation GetQuest()
        {
            return m_Quest;
        }

        /// <summary>
        /// Reading clears the latch, so each release is reported to one read only; a second read in
        /// the same frame returns false.
        /// </summary>
        public bool Press
        {
            get
            {
                bool btn = m_Press;
                m_Press = false;
                return btn;
            }
        }

        /// <summary>
        /// Quest kinds read m_Quest without a null check, so SetQuest must come before the row's
        /// first apply; the Create* coroutines do this right after Create. For a menu mode outside
        /// 2 through 11, or for FirstDL, txt stays null and the title is set to null.
        /// </summary>
        private void apply()
        {
            if (eType.None == m_Type) { return; }

            string txt = null;

            switch (m_Type)
            {
            case eType.Menu:
                int idx = (int)m_MenuMode;
                if ((2 <= idx) && (idx <= 11))
                {
                    string label = m_titMenu[idx];
                    txt = Text.Get(label);
                    m_ThumbSp.spriteName = m_icnMenu[idx];
                    m_CountLabel.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogCount),m_count);
                }
                break;
            case eType.Chara:
                txt = m_Quest.Title;
                break;
            case eType.CharaStage:
                txt = m_Quest.Title;
                break;
            case eType.Event:
                txt = m_Quest.StoryTitle;
                break;
            case eType.EventStage:
                txt = m_Quest.Title;
                break;
            case eType.General:
                txt = m_Quest.Title;
                break;
            case eType.Chapter:
                int chapter = m_Quest.Story;
                txt = m_Quest.StoryTitle;
                // Number labels are text keys made by appending the number to HomeCatalogKNum; for
                // example chapter 3 looks up that prefix followed by "3". Chapter rows show the
                // chapter on the main label and clear the small label.
                string chapterNum = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, chapter));
                m_ChapterAndPart.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogChapter), chapterNum);
                m_ChapterAndPartMin.text = string.Empty;
                break;
            case eType.Part:
                // Part rows put the chapter on the small label and the part on the main label.
                int chapterPart = m_Quest.Story;
                int part = m_Quest.Part;
                txt = m_Quest.PartTitle;
                string chapterPartChapter = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, chapterPart));
                string chapterPartPart = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, part));
                m_ChapterAndPartMin.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogChapter), chapterPartChapter);
                m_ChapterAndPart.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogPart), chapterPartPart);
                break;
            case eType.Stage:
                // Stage rows put chapter and part together on the small label and the stage on the
                // main label, each number going through the same key lookup.
                int chapterStage = m_Quest.Story;
                int partStage = m_Quest.Part;
                int stage = m_Quest.Stage;
                txt = m_Quest.Title;
                string stageChapter = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, chapterStage));
                string stagePart = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, partStage));
                string stage2 = Text.Get(string.Format("{0}{1}", cTextResourceDefinesHome.HomeCatalogKNum, stage));
                m_ChapterAndPartMin.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogChapterPart), stageChapter, stagePart);
                m_ChapterAndPart.text = string.Format(Text.Get(cTextResourceDefinesHome.HomeCatalogStage), stage2);
                break;
            case eType.FirstDL:
                break;
            }

            if (m_Title == null) { return; }
            // A quest whose isEventDemoOpen is false shows the unknown-title text and has its
            // button disabled. Menu rows have no quest, so this never applies to them.
            if (m_Quest != null && !m_Quest.isEventDemoOpen)
            {
                txt = Text.Get(cTextResourceDefinesHome.HomeCatalogUnknown);
                m_Button.Mode = eBtnInputMode.Disable;
            }
            m_Title.text = txt;

            m_reqApply = false;
        }

        /// <summary>
        /// Builds one menu row per mode in modelist into list[0..len-1] from a single bundle, then
        /// adds the rows to the grid in list order. Each row waits for its own initialization
        /// before it is added, and the grid is laid out once at the end. An empty modelist returns
        /// before anything loads.
        /// </summary>
        public static IEnumerator CreateMenuList(
            cSceneControllerHomeCatalog parent,
            UIGrid grid,
            cPrefabControllerHomeUICatalogListItem[] list,
            eCatalogMenuMode[] modelist)
        {
            int len = modelist.Length;
            if (len == 0) { yield break; }

            cResourceManager rm = parent.ResourceManager;
            string path = cResourceDefinesUI.HomeUICatalogListitemMenu;
            cAssetBundle ab = rm.Load(path);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            for (int i = 0; i < len; ++i)
            {
                eCatalogMenuMode menumode = modelist[i];
                cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem(parent);
                item.Create(ab, eType.Menu);
                item.SetMode(menumode);

                // Count shown on the row: Item adds up five item lists, Scenario adds up the
                // story, character and event quest lists, FirstDL is fixed at 1, and any mode not
                // listed shows 0.
                int count = 0;
                switch (menumode)
                {
                case eCatalogMenuMode.Samurai:
                    count = parent.Util.SamuraiList.CountOpenCatalogNo;
                    break;
                case eCatalogMenuMode.Weapon:
                    count = parent.Util.WeaponList.CountOpenCatalogNo;
                    break;
                case eCatalogMenuMode.KunoichiWeapon:
                    count = parent.Util.KunoichiWeaponList.CountOpenCatalogNo;
                    break;
                case eCatalogMenuMode.Enemy:
                    count = parent.Util.EnemyList.CountOpen;
                    break;
                case eCatalogMenuMode.Item:
                    count = parent.Util.getItemList(cCatalogList.MarkL).CountOpen;
                    count += parent.Util.getItemList(cCatalogList.MarkM).CountOpen;
                    count += parent.Util.getItemList(cCatalogList.MarkR).CountOpen;
                    count += parent.Util.getItemList(cCatalogList.MarkBook).CountOpen;
                    count += parent.Util.getItemList(cCatalogList.MarkMaterial).CountOpen;
                    break;
                case eCatalogMenuMode.StoryQuest:
                    count = parent.Util.StoryQuestList.CountOpen;
                    break;
                case eCatalogMenuMode.StoryQuestPart:
                    count = parent.Util.StoryQuestList.CountOpen;
                    break;
                case eCatalogMenuMode.CharaQuest:
                    count = parent.Util.CharaQuestList.CountOpen;
                    break;
                case eCatalogMenuMode.EventQuest:
                    count = parent.Util.EventQuestList.CountOpen;
                    break;
                case eCatalogMenuMode.Scenario:
                    count = parent.Util.StoryQuestList.CountOpen;
                    count += parent.Util.CharaQuestList.CountOpen;
                    count += parent.Util.EventQuestList.CountOpen;
                    break;
                case eCatalogMenuMode.FirstDL:
                    count = 1;
                    break;
                }
                item.SetCount(count);

                list[i] = item;
            }
            // The bundle is unloaded once, after every row has been instantiated from it.
            ab.Unload();

            // グリッドへ登録
            m_Grid = grid;
            // This loop goes over the whole list array, so every entry of list must hold a row by
            // this point.
            foreach (cPrefabControllerHomeUICatalogListItem item in list)
            {
                while (!item.IsInitialize)
                {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            // 表示更新
            m_Grid.Reposition();
        }
        /// <summary>
        /// Builds one quest row per catalog entry, up to CountMaxList. Character quests use the
        /// character prefab and first build the shared thumbnail array, story quests use chapter
        /// rows, and event, FirstDL and all other catalogs use the general prefab with their own
        /// row kind.
        /// </summary>
        public static IEnumerator CreateQuestList(
            aSceneController parent,
            UIGrid grid,
            cPrefabControllerHomeUICatalogListItem[] list,
            cCatalogList catalog)
        {
            eCatalogType catalogtype = catalog.Type;

            int len = catalog.CountMaxList;
            if (len == 0) { yield break; }

            cResourceManager rm = parent.ResourceManager;

            eType type = eType.General;
            string path = cResourceDefinesUI.HomeUICatalogListitem;
            if (catalogtype == eCatalogType.CharaQuest)
            {
                type = eType.Chara;
                path = cResourceDefinesUI.HomeUICatalogListitemChara;

                m_Thumbs = new iPrefabControllerCommonThumb[len];
                cGameManager gm = cGameManager.GetInstance();
                // Fade-in is used only in high spec mode and off Android; the thumbnails are
                // created at scale 0.9 before the row prefab is loaded.
                bool fadeInUsed = (gm.HighSpecMode) && (Application.platform != RuntimePlatform.Android);
                yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(parent, m_Thumbs, eLayer.UI, 0.9f, fadeInUsed));
            }
            else if (catalogtype == eCatalogType.StoryQuest)
            {
                type = eType.Chapter;
                path = cResourceDefinesUI.HomeUICatalogListitemChapter;
            }
            else if (catalogtype == eCatalogType.EventQuest)
            {
                type = eType.Event;
            }
            else if (catalogtype == eCatalogType.FirstDL)
            {
                type = eType.FirstDL;
            }

            cAssetBundle ab = rm.Load(path);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            for (int i = 0; i < len; ++i)
            {
                cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem(parent);
                item.Create(ab, type);
                // The second argument to get is passed as true only in this coroutine;
                // CreateQuestSubList calls get with the index alone.
                item.SetQuest(catalog.get<cQuestInfomation>(i, true));

                list[i] = item;
            }
            ab.Unload();

            // 登場サムライサムネイルロード待ち
            if (type == eType.Chara)
            {
                // For character rows every row is waited on before any is added to the grid. The
                // grid loop below then finds them already initialized and goes through without
                // yielding.
                foreach (cPrefabControllerHomeUICatalogListItem item in list)
                {
                    while (!item.IsInitialize)
                    {
                        yield return null;
                    }
                }
            }

            // グリッドへ登録
            m_Grid = grid;
            foreach (cPrefabControllerHomeUICatalogListItem item in list)
            {
                while (!item.IsInitialize)
                {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            // 表示更新
            m_Grid.Reposition();
        }

        /// <summary>
        /// Builds stage rows for a variation list: chapter-prefab Stage rows by default, or
        /// general-prefab CharaStage rows for character quests, one per entry up to Count.
        /// </summary>
        public static IEnumerator CreateQuestSubList(
            aSceneController parent,
            UIGrid grid,
            cPrefabControllerHomeUICatalogListItem[] list,
            cCatalogVariationList catalog,
            cSamurai sam = null)
        {
            eCatalogType catalogtype = catalog.Type;

            int len = catalog.Count;
            if (len == 0) { yield break; }

            cResourceManager rm = parent.ResourceManager;

            eType type = eType.Stage;
            string path = cResourceDefinesUI.HomeUICatalogListitemChapter;
            if (catalogtype == eCatalogType.CharaQuest)
            {
                type = eType.CharaStage;
                path = cResourceDefinesUI.HomeUICatalogListitem;
            }

            cAssetBundle ab = rm.Load(path);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            for (int i = 0; i < len; ++i)
            {
                cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem(parent);
                item.Create(ab, type);
                item.SetQuest(catalog.get<cQuestInfomation>(i));

                list[i] = item;
            }
            ab.Unload();

            // 登場サムライサムネイルロード待ち
            if (type == eType.CharaStage)
            {
                foreach (cPrefabControllerHomeUICatalogListItem item in list)
                {
                    while (!item.IsInitialize)
                    {
                        yield return null;
                    }
                }
            }

            // グリッドへ登録
            m_Grid = grid;
            foreach (cPrefabControllerHomeUICatalogListItem item in list)
            {
                while (!item.IsInitialize)
                {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            // 表示更新
            m_Grid.Reposition();
        }

        /// <summary>
        /// Same flow as the other builders over a plain quest array; isStage picks Stage rows,
        /// otherwise Part rows, and both use the chapter prefab.
        /// </summary>
        public static IEnumerator CreateQuestPartStageList(
            aSceneController parent,
            UIGrid grid,
            cPrefabControllerHomeUICatalogListItem[] uilist,
            cQuestInfomation[] questlist, bool isStage)
        {
            int len = questlist.Length;
            if (len == 0) { yield break; }

            cResourceManager rm = parent.ResourceManager;

            string path = cResourceDefinesUI.HomeUICatalogListitemChapter;

            cAssetBundle ab = rm.Load(path);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            for (int i = 0; i < len; ++i)
            {
                cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem(parent);
                item.Create(ab, (isStage) ? eType.Stage : eType.Part);
                item.SetQuest(questlist[i]);

                uilist[i] = item;
            }
            ab.Unload();

            // グリッドへ登録
            m_Grid = grid;
            foreach (cPrefabControllerHomeUICatalogListItem item in uilist)
            {
                while (!item.IsInitialize)
                {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            // 表示更新
            m_Grid.Reposition();
        }

        /// <summary>
        /// Builds EventStage rows from the general prefab, one per quest, and adds them to the
        /// grid.
        /// </summary>
        public static IEnumerator CreateEventQuestStageList(
            aSceneController parent,
            UIGrid grid,
            cPrefabControllerHomeUICatalogListItem[] uilist,
            cQuestInfomation[] questlist)
        {
            int len = questlist.Length;
            if (len == 0) { yield break; }

            cResourceManager rm = parent.ResourceManager;

            string path = cResourceDefinesUI.HomeUICatalogListitem;

            cAssetBundle ab = rm.Load(path);
            // ロード完了待ち
            while (ab.IsLoading)
            {
                yield return null;
            }

            for (int i = 0; i < len; ++i)
            {
                cPrefabControllerHomeUICatalogListItem item = new cPrefabControllerHomeUICatalogListItem(parent);
                item.Create(ab, eType.EventStage);
                item.SetQuest(questlist[i]);

                uilist[i] = item;
            }
            ab.Unload();

            // グリッドへ登録
            m_Grid = grid;
            foreach (cPrefabControllerHomeUICatalogListItem item in uilist)
            {
                while (!item.IsInitialize)
                {
                    yield return null;
                }
                m_Grid.AddChild(item.Object.transform);
            }
            // 表示更新
            m_Grid.Reposition();
        }



        /// <summary>
        /// Starts the atlas release of every shared thumbnail before waiting on any of them, so the
        /// releases run at the same time instead of one after another.
        /// </summary>
        public static IEnumerator ReleaseList(cPrefabControllerHomeUICatalogListItem[] list)
        {
            if(m_Thumbs != null)
            {
                if(m_Thumbs.Length > 0)
                {
                    foreach (iPrefabControllerCommonThumb thm in m_Thumbs)
                    {
                        cGameManager.StartCoroutine(thm.releaseAtlas());
                    }

                    foreach (iPrefabControllerCommonThumb thm in m_Thumbs)
                    {
                        // Waits while each thumb still reports State_Lock after its atlas release was
                        // started, and only then destroys it, so no thumb is destroyed while its
                        // release coroutine is still running.
                        while(thm.checkState(iPrefabControllerCommonThumb.State_Lock) == true)
                        { 
                            yield return null;
                        }

                        thm.Destroy(true);
                    }
                }
                // Cleared so a later ReleaseList, or a list built without thumbnails, does not
                // release these thumbnails again.
                m_Thumbs = null;
            }

            // ボタンリスト破棄
            foreach (cPrefabControllerHomeUICatalogListItem item in list)
            {
                // Only detaches rows from the last stored grid; the row controllers are not
                // destroyed here. Every list entry must be non-null.
                m_Grid.RemoveChild(item.Object.transform);
            }
        }
    }

    /// <summary>
    /// Samurai thumbnail used as a list cell, adding a serial number, a sold flag and a sort mode;
    /// createCellItemArray fills an array with these cells from one shared template.
    /// </summary>
    public class cPrefabControllerHomeUICellItem : cPrefabControllerCommonSamuraiThumb
    {
        /// <summary>
        /// Thumb state flags as the list cells test them: suspended while an atlas load or
        /// release of the thumb is running.
        /// </summary>
        public static class eState
        {
            public const int Loaded = State_RequestRelease;
            public const int Loading = State_RequestLoad;
            public const int ForceRelease = State_RequestForceRelease;
            public const int LoadSuspended = eCommonThumbState.IS_LOADING_ATLAS;
            public const int ReleaseSuspended = eCommonThumbState.IS_PARENT_LOADING;
        }

        /// <summary>
        /// Backing value for Serial; the setter also renames the cell's object.
        /// </summary>
        private int m_Serial = 0;
        private bool m_Selled = false;

        public cPrefabControllerHomeUICellItem(aSceneController parentScene) : base(parentScene)
        { }

        /// <summary>
        /// The object is named after the serial, for example 42 gives "42", so a cell can be found
        /// by its object name.
        /// </summary>
        public int Serial
        {
            set
            {
                m_Serial = value;
                Object.name = value.ToString();
            }
            get { return m_Serial; }
        }

        /// <summary>
        /// Any assignment, true or false, stores true, so once set the flag stays true.
        /// </summary>
        public bool Selled
        {
            set { m_Selled = true; }
            get { return m_Selled; }
        }

        public void setMode(eSamuraiSort sort_type)
        {
            SortType = sort_type;
        }

        /// <summary>
        /// Does nothing for a null or empty array. Otherwise it loads the thumbnail bundle once,
        /// makes one inactive template from it, yields a frame, creates a cell in every slot from
        /// that template, then unloads the bundle and destroys the template while the cells stay.
        /// </summary>
        public static IEnumerator createCellItemArray(
            aSceneController parentScene,
            iPrefabControllerCommonThumb[] array,
            eLayer layer = eLayer.UI,
            float scale_xy = 1.0f)
        {
            if(array == null){ yield break; }
            if(array.Length == 0){ yield break; }

            cResourceManager rm = parentScene.ResourceManager;
            cAssetBundle ab = rm.Load(cResourceDefinesUI.CommonSamuraiThumb);
            while(ab.IsLoading){ yield return null; }
            GameObject gb = (GameObject)GameObject.Instantiate(ab.Object);
            CSTransform.SetSafeActive(gb,false);
            yield return null;

            cGameManager gm = cGameManager.GetInstance();
            // Fade-in is used only in high spec mode and off Android, and the same flag also sets
            // loadAtlasNoWaitReference on every cell.
            bool fadeInUsed = (gm.HighSpecMode) && (Application.platform != RuntimePlatform.Android);
            for(int i=0; i<array.Length; i++)
            {
                array[i] = new cPrefabControllerHomeUICellItem(parentScene);
                ((cPrefabControllerHomeUICellItem)array[i]).fadeInUsed = fadeInUsed;
                ((cPrefabControllerHomeUICellItem)array[i]).loadAtlasNoWaitReference = fadeInUsed;
                // The cells are instantiated from the inactive template object, not from the
                // bundle asset directly, and each gets the requested scale.
                rm.InstantiatePrefabUI(gb, (cPrefabControllerHomeUICellItem)array[i], layer);
                ((cPrefabControllerHomeUICellItem)array[i]).setThumbScale(scale_xy);
            }
            ab.Unload();
            GameObject.Destroy(gb);
        }
    }
}
