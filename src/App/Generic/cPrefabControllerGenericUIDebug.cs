/*
 * Debug overlay made of a toggle button and a text window. The button stays disabled and the
 * window hidden until SetCallback supplies a callback. From then on each button release toggles
 * the window, and opening it calls the callback with this controller so the callback can fill the
 * window through SetText. Clearing the callback disables the button again and closes an open
 * window.
 */
using UnityEngine;
using Samurai.UI;

namespace Samurai.App.Generic
{
    /// <summary>
    /// 汎用デバッグUIプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericUIDebug : aPrefabController
    {
        /// <summary>
        /// コールバック用デリゲート.
        /// </summary>
        /// <param name="pc"></param>
        public delegate void Callback( cPrefabControllerGenericUIDebug pc );
        
        private cMbUIControlButton m_Button;
        private UILabel m_Text;
        private GameObject m_Window;
        private Callback m_Callback;
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericUIDebug( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            m_Button = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
            
            m_Window = indexer.getGameObject("Window");
            m_Text = indexer.getGameObject("Text").GetComponent<UILabel>();
            // Starts closed and not interactive; SetCallback is what enables the button.
            CSTransform.SetSafeActive( m_Window, false );
            m_Button.Mode = eBtnInputMode.Disable;
            
            // 初期化表示.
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
        /// 更新.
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
            // 表示領域が表示中でない場合はボタン更新しない.
            if ( !this.IsShow ) {
                // The button is only read while the overlay is shown and not animating.
                return;
            }
            
            if ( m_Button.State == eBtnState.Release ) {
                // A release while the window is open always closes it, even if the callback has
                // since been removed.
                if ( m_Window.activeSelf ) {
                    CSTransform.SetSafeActive( m_Window, false );
                } else {
                    // Opening needs a callback. The window is activated before the call, so text
                    // the callback sets goes into an active window.
                    if ( m_Callback != null ) {
                        CSTransform.SetSafeActive( m_Window, true );
                        // コールバック呼ぶ.
                        this.m_Callback( this );
                    }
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
        /// コールバックをセットする.
        /// </summary>
        /// <param name="cb"></param>
        public void SetCallback( Callback cb )
        {
            m_Callback = cb;
            // Passing null disables the button and closes the window if it is open. Any other
            // value enables the button without opening the window.
            if ( cb == null ) {
                m_Button.Mode = eBtnInputMode.Disable;
                if ( m_Window.activeSelf ) {
                    CSTransform.SetSafeActive( m_Window, false );
                }
            } else {
                m_Button.Mode = eBtnInputMode.Enable;
            }
        }
    }
}
