/*
 * Controls one entry in the dress selection list. createArray fills an array with instances cloned
 * from a single loaded prefab. SetData decides ownership, label, worn marker and button mode from
 * the skin data, and loadAtlas shows the thumbnail. The owning window reads PressButton and
 * isSelect, and calls Select to move the highlight.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// くノ一着せ替え選択アイテム
    /// </summary>
    public class cPrefabControllerCommonUIKunoichiDetailDressSelectItem : aPrefabController
    {
        //--------------------------------
        private cMbUIControlButton m_Button;
        private UISprite m_Thumbnail;
        private GameObject m_SetIcon;
        private GameObject m_SelectFrame;
        private UILabel m_Name;
        private GameObject m_NoHaveIcon;
        //--------------------------------

        // 変数
        //--------------------------------
        private cKunoichi m_Kunoichi;
        private cKunoichiSkinItemData m_SkinData;
        /// <summary>
        /// True for the None skin or when the player's skin list holds an item with this skin's ID.
        /// It is only ever set to true here.
        /// </summary>
        private bool m_isHave;
        private bool m_isSelect;
        //--------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerCommonUIKunoichiDetailDressSelectItem(aSceneController parentScene) : base(parentScene) { }
        //--------------------------------

        //--------------------------------
        public bool PressButton { get { return m_Button.State == eBtnState.Release; } }
        public bool isSelect { get { return this.m_isSelect; } }
        //--------------------------------

        public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerCommonUIKunoichiDetailDressSelectItem[] array, eLayer layer = eLayer.UI)
        {

            // A null or empty array creates nothing and loads no bundle.
            if (array == null) yield break;
            if (array.Length == 0) yield break;
            //アセットのロード

            cResourceManager rm = parentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Common/UIKunoichiDetailDressSelectItem");
            while (ab.IsLoading) yield return null;
            // A single inactive template is cloned once for every slot, then destroyed with the
            // bundle unloaded, so the bundle is loaded only once however many items there are.
            GameObject gb = (GameObject)GameObject.Instantiate(ab.Object);
            CSTransform.SetSafeActive(gb, false);
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = new cPrefabControllerCommonUIKunoichiDetailDressSelectItem(parentScene);
                rm.InstantiatePrefabUI(gb, array[i], layer, string.Empty);
            }

            ab.Unload();
            GameObject.Destroy(gb);
        }
        //--------------------------------


        public void Select(bool is_select)
        {
            CSTransform.SetSafeActive(this.m_SelectFrame, is_select);
            m_isSelect = is_select;

        }

        public void SetData(cKunoichi kunoichi, cKunoichiSkinItemData data)
        {
            this.m_Kunoichi = kunoichi;
            this.m_SkinData = data;
            // The None entry stands for the default dress, so it counts as owned without checking
            // the player's items.
            if (this.m_SkinData.ID == eKunoichiSkinItem.None)
            {
                m_isHave = true;
            }
            else
            {
                System.Collections.Generic.List<cItem> KunoichiSkinItemList = GameManager.ParamManager.Player.KunoichiSkinList;
                foreach (cItem item in KunoichiSkinItemList)
                {
                    if (item.KunoichiSkinItem.ID == m_SkinData.ID)
                    {
                        m_isHave = true;
                        break;
                    }
                }
            }


            //名前
            m_Name.text = this.m_SkinData.ID != eKunoichiSkinItem.None ? this.m_SkinData.Name : Text.Get("CommonKunoichiDressDefaultName");
            //セット済みの表示
            CSTransform.SetSafeActive(this.m_SetIcon, this.m_SkinData.ID == this.m_Kunoichi.Skin);
            // An item is marked as set and starts selected when its skin ID equals the skin the
            // kunoichi is wearing.
            CSTransform.SetSafeActive(this.m_SelectFrame, this.m_SkinData.ID == this.m_Kunoichi.Skin);
            m_isSelect = this.m_SkinData.ID == this.m_Kunoichi.Skin ? true : false;
            //未所持
            CSTransform.SetSafeActive(this.m_NoHaveIcon, !m_isHave);

            // Skins the player does not own cannot be pressed, so the window can never select
            // them.
            m_Button.Mode = m_isHave ? eBtnInputMode.Default : eBtnInputMode.Disable;
        }

        public IEnumerator loadAtlas()
        {

            // The default dress needs no extra atlas. Its sprite name comes from the kunoichi ID
            // padded to three digits, so ID 5 gives "skin_longthumb_005" on the sprite's current
            // atlas.
            if (this.m_SkinData.ID == eKunoichiSkinItem.None)
            {
                m_Thumbnail.spriteName = string.Format("skin_longthumb_{0:000}", (int)this.m_Kunoichi.ID);
                yield break;
            }
            // Other skins load their detail atlas first and only then put it on the thumbnail
            // sprite.
            yield return m_SkinData.loadDetailAtlas(false);
            m_Thumbnail.atlas = m_SkinData.getDetailAtlas();
        }

        public void ReleaseAtlas()
        {
            // Does nothing before SetData has assigned the skin data.
            if (this.m_SkinData != null)
            {
                m_SkinData.releaseDetailAtlas();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Button = indexer.getComponent<cMbUIControlButton>("Button");
            m_Thumbnail = indexer.getComponent<UISprite>("Thumbnail");
            m_SetIcon = indexer.getGameObject("SetIcon");
            m_SelectFrame = indexer.getGameObject("SelectFrame");
            m_Name = indexer.getComponent<UILabel>("Name");
            m_NoHaveIcon = indexer.getGameObject("NoHaveIcon");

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
