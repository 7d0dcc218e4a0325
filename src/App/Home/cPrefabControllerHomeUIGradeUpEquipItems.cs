/*
 * Plays a grade-up effect over the UI: a particle burst in front of the layout and a timed show
 * tween. Create loads a particle settings asset and initializes it, then instantiates the dialog
 * prefab. Exec waits for initialization, spawns the particle, plays the tween, pauses briefly and
 * hides again. OnDestroy uninitializes the particle settings and releases the asset kept from
 * Create.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIGradeUpEquipItems : aPrefabController
    {
        private const int EFFECT_X = -54;
        /// <summary>
        /// Works out to -220; EFFECT_Y2 is -500 and EFFECT_X2 equals EFFECT_X at -54.
        /// </summary>
        private const int EFFECT_Y = -(600 - 380);

        private const int EFFECT_X2 = EFFECT_X;
        private const int EFFECT_Y2 = -(970 - 470);

        private cSoResource m_ParticlesAsset;
        private cSoCommonSettings m_Particles;

        private ArrayList m_CutInCoroutine = new ArrayList();

        public cPrefabControllerHomeUIGradeUpEquipItems(aSceneController parentScene) :
            base(parentScene)
        {
        }

        public IEnumerator Create(Samurai.App.Common.cSamurai samurai)
        {

            cMbResourceAsyncLoader loader = this.ResourceManager.LoadSoAsync("UI/Home/Home001", false);
            while (loader.IsLoading)
                yield return null;

            this.m_ParticlesAsset = loader.SoResource;

            this.m_Particles = this.m_ParticlesAsset.So as cSoCommonSettings;

            yield return cGameManager.StartCoroutine(this.m_Particles.Initialize());

            // The loader is released, but the loaded resource is kept in m_ParticlesAsset until
            // OnDestroy releases it.
            loader.Release();

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIGradeUpEquipItems", false);
            while (ab.IsLoading)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
            ab.Unload(false);

        }

        private void createUIParticleFromPosition_front()
        {
            Camera particleCamera = cUtility.GetRootCamera(eLayer.UIEffect3D_Over, true);

            // The particle is spawned at (EFFECT_X, EFFECT_Y) on the UIEffect3D_Over camera, then
            // its localPosition is set to (EFFECT_X2, EFFECT_Y2), that is (-54, -500).
            cMbParticleController particleController = this.m_Particles.InstantiateReservedParticleUI("GradeUP_front", EFFECT_X, EFFECT_Y, particleCamera, true);

            Vector3 pos = new Vector3(EFFECT_X2, EFFECT_Y2);

            particleController.transform.localPosition = pos;
            particleController.SetScaleForScreenAspect();
        }

        private System.Collections.IEnumerator executionGradeUpEffect()
        {
            Samurai.UI.cMbUIInOutAnimationTween	tweenItem
                = this.Object.GetComponent<Samurai.UI.cMbUIInOutAnimationTween>();
            // TimeOut is set to one second before the show group plays; the empty callback means
            // nothing runs when it completes.
            tweenItem.TimeOut = 1.0f;
            yield return cGameManager.StartCoroutine(
                    tweenItem.PlayShowGroupSync(
                        () => {},
                        0f
                        )
                    );
            // A 0.15 second pause after the tween before Exec hides the layout.
            yield return new WaitForSeconds(0.15f);
        }

        public IEnumerator Exec()
        {
            while (!base.IsInitialize)
            {
                yield return null;
            }

            this.Show();

            this.createUIParticleFromPosition_front();

            yield return cGameManager.StartCoroutine(
                    this.executionGradeUpEffect()
                    );

            // Hide is started but not awaited, so Exec can finish while the hide animation is
            // still running.
            this.Hide();
        }

        public IEnumerator WaitEndCutIn()
        {
            // Keeps yielding each frame while cCoroutine.Run reports that the coroutines in
            // m_CutInCoroutine are still running.
            while (cCoroutine.Run(this.m_CutInCoroutine, 50))
            {
                yield return null;
            }
        }

        public override void OnDestroy()
        {
            if (this.m_Particles != null)
            {
                this.m_Particles.Uninitialize();
                this.m_Particles = null;
            }
            if (this.m_ParticlesAsset != null)
            {
                this.m_ParticlesAsset.Release();
                this.m_ParticlesAsset = null;
            }
        }

        public override void Awake()
        {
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
    }
}
