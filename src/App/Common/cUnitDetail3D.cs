/*
 * Drives a 3D preview on the Detail3D layer that shows a samurai, a weapon or an enemy. InitLayer
 * creates the layer roots. Each Create coroutine then calls Initialize or InitializeWeapon to pose
 * the shared root camera and to make or reuse the light, plus a lathe and arm for weapons. It then
 * waits for any earlier load, releases every shown actor, loads the new one and reports completion
 * through IsOk. Release may run during a load: it sets a request flag that the loading coroutine
 * checks at its end, so the freshly loaded actor is destroyed as well.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 御霊装備兼顔画面の3D描画の処理を切り出しました cUnitStatusWindow より
    /// </summary>
    public class cUnitDetail3D
    {
        /// <summary>
        /// Used both to find an existing light under the layer root and to name a new one, so
        /// repeated setup reuses that light instead of adding another.
        /// </summary>
        const string LIGHT_NAME = "light";

        /// <summary>
        /// Weapons hang from an Arm child of this Lathe object, so spinning the lathe turns the
        /// weapon; the arm is looked up by the path "Lathe/Arm", so both names must stay in step.
        /// </summary>
        const string LATHE_NAME = "Lathe";
        const float LATHE_POS_X = -2.5f;
        const float LATHE_POS_Y = -0.8f;
        const float LATHE_POS_Z = 0f;
        /// <summary>
        /// Passed as the scale argument when the weapon actor is instantiated, not used for any
        /// rotation.
        /// </summary>
        const float LATHE_ROT_SCALL = 3.0f;
        /// <summary>
        /// Degrees per second added to the lathe's Y angle; at 20, a full turn takes 18 seconds.
        /// </summary>
        const float LATHE_ROT_SPEED = 20f;

        const string ARM_NAME = "Arm";
        const float ARM_ROT_X = 0f;
        const float ARM_ROT_Y = 0f;
        /// <summary>
        /// Fixed tilt given to a newly created arm before it is parented to the lathe.
        /// </summary>
        const float ARM_ROT_Z = -144.9027f;
        
        const float WEAPON_CAM_POS_X = 0f;
        const float WEAPON_CAM_POS_Y = -0.5f;
        const float WEAPON_CAM_POS_Z = 8f;

        const float WEAPON_CAM_ROT_X = 0f;
        const float WEAPON_CAM_ROT_Y = 180f;
        const float WEAPON_CAM_ROT_Z = 0f;

        const float WEAPON_CAM_FOV = 45;

        const float SAMURAI_CAM_POS_X = 0.72f;
        const float SAMURAI_CAM_POS_Y = 1.2f;
        const float SAMURAI_CAM_POS_Z = 6.25f;

        const float SAMURAI_CAM_ROT_X = 5.669999f;
        const float SAMURAI_CAM_ROT_Y = -172.8828f;
        const float SAMURAI_CAM_ROT_Z = 0.5696576f;

        const float SAMURAI_FOV = 20f;

        /// <summary>
        /// The near and far clip planes are shared by the samurai and weapon camera setups.
        /// </summary>
        const float SAMURAI_CAM_NEARCLIP = 0.3f;

        const float SAMURAI_CAM_FARCLIP = 400f;

        /// <summary>
        /// Multiplied into the samurai scale in Create; see the worked example there.
        /// </summary>
        const float SAMURAI_SCALE = 1.3499999f;

        /// <summary>
        /// 台車のTransform
        /// </summary>
        private Transform m_LatheTransform;

        /// <summary>
        /// 腕のTransform
        /// </summary>
        private Transform m_armTransform;

        /// <summary>
        /// 手動で回転中
        /// </summary>
        private bool m_isManualRotate;

        /// <summary>
        /// Camera poses are applied by resetting to identity and then rotating by these Euler
        /// angles, which ends in the same rotation as Quaternion.Euler of them.
        /// </summary>
        private static readonly Vector3 WeaponCameraPosition = new Vector3(WEAPON_CAM_POS_X, WEAPON_CAM_POS_Y, WEAPON_CAM_POS_Z);
        private static readonly Vector3 WeaponCameraEulerAngle = new Vector3(WEAPON_CAM_ROT_X, WEAPON_CAM_ROT_Y, WEAPON_CAM_ROT_Z);

        private static readonly Vector3 SamuraiCameraPosition = new Vector3(SAMURAI_CAM_POS_X, SAMURAI_CAM_POS_Y, SAMURAI_CAM_POS_Z);
        private static readonly Vector3 SamuraiCameraEulerAngle = new Vector3(SAMURAI_CAM_ROT_X, SAMURAI_CAM_ROT_Y, SAMURAI_CAM_ROT_Z);
        /// <summary>
        /// Only used when Initialize creates the light; a directional light's position does not
        /// change how it lights the scene.
        /// </summary>
        private static readonly Vector3 SamuraiLightPosition = new Vector3(0.5f, 1.5f, 2f);
        private static readonly Vector3 SamuraiPosition = new Vector3(-1f, -0.25f, 0f);
        /// <summary>
        /// Enemies stand at the same point as samurai but also get the 15 degree Y turn in
        /// EnemyRotation.
        /// </summary>
        private static readonly Vector3 EnemyPosition = new Vector3(-1f, -0.25f, 0f);
        private static readonly Vector3 EnemyRotation = new Vector3(0f, 15f, 0f);

        private aSceneController m_ParentScene;
        /// <summary>
        /// Looked up once in the constructor; supplies the light settings and the rim light and
        /// outline parameters given to samurai and enemy actors.
        /// </summary>
        private cUIEnvironment m_Env;

        /// <summary>
        /// Set when any Create coroutine finishes and exposed through IsOk; Release does not clear
        /// it, so it stays true across later loads.
        /// </summary>
        private bool m_Load3DOver;
        /// <summary>
        /// Set by Release and cleared at the start of each load; if it is set again when the load
        /// ends, Release ran mid-load and the new actor is destroyed.
        /// </summary>
        private bool m_ReqActorDestroy;

        public Samurai.App.Battle.aMbActorControllerCommonBattle SamuraiActor
        {
            get { return m_SamuraiActor; }
        }

        private Samurai.App.Battle.aMbActorControllerCommonBattle m_SamuraiActor;
        private Samurai.App.Battle.aMbActorControllerCommonWeapon m_WeaponActor;
        private Samurai.App.Battle.aMbActorControllerCommonBattle m_EnemyActor;

        /// <summary>
        /// True from the moment a Create call has released the old actors until its actor is
        /// stored; other Create calls spin on it, so actor loads run one at a time.
        /// </summary>
        private bool m_actorLoading;

        /// <summary>
        /// Holds whichever camera the last Initialize or InitializeWeapon call configured; both use
        /// the same Detail3D root camera, so the most recent Create call decides its pose.
        /// </summary>
        private Camera m_SamuraiCam;

        public cUnitDetail3D(aSceneController parent)
        {
            m_ParentScene = parent;
            m_Env = m_ParentScene.ParamManager.UIEnvironmentTable.get(eUIEnvironment.P00_Common_UnitDetail);
        }

        /// <summary>
        /// Creates the Detail3D and UI_Over roots when they are missing and leaves existing ones
        /// alone. Initialize and InitializeWeapon dereference the Detail3D root without a null
        /// check, so this needs to finish before any Create call.
        /// </summary>
        public static IEnumerator InitLayer()
        {
            const eLayer eLayerUI = eLayer.UI_Over;
            const eLayer eLayerC3D = eLayer.Detail3D;

            if (cUtility.GetRoot(eLayerC3D, true) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayerC3D));
            }

            if (cUtility.GetRoot(eLayerUI, true) == null)
            {
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayerUI));
            }
        }

        private void Initialize()
        {
            const eLayer e = eLayer.Detail3D;

            //ルートオブジェクト取得
            GameObject root = cUtility.GetRoot(e, true);

            //カメラ取得
            Camera rootCamera = cUtility.GetRootCamera(e, true);

            if (rootCamera != null)
            {
                rootCamera.transform.position = SamuraiCameraPosition;
                // Resetting to identity first keeps the pose from accumulating when setup runs
                // again, since Rotate turns relative to the current rotation.
                rootCamera.transform.rotation = Quaternion.identity;
                rootCamera.transform.Rotate(SamuraiCameraEulerAngle);
                rootCamera.nearClipPlane = SAMURAI_CAM_NEARCLIP;
                rootCamera.farClipPlane = SAMURAI_CAM_FARCLIP;
                // The field of view is set through the cMb3DAdjustVerticalAspect component's
                // BaseFieldOfView rather than Camera.fieldOfView, so the camera has to carry that
                // component.
                rootCamera.gameObject.GetComponent<Samurai.ThreeD.cMb3DAdjustVerticalAspect>().BaseFieldOfView = SAMURAI_FOV;
                // The camera stays off until SetEnable switches it on.
                rootCamera.enabled = false;
            }
            m_SamuraiCam = rootCamera;

            Light light = null;
            Transform lightTransform = root.transform.Find(LIGHT_NAME);
            if (lightTransform == null)
            {
                GameObject lightObject = new GameObject( LIGHT_NAME );
                light = lightObject.AddComponent<Light>();
                lightObject.name = LIGHT_NAME;
                lightObject.SetParentNoChangeLocalTransform(root, true);
                light.type = LightType.Directional;
                // The mask is built from the enum's name, so the light only affects objects on the
                // Unity layer whose name matches it.
                light.cullingMask = LayerMask.GetMask(e.ToString());
                light.transform.position = SamuraiLightPosition;
            }
            else
            {
                light = lightTransform.GetComponent<Light>();
            }

            if (light != null)
            {
                // Applied to both a new and an existing light, so each samurai or enemy setup
                // reapplies the environment's light settings.
                m_Env.apply(light);
            }
        }

        /// <summary>
        /// Weapon variant of Initialize: it sets the same camera fields with the weapon pose and
        /// FOV, and also builds the Lathe and Arm hierarchy that CreateWeapon hangs the weapon on.
        /// Existing light, lathe and arm objects are found and reused, and an existing light is
        /// left as it is.
        /// </summary>
        private void InitializeWeapon()
        {
            eLayer e = eLayer.Detail3D;

            //ルートオブジェクト取得
            GameObject root = cUtility.GetRoot(e, true);

            //カメラ取得
            Camera rootCamera = cUtility.GetRootCamera(e, true);

            if (rootCamera != null)
            {
                rootCamera.transform.position = WeaponCameraPosition;
                rootCamera.transform.rotation = Quaternion.identity;
                rootCamera.transform.Rotate(WeaponCameraEulerAngle);
                rootCamera.nearClipPlane = SAMURAI_CAM_NEARCLIP;
                rootCamera.farClipPlane = SAMURAI_CAM_FARCLIP;
                rootCamera.gameObject.GetComponent<Samurai.ThreeD.cMb3DAdjustVerticalAspect>().BaseFieldOfView = WEAPON_CAM_FOV;
                rootCamera.enabled = false;
            }
            m_SamuraiCam = rootCamera;

            Transform lightTransform = root.transform.Find(LIGHT_NAME);
            if (lightTransform == null)
            {
                GameObject lightObject = new GameObject( LIGHT_NAME );
                Light light = lightObject.AddComponent<Light>();
                lightObject.name = LIGHT_NAME;
                lightObject.SetParentNoChangeLocalTransform(root, true);
                light.type = LightType.Directional;
                light.cullingMask = LayerMask.GetMask(e.ToString());
                // A light created here copies the camera's pose, so it shines along the view
                // direction; unlike Initialize, m_Env is not applied to it.
                light.transform.position = rootCamera.transform.position;
                light.transform.rotation = rootCamera.transform.rotation;
            }

            GameObject latheObject = null;
            GameObject armObject = null;

            // Searched among the root's direct children; a found lathe keeps whatever rotation it
            // already has.
            m_LatheTransform = root.transform.Find(LATHE_NAME);

            if (m_LatheTransform == null)
            {
                latheObject = new GameObject(LATHE_NAME);
                if (latheObject != null)
                {
                    latheObject.transform.position = new Vector3(LATHE_POS_X, LATHE_POS_Y, LATHE_POS_Z);
                    latheObject.SetParentNoChangeLocalTransform(root, true);
                    m_LatheTransform = latheObject.transform;
                }
            }

            m_armTransform = root.transform.Find("Lathe/Arm");

            if (m_armTransform == null)
            {
                armObject = new GameObject(ARM_NAME);
                if (armObject != null)
                {
                    armObject.transform.localEulerAngles = new Vector3(ARM_ROT_X, ARM_ROT_Y, ARM_ROT_Z);
                    if (m_LatheTransform != null)
                    {
                        armObject.SetParentNoChangeLocalTransform(m_LatheTransform.gameObject, true);
                    }
                    m_armTransform = armObject.transform;
                }
            }

        }

        /// <summary>
        /// Shows a weapon on the lathe arm. After waiting for any running load, Release removes
        /// every shown actor, including a samurai or enemy, before loading starts.
        /// </summary>
        public IEnumerator CreateWeapon(cWeapon weapon)
        {
            InitializeWeapon();

            while (m_actorLoading)
            {
                yield return null;
            }

            Release();

            m_ReqActorDestroy = false;
            m_actorLoading = true;

            string model_resource = weapon.Data.ActorPath;

            //高スペックモードで武器アクターが無ければ読み込む
            cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
            // In high spec mode a missing weapon actor is fetched through the global binder first,
            // before the resource manager loads the actor path.
            if (gabb.HighSpecMode && !gabb.hasWeaponActor(weapon.Data))
            {
                yield return  cGameManager.StartCoroutine(gabb.loadWeaponActor(weapon.Data));
            }

            cAssetBundle ab = m_ParentScene.ResourceManager.Load(model_resource);

            // Polled once per frame until the bundle finishes loading.
            while (ab.IsLoading)
            {
                yield return null;
            } 

            Samurai.App.Battle.aMbActorControllerCommonWeapon wep = (Samurai.App.Battle.aMbActorControllerCommonWeapon)m_ParentScene.ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Battle
                                         , null, weapon.Data.ActorController, m_ParentScene, eLayer.Detail3D, string.Empty, LATHE_ROT_SCALL);//刀の実寸を３倍で表示する

            if (m_armTransform != null)
            {
                // Parenting under the arm makes the weapon follow the lathe's rotation in
                // UpdateWeaponRotation.
                wep.gameObject.SetParentNoChangeLocalTransform(m_armTransform.gameObject, true);
            }

            wep.gameObject.SetSafeActive(false);

            // The bundle is unloaded right after instantiation; the created instance is kept.
            ab.Unload();

            m_actorLoading = false;

            m_WeaponActor = wep;

            m_Load3DOver = true;
            m_WeaponActor.gameObject.SetSafeActive(true);

            if (m_ReqActorDestroy)
            {
                // Release was called while loading, so the weapon just created is destroyed as
                // well.
                Release();
            }
        }

        /// <summary>
        /// 登録したサムライをクラスの中で保持するので、２つ以上のサムライの登録をした場合の挙動は未定義
        /// </summary>
        /// <param name="samurai">UIサムライ画像を貼るサムライ</param>
        public IEnumerator Create(cSamurai samurai)
        {
            Initialize();

            while (m_actorLoading)
            {
                yield return null;
            }

            Release();

            m_ReqActorDestroy = false;
            m_actorLoading = true;

            Samurai.App.Battle.cSamuraiResourceLoader loader = new Samurai.App.Battle.cSamuraiResourceLoader(m_ParentScene, eLayer.Detail3D);
            loader.Position = SamuraiPosition;
            // Worked example: Scale 1.0 gives sc 0.75 and a factor of 0.75 × 1.35 / 1.0 ≈ 1.01;
            // Scale 2.0 gives sc 1.25 and 1.25 × 1.35 / 2.0 ≈ 0.84; Scale 0.5 gives 1.35, so the
            // factor shrinks as Scale grows.
            float sc = (samurai.Scale + 0.5f) * 0.5f;

            // The loader runs as its own coroutine and is polled through IsLoading below rather
            // than yielded on.
            cGameManager.StartCoroutine(loader.Load(samurai, 0, null, sc * SAMURAI_SCALE / samurai.Scale));

            while (loader.IsLoading)
            {
                yield return null;
            }

            Samurai.App.Battle.cMbActorControllerCommonSamurai sam = loader.getLastLoadSamuraiActor();

            // The loader is released once its last loaded actor has been taken.
            loader.Release();

            Debug.LogWarning(eTTY.Battle, "SetRotation");
            if (sam != null)
            {
                // Rim light and outline are set while the object is inactive, then it is
                // reactivated.
                sam.gameObject.SetSafeActive(false);

                sam.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
                sam.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

                sam.gameObject.SetSafeActive(true);

                // Turned about Y by the per-samurai RotateY value from its data.
                sam.Object.transform.Rotate(new Vector3(0, (float)samurai.Data.RotateY, 0f));
            }

            // May be null if the loader produced no actor; m_Load3DOver is set anyway.
            m_SamuraiActor = sam;

            m_actorLoading = false;

            m_Load3DOver = true;

            if (m_ReqActorDestroy)
            {
                Release();
            }

            // The cue sheet loads after m_Load3DOver is set, so IsOk can report true before this
            // sound load finishes; only Feed type samurai load one.
            if (samurai.Data.FeedType == eFeedType.Feed)
            {
                yield return cGameManager.StartCoroutine(cGameManager.GetInstance().SoundManager.LoadCueSheet(samurai.Data.CueSheetName));
            }
        }

        /// <summary>
        /// Shows an enemy, using the same wait, release and cancel-on-Release flow as Create.
        /// </summary>
        public IEnumerator CreateEnemy(cEnemy enemy)
        {
            Initialize();

            while (m_actorLoading)
            {
                yield return null;
            }

            Release();

            m_ReqActorDestroy = false;
            m_actorLoading = true;

            // Normal enemies use their figure's controller class, as the battle does; samurai
            // figures share the samurai controller.
            string enemy_name = string.Format("Battle.{0}", m_ParentScene.ParamManager.getEnemyFigureData(enemy.Data.Figure).ClassName);
            if (enemy.Data.Figure == eEnemyFigure.Samurai)
            {
                enemy_name = "Battle.cMbActorControllerEnemySamurai";
            }

            string model_resource = enemy.Data.PrefabNamePath;

            cAssetBundle ab = m_ParentScene.ResourceManager.Load(model_resource);

            while (ab.IsLoading)
            {
                yield return null;
            }

			//大きさの調整
			float sc = 0.5f + (enemy.Data.Scale * 0.35f);

            Samurai.App.Battle.aMbActorControllerCommonBattle ene = (Samurai.App.Battle.aMbActorControllerCommonBattle)m_ParentScene.ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Battle
                                         , null, enemy_name, m_ParentScene, eLayer.Detail3D, "EnemyDetail", sc);

            ab.Unload();

            if (ene != null)
            {
                ene.gameObject.SetSafeActive(false);

                // The world position is set here, while the rotation below is local to the
                // object's parent.
                ene.gameObject.transform.position = EnemyPosition;

                ene.setRimLightParam(m_Env.RimColor, m_Env.RimPower);
                ene.setOutlineParam(m_Env.OutlineColor, m_Env.OutlinePower);

                ene.gameObject.SetSafeActive(true);

                ene.Object.transform.localRotation = Quaternion.Euler(EnemyRotation);
            }

            m_EnemyActor = ene;

            m_actorLoading = false;

            m_Load3DOver = true;

            if (m_ReqActorDestroy)
            {
                Release();
            }
        }

        /// <summary>
        /// Destroys every shown actor, whichever Create made it, and sets the flag that makes a
        /// load still in progress destroy its result. With nothing loaded it only sets the flag and
        /// unloads unused assets; Unity's Destroy takes effect at the end of the frame.
        /// </summary>
        public void Release()
        {
            m_ReqActorDestroy = true;

            if (m_SamuraiActor != null)
            {
                GameObject.Destroy(m_SamuraiActor.gameObject);
                m_SamuraiActor = null;
            }

            if (m_WeaponActor != null)
            {
                GameObject.Destroy(m_WeaponActor.gameObject);
                m_WeaponActor = null;
            }

            if (m_EnemyActor != null)
            {
                GameObject.Destroy(m_EnemyActor.gameObject);
                m_EnemyActor = null;
            }

            cGameManager.UnloadUnusedAssets();
        }

        /// <summary>
        /// Turns on the shared camera when one has been set up, then sets each loaded actor's
        /// active state to sw.
        /// </summary>
        public void SetEnable(bool sw)
        {
            if (m_SamuraiCam != null)
            {
                m_SamuraiCam.enabled = true;
            }

            if (m_SamuraiActor != null)
            {
                m_SamuraiActor.gameObject.SetSafeActive(sw);
            }

            if (m_WeaponActor != null)
            {
                m_WeaponActor.gameObject.SetSafeActive(sw);
            }

            if (m_EnemyActor != null)
            {
                m_EnemyActor.gameObject.SetSafeActive(sw);
            }
        }

        public bool IsOk
        {
            get
            {
                // True once any Create coroutine has completed.
                return m_Load3DOver;
            }
        }

        /// <summary>
        /// Meant to be called every frame: it adds LATHE_ROT_SPEED × deltaTime to the lathe's local
        /// Y angle, about 0.33 degrees per frame at 60 fps. It does nothing until InitializeWeapon
        /// has stored a lathe.
        /// </summary>
        public void UpdateWeaponRotation()
        {
            if (m_LatheTransform != null)
            {
                Vector3 ang = m_LatheTransform.localEulerAngles;

                if (m_isManualRotate)
                {
                    Debug.Log(ang.y);
                }

                ang.y = ang.y + LATHE_ROT_SPEED * Time.deltaTime;

                m_isManualRotate = false;

                // The whole Euler vector is written back because localEulerAngles returns a copy.
                m_LatheTransform.localEulerAngles = ang;
            }
        }
    }
}
