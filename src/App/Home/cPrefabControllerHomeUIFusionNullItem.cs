/*
 * Controller for a placeholder item that can load a prefab into itself and be placed into a
 * UIGrid. Awake caches the root object, which the State property reads to report the button state.
 * setGrid only records the target grid and raises a request flag. Update performs the actual
 * AddChild once initialization has ended and no show or hide is playing, so a caller may set the
 * grid before the object is ready.
 */
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// UIFusionNullItem のコントロールクラスです。
    /// </summary>
    public class cPrefabControllerHomeUIFusionNullItem : aPrefabController
    {
        /// <summary>ベースオブジェクト</summary>
        private UnityEngine.GameObject m_Base;

        /// <summary>配置先グリッド</summary>
        private UIGrid m_ParentGrid;

        /// <summary>グリッド配置要求フラグ</summary>
        private bool m_reqGrid;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public cPrefabControllerHomeUIFusionNullItem(aSceneController parentScene) : base( parentScene ) { }

        /// <summary>
        /// Awake です。
        /// </summary>
        public override void Awake() 
        {
            // m_Base is captured here, so State reports None if it is read before Awake has run.
            m_Base = this.Object;
            
            initDisp();
            
            ShowInit();
        }

        /// <summary>
        /// ディスプレイ関係を初期化します。
        /// </summary>
        private void initDisp()
        {
        }

        /// <summary>
        /// Start です。
        /// </summary>
        public override void Start()
        {
            InitializeEnd();
        }

        /// <summary>
        /// Update です。
        /// </summary>
        public override void Update()
        {
            if ( IsInitialize == false ) return;

            if ( IsPlaying == true ) return;

            // The request stays raised until applyGrid succeeds, so placement is retried every
            // idle frame.
            if ( m_reqGrid == true )
            {
                this.applyGrid();
            }
        }

        /// <summary>
        /// 配置先グリッドを設定します。
        /// </summary>
        public void setGrid( UnityEngine.GameObject parent )
        {
            // If the object has no UIGrid, the earlier grid is overwritten with null and no
            // request is raised.
            m_ParentGrid = parent.GetComponent<UIGrid>();
            if ( m_ParentGrid == null ) return;

            m_reqGrid = true;
        }

        /// <summary>
        /// 配置先グリッドを設定します。
        /// </summary>
        public void setGrid( UIGrid parent )
        {
            m_ParentGrid = parent;
            m_reqGrid = true;
        }

        /// <summary>
        /// グリッドへの配置を適用します。
        /// </summary>
        private void applyGrid()
        {
            // An early return leaves m_reqGrid true, so the placement is tried again on the next
            // Update.
            if ( m_ParentGrid == null ) return;
            if ( this.Object == null ) return;
            if ( this.Object.transform == null ) return;

            // The flag is cleared before AddChild, so the item is added to the grid once per
            // setGrid call.
            m_reqGrid = false;
            m_ParentGrid.AddChild( this.Object.transform );
        }

        /// <summary>
        /// ボタンの状態を返します。
        /// </summary>
        public eBtnState State
        {
            get
            {
                if ( m_Base == null ) return eBtnState.None;
                // The button component is looked up on the root object on every read, not cached.
                return m_Base.GetComponent<cMbUIControlButton>().State;
            }
        }

        /// <summary>
        /// 作成を試みる処理です。
        /// </summary>
        public System.Collections.IEnumerator Create( string name, eLayer layer = eLayer.UI, cAssetBundle ab0 = null ) 
        {
            // With neither a name nor a bundle there is nothing to load, so the coroutine ends
            // without instantiating anything.
            if ( name == null && ab0 == null ) yield break;

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = ab0;
            // A bundle passed in as ab0 is used as given and is not unloaded afterwards; only a
            // bundle loaded here by name is unloaded once the prefab has been instantiated.
            if ( ab0 == null) ab = rm.Load( name, false );
            while ( ab.IsLoading == true ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, layer, "" );
            if ( ab0 == null ) ab.Unload( false );
		}
	}
}
