/*
 * Static helpers for finding GameObjects by name or slash path, walking hierarchies up or down
 * with a callback, locating or loading per-layer root objects named after eLayer members, and
 * forcing camera depth, clear flags and NGUI event masks to the per-layer values in cLayer. Roots
 * are found through GetRoot, and their cameras through the supervisor's cache or a global search.
 * InitFixedCameraClearFlagsSub walks every root, applies the tables, picks the lowest-depth layer
 * to clear to black, records it on the manager and re-enables UICameras in sorted order. Two
 * static ArrayLists are reused between calls, and a counter pairs DisableSleep with EnableSleep.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using Samurai.App;
using Samurai.ThreeD;
using Samurai.UI;

namespace Samurai
{
    public static class cUtility
    {
        /// <summary>
        /// 指定したオブジェクトを基点にして子オブジェクトを再帰的に処理を行う処理用デリゲート
        /// </summary>
        public delegate void dFuncGameObjectRecursiveProcess(GameObject obj);

        /// <summary>
        /// アニメーションを上位オブジェクトから再帰的に処理を行う処理用デリゲート
        /// </summary>
        public delegate void dFuncInOutAnimationRecursiveProcessFromParent(aMbUIInOutAnimation anim);

        /// <summary>
        /// リストデータからメンバ情報を取得を行う処理用デリゲート
        /// </summary>
        public delegate T1 dRemoveListGetMember<T0, T1>(T0 data);

        /// <summary>
        /// コンポーネントを検索後、そのコンポーネントの取り扱いを設定する処理用デリゲート
        /// </summary>
        public delegate void dSearchIndexAndSetupComponentProcess<T>(T component);

        /// <summary>
        /// Reused buffer for the UICameras found during one camera setup pass; it is cleared at the
        /// start of each pass rather than reallocated.
        /// </summary>
        private static System.Collections.ArrayList g_InitFixedCameraClearFlagsSub_uiCameraList = new System.Collections.ArrayList();
        /// <summary>
        /// Reused buffer for GetCameraAll. The returned array is a fresh copy, so callers keep
        /// their result after the next call.
        /// </summary>
        private static System.Collections.ArrayList g_GetCameraAll_cameras = new System.Collections.ArrayList();

        /// <summary>
        /// パスを元に対象のオブジェクトを探し、存在しなければnullを返す
        /// </summary>
        public static GameObject SearchObjectFromNameFromPath(string name, GameObject gameObject, bool first = true)
        {
            // Splits a path such as "A/B/C"; a path with a single segment becomes a plain name
            // search.
            string[] names = name.Split('/');

            if (names.Length == 1)
            {
                // The outermost call accepts a match anywhere, gameObject itself included. Nested
                // calls (first false) want only descendants, and they prefer a direct child found
                // by Transform.Find before a deeper search.
                if (first) return CSTransform.SearchObjectFromName(gameObject, name);
                Transform child = gameObject.transform.Find(name);
                if (child != null) return child.gameObject;
                return CSTransform.SearchObjectChildFromName(gameObject, name);
            }

            // Every object named after the first segment is a candidate, since names need not be
            // unique. The rest of the path is rejoined, so "A/B/C" gives candidates named A and
            // the remaining path "B/C".
            var objects = SearchObjectsFromName(names[0], gameObject);
            name = string.Empty;
            for (int i = 1; i < names.Length; i++)
            {
                if (name != string.Empty) name += "/";
                name += names[i];
            }

            foreach (GameObject obj in objects)
            {
                // A match is accepted only if its own name and its ancestors' names, read upward
                // for as many segments as remain, spell the remaining path. For "B/C",
                // GetParentName(found, 2) must be "B/C", so a C found under some other parent is
                // rejected and the next candidate is tried.
                GameObject tmp_obj = SearchObjectFromNameFromPath(name, obj, false);
                string tmp_str = GetParentName(tmp_obj, names.Length - 1);

                if (tmp_obj != null && name == tmp_str) return tmp_obj;
            }
            // null when no candidate leads to a matching name chain.
            return null;
        }

        /// <summary>
        /// 指定オブジェクトのルート(一番親)から何世代離れているかを取得する
        /// </summary>
        public static int GetRootLength(GameObject root_obj, GameObject obj)
        {
            // Counts parent steps from obj up to root_obj, so equal objects give 0. If root_obj is
            // never reached, the loop stops only when GetParent yields null.
            int length = 0;
            while (obj != null && root_obj != obj)
            {
                obj = obj.GetParent();
                length++;
            }

            return length;
        }
        
        /// <summary>
        /// 指定オブジェクトから指定した世代までのオブジェクト名を取得し、1つの文字列にして返す
        /// </summary>
        public static string GetParentName(GameObject obj, int length)
        {
            // Builds the name path upward: for C under B under A with length 2 the result is
            // "B/C". Once obj becomes null the remaining iterations add nothing, so the path can
            // hold fewer names than length.
            string str = string.Empty;
            for (int i = 0; i < length; i++)
            {
                if (obj != null)
                {
                    str = str != string.Empty ? obj.name + "/" + str : obj.name;
                    obj = obj.GetParent();
                }
            }

            return str;
        }

        /// <summary>
        /// 対象オブジェクト配下から同名のオブジェクトを検索し、存在しなければnullを返す
        /// </summary>
        public static GameObject SearchObjectFromName(string name, GameObject obj)
        {
            // Depth-first pre-order search that returns the first match, checking obj itself
            // before its children in sibling order.
            if (obj.name == name) return obj;
            return SearchObjectChildFromName(name, obj);
        }

        /// <summary>
        /// 対象オブジェクト配下から同名のオブジェクトを検索し、存在しなければnullを返す
        /// </summary>
        public static GameObject SearchObjectChildFromName(string name, GameObject obj)
        {
            // Because this recursion goes through SearchObjectFromName, each child is checked
            // before its own children and before later siblings.
            foreach (Transform child in obj.transform)
            {
                GameObject result = SearchObjectFromName(name, child.gameObject);
                if (result != null) return result;
            }

            return null;
        }
        
        /// <summary>
        /// 対象オブジェクト配下から同名のオブジェクトを全て検索し、報告する。
        /// </summary>
        public static GameObject[] SearchObjectsFromName(string name, GameObject obj)
        {
            // Collects every match in pre-order, obj itself included; an empty array is returned
            // when nothing matches.
            ArrayList array = new ArrayList();

            if (obj.name == name) array.Add(obj);
            
            foreach (Transform child in obj.transform)
            {
                var objects = SearchObjectsFromName(name, child.gameObject);
                foreach (var chld in objects)
                    array.Add(chld);
            }

            return (GameObject[])array.ToArray(typeof(GameObject));
        }

        /// <summary>
        /// ゲームオブジェクト、及びその子オブジェクトのレイヤーを変更する
        /// </summary>
        public static void ChangeLayerWishChildren(GameObject obj, eLayer layer)
        {
            // Sets the Unity layer number to the eLayer value, so eLayer members must be valid
            // layer indices (0 to 31). Every descendant, active or not, is changed as well.
            obj.layer = (int)layer;

            foreach (Transform child in obj.transform)
            {
                ChangeLayerWishChildren(child.gameObject, layer);
            }
        }

        /// <summary>
        /// ゲームオブジェクト、及びその子オブジェクトのレイヤーを変更する
        /// </summary>
        /// <param name="obj">検索対象</param>
        /// <param name="layer">変更するレイヤー</param>
        public static void ChangeLayerWishChildren(GameObject obj, int layer)
        {
            obj.layer = layer;

            foreach (Transform child in obj.transform)
            {
                ChangeLayerWishChildren(child.gameObject, layer);
            }
        }

        /// <summary>
        /// 指定オブジェクトから子階層へ再帰的にアニメーションの処理を行う
        /// </summary>
        public static void InOutAnimationRecursiveProcessFromParent(GameObject obj, dFuncInOutAnimationRecursiveProcessFromParent func)
        {
            // Calls func for the animation component on obj before those on its descendants. An
            // object without one is passed over, but its children are still visited.
            aMbUIInOutAnimation anim = obj.GetComponent<aMbUIInOutAnimation>();
            if (anim != null) func(anim);

            foreach (Transform child in obj.transform)
            {
                InOutAnimationRecursiveProcessFromParent(child.gameObject, func);
            }
        }

        /// <summary>
        /// 子階層から再帰処理でラムダで処理を行う
        /// </summary>
        public static void GameObjectRecursiveProcessFromChildren(GameObject obj, dFuncGameObjectRecursiveProcess func)
        {
            // Walks upward: obj first, then each ancestor up to the scene root, so func sees the
            // deepest object first.
            if (obj != null) func(obj);
            if (obj.transform.parent != null) GameObjectRecursiveProcessFromChildren(obj.transform.parent.gameObject, func);
        }

        /// <summary>
        /// 親階層から再帰処理でラムダで処理を行う
        /// </summary>
        public static void GameObjectRecursiveProcessFromParent(GameObject obj, dFuncGameObjectRecursiveProcess func)
        {
            // Pre-order walk downward: obj before its children, with each subtree finished before
            // the next sibling starts.
            if (obj != null) func(obj);

            foreach (Transform child in obj.transform)
            {
                GameObjectRecursiveProcessFromParent(child.gameObject, func);
            }
        }

        /// <summary>
        /// 非同期版親階層から再帰処理でラムダで処理を行う
        /// </summary>
        public static IEnumerator GameObjectRecursiveProcessFromParentAsync(GameObject obj, dFuncGameObjectRecursiveProcess func)
        {
            // Must run as a coroutine. Nested walks are driven inline through MoveNext so their
            // yields pass straight through to the caller.
            if (obj != null) func(obj);

            foreach (Transform child in obj.transform)
            {
                // Unity's overloaded null check treats destroyed objects as null, so a child
                // destroyed while the walk was paused is skipped.
                if (child && child != null && child.gameObject && child.gameObject != null)
                {
                    var inm = GameObjectRecursiveProcessFromParentAsync(child.gameObject, func);
                    while (inm.MoveNext())
                    {
                        yield return inm.Current;
                    }
                }

                // When the shared slicer's isYield is set, the walk waits one frame before the
                // next child, which can spread a large hierarchy over several frames.
                if (cYieldSlicer.globalSlicer.isYield)
                {
                    yield return null;
                }
            }
        }

        /// <summary>
        /// 親階層から再帰処理でラムダで処理を行い、指定の条件を受けた時点で、 trueを返し、処理を終了する。 存在しない場合はfalseで終わる
        /// </summary>
        public static bool GameObjectRecursiveProcessFromParentFast(GameObject obj, System.Func<GameObject, bool> func)
        {
            // Stops at the first object, in pre-order, for which func returns true, so later
            // objects are never passed to func.
            if (obj != null && func(obj)) return true;

            foreach (Transform child in obj.transform)
            {
                if (GameObjectRecursiveProcessFromParentFast(child.gameObject, func)) return true;
            }

            return false;
        }

        /// <summary>
        /// 対象のルートオブジェクトを取得する
        /// </summary>
        public static GameObject GetRoot(eLayer layer, bool findAll = true)
        {
            // Generic and GenericUIEffect3D roots come from the game manager's GenericUI first.
            // GenericUIEffect3D falls back to GenericUI.RootObject when its own root is missing,
            // and only when neither is set does the name search below run.
            cGameManager gameManager = null;

            // シーンよりもGenericUIを優先して取得する
            if(layer == eLayer.Generic || layer == eLayer.GenericUIEffect3D)
            {
                gameManager = cGameManager.GetInstance();

                if(gameManager != null && gameManager.GenericUI != null)
                {
                    // GenericUIEffect3D の場合は専用カメラを使うように(cGenericUITemplate.Effect3DRootObject)
                    if(layer == eLayer.GenericUIEffect3D && gameManager.GenericUI.Effect3DRootObject != null)
                    {
                        return gameManager.GenericUI.Effect3DRootObject;
                    }
                    else if(gameManager.GenericUI.RootObject != null)
                    {
                        return gameManager.GenericUI.RootObject;
                    }
                }
            }

            cSceneManager sceneManager = cSceneManager.GetInstance();

            //==================
            // Scene読み込み中の対策
            string root_name = GetRootName(layer);
            // While more than one scene is loaded, only the active scene's top-level objects are
            // searched, by the name from GetRootName (for example "UI Root" for eLayer.UI). With
            // findAll false, a miss there returns null instead of falling through to the global
            // search.
            if (sceneManager != null && SceneManager.sceneCount > 1)
            {
                Scene activeScene = SceneManager.GetActiveScene();
                GameObject[] rootGameObjects = activeScene.GetRootGameObjects();
                foreach (GameObject obj in rootGameObjects)
                {
                    if (obj.name == root_name) return obj;
                }
                if (!findAll) return null;
            }
            //==================

            return GameObject.Find(root_name);
        }

        /// <summary>
        /// 対象のルートオブジェクトを生成する
        /// </summary>
        public static IEnumerator CreateRoot(eLayer layer)
        {
            // Must run as a coroutine. The prefab path is built from the root name, for example
            // "UI/Generic/UI Root" for eLayer.UI, and the method polls IsLoading once per frame
            // until the load finishes.
            cResourceManager rm = cResourceManager.GetInstance();
            cAssetBundle ab = rm.Load("UI/Generic/" + GetRootName(layer), false);

            while (ab.IsLoading)
            {
                yield return null;
            }

            Object res = ab.Object;

            if (res != null)
            {
                GameObject new_obj = UnityEngine.Object.Instantiate(res) as GameObject;
                // A child named "Camera" on the new root is registered with the supervisor for
                // this layer through SetLayerByCamera.
                if(cMbSupervisor.GetInstance() != null)
                {
                    Transform camTrans = new_obj.transform.Find("Camera");
                    if(camTrans != null)
                    {
                        Camera cam = camTrans.gameObject.GetComponent<Camera>();
                        cMbSupervisor.GetInstance().SetLayerByCamera(cam, layer);
                    }
                }

                // オブジェクト名を与えるのはBuildでどうしても必要なとき
                // Cloneが付かないようにして上げる
                new_obj.name = res.name;

                // NoDisp roots get no camera adjustment. For any other layer, the manager
                // refreshes its layer cameras, and then this layer's camera gets its table values;
                // when no camera is found, FixedCameraClearFlags receives null and rescans every
                // camera.
                if(layer != eLayer.NoDisp)
                {
                    var gm = cGameManager.GetInstance();
                    if (gm != null)
                    {
                        gm.Mb.UpdateLayerByCamera();
                    }
                    FixedCameraClearFlags(GetRootCamera(layer));
                }
            }

            // The bundle is unloaded whether or not an object was loaded.
            ab.Unload(false);
        }

        /// <summary>
        /// 対象のルートカメラを取得する
        /// ルートオブジェクト以下、すべての子要素からカメラを取得
        /// </summary>
        /// <param name="layer">指定のレイヤー</param>
        /// <param name="usedFind">Resources.FindObjectsOfTypeAllを使用しても取得する場合はtrueにすること</param>
        public static Camera GetRootCamera(eLayer layer, bool usedFind = true)
        {
            // The supervisor's cache is tried first. Only on a miss, and only when usedFind is
            // true, does the costly global search run.
            if(cMbSupervisor.GetInstance() != null)
            {
                Camera cacheCamera = cMbSupervisor.GetInstance().GetLayerByCamera(layer, false);
                if(cacheCamera != null)
                {
                    return cacheCamera;
                }
            }

            // 子要素までほじくるには負荷がでかいので
            if (usedFind)
            {
                // FindObjectsOfTypeAll also returns inactive objects and loaded assets. activeSelf
                // checks only the camera object's own flag, so a camera under an inactive parent
                // can still be returned. The first match in the returned order wins.
                Camera[] cams = Resources.FindObjectsOfTypeAll<Camera>();
                foreach (Camera cam in cams)
                {
                    if (cam.gameObject.activeSelf && cam.gameObject.layer == (int)layer)
                    {
                        return cam;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 対象のルートカメラを取得する
        /// ルートオブジェクト以下、すべての子要素からカメラを取得
        /// </summary>
        public static Camera GetRootCameraInHierarchy(eLayer layer)
        {
            // Works like GetRootCamera, except that the cache is asked with true, the fallback
            // search always runs, and only cameras active in the hierarchy are accepted.
            if (cMbSupervisor.GetInstance() != null)
            {
                Camera cacheCamera = cMbSupervisor.GetInstance().GetLayerByCamera(layer, true);
                if (cacheCamera != null)
                {
                    return cacheCamera;
                }
            }

            Camera[] cams = Resources.FindObjectsOfTypeAll<Camera>();
            foreach (Camera cam in cams)
            {
                if (cam.gameObject.activeInHierarchy && cam.gameObject.layer == (int)layer)
                {
                    return cam;
                }
            }
            return null;
        }

        /// <summary>
        /// 対象レイヤーのルート名を作成し吐き出す
        /// </summary>
        public static string GetRootName(eLayer layer)
        {
            // Root objects are named after the enum member plus " Root", so eLayer.UI gives "UI
            // Root". A value with no member name gives just " Root".
            return System.Enum.GetName(typeof(eLayer), layer) + " Root";
        }

        /// <summary>
        /// 対象レイヤーのルートオブジェクトに配置を行う。
        /// </summary>
        public static bool SetAnchorRoot(eLayer layer, GameObject obj)
        {
            return SetAnchor(GetRootName(layer), obj);
        }

        /// <summary>
        /// 指定パスで配置を行う。
        /// </summary>
        public static bool SetAnchor(string path, GameObject obj)
        {
            // GameObject.Find returns only active objects. A UIAnchor takes priority and yields
            // true. Otherwise a UIWidget is anchored to the found object but the result is still
            // false, as it is when the path or both components are missing.
            GameObject parent_obj = GameObject.Find(path);

            UIAnchor anchor = obj.GetComponent<UIAnchor>();
            if (anchor != null && parent_obj != null)
            {
                anchor.container = parent_obj;
                return true;
            }

            UIWidget widget = obj.GetComponent<UIWidget>();
            if (widget != null && parent_obj != null)
            {
                widget.SetAnchor(parent_obj);
            }

            return false;
        }

        /// <summary>
        /// 対象レイヤーのルートオブジェクトを検索し、パスを指定した場合、検索を行う。
        /// </summary>
        public static GameObject FindGameObject(eLayer layer, string path = "")
        {
            // An empty path returns the layer root itself; otherwise the path is looked up below
            // the root, as in "UI Root/path".
            if (path != string.Empty)
            {
                return GameObject.Find(GetRootName(layer) + "/" + path);
            }
            else
            {
                return GameObject.Find(GetRootName(layer));
            }
        }

        /// <summary>
        /// バトルカメラを生成する
        /// </summary>
        public static void CreateBattleCamera(eBattleDemoCamType type, GameObject cameraObject, GameObject parentObject, string CameraNamePreffix, out GameObject obj, out GameObject c_obj)
        {
            // Builds CameraNode under parentObject, the camera clone under CameraNode and an empty
            // Target beside the clone. The clone's name uses parentObject's name and its parent's
            // name, so parentObject must have a parent; with the prefix "Cam" under A/B the name
            // is "Cam_A_B".
            c_obj = new GameObject("CameraNode");
            c_obj.SetParentNoChangeLocalTransform(parentObject);

            obj = GameObject.Instantiate(cameraObject) as GameObject;
            obj.name = CameraNamePreffix + "_" + parentObject.GetParent().name + "_" + parentObject.name;
            obj.SetParent(c_obj);

            cMbBattleCamera cam_mb = obj.AddComponent<cMbBattleCamera>();
            cam_mb.type = type;

            GameObject t_obj = new GameObject("Target");
            t_obj.SetParentNoChangeLocalTransform(c_obj);
        }

        /// <summary>
        /// シーン上のManagerを取得する
        /// </summary>
        public static aMbManager GetManager()
        {
            // Lookup order is the supervisor, then the first manager in
            // cResourceManager.ManagerList, then a global search that includes inactive objects.
            // The result is null only when all three fail.
            if (cMbSupervisor.GetInstance() != null)
            {
                // cGameManagerの検索にResources.FindObjectOfTypeAllを使ってるのでめっちゃ読み込みが重くなる
                // 常駐してるはずなので、回避する
                return cMbSupervisor.GetInstance();
            }
            else
            {
                List<aMbManager> ManagerList = cResourceManager.ManagerList;
                if (ManagerList.Count > 0)
                {
                    return ManagerList[0];
                }
                else
                {
                    aMbManager[] managers = Resources.FindObjectsOfTypeAll<aMbManager>();
                    if (managers.Length > 0) return managers[0];
                }
            }

            return null;
        }

        /// <summary>
        /// With a camera list, func receives only the cameras whose layer equals obj's layer,
        /// wherever they sit in the scene. Without a list, func visits obj's whole hierarchy.
        /// </summary>
        static private void InitFixedCameraClearFlagsProcess(GameObject obj, Camera[] cams, dFuncGameObjectRecursiveProcess func)
        {
            if (cams != null)
            {
                foreach (Camera cam in cams)
                {
                    if (cam != null && obj.layer == cam.gameObject.layer)
                    {
                        func(cam.gameObject);
                    }
                }
            }
            else
            {
                GameObjectRecursiveProcessFromParent(obj, func);
            }
        }

        /// <summary>
        /// サブシーンを考慮しない、特殊対応。 カメラを頂点処理
        /// </summary>
        static private void InitFixedCameraClearFlagsSub(Camera[] cams, GameObject subSeek, eLayer subLayer)
        {
            // Tracks the smallest table depth among layers where a camera was handled, and
            // Action3D is kept when no camera is found. Because the comparison is strict, the
            // first layer in enum order wins a tie.
            float cam_depth = float.MaxValue;
            eLayer minCameraLayer = eLayer.Action3D;

            // Collects the UICameras found during the pass in the shared buffer, which is cleared
            // first so earlier passes leave nothing behind.
            System.Collections.ArrayList uiCameraList = g_InitFixedCameraClearFlagsSub_uiCameraList;
            uiCameraList.Clear(); 

            eLayer[] layers = (eLayer[])System.Enum.GetValues(typeof(eLayer));
            foreach (eLayer l in layers)
            {
                // Table values are read for every eLayer value before the root check, so each
                // member needs entries in both cLayer tables even if its root is absent.
                GameObject root = GetRoot(l);
                int i = (int)l;

                int _setting_cam_depth = (int)cLayer.CAMERA_DEPTH[i];
                UnityEngine.CameraClearFlags _clear_flag = (UnityEngine.CameraClearFlags)(int)cLayer.CAMERA_CLEAR_FLAG[i];

                if (root != null)
                {
                    // Every camera found gets its layer's table depth and clear flag. With cameras
                    // under the Effect3D (19) and UI (40) roots, for example, minCameraLayer ends
                    // as Effect3D.
                    InitFixedCameraClearFlagsProcess(root, cams, delegate (GameObject o)
                    {
                        Camera c = o.GetComponent<Camera>();
                        if (c != null)
                        {
                            if (cam_depth > _setting_cam_depth)
                            {
                                cam_depth = _setting_cam_depth;
                                minCameraLayer = l;
                            }
                            c.depth = _setting_cam_depth;
                            c.clearFlags = _clear_flag;
                        }

                        UICamera cUI = o.GetComponent<UICamera>();
                        if (cUI != null)
                        {
                            uiCameraList.Add(cUI);
                        }
                    });
                }
            }

            // サブシーンの頂点設定
            if (subSeek != null)
            {
                // The extra subtree is handled after all layer roots, using subLayer's table
                // values, so its cameras end with those settings even if a root pass already set
                // them. The subtree can also become the lowest layer.
                int i = (int)subLayer;

                int _setting_cam_depth = (int)cLayer.CAMERA_DEPTH[i];
                UnityEngine.CameraClearFlags _clear_flag = (UnityEngine.CameraClearFlags)(int)cLayer.CAMERA_CLEAR_FLAG[i];

                InitFixedCameraClearFlagsProcess(subSeek, cams, delegate (GameObject o)
                {
                    Camera c = o.GetComponent<Camera>();
                    if (c != null)
                    {
                        if (cam_depth > _setting_cam_depth)
                        {
                            cam_depth = _setting_cam_depth;
                            minCameraLayer = subLayer;
                        }
                        c.depth = _setting_cam_depth;
                        c.clearFlags = _clear_flag;
                    }

                    UICamera cUI = o.GetComponent<UICamera>();
                    if (cUI != null)
                    {
                        uiCameraList.Add(cUI);
                    }
                });
            }

            // 最底辺レイヤーのカメラの背景色を黒に設定。
            GameObject r;
            // The camera of the lowest-depth layer clears to solid black, replacing the table flag
            // set above.
            r = GetRoot(minCameraLayer);
            InitFixedCameraClearFlagsProcess(r, cams, delegate (GameObject o)
            {
                Camera c = o.GetComponent<Camera>();
                if (c != null)
                {
                    c.clearFlags = CameraClearFlags.SolidColor;
                    c.backgroundColor = Color.black;
                }
            });

            // 最底辺レイヤーを設定
            aMbManager mb = cUtility.GetManager();
            // The manager records the lowest layer so that FixedCameraClearFlags can later treat a
            // single camera the same way without a full rescan.
            mb.minLayer = minCameraLayer;

            // 描画順に合わせてツリー構造の上から並び替える
            cUICameraReverserClass comp = new cUICameraReverserClass();
            // Sorting uses cUICameraReverserClass before any UICamera is touched, and the two
            // loops below depend on that order.
            uiCameraList.Sort(comp);

            // UICameraを一旦無効にし、イベント受信マスクを設定する。※順番依存のため。
            foreach (UICamera o in uiCameraList)
            {
                // Each UICamera is disabled and limited to receiving events only from its own
                // layer; a camera on layer 5, for example, gets mask 32. All are disabled before
                // any is re-enabled, so enabling them in sorted order decides their final
                // sequence.
                o.enabled = false;

                int mask = LayerMask.GetMask(new string[]{LayerMask.LayerToName(o.gameObject.layer)});
                o.eventReceiverMask = mask;
            }

            // UICameraを有効にする。※順番依存のため。
            foreach (UICamera o in uiCameraList)
            {
                o.enabled = true;
            }
        }

        /// <summary>
        /// 描画カメラをレイヤーに合わせて強制的に変更する。
        /// ダウンロードコンテンツなどの差し込み対応の為
        /// </summary>
        static public void InitFixedCameraClearFlags(GameObject subSeek = null, eLayer subLayer = eLayer.UI)
        {
            // Runs a full pass that walks each root's hierarchy; subSeek, when given, is set up as
            // subLayer.
            InitFixedCameraClearFlagsSub(null, subSeek, subLayer);
        }

        /// <summary>
        /// 描画カメラをレイヤーに合わせて強制的に変更する。
        /// ダウンロードコンテンツなどの差し込み対応の為
        /// 最低層レイヤーのカメラの捜索を行わない
        /// </summary>
        static public void InitFixedCameraClearFlags(Camera[] cameras)
        {
            // With an explicit list, only those cameras are adjusted, matched to roots by layer,
            // and no extra subtree is processed.
            InitFixedCameraClearFlagsSub(cameras, null, eLayer.UI);
        }


        /// <summary>
        /// 指定カメラの描画設定をレイヤーに合わせて変更する
        /// </summary>
        static public void FixedCameraClearFlags(Camera cam = null)
        {
            // Without a camera, or while the manager's initMinLayer is false, a full pass runs
            // instead.
            aMbManager mb = cUtility.GetManager();

            if (cam == null || !mb.initMinLayer)
            {
                InitFixedCameraClearFlags();
            }
            else
            {
                eLayer minCameraLayer = mb.minLayer;
                int i = (int)minCameraLayer;

                // The tables are indexed by the camera's Unity layer number, which matches eLayer
                // because layers are assigned from eLayer values. A camera on the recorded lowest
                // layer clears to black as in the full pass, any other camera gets the table flag,
                // and both get the table depth.
                int _setting_cam_depth = (int)cLayer.CAMERA_DEPTH[cam.gameObject.layer];
                UnityEngine.CameraClearFlags _clear_flag = (UnityEngine.CameraClearFlags)(int)cLayer.CAMERA_CLEAR_FLAG[cam.gameObject.layer];

                if (cam.gameObject.layer == i)
                {
                    cam.clearFlags = CameraClearFlags.SolidColor;
                    cam.backgroundColor = Color.black;
                }
                else
                {
                    cam.clearFlags = _clear_flag;
                }

                cam.depth = _setting_cam_depth;
            }
        }

        /// <summary>
        /// シーン上全てのカメラを取得する
        /// </summary>
        public static Camera[] GetCameraAll()
        {
            // Every root per eLayer is walked and all Camera components under it are collected in
            // pre-order. A root returned for more than one layer has its cameras listed more than
            // once.
            System.Collections.ArrayList cameras = g_GetCameraAll_cameras;
            cameras.Clear();

            eLayer[] layers = (eLayer[])System.Enum.GetValues(typeof(eLayer));
            foreach (eLayer l in layers)
            {
                GameObject root = GetRoot(l);
                if (root != null)
                {
                    GameObjectRecursiveProcessFromParent(root, delegate (GameObject o)
                    {
                        Camera c = o.GetComponent<Camera>();
                        if (c != null)
                        {
                            cameras.Add(c);
                        }
                    });
                }
            }

            return (Camera[])cameras.ToArray(typeof(Camera));
        }

        /// <summary>
        /// コンポーネントを検索後、上限の中でコンポーネントの取り扱いを設定する
        /// </summary>
        public static void searchIndexAndSetupComponent<T>(this cMbUIControlIndexer indexer, string node, dSearchIndexAndSetupComponentProcess<T> process) where T : MonoBehaviour
        {
            // process runs only when the indexer returns an object for node and that object
            // carries a T; otherwise nothing happens.
            GameObject tmp = indexer.getGameObject(node);

            if (tmp != null)
            {
                T comp = tmp.GetComponent<T>();

                if (comp != null)
                {
                    process(comp);
                }
            }
        }

        /// <summary>
        /// 現在のSceneがBattleMainか調べる
        /// </summary>
        public static bool isBattleScene()
        {
            // True only when the active scene is named BattleMain; another loaded scene with that
            // name does not count.
            if (SceneManager.GetActiveScene().name == "BattleMain")
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Number of DisableSleep calls not yet matched by EnableSleep.
        /// </summary>
        private static int s_SleepCounter = 0;

        /// <summary>
        /// スリープ状態を許可
        /// </summary>
        public static void EnableSleep()
        {
            // Two DisableSleep calls followed by one EnableSleep leave the count at 1 and the
            // screen still awake; the second EnableSleep reaches 0 and restores the system
            // setting. Extra EnableSleep calls at 0 are ignored, so the count never goes negative.
            if (s_SleepCounter <= 0) return;            // カウントが0以下で直前に不用意な呼び出しは出来ない

            s_SleepCounter--;
            if (s_SleepCounter == 0)
            {
                Screen.sleepTimeout = SleepTimeout.SystemSetting;
            }
        }

        /// <summary>
        /// スリープ状態を禁止
        /// </summary>
        public static void DisableSleep()
        {
            // Every call raises the count, even when the timeout is already NeverSleep.
            s_SleepCounter++;
            if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
            {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public static void ResetSleep()
        {
            // Drops all pending DisableSleep calls at once, so later EnableSleep calls are ignored
            // until DisableSleep is called again.
            s_SleepCounter = 0;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        /// <summary>
        /// GCの修正対応 スコア送信を行う
        /// </summary>
        public static void RequestLeaderboardExp(int value)
        {
            // Sends value to the leaderboard with the fixed id through the cMbGameCenter instance.
            cMbGameCenter.GetInstance().RequestLeaderboard("LEADERBOARD_EXP_ID_PLACEHOLDER", value);
        }

        /// <summary>
        /// プロファイルの差異書き換え用のラップ処理
        /// </summary>
        public static void WrappingProfile(string label, System.Action callback)
        {
            // callback runs once, synchronously, before this method returns.
            callback();
        }

        /// <summary>
        /// シーンジャンプ出来るか判定を行う
        /// </summary>
        public static bool IsSceneJump(string sceneName)
        {
            // Only the three listed scenes are gated, and any other name is allowed. HomeSmith
            // with an OpenLevel of 5 is refused at player level 4 and allowed at level 5.
            cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;

            var openLevelList = new Dictionary<string, int>
            {
                {"HomeSmith", paramManager.Smith.OpenLevel},
                {"HomeStore", paramManager.Store.OpenLevel},
                {"HomeMarket", paramManager.Market.OpenLevel},
            };

            if (openLevelList.ContainsKey(sceneName) == false)
            {
                return true;
            }

            return openLevelList[sceneName] <= paramManager.Player.Level;
        }
    }
}
