/*
 * Runs a modal dialog in which the player picks an integer quantity with a slider or plus and
 * minus buttons, then confirms or cancels. Create loads the prefab on the UI_Over layer and shows
 * the panel, title and buttons for one Type. The optional SetItem, SetSamurai or SetWeapon then
 * places a thumbnail, and Execute runs the dialog until it closes. Update only records button
 * states each frame, and the Execute coroutine reads them. Every value change goes through Notice,
 * which turns a 0..1 slider fraction into Value and hands the caller one shared NoticeParam whose
 * label references the caller fills in.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonSliderSelect : aPrefabController
    {
        /// <summary>
        /// Chooses which sub-panel, title texts and confirm button Create shows, and under which
        /// icon base the Set methods put the thumbnail.
        /// </summary>
        public enum Type
        {
            ItemSell,   //!< アイテム売却
            SamuraiWeaponSell,  //!< 侍武器売却
            Material,   //!< 侍育成素材
            SkipTicket, //!< ショップのスキップチケット選択
            SoulChange, //!< 魂変換
        }

        /// <summary>
        /// The one instance is reused for every callback. It carries the current min, max and value
        /// plus the labels of every panel, so the caller's callback writes the texts itself.
        /// </summary>
        public class NoticeParam
        {
            public int      min = 0;
            public int      max = 0;
            public int      value = 0;

            public UILabel  labelLeftValue  = null;
            public UILabel  labelRightValue = null;

            public ItemSell         itemSell = new ItemSell();
            public SamuraiWeaponSell samuraiWeaponSell = new SamuraiWeaponSell();
            public Material         material = new Material();
            public SkipTicket       skipTicket = new SkipTicket();
            public SoulChange       soulChange = new SoulChange();

            public class ItemSell
            {
                public UILabel      leftValue    = null;
                public UILabel      rightValue    = null;
                public UILabel      sellValue = null;
                public UILabel      itemDetail = null;
                public UILabel      allSellValue = null;
            }
            public class SamuraiWeaponSell
            {
                public UILabel      sellValue = null;
                public UILabel      name = null;
                public UILabel      allSellValue = null;
            }
            public class Material
            {
                public UILabel      name = null;
                public UILabel      expValue = null;
                public UILabel      allExpValue = null;
                public GameObject   expMax = null;
                public UILabel      pararaDetail = null;
                public UILabel      pararaType = null;
                public UILabel      pararaBefore = null;
                public UILabel      pararaAfter = null;
                public GameObject   pararaMax = null;
            }
            public class SkipTicket
            {
                public UILabel      count = null;
                public UILabel      useAp = null;
                public UILabel      useTicket = null;
            }
            public class SoulChange
            {
                public UILabel      sellValue = null;
                public UILabel      name = null;
                public UILabel      allSellValue = null;
            }
        }

        /// <summary>
        /// Local Y of the sharing base: 0 normally, and -30 when SetSamurai shows the command
        /// material panel.
        /// </summary>
        private readonly int SharingBasePositionY_Default = 0;
        private readonly int SharingBasePositionY_CommandMaterial = -30;

        /// <summary>
        /// The thumbnail currently shown. Each Set method releases the previous one first, and
        /// Release destroys it.
        /// </summary>
        private iPrefabControllerCommonThumb m_Thumb;

        private GameObject      m_BlackFilter = null;
        private GameObject      m_ItemSellBase = null;
        private GameObject      m_SamuraiWeaponSellBase = null;
        private GameObject      m_MaterialBase = null;
        private GameObject      m_SkipTicketBase = null;

        private cMbUIControlButton          m_OkButton = null;
        private cMbUIControlButton          m_CancelButton = null;
        private cMbUIControlButton          m_SellButton = null;
        private cMbUIControlButton          m_Plus = null;
        private cMbUIControlButton          m_Minus = null;
        private cMbCommonSliderSelectSlider m_Slider = null;
        private UILabel                     m_LabelLeftValue = null;
        private UILabel                     m_LabelRightValue = null;
        private UILabel                     m_LabelTitle = null;
        private UILabel                     m_ItemSellLeftValue = null;
        private UILabel                     m_ItemSellRightValue = null;
        private UILabel                     m_ItemSellSellText = null;
        private UILabel                     m_ItemSellSellValue = null;
        private UILabel                     m_ItemSellItemDetail = null;
        private UILabel                     m_ItemSellAllSellText = null;
        private UILabel                     m_ItemSellAllSellValue = null;
        private GameObject                  m_ItemSellIconBase = null;
        private UILabel                     m_SamuraiWeaponSellSellValue = null;
        private UILabel                     m_SamuraiWeaponSellSellText = null;
        private UILabel                     m_SamuraiWeaponSellName = null;
        private UILabel                     m_SamuraiWeaponSellAllSellValue = null;
        private UILabel                     m_SamuraiWeaponSellAllSellText = null;
        private GameObject                  m_SamuraiWeaponSellIconBase = null;
        private UILabel                     m_MaterialExpValue = null;
        private UILabel                     m_MaterialAllExpValue = null;
        private UILabel                     m_MaterialPararaDetail = null;
        private UILabel                     m_MaterialPararaType = null;
        private UILabel                     m_MaterialPararaBefore = null;
        private UILabel                     m_MaterialPararaAfter = null;
        private UILabel                     m_MaterialName = null;
        private GameObject                  m_MaterialIconBase = null;
        private GameObject                  m_MaterialExpMax = null;
        private GameObject                  m_MaterialPararaMax = null;
        private GameObject                  m_MaterialExpBase = null;
        private GameObject                  m_MaterialPararaBase = null;
        private GameObject                  m_CommandMaterialBase = null;
        private cMbCommonSliderSelectCommandMaterialInfo    m_CommandMaterialInfo = null;
        private GameObject                  m_SharingBase = null;
        private UILabel                     m_SkipTicketCount = null;
        private UILabel                     m_SkipTicketUseAp = null;
        private UILabel                     m_SkipTicketUseTicket = null;


        private   Type  m_Type; //!< 表示する種類
        /// <summary>
        /// The caller's display callback from Execute; while it is null, Notice changes nothing.
        /// </summary>
        private   System.Action<NoticeParam>   m_NoticeParamAction;

        private NoticeParam     m_NoticeParam = new NoticeParam();
        /// <summary>
        /// True from Create until Execute shows the dialog, so slider changes made while setting up
        /// play no sound.
        /// </summary>
        private bool            m_SeSeal = true;
        public cMbCommonSliderSelectCommandMaterialInfo     CommandMaterialInfo    {get{return m_CommandMaterialInfo;} }
        
        /// <summary>
        /// Set true only when the dialog closes through OK or sell.
        /// </summary>
        public bool         IsOk    {get; private set;}     //!< 決定かどうか
        public int          Value   {get; private set;}     //!< 値

        /// <summary>
        /// Update overwrites these each frame and the Execute loop reads them, so each one reflects
        /// only the latest frame.
        /// </summary>
        private bool    m_IsOk      = false;
        private bool    m_IsCancel  = false;
        private bool    m_IsSell    = false;
        private bool    m_IsPlus    = false;
        private bool    m_IsMinus   = false;

        /// <summary>
        /// The range for Value; Execute raises m_Max to at least the starting value.
        /// </summary>
        private int     m_Min;
        private int     m_Max;

        //--------------------------------------------------------
        public cPrefabControllerCommonSliderSelect(aSceneController parentScene)
        : base(parentScene)
        {
        }
        //--------------------------------------------------------
        public override void Awake()
        {
            // Resolves every widget by name once and stores the label references in m_NoticeParam,
            // so each callback receives the same label objects.
            var control = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_BlackFilter = control.getGameObject("BlackFilter");
            m_ItemSellBase = control.getGameObject("ItemSellBase");
            m_SamuraiWeaponSellBase = control.getGameObject("SamuraiWeaponSellBase");
            m_MaterialBase = control.getGameObject("MaterialBase");
            m_SkipTicketBase = control.getGameObject("SkipTicketBase");

            m_OkButton      = control.getComponent<cMbUIControlButton>("OkButton");
            m_CancelButton      = control.getComponent<cMbUIControlButton>("CancelButton");
            m_SellButton      = control.getComponent<cMbUIControlButton>("SellButton");
            m_Plus      = control.getComponent<cMbUIControlButton>("Plus");
            m_Minus      = control.getComponent<cMbUIControlButton>("Minus");
            m_Slider      = control.getComponent<cMbCommonSliderSelectSlider>("Slider");
            m_LabelLeftValue = control.getComponent<UILabel>("LabelLeftValue");
            m_LabelRightValue = control.getComponent<UILabel>("LabelRightValue");
            m_LabelTitle      = control.getComponent<UILabel>("LabelTitle");
            m_NoticeParam.labelLeftValue = m_LabelLeftValue;
            m_NoticeParam.labelRightValue = m_LabelRightValue;

            m_ItemSellLeftValue      = control.getComponent<UILabel>("ItemSellLeftValue");
            m_ItemSellRightValue      = control.getComponent<UILabel>("ItemSellRightValue");
            m_ItemSellSellText      = control.getComponent<UILabel>("ItemSellSellText");
            m_ItemSellSellValue      = control.getComponent<UILabel>("ItemSellSellValue");
            m_ItemSellItemDetail      = control.getComponent<UILabel>("ItemSellItemDetail");
            m_ItemSellAllSellValue      = control.getComponent<UILabel>("ItemSellAllSellValue");
            m_ItemSellAllSellText      = control.getComponent<UILabel>("ItemSellAllSellText");
            m_ItemSellIconBase      = control.getGameObject("ItemSellIconBase");

            m_NoticeParam.itemSell.leftValue = m_ItemSellLeftValue;
            m_NoticeParam.itemSell.rightValue = m_ItemSellRightValue;
            m_NoticeParam.itemSell.sellValue = m_ItemSellSellValue;
            m_NoticeParam.itemSell.itemDetail = m_ItemSellItemDetail;
            m_NoticeParam.itemSell.allSellValue = m_ItemSellAllSellValue;

            m_SamuraiWeaponSellSellValue      = control.getComponent<UILabel>("SamuraiWeaponSellSellValue");
            m_SamuraiWeaponSellSellText      = control.getComponent<UILabel>("SamuraiWeaponSellSellText");
            m_SamuraiWeaponSellName      = control.getComponent<UILabel>("SamuraiWeaponSellName");
            m_SamuraiWeaponSellAllSellValue      = control.getComponent<UILabel>("SamuraiWeaponSellAllSellValue");
            m_SamuraiWeaponSellAllSellText      = control.getComponent<UILabel>("SamuraiWeaponSellAllSellText");
            m_SamuraiWeaponSellIconBase      = control.getGameObject("SamuraiWeaponSellIconBase");

            m_NoticeParam.samuraiWeaponSell.sellValue = m_SamuraiWeaponSellSellValue;
            m_NoticeParam.samuraiWeaponSell.name = m_SamuraiWeaponSellName;
            m_NoticeParam.samuraiWeaponSell.allSellValue = m_SamuraiWeaponSellAllSellValue;

            m_MaterialExpValue      = control.getComponent<UILabel>("MaterialExpValue");
            m_MaterialAllExpValue      = control.getComponent<UILabel>("MaterialAllExpValue");
            m_MaterialPararaDetail      = control.getComponent<UILabel>("MaterialPararaDetail");
            m_MaterialPararaType      = control.getComponent<UILabel>("MaterialPararaType");
            m_MaterialPararaBefore      = control.getComponent<UILabel>("MaterialPararaBefore");
            m_MaterialPararaAfter      = control.getComponent<UILabel>("MaterialPararaAfter");
            m_MaterialName      = control.getComponent<UILabel>("MaterialName");
            m_MaterialIconBase      = control.getGameObject("MaterialIconBase");
            m_MaterialExpMax      = control.getGameObject("MaterialExpMax");
            m_MaterialPararaMax      = control.getGameObject("MaterialPararaMax");
            m_MaterialExpBase       = control.getGameObject("MaterialExpBase");
            m_MaterialPararaBase       = control.getGameObject("MaterialPararaBase");
            m_CommandMaterialBase   = control.getGameObject("CommandMaterialBase");
            m_CommandMaterialInfo   = control.getComponent<cMbCommonSliderSelectCommandMaterialInfo>("mbCommandMaterialInfo");
            m_SharingBase           = control.getGameObject("SharingBase");

            m_NoticeParam.material.expValue = m_MaterialExpValue;
            m_NoticeParam.material.allExpValue = m_MaterialAllExpValue;
            m_NoticeParam.material.pararaDetail = m_MaterialPararaDetail;
            m_NoticeParam.material.pararaType = m_MaterialPararaType;
            m_NoticeParam.material.pararaBefore = m_MaterialPararaBefore;
            m_NoticeParam.material.pararaAfter = m_MaterialPararaAfter;
            m_NoticeParam.material.name = m_MaterialName;
            m_NoticeParam.material.expMax = m_MaterialExpMax;
            m_NoticeParam.material.pararaMax = m_MaterialPararaMax;

            m_SkipTicketCount = control.getComponent<UILabel>("SkipTicketCount");
            m_SkipTicketUseAp = control.getComponent<UILabel>("SkipTicketUseAp");
            m_SkipTicketUseTicket = control.getComponent<UILabel>("SkipTicketUseTicket");
            m_NoticeParam.skipTicket.count = m_SkipTicketCount;
            m_NoticeParam.skipTicket.useAp = m_SkipTicketUseAp;
            m_NoticeParam.skipTicket.useTicket = m_SkipTicketUseTicket;

            // SoulChange points at the samurai weapon sell labels because Create shows that same
            // base for both types.
            m_NoticeParam.soulChange.sellValue = m_SamuraiWeaponSellSellValue;
            m_NoticeParam.soulChange.name = m_SamuraiWeaponSellName;
            m_NoticeParam.soulChange.allSellValue = m_SamuraiWeaponSellAllSellValue;


            // A slider drag goes through OnSliderChange to Notice, the same path the plus and
            // minus buttons take.
            m_Slider.AddCallback(OnSliderChange);

            this.ShowInit();
        }
        //--------------------------------------------------------
        public override void Start()
        {
            this.InitializeEnd();
        }
        //--------------------------------------------------------
        public override void Update()
        {
            if(!this.IsInitialize)
            {
                return ;
            }
            if(this.IsPlaying)
            {
                return ;
            }
            // OK, cancel and sell count only on Release. Plus and minus also count on HoldOn, so a
            // held button keeps stepping on each frame it reports that state. The back button also
            // counts as cancel.
            m_IsOk = m_OkButton.State == eBtnState.Release;
            m_IsCancel = m_CancelButton.State == eBtnState.Release || BackButton;
            m_IsSell = m_SellButton.State == eBtnState.Release;
            m_IsPlus = m_Plus.State == eBtnState.Release || m_Plus.State == eBtnState.HoldOn;
            m_IsMinus = m_Minus.State == eBtnState.Release || m_Minus.State == eBtnState.HoldOn;
        }
        //--------------------------------------------------------
        public IEnumerator Create(cPrefabControllerCommonSliderSelect.Type type)
        {
            // The later Set methods read m_Type to decide where the thumbnail goes, so Create must
            // run before them.
            m_Type = type;
            m_SeSeal = true;

            cResourceManager rm = this.ParentScene.ResourceManager;
            var coroutineList = new System.Collections.ArrayList();
            // If no UI_Over root exists, its creation is queued and run after the bundle has
            // loaded, before the prefab is instantiated on that layer.
            if(cUtility.GetRoot(eLayer.UI_Over, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), coroutineList);
            }

            cAssetBundle bundle = rm.Load("UI/Common/SliderSelect");
            while(bundle.IsLoading)
            {
                yield return null;
            }
            while(cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(bundle.Object, this, eLayer.UI_Over);

            bundle.Unload(false);

            // The samurai weapon sell base serves both SamuraiWeaponSell and SoulChange. The
            // command material base starts hidden and only SetSamurai turns it on.
            CSTransform.SetSafeActive(m_ItemSellBase, m_Type == cPrefabControllerCommonSliderSelect.Type.ItemSell);
            CSTransform.SetSafeActive(m_SamuraiWeaponSellBase, 
                m_Type == cPrefabControllerCommonSliderSelect.Type.SamuraiWeaponSell || 
                m_Type == cPrefabControllerCommonSliderSelect.Type.SoulChange);
            CSTransform.SetSafeActive(m_MaterialBase, m_Type == cPrefabControllerCommonSliderSelect.Type.Material);
            CSTransform.SetSafeActive(m_CommandMaterialBase, false);
            CSTransform.SetSafeActive(m_SkipTicketBase, m_Type == cPrefabControllerCommonSliderSelect.Type.SkipTicket);

            // スキップ買い切り確認は黒幕ナシ
            CSTransform.SetSafeActive(m_BlackFilter, m_Type != cPrefabControllerCommonSliderSelect.Type.SkipTicket);
            // Resets the offset that a command material in an earlier SetSamurai may have applied.
            CSTransform.SetLocalY(m_SharingBase.transform, SharingBasePositionY_Default);

            // スキップ買い切り確認、魂変換確認画面はOKボタン
            GameObject okObject = m_OkButton.transform.parent.gameObject;
            // OK shows for Material, SkipTicket and SoulChange.
            CSTransform.SetSafeActive(okObject,
                m_Type == cPrefabControllerCommonSliderSelect.Type.Material 
                || m_Type == cPrefabControllerCommonSliderSelect.Type.SkipTicket 
                || m_Type == cPrefabControllerCommonSliderSelect.Type.SoulChange);
            // The sell button is the exact complement, read back from the OK object just set, so
            // ItemSell and SamuraiWeaponSell get sell instead of OK.
            CSTransform.SetSafeActive(m_SellButton.transform.parent.gameObject, !okObject.activeSelf);

            // Titles and caption labels are set per type; Material and SkipTicket change only the
            // title.
            if(m_Type == Type.ItemSell)
            {
                m_LabelTitle.text = Text.Get("SliderDialogItemSellTitle");
                m_ItemSellSellText.text = Text.Get("SliderDialogItemSellSellLabel");
                m_ItemSellAllSellText.text = Text.Get("SliderDialogItemSellAllSellValueLabel");
            }
            else if(m_Type == Type.SamuraiWeaponSell)
            {
                m_LabelTitle.text = Text.Get("SliderDialogSamuraiWeaponSellTitle");
                m_SamuraiWeaponSellSellText.text = Text.Get("SliderDialogSamuraiWeaponSellSellLabel");
                m_SamuraiWeaponSellAllSellText.text = Text.Get("SliderDialogSamuraiWeaponSellAllSellLabel");
            }
            else if(m_Type == Type.Material)
            {
                m_LabelTitle.text = Text.Get("SliderDialogMaterialTitle");
            }
            else if(m_Type == Type.SkipTicket)
            {
                m_LabelTitle.text = Text.Get("SliderDialogSkipTicketTitle");
            }
            else if(m_Type == Type.SoulChange)
            {
                m_LabelTitle.text = Text.Get("SliderDialogSoulChangeTitle");
                m_SamuraiWeaponSellSellText.text = Text.Get("SliderDialogSoulChangeSellText");
                m_SamuraiWeaponSellAllSellText.text = Text.Get("SliderDialogSoulChangeAllChangeValueLabel");
            }
        }

        //!< アイテムをセットする
        public IEnumerator SetItem(cItem item)
        {
            // Releases the previous thumbnail first, then builds a buttonless item thumbnail and
            // waits for its atlas before parenting it.
            yield return Release();

            cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1f);
            thumb.enableButton(false);
            thumb.setItem(item, eItemThumbType.None);
            yield return thumb.loadAtlas();

            // SoulChange puts the item icon in the samurai weapon sell panel; every other type
            // uses the item sell icon base.
            if(m_Type == Type.SoulChange)
            {
                CSTransform.SetParentAndResetTransform(thumb.Object, m_SamuraiWeaponSellIconBase, true);
            }
            else
            {
                CSTransform.SetParentAndResetTransform(thumb.Object, m_ItemSellIconBase, true);
            }

            m_Thumb = thumb;
        }
        public IEnumerator SetSamurai(cSamurai samurai)
        {
            // Builds a samurai thumbnail after releasing the previous one. Only SamuraiWeaponSell
            // and Material give it a parent, yet any type stores it as m_Thumb.
            yield return Release();

            cPrefabControllerCommonSamuraiThumb thumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1f);
            thumb.enableButton(false);
            thumb.setSamurai(samurai, eSamuraiThumbType.None);
            yield return thumb.loadAtlas();

            if(m_Type == Type.SamuraiWeaponSell)
            {
                CSTransform.SetParentAndResetTransform(thumb.Object, m_SamuraiWeaponSellIconBase, true);
            }
            else if(m_Type == Type.Material)
            {
                // A command material hands the thumbnail to the info component and switches to the
                // command material panel with the sharing base lowered. Its objects are created
                // once and reused by later calls.
                if (samurai.Data.isCommandMaterial)
                {
                    m_CommandMaterialInfo.SetThumb(thumb);
                    CSTransform.SetSafeActive(m_MaterialExpBase, false);
                    CSTransform.SetSafeActive(m_MaterialPararaBase, false);
                    CSTransform.SetSafeActive(m_MaterialBase, false);
                    CSTransform.SetSafeActive(m_CommandMaterialBase, true);
                    CSTransform.SetLocalY(m_SharingBase.transform, SharingBasePositionY_CommandMaterial);

                    if (!m_CommandMaterialInfo.IsCreated)
                    {
                        yield return m_CommandMaterialInfo.CreateObjects(this, eLayer.UI_Over);
                    }
                    m_CommandMaterialInfo.SetMaterial(samurai);

                }
                else
                {
                    CSTransform.SetParentAndResetTransform(thumb.Object, m_MaterialIconBase, true);
                    // An ordinary material shows the parameter panel when its feed type is PramUp
                    // and the experience panel otherwise. It also undoes the command material
                    // layout, because the dialog may be reused.
                    CSTransform.SetSafeActive(m_MaterialExpBase, samurai.Data.FeedType != eFeedType.PramUp);
                    CSTransform.SetSafeActive(m_MaterialPararaBase, samurai.Data.FeedType == eFeedType.PramUp);
                    CSTransform.SetSafeActive(m_MaterialBase, true);
                    CSTransform.SetSafeActive(m_CommandMaterialBase, false);
                    CSTransform.SetLocalY(m_SharingBase.transform, SharingBasePositionY_Default);

                }

            }
            m_Thumb = thumb;
        }
        public IEnumerator SetWeapon(cWeapon weapon)
        {
            // Same build-and-release sequence as SetItem. For Material it always shows the
            // experience panel and hides the parameter panel.
            yield return Release();

            cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1f);
            thumb.enableButton(false);
            thumb.setWeapon(weapon, false, eItemThumbType.None);
            yield return thumb.loadAtlas();

            if(m_Type == Type.SamuraiWeaponSell)
            {
                CSTransform.SetParentAndResetTransform(thumb.Object, m_SamuraiWeaponSellIconBase, true);
            }
            else if(m_Type == Type.Material)
            {
                CSTransform.SetParentAndResetTransform(thumb.Object, m_MaterialIconBase, true);

                CSTransform.SetSafeActive(m_MaterialExpBase, true);
                CSTransform.SetSafeActive(m_MaterialPararaBase, false);
            }
            m_Thumb = thumb;
        }

        /// <summary>
        /// The coroutine shows the dialog and polls until the player closes it, then leaves the
        /// result in IsOk and Value and releases the thumbnail.
        /// </summary>
        public IEnumerator Execute(int value, int min, int max, System.Action<NoticeParam> noticeParam)
        {
            m_Min = min;
            // The maximum is raised to include the starting value, so value 12 with max 10 gives a
            // range up to 12. The minimum is not adjusted.
            m_Max = Mathf.Max(max, value);
            this.Value = value;
            m_NoticeParamAction = noticeParam;
            // Initialize runs while the sound seal is still on, so the first callback for the
            // starting value plays no slider sound.
            Initialize(value);

            this.ShowInit();
            // ShowInit leaves IsInitialize false until Start calls InitializeEnd, so this loop
            // waits for that.
            while(!this.IsInitialize)
            {
                yield return null;
            }

            SoundManager.PlaySE("se009");
            this.Show(0f);
            // From here on, slider changes play their sound.
            m_SeSeal = false;
            if(m_Thumb != null)
            {
                m_Thumb.Show(0f);
            }
            IsOk = false;
            while(true)
            {
                // Checked in priority order each frame: OK or sell, then cancel, then plus, then
                // minus, so at most one step is applied per frame.
                if(m_IsOk || m_IsSell)
                {
                    IsOk = true;
                    break;
                }
                else if(m_IsCancel)
                {
                    break;
                }
                else if(m_IsPlus)
                {
                    UpdateValue(1);
                }
                else if(m_IsMinus)
                {
                    UpdateValue(-1);
                }

                yield return null;
            }
            Hide(0.0f);

            // Waits until Hide has finished deactivating the object before the result is final.
            while(this.Object.activeSelf)
            {
                yield return null;
            }

            if(!IsOk)
            {
                // Cancelling restores the starting value, undoing any steps taken while the dialog
                // was open.
                Value = value;
            }
            yield return Release();
        }

        public override void OnDestroy()
        {
            // Release is a coroutine, so it is started on the game manager instead of being run
            // inside this method.
            cGameManager.StartCoroutine(Release());
            base.OnDestroy();
        }

        //!< 初期化
        void Initialize(int value)
        {
            // The slider gets one step per integer between min and max. Plus and minus work only
            // when the range is non-empty.
            m_Slider.Value = 0.0f;
            m_Slider.SetStep(m_Max - m_Min);

            bool useSlideMode = m_Min < m_Max;
            m_Plus.Mode         = useSlideMode ? eBtnInputMode.DrumRoll : eBtnInputMode.Disable;
            m_Minus.Mode        = useSlideMode ? eBtnInputMode.DrumRoll : eBtnInputMode.Disable;

            m_NoticeParam.min   = m_Min;
            m_NoticeParam.max   = m_Max;

            float sliderValue = 0.0f;
            // In range mode the start fraction is the offset from min over the span: min 1, max
            // 10, value 4 gives 3/9, about 0.333. Without a range, a positive min puts the slider
            // at 1.0, so with min and max both 5, Notice yields 5; otherwise it stays at 0, which
            // yields min.
            if(useSlideMode)
            {
                // 両方最大のときは確認なしだが、ダイアログから"何らかのリクエストをサーバへという判定"の為に
                // 表示している。なので0%の値でいい
                sliderValue = (float)(value - m_Min) / (m_Max - m_Min);
            }
            else
            {
                // 下限上限を固定(最大マイナス値の場合に上のif文のmax - min = 0になり0除算不可の為)
                if(m_Min > 0.0f)
                {
                    // この場合は実質Minで固定。(このクラスにくる時点でMin != Maxの条件を満たしているので)
                    sliderValue = 1.0f;
                }
            }

            // Notice sets Value from this fraction and sends the first callback.
            Notice(sliderValue);
        }

        void UpdateValue(int add)
        {
            // The value is stepped and clamped before being turned back into a fraction: min 0,
            // max 4, value 2 plus 1 gives 3 and fraction 0.75, which Notice rounds back to 3.
            this.Value = Mathf.Clamp(this.Value + add, m_Min, m_Max);
            Notice((float)(Value - m_Min) / (m_Max - m_Min));
        }

        // 表示更新
        void Notice(float value)
        {
            if(m_NoticeParamAction == null)
            {
                return ;
            }
            // The fraction is rounded to the nearest step: min 1, max 10 and fraction 0.4 give 1 +
            // round(3.6) = 5. The slider is then set to the fraction as given, not to the rounded
            // step.
            Value = m_Min + Mathf.RoundToInt(value * (m_Max - m_Min));
            m_NoticeParam.value = Value;
            m_Slider.Value = value;

            m_NoticeParamAction(m_NoticeParam);
        }

        IEnumerator Release()
        {
            if(m_Thumb != null)
            {
                // Waits for the thumbnail's atlas to be released before destroying it and clearing
                // the reference.
                yield return m_Thumb.releaseAtlas();
                m_Thumb.Destroy(true);
                m_Thumb = null;
            }

            // Also waits until the command material info has finished loading, so this needs the
            // lookups from Awake.
            while (m_CommandMaterialInfo.IsLoading)
                yield return null;
        }

        private void OnSliderChange(float value)
        {
            // Dragging updates Value and the caller's texts; the sound plays only once Execute has
            // lifted the seal.
            Notice(value);
            if(!m_SeSeal)
            {
                SoundManager.PlaySE("se031");
            }
        }
    }
}
