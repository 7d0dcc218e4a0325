/*
 * Shows the player's samurai as a scrolling thumbnail grid and, in ListUp mode, lets the player
 * pick a deck of up to cTowerDeck.MemberMax members, while ListView shows only the current members
 * with HP gauges and EditBg loads the prefab without any list. Create must run first: it loads the
 * prefab, copies the saved serials into m_SelectSamurai, builds a fixed pool of thumbs for the
 * virtual grid and sets up sorting. Execute then runs a per-frame loop that acts on the button and
 * thumb flags Update sets. Selection changes flow through SelectSamurai, SelectPowerSamurai or
 * SelectClear into UpdateThumb, which restyles the thumbs. On confirmation, the ordered serials
 * are written back to the player.
 */
namespace Samurai.App.Tower {
    using Samurai.App.Common;
    using Samurai.App.Home;
    using Samurai.App.UICommon;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cPrefabControllerTowerUITowerSamuraiList : aPrefabController
    {
        /// <summary>
        /// Created once by the first Create and reused on later calls; until then ChangeSort does
        /// nothing.
        /// </summary>
        private cSamuraiSortManager m_SortManager;
        private cPrefabControllerCommonUISortDialog m_SortDialog;
        private cGameParamManager m_PM;
        private cPlayer m_Player;
        private cThumbAtlasManager m_ThumbManager;
        /// <summary>
        /// Only filled in ListView mode, index-aligned with m_Thumb so gauge i is attached to thumb
        /// i.
        /// </summary>
        private cPrefabControllerCommonUIHpGaugeThumb[] m_HpGaugeThumb;
        private cPrefabControllerCommonSamuraiThumb[] m_Thumb;
        private readonly int HpGaugeY = -8;
        /// <summary>
        /// Maps each thumb to its HP gauge so the two-argument UpdateThumb can find the gauge for
        /// whatever thumb the grid is rebinding.
        /// </summary>
        private Dictionary<cPrefabControllerCommonSamuraiThumb, cPrefabControllerCommonUIHpGaugeThumb> m_ThumbDic = new Dictionary<cPrefabControllerCommonSamuraiThumb, cPrefabControllerCommonUIHpGaugeThumb>();
        /// <summary>
        /// Holds one cSamuraiThumbGridItemParam per listed samurai; the grid's thumb pool is
        /// usually smaller and is rebound to these entries as the list scrolls.
        /// </summary>
        private ArrayList m_ThumbParam = new ArrayList();
        private cMbUIControlButton m_Ok;
        private cMbUIControlButton m_Clear;
        private cMbUIControlButton m_Power;
        private cMbUIControlButton m_Sort;
        private cMbUIControlButton m_Menu;
        private cMbUIControlButton m_Back;
        private UIScrollView m_ScrollView;
        private cMbUIVirtualGrid m_VGrid;
        private UILabel m_LabelSort;
        private UILabel m_LabelSelectCount;
        /// <summary>
        /// Set by Update for at most one frame: the samurai of the first thumb found pressed
        /// (m_PressSamurai) or held (m_HoldSamurai), and reset to null at the start of every
        /// Update.
        /// </summary>
        private cSamurai m_PressSamurai;
        private cSamurai m_HoldSamurai;
        private readonly float ThumbScale = 0.9f;
        private readonly float HpThumbScale = 0.8f;
        /// <summary>
        /// The initializer value is replaced in the constructor by cTowerDeck.MemberMax, so 50 is
        /// never the limit that is used.
        /// </summary>
        private readonly int MaxSelectSamurai = 50;
        private readonly int GridListUpHeight = 0x88;
        private readonly int GridListViewHeight = 150;
        /// <summary>
        /// Ordered selection; only indices below m_SelectCount are meaningful, and entries past it
        /// are left stale rather than cleared.
        /// </summary>
        private cSamurai[] m_SelectSamurai;
        private int m_SelectCount;
        private bool m_IsOk;
        private bool m_IsClear;
        private bool m_IsPower;
        private bool m_IsSort;
        private bool m_IsMenu;
        private bool m_IsBack;
        private Type m_Type;

        public cPrefabControllerTowerUITowerSamuraiList(aSceneController parentScene) : base(parentScene)
        {
            // A readonly field can still be assigned here, and the selection array is sized from
            // the final value.
            this.MaxSelectSamurai = cTowerDeck.MemberMax;
            this.m_SelectSamurai = new cSamurai[this.MaxSelectSamurai];
        }

        /// <summary>
        /// Applies the sort type chosen in the sort dialog, pushes it to every pooled thumb and the
        /// label, re-sorts the full parameter list and forces the grid to rebind. It is guarded
        /// because Awake calls it before Create has built the sort manager or the thumbs.
        /// </summary>
        private void ChangeSort()
        {
            if ((this.m_SortManager != null) && (this.m_Thumb != null))
            {
                this.m_SortManager.ChangeSort(this.m_SortDialog.SortSamuraiType);
                foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
                {
                    thumb.SortType = this.m_SortManager.SortType;
                }
                this.m_LabelSort.text = this.m_SortManager.SortText;
                this.m_ThumbParam.Sort(new cSamuraiThumbGridItemParam.cComparer(this.m_SortManager));
                this.m_VGrid.ForceUpdate();
            }
        }

        /// <summary>
        /// Opens the detail popup for a held samurai. In ListView mode the samurai's HP is
        /// temporarily overwritten with the tower member's current HP so the popup shows battle
        /// damage, and after the popup closes HP is reset to HPMax. For example, a member at 30 of
        /// 120 HP shows 30, and the value is set back to 120 afterwards.
        /// </summary>
        private IEnumerator CheckSamurai(cSamurai samurai)
        {
            if (samurai.IsNewSerial)
            {
                // Clears the samurai's new flag once it has been viewed, then refreshes the new
                // marker on every pooled thumb.
                samurai.IsNewSerial = false;
                foreach (cPrefabControllerCommonSamuraiThumb itm in this.m_Thumb)
                {
                    itm.setNew(true, true);
                }
            }
            if (this.m_Type == Type.ListView)
            {
                cTowerDeck towerMember = base.ParamManager.Player.TowerMember;
                // FindMemberIndex looks up the deck slot by serial; in ListView every listed
                // samurai comes from the saved deck.
                cTowerDeck.cTowerSamurai towerSamurai = towerMember.getMember(towerMember.FindMemberIndex(samurai.Serial));
                samurai.HP = towerSamurai.HP;
            }
            yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(samurai, base.ParentScene, eLayer.UI, true, false, false, true);
            samurai.HP = samurai.HPMax;
        }

        /// <summary>
        /// Enforces one samurai per SortNo. Any thumb whose samurai shares a SortNo with a
        /// different selected samurai is made TapDisable. For example, if a SortNo 12 samurai is
        /// selected, another SortNo 12 samurai cannot be tapped. The selected samurai itself stays
        /// tappable so it can be deselected.
        /// </summary>
        private void CheckUniqueSamurai()
        {
            if (this.m_Type != Type.ListView)
            {
                int index;
                foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
                {
                    cSamurai samurai = thumb.Samurai;
                    if (samurai != null)
                    {
                        index = 0;
                        while (index < this.m_SelectCount)
                        {
                            cSamurai selected = this.m_SelectSamurai[index];
                            if ((samurai != selected) && (samurai.Data.SortNo == selected.Data.SortNo))
                            {
                                thumb.setButtonMode(eBtnInputMode.TapDisable);
                            }
                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caches the UI parts by their indexer names and shows or hides sections by m_Type, which
        /// Create sets before it instantiates the prefab.
        /// </summary>
        public override void Awake()
        {
            this.m_PM = cGameManager.GetInstance().ParamManager;
            this.m_Player = this.m_PM.Player;
            cMbUIControlIndexer indexer = base.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Ok = indexer.getComponent<cMbUIControlButton>("Ok");
            this.m_Clear = indexer.getComponent<cMbUIControlButton>("Clear");
            this.m_Power = indexer.getComponent<cMbUIControlButton>("Power");
            this.m_Sort = indexer.getComponent<cMbUIControlButton>("Sort");
            this.m_Menu = indexer.getComponent<cMbUIControlButton>("Menu");
            this.m_Back = indexer.getComponent<cMbUIControlButton>("Back");
            this.m_LabelSort = indexer.getComponent<UILabel>("SortLabel");
            this.m_LabelSelectCount = indexer.getComponent<UILabel>("SelectCount");
            this.m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
            this.m_VGrid = indexer.getComponent<cMbUIVirtualGrid>("VGrid");
            CSTransform.SetSafeActive(indexer.getGameObject("TitleListUp"), this.m_Type == Type.ListUp);
            CSTransform.SetSafeActive(indexer.getGameObject("TitleListView"), this.m_Type == Type.ListView);
            // ListView and EditBg hide the Ok, Clear and Power groups. EditBg also hides sorting
            // and the selection counter.
            if ((this.m_Type == Type.ListView) || (this.m_Type == Type.EditBg))
            {
                CSTransform.SetSafeActive(this.m_Ok.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_Clear.transform.parent.gameObject, false);
                CSTransform.SetSafeActive(this.m_Power.transform.parent.gameObject, false);
                if (this.m_Type == Type.EditBg)
                {
                    CSTransform.SetSafeActive(this.m_Sort.transform.parent.gameObject, false);
                    CSTransform.SetSafeActive(this.m_LabelSelectCount.transform.parent.gameObject, false);
                }
            }
            // Shows the limit as "/N" beside the live count, for example "/50".
            indexer.getComponent<UILabel>("SelectLimit").text = string.Format("/{0}", this.MaxSelectSamurai);
            CSTransform.SetSafeActive(indexer.getGameObject("Warning"), this.m_Type == Type.ListUp);
            this.ChangeSort();
            base.ShowInit();
        }

        /// <summary>
        /// Builds the screen for the given mode. The asset bundle is polled each frame until
        /// loaded, then instantiated and unloaded. EditBg stops after instantiation, so it has no
        /// thumbs and no sort manager.
        /// </summary>
        public IEnumerator Create(Type type)
        {
            cResourceManager rm = base.ParentScene.ResourceManager;
            this.m_Type = type;
            cAssetBundle ab = rm.Load("UI/Tower/UITowerSamuraiList", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
            if (this.m_Type != Type.EditBg)
            {
                this.m_SelectCount = 0;
                // Restores the saved selection in its saved order. Serials that no longer match an
                // owned samurai are dropped without leaving a gap, so the count can be lower than
                // the saved array length.
                uint[] towerSamuraiSerials = this.m_Player.TowerSamuraiSerials;
                if (towerSamuraiSerials != null)
                {
                    for (int index = 0; index < towerSamuraiSerials.Length; index++)
                    {
                        cSamurai samurai = this.m_Player.findSamurai(towerSamuraiSerials[index]);
                        if (samurai != null)
                        {
                            this.m_SelectSamurai[this.m_SelectCount++] = samurai;
                        }
                    }
                }
                // Refreshes the counter and the Ok and Clear states, then destroys any thumb pool
                // left from an earlier Create before rebuilding it.
                this.UpdateComponent();
                this.DestroyDlgItem();
                this.m_ThumbParam.Clear();
                // ListView lists only the current selection, copied out of the selection array.
                // Other modes list every owned samurai. Entries with HasMatrial set are excluded
                // in both cases.
                foreach (cSamurai item in (this.m_Type != Type.ListView) ? this.m_Player.SamuraiList : Enumerable.Range(0, this.m_SelectCount).Select<int, cSamurai>(i => this.m_SelectSamurai[i]).ToList<cSamurai>())
                {
                    if (item.HasMatrial)
                    {
                        continue;
                    }
                    cSamuraiThumbGridItemParam param = new cSamuraiThumbGridItemParam(item);
                    this.m_ThumbParam.Add(param);
                }
                // The grid only needs as many thumbs as it can show at once. For example, 200
                // samurai with GridItemMax 24 create 24 thumbs, while m_ThumbParam keeps all 200
                // entries.
                int createMax = Mathf.Min(this.m_VGrid.GridItemMax, this.m_ThumbParam.Count);
                this.m_Thumb = new cPrefabControllerCommonSamuraiThumb[createMax];
                yield return cPrefabControllerCommonSamuraiThumb.createArray(base.ParentScene, this.m_Thumb, eLayer.UI, this.ThumbScale, true);
                if (this.m_Type == Type.ListView)
                {
                    this.m_HpGaugeThumb = new cPrefabControllerCommonUIHpGaugeThumb[createMax];
                    yield return cPrefabControllerCommonUIHpGaugeThumb.createArray(base.ParentScene, this.m_HpGaugeThumb, null, eLayer.UI, 1f);
                    this.m_ThumbDic.Clear();
                }
                // ListView rows are taller (150 against 0x88, which is 136) to make room for the
                // HP gauge placed under each thumb.
                this.m_VGrid.cellHeight = (this.m_Type != Type.ListView) ? this.GridListUpHeight : this.GridListViewHeight;
                for (int i = 0; i < this.m_Thumb.Length; i++)
                {
                    cPrefabControllerCommonSamuraiThumb thumb = this.m_Thumb[i];
                    thumb.setNew(true, true);
                    base.AddChildPrefabController(thumb);
                    cListPanelUtility.Initialize(this.m_ScrollView.gameObject, thumb.Object);
                    cMbUICommonSamuraiThumbGridItem gridItem = cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb(thumb);
                    // Registered as the grid item's apply callback, so the two-argument
                    // UpdateThumb restyles a thumb each time the grid binds a samurai to it.
                    Action<cSamurai, cPrefabControllerCommonSamuraiThumb> action = new Action<cSamurai, cPrefabControllerCommonSamuraiThumb>(this.UpdateThumb);
                    gridItem.SetApplyCallback(action);
                    this.m_VGrid.AddItem(gridItem);
                    if (this.m_Type == Type.ListView)
                    {
                        // Parents the gauge to the thumb so it scrolls with it, 8 units below the
                        // thumb's origin and scaled to 0.8.
                        Transform gaugeTransform = this.m_HpGaugeThumb[i].Object.transform;
                        gaugeTransform.parent = thumb.Object.transform;
                        gaugeTransform.localPosition = new Vector3(0f, (float) this.HpGaugeY, 0f);
                        gaugeTransform.localScale = new Vector3(this.HpThumbScale, this.HpThumbScale, 1f);
                        this.m_ThumbDic.Add(thumb, this.m_HpGaugeThumb[i]);
                    }
                }
                this.m_ThumbManager = new cThumbAtlasManager();
                this.m_ThumbManager.add(this.m_Thumb, null);
                if (this.m_SortManager == null)
                {
                    this.m_SortManager = new cSamuraiSortManager(cSamuraiSortComparer.eSortScene.SamuraiList);
                    this.m_SortDialog = new cPrefabControllerCommonUISortDialog(base.ParentScene);
                    // The sort dialog is created once and polled until it reports IsInitialize, so
                    // Execute can show it immediately.
                    yield return this.m_SortDialog.Create(this.m_SortManager, this.m_SortManager.SortType, eLayer.UI);
                    while (!this.m_SortDialog.IsInitialize)
                    {
                        yield return null;
                    }
                }
                // Sorts the full parameter list before it is handed to the cleared grid, so the
                // first rows shown are already in sort order.
                this.ChangeSort();
                this.m_VGrid.Clear();
                this.m_VGrid.SetParam(this.m_ThumbParam);
            }
        }

        /// <summary>
        /// Unregisters each thumb from the atlas manager and the grid before destroying it, then
        /// nulls the array so a second call does nothing.
        /// </summary>
        private void DestroyDlgItem()
        {
            if (this.m_Thumb != null)
            {
                foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
                {
                    if (thumb != null)
                    {
                        this.m_ThumbManager.remove(thumb);
                        this.m_VGrid.RemoveItem(thumb.Object);
                        thumb.Destroy(true);
                    }
                }
                this.m_Thumb = null;
            }
        }

        private void DestroySortDialog()
        {
            if (this.m_SortDialog != null)
            {
                this.m_SortDialog.Destroy(true);
            }
        }

        /// <summary>
        /// Main loop of the screen. It shows everything, starts atlas loading and then checks the
        /// flags set by Update once per frame. Checks run in a fixed priority: scene change, sort,
        /// thumb press, hold, menu, Ok, Clear, Power, Back. At most one action is handled per
        /// frame. The loop ends on a scene change, a confirmed Ok or Back, and NextScene and
        /// IsUpdate tell the caller which of these happened.
        /// </summary>
        public IEnumerator Execute()
        {
            if (!base.IsInitialize)
            {
                yield return null;
            }
            foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
            {
                if (!thumb.IsInitialize)
                {
                    yield return null;
                }
            }
            base.Show(0f);
            foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
            {
                thumb.Show(0f);
                thumb.RepositionStar();
            }
            if (this.m_Type == Type.ListView)
            {
                foreach (cPrefabControllerCommonUIHpGaugeThumb gauge in this.m_HpGaugeThumb)
                {
                    gauge.Show(0f);
                }
            }
            this.m_VGrid.Refresh();
            this.m_VGrid.ForceUpdate();
            GenericUI.FadeIn(0f);
            // Atlas loading runs as a separate coroutine, and the finish coroutine at the end of
            // Execute is awaited after fade-out.
            cGameManager.StartCoroutine(this.m_ThumbManager.execute());
            this.NextScene = string.Empty;
            this.IsUpdate = false;
            while (true)
            {
                this.NextScene = GenericUI.GetNextSceneName();
                if (!string.IsNullOrEmpty(this.NextScene))
                {
                    break;
                }
                if (this.m_IsSort)
                {
                    this.m_SortDialog.UpdateFocus(this.m_SortManager.SortType);
                    this.m_SortDialog.Show(0f);
                    // Waits for the sort dialog to close. The grid is then cleared and the sort
                    // reapplied, and one frame passes before Refresh so the grid rebuilds after
                    // the dialog hides.
                    do
                    {
                        yield return null;
                    }
                    while (!this.m_SortDialog.ClosePress);
                    this.m_VGrid.Clear();
                    this.m_SortManager.ChangeSort(this.m_SortDialog.SortSamuraiType);
                    this.ChangeSort();
                    this.m_SortDialog.Hide(0f);
                    yield return null;
                    this.m_VGrid.Refresh();
                    continue;
                }
                if (this.m_PressSamurai != null)
                {
                    this.SelectSamurai();
                }
                else if (this.m_HoldSamurai != null)
                {
                    yield return this.CheckSamurai(this.m_HoldSamurai);
                    this.m_HoldSamurai = null;
                }
                else if (this.m_IsMenu)
                {
                    GenericUI.ShowGenericMenu();
                }
                else if (this.m_IsOk && (this.m_SelectCount > 0))
                {
                    cPrefabControllerTowerUITowerSamuraiListCheckDialog dialog = new cPrefabControllerTowerUITowerSamuraiListCheckDialog(base.ParentScene);
                    yield return dialog.Create(this.m_SelectSamurai, this.m_SelectCount, this.MaxSelectSamurai);
                    yield return dialog.Execute();
                    dialog.Destroy(true);
                    if (dialog.IsYes)
                    {
                        this.IsUpdate = true;
                        break;
                    }
                }
                else if (this.m_IsClear && (this.m_SelectCount > 0))
                {
                    this.SelectClear();
                }
                else if (this.m_IsPower)
                {
                    this.SelectPowerSamurai();
                }
                else if (this.m_IsBack)
                {
                    break;
                }
                yield return null;
            }
            if (this.IsUpdate)
            {
                // Saves the selection as serials in selection order. For example, selections [A,
                // C] become [A.Serial, C.Serial].
                this.m_Player.TowerSamuraiSerials = Enumerable.Range(0, this.m_SelectCount).Select<int, uint>(i => this.m_SelectSamurai[i].Serial).ToArray<uint>();
            }
            GenericUI.FadeOut(0f);
            while (GenericUI.IsFadePlaying)
            {
                yield return null;
            }
            yield return cGameManager.StartCoroutine(this.m_ThumbManager.finish());
        }

        public override void OnDestroy()
        {
            this.DestroySortDialog();
            this.DestroyDlgItem();
        }

        /// <summary>
        /// Resetting the count is enough to clear the selection, because every reader stops at
        /// m_SelectCount.
        /// </summary>
        private void SelectClear()
        {
            this.m_SelectCount = 0;
            this.UpdateThumb();
        }

        /// <summary>
        /// Auto-fills the selection with the strongest samurai. Candidates without HasMatrial are
        /// ordered by TotalPower, highest first, and any SortNo already taken is skipped. For
        /// example, powers 900 (SortNo 5), 800 (SortNo 5) and 700 (SortNo 7) select the 900 and the
        /// 700. It stops once MaxSelectSamurai are chosen.
        /// </summary>
        private void SelectPowerSamurai()
        {
            IOrderedEnumerable<cSamurai> candidates = from v in this.m_Player.SamuraiList
                where !v.HasMatrial
                orderby v.TotalPower descending
                select v;
            this.m_SelectCount = 0;
            foreach (cSamurai samurai in candidates)
            {
                int sortNo = samurai.Data.SortNo;
                if (!Enumerable.Range(0, this.m_SelectCount).Any<int>(i => this.m_SelectSamurai[i].Data.SortNo == sortNo))
                {
                    this.m_SelectSamurai[this.m_SelectCount++] = samurai;
                    if (this.m_SelectCount == this.MaxSelectSamurai)
                    {
                        break;
                    }
                }
            }
            this.UpdateThumb();
        }

        /// <summary>
        /// Toggles the pressed samurai, matched by serial. If it is found, the later entries shift
        /// down one slot: [A, B, C] with B pressed becomes [A, C] with count 2. Otherwise it is
        /// appended. Appending depends on UpdateThumb making unselected thumbs TapDisable once the
        /// count reaches the limit.
        /// </summary>
        private void SelectSamurai()
        {
            int index = Enumerable.Range(0, this.m_SelectCount).FindIndex<int>(i => this.m_PressSamurai.Serial == this.m_SelectSamurai[i].Serial);
            if (index >= 0)
            {
                for (int i = index; i < (this.m_SelectCount - 1); i++)
                {
                    this.m_SelectSamurai[i] = this.m_SelectSamurai[i + 1];
                }
                this.m_SelectCount--;
            }
            else
            {
                this.m_SelectSamurai[this.m_SelectCount++] = this.m_PressSamurai;
            }
            this.UpdateThumb();
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        private void UpdateComponent()
        {
            this.m_LabelSelectCount.text = this.m_SelectCount.ToString();
            // The counter turns red when the selection is full.
            this.m_LabelSelectCount.color = (this.m_SelectCount != this.MaxSelectSamurai) ? Color.white : Color.red;
            bool hasSelection = this.m_SelectCount != 0;
            this.m_Ok.Mode = hasSelection ? eBtnInputMode.Normal : eBtnInputMode.Disable;
            this.m_Clear.Mode = hasSelection ? eBtnInputMode.Normal : eBtnInputMode.Disable;
        }

        /// <summary>
        /// Restyles every pooled thumb after a selection change. ListView thumbs are set to
        /// HoldOnly, so they open details. In other modes, selected thumbs show their 1-based
        /// position in the selection through checkMaterial. When the selection is full, unselected
        /// thumbs become TapDisable and selected ones switch from TapOnly to Normal.
        /// </summary>
        private void UpdateThumb()
        {
            if (this.m_Type == Type.ListView)
            {
                foreach (cPrefabControllerCommonSamuraiThumb itm in this.m_Thumb)
                {
                    itm.setButtonMode(eBtnInputMode.HoldOnly);
                }
            }
            else
            {
                foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
                {
                    cSamurai thumbSamurai = thumb.Samurai;
                    int index = Enumerable.Range(0, this.m_SelectCount).FindIndex<int>(i => ((thumbSamurai != null) && (thumbSamurai.Serial == this.m_SelectSamurai[i].Serial)));
                    if (index >= 0)
                    {
                        thumb.setButtonMode((this.m_SelectCount == this.MaxSelectSamurai) ? eBtnInputMode.Normal : eBtnInputMode.TapOnly);
                        thumb.checkMaterial(true, index + 1);
                    }
                    else
                    {
                        thumb.setButtonMode((this.m_SelectCount == this.MaxSelectSamurai) ? eBtnInputMode.TapDisable : eBtnInputMode.Normal);
                        thumb.checkMaterial(false, 0);
                    }
                    this.CheckUniqueSamurai();
                    this.UpdateComponent();
                }
            }
        }

        /// <summary>
        /// Called by the grid for a single thumb as it is bound to a samurai. In ListView it sets
        /// the HP gauge to tower HP divided by HPMax, so 30 of 120 gives 0.25, and makes dead
        /// members TapDisable. Other modes apply the same selection styling as the parameterless
        /// overload.
        /// </summary>
        private void UpdateThumb(cSamurai samurai, cPrefabControllerCommonSamuraiThumb thumb)
        {
            if (this.m_Type == Type.ListView)
            {
                cTowerDeck towerMember = base.ParamManager.Player.TowerMember;
                cTowerDeck.cTowerSamurai towerSamurai = towerMember.getMember(towerMember.FindMemberIndex(samurai.Serial));
                if (this.m_ThumbDic.ContainsKey(thumb))
                {
                    this.m_ThumbDic[thumb].SetGauge(((float) towerSamurai.HP) / ((float) samurai.HPMax));
                }
                thumb.setButtonMode(towerSamurai.IsDead ? eBtnInputMode.TapDisable : eBtnInputMode.HoldOnly);
            }
            else
            {
                int index = Enumerable.Range(0, this.m_SelectCount).FindIndex<int>(i => ((samurai != null) && (samurai.Serial == this.m_SelectSamurai[i].Serial)));
                if (index >= 0)
                {
                    thumb.setButtonMode((this.m_SelectCount == this.MaxSelectSamurai) ? eBtnInputMode.Normal : eBtnInputMode.TapOnly);
                    thumb.checkMaterial(true, index + 1);
                }
                else
                {
                    thumb.setButtonMode((this.m_SelectCount == this.MaxSelectSamurai) ? eBtnInputMode.TapDisable : eBtnInputMode.Normal);
                    thumb.checkMaterial(false, 0);
                }
                this.CheckUniqueSamurai();
            }
        }

        /// <summary>
        /// Samples input only while initialized and not animating. Button flags are true only on
        /// the frame the button is released, and Back also fires on the device back button. Only
        /// the first thumb found pressed or held is recorded, with press checked before hold on
        /// each thumb.
        /// </summary>
        public override void Update()
        {
            if (this.IsInitialize && !this.IsPlaying)
            {
                if (this.m_Type != Type.EditBg)
                {
                    this.m_IsOk = this.m_Ok.State == eBtnState.Release;
                    this.m_IsClear = this.m_Clear.State == eBtnState.Release;
                    this.m_IsPower = this.m_Power.State == eBtnState.Release;
                    this.m_IsSort = this.m_Sort.State == eBtnState.Release;
                    this.m_IsMenu = this.m_Menu.State == eBtnState.Release;
                    this.m_IsBack = (this.m_Back.State == eBtnState.Release) || base.BackButton;
                    this.m_PressSamurai = null;
                    this.m_HoldSamurai = null;
                    if (this.m_Thumb != null)
                    {
                        foreach (cPrefabControllerCommonSamuraiThumb thumb in this.m_Thumb)
                        {
                            if (thumb.Press)
                            {
                                this.m_PressSamurai = thumb.Samurai;
                                break;
                            }
                            if (thumb.Hold)
                            {
                                this.m_HoldSamurai = thumb.Samurai;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empty unless the generic UI requested another scene, in which case Execute exits with
        /// that name.
        /// </summary>
        public string NextScene { get; private set; }

        /// <summary>
        /// True only when the player confirmed the check dialog; the new serials have then been
        /// saved to the player.
        /// </summary>
        public bool IsUpdate { get; private set; }

        public cMbUIControlButton IsMenuButton
        {
            get
            {
                return this.m_Menu;
            }
        }

        public cMbUIControlButton IsBackButton
        {
            get
            {
                return this.m_Back;
            }
        }

        /// <summary>
        /// ListUp edits the selection, ListView shows the current members with HP and
        /// hold-to-inspect, and EditBg creates the prefab without a list or input.
        /// </summary>
        public enum Type
        {
            ListUp,
            ListView,
            EditBg
        }
    }
}
