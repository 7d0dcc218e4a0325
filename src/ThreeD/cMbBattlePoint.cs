/*
 * Owns every camera under a 3D battle scene's root and decides which one renders, as a singleton
 * reached through GetInstance. Awake scans the hierarchy once. It wraps the entire, fixation,
 * global, free and FBX cameras, gives each a copy of the light template, clones a followup camera
 * onto each battle point node, and then starts on entire camera 0. Callers switch views through
 * the SetActive methods, which turn cameras off through NoneActiveCameraAll before enabling one.
 * The moveGlobalCamera family stores a target pose that Update eases the global camera toward,
 * frame by frame. The free camera orbits a fixed point under touch drags and is copied into the
 * global camera each frame, and LateUpdate mirrors the active camera onto the event root camera.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace Samurai.ThreeD
{
    [AddComponentMenu("Samurai/3D/Battle Point")]
    public class cMbBattlePoint : aMb
    {
        /// <summary>
        /// Default duration in seconds for global camera moves started through
        /// moveGlobalCameraTransform and moveGlobalCameraTransformToPosition.
        /// </summary>
        private const float c_GlobalCameraMoveSecMax = 0.5f;
        /// <summary>
        /// Also used as the length of the free camera's blend after a yaw snap on touch release.
        /// </summary>
        private const float c_GlobalCameraMoveLastEntireSecMax = 0.25f;

        /// <summary>プラチナバグだいぶ後半に判明したバトルシーン3Dの侍アニメ常時リセット問題解消処理のためのノードオブジェクトの名前</summary>
        private const string BATTLE_POINT_ANIMATOR_NODE_NAME = "AnimatorDummy";

        /// <summary>
        /// Set by the first Awake to run. Any later instance destroys its own GameObject, so
        /// GetInstance keeps returning the first one.
        /// </summary>
        static private cMbBattlePoint g_instance;

        /// <summary>
        /// World position that SetSamuraiCenterPosition puts each player samurai and the kunoichi
        /// at.
        /// </summary>
        private static readonly Vector3 SamuraiCenterPosition = new Vector3(0.0f, 0.0f, -4.55f);

        /// <summary>
        /// Local rotations for the one-on-one layout. Players keep no rotation and face along +z,
        /// while enemies are turned 180 degrees about y to face them.
        /// </summary>
        static readonly Quaternion samuraiRot = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
        static readonly Quaternion enemyRot = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));

        // カメラの変更処理
        //---------------------
        private class cBattlePointCameraChangeProcess
        {
            /// <summary>
            /// The owner's GetInstanceID, the key that RemoveCameraChangeProcess matches on.
            /// </summary>
            public int instanceId;
            public dBattlePointCameraChangeProcess process;
            public cBattlePointCameraChangeProcess(int _instanceId, dBattlePointCameraChangeProcess _process)
            {
                instanceId = _instanceId;
                process = _process;
            }
        }
        /// <summary>
        /// Called with the Unity Camera of each newly assigned non-null active camera.
        /// </summary>
        public delegate void dBattlePointCameraChangeProcess(Camera cam);
        /// <summary>
        /// Run in list order by the ActiveCamera setter. Places that assign m_ActiveCamera directly
        /// skip these callbacks.
        /// </summary>
        private List<cBattlePointCameraChangeProcess> m_CameraChangeProcess = new List<cBattlePointCameraChangeProcess>();

        //----------------------

        private GameObject m_FBXCameraRoot;  // FBXカメラのルート
        private cCamera m_FBXCamera;    // FBXカメラ

        /// <summary>
        /// Order follows the hierarchy traversal in Awake. That order is the index used by
        /// SetActiveEntireCamera, the setLastEntireCameraIndex ranges and
        /// SamuraiNodeNameFactorTable.
        /// </summary>
        private List<cCamera> m_entireCamera = new List<cCamera>(); // エンティアカメラ
        /// <summary>
        /// A single Unity camera shared by every node. Each node's fixationCamera points at it, and
        /// the fixation SetActive methods wrap it in a new cCamera on each call.
        /// </summary>
        private Camera m_fixationTargetCamera;  // 固定アニメーション可能カメラ
        private cCamera m_GlobalCamera; // グローバルカメラ

        /// <summary>
        /// Seconds elapsed in the current global move; moveGlobalCamera clamps it to the move
        /// length.
        /// </summary>
        private float m_GlobalCameraMoveSec;
        private float m_GlobalCameraMoveSecMax;
        /// <summary>
        /// Set by moveGlobalCameraTransform. Cleared when the elapsed time reaches the move length,
        /// or by copyFreeCameraToGlobalCamera.
        /// </summary>
        private bool m_MoveGlobalCamera;    // グローバルカメラ移動フラグ
        private Vector3 m_MoveTargetPosition;   // グローバルカメラ移動ターゲット：ポジション
        private Quaternion m_MoveTargetRotation;    // グローバルカメラ移動ターゲット：ローテーション

        private float m_MoveTargetFieldOfView;  // グローバルカメラ移動ターゲット：フィールド
        /// <summary>
        /// Fraction of the way from the default position to the target at which the move ends. A
        /// value of 0.2 stops a fifth of the way; 0 leaves the position where it was.
        /// </summary>
        private float m_MoveTargetPositionRate = 1.0f;  // グローバルカメラ移動ターゲット：ポジションレート
        private float m_MoveTargetRotationRate = 1.0f;  // グローバルカメラ移動ターゲット：ローテーションレート
        private bool m_FreeCameraMode;                  // 自由視点カメラモードフラグ
        private cCamera m_FreeCamera = null;            // 自由視点カメラ
        /// <summary>
        /// Orbit center in the free camera's local space. UpdateFreeCameraParam places the camera
        /// m_FreeCameraRadius away from it, turned by pitch and yaw, looking at it.
        /// </summary>
        [SerializeField] private Vector3 m_FreeCameraTarget = new Vector3(0, 1, 1.5f);  // 自由視点カメラ：ターゲット
        [SerializeField] private float m_FreeCameraRadius = 13.5f;      // 自由視点カメラ：半径
        [SerializeField] private float m_FreeCameraPitchInit = -10.0f;  // 初期ピッチ角
        [SerializeField] private float m_FreeCameraYawInit = 180.0f;    // 初期ヨー角
        [SerializeField] private float m_FreeCameraPitchMin = -30.0f;   // ピッチ角の下限値
        [SerializeField] private float m_FreeCameraPitchMax = 0.0f;     // ピッチ角の上限値
        /// <summary>
        /// Yaw band in degrees that a released drag snaps out of, together with its mirror band
        /// from 360-max to 360-min. With 30 and 100, yaws inside (30,100) and (260,330) snap to an
        /// edge.
        /// </summary>
        [SerializeField] private float m_FreeCameraYawSnapMin = 30.0f;  // ヨー角の前方スナップ下限値
        [SerializeField] private float m_FreeCameraYawSnapMax = 100.0f; // ヨー角の前方スナップ上限値
        private float m_FreeCameraPitch;                                // ピッチ角
        private float m_FreeCameraYaw;                                  // ヨー角
        private UI.cMbUIControlButton m_FreeCameraTouch;                // 自由視点カメラモード時のタッチエリアボタン
        private bool m_FreeCameraTouchFlag;                             // 自由視点カメラモード時のタッチ有効フラグ
        private Vector2 m_FreeCameraTouchStart = new Vector2();         // 自由視点カメラモード時のタッチ開始位置
        private Vector2 m_FreeCameraTouchNow = new Vector2();           // 自由視点カメラモード時の現在のタッチ位置
        /// <summary>
        /// Blend length in seconds from the saved original pose to the orbit pose. A value of 0
        /// means no blend is running and touch input drives the camera.
        /// </summary>
        private float m_FreeCameraDelayMax;                             // 自由視点カメラとゲームのカメラを切り替える間の時間
        private float m_FreeCameraDelayCount;                           // 同上のカウント
        private Vector3 m_FreeCameraOriginalPosition;                   // 自由視点カメラモードに入る時点でのカメラのポジション
        private Quaternion m_FreeCameraOriginalRotation;                // 自由視点カメラモードに入る時点でのカメラのローテーション

        /// <summary>
        /// Indexed by the digit that ends each player object's name. Filled by
        /// calcDefaultPositionListPlayer and read by resetDefaultPositionPlayer and by the
        /// kunoichi-aware moveGlobalCameraToEntire.
        /// </summary>
        private Vector3[] m_DefaultPositionListPlayer = null;

        private cCamera m_ActiveCamera;             // 現在アクティブなカメラ
        private cMbBattlePointNode m_ActiveNode;    // 現在アクティブなノード
        private int m_LastEntireCameraIndex;        // 最後に使用されたエンティアカメラのインデックス
        /// <summary>
        /// The starting value 8 lies inside the 6 to 10 fixed range that setLastEntireCameraIndex
        /// records here, so SetActiveLastSamuraiEntireCamera has a usable index before any camera
        /// is remembered.
        /// </summary>
        private int m_LastSamuraiEntireCameraIndex = 8;

        /// <summary>
        /// Intensity wanted for all directional lights. Update reapplies the light settings
        /// whenever this differs from m_DefaultLightIntensity.
        /// </summary>
        private float m_LightIntensityControl = 1.0f;
        private Color m_DefaultLightColor;
        private float m_DefaultLightIntensity;

        /// <summary>
        /// Easing used by moveGlobalCamera, reset to EaseInOut when a move ends.
        /// </summary>
        private eCameraMoveType m_cameraMoveType;

        public event System.Action editorRepaint;

        /// <summary>
        /// Receives the current stack trace through promptCallstack. The camera-switching and move
        /// methods call promptCallstack after each change.
        /// </summary>
        public event System.Action<string> editorRepaintAndPromptCallstack;

        public static cMbBattlePoint GetInstance()
        {
            return g_instance;
        }

        /// <summary>
        /// Raised from LateUpdate every frame and after the kunoichi-aware move. Does nothing while
        /// no handler is attached.
        /// </summary>
        private void repaint()
        {
            if (editorRepaint != null)
            {
                editorRepaint();
            }
        }

        private void promptCallstack()
        {
            if (editorRepaintAndPromptCallstack != null)
            {
                editorRepaintAndPromptCallstack(StackTraceUtility.ExtractStackTrace());
            }
        }

        // 一体、カメラアニメーションが完了するまで、処理を止めるのに使用。
        bool m_AllAttackFinishCutIn = false;
        public bool AllAttackFinishCutIn
        {
            get
            {
                return m_AllAttackFinishCutIn;
            }
            set
            {
                m_AllAttackFinishCutIn = value;
            }
        }
       

        /// <summary>
        /// Pairs a node GameObject with its cMbBattlePointNode, as collected by NodeProcess.
        /// </summary>
        public class cNode
        {
            public GameObject obj;
            public cMbBattlePointNode node;
        }

        //---------------

        private delegate void dNodeProcess(GameObject o, cMbBattlePointNode node);

        /// <summary>
        /// Runs func over every battle point node. The first call walks the whole hierarchy and
        /// keeps objects that have a cMbBattlePointNode but no Camera, caching them in m_NodeList
        /// while calling func on each. Later calls walk only the cache, so nodes created after the
        /// first call are never visited.
        /// </summary>
        private void NodeProcess(dNodeProcess func)
        {
            if (m_NodeList == null)
            {
                m_NodeList = new List<cNode>();
                cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
                {
                    cMbBattlePointNode node = o.GetComponent<cMbBattlePointNode>();
                    if ((o.GetComponent<Camera>() == null) && (node != null))
                    {
                        m_NodeList.Add(new cNode { obj = o, node = node });
                        func(o, node);
                    }
                });
            }
            else
            {
                m_NodeList.ForEach((cNode n) =>
               {
                   func(n.obj, n.node);
               });
            }
        }

        private List<cNode> m_NodeList;     // 戦闘点ノードの一覧
        public List<cNode> NodeList
        {
            get
            {
                if (m_NodeList == null)
                {
                    // A no-op pass is enough to build the cache when no NodeProcess call has run
                    // yet.
                    NodeProcess((GameObject o, cMbBattlePointNode n) => { });
                }
                return m_NodeList;
            }
        }

        /// <summary>
        /// Filled in Awake with the cMbBattleCamera added to each entire camera. Fixation, global,
        /// free, FBX and followup cameras also receive one but are not listed here.
        /// </summary>
        private List<cMbBattleCamera> m_BattleCameraList = null;
        public List<cMbBattleCamera> BattleCameraList
        {
            get
            {
                return m_BattleCameraList;
            }
        }

        public cMbBattlePointNode ActiveNode
        {
            get
            {
                return m_ActiveNode;
            }
            set
            {
                m_ActiveNode = value;
            }
        }
        public cCamera ActiveCamera
        {
            get
            {
                return m_ActiveCamera;
            }
            set
            {
                // Assigning a non-null camera runs every registered change process with that
                // camera's Unity Camera; assigning null runs none.
                m_ActiveCamera = value;

                // カメラの変更処理呼び出し
                //---------------------
                if (m_ActiveCamera != null)
                {
                    m_CameraChangeProcess.ForEach((cBattlePointCameraChangeProcess p) =>
                    {
                        p.process(m_ActiveCamera.camera);
                    });
                }
                //-----------------------
            }
        }
        public int LastEntireCameraIndex
        {
            get { return m_LastEntireCameraIndex; }
        }
        public int LastSamuraiEntireCameraIndex
        {
            get { return m_LastSamuraiEntireCameraIndex; }
        }
        public bool MoveGlobalCamera
        {
            get
            {
                // True only while the global camera is the active one and a move is running.
                if (m_GlobalCamera != ActiveCamera) return false;
                // With rate control on, the move also counts as over once moveRateControllEnd
                // accepts the progress elapsed / (secRate * max). For max 0.5 and secRate 2, 0.5
                // seconds elapsed gives a progress of 0.5.
                if (m_cameraSettings != null && m_cameraSettings.moveRateControlEnable)
                {
                    return m_MoveGlobalCamera && !m_cameraSettings.moveRateControllEnd(m_GlobalCameraMoveSec / (m_cameraSettings.moveRateControllSecRate * m_GlobalCameraMoveSecMax));
                }
                return m_MoveGlobalCamera;
            }
        }

        /// <summary>
        /// Registers process under mb's instance ID. If a camera is already active, process runs on
        /// it at once, so the caller is not left waiting for the next switch.
        /// </summary>
        public void AddCameraChangeProcess(MonoBehaviour mb, dBattlePointCameraChangeProcess process)
        {
            m_CameraChangeProcess.Add(new cBattlePointCameraChangeProcess(mb.GetInstanceID(), process));
            if (m_ActiveCamera != null)
            {
                process(m_ActiveCamera.camera);
            }
        }

        /// <summary>
        /// Removes only the first entry registered by mb; if mb registered more than once, the
        /// other entries stay.
        /// </summary>
        public void RemoveCameraChangeProcess(MonoBehaviour mb)
        {
            cBattlePointCameraChangeProcess target = null;
            foreach (var p in m_CameraChangeProcess)
            {
                if (p.instanceId == mb.GetInstanceID())
                {
                    target = p;
                    break;
                }
            }
            if (target != null)
            {
                m_CameraChangeProcess.Remove(target);
            }
        }

        public float LightIntensityControl
        {
            get { return m_LightIntensityControl; }
            set { m_LightIntensityControl = value; }
        }

        /// <summary>
        /// Set when the normal attack and normal magic demo moves start, and cleared by
        /// stopCameraTransform.
        /// </summary>
        public bool isCancelMoveGlobalCameraToEnemyEntire { get; set; }
        public float FreeCameraPitch { get { return m_FreeCameraPitch; } }
        public float FreeCameraYaw { get { return m_FreeCameraYaw; } }
        public UI.cMbUIControlButton FreeCameraTouchButton
        {
            get { return m_FreeCameraTouch; }
            set { m_FreeCameraTouch = value; }
        }

        public bool FreeCameraMode
        {
            get
            {
                return m_FreeCameraMode;
            }

            set
            {
                // Turning the mode off resets the touch button and drops any drag in progress.
                // Turning it on switches nothing until SetActiveGlobalCamera is next called.
                m_FreeCameraMode = value;
                if (value == false)
                {
                    if (m_FreeCameraTouch != null)
                    {
                        m_FreeCameraTouch.Reset();
                    }
                    m_FreeCameraTouchFlag = false;
                }
            }
        }
        public bool ActiveCameraIsFreeCamera
        {
            get
            {
                return m_ActiveCamera == m_FreeCamera;
            }
        }

        GameObject m_TargetAllEnemy;
        GameObject m_TargetAllPlayer;

        cMbBattlePointCameraSettings m_cameraSettings = null;

        /// <summary>
        /// Scratch list shared by the layout methods, each of which clears it before filling it.
        /// </summary>
        private ArrayList m_temp_list = new ArrayList();

        /// <summary>
        /// Maps each samurai node name to four entire camera indices.
        /// moveGlobalCameraSamuraiNodeName picks one of them by casting the camera type to an int
        /// column.
        /// </summary>
        private readonly Dictionary<string, int[]> SamuraiNodeNameFactorTable;

        public cMbBattlePoint()
        {
            SamuraiNodeNameFactorTable = new Dictionary<string, int[]>()
            {
                {"Samurai0", new[]{1,6,21,25}},
                {"Samurai1", new[]{2,7,22,26}},
                {"Samurai2", new[]{3,8,23,27}},
                {"Samurai3", new[]{4,9,24,28}},
                {"Samurai4", new[]{5,10,0,0}},

            };
        }
        
        /// <summary>
        /// Ranges checked by setLastEntireCameraIndex. Indices 1 to 11 are remembered as the last
        /// entire camera, and those from 6 to 10 also as the last samurai entire camera.
        /// </summary>
        private const int SamuraiEntireCameraStart = 1;
        private const int SamuraiEntireCameraEnd = 11;
        private const int SamuraiEntireWholeCameraStart = 1;
        private const int SamuraiEntireWholeCameraEnd = 5;
        private const int SamuraiEntireFixedCameraStart = 6;
        private const int SamuraiEntireFixedCameraEnd = 10;
        private const int SamuraiEntireZoomCameraStart = 21;
        private const int SamuraiEntireZoomCameraEnd = 24;
        
        private const int KunoichiEntireCameraPositionStart = 12;
        private const int KunoichiEntireCameraPositionEnd = 14;

        // ライトを複製して指定オブジェクトの子に付ける
        private void AddLight(GameObject lightObject, GameObject distObject)
        {
            // Clones the light template under distObject and moves the clone to distObject's
            // position. The clone's local rotation is set to the template's world rotation, so
            // every camera carries the light at the same angle relative to itself. Nothing happens
            // when there is no template.
            if (lightObject != null)
            {
                GameObject light = GameObject.Instantiate(lightObject.gameObject);
                Quaternion rotation = light.transform.rotation;
                light.name = lightObject.name;
                CSTransform.SetParent(light, distObject, true);
                light.transform.position = distObject.transform.position;
                light.transform.localRotation = rotation;
            }
        }

        public override void Awake()
        {
            // A second instance logs, destroys its own object and stops, leaving the first
            // instance's cameras as they were.
            if (g_instance != null)
            {
                Debug.LogWarning("BattlePoint is Singleton!");
                Destroy(gameObject);
                return;
            }
            g_instance = this;


            // カメラ分調査
            //------------------------
            m_entireCamera.Clear();

            // まずライトを探して後で合せて使用する
            GameObject lightObject = null;
            // The lambda overwrites lightObject on each match, so the last object with a Light in
            // traversal order becomes the template.
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
                {
                    if (o.GetComponent<Light>() != null)
                    {
                        lightObject = o;
                    }
                });

            // BattleCamera　の生成

            m_BattleCameraList = new List<cMbBattleCamera>();
            // Each object whose name starts with EntireCamera gets the light, motion blur, a
            // cCamera wrapper appended to m_entireCamera and a cMbBattleCamera of type Entire. The
            // append order here fixes every entire camera index used elsewhere.
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
                {
                    if (o.name.StartsWith("EntireCamera"))
                    {
                        // ライトをつけて、モーションブラーを付与する
                        AddLight(lightObject, o);
                        AddComponentMotionBlur(o);

                        m_entireCamera.Add(new cCamera(o.GetComponent<Camera>()));
                        var cam = o.AddComponent<cMbBattleCamera>();
                        m_BattleCameraList.Add(cam);
                        cam.type = eBattleDemoCamType.Entire;

                    }
                });

            // Exact-name scans for the single fixation, global, free and FBX cameras. If a name
            // appears twice, the later object in the traversal overwrites the field.
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
            {
                if (o.name == "FixationCamera")
                {
                    // ライトをつけて、モーションブラーを付与する
                    AddLight(lightObject, o);
                    AddComponentMotionBlur(o);

                    m_fixationTargetCamera = o.GetComponent<Camera>();

                    // BattleCamera
                    var cam = o.AddComponent<cMbBattleCamera>();
                    cam.type = eBattleDemoCamType.Fixation;
                }
            });

            // The global camera gets an Entire-type cMbBattleCamera, and its vertical aspect
            // adjuster, when present, runs once here.
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
            {
                if (o.name == "GlobalCamera")
                {
                    // ライトをつけて、モーションブラーを付与する
                    AddLight(lightObject, o);
                    AddComponentMotionBlur(o);

                    m_GlobalCamera = new cCamera(o.GetComponent<Camera>());

                    // BattleCamera　のこっそり貼り付け
                    var cam = o.AddComponent<cMbBattleCamera>();
                    cam.type = eBattleDemoCamType.Entire;

                    // 縦方向の視野角強制調整
                    cMb3DAdjustVerticalAspect aspectAdjust = o.GetComponent<cMb3DAdjustVerticalAspect>();
                    if (aspectAdjust != null)
                    {
                        aspectAdjust.Adjust();
                    }
                }
            });

            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
            {
                if (o.name == "FreeCamera")
                {
                    // ライトをつけて、モーションブラーを付与する
                    AddLight(lightObject, o);
                    AddComponentMotionBlur(o);

                    m_FreeCamera = new cCamera(o.GetComponent<Camera>());

                    // BattleCameraのこっそり貼り付け
                    var cam = o.AddComponent<cMbBattleCamera>();
                    cam.type = eBattleDemoCamType.Entire;
                    // 縦方向の視野角強制調整
                    cMb3DAdjustVerticalAspect aspectAdjust = o.GetComponent<cMb3DAdjustVerticalAspect>();
                    if (aspectAdjust != null)
                    {
                        aspectAdjust.Adjust();
                    }
                }
            });

            // The FBX camera's parent becomes m_FBXCameraRoot, the object that
            // SetPositionFBXCamera, SetRotationFBXCamera and SetScaleFBXCamera move.
            cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
            {
                if (o.name == "FBXCamera")
                {
                    // ライトをつけて、モーションブラーを付与する
                    AddLight(lightObject, o);
                    AddComponentMotionBlur(o);

                    m_FBXCamera = new cCamera(o.GetComponent<Camera>());

                    // BattleCameraのこっそり貼り付け
                    var cam = o.AddComponent<cMbBattleCamera>();
                    cam.type = eBattleDemoCamType.FBX;

                    // ルート取得
                    m_FBXCameraRoot = CSTransform.GetParent(o);
                }
            });

            //------------------------

            if (Application.isPlaying)
            {
                // フォローアップカメラの取得と設定
                Camera followupTargetCamera = null;
                // In play mode the FollowupCamera object is a template. Each node gets a
                // CameraNode child that holds a clone named after the node's parent and the node,
                // plus a Target child. The node is handed its followup camera, the shared fixation
                // camera and CameraNode as its target.
                cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
                {
                    if (o.name == "FollowupCamera")
                    {
                        // ライトをつけて、モーションブラーを付与する
                        AddLight(lightObject, o);
                        AddComponentMotionBlur(o);

                        followupTargetCamera = o.GetComponent<Camera>();
                    }
                });
                if (followupTargetCamera != null)
                {
                    NodeProcess((GameObject o, cMbBattlePointNode node) =>
                        {
                            var node_obj = new GameObject("CameraNode");
                            CSTransform.SetParentNoChangeLocalTransform(node_obj, o, true);
                            var camera_obj = GameObject.Instantiate(followupTargetCamera.gameObject);
                            camera_obj.name = "FollowupCamera_" + CSTransform.GetParent(o).name + "_" + o.name;
                            CSTransform.SetParent(camera_obj, node_obj, true);
                            var cam = camera_obj.AddComponent<cMbBattleCamera>();
                            cam.type = eBattleDemoCamType.Followup;

                            var target_obj = new GameObject("Target");
                            CSTransform.SetParentNoChangeLocalTransform(target_obj, node_obj, true);


                            node.followupCamera = camera_obj.GetComponent<Camera>();
                            node.fixationCamera = m_fixationTargetCamera;
                            node.target = node_obj;
                        });

                    // The template is destroyed after cloning, and so is the light template. In
                    // edit mode both stay, and NoneActiveCameraAll deactivates the followup
                    // template instead.
                    GameObject.Destroy(followupTargetCamera.gameObject);
                }
                if(lightObject != null)
                {
                    GameObject.Destroy(lightObject);
                }
            }

            //カメラセットアップ

            calcDefaultPositionListPlayer();

            //---------------------

            // プラチナバグだいぶ後半に判明
            // バトルシーン3Dで、開始から侍・巫女のアニメが常時リセットされてしまう問題の対策として、
            // 戦闘点ノードごとにアニメーター用のノードを生成しておく。
            GameObject shyasetup = this.gameObject;
            // Every object with a cMbBattlePointNode, camera objects included, gets an
            // AnimatorDummy child with its own Animator, kept on node.AnimatorNode.
            // bindAnimatorController later assigns a controller to all of these.
            cUtility.GameObjectRecursiveProcessFromParent(shyasetup, (GameObject obj) =>
            {
                cMbBattlePointNode node = obj.GetComponent<cMbBattlePointNode>();
                if (node != null)
                {
                    GameObject AnimatorNodeObj = new GameObject(BATTLE_POINT_ANIMATOR_NODE_NAME);

                    CSTransform.SetParentNoChangeLocalTransform(AnimatorNodeObj, obj, true);

                    Animator animator = AnimatorNodeObj.AddComponent<Animator>();

                    //AddComponentしたこのコンポーネントの参照保持も忘れずに 他処理から使うので（＝シアセットアップの結果）
                    node.AnimatorNode = animator;
                }
            });
            //---------------------

            NoneActiveCameraAll();
            // Has to follow the scans above. NoneActiveCameraAll returns early when no fixation
            // camera was found and otherwise dereferences the global, free and FBX wrappers.
            SetActiveEntireCamera(0);

            // 全魔力ターゲットCACHE
            m_TargetAllEnemy = GameObject.Find("Enemy0/all_target_base");
            // GameObject.Find searches the whole scene, not just this hierarchy. Both all-target
            // objects start hidden; showTargetAllEnemy and showTargetAllPlayer later reveal one at
            // a time.
            m_TargetAllPlayer = GameObject.Find("Player/all_target_base");
            if (m_TargetAllEnemy != null)
            {
                CSTransform.SetSafeActive(m_TargetAllEnemy, false);
            }

            if (m_TargetAllPlayer != null)
            {
                CSTransform.SetSafeActive(m_TargetAllPlayer, false);
            }

            // Starts the free camera at its serialized initial angles, the same values
            // InitFreeCamera restores.
            enabled = true;

            // 自由視点カメラセットアップ
            m_FreeCameraPitch = m_FreeCameraPitchInit;
            m_FreeCameraYaw = m_FreeCameraYawInit;
        }


        public void calcDefaultPositionListPlayer()
        {
            // Records the world position of each player object under the Player child. Only names
            // that start with Samurai or equal Kunoichi, and whose last character parses as a
            // digit, are stored. The digit picks the slot through t, which holds each name's index
            // in pname, so Samurai3 lands in slot 3.
            string[] pname = { "Samurai0/Samurai0", "Samurai1/Samurai1", "Samurai2/Samurai2", "Samurai3/Samurai3", "Kunoichi/Kunoichi" };
            int[] t ={Array.IndexOf(pname, "Samurai0/Samurai0"),
                Array.IndexOf(pname, "Samurai1/Samurai1"),
                Array.IndexOf(pname, "Samurai2/Samurai2"),
                Array.IndexOf(pname, "Samurai3/Samurai3"),
                Array.IndexOf(pname, "Kunoichi/Kunoichi")
            };
            var player = CSTransform.SearchObjectChildFromName(gameObject,"Player");
            // A fresh five-slot array on each call, so slots for absent players hold Vector3.zero.
            m_DefaultPositionListPlayer = new Vector3[5];
            if (player != null)
            {

                cUtility.GameObjectRecursiveProcessFromParent(player, (GameObject o) =>
                {

                    if (o.name.StartsWith("Samurai") || o.name == "Kunoichi")
                    {
                        int slot;
                        string numstr = o.name.Substring(o.name.Length - 1);
                        if (int.TryParse(numstr, out slot))
                        {
                            m_DefaultPositionListPlayer[t[slot]] = o.transform.position;
                        }
                    }
                });
            }
        }

        public void resetDefaultPositionPlayer()
        {
            // Moves Player/Samurai0 through Player/Samurai4 back to their stored positions,
            // skipping any name HasTargetNode cannot resolve. The loop index is both the name
            // digit and the slot.
            for (int i = 0; i < m_DefaultPositionListPlayer.Length; i++)
            {
                var s_str = "Player/" + "Samurai" + i;
                if (HasTargetNode(s_str))
                {
                    var ss = GetTargetNode("Player/" + "Samurai" + i);
                    ss.transform.position = m_DefaultPositionListPlayer[i];
                }
            }
        }

        //モーションブラーを付与するメソッド
        public static void AddComponentMotionBlur(GameObject o)
        {
            // Adds the standard-asset MotionBlur with the hidden motion blur shader. The blur
            // amount starts at 0, so the effect shows nothing until something raises it.
            MotionBlur m = o.AddComponent<MotionBlur>();
            m.shader = Shader.Find("Hidden/MotionBlur");
            // モザイク対策初期化
            m.blurAmount = 0.0f;
        }
        public void stopCameraTransform()
        {
            // Requires an active camera with a cameraTransform. Clears the change-stop flag before
            // stopping, and also drops the attack-demo cancel flag.
            var camera = m_ActiveCamera;
            camera.cameraTransform.isCameraChangeStop = false;
            camera.cameraTransform.Stop();

            isCancelMoveGlobalCameraToEnemyEntire = false;
        }

        // すべてのカメラをオフに
        public void NoneActiveCameraAll()
        {
            // Turns off every camera this component knows about and clears the active node and
            // camera. It returns at once when Awake found no fixation camera. The fields are
            // cleared directly, so change processes are not called with null.
            if (m_fixationTargetCamera == null) return;
            // A camera transform flagged isCameraChangeStop has the flag cleared and is stopped
            // before the cameras go off.
            if (null != m_ActiveCamera
                && null != m_ActiveCamera.cameraTransform
                && m_ActiveCamera.cameraTransform.isCameraChangeStop)
            {
                m_ActiveCamera.cameraTransform.isCameraChangeStop = false;
                m_ActiveCamera.cameraTransform.Stop();
            }

            foreach (var camera in m_entireCamera)
            {
                CSTransform.SetSafeActive(camera.camera.gameObject, false);
            }
            // Followup cameras belong to the nodes, so they are reached through the node list.
            NodeProcess((GameObject o, cMbBattlePointNode node) =>
            {
                if (node.followupCamera != null)
                {
                    CSTransform.SetSafeActive(node.followupCamera.gameObject, false);
                }
            });
            CSTransform.SetSafeActive(m_GlobalCamera.camera.gameObject, false);
            CSTransform.SetSafeActive(m_FreeCamera.camera.gameObject, false);
            CSTransform.SetSafeActive(m_fixationTargetCamera.gameObject, false);
            CSTransform.SetSafeActive(m_FBXCamera.camera.gameObject, false);

            // In edit mode Awake did not destroy the followup template, so it is found again and
            // turned off here. This step expects the template to exist.
            if (!Application.isPlaying)
            {
                // フォローアップカメラの取得と設定
                Camera followupTargetCamera = null;
                cUtility.GameObjectRecursiveProcessFromParent(gameObject, (GameObject o) =>
                {
                    if (o.name == "FollowupCamera")
                    {
                        followupTargetCamera = o.GetComponent<Camera>();
                    }
                });
                CSTransform.SetSafeActive(followupTargetCamera.gameObject, false);
            }
            m_ActiveNode = null;
            m_ActiveCamera = null;
        }

        public int GetEntireCameraCount()
        {
            return m_entireCamera.Count;
        }

        /// <summary>
        /// Activates the global camera as the active one and clears the active node.
        /// </summary>
        public void SetActiveGlobalCamera()
        {
            // グローバルカメラの場合は自由視点カメラにすり替える
            if (m_FreeCameraMode)
            {
                // In free camera mode the free camera stands in for the global one. The call
                // changes nothing when the free camera is already active.
                if (ActiveCamera != m_FreeCamera)
                {
                    SetActiveFreeCamera();
                }
                return;
            }

            if (m_GlobalCamera == null) return;

            NoneActiveCameraAll();

            CSTransform.SetSafeActive(m_GlobalCamera.camera.gameObject, true);
            m_ActiveNode = null;
            ActiveCamera = m_GlobalCamera;

            cUtility.FixedCameraClearFlags(m_GlobalCamera.camera);

            // The value -1 marks the global camera as not sitting at any entire camera.
            // moveGlobalCameraToEntire writes the real index only after its move has passed
            // through here.
            m_GlobalCamera.entireIndex = -1;

        }
        /// <summary>
        /// 自由視点設定
        /// </summary>
        public void SetActiveFreeCamera()
        {
            // Activates the free camera with no blend, because a zero delay sends UpdateFreeCamera
            // straight to touch handling. moveFreeCamera depends on this reset happening before it
            // sets its own delay.
            if (m_FreeCamera == null) return;

            NoneActiveCameraAll();
            CSTransform.SetSafeActive(m_FreeCamera.camera.gameObject, true);
            m_ActiveNode = null;
            ActiveCamera = m_FreeCamera;

            m_FreeCameraDelayCount = m_FreeCameraDelayMax = 0.0f;
        }

        /// <summary>
        /// FBXモーションカメラ設定
        /// </summary>
        public void SetActiveFBXCamera()
        {
            if (m_FBXCamera == null) return;

            NoneActiveCameraAll();

            CSTransform.SetSafeActive(m_FBXCamera.camera.gameObject, true);
            m_ActiveNode = null;
            ActiveCamera = m_FBXCamera;

            // The camera's clear flags are set through cUtility.FixedCameraClearFlags, as for the
            // global camera.
            cUtility.FixedCameraClearFlags(m_FBXCamera.camera);
        }

        public void SetPositionFBXCamera(Vector3 position)
        {
            // These three setters act on the FBX camera's parent, so the camera's own local
            // transform is left unchanged.
            m_FBXCameraRoot.transform.position = position;
        }

        public void SetRotationFBXCamera(Quaternion rotation)
        {
            m_FBXCameraRoot.transform.rotation = rotation;
        }

        public void SetScaleFBXCamera(Vector3 scale)
        {
            m_FBXCameraRoot.transform.localScale = scale;
        }

        public void SetActiveEntireCamera(int index)
        {
            // Valid indices run from 0 to GetEntireCameraCount() - 1. Anything else is logged and
            // ignored, and the current camera stays on.
            if (index < 0 || GetEntireCameraCount() <= index)
            {
                Debug.LogError("camera index failed! : index = " + index);
                return;
            }

            NoneActiveCameraAll();
            CSTransform.SetSafeActive(m_entireCamera[index].camera.gameObject, true);
            CSTransform.SetSafeActive(m_fixationTargetCamera.gameObject, false);
            m_ActiveNode = null;
            ActiveCamera = m_entireCamera[index];

            // Only indices 1 to 11 are remembered, so index 0, used at start-up, leaves the last
            // index unchanged.
            setLastEntireCameraIndex(index);
            promptCallstack();
        }

        public void SetActiveLastEntireCamera()
        {
            SetActiveEntireCamera(m_LastEntireCameraIndex);
        }

        public void SetActiveLastSamuraiEntireCamera()
        {
            SetActiveEntireCamera(m_LastSamuraiEntireCameraIndex);
        }

        /// <summary>
        /// Reports whether that entire camera's object is active in the hierarchy. A bad index is
        /// logged and gives false.
        /// </summary>
        public bool GetActiveEntireCamera(int index)
        {
            if (index < 0 || GetEntireCameraCount() <= index)
            {
                Debug.LogError("camera index failed! : index = " + index);
                return false;
            }

            return m_entireCamera[index].camera.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Each fixation overload turns everything off, then lets the node pose the shared fixation
        /// camera by index or by label. When the node is missing, only a log line is written and no
        /// camera is left active.
        /// </summary>
        public void SetActiveFixationTargetCamera(string target_name, int index)
        {
            NoneActiveCameraAll();

            m_ActiveNode = GetTargetNode(target_name);
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(index, eBattlePointCamera.Fixation);
                ActiveCamera = new cCamera(m_fixationTargetCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! target_name = " + target_name);
            }
            promptCallstack();
        }

        public void SetActiveFixationTargetCamera(string target_name, string label)
        {
            NoneActiveCameraAll();

            m_ActiveNode = GetTargetNode(target_name);
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(label, eBattlePointCamera.Fixation);
                ActiveCamera = new cCamera(m_fixationTargetCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! target_name = " + target_name);
            }
            promptCallstack();
        }

        public void SetActiveFixationTargetCamera(cMbBattlePointNode node, string label)
        {
            NoneActiveCameraAll();

            m_ActiveNode = node;
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(label, eBattlePointCamera.Fixation);
                ActiveCamera = new cCamera(m_fixationTargetCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! Node failed! = " + node);
            }
            promptCallstack();
        }

        public bool GetActiveFixationTargetCamera()
        {
            return m_fixationTargetCamera.gameObject.activeInHierarchy;
        }

        public int GetActiveFollowupTargetCameraCount()
        {
            if (m_ActiveNode != null)
            {
                return m_ActiveNode.Followup.Count;
            }
            return 0;
        }

        /// <summary>
        /// Works like the fixation overloads, but uses the node's own followup camera clone made in
        /// Awake.
        /// </summary>
        public void SetActiveFollowupTargetCamera(string target_name, int index)
        {
            NoneActiveCameraAll();

            m_ActiveNode = GetTargetNode(target_name);
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(index, eBattlePointCamera.Followup);
                ActiveCamera = new cCamera(m_ActiveNode.followupCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! target_name = " + target_name);
            }
            promptCallstack();
        }

        public void SetActiveFollowupTargetCamera(string target_name, string label)
        {
            NoneActiveCameraAll();

            m_ActiveNode = GetTargetNode(target_name);
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(label, eBattlePointCamera.Followup);
                ActiveCamera = new cCamera(m_ActiveNode.followupCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! target_name = " + target_name);
            }
            promptCallstack();
        }

        
        public void SetActiveFollowupTargetCamera(cMbBattlePointNode node, string label)
        {
            NoneActiveCameraAll();

            m_ActiveNode = node;
            if (m_ActiveNode != null)
            {
                m_ActiveNode.CameraSet(label, eBattlePointCamera.Followup);
                ActiveCamera = new cCamera(m_ActiveNode.followupCamera);
            }
            else
            {
                Debug.Log(eTTY.Battle, "Camera not found! Node failed! = " + node);
            }
            promptCallstack();
        }

        /// <summary>
        /// With no name, checks the active node's followup camera; with a name, looks that node up
        /// and checks its camera instead.
        /// </summary>
        public bool GetActiveFollowupTargetCamera(string target_name = "")
        {
            if (target_name == string.Empty)
            {
                return m_ActiveNode != null && m_ActiveNode.followupCamera != null && m_ActiveNode.followupCamera.gameObject.activeInHierarchy;
            }
            else
            {
                cMbBattlePointNode node = GetTargetNode(target_name);
                return node.followupCamera != null && node.followupCamera.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Without an active node, both count methods return 0.
        /// </summary>
        public int GetActiveFixationTargetCameraCount()
        {
            if (m_ActiveNode != null)
            {
                return m_ActiveNode.Fixation.Count;
            }
            return 0;
        }

        /// <summary>
        /// Animations start only while the shared fixation camera object is active. After switching
        /// to another camera, these calls do nothing.
        /// </summary>
        public void StartFixationCameraAnimation(int FromIndex, int ToIndex)
        {
            if (GetActiveFixationTargetCamera())
            {
                m_ActiveNode.StartAnimation(FromIndex, ToIndex, eBattlePointCamera.Fixation);
            }
        }

        public void StartFixationCameraAnimation(string FromLabel, string ToLabel)
        {
            if (GetActiveFixationTargetCamera())
            {
                m_ActiveNode.StartAnimation(FromLabel, ToLabel, eBattlePointCamera.Fixation);
            }
        }

        /// <summary>
        /// The followup versions check the active node's followup camera through
        /// GetActiveFollowupTargetCamera before starting.
        /// </summary>
        public void StartFollowupCameraAnimation(int FromIndex, int ToIndex)
        {
            if (GetActiveFollowupTargetCamera())
            {
                m_ActiveNode.StartAnimation(FromIndex, ToIndex, eBattlePointCamera.Followup);
            }
        }

        public void StartFollowupCameraAnimation(string FromLabel, string ToLabel)
        {
            if (GetActiveFollowupTargetCamera())
            {
                m_ActiveNode.StartAnimation(FromLabel, ToLabel, eBattlePointCamera.Followup);
            }
        }

        /// <summary>
        /// ResetCameraAnimation and GetCameraAnimationCount both need an active node.
        /// </summary>
        public void ResetCameraAnimation()
        {
            m_ActiveNode.ResetAnimation();
        }

        public int GetCameraAnimationCount()
        {
            if (m_ActiveNode.Animation == null)
            {
                return 0;
            }
            return m_ActiveNode.Animation.Count;
        }

        /// <summary>
        /// Maps names to nodes for HasTargetNode; swapBattlePointNodeName clears it.
        /// </summary>
        private Dictionary<string, cMbBattlePointNode> m_TargetNodePool = new Dictionary<string, cMbBattlePointNode>();

        /// <summary>
        /// Returns the node, or null after logging a warning on a miss.
        /// </summary>
        public cMbBattlePointNode GetTargetNode(string target_name)
        {
            cMbBattlePointNode ret = null;
            if (HasTargetNode(target_name, (node) =>
            {
                ret = node;
            }) == false)
            {
                Debug.LogWarning("No Node " + target_name);
            }
            return ret;
        }

        /// <summary>
        /// Resolves target_name through SearchObjectFromName and that object's cMbBattlePointNode.
        /// The callback, when given, is called in every case, with null on a miss; GetTargetNode
        /// gets its result this way.
        /// </summary>
        public bool HasTargetNode(string target_name, Action<cMbBattlePointNode> nodeCallback = null)
        {
            cMbBattlePointNode node = null;
            // Successful lookups are cached by name. Misses are not cached and search again each
            // time.
            if (m_TargetNodePool.TryGetValue(target_name, out node) == false)
            {
                var obj = SearchObjectFromName(target_name);
                if (obj != null)
                {
                    node = obj.GetComponent<cMbBattlePointNode>();
                    if (node != null)
                    {
                        m_TargetNodePool.Add(target_name, node);
                    }
                }
            }
            if (nodeCallback != null)
            {
                nodeCallback(node);
            }

            return (node != null);
        }

        public enum eCameraMoveType
        {
            EaseInOut = 0,
            EaseIn = 1,
            EaseOut = 2,
            Lenear = 3
        };

        /// <summary>
        /// Starts a move of the global camera toward the given pose over sec seconds. The move runs
        /// from the global camera's default pose rather than its current transform, so callers
        /// wanting to start from the present view set the defaults first. It resets the elapsed
        /// time and activates the global camera. In free mode the free camera is activated instead,
        /// and moveGlobalCamera then does not run.
        /// </summary>
        public void moveGlobalCameraTransform(Vector3 position,
                                Quaternion rotation,
                                float fov,
                                float sec = c_GlobalCameraMoveSecMax,
                                float positionRate = 1.0f,
                                float rotationRate = 1.0f,
                                eCameraMoveType cameraMoveType = eCameraMoveType.EaseInOut)
        {
            m_MoveTargetPosition = position;
            m_MoveTargetRotation = rotation;
            m_MoveTargetFieldOfView = fov;
            m_GlobalCameraMoveSecMax = sec;
            m_MoveTargetPositionRate = positionRate;
            m_MoveTargetRotationRate = rotationRate;
            m_MoveGlobalCamera = true;
            m_GlobalCameraMoveSec = 0.0f;
            m_cameraMoveType = cameraMoveType;
            SetActiveGlobalCamera();

            promptCallstack();
        }

        // 指定ポジションを見る位置に移動
        public void moveGlobalCameraTransformToPosition(Vector3 position, float sec = c_GlobalCameraMoveSecMax, float positionRate = 1.0f, float rotationRate = 1.0f)
        {
            // Looks from the global camera's default position toward position. The x and z
            // quaternion components, not Euler angles, are then copied from the current rotation,
            // leaving y and w from the look rotation. The default field of view is synced so the
            // move keeps it constant. Because the target is the viewed point itself, positionRate
            // is what keeps the camera short of it.
            Quaternion rotation = Quaternion.LookRotation(position - m_GlobalCamera.defaultPosition);
            rotation.x = m_GlobalCamera.camera.transform.rotation.x;
            rotation.z = m_GlobalCamera.camera.transform.rotation.z;
            float fov = m_GlobalCamera.fieldOfView;
            m_GlobalCamera.defaultFieldOfView = m_GlobalCamera.fieldOfView;
            moveGlobalCameraTransform(position, rotation, fov, sec, positionRate, rotationRate);
        }

        /// <summary>
        /// Hands a zoom toward targetPosition to the active camera's cameraTransform, together with
        /// a delegate that receives four poses. In the delegate, a non-negative tbSecMax sets v and
        /// q as the defaults of whichever camera is then active, turns rate control off, starts a
        /// global move to sv and sq over tbSecMax, and returns false. A negative tbSecMax copies
        /// the active camera into the global one and returns true.
        /// </summary>
        public void moveGlobalCameraTransformForDemoEventNormalAttack(Vector3 targetPosition, float tuSpeed, AnimationCurve tuAccel, float tuSecMax, float tbSecMax)
        {
            var camera = ActiveCamera;
            camera.cameraTransform.SetupZoomForTarget(tuSpeed, tuAccel, tuSecMax, targetPosition, (Vector3 sv, Quaternion sq, Vector3 v, Quaternion q) =>
              {
                  if (tbSecMax >= 0.0f)
                  {
                      camera = ActiveCamera;
                      if (m_cameraSettings != null)
                      {
                          m_cameraSettings.moveRateControlEnable = false;
                      }
                      camera.defaultPosition = v;
                      camera.defaultRotation = q;
                      moveGlobalCameraTransform(sv, sq, camera.fieldOfView, tbSecMax);
                      return false;
                  }
                  else
                  {
                      copyCurrentToGlobal();
                      return true;
                  }
              });
            // The transform is marked isCameraChangeStop when either duration is negative.
            camera.cameraTransform.isCameraChangeStop = (tbSecMax < 0.0f) || (tuSecMax < 0.0f);
            isCancelMoveGlobalCameraToEnemyEntire = true;
        }

        // 指定ポジションを見る位置に移動
        public void moveGlobalCameraTransformToPositionForNormalAttack(Vector3 position)
        {
            position.y += 1.0f; // 通常物理攻撃の場合、パイロットが宙に浮いているせいでカメラの視点位置とずれるため、補正
            // Over 0.2 seconds the camera moves 20% of the way toward the raised point and turns
            // 20% of the way toward facing it.
            moveGlobalCameraTransformToPosition(position, 0.2f, 0.2f, 0.2f);
        }
        /// <summary>
        /// Follows the same flow as the normal attack version, with SetupRotate in place of the
        /// zoom.
        /// </summary>
        public void moveGlobalCameraTransformForDemoEventNormalMagic(Vector3 targetPosition, float tuSpeed, AnimationCurve tuAccel, float tuSecMax, float tbSecMax)
        {
            var camera = ActiveCamera;
            camera.cameraTransform.SetupRotate(tuSpeed, tuAccel, tuSecMax, targetPosition, (Vector3 sv, Quaternion sq, Vector3 v, Quaternion q) =>
            {
                if (tbSecMax >= 0.0f)
                {
                    camera = ActiveCamera;
                    if (m_cameraSettings != null)
                    {
                        m_cameraSettings.moveRateControlEnable = false;
                    }
                    camera.defaultPosition = v;
                    camera.defaultRotation = q;
                    moveGlobalCameraTransform(sv, sq, camera.fieldOfView, tbSecMax);
                    return false;
                }
                else
                {
                    copyCurrentToGlobal();
                    return true;
                }
            });
            camera.cameraTransform.isCameraChangeStop = (tbSecMax < 0.0f) || (tuSecMax < 0.0f);
            isCancelMoveGlobalCameraToEnemyEntire = true;
        }
        // 指定ポジションを見る位置に移動
        public void moveGlobalCameraTransformToPositionForNormalMagic(Vector3 position)
        {
            position.y += 1.0f; // パイロットが宙に浮いているせいでカメラの視点位置とずれるため、補正
            // With positionRate 0 the camera stays in place and only turns halfway toward the
            // raised point over 0.2 seconds.
            moveGlobalCameraTransformToPosition(position, 0.2f, 0.0f, 0.5f);
        }

        public void setLastEntireCameraIndex(int index)
        {
            // For example, 7 sets both indices, 3 sets only the last entire index, and 0 or 21
            // sets neither.
            if (index >= SamuraiEntireCameraStart && index <= SamuraiEntireCameraEnd)
            {
                m_LastEntireCameraIndex = index;
                if (index >= SamuraiEntireFixedCameraStart && index <= SamuraiEntireFixedCameraEnd)
                {
                    m_LastSamuraiEntireCameraIndex = index;
                }
            }
        }

        public void moveGlobalCameraToEntire(int index, float sec = 0.5f, float dist = 0.0f, bool isRateControl = false)
        {
            // Starts a global move from the active camera's current view to the pose of entire
            // camera index, leaving that entire camera itself untouched. Out-of-range indices are
            // ignored. An active camera is required.
            if (index < 0 || index >= GetEntireCameraCount())
            {
                return;
            }

            // 現在のカメラの位置でリセットしなおす
            // この処理を行うことで、GlobalCamera移動選択時点からのカメラポジションへと移動することが可能になる
            // このメソッドを呼び出すことでカメラの状態を初期化する

            m_GlobalCamera.defaultPosition = m_ActiveCamera.camera.transform.position;
            // Copying the active view into the global camera's defaults and transform makes the
            // interpolation begin exactly at what is on screen now.
            m_GlobalCamera.camera.transform.position = m_GlobalCamera.defaultPosition;

            m_GlobalCamera.defaultRotation = m_ActiveCamera.camera.transform.rotation;
            m_GlobalCamera.camera.transform.rotation = m_GlobalCamera.defaultRotation;

            m_GlobalCamera.defaultFieldOfView = m_ActiveCamera.fieldOfView;
            m_GlobalCamera.fieldOfView = m_GlobalCamera.defaultFieldOfView;

            setLastEntireCameraIndex(index);

            // The target camera's settings decide rate control for the whole move, and
            // isRateControl is written into them.
            m_cameraSettings = m_entireCamera[index].cameraSettings;
            if (m_cameraSettings != null)
            {
                m_cameraSettings.moveRateControlEnable = isRateControl;
            }

            // カメラ状態保存
            var position = m_entireCamera[index].camera.transform.position;
            var rotation = m_entireCamera[index].camera.transform.rotation;
            float fieldOfView = m_entireCamera[index].camera.fieldOfView;

            // カメラ位置を手前に調整してから移動させたい場合は距離を指定する
            if (dist != 0.0f)
            {
                // A non-zero dist pulls the target back along the entire camera's forward
                // direction. With dist 2 the target sits 2 units behind that camera; a negative
                // value moves it ahead.
                Vector3 direction = m_entireCamera[index].camera.transform.TransformDirection(Vector3.forward);
                direction *= dist;
                position -= direction;
            }

            // カメラを移動開始
            moveGlobalCameraTransform(position, rotation, fieldOfView, sec);
            // Has to come after moveGlobalCameraTransform, whose SetActiveGlobalCamera call resets
            // entireIndex to -1.
            m_GlobalCamera.entireIndex = index;
        }

        /// <summary>
        /// Starts the same way as the first overload, but bends the entire camera's pose around the
        /// player samurai at samurai_index, the kunoichi and the enemies' average position. The
        /// samurai position comes from m_DefaultPositionListPlayer, so
        /// calcDefaultPositionListPlayer must have filled that slot.
        /// </summary>
        public void moveGlobalCameraToEntire(int index,
                                             Vector3 kunoichiPos, Vector3 enemyPosAvg, int samurai_index,
                                             float sec = 0.5f, float dist = 0.0f,
                                             bool isRateControl = false)
        {
            if (index < 0 || index >= GetEntireCameraCount())
            {
                return;
            }

            Vector3 samuraiPos = m_DefaultPositionListPlayer[samurai_index];
            // 現在のカメラの位置でリセットしなおす
            // この処理を行うことで、GlobalCamera移動選択時点からのカメラポジションへと移動することが可能になる
            // このメソッドを呼び出すことでカメラの状態を初期化する

            m_GlobalCamera.defaultPosition = m_ActiveCamera.camera.transform.position;
            m_GlobalCamera.camera.transform.position = m_GlobalCamera.defaultPosition;

            m_GlobalCamera.defaultRotation = m_ActiveCamera.camera.transform.rotation;
            m_GlobalCamera.camera.transform.rotation = m_GlobalCamera.defaultRotation;

            m_GlobalCamera.defaultFieldOfView = m_ActiveCamera.fieldOfView;
            m_GlobalCamera.fieldOfView = m_GlobalCamera.defaultFieldOfView;

            setLastEntireCameraIndex(index);

            m_cameraSettings = m_entireCamera[index].cameraSettings;
            if (m_cameraSettings != null)
            {
                m_cameraSettings.moveRateControlEnable = isRateControl;
            }
            // カメラ状態保存
            var position = m_entireCamera[index].camera.transform.position;
            var rotation = m_entireCamera[index].camera.transform.rotation;
            float fieldOfView = m_entireCamera[index].camera.fieldOfView;

            //y=0平面でカメラに遮られない位置に敵姿勢重心位置がなるように調整

            float t = (enemyPosAvg.z - position.z) / m_entireCamera[index].camera.transform.forward.z;
            //カメラ位置から見た敵姿勢重心の垂直距離
            Vector3 enemyCenter = position + t * m_entireCamera[index].camera.transform.forward;
            // t is the distance along the camera's forward ray at which the ray reaches the
            // enemies' average z. enemyCenter is that point on the ray, flattened to y 0.
            enemyCenter.y = 0;

            //カメラ位置から侍の垂直距離
            Vector3 samuraiPosV = position - samuraiPos;
            // samuraiPosV is the horizontal offset from the samurai to the camera.
            samuraiPosV.y = 0;

            //0（侍）→enemyCenterに向かうベクトルを作る
            Vector3 toEnemyCenter = enemyCenter - samuraiPos;
            toEnemyCenter.y = 0;
            // toEnemyCenter is the horizontal unit direction from the samurai to the point on the
            // ray.
            toEnemyCenter.Normalize();

            //0（侍）→(enemyCenter+(0,offsetx,侍z-敵精度))に向かうベクトルを作る
            Vector3 toTarjet = enemyPosAvg + enemyCenter - samuraiPos;
            toTarjet.z = enemyCenter.z - samuraiPos.z;

            // toTarjet starts as enemyPosAvg + enemyCenter - samuraiPos, with its z replaced by
            // enemyCenter.z - samuraiPos.z. Only its flattened, normalized direction is used.
            toTarjet.y = 0;
            toTarjet.Normalize();

            //初期カメラ方向から侍を見る方向への回転を作る
            Quaternion preRot = rotation * Quaternion.Inverse(Quaternion.FromToRotation(Vector3.forward, -samuraiPosV));


            //カメラ位置を水平方向に回転
            Quaternion toQ = Quaternion.FromToRotation(toEnemyCenter, toTarjet);

            // preRot removes the direction toward the samurai from the camera rotation, which
            // keeps the camera's aim relative to that line. toQ turns toEnemyCenter onto toTarjet,
            // and only its yaw is used.
            float t_y = toQ.eulerAngles.y;
                
            Vector3 newpos = position - samuraiPos;
            newpos = Quaternion.Euler(0, t_y, 0) * newpos;
            // Orbits the camera about the samurai by that yaw, keeping its distance and height.
            position = samuraiPos + newpos;

            Vector3 toKp = position - kunoichiPos;

            toKp.y = 0;
            // A camera less than 1 unit from the kunoichi horizontally is pushed 0.3 along x, away
            // from her side. When toKp.x is 0, Mathf.Sign returns 1, so the push goes toward +x.
            if (toKp.magnitude < 1)
            {
                position.x += Mathf.Sign(toKp.x) * 0.3f;
            }
            Vector3 toSamurai = samuraiPos - position;
            toSamurai.y = 0;
            // Reapplies the saved aim offset to the new direction toward the samurai.
            preRot = Quaternion.FromToRotation(Vector3.forward, toSamurai.normalized) * preRot;

            //カメラ位置を回転させる
            Vector3 e = m_entireCamera[index].camera.transform.eulerAngles;
            e.y = preRot.eulerAngles.y;
            // Only the yaw changes; pitch and roll stay those of the entire camera.
            rotation = Quaternion.Euler(e);

            // カメラ位置を手前に調整してから移動させたい場合は距離を指定する
            if (dist != 0.0f)
            {
                Vector3 direction = rotation * new Vector3(0, 0, 1);
                Vector3 K2Center = kunoichiPos - (position - direction * dist);
                K2Center.y = 0;
                // The pull-back is halved if, after pulling back, the kunoichi lies within
                // fieldOfView + 10 degrees of the view direction, that is, when the dot product is
                // above the cosine. With a field of view of 40 the threshold is cos 50°, about
                // 0.64.
                if (Vector3.Dot(K2Center.normalized, direction) > (Mathf.Cos((fieldOfView + 10.0f) * Mathf.Deg2Rad)))
                {
                    dist *= 0.5f;
                }
                position -= direction * dist;
            }
            // カメラを移動開始
            moveGlobalCameraTransform(position, rotation, fieldOfView, sec);
            m_GlobalCamera.entireIndex = index;
            repaint();

        }

        public void moveGlobalCameraToLastEntire(float sec = 0.25f)
        {
            // Moves to the remembered entire camera over 0.25 seconds by default, through the
            // first overload.
            moveGlobalCameraToEntire(m_LastEntireCameraIndex, sec);
        }

        public void moveGlobalCameraToLastSamuraiEntire(float sec = 0.25f)
        {
            moveGlobalCameraToEntire(m_LastSamuraiEntireCameraIndex, sec);
        }

        /*-----------------------------------------------------------------------------------
         * @fn public bool moveGlobalCameraSamuraiNodeName ( string samuraiNode ,
         * eBattlePointSamuraiEntireCameraType type , float sec = 0.25f )
         * ----------------------------------------------------------------------------------
         * @param[in] string samuraiNode 侍ノード名
         * @param[in] eBattlePointSamuraiEntireCameraType type カメラタイプ
         * @param[in] float sec = 0.25f 時間（秒）初期値 = 0.25f
         * @return[out] bool 成否
         * @brief 侍ノード名に応じたエンティアカメラに移動する
         **/
        public bool moveGlobalCameraSamuraiNodeName(string samuraiNode, eBattlePointSamuraiEntireCameraType type, float sec = 0.25f)
        {
            // Looks samuraiNode up in the table and moves to the camera in the column given by
            // type. For example, "Samurai1" with a type whose int value is 2 resolves to index 22.
            // Returns true whenever the name is in the table, whether or not a move starts, and
            // false otherwise.
            int[] index;
            if (SamuraiNodeNameFactorTable.TryGetValue(samuraiNode, out index))
            {
                int cameraIndex = index[(int)type];
                var entire = m_entireCamera[cameraIndex];
                if (entire != null)
                {
                    moveGlobalCameraToEntire(cameraIndex, sec);
                }
                return true;
            }

            return false;
        }

        public void copyCurrentToGlobal()
        {
            // Copies the active camera's position, rotation and field of view into the global
            // camera and makes them its defaults, so the global camera rests on that view. When
            // both cameras have aspect adjusters, the base field of view is carried across. When
            // only the global camera has one, it gets the active camera's raw field of view.
            m_GlobalCamera.camera.transform.position = m_ActiveCamera.camera.transform.position;
            m_GlobalCamera.camera.transform.rotation = m_ActiveCamera.camera.transform.rotation;
            float fov = m_ActiveCamera.camera.fieldOfView;
            m_GlobalCamera.camera.fieldOfView = fov;
            if (m_ActiveCamera.aspect != null)
            {
                fov = m_ActiveCamera.aspect.BaseFieldOfView;
            }
            if (m_GlobalCamera.aspect != null)
            {
                m_GlobalCamera.aspect.BaseFieldOfView = fov;
            }
            m_GlobalCamera.defaultPosition = m_GlobalCamera.camera.transform.position;
            m_GlobalCamera.defaultRotation = m_GlobalCamera.camera.transform.rotation;
            m_GlobalCamera.defaultFieldOfView = m_GlobalCamera.fieldOfView;
        }

        public void skipCamera()
        {
            // Jumps the elapsed time to the end of the move, scaled by secRate under rate control.
            // It then runs one step, which lands on the target and stores it as the default pose.
            if (m_MoveGlobalCamera)
            {
                if (m_cameraSettings != null && m_cameraSettings.moveRateControlEnable)
                {
                    m_GlobalCameraMoveSec = m_cameraSettings.moveRateControllSecRate * m_GlobalCameraMoveSecMax;
                }
                else
                {
                    m_GlobalCameraMoveSec = m_GlobalCameraMoveSecMax;
                }
                moveGlobalCamera();
            }
        }

        // アルファ版：レートコントロール追加
        public void moveGlobalCamera()
        {
            // Runs one frame of a global move. For example, with a 0.5-second move and deltaTime
            // 0.1, the fifth frame clamps elapsed to 0.5, ends the move and resets the easing.
            // Under rate control the length is secRate times max, and the curve maps elapsed /
            // length onto a reshaped elapsed time.
            if (m_MoveGlobalCamera)
            {
                float moveSec = m_GlobalCameraMoveSecMax;
                if (m_cameraSettings != null && m_cameraSettings.moveRateControlEnable)
                {
                    moveSec = m_cameraSettings.moveRateControllSecRate * moveSec;
                }
                m_GlobalCameraMoveSec += Time.deltaTime;
                if (m_GlobalCameraMoveSec >= moveSec)
                {
                    m_GlobalCameraMoveSec = moveSec;
                    m_MoveGlobalCamera = false;
                    m_cameraMoveType = eCameraMoveType.EaseInOut;
                }
                float t = m_GlobalCameraMoveSec;
                if (m_cameraSettings != null && m_cameraSettings.moveRateControlEnable)
                {
                    t = m_cameraSettings.moveRateControlVariation.Evaluate(t / moveSec) * moveSec;
                }
                if (moveSec > 0.0f)
                {

                    // The field of view always eases in and out over its full range, whatever the
                    // move type or rates.
                    float rate = cMath.EaseInOut(t, 0, 1.0f, moveSec);
                    float postionRate = 0.0f;
                    float rotationRate = 0.0f;

                    switch (m_cameraMoveType)
                    {
                        case eCameraMoveType.EaseInOut:
                            postionRate = cMath.EaseInOut(t, 0, m_MoveTargetPositionRate, moveSec);
                            rotationRate = cMath.EaseInOut(t, 0, m_MoveTargetRotationRate, moveSec);
                            break;

                        case eCameraMoveType.EaseIn:
                            postionRate = cMath.EaseIn(t, 0, m_MoveTargetPositionRate, moveSec);
                            rotationRate = cMath.EaseIn(t, 0, m_MoveTargetRotationRate, moveSec);
                            break;
                        case eCameraMoveType.EaseOut:
                            postionRate = cMath.EaseOut(t, 0, m_MoveTargetPositionRate, moveSec);
                            rotationRate = cMath.EaseOut(t, 0, m_MoveTargetRotationRate, moveSec);
                            break;
                        // For example, at 0.25 seconds into a 0.5-second move with rate 1, both
                        // linear rates are 0.5.
                        case eCameraMoveType.Lenear:
                            postionRate = m_MoveTargetPositionRate * t / moveSec;
                            rotationRate = m_MoveTargetRotationRate * t / moveSec;
                            break;
                    }
                    // Interpolates from the default pose, which stays fixed during the move, so
                    // each frame works from the same start instead of stepping from the previous
                    // frame.
                    Vector3 position = Vector3.Lerp(m_GlobalCamera.defaultPosition, m_MoveTargetPosition, postionRate);
                    m_GlobalCamera.camera.transform.position = position;
                    Quaternion rotation = Quaternion.Lerp(m_GlobalCamera.defaultRotation, m_MoveTargetRotation, rotationRate);
                    m_GlobalCamera.camera.transform.rotation = rotation;
                    m_GlobalCamera.fieldOfView = m_GlobalCamera.defaultFieldOfView + ((m_MoveTargetFieldOfView - m_GlobalCamera.defaultFieldOfView) * rate);
                }
                else
                {
                    // A length of zero or less snaps straight to the target.
                    m_GlobalCamera.camera.transform.position = m_MoveTargetPosition;
                    m_GlobalCamera.camera.transform.rotation = m_MoveTargetRotation;
                    m_GlobalCamera.fieldOfView = m_MoveTargetFieldOfView;
                }
                if (!m_MoveGlobalCamera)
                {
                    // The reached pose becomes the default, which is both the start of the next
                    // move and the position held between moves.
                    m_GlobalCamera.defaultPosition = m_GlobalCamera.camera.transform.position;
                    m_GlobalCamera.defaultRotation = m_GlobalCamera.camera.transform.rotation;
                    m_GlobalCamera.defaultFieldOfView = m_GlobalCamera.fieldOfView;
                }
            }
            else
            {
                // Between moves only the position is pinned to the default each frame. Rotation
                // and field of view are left as they are.
                m_GlobalCamera.camera.transform.position = m_GlobalCamera.defaultPosition;
            }
        }

        /// <summary>
        /// Switches to the free camera and blends over sec seconds from the previous camera's local
        /// pose into the orbit pose. Does nothing when the free camera is already active. The delay
        /// must be set after SetActiveFreeCamera, which zeroes it, and no blend is set when no
        /// camera was active before.
        /// </summary>
        public void moveFreeCamera(float sec)
        {
            if (ActiveCamera == m_FreeCamera) return;

            var cam = ActiveCamera;
            SetActiveFreeCamera();

            if (cam != null)
            {
                Transform tf = cam.camera.transform;
                m_FreeCameraDelayMax = sec;
                m_FreeCameraDelayCount = 0.0f;
                m_FreeCameraOriginalPosition = tf.localPosition;
                m_FreeCameraOriginalRotation = tf.localRotation;
            }
        }

        public void Update()
        {
            if (ActiveCamera == m_GlobalCamera)
            {
                moveGlobalCamera();
            }
            else if (ActiveCamera == m_FreeCamera)
            {
                // The global camera follows the free camera every frame, so switching back starts
                // from the free view.
                UpdateFreeCamera();
                copyCurrentToGlobal();
            }
            
            if (m_LightIntensityControl != m_DefaultLightIntensity)
            {
                // SetAllDirectionalLightSetting stores the new intensity as the default, so this
                // branch runs once per change of LightIntensityControl.
                SetAllDirectionalLightSetting(m_DefaultLightColor, m_LightIntensityControl, Vector3.zero);
            }

            // Every entire camera whose transform is not running goes through
            // ResetTransform(false) on each frame.
            m_entireCamera.ForEach((cCamera cam) =>
                {
                    if (!cam.cameraTransform.isRunning)
                    {
                        cam.ResetTransform(false);
                    }
                });
        }

        private void LateUpdate()
        {
            if (ActiveCamera != null)
            {
                // The active camera's transform is advanced here, after Update. The free camera is
                // skipped because UpdateFreeCamera places it.
                if(ActiveCamera.cameraTransform != null && ActiveCamera != m_FreeCamera)
                {
                    ActiveCamera.cameraTransform.update();
                }
                ActiveCamera.lateUpdatePosition = ActiveCamera.camera.transform.position;
                ActiveCamera.lateUpdateRotation = ActiveCamera.camera.transform.rotation;

                //イベント用2Dカメラ処理
                Camera activeRootCamera = cUtility.GetRootCamera(eLayer.Action3D2nd, false);
                // When both cameras exist, the active camera's field of view, pose and clip planes
                // are copied onto the root camera of the Action3D2nd layer.
                Camera target3DCamera = ActiveCamera.camera;

                if (activeRootCamera != null && target3DCamera != null)
                {

                    //メインカメラのカメラ設定をコピー
                    activeRootCamera.fieldOfView = target3DCamera.fieldOfView;

                    // アクティブカメラをメインカメラに反映 仮対処
                    activeRootCamera.transform.position = target3DCamera.transform.position;
                    activeRootCamera.transform.rotation = target3DCamera.transform.rotation;

                    //メインカメラの描画範囲もコピー
                    activeRootCamera.farClipPlane = target3DCamera.farClipPlane;
                    activeRootCamera.nearClipPlane = target3DCamera.nearClipPlane;
                }
            }
            repaint();
        }

        public void SetSamuraiEntireCameraPosition(int index, float scale, float uki)
        {
        }

        public void SetKunoichiEntireCameraPosition(float scale, float uki)
        {
        }

        public void SetSamuraiCenterPosition()
        {
            // Puts player samurai 0 to 3 and the kunoichi at SamuraiCenterPosition in world space,
            // all facing the same way as the center object. The center is Samurai2 when its x is
            // exactly 0, and Samurai0 otherwise. If the needed center object is missing, nothing
            // moves.
            var temp_list = m_temp_list;
            temp_list.Clear();

            var center = GameObject.Find("Player/Samurai2");

            if (center == null)
            {
                return;
            }
            if (center.transform.position.x != 0)
            {
                center = GameObject.Find("Player/Samurai0");
                if (center == null)
                {
                    return;
                }
            }

            //　侍・小
            for (int i = 0; i < 4; i++)
            {
                var pl = GameObject.Find("Player/Samurai" + i);
                if (pl != null)
                {
                    temp_list.Add(pl);
                }
            }
            //　小
            var kunoichi = GameObject.Find("Player/Kunoichi");
            if (kunoichi != null)
            {
                temp_list.Add(kunoichi);
            }

            foreach (GameObject obj in temp_list)
            {
                obj.transform.position = SamuraiCenterPosition;
                obj.transform.rotation = center.transform.rotation;
            }
        }

        // 1対1を表示する場所へ
        public void SetExecuterOneOnOnePosition(float scale = 1.0f)
        {
            // Reads the local z of the center player and of enemy Samurai0, scales both, and lays
            // out the one-on-one positions. For example, local z values of 4 and 6 with scale 0.5
            // pass on 2 and 3.
            var center = GameObject.Find("Player/Samurai2");

            if (center == null)
            {
                return;
            }
            if (center.transform.position.x != 0)
            {
                center = GameObject.Find("Player/Samurai0");
                if (center == null)
                {
                    return;
                }
            }
            GameObject enemy = GameObject.Find("Enemy0/Samurai0");

            if (enemy == null)
            {
                return;
            }

            SetBattlePointOneOnOnePosition(center.transform.localPosition.z * scale, enemy.transform.localPosition.z * scale);
        }

        public void SetBattlePointOneOnOnePosition(float distSamurai, float distEnemy)
        {
            // Players go to local z = -distSamurai and enemies to local z = +distEnemy. With 2 and
            // 3, players stand at z -2 and enemies at z 3. Only objects that GameObject.Find
            // resolves are moved.
            Vector3 samuraiPos = new Vector3(0.0f, 0.0f, -1 * distSamurai);

            Vector3 enemyPos = new Vector3(0.0f, 0.0f, 1 * distEnemy);

            var temp_list = m_temp_list;
            temp_list.Clear();

            //　侍・小
            for (int i = 0; i < 4; i++)
            {
                var pl = GameObject.Find("Player/Samurai" + i);
                if (pl != null)
                {
                    temp_list.Add(pl);
                }
            }
            //　小
            var kunoichi = GameObject.Find("Player/Kunoichi");
            if (kunoichi != null)
            {
                temp_list.Add(kunoichi);
            }

            foreach (GameObject obj in temp_list)
            {
                obj.transform.localPosition = samuraiPos;
                obj.transform.localRotation = samuraiRot;
            }

            temp_list.Clear();

            //　侍
            for (int i = 0; i < 5; i++)
            {
                // The enemy side includes Samurai4, while the player side stops at Samurai3.
                var pl = GameObject.Find("Enemy0/Samurai" + i);
                if (pl != null)
                {
                    temp_list.Add(pl);
                }
            }
            //　小
            var enemyKunoichi = GameObject.Find("Enemy0/Kunoichi");
            if (enemyKunoichi != null)
            {
                temp_list.Add(enemyKunoichi);
            }
            foreach (GameObject obj in temp_list)
            {
                obj.transform.localPosition = enemyPos;
                obj.transform.localRotation = enemyRot;
            }
        }

        /// <summary>
        /// Sets the all directional light setting.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetAllDirectionalLightSetting(Color color, float intensity, Vector3 offset)
        {
            // Stores color and intensity as the defaults and as LightIntensityControl, which stops
            // Update from reapplying them, then sets each camera's directional light. offset is
            // applied as a further Rotate on each light, so non-zero offsets add up across calls.
            // The followup, fixation and FBX cameras are also switched off here.
            m_DefaultLightColor = color;
            m_DefaultLightIntensity = m_LightIntensityControl = intensity;

            foreach (var camera in m_entireCamera)
            {
                SetDirectionalLightSetting(camera.camera.gameObject, color, intensity, offset);
            }
            NodeProcess((GameObject o, cMbBattlePointNode node) =>
            {
                if (node.followupCamera != null)
                {
                    CSTransform.SetSafeActive(node.followupCamera.gameObject, false);
                    SetDirectionalLightSetting(node.followupCamera.gameObject, color, intensity, offset);
                }
            });
            SetDirectionalLightSetting(m_GlobalCamera.camera.gameObject, color, intensity, offset);
            if (m_FreeCamera != null)
            {
                SetDirectionalLightSetting(m_FreeCamera.camera.gameObject, color, intensity, offset);
            }
            CSTransform.SetSafeActive(m_fixationTargetCamera.gameObject, false);
            SetDirectionalLightSetting(m_fixationTargetCamera.gameObject, color, intensity, offset);
            CSTransform.SetSafeActive(m_FBXCamera.camera.gameObject, false);
            SetDirectionalLightSetting(m_FBXCamera.camera.gameObject, color, intensity, offset);

        }

        // 自由視点カメラ
        public void InitFreeCamera()
        {
            // Restores the initial pitch and yaw and cancels any blend in progress.
            m_FreeCameraPitch = m_FreeCameraPitchInit;
            m_FreeCameraYaw = m_FreeCameraYawInit;
            m_FreeCameraDelayCount = m_FreeCameraDelayMax = 0.0f;
        }

        private void UpdateFreeCamera()
        {
            // Each frame either advances a blend or applies touch input. During a blend, the orbit
            // pose is computed and then interpolated from the saved original pose by elapsed /
            // length. Reaching 1 ends the blend and places the camera exactly on the orbit.
            if (m_FreeCamera == null) return;

            if (m_FreeCameraDelayMax > 0.0f)
            {
                // ゲームのカメラと切り替える処理
                //--------------
                m_FreeCameraDelayCount += Time.deltaTime;
                float blend = m_FreeCameraDelayCount / m_FreeCameraDelayMax;
                if (blend >= 1.0f)
                {
                    m_FreeCameraDelayCount = m_FreeCameraDelayMax = 0.0f;
                    // ブレンドを終了したのでタッチ操作によるカメラの設定を毎フレーム反映する
                    UpdateFreeCameraParam();
                }
                else
                {
                    Quaternion rot = Quaternion.Euler(m_FreeCameraPitch, m_FreeCameraYaw, 0.0f);
                    Vector3 vec = new Vector3(0.0f, 0.0f, m_FreeCameraRadius);
                    Transform tf = m_FreeCamera.camera.transform;
                    tf.localPosition = m_FreeCameraTarget + rot * vec;
                    tf.LookAt(m_FreeCameraTarget);

                    tf.localPosition = Vector3.Lerp(m_FreeCameraOriginalPosition, tf.localPosition, blend);
                    tf.localRotation = Quaternion.Lerp(m_FreeCameraOriginalRotation, tf.localRotation, blend);
                }

                //-------------
            }
            else
            {
                // 自由視点カメラ上のタッチ操作でカメラパラメータを操作する処理
                //-------------
                if (m_FreeCameraTouch != null)
                {
                    if (!m_FreeCameraTouchFlag)
                    {
                        // タップ押下待ち
                        if (m_FreeCameraTouch.State == eBtnState.Press)
                        {
                            // A press starts a drag and records its start in GetTapPosition's
                            // centered coordinates. While no drag is active and there is no press,
                            // the button is reset every frame.
                            m_FreeCameraTouchFlag = true;
                            GetTapPosition(ref m_FreeCameraTouchStart);
                        }
                        else
                        {
                            m_FreeCameraTouch.Reset();
                        }
                    }
                    else
                    {
                        // タップ中
                        if (cInput.TouchCount == 0 || m_FreeCameraTouch.State == eBtnState.Release
                            || m_FreeCameraTouch.State == eBtnState.HoldRelease)
                        {
                            // タップを離したタイミングでのスナップ判定
                            m_FreeCameraTouchFlag = false;
                            // On release, a yaw inside a snap band jumps to its nearer edge. With
                            // 30 and 100, a yaw of 50 snaps to 30 and 80 snaps to 100. In the
                            // mirrored band, 280 snaps to 260 and 310 to 330. The orbit pose is
                            // placed before the yaw changes, so the blend runs from the pre-snap
                            // pose.
                            GetTapPosition(ref m_FreeCameraTouchStart);
                            bool snap = false;
                            if (m_FreeCameraYaw > m_FreeCameraYawSnapMin && m_FreeCameraYaw < m_FreeCameraYawSnapMax)
                            {
                                UpdateFreeCameraParam();
                                m_FreeCameraYaw = (m_FreeCameraYaw < (m_FreeCameraYawSnapMin + m_FreeCameraYawSnapMax) * 0.5f) ? m_FreeCameraYawSnapMin : m_FreeCameraYawSnapMax;
                                snap = true;
                            }
                            else if (m_FreeCameraYaw < (360.0f - m_FreeCameraYawSnapMin) && m_FreeCameraYaw > (360.0f - m_FreeCameraYawSnapMax))
                            {
                                UpdateFreeCameraParam();
                                m_FreeCameraYaw = (m_FreeCameraYaw < (360.0f - (m_FreeCameraYawSnapMin + m_FreeCameraYawSnapMax) * 0.5f)) ? (360.0f - m_FreeCameraYawSnapMax) : (360.0f - m_FreeCameraYawSnapMin);
                                snap = true;
                            }
                            if (snap)
                            {
                                // A snap starts a 0.25-second blend from the current pose. The
                                // method returns before UpdateFreeCameraParam, so the blend branch
                                // moves the camera from the next frame on.
                                m_FreeCameraDelayMax = c_GlobalCameraMoveLastEntireSecMax;
                                m_FreeCameraDelayCount = 0.0f;
                                Transform tf = m_FreeCamera.camera.transform;
                                m_FreeCameraOriginalPosition = tf.localPosition;
                                m_FreeCameraOriginalRotation = tf.localRotation;
                                return;
                            }
                        }
                        else
                        {
                            GetTapPosition(ref m_FreeCameraTouchNow);

                            Vector2 diff = m_FreeCameraTouchNow - m_FreeCameraTouchStart;
                            // A drag across the full screen width turns the yaw by 360 degrees, so
                            // 0.1 of the width turns it by 36. The yaw is wrapped back into 0 to
                            // 360.
                            m_FreeCameraYaw += 360.0f * diff.x;
                            if (m_FreeCameraYaw > 360.0f)
                            {
                                m_FreeCameraYaw -= 360.0f;
                            }
                            else if (m_FreeCameraYaw < 0.0f)
                            {
                                m_FreeCameraYaw += 360.0f;
                            }
                            // A full-height drag changes the pitch by 45 degrees, with upward
                            // drags lowering it, clamped to the min and max. The start point
                            // advances each frame, so only the movement since the last frame
                            // counts.
                            m_FreeCameraPitch -= 45.0f * diff.y;
                            if (m_FreeCameraPitch < m_FreeCameraPitchMin)
                            {
                                m_FreeCameraPitch = m_FreeCameraPitchMin;
                            }
                            else if (m_FreeCameraPitch > m_FreeCameraPitchMax)
                            {
                                m_FreeCameraPitch = m_FreeCameraPitchMax;
                            }
                            m_FreeCameraTouchStart = m_FreeCameraTouchNow;
                        }
                    }
                    UpdateFreeCameraParam();
                }
                //-------------
            }
        }

        private void UpdateFreeCameraParam()
        {
            // For example, with pitch 0, yaw 180, radius 13.5 and target (0,1,1.5), the camera
            // sits at (0,1,-12) looking toward +z.
            Quaternion rot = Quaternion.Euler(m_FreeCameraPitch, m_FreeCameraYaw, 0.0f);
            Vector3 vec = new Vector3(0.0f, 0.0f, m_FreeCameraRadius);
            m_FreeCamera.camera.transform.localPosition = m_FreeCameraTarget + rot * vec;
            m_FreeCamera.camera.transform.LookAt(m_FreeCameraTarget);
        }

        private bool GetTapPosition(ref Vector2 outScreenPosition)
        {
            // Converts touch 0 to screen fractions centered on 0, from -0.5 to 0.5, so the screen
            // center gives (0,0). Without a touch it returns false and leaves the output
            // unchanged.
            Vector2 screenPosition = new Vector2();
            if (cInput.GetTouchScreenPosition(ref screenPosition, 0))
            {
                outScreenPosition.x = (float)screenPosition.x / (float)Screen.width - 0.5f;
                outScreenPosition.y = (float)screenPosition.y / (float)Screen.height - 0.5f;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sets the directional light setting.
        /// </summary>
        /// <param name="obj">Object.</param>
        public void SetDirectionalLightSetting(GameObject obj, Color color, float intensity, Vector3 offset)
        {
            if (obj == null)
            {
                return;
            }

            // Looks only for a direct child named "Directional light". AddLight gives clones the
            // template's name, so only lights cloned from a template with that name are found.
            GameObject light = obj.transform.FindChild("Directional light").gameObject;
            if (light == null)
            {
                return;
            }

            light.transform.Rotate(offset);

            Light l = light.GetComponent<Light>();
            if (l == null)
            {
                return;
            }

            l.color = color;
            l.intensity = intensity;
        }

        /// <summary>
        /// Sets the color of the background.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetColorBackground(Color color)
        {
            // Requires an active camera.
            ActiveCamera.camera.backgroundColor = color;
        }

        public delegate bool dHideNodeCheckerProcess(cMbBattlePointNode node);
        /// <summary>
        /// Shows a node's actor when check returns true and hides it otherwise. Nodes without an
        /// actor are skipped.
        /// </summary>
        public void ShowHideNode(dHideNodeCheckerProcess check)
        {
            NodeProcess((GameObject o, cMbBattlePointNode node) =>
                {
                    if (node.Actor != null)
                    {
                        if (check(node))
                        {
                            node.Actor.Show();
                        }
                        else
                        {
                            node.Actor.Hide();
                        }
                    }
                });
        }

        public Light getActiveLight()
        {

            // Returns the first direct child of the active camera that has a Light, or null.
            if (null != ActiveCamera)
            {
                foreach (Transform child in ActiveCamera.camera.transform)
                {
                    var light = child.gameObject.GetComponent<Light>();
                    if (null != light)
                    {
                        return light;
                    }
                }
            }

            return null;
        }


        /// <summary>プラチナバグだいぶ後半に判明したバトルシーン3Dの侍アニメ常時リセット問題解消処理 の最終部
        /// シアセットアップ時の「特定の戦闘点ノードにアニメーターをバインド」処理を実行する</summary>
        public void bindAnimatorController(UnityEngine.RuntimeAnimatorController anicon)
        {
            // Assigns anicon to every AnimatorDummy animator that Awake created anywhere under
            // this object.
            GameObject shyasetup = this.gameObject;
            cUtility.GameObjectRecursiveProcessFromParent(shyasetup, (GameObject obj) =>
            {
                if (BATTLE_POINT_ANIMATOR_NODE_NAME == obj.name)  
                {
                    Animator animator = obj.GetComponent<Animator>();
                    if (animator != null)
                    {
                        animator.runtimeAnimatorController = anicon;
                    }
                }
            });
        }

        /// <summary>Battle Point 内の指定名前のオブジェクトノードを別の指定名前に入れ替える</summary>
        public void swapBattlePointNodeName(string par, string str0, string str1)
        {
            // For example, with par "Player/", str0 "Samurai0" and str1 "Samurai1", lookups of
            // Player/Samurai0 afterwards find the object that was Samurai1. Only the names change,
            // not where the objects sit in the hierarchy. Nothing happens if either object is
            // missing.
            GameObject c0 = SearchObjectFromName(par + str0);
            GameObject c1 = SearchObjectFromName(par + str1);
            if (c0 == null || c1 == null)
            {
                return;
            }
            // The two objects swap names. Cached entries in m_TargetNodePool are dropped so
            // later lookups resolve the new names.
            c0.name = str1;
            c1.name = str0;
            m_TargetNodePool.Clear();
        }

        /// <summary>EnemyをTargetAllの顔係に</summary>
        public void showTargetAllEnemy()
        {
            // At most one all-target object is shown at a time; this shows the enemy's and hides
            // the player's.
            if (m_TargetAllEnemy != null)
            {
                CSTransform.SetSafeActive(m_TargetAllEnemy, true);
            }
            if (m_TargetAllPlayer != null)
            {
                CSTransform.SetSafeActive(m_TargetAllPlayer, false);
            }
        }

        /// <summary>PlayerをTargetAllの顔係に</summary>
        public void showTargetAllPlayer()
        {
            // The mirror of showTargetAllEnemy: shows the player's all-target object and hides the
            // enemy's.
            if (m_TargetAllEnemy != null)
            {
                CSTransform.SetSafeActive(m_TargetAllEnemy, false);
            }
            if (m_TargetAllPlayer != null)
            {
                CSTransform.SetSafeActive(m_TargetAllPlayer, true);
            }
        }

        /// <summary>全魔力ターゲット非表示</summary>
        public void hideTargetAll()
        {
            if (m_TargetAllEnemy != null)
            {
                CSTransform.SetSafeActive(m_TargetAllEnemy, false);
            }

            if (m_TargetAllPlayer != null)
            {
                CSTransform.SetSafeActive(m_TargetAllPlayer, false);
            }
        }

        //カメラをフリー視点→グローバルに反映させる
        public void copyFreeCameraToGlobalCamera()
        {
            // Camera.CopyFrom copies the free camera's settings and transform onto the global
            // camera, and any running global move is marked finished. The global camera's default
            // pose is left unchanged.
            m_GlobalCamera.camera.CopyFrom(m_FreeCamera.camera);
            m_MoveGlobalCamera = false;
        }
    }
}
