/*
 * Runs a two-button confirmation dialog whose result is delivered through a callback only after
 * the dialog has finished hiding. Awake finds the yes and no buttons and their sprites by name
 * when they are present. SetButton swaps both buttons' art between the yes/no, ok/cancel and
 * retry/return sets, and Show marks the dialog Active. Update turns a yes release into Yes, and a
 * no release or the back button into No, then hides the dialog. On a later frame, once it is
 * hidden and not playing, Update calls the submit process once, passing true only for Yes, and
 * resets the state to None.
 */
namespace Samurai.App.Generic
{
    public class cPrefabControllerGenericYesNoDialog : aPrefabControllerGenericDialog
    {
		/// <summary>
		/// Chooses the sprite pair in SetButton. Whatever the type, the first button is the one
		/// that reports true.
		/// </summary>
		public enum eType
		{
			//YesNoタイプ
			YesNo = 0,
			//OkCancelタイプ
			OkCancel,
			//RetryReturnタイプ
			RetryReturn,
		}

		//==========================================
		//! Member変数
		//==========================================
		private							eType		m_Type;
		
        private Samurai.UI.cMbUIControlButton m_ButtonYes;
        private Samurai.UI.cMbUIControlButton m_ButtonNo;
		
		private UISprite				m_SpriteYes;
        private UISprite				m_SpriteNo;

		/// <summary>
		/// None means no result is pending, Active means the dialog is shown with no choice yet,
		/// and Yes or No is the choice. Only None holds back the callback.
		/// </summary>
		private eYesNoDialogState				m_State;
		/// <summary>
		/// Called once with the result and then cleared, so it must be set again before each Show
		/// that needs a result.
		/// </summary>
		private dYesNoDialogSubmitProcess		m_dYesNoDialogSubmitProcess;

        //==========================================
        //コンストラクタ /デストラクタ
        //==========================================

        //コンストラクタ
        public cPrefabControllerGenericYesNoDialog(aSceneController parentScene)
            : base(parentScene)
        {
        }

		//==========================================
		//! MonoBehaviour からのコールバック
		//==========================================
		public override void Awake()
        {
            base.Awake();

			// Each part is looked up only if it is present, so a missing button or sprite leaves
			// its field null instead of stopping Awake.
			if (m_Indexer != null)
			{
				UnityEngine.GameObject yesno_object = m_Indexer.getGameObject("YesNo");
				if (yesno_object != null)
				{
					CSTransform.SetSafeActive(yesno_object, true);
				}

				UnityEngine.GameObject yes_object = m_Indexer.getGameObject("YesButton");
				if (yes_object != null)
				{
					this.m_ButtonYes					= yes_object.GetComponent<Samurai.UI.cMbUIControlButton>();
					this.m_SpriteYes					= m_Indexer.getComponent<UISprite>("YesSprite");
				}

				UnityEngine.GameObject no_object = m_Indexer.getGameObject("NoButton");
				if (no_object != null)
				{
					this.m_ButtonNo						= no_object.GetComponent<Samurai.UI.cMbUIControlButton>();
					this.m_SpriteNo						= m_Indexer.getComponent<UISprite>("NoSprite");
				}
			
			}

			// Starting at None keeps Update from firing the callback before the dialog has ever
			// been shown.
			m_State										= eYesNoDialogState.None;

            ShowInit();
		}

        public void SetSubmitProcess(dYesNoDialogSubmitProcess process)
        {
            m_dYesNoDialogSubmitProcess                 = process;
        }

		/// <summary>
        /// 呼び出し処理
        /// </summary>
        /// <param name="delay"></param>
        public override void Show( float delay = 0.0f )
	    {
            // Setting Active arms the callback. If the dialog is then hidden some other way,
            // Update reports false, because only Yes counts as true.
            this.m_State								= eYesNoDialogState.Active;
            
            base.Show( delay );
        }

		/// <summary>
        /// 非表示処理
        /// </summary>
        /// <param name="delay"></param>
        public override void Hide( float delay = 0.0f )
	    {
            base.Hide( delay );
        }

        /// <summary>
        /// ゲームを生成する
        /// </summary>
        public override void Start()
        {
	        this.InitializeEnd();
        }

		/// <summary>
        /// 更新
        /// </summary>
        public override void Update()
	    {
		    if( this.IsInitialize == false )
		    {
			    return;
		    }

		    bool play = this.IsPlaying;

		    if( play )
		    {
			    return;
		    }

            // m_Hide comes from the base class, so the callback runs only after hiding. For
            // example, a Yes release calls Hide(0f), and a later frame with IsPlaying false then
            // calls process(true).
            if ( !play && m_Hide && m_dYesNoDialogSubmitProcess != null && m_State != eYesNoDialogState.None)
            {
                m_dYesNoDialogSubmitProcess(m_State == eYesNoDialogState.Yes);
                // Cleared so the result is reported exactly once per SetSubmitProcess.
                m_dYesNoDialogSubmitProcess                 = null;
                m_State                                     = eYesNoDialogState.None;
                return;
            }

			//==========================================
			// YESボタンが押された
			//==========================================
			if( this.m_ButtonYes.State == eBtnState.Release )
			{
				// Yes is checked first, so if both buttons report Release on the same frame, the
				// result is Yes.
				this.m_State							= eYesNoDialogState.Yes;
				this.Hide(0f);
			}
			//==========================================
			// NOボタンが押された
			//==========================================
			else if( this.m_ButtonNo.State == eBtnState.Release || this.BackButton == true )
			{
				// The back button counts the same as No.
				this.m_State							= eYesNoDialogState.No;
				this.Hide(0f);
			}
        }

		#region Extends
		public void SetButton(eType type)
		{
			this.m_Type = type;

			string yesname = string.Empty;
			string noname = string.Empty;

			switch(this.m_Type)
			{
				//YESNOタイプ
				case eType.YesNo:
				// Any value not listed falls through to the yes/no pair.
				default:
				yesname						= "ibtn_d_yes";
				noname						= "ibtn_d_no";
				break;
				//OkCancelタイプ
				case eType.OkCancel:
				yesname						= "ibtn_d_ok";
				noname						= "ibtn_d_cancel";
				break;
				//RetryReturnタイプ
				case eType.RetryReturn:
				yesname						= "ibtn_d_retry";
				noname						= "ibtn_d_return";
				break;
			}


			//Spriteの差し替え
			this.m_SpriteYes.spriteName						= yesname;
			// The sprite width is taken from the atlas entry, so each button resizes to the native
			// width of its new art. The name must exist in that sprite's atlas.
			UIAtlas atlas									= m_SpriteYes.atlas;
			UISpriteData data								= atlas.GetSprite(yesname);
			this.m_SpriteYes.width							= data.width;
			// normalSprite is updated as well, so the button's idle look matches the swapped
			// sprite.
			this.m_ButtonYes.button.normalSprite			= yesname;


			//Spriteの差し替え
			this.m_SpriteNo.spriteName						= noname;
			atlas											= m_SpriteNo.atlas;
			data											= atlas.GetSprite(noname);
			this.m_SpriteNo.width							= data.width;
			this.m_ButtonNo.button.normalSprite				= noname;
		}
		#endregion

    }
}
