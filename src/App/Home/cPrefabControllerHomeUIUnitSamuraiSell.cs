/*
 * Drives the sell/disassembly panel beneath the unit list. It reports this frame's button releases
 * through read-only properties. It switches between the sell layout (Main) and the disassembly
 * layout (Sub plus Disassembly), and it displays count and money totals. Callers push the totals
 * through the write-only Count and Money properties. They pass in the unit list through
 * setUIUnitList, so the execute buttons are ignored while that list is in a dialog phase. Awake
 * starts with all three sections hidden and both totals at zero. Create loads the prefab on the UI
 * layer.
 */
namespace Samurai.App.Home
{
    using Samurai.App.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cPrefabControllerHomeUIUnitSamuraiSell : aPrefabController
    {
        private Samurai.UI.cMbUIControlButton m_BtnSell;
        private Samurai.UI.cMbUIControlButton m_BtnDisassembly;
        private Samurai.UI.cMbUIControlButton m_BtnExec;
        private Samurai.UI.cMbUIControlButton m_BtnClear;
        private UILabel m_Money;
        private UILabel m_Count;
        private UISprite m_SpriteDisassembly;
        private UILabel m_CurrencyName;
        private UISprite m_CurrencySprite;
        private UISprite m_CurrencySpriteBg;
        private GameObject m_Main;
        private GameObject m_Sub;
        private GameObject m_Disassembly;
        /// <summary>
        /// These values are stored only to be displayed. No property reads them back.
        /// </summary>
        private int m_CountValue;
        private int m_MoneyValue;

        /// <summary>
        /// Optional; while it is null, the execute properties treat no dialog as open.
        /// </summary>
        private cPrefabControllerHomeUIUnitList m_UIUnitList;

        /// <summary>
        /// A button counts as pressed only if it exists, is active in the hierarchy, and reports
        /// Release. Buttons inside a hidden section therefore never register.
        /// </summary>
        private bool isPress(Samurai.UI.cMbUIControlButton btn)
        {
            return (((btn != null) && btn.gameObject.activeInHierarchy) && (btn.State == eBtnState.Release));
        }

        public cPrefabControllerHomeUIUnitSamuraiSell(aSceneController parent) : base(parent)
        {
        }

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = base.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_BtnSell = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnSell");
            this.m_BtnDisassembly = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnDisassembly");
            this.m_BtnExec = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnExec");
            this.m_BtnClear = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BtnClear");
            this.m_Main = indexer.getGameObject("Main");
            this.m_Sub = indexer.getGameObject("Sub");
            this.m_Disassembly = indexer.getGameObject("Disassembly");
            this.m_Money = indexer.getComponent<UILabel>("Money");
            this.m_Count = indexer.getComponent<UILabel>("Count");
            this.m_CurrencyName = indexer.getComponent<UILabel>("CurrencyLabelName");
            this.m_CurrencySprite = indexer.getComponent<UISprite>("CurrencySprite");
            this.m_CurrencySpriteBg = indexer.getComponent<UISprite>("CurrencySpriteBg");
            this.m_SpriteDisassembly = indexer.getComponent<UISprite>("SpriteDisassembly");
            // All three sections stay hidden until SetSellMode picks a layout.
            CSTransform.SetSafeActive(this.m_Main, false);
            CSTransform.SetSafeActive(this.m_Sub, false);
            CSTransform.SetSafeActive(this.m_Disassembly, false);
            // Goes through the setters so the labels show 0 and the exec button starts disabled.
            this.Money = 0;
            this.Count = 0;
            this.ShowInit();
        }

