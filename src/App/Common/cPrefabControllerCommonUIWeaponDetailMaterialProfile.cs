/*
 * Loads the weapon profile panel prefab, binds its named labels and sprites in Awake, and fills
 * them from a weapon in SetProfile. SetProfile and SetCatalogPosition use fields that Awake binds,
 * so they only work once the prefab has been instantiated and Awake has run. SetCatalogPosition
 * moves the window to fixed coordinates for the catalog layout. Update checks the initialization
 * and playing flags and does nothing further.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 武器詳細TOP画面プロフィール情報.
    /// </summary>
    public class cPrefabControllerCommonUIWeaponDetailMaterialProfile : aPrefabController 
    {
        /// <summary>
        /// Local position that SetCatalogPosition gives m_Window; the z component is left at zero.
        /// </summary>
        const float CATALOG_POS_X = -235;
        const float CATALOG_POS_Y =  248;
        cWeapon m_Weapon = null;
        Samurai.UI.cMbUIControlIndexer m_Indexer;
        UILabel m_IntroInfo;
        UILabel m_Name;
        UILabel m_Possess;
        UILabel m_Type;
        GameObject m_Window;
        Samurai.App.UICommon.cMbUICommonRarity m_Rarity;
        UISprite m_Element;
        UISprite m_WeaponType;
        bool m_IsEasy = false;

        public cPrefabControllerCommonUIWeaponDetailMaterialProfile(aSceneController parentScene) : base(parentScene) { }
        
        //プロトタイプからインスタンスを生成する
        public IEnumerator Create()
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = null;

            ab = rm.Load("UI/Common/UIWeaponDetailMaterialProfile");
            // Polls once per frame until the bundle has finished loading, so ab.Object is only
            // read after it is ready.
            while (ab.IsLoading)
            {
                yield return null;
            }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI, string.Empty);
            ab.Unload(false);
        }

        public void SetProfile(cWeapon weapon)
        {
            m_Weapon = weapon;

            // The intro text is cleared before the null check. Passing null therefore blanks only
            // the flavor text, and the other labels keep whatever the previous weapon set.
            m_IntroInfo.text = string.Empty;

            if (m_Weapon == null)
            {
                return;
            }

            m_Rarity.SetRarity(m_Weapon.Rare, m_Weapon.getRareMax(), 0);

            m_Name.text = m_Weapon.Data.Name;

            m_WeaponType.spriteName = Utility.getWeaponTypeIconName(m_Weapon.Type);
            m_Element.spriteName = Utility.getElementIconName(m_Weapon.Element);

            // The type label always shows the same localized text, whatever the weapon's type.
            m_Type.text = Text.Get("CommonWeaponTypeLevelup");

            // The count comes from the player's holdings under the weapon category, keyed by this
            // weapon's ID. Concatenating it with "" turns it into label text, so 3 becomes "3".
            int haveCount = ParamManager.Player.GetHaveCount(eItemCategory.Weapon, (uint)m_Weapon.ID);
            m_Possess.text = "" + haveCount;

            m_IntroInfo.text = m_Weapon.Data.Flavor;
        }

        /// <summary>
        /// 武器図録用のポジション補正するメソッド
        /// </summary>
        public void SetCatalogPosition()
        {
            m_Window.transform.localPosition = new Vector3(CATALOG_POS_X, CATALOG_POS_Y);
        }

        //--------------------------------------- ライフサイクル

        public override void Awake()
        {
            // Each control is looked up by name through the indexer on the prefab root, so these
            // names must match the prefab.
            m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            
            m_IntroInfo = m_Indexer.getComponent<UILabel>("IntroInfo");
            m_Name = m_Indexer.getComponent<UILabel>("Name");
            m_Possess = m_Indexer.getComponent<UILabel>("Possess");
            m_Type = m_Indexer.getComponent<UILabel>("Type");
            m_Window = m_Indexer.getGameObject("Window");
            m_Rarity = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonRarity>("Rarity");
            m_Element = m_Indexer.getComponent<UISprite>("Element");
            m_WeaponType = m_Indexer.getComponent<UISprite>("WeaponType");

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false) return;
            if (IsPlaying == true) return;
        }

    }
}
