/*
 * Three item-icon controllers that share one base class. Each picks its data in its own way
 * (material item by ID, mobile item data, or weapon), starts loading its thumbnail atlas through
 * loadThumbAtlas, and releases that atlas in OnDestroy. Each Awake runs the base Awake and then
 * ShowInit without playing the show animation.
 */
using System.Collections;
using Samurai.UI;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIItemIconMaterialItem : aPrefabControllerCommonUIItemIcon
    {
        cMaterialItemData m_materilItemData;

        public cPrefabControllerCommonUIItemIconMaterialItem(aSceneController parentScene) : base(parentScene)
        {
        }

        public cMaterialItemData material
        {
            get { return m_materilItemData; }
        }

        /// <summary>
        /// Looks the material data up through the game parameter manager and starts the atlas load
        /// without waiting. The material property is valid immediately, but the thumbnail may still
        /// be loading.
        /// </summary>
        public void SetMaterial(eMaterialItem itemID)
        {
            cGameParamManager manager = cGameManager.GetInstance().ParamManager;
            m_materilItemData = manager.getMaterialItemData(itemID);
            cGameManager.StartCoroutine(loadThumbAtlas(m_materilItemData));
        }

        public override void Awake()
        {
            base.Awake();

            // 初期化時にはHidePlayしない
            this.ShowInit();
        }

        public override void OnDestroy()
        {
            releaseThumbAtlas();
        }
    }

    public class cPrefabControllerCommonUIItemIconMobileItem : aPrefabControllerCommonUIItemIcon
    {
        public cPrefabControllerCommonUIItemIconMobileItem(aSceneController parentScene) : base(parentScene)
        {
        }

        public override void Awake()
        {
            base.Awake();

            // 初期化時にはHidePlayしない
            this.ShowInit();
        }

        public void SetItemData(cMobileItemData itemData)
        {
            // Only starts the atlas load; the item data is not stored on this controller.
            cGameManager.StartCoroutine(loadThumbAtlas(itemData));
        }

        public override void OnDestroy()
        {
            releaseThumbAtlas();
        }
    }

    public class cPrefabControllerCommonUIItemIconWeapon : aPrefabControllerCommonUIItemIcon
    {
        cWeapon m_weapon;

        public cPrefabControllerCommonUIItemIconWeapon(aSceneController parentScene) : base(parentScene)
        {
        }

        public cWeapon weapon
        {
            get { return m_weapon; }
            // A null weapon loads the thumbnail for the eWeapon.None weapon data instead. The load
            // runs in the background.
            set
            {
                m_weapon = value;
                if (m_weapon == null)
                {
                    cGameParamManager manager = cGameManager.GetInstance().ParamManager;
                    cGameManager.StartCoroutine(loadThumbAtlas(manager.getWeaponData(eWeapon.None)));
                }
                if (m_weapon != null)
                {
                    cGameManager.StartCoroutine(loadThumbAtlas(m_weapon.Data));
                }
            }
        }

        /// <summary>
        /// Same selection as the weapon setter, but it waits for the atlas load, so a caller can
        /// yield until the thumbnail is ready.
        /// </summary>
        public IEnumerator Create(cWeapon weapon)
        {
            m_weapon = weapon;
            if (m_weapon == null)
            {
                cGameParamManager manager = cGameManager.GetInstance().ParamManager;
                yield return cGameManager.StartCoroutine(loadThumbAtlas(manager.getWeaponData(eWeapon.None)));
            }
            if (m_weapon != null)
            {
                yield return cGameManager.StartCoroutine(loadThumbAtlas(m_weapon.Data));
            }
        }

        public override void Awake()
        {
            base.Awake();

            // 初期化時にはHidePlayしない
            this.ShowInit();
        }

        public override void OnDestroy()
        {
            releaseThumbAtlas();
        }
    }
}