        public IEnumerator Create()
        {
            cResourceManager resourceManager = base.ParentScene.ResourceManager;
            cAssetBundle loader = resourceManager.Load("UI/Home/UIUnitSamuraiSell", false);
            while (loader.IsLoading)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(loader.Object, this, eLayer.UI, string.Empty);
            loader.Unload(false);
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

        public void SetActiveDisassembly(bool active)
        {
            // Passing false both blocks input and tints the sprite gray. Passing true restores
            // input and white.
            this.m_BtnDisassembly.Mode = !active ? eBtnInputMode.Disable : eBtnInputMode.Enable;
            this.m_SpriteDisassembly.color = (!active) ? Color.gray : Color.white;
        }

        public void SetCurrency(eCurrency currency)
        {
            this.m_CurrencySprite.spriteName = Utility.GetCurrencyImageName(currency);
            // Only Money and SkillCoin set the label and the underline background. Any other
            // currency changes only the currency sprite and leaves the previous label and
            // background in place.
            switch (currency)
            {
                case eCurrency.Money:
                    this.m_CurrencyName.text = Text.Get("HomeSynthCost");
                    this.m_CurrencySpriteBg.spriteName = Utility.GetWidthUnderLine(Utility.UnderLineType.Common);
                    break;

                case eCurrency.SkillCoin:
                    this.m_CurrencyName.text = Text.Get("CommonItmCate30");
                    this.m_CurrencySpriteBg.spriteName = Utility.GetWidthUnderLine(Utility.UnderLineType.SkillCion);
                    break;
            }
        }

        /// <summary>
        /// true shows Main alone. false hides Main and shows Sub and Disassembly together.
        /// </summary>
        public void SetSellMode(bool active)
        {
            if (active)
            {
                CSTransform.SetSafeActive(this.m_Main, true);
                CSTransform.SetSafeActive(this.m_Sub, false);
                CSTransform.SetSafeActive(this.m_Disassembly, false);
            }
            else
            {
                CSTransform.SetSafeActive(this.m_Main, false);
                CSTransform.SetSafeActive(this.m_Sub, true);
                CSTransform.SetSafeActive(this.m_Disassembly, true);
            }
        }

        public bool BtnDisassembly
        {
            get
            {
                return this.isPress(this.m_BtnDisassembly);
            }
        }

        /// <summary>
        /// Reads the same button as BtnClear, just as BtnDisassemblyExec and BtnExec share
        /// m_BtnExec. The separate names let each mode's caller read its own property.
        /// </summary>
        public bool BtnDisassemblyClear
        {
            get
            {
                return this.isPress(this.m_BtnClear);
            }
        }

        public bool BtnDisassemblyExec
        {
            get
            {
                bool isDialogOpen = false;
                if (this.m_UIUnitList != null)
                {
                    isDialogOpen = this.m_UIUnitList.IsDialogPhase();
                }
                // Example: exec is released while IsDialogPhase returns true, so the result is
                // false and the press is ignored.
                return (this.isPress(this.m_BtnExec) && !isDialogOpen);
            }
        }

        public bool BtnClear
        {
            get
            {
                return this.isPress(this.m_BtnClear);
            }
        }

        public bool BtnExec
        {
            get
            {
                bool isDialogOpen = false;
                if (this.m_UIUnitList != null)
                {
                    isDialogOpen = this.m_UIUnitList.IsDialogPhase();
                }
                return (this.isPress(this.m_BtnExec) && !isDialogOpen);
            }
        }

        public bool BtnSell
        {
            get
            {
                return this.isPress(this.m_BtnSell);
            }
        }

        /// <summary>
        /// Example: Count = 3 shows "3" and enables exec. Zero or a negative value disables it. If
        /// the label is missing, only the stored value changes and the button mode is left as it
        /// was.
        /// </summary>
        public int Count
        {
            set
            {
                this.m_CountValue = value;
                if (this.m_Count != null)
                {
                    this.m_Count.text = this.m_CountValue.ToString();
                    if (this.m_CountValue > 0)
                    {
                        this.m_BtnExec.Mode = eBtnInputMode.Enable;
                    }
                    else
                    {
                        this.m_BtnExec.Mode = eBtnInputMode.Disable;
                    }
                }
            }
        }

        /// <summary>
        /// Write-only. The label is updated only when it was found in Awake.
        /// </summary>
        public int Money
        {
            set
            {
                this.m_MoneyValue = value;
                if (this.m_Money != null)
                {
                    this.m_Money.text = this.m_MoneyValue.ToString();
                }
            }
        }

        public cPrefabControllerHomeUIUnitList setUIUnitList
        {
            set
            {
                this.m_UIUnitList = value;
            }
        }
    }
}
