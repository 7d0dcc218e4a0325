/*
 * Shows the details of one rune: its thumbnail, name, main effect, a grid of sub effect lines, up
 * to two set bonus texts, its favorite mark and, when it is equipped, the samurai holding it.
 * Create loads the prefab and builds the rune and samurai thumbnails. SetRune then fills the
 * labels for a given rune and State, which also decides which buttons and condition panels
 * SetState turns on and whether Show and Hide animate the scale root or the color root. Execute
 * shows the panel, toggles the favorite through the game server on request and leaves on a back
 * press, then hides the panel and releases the thumbnail atlases.
 */
#pragma warning disable 067


using System.Collections;							// IEnumerator を使用するため必要.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.UI;									// cMbUIControl 系を利用.
using Samurai.Network;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    //! ルーン玉詳細プレハブコントローラ.
	public class cPrefabControllerHomeUIRuneDetail : aPrefabController
	{
        #region enum
        /// <summary>
        /// Decides which buttons appear, which animation root is used and how set and sub effect
        /// lines are colored.
        /// </summary>
        public enum State
        {
            None,       // 装備編集無し のデフォルト
            Equip,      // 装備編集中
            Select,     // ルーン玉選択中
        }
        #endregion enum

        #region public プロパティ/メソッド
        public cPrefabControllerHomeUIRuneDetail(aSceneController parentScene) : base(parentScene)
        {
        }

        //! 実行.
        public IEnumerator Execute()
        {
            // 初期化待ち.
            while (this.IsInitialize == false)
            {
                yield return null;
            }

            this.Show();
            SoundManager.PlaySE("se009");

            while (true)
            {
                if (this.PressFavorite)
                {
                    // The favorite request runs to completion before input is polled again.
                    yield return this.SetRuneFavorite();
                }
                else if (this.PressBack || this.BackButton == true)
                {
                    break;
                }
                yield return null;
            }

            this.Hide();
            SoundManager.PlaySE("se003");

            // 終了を待つ.
            while (this.IsPlaying == true)
            {
                yield return null;
            }
            // Atlas release is started as its own coroutine and not awaited, so Execute returns as
            // soon as the hide animation ends.
            cGameManager.StartCoroutine(this.ReleaseAtlas());
        }

        public IEnumerator Create(eLayer layer = eLayer.UI)
        {
            cResourceManager resourceManager = this.ParentScene.ResourceManager;

            // 画面のプレハブインスタンスを生成.
            cAssetBundle assetBundle = resourceManager.Load("UI/Home/UIRuneDetail");
            while (assetBundle.IsLoading == true)
            {
                yield return null;
            }
            resourceManager.InstantiatePrefabUI(assetBundle.Object, this, layer);
            assetBundle.Unload();

            // 玉作成.
            this.m_Thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            // The rune thumbnail is created at 0.7 scale and the samurai thumbnail at 0.55; both
            // are display only, with input disabled.
            yield return this.m_Thumb.create(eLayer.UI, 0.7f);

            cMbUIControlIndexer indexer =  this.Object.GetComponent<cMbUIControlIndexer>();

            this.AddChildPrefabController(this.m_Thumb);
            CSTransform.SetParent(this.m_Thumb.Object, indexer.getGameObject("ThumbParent"));
            this.m_Thumb.Object.transform.localPosition = Vector3.zero;
            this.m_Thumb.setButtonMode(eBtnInputMode.NoInput);


            // 侍作成.
            this.m_SamThumb = new cPrefabControllerCommonSamuraiThumb(this.ParentScene);
            yield return this.m_SamThumb.create(eLayer.UI, 0.55f);
            this.AddChildPrefabController(this.m_SamThumb);

            CSTransform.SetParent(this.m_SamThumb.Object, indexer.getGameObject("SamuraiThumb"));
            this.m_SamThumb.Object.transform.localPosition = Vector3.zero;
            this.m_SamThumb.setButtonMode(eBtnInputMode.NoInput);

            // The panel starts inactive after creation.
            SetSafeActive(false);
        }

        public bool PressEquip
        {
            get { return this.m_EquipButton.SafeCheckTap(); }
        }

        public bool PressFavorite
        {
            get { return this.m_FavButton.SafeCheckTap(); }
        }

        public bool PressBack
        {
            // Either the back button or the back filter button closes the panel; SetState shows
            // both only in None.
            get { return this.m_BackButton.SafeCheckTap() == true || this.m_BackFilterButton.SafeCheckTap() == true ;}
        }

        public bool PressRemove
        {
            get { return this.m_RemoveButton.SafeCheckTap(); }
        }

        public IEnumerator SetRune(cRune rune,cSamurai samurai = null, State state = State.None)
        {
            // Atlases from the previously shown rune and samurai are released before new ones
            // load, so repeated calls do not pile up old atlases.
            yield return this.ReleaseAtlas();
            this.m_Rune = rune;
            
            this.SetState(state);
            this.m_Thumb.setRune(this.m_Rune, eItemThumbType.Simple);
            yield return this.m_Thumb.loadAtlas();
            this.m_ItemName.text = this.m_Rune.Data.Name;
            
            // The samurai thumbnail is shown only for an equipped rune whose holder
            // ParamManager.Player can find.
            if (this.m_Rune.Equip)
            {
                cSamurai sam = ParamManager.Player.findSamuraiByRune(this.m_Rune);
                if (sam != null)
                {
                    CSTransform.SetSafeActive(this.m_SamObj , true);
                    this.m_SamThumb.setSamurai(sam, eSamuraiThumbType.Simple);
                    yield return this.m_SamThumb.loadAtlas();
                }
            }
            else
            {
                CSTransform.SetSafeActive(this.m_SamObj , false);
            }
            this.m_MainEffect.text = GetEffectText(this.m_Rune.MainEffectID, false);

            // 子ObjはDestroyが必要.
            foreach (Transform ob in this.m_Grid.transform)
            {
                // Lines from the previous rune are removed; GameObject.Destroy takes effect at the
                // end of the frame, which is why a frame is yielded below before new lines are
                // added.
                GameObject.Destroy(ob.gameObject);
            }

            // ソート
            this.m_Grid.Reposition();

            // Lets the pending destroys complete, so the grid does not lay out old children next
            // to the new lines.
            yield return null;

            
            // isDefault is true only in State.None.
            var isDefault  = (this.m_State == State.None);
            this.m_SubEffects = new UILabel[this.m_Rune.SubEffects.Count];
            for(int a = 0; a < this.m_SubEffects.Length; ++a)
            {
                // Each sub effect gets a fresh copy of the template label, so a rune with three
                // sub effects adds three lines to the grid.
                this.m_SubEffects[a] = GameObject.Instantiate<UILabel>(this.m_SubEffect);
                this.m_SubEffects[a].text = GetEffectText((int)this.m_Rune.SubEffects[a].ID, true);
                // In None every line is white; otherwise sub effects are cyan.
                this.m_SubEffects[a].color = !isDefault ? Color.cyan : Color.white;
                CSTransform.SetSafeActive(this.m_SubEffects[a].gameObject , true);
                CSTransform.SetParent(this.m_SubEffects[a].gameObject, this.m_Grid.gameObject);
                this.m_SubEffects[a].gameObject.transform.localPosition = Vector3.zero;
                this.m_SubEffects[a].gameObject.transform.localScale = Vector3.one;
            }
            // The template itself is hidden after copying, so only the copies appear in the grid.
            CSTransform.SetSafeActive(this.m_SubEffect.gameObject , false);
            // ソート
            this.m_Grid.Reposition();

            List<cRuneSetData> setData =  this.m_Rune.getRuneSetData();
            cRuneSetData[] nowSetData = null;
            if (samurai != null)
            {
                // In Select the shown rune is passed to the samurai's set lookup, and in other
                // states null is passed.
                var addRune = (this.m_State == State.Select) ? this.m_Rune : null;
                nowSetData =  samurai.getRuneSetData(addRune);
            }
            // At most SET_MAX set texts are shown. Every missing slot is cleared.
            for (int a = 0; a < SET_MAX; ++a)
            {
                if (setData.Count <= a)
                {
                    this.m_SetEffects[a].text = string.Empty;
                    continue;
                }
                else
                {
                    this.m_SetEffects[a].text = setData[a].Flavor;
                    // Set texts found in the samurai's set data are cyan and the others gray; with
                    // no samurai, nowSetData stays null and every set text is gray outside None.
                    // Example: State.Equip with one set the samurai has gives slot 0 cyan and slot
                    // 1 emptied.
                    Color col = (nowSetData != null && nowSetData.Contains(setData[a])) ? Color.cyan : Color.gray;
                    this.m_SetEffects[a].color = !isDefault ? col : Color.white;
                }
            }

            bool isFav = this.m_Rune.Favorite;
            CSTransform.SetSafeActive(this.m_FavSprite, isFav);
            CSTransform.SetSafeActive(this.m_UnFavSprite, !isFav);
        }

        public void SetState(State state)
        {
            // Every optional object is turned off first, so switching states never leaves another
            // state's buttons visible.
            this.m_State = state;
            CSTransform.SetSafeActive(this.m_EquipObj, false);
            CSTransform.SetSafeActive(this.m_ConditionEquipObj, false);
            CSTransform.SetSafeActive(this.m_ConditionSelectObj, false);
            CSTransform.SetSafeActive(this.m_BackObj, false);
            CSTransform.SetSafeActive(this.m_BackFilterObj, false);
            CSTransform.SetSafeActive(this.m_RemoveObj, false);
            switch(this.m_State)
            {
                // None shows only the back buttons, Equip adds the remove button and its condition
                // panel, and Select adds the equip button and its condition panel.
                case State.None:
                    CSTransform.SetSafeActive(this.m_BackObj, true);
                    CSTransform.SetSafeActive(this.m_BackFilterObj, true);

                    break;
                case State.Equip:
                    CSTransform.SetSafeActive(this.m_ConditionEquipObj, true);
                    CSTransform.SetSafeActive(this.m_RemoveObj, true);

                    break;
                case State.Select:
                    CSTransform.SetSafeActive(this.m_ConditionSelectObj, true);
                    CSTransform.SetSafeActive(this.m_EquipObj, true);
                    break;
            }
            
        }

        //! 効果文字列を獲得する.
        private string GetEffectText(int ID, bool is_Sub)
        {
            // The HP_PLUS and 0 defaults are always overwritten by one of the two branches.
            eRuneParamType type = eRuneParamType.HP_PLUS;
            int initValue = 0;
            // Sub effect IDs are looked up in the sub effect table and main effect IDs in the main
            // effect table; both give a parameter type and an initial value, which
            // cRune.GetEffectTextByType formats.
            if (is_Sub)
            {
                cRuneSubEffectData data = ParamManager.getRuneSubEffectData(ID);
                type = data.ParamID;
                initValue = data.InitVal;
            }
            else
            {
                cRuneEffectData data = ParamManager.getRuneEffectData(ID);
                type = data.ParamID;
                initValue = data.InitVal; 
            }
            return cRune.GetEffectTextByType(type, initValue);
        }

        public IEnumerator SetRuneFavorite()
        {
            cGameServer server = ParamManager.GameServer;
            // Sends the inverted flag; the sprites below read m_Rune.Favorite again once the
            // request returns.
            yield return server.setRuneFavorite(this.m_Rune, !this.m_Rune.Favorite);
            SoundManager.PlaySE("se026");
            CSTransform.SetSafeActive(this.m_FavSprite, this.m_Rune.Favorite);
            CSTransform.SetSafeActive(this.m_UnFavSprite, !this.m_Rune.Favorite);
            // Reapplies the current state's buttons after the request.
            this.SetState(this.m_State);
        }

        public IEnumerator ReleaseAtlas()
        {
            yield return this.m_Thumb.releaseAtlas() ;
            // m_Thumb is released without a null check, so Create must have run first; the samurai
            // thumbnail is checked.
            if (this.m_SamThumb != null)
            {
                yield return this.m_SamThumb.releaseAtlas();
            }
        }


        public override void Show(float delay = 0)
        {
            // Showing an already visible panel does nothing.
            if (this.IsHide == false)
            {
                return;
            }
            base.Show(delay);
            // None animates the scale root and resets the color root's position, while Equip and
            // Select animate the color root and reset the scale root's position; any other value
            // takes the None path.
            switch(this.m_State)
            {
                case State.None:
                default:
                {
                    this.m_RootColor.gameObject.transform.localPosition = Vector3.zero;
                    this.m_RootScale.ShowSelf(delay);
                    break;
                }
                case State.Equip:
                case State.Select:
                {
                    this.m_RootScale.gameObject.transform.localPosition = Vector3.zero;
                    this.m_RootColor.ShowSelf(delay);
                    break;
                }
            }
            return;
             
        }
        public override void Hide(float delay = 0)
        {
            // Hiding an already hidden panel does nothing; the root is chosen by the same rule as
            // Show, so the state in effect at Hide decides which root animates out.
            if (this.IsHide == true)
            {
                return;
            }
            base.Hide(delay);
            switch(this.m_State)
            {
                case State.None:
                default:
                {
                    this.m_RootColor.gameObject.transform.localPosition = Vector3.zero;
                    this.m_RootScale.HideSelf(delay);
                    break;
                }
                case State.Equip:
                case State.Select:
                {
                    this.m_RootScale.gameObject.transform.localPosition = Vector3.zero;
                    this.m_RootColor.HideSelf(delay);
                    break;
                }
            }
        }

        public override void Awake()
        {
            cMbUIControlIndexer indexer =  this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_EquipButton = indexer.getComponent<cMbUIControlButton>("EquipButton");
            this.m_FavButton = indexer.getComponent<cMbUIControlButton>("FavButton");
            this.m_RemoveButton = indexer.getComponent<cMbUIControlButton>("RemoveButton");
            
            this.m_BackButton = indexer.getComponent<cMbUIControlButton>("BackButton");
            this.m_BackFilterButton = indexer.getComponent<cMbUIControlButton>("BackFilterButton");
            
            this.m_EquipObj = indexer.getGameObject("EquipObj");
            this.m_RemoveObj = indexer.getGameObject("RemoveObj");
            this.m_ConditionEquipObj = indexer.getGameObject("ConditionEquip");
            this.m_ConditionSelectObj = indexer.getGameObject("ConditionSelect");
            this.m_ItemName = indexer.getComponent<UILabel>("RuneName");
            this.m_MainEffect = indexer.getComponent<UILabel>("MainEffect");
            this.m_SubEffect = indexer.getComponent<UILabel>("SubEffect");
            // Finds SetEffects0 and SetEffects1, one label per SET_MAX slot.
            for(int a = 0; a < SET_MAX; ++a)
            {
                this.m_SetEffects[a] = indexer.getComponent<UILabel>(string.Format("SetEffects{0}", a));
            }
            this.m_Grid = indexer.getComponent<UIGrid>("Grid");
            this.m_FavSprite   = indexer.getGameObject("FavoriteSprite"); 
            this.m_UnFavSprite = indexer.getGameObject("UnFavoriteSprite"); 
            this.m_SamObj = indexer.getGameObject("SamuraiObj"); 
            this.m_BackObj = indexer.getGameObject("BackObj"); 
            this.m_BackFilterObj = indexer.getGameObject("BackFilterObj"); 
            
            this.m_RootScale = indexer.getComponent<cMbUIInOutAnimationScale>("RootScale");
            this.m_RootColor = indexer.getComponent<cMbUIInOutAnimationColor>("RootColor");
            
            this.ShowInit();
            
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Left empty because input is read on demand through the Press properties.
        /// </summary>
        public override void Update()
        {
        }
        #endregion public プロパティ/メソッド

        #region メンバ変数
        private const int SET_MAX = 2;
        private cMbUIControlButton m_EquipButton = null;
        private cMbUIControlButton m_FavButton = null;
        private cMbUIControlButton m_RemoveButton = null;
        private cMbUIControlButton m_BackButton = null;
        private cMbUIControlButton m_BackFilterButton = null;

        private cMbUIInOutAnimationScale m_RootScale = null;
        private cMbUIInOutAnimationColor m_RootColor = null;

        private GameObject m_BackFilterObj;
        private GameObject m_BackObj;
        #endregion
        private GameObject m_EquipObj;
        private GameObject m_RemoveObj;
        private GameObject m_ConditionEquipObj;
        private GameObject m_ConditionSelectObj;
        private GameObject m_FavSprite;
        private GameObject m_UnFavSprite;
        private GameObject m_SamObj; 
        private UILabel m_ItemName;
        private UILabel m_MainEffect;
        private UILabel m_SubEffect;
        /// <summary>
        /// Rebuilt on each SetRune, with one label per sub effect.
        /// </summary>
        private UILabel[] m_SubEffects;
        private UILabel[] m_SetEffects = new UILabel[SET_MAX];
        private cPrefabControllerCommonItemThumb m_Thumb;
        private cPrefabControllerCommonSamuraiThumb m_SamThumb;
        private UIGrid m_Grid;
        private cRune m_Rune;
        private State m_State = State.None;
    }
}
