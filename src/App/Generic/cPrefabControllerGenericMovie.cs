/*
 * Holds a movie display prefab. Awake finds the "MovieComponent" object, and the movie property
 * fetches its cMbUIMovieForUITexture on first use and caches it. The property must be read after
 * Awake.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ムービープレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericMovie : aPrefabController
    {
        GameObject m_movieObject;

        CriManaPlayer m_player;
        cMbUIMovieForUITexture m_movie;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericMovie( aSceneController parentScene ) : base( parentScene )
        {
        }
        public cMbUIMovieForUITexture movie
        {
            get
            {
                // Lazy lookup: it relies on m_movieObject, which Awake assigns.
                if ( m_movie == null ) {
                    m_movie = m_movieObject.GetComponent<cMbUIMovieForUITexture>();
                }
                return m_movie;
            }
        }
        /// <summary>
        /// 初期化前に呼ばれる.
        /// </summary>
        public override void Awake()
        {
            // Only the object is stored here; the component lookup waits until the movie property
            // is first read.
            m_movieObject  = SearchObjectFromName( "MovieComponent" );
            
            // 初期化表示.
            this.ShowInit();
        }
        /// <summary>
        /// 初期化後のコールバック
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            this.InitializeEnd();
        }
        /// <summary>
        /// 毎フレームの更新処理.
        /// </summary>
        public override void Update()
        {
            // 初期化が終わっていない場合は何もしない.
            if ( !this.IsInitialize ) {
                return;
            }
            
            // 再生中か.
            if ( this.IsPlaying ) {
                return;
            }
        }
    }
}
