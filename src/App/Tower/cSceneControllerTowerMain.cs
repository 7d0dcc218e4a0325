/*
 * Drives the tower scene. Load creates a render texture, loads the UI/Tower assets, makes sure the
 * Detail3D and UI_Over roots exist, builds five UI controllers and loads the kunoichi actor into
 * Detail3D. Exec then syncs tower data from the server and goes home if the tower is closed.
 * Otherwise it plays the BGM, waits until every controller reports initialized, and hands the
 * controllers plus camera, kunoichi-change and fade callbacks to the main controller. When that
 * returns, Exec picks the next scene, starts a tower run on the server for battles, stops the
 * sound and frees the render texture. The static top-state flag carries over to later instances of
 * this scene.
 */
namespace Samurai.App.Tower
{
    using Samurai.App.Common;
    using Samurai.App.Field;
    using Samurai.App.Home;
    using Samurai.Network;
    using Samurai.ThreeD;
    using Samurai.UI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class cSceneControllerTowerMain : aSceneController
    {
        private static readonly string BgmName = "BGM_0072";
        /// <summary>
        /// Length in seconds of each kunoichi alpha fade in FadeKunoichi.
        /// </summary>
        private static readonly float FadeTime = 0.3f;
        private cPrefabControllerTowerUITowerMain m_Main;
        private cPrefabControllerTowerUITowerMap m_Map;
        private cPrefabControllerTowerUITowerCommon m_Common;
        private cPrefabControllerTowerUITowerTop m_Top;
        private cPrefabControllerTowerUITowerEntry m_Entry;
        private UnityEngine.Object m_FloorInfo;
        private RenderTexture m_RenderTexture;
        private Camera m_ActorDetailCamera;
        private cMbActorControllerHomeKunoichi m_KunoichiActor;
        private cKunoichi m_Kunoichi;
        private cUIEnvironment m_Env;
        /// <summary>
        /// These match the x positions that LoadKunoichi writes as literals, for normal and entry
        /// placement.
        /// </summary>
        private const float KUNOICHI_DEFAULT_POS = 1f;
        private const float KUNOICHI_MOVE_POS = 1.32f;
        /// <summary>
        /// The YH_ values set up map mode in setupActorCamera, which renders into m_RenderTexture.
        /// The plain Actor values set up the non-map mode, which renders to the screen.
        /// </summary>
        private static readonly Vector3 YH_ActorCameraPosition = new Vector3(0.23f, 1.23f, 6.95f);
        private static readonly Vector3 YH_ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
        private static readonly float YH_ActorCameraFieldOfView = 18f;
        private static readonly Vector3 ActorCameraPosition = new Vector3(-0.04f, 1.146f, 6.95f);
        private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
        private static readonly float ActorCameraFieldOfView = 15f;
        private static readonly Vector3 ActorLightPosition = new Vector3(0f, 1.5f, 0f);
        private static readonly float ActorCameraNearClip = 0.3f;
        private static readonly float ActorCameraFarClip = 400f;
        /// <summary>
        /// Exec polls this list until each controller reports IsInitialize.
        /// </summary>
        private List<aPrefabController> m_PrefabList = new List<aPrefabController>();
        /// <summary>
        /// Static, so it outlives this instance. Exec saves the main controller's last state here
        /// and reads it when the scene is re-entered from kunoichi detail.
        /// </summary>
        private static bool m_LastStateIsTop = false;

        public override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Does nothing if no kunoichi was loaded or the player's kunoichi is the same object.
        /// m_Kunoichi is switched before the fade, so CheckChangeKunoichi already reads false while
        /// the swap runs.
        /// </summary>
        public IEnumerator ChangeKunoichi(bool showActor = true, bool entry = false)
        {
            cKunoichi kunoichi = ParamManager.Player.Kunoichi;
            if (this.m_Kunoichi != null)
            {
                if (this.m_Kunoichi != kunoichi)
                {
                    cKunoichi prev = this.m_Kunoichi;
                    this.m_Kunoichi = kunoichi;
                    cPlayer player = ParamManager.Player;
                    // Fades the current kunoichi out before loading the new one. Afterwards the
                    // actor and the new mark atlas load together.
                    yield return this.FadeKunoichi(0f);
                    ArrayList corList = new ArrayList();
                    cCoroutine.Pool(this.LoadKunoichi(player.Kunoichi, showActor, entry), corList, false);
                    cCoroutine.Pool(player.Kunoichi.loadMarkAtlas(false), corList, false);
                    while (cCoroutine.Run(corList, 50))
                    {
                        yield return null;
                    }
                    // The old mark atlas is freed only once the new one is loaded. The kunoichi
                    // then fades back in.
                    prev.releaseMarkAtlas();
                    yield return this.FadeKunoichi(1f);
                }
            }
        }

        public bool CheckChangeKunoichi()
        {
            // Compares IDs, while ChangeKunoichi compares object references.
            return (this.m_Kunoichi.ID != base.ParamManager.Player.Kunoichi.ID);
        }

        private IEnumerator FadeKunoichi(float alpha)
        {
            float time = 0f;
            while (time < FadeTime)
            {
                time += Time.deltaTime;
                // Lerps from 1-alpha to alpha, so 0 fades out and 1 fades in. For example, fading
                // in halfway through 0.3 s gives 0.5. The last frame can overshoot t, and Lerp
                // clamps it.
                this.m_Map.SetKunoichiAlpha(Mathf.Lerp(1f - alpha, alpha, time / FadeTime));
                yield return null;
            }
            // Sets the exact target, since the loop can end on a value short of it.
            this.m_Map.SetKunoichiAlpha(alpha);
        }

        /// <summary>
        /// Adds one directional light under the Detail3D root, lit only for that layer. The
        /// environment is read on every call and applied only when the light is created.
        /// </summary>
        private void InitializeLayer()
        {
            eLayer layer = eLayer.Detail3D;
            GameObject root = cUtility.GetRoot(layer, true);
            Camera rootCamera = cUtility.GetRootCamera(layer, true);
            this.m_ActorDetailCamera = rootCamera;
            // Found by name, so repeated calls, once per LoadKunoichi, do not add a second light.
            Transform child = root.transform.Find("light");
            this.m_Env = GameManager.ParamManager.UIEnvironmentTable.@get(eUIEnvironment.P00_Common_StoryMode);
            if (child == null)
            {
                GameObject gObj = new GameObject("light");
                Light light = gObj.AddComponent<Light>();
                gObj.name = "light";
                CSTransform.SetParentNoChangeLocalTransform(gObj, root, true);
                light.type = LightType.Directional;
                // The light reaches only objects on the layer whose name matches the Detail3D enum
                // name.
                light.cullingMask = LayerMask.GetMask(new string[] { layer.ToString() });
                light.transform.position = ActorLightPosition;
                this.m_Env.apply(light);
            }
        }

        private void DeleteKunoichiActor()
        {
            if (this.m_KunoichiActor != null)
            {
                UnityEngine.Object.Destroy(this.m_KunoichiActor.gameObject);
                this.m_KunoichiActor = null;
            }
        }

        public override System.Collections.IEnumerator Exec()
        {
            // Waits until the scene manager allows Exec to start.
            while (!base.ExecWait)
            {
                yield return null;
            }
            // Map mode is set before any server wait, so the actor renders into the map texture
            // from the start.
            this.setupActorCamera(true);
            yield return ParamManager.GameServer.getTowerParam();
            yield return ParamManager.loadOpenedTowerData();
            // Deck data is fetched only once, until AreDecksSynced is reset elsewhere.
            if (!ParamManager.Player.TowerMember.AreDecksSynced)
            {
                yield return ParamManager.GameServer.getTowerDeck();
                ParamManager.Player.TowerMember.AreDecksSynced = true;
            }
            cTower tower = ParamManager.Tower;
            if (!tower.IsOpened)
            {
                // A closed tower clears tower status and leaves for home. The rest of Exec is
                // skipped.
                cTower.CheckAndClearStatus();
                base.SceneManager.NextScene("HomeMain");
            }
            else
            {
                yield return this.playSound();
                while (true)
                {
                    // Leaves the loop only after a full pass finds every controller in
                    // m_PrefabList initialized.
                    bool end = true;
                    List<aPrefabController>.Enumerator enumerator = this.m_PrefabList.GetEnumerator();
                    try
                    {
                        while (enumerator.MoveNext())
                        {
                            aPrefabController prefabController = enumerator.Current;
                            if (!prefabController.IsInitialize)
                            {
                                end = false;
                            }
                        }
                    }
                    finally
                    {
                        enumerator.Dispose();
                    }
                    if (end)
                    {
                        break;
                    }
                }
                // Main receives the other controllers and callbacks into this scene, so it can
                // switch the camera mode and swap or fade the kunoichi.
                cPrefabControllerTowerUITowerMain.CreateParam param = new cPrefabControllerTowerUITowerMain.CreateParam {
                    main = this.m_Main,
                    map = this.m_Map,
                    common = this.m_Common,
                    top = this.m_Top,
                    entry = this.m_Entry,
                    setCamera = new Action<bool>(this.setupActorCamera),
                    checkChangeKunoichiFunc = new Func<bool>(this.CheckChangeKunoichi),
                    changeKunoichiFunc = new Func<bool, bool, IEnumerator>(this.ChangeKunoichi),
                    fadeKunoichiActor = new Func<float, IEnumerator>(this.FadeKunoichi)
                };
                ArrayList coroutineList = new ArrayList();
                // Building main and loading the current kunoichi's mark atlas run together.
                cCoroutine.Pool(this.m_Main.Create(param, this.m_FloorInfo), coroutineList, false);
                cCoroutine.Pool(GameManager.ParamManager.Player.Kunoichi.loadMarkAtlas(false), coroutineList, false);
                while (cCoroutine.Run(coroutineList, 50))
                {
                    yield return null;
                }
                string nextSceneName = "HomeMain";
                bool startEntry = false;
                // Coming back from kunoichi detail starts in entry unless the last visit ended on
                // the top state. Any other arrival starts with entry off.
                if (!string.IsNullOrEmpty(SceneManager.GetValue("fromKunoichiDetail", false)))
                {
                    startEntry = !m_LastStateIsTop;
                }
                yield return this.m_Main.Execute(startEntry);
                m_LastStateIsTop = this.m_Main.LastStateIsTop;
                ParamManager.Player.RecoveryQuestDeck();
                if (!string.IsNullOrEmpty(this.m_Main.NextScene))
                {
                    nextSceneName = this.m_Main.NextScene;
                    // A "BattleMain?" destination needs the server to start a tower run. A non-OK
                    // response sends the player home instead.
                    if (nextSceneName.StartsWith("BattleMain?"))
                    {
                        cGameServer server = GameManager.ParamManager.GameServer;
                        yield return server.startTower();
                        if (server.ResponseCode != cGameServer.eResponseCode.OK)
                        {
                            nextSceneName = "HomeMain";
                        }
                        // Both field asset caches start loading without being awaited, and they
                        // start even after a failed startTower.
                        cGameManager.StartCoroutine(cFieldAssetCacheFromHome.@get().load(base.ResourceManager));
                        cGameManager.StartCoroutine(cFieldAssetCache.@get().load(base.ResourceManager, null));
                    }
                }
                // Any destination containing "BattleMain" stops all BGM, home BGM included. For
                // example, "HomeMain" only stops the reserved BGM.
                yield return this.stopSound(nextSceneName.IndexOf("BattleMain") != -1);
                GameManager.ParamManager.Player.Kunoichi.releaseMarkAtlas();
                // Leaving for a non-battle scene, including after a failed startTower, resets the
                // deck and clears tower status.
                if (!nextSceneName.StartsWith("BattleMain"))
                {
                    ParamManager.Player.Deck.initializeParam(true);
                    cTower.CheckAndClearStatus();
                }
                Camera camera = cUtility.GetRootCamera(eLayer.Detail3D, true);
                if (camera != null)
                {
                    // The texture is detached from the camera before it is released.
                    camera.targetTexture = null;
                }
                this.m_RenderTexture.Release();
                this.m_RenderTexture = null;
                base.SceneManager.NextScene(nextSceneName);
            }
        }

        public override IEnumerator Load()
        {
            // 768 by 768 pixels, with a 16-bit depth buffer, ARGB32. It is created before the load
            // wait so it exists when the map is built.
            this.m_RenderTexture = new RenderTexture(0x300, 0x300, 0x10, RenderTextureFormat.ARGB32);
            GenericUI.ShowLoading(true);
            GameManager.ParamManager.Player.RecoveryQuestDeck();
            while (!base.LoadWait)
            {
                yield return null;
            }
            cAssetBundle bundle = base.ResourceManager.LoadDirectory("UI/Tower", false, false);
            while (bundle.IsLoading)
            {
                yield return null;
            }
            // These names must match the bundle's asset names. Each is fetched by name below.
            string[] loadList = new string[] { "UITowerMap", "UITowerMain", "UITowerCommon", "UITowerTop", "UITowerEntry", "UIFloorInfo" };
            bundle.LoadAssetAsync(loadList);
            while (bundle.IsLoadingAssets)
            {
                yield return null;
            }
            ArrayList coroutineList = new ArrayList();
            // A root is created only if it does not exist yet. Both creations run together.
            if (cUtility.GetRoot(eLayer.Detail3D, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(eLayer.Detail3D), coroutineList, false);
            }
            if (cUtility.GetRoot(eLayer.UI_Over, true) == null)
            {
                cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), coroutineList, false);
            }
            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }
            this.m_Main = new cPrefabControllerTowerUITowerMain(this);
            base.ResourceManager.InstantiatePrefabUI(bundle.GetObjectFromName("UITowerMain"), this.m_Main, eLayer.UI_Over, string.Empty);
            // The map gets the render texture the actor camera draws into in map mode. It sits on
            // the UI layer, while the other controllers sit on UI_Over.
            this.m_Map = new cPrefabControllerTowerUITowerMap(this, this.m_RenderTexture);
            base.ResourceManager.InstantiatePrefabUI(bundle.GetObjectFromName("UITowerMap"), this.m_Map, eLayer.UI, string.Empty);
            this.m_Common = new cPrefabControllerTowerUITowerCommon(this);
            base.ResourceManager.InstantiatePrefabUI(bundle.GetObjectFromName("UITowerCommon"), this.m_Common, eLayer.UI_Over, string.Empty);
            this.m_Top = new cPrefabControllerTowerUITowerTop(this);
            base.ResourceManager.InstantiatePrefabUI(bundle.GetObjectFromName("UITowerTop"), this.m_Top, eLayer.UI_Over, string.Empty);
            this.m_Entry = new cPrefabControllerTowerUITowerEntry(this);
            base.ResourceManager.InstantiatePrefabUI(bundle.GetObjectFromName("UITowerEntry"), this.m_Entry, eLayer.UI_Over, string.Empty);
            // Kept as a raw asset and handed to main's Create in Exec, not instantiated here.
            this.m_FloorInfo = bundle.GetObjectFromName("UIFloorInfo");
            bundle.Unload(false);
            coroutineList = new ArrayList();
            this.m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
            // Without a player kunoichi no actor is loaded, and ChangeKunoichi will later do
            // nothing.
            if (this.m_Kunoichi != null)
            {
                cCoroutine.Pool(this.LoadKunoichi(this.m_Kunoichi, true, false), coroutineList, false);
            }
            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }
            // Filled only after every controller is built, just before LoadEnd lets Exec proceed.
            this.m_PrefabList.Add(this.m_Main);
            this.m_PrefabList.Add(this.m_Map);
            this.m_PrefabList.Add(this.m_Top);
            this.m_PrefabList.Add(this.m_Common);
            this.m_PrefabList.Add(this.m_Entry);
            base.LoadEnd();
            GenericUI.ShowLoading(false);
        }

        /// <summary>
        /// Loads a heroine actor and replaces any existing one. It takes its rim and outline
        /// settings from m_Env, which InitializeLayer sets.
        /// </summary>
        public IEnumerator LoadKunoichi(cKunoichi kunoichi, bool showActor = true, bool entry = false)
        {
            // Must run first, because the rim and outline settings below read m_Env.
            this.InitializeLayer();
            cAssetBundle bundle = base.ResourceManager.Load(kunoichi.Data.ActorPathFromSkin(eKunoichiSkinUsed.InHome, false), false);
            while (bundle.IsLoading)
            {
                yield return null;
            }
            // The old actor is destroyed only after the new bundle finishes loading, so it stays
            // visible meanwhile.
            this.DeleteKunoichiActor();
            cMbActorControllerHomeKunoichi actor = (cMbActorControllerHomeKunoichi) base.ResourceManager.InstantiatePrefabActor(bundle.Object, cResourceManager.eActorScene.Home, null, "Home.cMbActorControllerHomeKunoichi", this, eLayer.Detail3D, "Kunoichi", kunoichi.Scale);
            // A temporary spot at z 5 while related resources load. The final position below moves
            // it back to z 0.
            actor.Object.transform.localPosition = new Vector3(1f, 0f, 5f);
            actor.LoadRelatedResource(eActorCommonSetting.Home);
            while (actor.IsLoading)
            {
                yield return null;
            }
            // Waits one extra frame after the actor finishes loading before the bundle is
            // unloaded.
            yield return null;
            bundle.Unload(false);
            actor.setRimLightParam(this.m_Env.RimColor, this.m_Env.RimPower);
            actor.setOutlineParam(this.m_Env.OutlineColor, this.m_Env.OutlinePower);
            // Entry places the actor at x 1.32, otherwise at x 1. Both face -13 degrees about y.
            if (entry)
            {
                actor.Object.transform.localPosition = new Vector3(1.32f, 0f, 0f);
            }
            else
            {
                actor.Object.transform.localPosition = new Vector3(1f, 0f, 0f);
            }
            actor.Object.transform.localRotation = Quaternion.Euler(0f, -13f, 0f);
            this.m_KunoichiActor = actor;
            actor.Show();
            // The actor is shown before the map marker updates. If showActor is false, it is
            // hidden only afterwards.
            yield return this.m_Map.UpdateMarkder(kunoichi.ID);
            if (!showActor)
            {
                actor.Hide();
            }
        }

        private IEnumerator playSound()
        {
            // Home BGM is started if absent, and the tower cue sheet is loaded only when it is not
            // already loaded.
            if (!cSceneControllerHomeMain.hasHomeBgm())
            {
                yield return cSceneControllerHomeMain.PlayHomeBgm(true);
            }
            if(!SoundManager.HasCueSheet(BgmName))
                yield return cGameManager.GetInstance().SoundManager.LoadCueSheet(BgmName, false);
            cGameManager.GetInstance().SoundManager.PlayBGM(BgmName, true, string.Empty, string.Empty);
        }

        private IEnumerator stopSound(bool all)
        {
            // With all set, every BGM is stopped and the home BGM is stopped too after waiting for
            // the last BGM to end. Otherwise only the reserved BGM stops and the home BGM keeps
            // running. The tower cue sheet is released in both cases.
            if (all)
            {
                cGameManager.GetInstance().SoundManager.StopBGMAll();
                while (cGameManager.GetInstance().SoundManager.IsPlayLastBGM)
                {
                    yield return null;
                }
            }
            else
            {
                cGameManager.GetInstance().SoundManager.StopBGMReserved();
            }
            cGameManager.GetInstance().SoundManager.ReleaseCueSheet(BgmName);
            if (all)
            {
                yield return cSceneControllerHomeMain.StopHomeBgm(true);
            }
        }

        /// <summary>
        /// Does nothing until InitializeLayer has stored the Detail3D camera.
        /// </summary>
        private void setupActorCamera(bool map)
        {
            if (this.m_ActorDetailCamera != null)
            {
                Camera camera = this.m_ActorDetailCamera;
                if (map)
                {
                    // Map mode clears to the skybox and renders into m_RenderTexture with the YH_
                    // pose and a base FOV of 18.
                    camera.clearFlags = CameraClearFlags.Skybox;
                    camera.transform.position = YH_ActorCameraPosition;
                    // Rotation is reset before Rotate, so repeated calls do not add up the
                    // 180-degree turn.
                    camera.transform.rotation = Quaternion.identity;
                    camera.transform.Rotate(YH_ActorCameraEulerAngle);
                    camera.targetTexture = this.m_RenderTexture;
                    // The camera must carry a cMb3DAdjustVerticalAspect component. FOV goes
                    // through it rather than the camera.
                    camera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = YH_ActorCameraFieldOfView;
                }
                else
                {
                    // Non-map mode clears only depth and draws straight to the screen with a base
                    // FOV of 15.
                    camera.clearFlags = CameraClearFlags.Depth;
                    camera.transform.position = ActorCameraPosition;
                    camera.transform.rotation = Quaternion.identity;
                    camera.transform.Rotate(ActorCameraEulerAngle);
                    camera.targetTexture = null;
                    camera.gameObject.GetComponent<cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
                }
                // Both modes share the same clip planes.
                camera.nearClipPlane = ActorCameraNearClip;
                camera.farClipPlane = ActorCameraFarClip;
            }
        }

        public override void Update()
        {
            // The base Update runs only once ExecWait allows Exec to start.
            if (base.ExecWait)
            {
                base.Update();
            }
        }
    }
}
