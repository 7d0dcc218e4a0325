using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// A prefab controller home UI kunoichi skill cut in item.
    /// </summary>
    public class cPrefabControllerHomeUIKunoichiSkillCutInItem : aPrefabController
    {
        /// <summary>
        /// Number of Update ticks the banner stays fully shown before it is hidden. It is counted
        /// in frames, not seconds.
        /// </summary>
        private const int PlayTime = 60;

        /// <summary>
        /// The kuno.
        /// </summary>
        private App.Common.cKunoichi m_Kuno;


        /// <summary>
        /// The skill.
        /// </summary>
        private App.Common.cKunoichiSkillData m_Skill;

        /// <summary>
        /// The member count.
        /// </summary>
        private static int m_MemberCount;

        /// <summary>
        /// The play count.
        /// </summary>
        private static int m_PlayCount;


        /// <summary>
        /// The over count.
        /// </summary>
        private static int m_OverCount;

        /// <summary>
        /// The wait.
        /// </summary>
        private int m_Wait;

        /// <summary>
        /// The count.
        /// </summary>
        private int m_Count;

        /// <summary>
        /// The phase.
        /// </summary>
        private ePhase m_Phase;

        /// <summary>
        /// The base.
        /// </summary>
        private UISprite m_Base;

        /// <summary>
        /// The thumb.
        /// </summary>
        private UISprite m_Thumb;

        /// <summary>
        /// The name.
        /// </summary>
        private UILabel m_Name;

        /// <summary>
        /// Phases
        /// </summary>
        private enum ePhase : int
        {
            /// <summary>
            /// None is both the starting state and the final state, so an item that was never
            /// created or has already finished does nothing in checkPhase.
            /// </summary>
            None,
            Sync,
            Wait,
            Play,
            Over,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="cPrefabControllerHomeUIKunoichiSkillCutInItem" /> class.
        /// </summary>
        /// <param name="parentScene">A scene controller</param>
        public cPrefabControllerHomeUIKunoichiSkillCutInItem( aSceneController parentScene )
            : base( parentScene )
        {
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_Base = indexer.getComponent<UISprite>( "Base" );
            this.m_Thumb = indexer.getComponent<UISprite>( "Thumb" );
            this.m_Name = indexer.getComponent<UILabel>( "Name" );

            this.ShowInit();
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// Update instance.
        /// </summary>
        public override void Update()
        {
            if( this.IsInitialize == false ) {
                return;
            }

            if( this.IsPlaying == true ) {
                return;
            }

            this.checkPhase();
        }

        /// <summary>
        /// Checks the phase.
        /// </summary>
        private void checkPhase()
        {
            switch( this.m_Phase ) {
                // Each banner holds here until every member counted by Init has finished setData.
                // Then all of them start their own wait on the same tick. For example, with
                // Init(3), no banner leaves Sync until m_PlayCount reaches 3.
                case ePhase.Sync: // 同期
                    if( m_MemberCount == m_PlayCount ) {
                        this.m_Phase = ePhase.Wait;
                        // The per-item delay is copied in only when syncing ends. This lets
                        // banners with different wait values start in a staggered order from a
                        // common moment.
                        this.m_Count = this.m_Wait;
                    }
                    break;

                case ePhase.Wait: // 待機
                    this.m_Count--;
                    // The check is < 0, not <= 0, so a wait of N shows the banner after N+1 ticks.
                    // A wait of 0 still takes one tick.
                    if( this.m_Count < 0 ) {
                        this.Show( 0.0f );
                        this.m_Phase = ePhase.Play;
                        this.m_Count = PlayTime;
                    }
                    break;

                case ePhase.Play: // Play
                    // The countdown only runs once the show animation has finished, so PlayTime
                    // does not include the fade-in.
                    if( this.IsShow == true ) {
                        this.m_Count--;
                        if( this.m_Count <= 0 ) {
                            this.Hide( 0.0f );
                            this.m_Phase = ePhase.Over;
                        }
                    }
                    break;

                case ePhase.Over: // 終了
                    if( this.IsHide == true ) {
                        if( this.IsHide == true ) {
                            this.m_Phase = ePhase.None;
                            // This counter is shared by every item. isOver becomes true once as
                            // many items have finished as Init was told about.
                            m_OverCount++;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Create the specified ab0 and name.
        /// </summary>
        /// <param name="ab0">アセットバンドル</param>
        /// <param name="name">名前</param>
        public System.Collections.IEnumerator Create( cAssetBundle ab0 = null, string name = null )
        {
            // With neither a bundle nor a name there is nothing to load. The phase then stays None
            // and the item never plays.
            if( name == null && ab0 == null ) {
                yield break;
            }

            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = ab0;
            if( ab0 == null ) {
                ab = rm.Load( name, false );
            }
            while( ab.IsLoading == true ) {
                yield return null;
            }
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.Generic, string.Empty );
            // Only a bundle loaded here is unloaded. A bundle passed in by the caller stays owned
            // by the caller.
            if( ab0 == null ) {
                ab.Unload( false );
            }

            // Sync is set only after the prefab exists. Before that, Update stays in None.
            this.m_Phase = ePhase.Sync;
        }

        /// <summary>
        /// Creates the set data.
        /// </summary>
        /// <returns>The set data.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="skill">Skill.</param>
        /// <param name="wait">Wait.</param>
        public System.Collections.IEnumerator setData( Samurai.App.Common.eKunoichi id, Samurai.App.Common.eKunoichiSkill skill, int wait )
        {
            // Either lookup may return null. apply and OnDestroy check for null, and the thumbnail
            // and name are then left as they were.
            this.m_Kuno = ParamManager.Player.findKunoichi( id );
            this.m_Skill = ParamManager.getKunoichiSkillData( skill );
            this.m_Wait = wait;

            if( this.m_Kuno != null ) {
                // The atlas must finish loading before apply assigns it to the thumbnail sprite.
                yield return cGameManager.StartCoroutine( this.m_Kuno.loadThumbAtlas( false ) );
            }

            this.apply();

            // This is counted last, so Sync cannot end until this item's data and atlas are in
            // place.
            m_PlayCount++;
        }

        /// <summary>
        /// Apply
        /// </summary>
        private void apply()
        {
            if( this.m_Kuno != null ) {
                this.m_Thumb.atlas = this.m_Kuno.getThumbAtlas();
            }
            if( this.m_Skill != null ) {
                this.m_Name.text = this.m_Skill.Name;
            }

            // There is one base colour per character ID, indexed directly by ID. The ID must be
            // between 0 and 7, or the lookup throws.
            Color32[] list = new Color32[] {
                new Color( 1.0f, 1.0f, 1.0f ),
                new Color32( 255, 0, 174, 255 ),
                new Color32( 255, 245, 86, 255 ),
                new Color32( 150, 0, 255, 255 ),
                new Color32( 77, 227, 211, 255 ),
                new Color( 1.0f, 1.0f, 1.0f ),
                new Color( 1.0f, 1.0f, 1.0f ),
                new Color( 1.0f, 1.0f, 1.0f ),
            };

            if( this.m_Kuno != null ) {
                this.m_Base.color = list[ (int)this.m_Kuno.ID ];
            }
        }

        /// <summary>
        /// Releases all resources used by the <see cref="cPrefabControllerHomeUIKunoichiSkillCutInItem"/> object.
        /// </summary>
        public override void OnDestroy()
        {
            if( this.m_Kuno != null ) {
                // This releases the atlas loaded in setData, so each loaded atlas is paired with
                // one release.
                this.m_Kuno.releaseThumbAtlas();
                this.m_Kuno = null;
            }

            base.OnDestroy();
        }

        /// <summary>
        /// 終了
        /// </summary>
        public static bool isOver
        {
            get{
                // This uses <= so the property also reports true when Init(0) was called with no
                // members.
                if( m_MemberCount <= m_OverCount ) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Init the specified count.
        /// </summary>
        /// <param name="count">Count.</param>
        public static void Init( int count )
        {
            // This must be called before any item is created or given data. It resets the counters
            // shared by all items in a batch.
            m_MemberCount = count;
            m_PlayCount = 0;
            m_OverCount = 0;
        }
    }
}
