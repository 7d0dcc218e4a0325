/*
 * Plays a reveal effect for a single samurai or weapon gift and waits for the player to tap it
 * away. Create instantiates the prefab, and Awake finds the two effect components in it. Create
 * then initializes both effects with the sound manager. SetSamurai or SetWeapon stores the item
 * and prepares its effect, marking it new if the player owns none with that ID. Execute shows the
 * matching effect and finishes only after the effect has stopped playing and the screen has been
 * tapped.
 */
using System.Linq;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIGiftSelectGachaEffect : aPrefabController
    {
        private cMbHomeUIGiftSelectGachaSamuraiEffect m_SamuraiGachaEff;
        private cMbHomeUIGiftSelectGachaWeaponEffect m_WeaponGachaEff;

        private Samurai.App.Common.cSamurai m_Samurai;
        private Samurai.App.Common.cWeapon m_Weapon;
        private bool m_IsTapScreen;

        public cPrefabControllerHomeUIGiftSelectGachaEffect(aSceneController parentScene) :
            base(parentScene)
        {
        }

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_SamuraiGachaEff = indexer.getComponent<cMbHomeUIGiftSelectGachaSamuraiEffect>("SamuraiEff");
            this.m_WeaponGachaEff= indexer.getComponent<cMbHomeUIGiftSelectGachaWeaponEffect>("WeaponEff");
            base.ShowInit();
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

        public System.Collections.IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIGiftSelectGachaEffect", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);

            // Both effects are initialized here whichever one is used later, and Release frees
            // both.
            yield return this.m_SamuraiGachaEff.Initialize(SoundManager);
            yield return this.m_WeaponGachaEff.Initialize(SoundManager);
        }

        public System.Collections.IEnumerator SetSamurai(Samurai.App.Common.cSamurai sam)
        {
            this.m_Samurai = sam;
            int count = this.ParamManager.Player.getSamuraiCount(this.m_Samurai.ID);
            // A count of zero means the player has no samurai with this ID, so the effect marks it
            // as new.
            bool isNew = (count == 0);
            yield return this.m_SamuraiGachaEff.SetSamurai(sam, isNew);
        }

        public System.Collections.IEnumerator SetWeapon(Samurai.App.Common.cWeapon wep)
        {
            this.m_Weapon = wep;
            // Counts the player's weapons with a matching ID; no match marks the weapon as new.
            int count = (from x in this.ParamManager.Player.WeaponList where x.ID == m_Weapon.ID select x).Count();
            bool isNew = (count == 0);
            yield return this.m_WeaponGachaEff.SetWeapon(wep, isNew);
        }

        public System.Collections.IEnumerator Execute()
        {
            while (!base.IsInitialize)
            {
                yield return null;
            }

            this.Show();
            cTapChecker TapChecker = new cTapChecker();

            // When both a samurai and a weapon are set, only the samurai effect is shown. The
            // weapon animation is started here, while the samurai effect is only activated.
            if (m_Samurai != null)
            {
                CSTransform.SetSafeActive(this.m_SamuraiGachaEff.gameObject, true);
            }
            else if (m_Weapon != null)
            {
                CSTransform.SetSafeActive(this.m_WeaponGachaEff.gameObject, true);
                this.m_WeaponGachaEff.PlayAnimation();
            }

            while (true)
            {
                TapChecker.Update();
                // A tap ends the effect only after it has stopped playing, so an early tap is
                // ignored, but a held touch still counts once playback ends.
                if (m_Samurai != null && !this.m_SamuraiGachaEff.IsPlaying && TapChecker.Touch)
                {
                    break;
                }
                else if (m_Weapon != null && !this.m_WeaponGachaEff.IsPlaying && TapChecker.Touch)
                {
                    break;
                }
                yield return null;
            }

            this.Hide();
            // Waits until the hide step has deactivated the root object, not just until the
            // animation flag clears.
            while (this.Object.activeSelf)
            {
                yield return null;
            }
        }

        public void Release()
        {
            this.m_SamuraiGachaEff.Release();
            this.m_WeaponGachaEff.Release();
        }
    }
}
