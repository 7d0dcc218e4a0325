/*
 * Shows the items gained from a disassembly together with a price value, and waits for one button
 * to dismiss the screen. Create loads the prefab, writes the price, and clones one grid entry per
 * given item in list order, without merging by ID. It then lays out the grid and scroll view.
 * Execute waits for initialization, shows the screen and its entries, and waits for the base to
 * report IsPlaying. It then polls PressYes every frame, and after a press hides the screen and
 * waits for playback to end. Update only holds the guards, because input is read directly through
 * PressYes.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class cPrefabControllerHomeUIUnitSamuraiDisassemblyResult : aPrefabController
    {
        private Samurai.UI.cMbUIControlButton m_Yes;
        private UIGrid m_Grid;
        private UIScrollView m_ScrollView;
        private cMbHomeUIUnitSamuraiDisassemblyGridItem m_GridItem;
        private UILabel m_PriceValue;
        private List<cMbHomeUIUnitSamuraiDisassemblyGridItem> m_GridItems = new List<cMbHomeUIUnitSamuraiDisassemblyGridItem>();

        public cPrefabControllerHomeUIUnitSamuraiDisassemblyResult(aSceneController parent) : base(parent)
        {
        }

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Yes = indexer.getComponent<Samurai.UI.cMbUIControlButton>("Yes");
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_ScrollView = indexer.getComponent<UIScrollView>("ScrollView");
            this.m_GridItem = indexer.getComponent<cMbHomeUIUnitSamuraiDisassemblyGridItem>("GridItem");
            this.m_PriceValue = indexer.getComponent<UILabel>("Value");
            this.ShowInit();
        }

        /// <summary>
        /// Each element of items becomes exactly one grid entry showing its Name and Count. Create
        /// reads items.Count, so the list must not be null.
        /// </summary>
        public IEnumerator Create(List<cItem> items, int price)
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle loader = resourceManager.Load("UI/Home/UIUnitSamuraiDisassemblyResult", false);
            while (loader.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(loader.Object, this, eLayer.UI_Over, string.Empty);
            loader.Unload(false);
            this.m_GridItems.Clear();
            this.m_PriceValue.text = price.ToString();
            int i = 0;
            while (i < items.Count)
            {
                this.m_GridItems.Add(UnityEngine.Object.Instantiate<cMbHomeUIUnitSamuraiDisassemblyGridItem>(this.m_GridItem));
                cMbHomeUIUnitSamuraiDisassemblyGridItem gridItem = this.m_GridItems.Last<cMbHomeUIUnitSamuraiDisassemblyGridItem>();
                CSTransform.SetSafeActive(gridItem.gameObject, true);
                gridItem.Set(items[i].Name, (uint) items[i].Count);
                CSTransform.SetParentAndResetTransform(gridItem.gameObject, this.m_Grid.gameObject, true);
                // Icon loading runs as a separate coroutine per entry and is not awaited here.
                cGameManager.StartCoroutine(gridItem.SetItem(items[i], base.ParentScene));
                i++;
            }
            this.m_Grid.Reposition();
            if (!this.m_ScrollView.shouldMoveVertically)
            {
                this.m_ScrollView.contentPivot = UIWidget.Pivot.Center;
            }
            this.m_ScrollView.ResetPosition();
            this.m_ScrollView.InitScrollBounds(false, true);
        }

        public IEnumerator Execute()
        {
            while (!base.IsInitialize)
            {
                yield return null;
            }
            this.Show(0f);
            SoundManager.PlaySE("se009", false, string.Empty, string.Empty);
            this.m_GridItems.ForEach(delegate (cMbHomeUIUnitSamuraiDisassemblyGridItem x) {
                cGameManager.StartCoroutine(x.Show());
            });
            // Polling for the button starts only after the base has reported IsPlaying at least
            // once following Show.
            while (!base.IsPlaying)
            {
                yield return null;
            }
            bool exit = false;
            // The loop still yields on the frame the press is detected, so Hide runs one frame
            // later.
            while (!exit)
            {
                if (this.PressYes)
                {
                    exit = true;
                }
                yield return null;
            }
            this.Hide(0f);
            SoundManager.PlaySE("se003", false, string.Empty, string.Empty);
            while (base.IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Repeats the layout from Create every time the screen is shown.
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
        }

        public bool PressYes
        {
            get
            {
                // Read live on each call. A release of Yes or the back button both dismiss the
                // screen.
                return ((this.m_Yes.State == eBtnState.Release) || base.BackButton);
            }
        }
    }
}
