/*
 * Drives one accessory slot tile on the kunoichi equipment screen. Create loads and instantiates
 * the tile prefab, then builds a child item thumbnail under the "ThumbParent" node; Awake fills
 * the node fields from the indexer. After that, SetAccessory swaps the shown item, and
 * SetIconState or SetUnLock switch the overlay nodes to match the slot. The tile reports presses
 * through OnPress, and PlayEffect runs its tween.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Home;

namespace Samurai.App.Common
{
    //========================================================================
    /// <summary>
    /// くノ一装備画面のアクセサリーアイテムクラス
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiDetailAccessoryItem : aPrefabController
    {
        // 変数
        //--------------------------------
        private GameObject m_ThumbParent;
        private GameObject m_Fusion;
        private GameObject m_Equip;        
        private GameObject m_Filter;
        private GameObject m_UnRelease;

        private UIPlayTween m_TweenEffect;

        private cMbUIControlButton m_Button;

        private GameObject m_BG_Equip;
        private GameObject m_BG_UnEquip;

        /// <summary>
        /// Slot index last passed to SetIconState. Callers read it back through Slot to learn which
        /// accessory slot this tile stands for.
        /// </summary>
        private int m_Slot;

        private cPrefabControllerCommonItemThumb m_AccessoryThumb;
        //--------------------------------
        //--------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerCommonUIKunoichiDetailAccessoryItem(aSceneController parentScene) : base(parentScene) { }
        //--------------------------------

        //--------------------------------
        public int Slot { get { return this.m_Slot; } }
        public cPrefabControllerCommonItemThumb AccessoryThumb { get { return this.m_AccessoryThumb; } }
        /// <summary>
        /// False when the "Button" node was not found, so polling a tile without a button is
        /// harmless.
        /// </summary>
        public bool OnPress { get { return this.m_Button != null && this.m_Button.SafeCheckTap(); } }
        //--------------------------------
        
        //--------------------------------
        /// <summary>
        /// 生成
        /// </summary>
        /// <param name="root"></param>
        /// <param name="synthUtil"></param>
        public IEnumerator Create(GameObject root, cSynthUtil synthUtil)
        {
            // The prefab must be instantiated before the thumbnail is parented, because
            // m_ThumbParent is only filled in Awake from the prefab's indexer. The bundle is
            // unloaded once the instance exists.
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiAccessoryItem");
            while (ab.IsLoading) yield return ab;
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            this.setRootObject(root, false, true);
            ab.Unload();

            //装備アイコン
            m_AccessoryThumb = new cPrefabControllerCommonItemThumb(ParentScene);
            // The thumbnail is a separate controller whose own create coroutine must finish before
            // it is attached to the ThumbParent node.
            yield return cGameManager.StartCoroutine( m_AccessoryThumb.create());
            m_AccessoryThumb.setRootObject(m_ThumbParent, false, true);
        }

        /// <summary>
        /// Frees the old atlas before assigning the new item, then loads the atlas the new item
        /// needs. Nothing happens if Create has not yet built the thumbnail.
        /// </summary>
        public IEnumerator SetAccessory(cItem item)
        {
            if(m_AccessoryThumb != null){
                yield return cGameManager.StartCoroutine(m_AccessoryThumb.releaseAtlas());
                m_AccessoryThumb.setItem(item, eItemThumbType.Simple);
                yield return cGameManager.StartCoroutine(m_AccessoryThumb.loadAtlas());
            }
        }
        
        /// <summary>
        /// アイコンの状態をセット
        /// </summary>
        public void SetIconState(cKunoichi kuno, int slot)
        {
            // The overlays are chosen in priority order: equipped, then equippable, then
            // equippable through synthesis. Example: not equipped, canEquip false and
            // canSynthEquip true leaves Filter on, Equip off and Fusion on. If equipped, Filter,
            // Equip and Fusion are all off and BG_Equip is on. The button mode is left unchanged.
            this.m_Slot = slot;

            bool equiped = kuno.IsEquipAccessory(slot);
            bool canEquip = cSynthUtil.canEquip(kuno, slot);
            bool canSynthEquip = cSynthUtil.canSynthEquip(kuno, slot);

            CSTransform.SetSafeActive(m_UnRelease, false);

            CSTransform.SetSafeActive(this.m_Filter, !equiped);
            CSTransform.SetSafeActive(this.m_Equip, equiped ? false : canEquip);
            CSTransform.SetSafeActive(this.m_Fusion, equiped || canEquip ? false : canSynthEquip);
            CSTransform.SetSafeActive(this.m_BG_Equip, equiped);
            CSTransform.SetSafeActive(this.m_BG_UnEquip, !equiped);

        }
        /// <summary>
        /// Marks the slot as not yet released: the UnRelease node is shown, the tile and thumbnail
        /// buttons stop taking input, and every state overlay is hidden on the unequipped
        /// background.
        /// </summary>
        public void SetUnLock()
        {
            CSTransform.SetSafeActive(this.m_UnRelease, true);

            this.m_Button.Mode = eBtnInputMode.Disable;

            CSTransform.SetSafeActive(this.m_Filter, false);
            CSTransform.SetSafeActive(this.m_Equip, false);
            CSTransform.SetSafeActive(this.m_Fusion, false);
            CSTransform.SetSafeActive(this.m_BG_Equip, false);
            CSTransform.SetSafeActive(this.m_BG_UnEquip, true);

            if(this.m_AccessoryThumb != null){
                this.m_AccessoryThumb.enableButton(false, false);
            }
        }
        
        /// <summary>
        /// ボタン有効化
        /// </summary>
        public void SetIconButtonState(bool enable)
        {
            // Does nothing until Create has made the thumbnail.
            if (this.m_AccessoryThumb == null) return;
            this.m_AccessoryThumb.enableButton(enable, enable);
        }

        public void PlayEffect()
        {
            // The effect object starts hidden in Awake, so it is activated before the tween plays.
            CSTransform.SetSafeActive(this.m_TweenEffect.gameObject, true);
            this.m_TweenEffect.Play(true);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            // All node lookups go by the names registered in the prefab's indexer. The overlays
            // and the effect start hidden until SetIconState, SetUnLock or PlayEffect choose what
            // to show.
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            this.m_ThumbParent = indexer.getGameObject("ThumbParent");
            this.m_Fusion = indexer.getGameObject("Fusion");
            this.m_Equip = indexer.getGameObject("Equip");
            this.m_TweenEffect = indexer.getComponent<UIPlayTween>("Effect");
            this.m_Button = indexer.getComponent<cMbUIControlButton>("Button");
            this.m_Filter = indexer.getGameObject("Filter");
            this.m_UnRelease = indexer.getGameObject("UnRelease");
            this.m_BG_Equip = indexer.getGameObject("BG_Equip");
            this.m_BG_UnEquip = indexer.getGameObject("BG_UnEquip");

            CSTransform.SetSafeActive(this.m_Fusion, false);
            CSTransform.SetSafeActive(this.m_Equip, false);
            CSTransform.SetSafeActive(this.m_Filter, false);
            CSTransform.SetSafeActive(this.m_TweenEffect.gameObject, false);

            ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新
        /// </summary>
        public override void Update()
        {
            if (!this.IsInitialize) return;
            if (this.IsPlaying) return;
        }
    }
}
