/*
 * Shows queued mission-clear messages in batches of up to four slots. Entry appends text to a
 * queue, Kick starts processing, and Update runs a phase machine. Idle fills the slots from the
 * front of the queue and shows them, and Show waits WaitTime seconds. Hide waits for the hide
 * animation, then returns to Idle, or moves to Finish when the queue is empty. Entries added after
 * Finish restart the cycle, and Create loads and instantiates the prefab as a coroutine.
 */
using UnityEngine;
using System.Collections;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ミッションクリア　UIプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericUIMissionClear : aPrefabController
    {
        /// <summary>
        /// Wait is the first value, so a new instance starts in Wait and does nothing until Kick.
        /// </summary>
        enum ePhase{
            Wait,
            Idle,
            Show,
            Hide,
            Finish,
        };
        
        private const int Items = 4;
        /// <summary>
        /// Seconds a batch stays up before it is hidden.
        /// </summary>
        private const float WaitTime = 1.3f;
        
        private ePhase m_Phase;
        /// <summary>
        /// First-in, first-out queue of texts; SetUp removes entries from the front as it fills the
        /// slots.
        /// </summary>
        private ArrayList m_Missions = new ArrayList();
        private float m_WaitTime;
        UnityEngine.GameObject[] m_Display = new UnityEngine.GameObject[Items];
        UILabel[] m_Label = new UILabel[Items];

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericUIMissionClear( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// ミッションを登録する。
        /// </summary>
        /// <param name="text"></param>
        public void Entry( string text )
        {
            m_Missions.Add( text );
        }
        /// <summary>
        /// 実行。
        /// </summary>
        public void Kick()
        {
            // Only the first Kick has an effect; later calls leave the running phase alone.
            if ( m_Phase == ePhase.Wait ) {
                m_Phase = ePhase.Idle;
            }
        }
        
        /// <summary>
        /// 生成 
        /// </summary>
        /// <returns></returns>
        public IEnumerator Create( eLayer layer = eLayer.Generic )
        {
            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load( "UI/Generic/UIMissionClear" );
            // Waits one frame per pass until the bundle has loaded.
            while ( ab.IsLoading ) {
                // Yield waits for the next frame.
                yield return null;
            }
            rm.InstantiatePrefabUI( ab.Object, this, layer );
            // Unloads the bundle once the prefab has been instantiated.
            ab.Unload( false );
        }
        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Awake()
        {
            // 初期化.
			Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
            for ( int i = 0; i < Items; i++ ) {
                // Slots are looked up by 1-based names, so index 0 uses "Disp1" and "Label1". All
                // four pairs must exist.
                m_Display[i] = indexer.getGameObject( "Disp" + (i+1) );
                m_Label[i] = indexer.getGameObject( "Label" + (i+1) ).GetComponent<UILabel>();
            }
            // 初期化表示.
            ShowInit();
        }
        /// <summary>
        /// 初期化後のコールバック.
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            InitializeEnd();
        }
        /// <summary>
        /// 更新処理.
        /// </summary>
        public override void Update()
        {
            // 初期化が終わっていない場合は何もしない.
            if ( !IsInitialize ) {
                return;
            }
			            
            // 再生中か.
            if ( IsPlaying ) {
                return;
            }
            
            // Runs only when nothing is animating, so each phase's work happens between the show
            // and hide animations.
            switch( m_Phase ){
                case ePhase.Idle:
                    // A new batch starts only once the previous one is hidden and text is waiting.
                    if ( !IsShow && m_Missions.Count > 0 ) {
                        SetUp();
                        Show();
                        m_Phase = ePhase.Show;
                        m_WaitTime = WaitTime;
                    }
                    break;
                case ePhase.Show:
                    m_WaitTime -= Time.deltaTime;
                    // With WaitTime 1.3, a batch stays up about 1.3 seconds from the end of its
                    // show animation, because the timer does not run while IsPlaying.
                    if ( m_WaitTime <= 0 ) {
                        Hide();
                        m_Phase = ePhase.Hide;
                    }
                    break;
                case ePhase.Hide:
                    if ( !IsPlaying ) {
                        // Reached on the first frame that is not animating after Hide, so the hide
                        // animation has finished.
                        m_Phase = ( m_Missions.Count > 0 ? ePhase.Idle : ePhase.Finish );
                    }
                    break;
                case ePhase.Finish:
                    // Entries added after finishing restart the cycle, and IsFinished turns false
                    // again.
                    if ( m_Missions.Count > 0 ) {
                        m_Phase = ePhase.Idle;
                    }
                    break;
            }
        }
        
        /// <summary>
        /// セットアップする.
        /// </summary>
        private void SetUp()
        {
            for ( int i = 0; i < Items; i++ ) {
                // Slots are filled in order, and once the queue is empty the remaining slots are
                // hidden. Example: six entries show four in the first batch, then two with slots 3
                // and 4 hidden.
                if ( m_Missions.Count == 0 ) {
                    CSTransform.SetSafeActive( m_Display[i], false );
                } else {
                    CSTransform.SetSafeActive( m_Display[i], true );
                    m_Label[i].text = (string)m_Missions[0];
                    m_Missions.RemoveAt( 0 );
                }
            }
        }
        
        /// <summary>
        /// 表示.
        /// </summary>
        /// <param name="delay"></param>
        public override void Show( float delay = 0.0f )
        {
            base.Show( delay );
        }
        
        /// <summary>
        /// 消す.
        /// </summary>
        /// <param name="delay"></param>
        public override void Hide( float delay = 0.0f )
        {
            base.Hide( delay );
        }

        /// <summary>
        /// 終了したかどうか.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is finished; otherwise, <c>false</c>.
        /// </value>
        public bool IsFinished {
            get 
            {
                // False before Kick, and also while batches are still cycling.
                return (m_Phase == ePhase.Finish);
            }
        }
    }
}
