/*
 * Shows a one-line message that removes itself after a set time. Open places the label at the top
 * or the center, stores the lifetime, writes the text and shows it. Update counts the lifetime
 * down and hides the message when it runs out.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用ロード画面プレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericLineMessage : aPrefabController
    {
        /// <summary>
        /// Default lifetime in seconds used by Open.
        /// </summary>
        private const float EraseTime = 4.0f;
        /// <summary>
        /// Local Y positions that setPosition applies to the prefab root.
        /// </summary>
        private const int PositionY_Top = 180;
        private const int PositionY_Center = 0;
        
        /// <summary>
        /// Seconds left before the message hides itself; zero or below means no countdown.
        /// </summary>
        float m_Count;
        UILabel m_Text;
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericLineMessage( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// 初期化.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            GameObject text = indexer.getGameObject("Text");
            // The "Text" entry must exist and carry a UILabel, because SetText uses it without
            // checks.
            m_Text = text.GetComponent<UILabel>();
           
            this.ShowInit();
        }
        /// <summary>
        /// 初期化後のコールバック.
        /// </summary>
        public override void Start()
        {
            // 初期化が終わったらキックされる.
            this.InitializeEnd();
        }
        /// <summary>
        ///  更新処理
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
            // The countdown pauses while the show or hide animation plays, because of the
            // IsPlaying return above. Hide is called once, on the frame the value crosses zero.
            if ( m_Count > 0.0f ) {
                m_Count -= Time.deltaTime;
                if ( m_Count <= 0.0f ) {
                    this.Hide( 0.0f );
                }
            }
        }
        /// <summary>
        /// テキストをセットする.
        /// </summary>
        /// <param name="text"></param>
        public void SetText( string text )
        {
            m_Text.text = text;
        }
        /// <summary>
        /// オープン.
        /// </summary>
        /// <param name="erase_time"></param>
        /// <param name="text"></param>
        public void Open( string text, float erase_time  = EraseTime, eLineMessagePosition position = eLineMessagePosition.Top )
        {
            setPosition( position );
            // An erase_time of zero or less never triggers the automatic hide.
            m_Count = erase_time;
            SetText( text );
            // 表示.
            Show( 0.0f );            
        }
        private void setPosition( eLineMessagePosition position )
        {
            // Any position other than Top or Center leaves the current height unchanged.
            switch ( position ) {
            case eLineMessagePosition.Top:
                CSTransform.SetLocalY( Object.transform, PositionY_Top );
                break;
            case eLineMessagePosition.Center:
                CSTransform.SetLocalY( Object.transform, PositionY_Center );
                break;
            }
        } 
    }
}
