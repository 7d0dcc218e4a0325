/*
 * Shows a detail screen for one weapon, built from a main prefab plus status, profile and
 * material-profile panels stacked in a vertical grid, with an equipped-samurai thumbnail and a 2D
 * figure. Create loads and parents the prefabs, Setup fills the catalog slots and picks the
 * Samurai or Kunoichi path, and Apply pushes the current weapon into the panels after releasing
 * the atlases of the previous one. Each frame Update turns button releases and swipes into Press
 * flags and page changes. The coroutines executeWeaponDetail and executeCatalogMode and the static
 * Execute helpers poll those flags to drive smith transitions, favorites, popups and rarity
 * browsing. The static looper reuses one instance and steps through a weapon list on horizontal
 * swipes, wrapping at both ends.
 */
using Samurai.Network;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIWeaponDetail : aPrefabController
    {
        /// <summary>
        /// Direction of a latched horizontal swipe. Update sets LEFT or RIGHT only while the state
        /// is NONE, so the first swipe wins until InitSwipeState clears it.
        /// </summary>
        public enum SwipeState
        {
            NONE,
            LEFT,
            RIGHT
        }

        /// <summary>
        /// Requests the same four UI bundles that Create later loads one at a time: two from
        /// "UI/Home" and two from "UI/Common".
        /// </summary>
        public class cWeaponDetailPreloader : aAssetBundlePreloader
        {
            public override void StartLoad(cResourceManager rm)
            {
                this.StartLoadBinder(rm, "UI/Home", new string[]
                {
                    "UIWeaponDetailStatus",
                    "UIWeaponDetailProfile"
                });
                this.StartLoadBinder(rm, "UI/Common", new string[]
                {
                    "UIWeaponDetail",
                    "UIWeaponDetailMaterialProfile"
                });
            }
        }

        private const float CatalogTopInfoPosXDiff = 210f;

        /// <summary>
        /// Grid centering component; setCenterWindow is the only place that calls CenterOn on it.
        /// </summary>
        private UICenterOnChild m_Center;

        private cMbUIControlButton m_EvoluButton;

        /// <summary>
        /// The Press fields are rewritten every Update from the button state, so each is true only
        /// on frames where its button reads Release.
        /// </summary>
        private bool m_PressEvolu;

        private cMbUIControlButton m_UpgreadButton;

        private bool m_PressUpgread;

        private cMbUIControlButton m_MenuButton;

        private bool m_PressMenu;

        private cMbUIControlButton m_ReturnButton;

        private bool m_PressReturn;

        private cMbUIControlButton m_CatalogBtn;

        private bool m_PressCatalog;

        private cMbUISimpleFade m_CatalogBtnFade;

        private cMbUIControlButton m_PageUpButton;

        private cMbUIControlButton m_PageDownButton;

        /// <summary>
        /// m_Swipe drives vertical paging between the status and profile pages. m_Swipe2 drives
        /// horizontal swipes and stays null until SetSwipe2(false), so horizontal swipes are
        /// ignored unless a caller turns them on.
        /// </summary>
        private cMbUIControlSwipe m_Swipe;

        private cMbUIControlSwipe m_Swipe2;

        private cMbUIControlIndexer m_Indexer;

        private UISprite m_Figure2D;

        private UITweener m_Figure2DTween;

        private GameObject m_Menu;

        private GameObject m_DetailRoot;

        private UISprite m_CatalogTitle;

        private GameObject m_CatalogRoot;

        private cMbUIControlButton m_BtnRarityUp;

        private cMbUIControlButton m_BtnRarityDown;

        private UILabel m_CatalogNo;

        private Samurai.App.UICommon.cMbUICommonWeaponStatus m_mbWeaponStatus;

        private cWeapon m_CatalogWeaponCurrent;

        private Samurai.App.UICommon.cMbUICommonRarity m_mbRarity;

        /// <summary>
        /// m_WeaponOrigin is the weapon the screen was opened for. m_Weapon is the one currently
        /// displayed; Apply takes it from Current, so in catalog mode it can be a built copy of
        /// another rarity.
        /// </summary>
        private cWeapon m_WeaponOrigin;

        private cWeapon m_Weapon;

        /// <summary>
        /// Samurai that has m_Weapon equipped, or null. Apply sets it, and releaseResource uses it
        /// to decide whether the thumbnail atlas must be released.
        /// </summary>
        private cSamurai m_Samurai;

        private bool m_isCatalogMode;

        private bool m_isKunoichiWeapon;

        /// <summary>
        /// Set once in the constructor. setupSmithButton shows the Evolu and Upgread buttons only
        /// when this is true and the screen is not in simple mode.
        /// </summary>
        private bool m_SmithOpen;

        /// <summary>
        /// Each Setup clears this, so the next Show centers the grid on the first visible panel
        /// exactly once.
        /// </summary>
        private bool m_FirstShowEnd;

        /// <summary>
        /// Simple mode hides the smith and catalog buttons. Apply forces it on for material
        /// weapons, and it stays on until the next Setup.
        /// </summary>
        private bool m_isSimple;

        private bool m_HideFavo;

        private Samurai.App.Home.eDetailResult m_DetailResult;

        private cPrefabControllerCommonBackground m_UIBackground;

        private Samurai.App.Home.cPrefabControllerHomeUIWeaponDetailStatus m_DetailStatus;

        private Samurai.App.Home.cPrefabControllerHomeUIWeaponDetailProfile m_DetailProfile;

        private cPrefabControllerCommonUIWeaponDetailMaterialProfile m_DetailMaterialProfile;

        private cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;

        private bool m_LockSwipe;

        private bool m_LockSwipe_Horizontal;

        /// <summary>
        /// Pool of pending load coroutines, in practice the 2D figure load, stepped from Update.
        /// releaseResource waits until the pool is empty.
        /// </summary>
        private ArrayList m_LoadCoroutine = new ArrayList();

        /// <summary>
        /// Catalog entries indexed by rarity value. Slot r holds a maxed copy of the weapon with
        /// the same SortNo and rarity r, or null. There are 8 slots, and refreshButton uses 8 as
        /// its starting minimum.
        /// </summary>
        private cWeapon[] m_CatalogWeaponView = new cWeapon[8];

        /// <summary>
        /// Index into m_CatalogWeaponView for the rarity shown in catalog mode. Setup and the
        /// catalog entry in executeWeaponDetail copy the origin weapon's rarity into it.
        /// </summary>
        private int m_Rarity = 1;

        /// <summary>
        /// Empty means stay on this screen. Any other value is a scene name, taken from the generic
        /// UI or set to "HomeSmith".
        /// </summary>
        private string m_NextScene = string.Empty;

        public cPrefabControllerCommonUIWeaponDetail(aSceneController parentScene, bool withBG = false) : base(parentScene)
        {
            // The background controller is created only when withBG is set. Create, the Setup
            // methods and the static helpers skip every background step while it stays null.
            if (withBG)
            {
                this.m_UIBackground = new cPrefabControllerCommonBackground(this.ParentScene);
            }
            cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
            // Example: with OpenLevel 10, a level-9 player gets false and a level-10 player gets
            // true.
            this.m_SmithOpen = (paramManager.Smith.OpenLevel <= paramManager.Player.Level);
        }

        public Samurai.App.Home.eDetailResult Result
        {
            get
            {
                return this.m_DetailResult;
            }
        }

        public cPrefabControllerCommonUIWeaponDetail.SwipeState swipeState { get; private set; }

        public cPrefabControllerCommonBackground Background
        {
            get
            {
                return this.m_UIBackground;
            }
            set
            {
                this.m_UIBackground = value;
            }
        }

        /// <summary>
        /// Optional hooks for catalog mode. When ExecuteGenericMenuFunc is set, a Menu press runs
        /// it instead of the generic menu. If ResultGenericMenuFunc then returns true, catalog mode
        /// ends without fading back in.
        /// </summary>
        public Func<IEnumerator> ExecuteGenericMenuFunc { private get; set; }

        public Func<bool> ResultGenericMenuFunc { private get; set; }

        public bool PressReturn
        {
            get
            {
                // Also counts the inherited BackButton, so any loop that tests PressReturn or
                // IsEndDetail ends on either input.
                return this.m_PressReturn || this.BackButton;
            }
        }

        public bool PressEvolu
        {
            get
            {
                return this.m_PressEvolu;
            }
        }

        public bool PressMenu
        {
            get
            {
                return this.m_PressMenu;
            }
        }

        public bool PressUpgread
        {
            get
            {
                return this.m_PressUpgread;
            }
        }

        public bool PressOrHoldEquip
        {
            get
            {
                // Reads the samurai thumbnail directly, so it needs Create to have built
                // m_SamuraiThumb first.
                return this.m_SamuraiThumb.Press || this.m_SamuraiThumb.Hold;
            }
        }

        public bool PressFavo
        {
            get
            {
                return this.m_DetailStatus.PressFavo;
            }
        }

        public bool PressSpecial
        {
            get
            {
                return this.m_DetailStatus.PressSpecial;
            }
        }

        public bool PressCatalog
        {
            get
            {
                return this.m_PressCatalog;
            }
        }

        public bool PressPersonal
        {
            get
            {
                return this.m_mbWeaponStatus.PressPersonalSamuraiList;
            }
        }

        public bool LockSwipe
        {
            get
            {
                return this.m_LockSwipe;
            }
            set
            {
                this.m_LockSwipe = value;
            }
        }

        public bool LockSwipe_Horizontal
        {
            get
            {
                return this.m_LockSwipe_Horizontal;
            }
            set
            {
                this.m_LockSwipe_Horizontal = value;
            }
        }

        public cSamurai GetEquipSamurai()
        {
            return this.m_Samurai;
        }

        public cWeapon GetSelectWeapon()
        {
            return this.m_Weapon;
        }

        public bool IsSwipeHorizontal { get; private set; }

        public bool IsEndDetail
        {
            get
            {
                // The detail loops end on a latched horizontal swipe or on a return press.
                return this.IsSwipeHorizontal || this.PressReturn;
            }
        }

        public cWeapon Current
        {
            get
            {
                // Catalog mode prefers the slot for m_Rarity. If that slot is empty, it falls back
                // to the lowest filled slot, and with no filled slots it returns null, which makes
                // Apply stop early. Example: with slots 3 and 5 filled and m_Rarity 4, slot 3 is
                // returned.
                if (this.m_isCatalogMode)
                {
                    cWeapon weapon = this.m_CatalogWeaponView[this.m_Rarity];
                    if (weapon != null)
                    {
                        return weapon;
                    }
                    for (int i = 0; i < this.m_CatalogWeaponView.Length; i++)
                    {
                        if (this.m_CatalogWeaponView[i] != null)
                        {
                            return this.m_CatalogWeaponView[i];
                        }
                    }
                    return null;
                }
                else
                {
                    // Outside catalog mode the origin weapon is shown whatever m_Rarity holds.
                    return this.m_WeaponOrigin;
                }
            }
        }

        public string NextScene
        {
            get
            {
                return this.m_NextScene;
            }
        }

        /// <summary>
        /// A null argument keeps any weapon already stored through SetWeapon. Setup needs a weapon
        /// stored by one of the two before it runs.
        /// </summary>
        public IEnumerator Create(cWeapon weapon = null)
        {
            if (weapon != null)
            {
                this.m_WeaponOrigin = weapon;
            }
            cResourceManager rm = this.ParentScene.ResourceManager;
            // m_Indexer, read just after instantiation, is filled by Awake. The main prefab
            // therefore has to be instantiated before any getGameObject call.
            cAssetBundle ab = rm.Load("UI/Common/UIWeaponDetail", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
            GameObject parentObject = this.m_Indexer.getGameObject("Equip");
            // The thumbnail is created first and then parented under the Equip object at zero
            // offset and unit scale.
            this.m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_SamuraiThumb.create(eLayer.UI, 1f));
            CSTransform.SetParent(this.m_SamuraiThumb.Object, parentObject, true);
            this.m_SamuraiThumb.Object.transform.localPosition = Vector3.zero;
            this.m_SamuraiThumb.Object.transform.localScale = Vector3.one;
            parentObject = this.m_Indexer.getGameObject("Grid");
            // The three panels are parented under Grid in the order status, profile, material
            // profile. This is the same order getWindowPrefabArray returns and reposition stacks
            // them in.
            ab = rm.Load("UI/Home/UIWeaponDetailStatus", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            this.m_DetailStatus = new Samurai.App.Home.cPrefabControllerHomeUIWeaponDetailStatus(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_DetailStatus.Create(false, Samurai.App.Home.cPrefabControllerHomeUIWeaponDetailStatus.DispMode.Other));
            CSTransform.SetParentAndResetTransform(this.m_DetailStatus.Object, parentObject, true);
            // Each bundle is unloaded only after its panel has been created and attached.
            ab.Unload(false);
            ab = rm.Load("UI/Home/UIWeaponDetailProfile", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            this.m_DetailProfile = new Samurai.App.Home.cPrefabControllerHomeUIWeaponDetailProfile(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_DetailProfile.Create());
            CSTransform.SetParentAndResetTransform(this.m_DetailProfile.Object, parentObject, true);
            ab.Unload(false);
            ab = rm.Load("UI/Common/UIWeaponDetailMaterialProfile", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            this.m_DetailMaterialProfile = new cPrefabControllerCommonUIWeaponDetailMaterialProfile(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_DetailMaterialProfile.Create());
            CSTransform.SetParentAndResetTransform(this.m_DetailMaterialProfile.Object, parentObject, true);
            ab.Unload(false);
            if (this.m_UIBackground != null)
            {
                yield return cGameManager.StartCoroutine(this.m_UIBackground.create());
            }
            // The weapon-status widgets build their prefabs last. reposition then lays out the
            // panels once, before any Setup has run.
            yield return this.m_mbWeaponStatus.CreatePrefabs(this, eLayer.UI);
            this.reposition();
            yield break;
        }

        public override void Show(float delay = 0f)
        {
            // Centering runs only on the first Show after each Setup, so later Show calls keep
            // whichever page the user moved to.
            base.Show(delay);
            if (!this.m_FirstShowEnd)
            {
                this.centerOnFirst();
                this.m_FirstShowEnd = true;
            }
        }

        public override void Awake()
        {
            // Every widget is found by name through the indexer on the instantiated object.
            // ShowInit runs only after all lookups are done.
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Menu = this.m_Indexer.getGameObject("Menu");
            this.m_Center = this.m_Indexer.getComponent<UICenterOnChild>("Grid");
            this.m_ReturnButton = this.m_Indexer.getComponent<cMbUIControlButton>("BackButton");
            this.m_MenuButton = this.m_Indexer.getComponent<cMbUIControlButton>("MenuButton");
            this.m_EvoluButton = this.m_Indexer.getComponent<cMbUIControlButton>("EvoluButton");
            this.m_UpgreadButton = this.m_Indexer.getComponent<cMbUIControlButton>("UpgreadButton");
            this.m_CatalogBtn = this.m_Indexer.getComponent<cMbUIControlButton>("CatalogBtn");
            this.m_CatalogBtnFade = this.m_Indexer.getComponent<cMbUISimpleFade>("CatalogBtnFade");
            this.m_PageUpButton = this.m_Indexer.getComponent<cMbUIControlButton>("BtnUp");
            this.m_PageDownButton = this.m_Indexer.getComponent<cMbUIControlButton>("BtnDown");
            this.m_Swipe = this.m_Indexer.getComponent<cMbUIControlSwipe>("Swipe");
            this.m_Figure2D = this.m_Indexer.getComponent<UISprite>("Figure2D");
            this.m_Figure2DTween = this.m_Indexer.getComponent<UITweener>("Figure2D");
            this.m_CatalogTitle = this.m_Indexer.getComponent<UISprite>("CatalogTitle");
            this.m_CatalogRoot = this.m_Indexer.getGameObject("CatalogRoot");
            this.m_DetailRoot = this.m_Indexer.getGameObject("DetailRoot");
            this.m_BtnRarityUp = this.m_Indexer.getComponent<cMbUIControlButton>("BtnRarityUp");
            this.m_BtnRarityDown = this.m_Indexer.getComponent<cMbUIControlButton>("BtnRarityDown");
            this.m_CatalogNo = this.m_Indexer.getComponent<UILabel>("CatalogNo");
            this.m_mbRarity = this.m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonRarity>("mbRarity");
            this.m_mbWeaponStatus = this.m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonWeaponStatus>("mbWeaponStatus");
            this.ShowInit();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        public override void Update()
        {
            // Nothing runs before initialization. Pooled loads keep advancing while IsPlaying is
            // true, but button polling waits until it ends.
            if (!this.IsInitialize)
            {
                return;
            }
            if (this.m_LoadCoroutine != null)
            {
                cCoroutine.Run(this.m_LoadCoroutine, 50);
            }
            if (this.IsPlaying)
            {
                return;
            }
            // The flags are refreshed before the IsShow check, so they follow the buttons even
            // while the screen is hidden.
            this.m_PressReturn = (this.m_ReturnButton.State == eBtnState.Release);
            this.m_PressMenu = (this.m_MenuButton.State == eBtnState.Release);
            this.m_PressUpgread = (this.m_UpgreadButton.State == eBtnState.Release);
            this.m_PressEvolu = (this.m_EvoluButton.State == eBtnState.Release);
            this.m_PressCatalog = (this.m_CatalogBtn.State == eBtnState.Release);
            if (!this.IsShow)
            {
                return;
            }
            // A horizontal swipe is recognised only when Swipe2 is enabled, no swipe is latched,
            // swiping is allowed and the horizontal lock is off. Once latched, IsSwipeHorizontal
            // makes the rest of Update return early on every frame until InitSwipeState runs.
            if (this.m_Swipe2 != null && this.swipeState == cPrefabControllerCommonUIWeaponDetail.SwipeState.NONE && this.isSwipeEnable() && !this.LockSwipe_Horizontal)
            {
                if (this.m_Swipe2.IsSwipe(eSwipeDirection.Left, 0))
                {
                    SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
                    this.swipeState = cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT;
                    this.IsSwipeHorizontal = true;
                }
                else if (this.m_Swipe2.IsSwipe(eSwipeDirection.Right, 0))
                {
                    SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
                    this.swipeState = cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT;
                    this.IsSwipeHorizontal = true;
                }
            }
            if (this.IsSwipeHorizontal)
            {
                return;
            }
            // The visible page button shows which page is centered. A visible down button means
            // the status page, so a release or an upward swipe moves to the profile page, hides
            // the catalog button and asks the status panel to close its effect popup.
            if (this.m_PageDownButton.gameObject.activeInHierarchy)
            {
                if (this.m_PageDownButton.State == eBtnState.Release || (this.m_Swipe.IsSwipe(eSwipeDirection.Up, 0) && this.isSwipeEnable()))
                {
                    this.setCenterWindow(this.m_DetailProfile.Object, false);
                    this.m_DetailStatus.CloseRequestEffectPopup = true;
                    CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, false);
                    CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, true);
                    this.m_PageDownButton.Reset();
                    this.showCatalogButton(false, false);
                    SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
                }
            }
            if (this.m_PageUpButton.gameObject.activeInHierarchy && (this.m_PageUpButton.State == eBtnState.Release || (this.m_Swipe.IsSwipe(eSwipeDirection.Down, 0) && this.isSwipeEnable())))
            {
                // The reverse step back to the status page. The catalog button returns only
                // outside simple mode.
                this.setCenterWindow(this.m_DetailStatus.Object, false);
                CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, true);
                this.m_PageUpButton.Reset();
                this.showCatalogButton(!this.m_isSimple, false);
                SoundManager.PlaySE(ePermanentlySE.se015_PageChange, false);
            }
        }

        public void SetSwipe2(bool isEnd)
        {
            // isEnd false enables horizontal swiping through the prefab's "Swipe2" object, and
            // true disables it. Both reset the latched swipe state.
            this.m_Swipe2 = ((!isEnd) ? this.Object.GetComponent<cMbUIControlIndexer>().getComponent<cMbUIControlSwipe>("Swipe2") : null);
            this.InitSwipeState();
        }

        public void InitSwipeState()
        {
            this.swipeState = cPrefabControllerCommonUIWeaponDetail.SwipeState.NONE;
            this.IsSwipeHorizontal = false;
        }

        public override void OnDestroy()
        {
        }

        private void reposition()
        {
            // Stacks the visible panels downward, one grid cell apart in window order, and parks
            // hidden ones at 0. Example: with cellHeight 600, status hidden and both profiles
            // shown, the profile goes to 0 and the material profile to -600.
            UIGrid grid = this.m_Indexer.getComponent<UIGrid>("Grid");
            float cellHeight = grid.cellHeight;
            aPrefabController[] windowPrefabArray = this.getWindowPrefabArray();
            int visibleCount = 0;
            for (int i = 0; i < windowPrefabArray.Length; i++)
            {
                aPrefabController prefab = windowPrefabArray[i];
                if (!(prefab == null))
                {
                    if (prefab.IsHide)
                    {
                        CSTransform.SetLocalY(prefab.Object.transform, 0f);
                    }
                    else
                    {
                        float localY = -cellHeight * (float)visibleCount;
                        CSTransform.SetLocalY(prefab.Object.transform, localY);
                        visibleCount++;
                    }
                }
            }
        }

        public void SetWeapon(cWeapon weapon)
        {
            // Only records the origin weapon. Nothing changes on screen until Setup runs Apply.
            this.m_WeaponOrigin = weapon;
        }

        public IEnumerator Setup(bool simple_mode = false, bool isHideFavo = false)
        {
            // The branch follows the origin weapon's character type, so SetWeapon or
            // Create(weapon) must come first. The Kunoichi path ignores both arguments and always
            // runs in simple mode with the favorite button hidden.
            if (this.m_WeaponOrigin.Data.CharacterType == eCharacterType.No001)
            {
                // 女忍系武器だったら
                this.m_isKunoichiWeapon = true;
                yield return cGameManager.StartCoroutine(this.Setup_Kunoichi(true, true));
            }
            else
            {
                this.m_isKunoichiWeapon = false;
                yield return cGameManager.StartCoroutine(this.Setup_Samurai(simple_mode, isHideFavo));
            }

            yield break;
        }

        public IEnumerator Setup_Samurai(bool simple_mode, bool isHideFavo)
        {
            // Waits for this controller and any background to finish initializing, so it can be
            // started straight after Create.
            while (!this.IsInitialize)
            {
                yield return null;
            }
            if (this.m_UIBackground != null)
            {
                while (!this.m_UIBackground.IsInitialize)
                {
                    yield return null;
                }
            }
            this.m_isSimple = simple_mode;
            this.m_HideFavo = isHideFavo;
            // Clearing first keeps catalog entries of a previously shown weapon from surviving
            // into this one.
            this.clearWeapon();
            this.m_Rarity = (int)this.m_WeaponOrigin.Rare;
            this.m_isCatalogMode = false;
            this.SetCatalogMode(this.m_isCatalogMode);
            this.m_DetailStatus.SetKunoichiMode(false);
            this.m_Weapon = this.m_WeaponOrigin;
            cGameParamManager pm = this.ParamManager;
            int sortNo = this.m_Weapon.Data.SortNo;
            // Scans every weapon id from 1 up and keeps CharacterType No002 entries with the same
            // SortNo. Each match becomes a maxed copy in the slot for its rarity, and a later id
            // with the same rarity overwrites an earlier one.
            for (int i = 1; i < cWeaponData.Count; i++)
            {
                eWeapon id = (eWeapon)i;
                cWeaponData weaponData = pm.getWeaponData(id);
                if (weaponData != null && weaponData.CharacterType == eCharacterType.No002)
                {
                    if (weaponData.SortNo == sortNo)
                    {
                        int rare = (int)weaponData.Rare;
                        this.m_CatalogWeaponView[rare] = this.makeWeapon(weaponData);
                    }
                }
            }
            // After Apply, refreshButton enables the rarity buttons from the slots filled above
            // and from m_Rarity.
            yield return cGameManager.StartCoroutine(this.Apply());
            this.refreshButton();
            // Material weapons get no status/profile paging, so both page buttons are hidden.
            // Otherwise the screen starts on the status page with only the down button shown.
            if (this.m_Weapon.Data.IsMaterial)
            {
                CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, true);
            }
            // Reset so that the next Show recenters on the first visible panel.
            this.m_FirstShowEnd = false;
            yield break;
        }

        public IEnumerator Setup_Kunoichi(bool simple_mode, bool isHideFavo)
        {
            // Follows the same sequence as Setup_Samurai, except that the status panel is put in
            // Kunoichi mode and the catalog slots stay empty after clearWeapon. refreshButton then
            // disables both rarity buttons for any rarity from 0 to 8.
            while (!this.IsInitialize)
            {
                yield return null;
            }
            if (this.m_UIBackground != null)
            {
                while (!this.m_UIBackground.IsInitialize)
                {
                    yield return null;
                }
            }
            this.m_isSimple = simple_mode;
            this.m_HideFavo = isHideFavo;
            this.clearWeapon();
            this.m_Rarity = (int)this.m_WeaponOrigin.Rare;
            this.m_isCatalogMode = false;
            this.SetCatalogMode(this.m_isCatalogMode);
            this.m_DetailStatus.SetKunoichiMode(true);
            this.m_Weapon = this.m_WeaponOrigin;
            yield return cGameManager.StartCoroutine(this.Apply());
            this.refreshButton();
            if (this.m_Weapon.Data.IsMaterial)
            {
                CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_PageUpButton.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_PageDownButton.transform.parent.gameObject, true);
            }
            this.m_FirstShowEnd = false;
            yield break;
        }

        public IEnumerator Apply()
        {
            // Releases the previous weapon's resources first, which also waits for a pending
            // figure load to finish. Only then does m_Weapon switch to Current; a null Current
            // leaves m_Weapon unchanged.
            yield return cGameManager.StartCoroutine(this.releaseResource());
            if (this.Current == null)
            {
                yield break;
            }
            this.m_Weapon = this.Current;
            this.m_mbWeaponStatus.SetWeapon(this.m_Weapon, null, false, this.m_isKunoichiWeapon, true);
            // A material weapon shows only the material profile and forces simple mode, which
            // hides the smith and catalog buttons further down.
            if (this.m_Weapon.Data.IsMaterial)
            {
                this.m_DetailMaterialProfile.SetProfile(this.m_Weapon);
                this.m_DetailMaterialProfile.Show(0f);
                this.m_isSimple = true;
                this.m_DetailStatus.Hide(0f);
                this.m_DetailProfile.Hide(0f);
            }
            else
            {
                // The favorite toggle is hidden when the caller asked for that or in catalog mode,
                // where the shown weapon is a copy built by makeWeapon.
                bool hide_favo = this.m_HideFavo || this.m_isCatalogMode;
                this.m_DetailStatus.SetStatus(this.m_Weapon, hide_favo, this.m_isKunoichiWeapon, true);
                this.m_DetailStatus.Show(0f);
                this.m_DetailProfile.SetProfile(this.m_Weapon);
                this.m_DetailProfile.Show(0f);
                this.m_DetailMaterialProfile.Hide(0f);
            }
            this.setupSmithButton(this.m_isSimple);
            this.showCatalogButton(!this.m_isSimple, false);
            // The thumbnail parent is hidden first. It is shown again only after an owner is found
            // and its atlas has loaded, so an unequipped weapon shows no thumbnail.
            GameObject samurai_parent = this.m_Indexer.getGameObject("EquipBace");
            CSTransform.SetSafeActive(samurai_parent, false);
            this.m_Samurai = null;
            // Only weapons flagged as equipped are searched for an owner.
            if (this.m_Weapon.Equip)
            {
                this.m_Samurai = this.findWeaponOwnerSamurai(this.m_Weapon);
            }
            if (this.m_Samurai != null)
            {
                this.m_SamuraiThumb.setSamurai(this.m_Samurai, eSamuraiThumbType.None);
                yield return cGameManager.StartCoroutine(this.m_SamuraiThumb.loadAtlas());
                CSTransform.SetSafeActive(samurai_parent, true);
                this.m_SamuraiThumb.Show(0f);
            }
            this.m_mbRarity.SetRarity(this.m_Weapon.Rare, this.m_Weapon.getRareMax(), 0);
            // Fills the catalog number from a localized format string with the weapon's SortNo.
            this.m_CatalogNo.text = string.Format(Text.Get("HomeGrowthDetailCatalog_CatalogNoFmt"), this.m_Weapon.Data.SortNo);
            yield return cGameManager.StartCoroutine(this.m_mbWeaponStatus.LoadAtlas());
            // The figure load is pooled rather than awaited. Update steps it, and the next
            // releaseResource waits for it.
            cCoroutine.Pool(this.loadWeaponFigure2D(), this.m_LoadCoroutine, false);
            yield break;
        }

        private cWeapon makeWeapon(cWeaponData data)
        {
            // Builds a fresh weapon with serial 0 and raises it to max through setMax. Null data
            // gives null, which leaves the slot empty.
            if (data == null)
            {
                return null;
            }
            cWeapon weapon = new cWeapon(data, 0u);
            weapon.setMax();
            return weapon;
        }

        private void clearWeapon()
        {
            for (int i = 0; i < this.m_CatalogWeaponView.Length; i++)
            {
                this.m_CatalogWeaponView[i] = null;
            }
        }

        public bool CheckInputAndChangeWeapon()
        {
            // Up wins when both buttons read Release in the same frame. The method returns true
            // only if the index moved, so a press at either end of the filled slots returns false
            // and no Apply follows.
            int rarity = this.m_Rarity;
            if (this.m_BtnRarityUp.State == eBtnState.Release)
            {
                this.rarityUp();
            }
            else if (this.m_BtnRarityDown.State == eBtnState.Release)
            {
                this.rarityDown();
            }
            return this.m_Rarity != rarity;
        }

        private void rarityUp()
        {
            // Moves to the next filled slot above m_Rarity, skipping gaps. Example: with slots 2
            // and 5 filled and m_Rarity 2, the result is 5. With nothing above, m_Rarity stays
            // unchanged.
            for (int i = this.m_Rarity + 1; i < this.m_CatalogWeaponView.Length; i++)
            {
                cWeapon weapon = this.m_CatalogWeaponView[i];
                if (weapon != null)
                {
                    this.m_Rarity = i;
                    weapon.setMax();
                    break;
                }
            }
        }

        private void rarityDown()
        {
            // Mirror of rarityUp: moves to the nearest filled slot below, down to slot 0, or
            // leaves m_Rarity unchanged.
            for (int i = this.m_Rarity - 1; i >= 0; i--)
            {
                cWeapon weapon = this.m_CatalogWeaponView[i];
                if (weapon != null)
                {
                    this.m_Rarity = i;
                    weapon.setMax();
                    break;
                }
            }
        }

        private void refreshButton()
        {
            // Finds the lowest and highest filled slots, starting from 8 and 0, so an empty view
            // disables both buttons for rarities 0 to 8. Example: with slots 2, 4 and 5 filled and
            // m_Rarity 5, Up is set to None and Down stays Always.
            int minIndex = 8;
            int maxIndex = 0;
            for (int i = 0; i < this.m_CatalogWeaponView.Length; i++)
            {
                if (this.m_CatalogWeaponView[i] != null)
                {
                    if (maxIndex < i)
                    {
                        maxIndex = i;
                    }
                    if (minIndex > i)
                    {
                        minIndex = i;
                    }
                }
            }
            this.m_BtnRarityUp.Mode = ((this.m_Rarity >= maxIndex) ? eBtnInputMode.None : eBtnInputMode.Always);
            this.m_BtnRarityDown.Mode = ((this.m_Rarity <= minIndex) ? eBtnInputMode.None : eBtnInputMode.Always);
        }

        private void centerOnFirst()
        {
            // Lays the panels out again, then centers on the first non-hidden one in window order.
            // That is the status panel for normal weapons and the material profile for materials.
            this.reposition();
            aPrefabController[] windowPrefabArray = this.getWindowPrefabArray();
            foreach (aPrefabController window in windowPrefabArray)
            {
                if (window != null)
                {
                    if (!window.IsHide)
                    {
                        this.setCenterWindow(window.Object, false);
                        break;
                    }
                }
            }
        }

        public aPrefabController[] getWindowPrefabArray()
        {
            // Fixed order: status, profile, material profile. reposition and centerOnFirst both
            // depend on it. Entries are null until Create has built them, and callers skip null
            // entries.
            return new aPrefabController[]
            {
                this.m_DetailStatus,
                this.m_DetailProfile,
                this.m_DetailMaterialProfile
            };
        }

        public IEnumerator Execute()
        {
            // Used by ExecuteUnitStatusDetail. Shows the screen and fades in, waits until Update
            // sets the return button's flag, then fades out and hides.
            this.Show(0f);
            this.GenericUI.FadeIn(0f);
            while (!this.m_PressReturn)
            {
                yield return null;
            }
            this.GenericUI.FadeOut(0f);
            while (this.GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            this.Hide(0f);
            yield break;
        }

        private bool isSwipeEnable()
        {
            // Swipes are ignored while the generic menu or a dialog is open, or while a popup
            // holds LockSwipe.
            return !this.GenericUI.IsGenericMenuShow && !this.GenericUI.IsShowDialog && !this.m_LockSwipe;
        }

        private cSamurai findWeaponOwnerSamurai(cWeapon weapon)
        {
            cGameManager gameManager = cGameManager.GetInstance();
            // Compares Serial with each player samurai's equipped weapon and returns the first
            // match, or null if there is none.
            foreach (cSamurai samurai in gameManager.ParamManager.Player.SamuraiList)
            {
                cWeapon equipped = samurai.getWeapon();
                if (!(equipped == null))
                {
                    if (equipped.Serial == weapon.Serial)
                    {
                        return samurai;
                    }
                }
            }
            return null;
        }

        private void ShowMenuButton(bool flag = true)
        {
            CSTransform.SetSafeActive(this.m_Menu, flag);
        }

        private void HideMenuButton()
        {
            this.ShowMenuButton(false);
        }

        private void setCenterWindow(GameObject windowobj, bool force = false)
        {
            if (windowobj == null)
            {
                return;
            }
            // With force, the spring strength is raised to 1000 for the CenterOn call and then
            // restored, so the move starts on the stronger spring. Without force, the current
            // strength animates the move.
            if (force)
            {
                float springStrength = this.m_Center.springStrength;
                this.m_Center.springStrength = 1000f;
                this.m_Center.CenterOn(windowobj.transform);
                this.m_Center.springStrength = springStrength;
            }
            else
            {
                this.m_Center.CenterOn(windowobj.transform);
            }
        }

        public IEnumerator ChangeFavo()
        {
            cGameServer server = cGameManager.GetInstance().ParamManager.GameServer;
            // Sends the opposite of the current flag: 1 when the weapon is not a favorite, 0 when
            // it is. Favo is read again after the request to refresh the status panel's favorite
            // display.
            yield return cGameManager.StartCoroutine(server.changeWeaponTeam(this.m_Weapon, (!this.m_Weapon.Favo) ? 1 : 0));
            SoundManager.PlaySE("se026", false, "", "");
            this.m_DetailStatus.UpdateFavorites(this.m_Weapon.Favo);
            yield break;
        }

        public void SetCatalogMode(bool is_catalog)
        {
            // Swaps the catalog root for the detail root and toggles the favorite button. The
            // title sprite depends on m_isKunoichiWeapon, so Setup sets that flag before this is
            // called.
            CSTransform.SetSafeActive(this.m_CatalogTitle.gameObject, is_catalog);
            CSTransform.SetSafeActive(this.m_CatalogRoot, is_catalog);
            CSTransform.SetSafeActive(this.m_DetailRoot, !is_catalog);
            if (is_catalog)
            {
                this.m_DetailStatus.HideFavobutton();
            }
            else
            {
                this.m_DetailStatus.ShowFavobutton();
            }
            this.m_CatalogTitle.spriteName = ((!this.m_isKunoichiWeapon) ? "index_WeaponLibrary2" : "index_KunoichiWeaponLibrary2");
            this.m_DetailStatus.SetCatalogMode(is_catalog);
        }

        private void setupSmithButton(bool simple_mode)
        {
            // The button modes show whether each action is possible. Visibility needs both a
            // non-simple screen and an open smith, so a broken weapon can show its buttons with
            // input mode None.
            this.m_EvoluButton.Mode = ((!this.isPossibleEvol()) ? eBtnInputMode.None : eBtnInputMode.Always);
            this.m_UpgreadButton.Mode = ((!this.isPossibleUpgread()) ? eBtnInputMode.None : eBtnInputMode.Always);
            bool showSmithButtons = !simple_mode && this.m_SmithOpen;
            CSTransform.SetSafeActive(CSTransform.GetParent(this.m_EvoluButton.gameObject), showSmithButtons);
            CSTransform.SetSafeActive(CSTransform.GetParent(this.m_UpgreadButton.gameObject), showSmithButtons);
        }

        private bool isPossibleUpgread()
        {
            return !this.m_Weapon.Break;
        }

        private bool isPossibleEvol()
        {
            // Evolution also needs a successor id in ProgressWeapon.
            return !this.m_Weapon.Break && this.m_Weapon.Data.ProgressWeapon != eWeapon.None;
        }

        private IEnumerator releaseResource()
        {
            // Waits for pooled loads to finish first, because a figure load still running would
            // assign the atlas being released. The sprite's atlas is cleared before the weapon
            // data drops it.
            while (this.m_LoadCoroutine.Count > 0)
            {
                yield return null;
            }
            if (this.m_Weapon != null)
            {
                this.m_Figure2D.atlas = null;
                this.m_Weapon.Data.releaseAtlas();
            }
            if (this.m_Samurai != null)
            {
                yield return cGameManager.StartCoroutine(this.m_SamuraiThumb.releaseAtlas());
            }
            if (this.m_mbWeaponStatus != null)
            {
                yield return cGameManager.StartCoroutine(this.m_mbWeaponStatus.ReleaseAtlas());
            }
            yield break;
        }

        public IEnumerator Finish()
        {
            // Callers run this after hiding the screen and before Destroy or the next Setup.
            yield return cGameManager.StartCoroutine(this.releaseResource());
            yield break;
        }

        private IEnumerator loadWeaponFigure2D()
        {
            if (this.m_Weapon == null)
            {
                yield break;
            }
            yield return cGameManager.StartCoroutine(this.m_Weapon.Data.loadAtlas(false));
            // The sprite is hidden while its atlas changes. It comes back only if an atlas was
            // returned, sized to that atlas entry for the current sprite name and with its tween
            // restarted; otherwise it stays hidden.
            CSTransform.SetSafeActive(this.m_Figure2D.gameObject, false);
            UIAtlas atlas = this.m_Weapon.Data.getAtlas();
            if (atlas != null)
            {
                this.m_Figure2D.atlas = atlas;
                Vector2 size = this.m_Weapon.Data.getAtlasSize(this.m_Figure2D.spriteName);
                this.m_Figure2D.width = (int)size.x;
                this.m_Figure2D.height = (int)size.y;
                this.m_Figure2DTween.ResetToBeginning();
                this.m_Figure2DTween.enabled = true;
                CSTransform.SetSafeActive(this.m_Figure2D.gameObject, true);
            }
            yield break;
        }

        private void showCatalogButton(bool sw, bool force = false)
        {
            // Off uses the Hidden input mode and on uses Always. force picks the immediate fade
            // variants, which is how catalog mode restores the button on exit.
            this.m_CatalogBtn.Mode = ((!sw) ? eBtnInputMode.Hidden : eBtnInputMode.Always);
            if (sw)
            {
                if (force)
                {
                    this.m_CatalogBtnFade.ShowForce();
                }
                else
                {
                    this.m_CatalogBtnFade.Show();
                }
            }
            else if (force)
            {
                this.m_CatalogBtnFade.HideForce();
            }
            else
            {
                this.m_CatalogBtnFade.Hide();
            }
        }

        public IEnumerator executeWeaponDetail(bool skipfade = false, bool simple_mode = false)
        {
            // Main loop for a full detail screen. It fades out unless told to skip or already
            // faded, runs Setup with the favorite button shown, then polls the Press flags every
            // frame. The smith buttons and a scene chosen through the generic menu end the loop
            // with m_NextScene set.
            if (!skipfade && this.GenericUI.IsNotCalledFadeOut)
            {
                this.GenericUI.FadeOut(0f);
                yield return new WaitWhile(() => this.GenericUI.IsFadePlaying);
            }
            yield return cGameManager.StartCoroutine(this.Setup(simple_mode, false));
            this.Show(0f);
            this.GenericUI.FadeIn(0f);
            if (GameManager.Notice.Check())
            {
                // お知らせの確認を行います
                yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());
            }
            while (!this.IsEndDetail)
            {
                if (this.PressReturn)
                {
                    break;
                }
                if (this.PressOrHoldEquip)
                {
                    // Opens the owner samurai's detail popup from the equip thumbnail and waits
                    // for it to close.
                    yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(this.GetEquipSamurai(), this.ParentScene, eLayer.UI, true, false, false, false));
                }
                if (this.PressUpgread)
                {
                    // Static smith state is reset before the base weapon is stored. SerialToSmith
                    // then records that weapon's serial, which also keeps the exit code below from
                    // hiding this screen.
                    Samurai.App.Home.cSceneControllerHomeSmith.InitializeStaticComponents();
                    Samurai.App.Home.cSceneControllerHomeSmith.CompoBaseWeaponRecord = this.GetSelectWeapon();
                    this.m_NextScene = "HomeSmith";
                    Samurai.App.Home.cPrefabControllerHomeUIWeaponList.SerialToSmith = Samurai.App.Home.cSceneControllerHomeSmith.CompoBaseWeaponRecord.Serial;
                    break;
                }
                if (this.PressEvolu)
                {
                    // Same as the Upgread path, but the weapon is stored as the evolution base
                    // instead of the compose base.
                    Samurai.App.Home.cSceneControllerHomeSmith.InitializeStaticComponents();
                    Samurai.App.Home.cSceneControllerHomeSmith.EvolBaseWeaponRecord = this.GetSelectWeapon();
                    this.m_NextScene = "HomeSmith";
                    Samurai.App.Home.cPrefabControllerHomeUIWeaponList.SerialToSmith = Samurai.App.Home.cSceneControllerHomeSmith.EvolBaseWeaponRecord.Serial;
                    break;
                }
                if (this.PressFavo)
                {
                    yield return cGameManager.StartCoroutine(this.ChangeFavo());
                }
                if (this.PressSpecial)
                {
                    // LockSwipe blocks every swipe while the popup runs and is released when the
                    // popup returns.
                    this.LockSwipe = true;
                    yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(this.GetSelectWeapon(), this.ParentScene, eLayer.UI_Over);
                    this.LockSwipe = false;
                }
                if (this.PressPersonal)
                {
                    this.LockSwipe = true;
                    yield return Samurai.App.Home.cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(this.GetSelectWeapon(), this.ParentScene, eLayer.UI);
                    this.LockSwipe = false;
                }
                if (this.PressCatalog)
                {
                    // Catalog browsing starts from the origin weapon's rarity with horizontal
                    // swipes locked. If it picked a scene, the detail loop ends too.
                    this.LockSwipe_Horizontal = true;
                    this.m_Rarity = (int)this.m_WeaponOrigin.Rare;
                    yield return cGameManager.StartCoroutine(this.executeCatalogMode(true));
                    this.m_NextScene = this.NextScene;
                    this.LockSwipe_Horizontal = false;
                    if (this.m_NextScene != string.Empty)
                    {
                        break;
                    }
                }
                if (this.PressMenu)
                {
                    this.GenericUI.ShowGenericMenu();
                    // Setting SerialToSmith to uint.MaxValue is what selects the fade-out and
                    // cleanup branch after the loop.
                    Samurai.App.Home.cPrefabControllerHomeUIWeaponList.SerialToSmith = uint.MaxValue;
                }
                // Polled every frame, so a scene chosen in the generic menu ends the loop on the
                // next check.
                this.m_NextScene = this.GenericUI.GetNextSceneName();
                if (this.m_NextScene != string.Empty)
                {
                    break;
                }
                yield return null;
            }
            // A swipe exit fades out, hides the screen and releases resources. swipeState stays
            // latched for the caller to read.
            if (this.IsSwipeHorizontal)
            {
                this.GenericUI.FadeOut(0f);
                while (this.GenericUI.IsFadePlaying)
                {
                    yield return null;
                }
                this.Hide(0f);
                yield return cGameManager.StartCoroutine(this.Finish());
            }
            else if (Samurai.App.Home.cPrefabControllerHomeUIWeaponList.SerialToSmith == uint.MaxValue)
            {
                if (this.GenericUI.IsNotCalledFadeOut)
                {
                    this.GenericUI.FadeOut(0f);
                    yield return new WaitWhile(() => this.GenericUI.IsFadePlaying);
                }
                if (this.m_NextScene == string.Empty)
                {
                    this.Hide(0f);
                    yield return cGameManager.StartCoroutine(this.Finish());
                    this.GenericUI.FadeIn(0f);
                }
                else
                {
                    this.Hide(0f);
                    yield return cGameManager.StartCoroutine(this.Finish());
                }
            }
            this.GenericUI.ClearDebugTextCallback();
            yield break;
        }

        public IEnumerator executeCatalogMode(bool need_apply = false)
        {
            // needFadeIn records whether this method did the fade-out, so it fades back in only in
            // that case, and not when leaving for another scene or a menu result.
            bool needFadeIn = false;
            if (this.GenericUI.IsNotCalledFadeOut)
            {
                needFadeIn = true;
                this.GenericUI.FadeOut(0f);
                yield return new WaitWhile(() => this.GenericUI.IsFadePlaying);
            }
            this.m_isCatalogMode = true;
            bool catalogModeBefore = false;
            if (this.m_UIBackground != null)
            {
                // The value returned by the first call is kept and handed back to the background
                // on exit.
                catalogModeBefore = this.m_UIBackground.SetCatalogMode(true);
                this.m_UIBackground.SetCatalogMode(this.m_isCatalogMode);
            }
            this.SetCatalogMode(this.m_isCatalogMode);
            // need_apply re-renders for m_Rarity. ExecuteForCatalog passes false and uses what is
            // already applied.
            if (need_apply)
            {
                yield return this.Apply();
            }
            this.refreshButton();
            // Clears any swipe latched before entry so it cannot end the loop at once.
            this.InitSwipeState();
            this.GenericUI.FadeIn(0f);
            bool loop = true;
            while (loop)
            {
                bool change = this.CheckInputAndChangeWeapon();
                if (change)
                {
                    yield return cGameManager.StartCoroutine(this.Apply());
                    this.refreshButton();
                }
                // Menu, return, swipe and the two popups are checked in that order, and at most
                // one of them is handled per frame. A left swipe reports ChangeSamuraiNext and a
                // right swipe ChangeSamuraiPrev through Result.
                if (this.PressMenu)
                {
                    if (this.ExecuteGenericMenuFunc != null)
                    {
                        yield return this.ExecuteGenericMenuFunc();
                        if (this.ResultGenericMenuFunc != null && this.ResultGenericMenuFunc())
                        {
                            loop = false;
                            needFadeIn = false;
                        }
                    }
                    else
                    {
                        this.GenericUI.ShowGenericMenu();
                    }
                }
                else if (this.PressReturn)
                {
                    loop = false;
                }
                else if (this.swipeState == cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT)
                {
                    this.m_DetailResult = Samurai.App.Home.eDetailResult.ChangeSamuraiNext;
                    loop = false;
                }
                else if (this.swipeState == cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT)
                {
                    this.m_DetailResult = Samurai.App.Home.eDetailResult.ChangeSamuraiPrev;
                    loop = false;
                }
                else if (this.PressPersonal)
                {
                    this.LockSwipe = true;
                    yield return Samurai.App.Home.cPrefabControllerHomeUIPersonalWeaponDetailPopUp.ExecPersonalWeaponDetailPopUp(this.GetSelectWeapon(), this.ParentScene, eLayer.UI);
                    this.LockSwipe = false;
                }
                else if (this.PressSpecial)
                {
                    this.LockSwipe = true;
                    yield return cPrefabControllerCommonUIWeaponUniqueEffectPopup.ExecWeaponUniqueEffectPopUp(this.GetSelectWeapon(), this.ParentScene, eLayer.UI_Over);
                    this.LockSwipe = false;
                }
                // A scene chosen through the generic UI ends catalog mode without the final
                // fade-in.
                this.m_NextScene = this.GenericUI.GetNextSceneName();
                if (this.m_NextScene != string.Empty)
                {
                    loop = false;
                    needFadeIn = false;
                }
                yield return null;
            }
            if (this.GenericUI.IsNotCalledFadeOut)
            {
                this.GenericUI.FadeOut(0f);
                yield return new WaitWhile(() => this.GenericUI.IsFadePlaying);
            }
            this.m_isCatalogMode = false;
            this.SetCatalogMode(this.m_isCatalogMode);
            // Current now returns the origin weapon, so this Apply brings back the normal detail
            // view.
            yield return cGameManager.StartCoroutine(this.Apply());
            this.refreshButton();
            // The catalog button returns only when the status page is showing, which the active
            // down button indicates, and it appears at once.
            this.showCatalogButton(this.m_PageDownButton.gameObject.activeInHierarchy, true);
            if (this.m_UIBackground != null)
            {
                this.m_UIBackground.SetCatalogMode(catalogModeBefore);
            }
            if (needFadeIn)
            {
                this.GenericUI.FadeIn(0f);
            }
            yield break;
        }

        public IEnumerator ExecuteForCatalog()
        {
            // Opens straight into catalog mode. It resets Result, runs catalog mode without a
            // fresh Apply, then fades out, hides and releases. Afterwards Result tells the caller
            // whether a swipe asked for the next or previous item.
            this.Show(0f);
            this.m_DetailResult = Samurai.App.Home.eDetailResult.None;
            yield return this.executeCatalogMode(false);
            if (this.GenericUI.IsNotCalledFadeOut)
            {
                this.GenericUI.FadeOut(0f);
                yield return new WaitWhile(() => this.GenericUI.IsFadePlaying);
            }
            this.Hide(0f);
            yield return cGameManager.StartCoroutine(this.Finish());
            this.GenericUI.ClearDebugTextCallback();
            yield break;
        }

        public static IEnumerator ExecuteUnitStatusDetail(cWeapon weapon, aSceneController scene, aPrefabController org = null, bool BG = true)
        {
            // One-shot viewer. It hides org behind a fade, builds a fresh detail screen, and shows
            // the weapon in simple mode with favorites and the menu hidden. After a return press
            // it releases and destroys the screen and brings org back.
            if (org != null)
            {
                org.GenericUI.FadeOut(0f);
                while (org.GenericUI.IsFadePlaying)
                {
                    yield return null;
                }
                org.Hide(0f);
            }
            Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail detail = new Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail(scene, BG);
            yield return cGameManager.StartCoroutine(detail.Create(weapon));
            while (!detail.IsInitialize)
            {
                yield return null;
            }
            if (detail.Background != null)
            {
                while (!detail.Background.IsInitialize)
                {
                    yield return null;
                }
            }
            detail.SetWeapon(weapon);
            yield return cGameManager.StartCoroutine(detail.Setup(true, true));
            // Hides the menu button for this standalone use.
            detail.HideMenuButton();
            if (detail.Background != null)
            {
                detail.Background.Show(0f);
            }
            yield return cGameManager.StartCoroutine(detail.Execute());
            yield return cGameManager.StartCoroutine(detail.Finish());
            if (detail.Background != null)
            {
                detail.Background.Hide(0f);
            }
            // The instance is destroyed, so each call pays for a full Create.
            detail.Destroy(true);
            if (org != null)
            {
                org.Show(0f);
                org.GenericUI.FadeIn(0f);
            }
            yield break;
        }

        public static IEnumerator ExecuteUnitStatusDetailLooper(List<cWeapon> weapons, cWeapon target, aSceneController scene, aPrefabController org = null, bool BG = true)
        {
            // A null target does nothing, and a null or empty list falls back to the one-shot
            // viewer.
            if (target == null)
            {
                yield break;
            }
            if (weapons == null || weapons.Count <= 0)
            {
                yield return cGameManager.StartCoroutine(Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetail(target, scene, org, BG));
            }
            else
            {
                int index = 0;
                for (int i = 0; i < weapons.Count; i++)
                {
                    // Matches by reference. A target missing from the list starts the looper at
                    // index 0.
                    if (weapons[i] == target)
                    {
                        index = i;
                        break;
                    }
                }
                yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetailLooper(weapons, index, scene, org, BG));
            }
            yield break;
        }

        public static IEnumerator ExecuteUnitStatusDetailLooper(List<cWeapon> weapons, int index, aSceneController scene, aPrefabController org = null, bool BG = true)
        {
            // Browses the weapons with one reused detail screen. Horizontal swipes move to the
            // neighbouring entry with wrap-around, and any exit without a swipe closes the screen
            // and restores org.
            Samurai.App.Generic.cSceneControllerGenericMain genericUI = scene.GameManager.GenericUI;
            Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail detail = null;
            bool fade = false;
            if (org != null)
            {
                // Fades out only if the fade is not already showing, so an already covered screen
                // is not faded twice.
                fade = genericUI.IsFadeShow();
                if (!fade)
                {
                    genericUI.FadeOut(0f);
                    while (genericUI.IsFadePlaying)
                    {
                        yield return null;
                    }
                }
                org.Hide(0f);
            }
            if (index < 0)
            {
                yield break;
            }
            for (;;)
            {
                cWeapon weapon = weapons[index];
                // The first pass creates and sets up the screen. Later passes reuse it and only
                // run Setup for the new weapon.
                if (detail == null)
                {
                    detail = new Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail(scene, BG);
                    yield return cGameManager.StartCoroutine(detail.Create(weapon));
                    yield return cGameManager.StartCoroutine(detail.Setup(true, true));
                    while (!detail.IsInitialize)
                    {
                        yield return null;
                    }
                    if (detail.Background != null)
                    {
                        while (!detail.Background.IsInitialize)
                        {
                            yield return null;
                        }
                    }
                }
                else
                {
                    detail.SetWeapon(weapon);
                    yield return cGameManager.StartCoroutine(detail.Setup(true, true));
                }
                detail.HideMenuButton();
                if (detail.Background != null)
                {
                    detail.Background.Show(0f);
                }
                // Enabling Swipe2 also clears the previous swipe, so the new page starts
                // unlatched.
                detail.SetSwipe2(false);
                detail.Show(0f);
                genericUI.FadeIn(0f);
                while (!detail.IsEndDetail)
                {
                    // BackButton is tested here as well as through IsEndDetail, ending the page on
                    // either path.
                    if (detail.BackButton)
                    {
                        break;
                    }
                    yield return null;
                }
                genericUI.FadeOut(0f);
                while (genericUI.IsFadePlaying)
                {
                    yield return null;
                }
                // Resources are released before the next weapon's Setup loads its own.
                yield return cGameManager.StartCoroutine(detail.Finish());
                // swipeState is copied before SetSwipe2(true) resets it.
                Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState swipeState = detail.swipeState;
                detail.SetSwipe2(true);
                if (swipeState == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.NONE)
                {
                    break;
                }
                for (;;)
                {
                    // Example with 5 weapons: RIGHT from index 0 gives (0+5-1)%5 = 4, and LEFT
                    // from 4 gives (4+1)%5 = 0. Null entries are skipped by stepping again in the
                    // same direction.
                    if (swipeState == cPrefabControllerCommonUIWeaponDetail.SwipeState.RIGHT)
                    {
                        index = (index + weapons.Count - 1) % weapons.Count;
                    }
                    else if (swipeState == Samurai.App.Common.cPrefabControllerCommonUIWeaponDetail.SwipeState.LEFT)
                    {
                        index = (index + 1) % weapons.Count;
                    }
                    if (weapons[index] != null)
                    {
                        break;
                    }
                }
            }
            if (detail.Background != null)
            {
                detail.Background.Hide(0f);
            }
            // Reached only after a non-swipe exit. The single reused screen is destroyed here, and
            // org is shown and faded back in.
            detail.Destroy(true);
            if (org != null)
            {
                org.Show(0f);
                org.GenericUI.FadeIn(0f);
            }
            yield break;
        }
    }
}
