/*
 * Builds and runs the confirmation dialog for disassembling the selected samurai. Create loads the
 * dialog prefab and merges the parts from every selected samurai into one item per part ID. It
 * clones one grid entry per item from a template and fills in the title, message and price.
 * Execute must run after Create: it waits for initialization, shows the dialog and its entries,
 * then polls flags that Update refreshes from the buttons every frame. It stores the choice in
 * IsYes, hides the dialog, and returns once playback ends.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cPrefabControllerHomeUIUnitSamuraiDisassemblyDialog : aPrefabController
    {
        private Samurai.UI.cMbUIControlButton m_Yes;
        private Samurai.UI.cMbUIControlButton m_No;
        private UILabel m_Title;
        private UILabel m_Label;
        private UILabel m_PriceValue;
        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        private cMbHomeUIUnitSamuraiDisassemblyGridItem m_GridItem;
        /// <summary>
        /// Update rewrites both flags on every frame it runs, so each one reflects only that
        /// frame's button release. Execute reads them from its polling loop.
        /// </summary>
        private bool m_IsYes;
        private bool m_IsNo;

        /// <summary>
        /// Holds the clones built by Create, in item order. Execute starts each clone's Show
        /// coroutine.
        /// </summary>
        private List<cMbHomeUIUnitSamuraiDisassemblyGridItem> m_GridItems = new List<cMbHomeUIUnitSamuraiDisassemblyGridItem>();

        public cPrefabControllerHomeUIUnitSamuraiDisassemblyDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Yes = indexer.getComponent<Samurai.UI.cMbUIControlButton>("Yes");
            this.m_No = indexer.getComponent<Samurai.UI.cMbUIControlButton>("No");
            this.m_Title = indexer.getComponent<UILabel>("Title");
            this.m_Label = indexer.getComponent<UILabel>("Label");
            this.m_PriceValue = indexer.getGameObject("Value").GetComponent<UILabel>();
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
            this.m_GridItem = indexer.getComponent<cMbHomeUIUnitSamuraiDisassemblyGridItem>("GridItem");
            this.ShowInit();
        }

        /// <summary>
        /// Everything after the load touches widgets of the instantiated prefab, so that code runs
        /// only after InstantiatePrefabUI. The bundle is unloaded only after the prefab has been
        /// instantiated from loader.Object.
        /// </summary>
        public IEnumerator Create(cSamurai[] selectSamurai, int selectCount, int limit, bool rare, int price)
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle loader = resourceManager.Load("UI/Home/UIUnitSamuraiDisassemblyDialog", false);
            while (loader.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(loader.Object, this, eLayer.UI_Over, string.Empty);
            loader.Unload(false);
            this.m_GridItems.Clear();
            List<cItem> items = new List<cItem>();
            selectSamurai.ForEach(delegate (cSamurai x) {
                // The part count is the parts bonus for the lowest rarity among all samurai data
                // that share this samurai's SortNo. For example, if SortNo 5 exists at two
                // rarities, the lower enum value decides the bonus. Min on a non-nullable value
                // needs at least one match, or it throws InvalidOperationException.
                cItem partsItem = new cItem(eItemCategory.Parts, (uint) x.SamuraiParts, ParamManager.ConstantsSamuraiLevelupData.getPartsBonus(ParamManager.findSamuraiDatas(y => x.Data.SortNo == y.SortNo).Min<cSamuraiData, eRare>(y => y.Rare)));
                // Merges items by ID. Two samurai whose parts ID is the same, with counts 3 and 5,
                // become one entry with Count 8. The first cItem object is kept and its Count is
                // increased.
                cItem item = items.FirstOrDefault<cItem>(y => y.ID == partsItem.ID);
                if (item == null)
                {
                    items.Add(partsItem);
                }
                else
                {
                    item.Count += partsItem.Count;
                }
            });
            items.ForEach(delegate (cItem x) {
                this.m_GridItems.Add(UnityEngine.Object.Instantiate<cMbHomeUIUnitSamuraiDisassemblyGridItem>(this.m_GridItem));
                // Instantiate appended the clone to the list, so Last returns the clone that was
                // just created.
                cMbHomeUIUnitSamuraiDisassemblyGridItem gridItem = this.m_GridItems.Last<cMbHomeUIUnitSamuraiDisassemblyGridItem>();
                CSTransform.SetSafeActive(gridItem.gameObject, true);
                gridItem.Set(x.Name, (uint) x.Count);
                CSTransform.SetParentAndResetTransform(gridItem.gameObject, this.m_Grid.gameObject, true);
                // SetItem runs as its own coroutine, so Create does not wait for it to finish.
                cGameManager.StartCoroutine(gridItem.SetItem(x, base.ParentScene));
            });
            this.m_Grid.Reposition();
            // If the content fits without vertical scrolling, the pivot is centred so that a short
            // list sits in the middle of the view.
            if (!this.m_ScrollView.shouldMoveVertically)
            {
                this.m_ScrollView.contentPivot = UIWidget.Pivot.Center;
            }
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
            this.m_Title.text = Text.Get("HomeSamuraiDisassemblyCheckDialogTitle");
            if (rare)
            {
                // No format arguments are passed, so the localized text must contain no unescaped
                // braces, or string.Format throws FormatException.
                this.m_Label.text = string.Format(Text.Get("HomeSamuraiDisassemblyConfirmMesRare2"), new object[0]);
            }
            else
            {
                this.m_Label.text = string.Format(Text.Get("HomeSamuraiDisassemblyConfirmMes"), new object[0]);
            }
            this.m_PriceValue.text = price.ToString();
        }

        public IEnumerator Execute()
        {
            // IsInitialize becomes true through InitializeEnd in Start, so the dialog is not shown
            // before that.
            while (!base.IsInitialize)
            {
                yield return null;
            }
            this.Show(0f);
            this.m_GridItems.ForEach(delegate (cMbHomeUIUnitSamuraiDisassemblyGridItem x) {
                cGameManager.StartCoroutine(x.Show());
            });
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            // Yes is checked before No, so if both are released in the same frame, the result is
            // Yes.
            while (true)
            {
                if (this.m_IsYes)
                {
                    this.IsYes = true;
                    break;
                }
                else if (this.m_IsNo)
                {
                    this.IsYes = false;
                    break;
                }
                yield return null;
            }
            this.Hide(0f);
            SoundManager.PlaySE("se003", false, string.Empty, string.Empty);
            // The caller resumes only after the base stops reporting IsPlaying following Hide.
            while (base.IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Repeats the grid and scroll-view layout from Create each time the dialog is shown.
        /// </summary>
        public override void Show(float delay = 0)
        {
            base.Show(delay);
            this.m_Grid.Reposition();
            if (!this.m_ScrollView.shouldMoveVertically)
            {
                this.m_ScrollView.contentPivot = UIWidget.Pivot.Center;
            }
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
        }

        public override void Start()
        {
            base.InitializeEnd();
        }

        /// <summary>
        /// No input is sampled before initialization or while IsPlaying is true. During those
        /// frames the flags keep their last values.
        /// </summary>
        public override void Update()
        {
            if (!base.IsInitialize)
            {
                return;
            }
            if (base.IsPlaying)
            {
                return;
            }
            this.m_IsYes = this.m_Yes.State == eBtnState.Release;
            // The back button counts the same as pressing No.
            this.m_IsNo = (this.m_No.State == eBtnState.Release) || base.BackButton;
        }

        /// <summary>
        /// Meaningful only after Execute completes. Until then it is false.
        /// </summary>
        public bool IsYes { get; private set; }
    }
}
