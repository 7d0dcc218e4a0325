/*
 * Drives a dialog with one button. Awake looks up the agree button, its sprite and its sound
 * through the indexer. SetButton swaps the button image and sound for the chosen eType. Update
 * closes the dialog when that button is released or the back button is pressed. A callback given
 * to SetSubmitProcess is called once with true on that close. SetButton and Update both rely on
 * Awake having found the button parts first.
 */
namespace Samurai.App.Generic
{
    /// <summary>
    /// コモンダイアログプレハブ制御.
    /// </summary>
    public class cPrefabControllerGenericCommonDialog : aPrefabControllerGenericDialog
    {
        /// <summary>
        /// Should be synchronized of <code>UI\Generic\UICommonDialog</code>.
        /// </summary>
        public enum eType
        {
            Cancel,
            Close,
            Retry,
            Return,
            Ok,
            NoButton,
        }
        
        private cPrefabControllerGenericCommonDialog.eType m_Type;          //!< ボタンの種類.
        private Samurai.UI.cMbUIControlButton m_ButtonAgree;                //!< 同意のボタン.
        /// <summary>
        /// Sound component of the agree button; SetButton changes which effect it plays for the
        /// Close type.
        /// </summary>
        private Samurai.UI.cMbUIControlPlaySound m_AgreeSound;
        private UISprite m_SpriteAgree;                                     //!< 同意のボタンサイン.
        
        private dCommonDialogSubmitProcess m_dCommonDialogSubmitProcess;    //!< コモンダイアの結果を処理する.
        
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerGenericCommonDialog( aSceneController parentScene ) : base( parentScene )
        {
        }
        /// <summary>
        /// Replaces any earlier callback. Update clears it after calling it, so it must be set
        /// again for each showing that should report back.
        /// </summary>
        public void SetSubmitProcess( dCommonDialogSubmitProcess process )
        {
            m_dCommonDialogSubmitProcess = process;
        }
        public override void Awake()
        {
            base.Awake();
            // インデクサからボタンを取得しておく.
            if ( m_Indexer != null ) {
                // If the indexer is missing, every lookup below is skipped and the button fields
                // stay null. The "Agree" object is switched on whenever it exists.
                UnityEngine.GameObject obj = m_Indexer.getGameObject( "Agree" );
                if ( obj != null ) {
                    CSTransform.SetSafeActive( obj, true );
                }
                // The sprite and sound are only fetched when the button object exists, so
                // otherwise all three stay null together.
                obj = m_Indexer.getGameObject("AgreeButton");
                if (obj != null) {
                    m_ButtonAgree = obj.GetComponent<Samurai.UI.cMbUIControlButton>();
                    m_SpriteAgree = m_Indexer.getComponent<UISprite>( "AgreeSprite" );
                    m_AgreeSound = m_Indexer.getComponent<Samurai.UI.cMbUIControlPlaySound>("AgreeSound");
                }
            }
            
            // 初期化表示.
            this.ShowInit();
        }
        public override void Start()
        {
            this.InitializeEnd();
        }
        public override void Update()
        {
            // 動作.
            if ( !this.IsInitialize ) {
                return;
            }
            if ( this.IsPlaying ) {
                return;
            }
            
            // 入力.
            if ( m_ButtonAgree.State == eBtnState.Release
              || this.BackButton ) {
                // Hides with no delay, before the callback runs.
                this.Hide(0.0f);
                
                // コモンダイアログ処理.
                if ( m_dCommonDialogSubmitProcess != null ) {
                    // Reports true, then drops the reference so that a later frame that still sees
                    // Release or back cannot call it again.
                    m_dCommonDialogSubmitProcess(true);
                    m_dCommonDialogSubmitProcess = null;
                }
            }
        }
        /// <summary>
        /// ボタンをセットする.
        /// </summary>
        /// <param name="type"></param>
        public void SetButton( cPrefabControllerGenericCommonDialog.eType type )
        {
            m_Type = type;
            string spriteName;
            // Each type maps to one sprite name, and Close also changes the agree sound. Any value
            // outside the enum falls back to the Cancel image.
            switch ( m_Type ) {
            case cPrefabControllerGenericCommonDialog.eType.Cancel:
                spriteName = "ibtn_d_cancel";
                break;
            case cPrefabControllerGenericCommonDialog.eType.Close:
                spriteName = "ibtn_d_close";
                SetAgreeQueName( m_AgreeSound, ePermanentlySE.se003_Cancel );
                break;
            case cPrefabControllerGenericCommonDialog.eType.Retry:
                spriteName = "ibtn_d_retry";
                break;
            case cPrefabControllerGenericCommonDialog.eType.Return:
                spriteName = "ibtn_d_return";
                break;
            case cPrefabControllerGenericCommonDialog.eType.Ok:
                spriteName = "ibtn_d_ok";
                break;
            case cPrefabControllerGenericCommonDialog.eType.NoButton:
                // ボタン全体を隠す.
                CSTransform.SetSafeActive( CSTransform.GetParent( m_SpriteAgree.gameObject ), false );
                // NoButton hides the sprite's parent and returns before the sprite fields are
                // touched, so the previous image stays on the hidden object.
                return;
            default:
                spriteName = "ibtn_d_cancel";
                break;
            }
            // ボタン画像更新.
            m_SpriteAgree.spriteName = spriteName;
            // Resizes the sprite to the atlas entry's width so its width matches the new image.
            m_SpriteAgree.width = m_SpriteAgree.atlas.GetSprite( spriteName ).width;
            // The button's normal sprite is set too, so the button shows the same image when it
            // returns to its normal state.
            m_ButtonAgree.button.normalSprite = spriteName;
        }

        private void SetAgreeQueName( Samurai.UI.cMbUIControlPlaySound agreeSound, ePermanentlySE queName)
        {
            // Does nothing when the button has no sound component.
            if ( agreeSound == null ) return;
            agreeSound.m_SE = queName;
        }
    }
}
