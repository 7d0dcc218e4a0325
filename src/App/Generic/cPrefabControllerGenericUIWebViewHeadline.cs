/*
 * Shows a headline panel that frames a native web view, set up from one of four preset rows chosen
 * by an eHeadline value. Create loads and instantiates the prefab, then applies the row's window
 * inset, X button, back filter and title text, using UI fields that Awake fills in. Execute waits
 * for initialization, opens the web view through cNetworkManager with edge offsets scaled to the
 * screen, and then polls IsWebViewOpen once per frame. That flag is cleared by an X button release
 * in Update, by NextSceneCallback for rows with nextSceneDirect, or by outside code through its
 * public setter. Once it is cleared, the web view is closed and Executing returns to false.
 */
namespace Samurai.App.Generic
{
	using System.Collections;

	public class cPrefabControllerGenericUIWebViewHeadline : aPrefabController
	{
		// =======================================
		// Const変数宣言
		// =======================================
		private const int WebViewOffsetTop		= 74;
		/// <summary>
		/// Together with the top value, these are web view insets measured in a 1136-pixel-wide
		/// layout. OpenWebView scales them by screen width divided by 1136 and adds the row's
		/// bottom_offset to the bottom one.
		/// </summary>
		private const int WebViewOffsetLeft		= 18;
		private const int WebViewOffsetRight	= 22;
		private const int WebViewOffsetBottom	= 35;

		// -------------------------------
		
		// =======================================
		// 変数宣言
		// =======================================
		private eHeadline m_type;
		/// <summary>
		/// Shown or hidden by Create according to the row's has_backfilter.
		/// </summary>
		private UnityEngine.GameObject m_BackFilter;
		
		private UISprite m_BaseWin;
		private UILabel m_Label;

		// ---------------------

		private Samurai.UI.cMbUIControlButton m_XButton;

		// -------------------------------
		
		// ---------------------
		private int m_DirectDetailIndex;
		// -------------------------------

		//=================================================================================
		// プロパティ
		//=================================================================================
	
		public bool IsWebViewOpen		{ get; set; }
		/// <summary>
		/// True from the start of Execute until the web view has been closed, so callers can poll
		/// it to wait for the whole sequence.
		/// </summary>
		public bool Executing			{ get; private set; }
		/// <summary>
		/// Empty until NextSceneCallback stores a scene reported by the web view. OpenWebView
		/// clears it again on every open.
		/// </summary>
		public string NextScene			{ get; private set; }
		/// <summary>
		/// Must be set before Execute runs, because OpenWebView passes it straight to
		/// cNetworkManager.
		/// </summary>
		public string URL				{ get; set; }

		//=================================================================================
		// static
		//=================================================================================
		#region

		private const float ChangeCount = 5f;

		/// <summary>
		/// One preset per headline kind. bottom_offset raises the window's bottom anchor and
		/// enlarges the web view's bottom inset by the same amount.
		/// </summary>
		private struct sHeadlineSettings
		{
			public int bottom_offset;

			public bool has_xbutton;
			public bool has_backfilter;

			public eLayer layer;

			public string label;

			/// <summary>
			/// When true, a scene reported by the web view ends Execute's wait at once, without
			/// waiting for the X button.
			/// </summary>
			public bool nextSceneDirect;
		}

		/// <summary>
		/// Indexed by (int)eHeadline, so the row order must follow the enum's values. A value
		/// outside 0 to 3 throws IndexOutOfRangeException in Create, OpenWebView and
		/// NextSceneCallback.
		/// </summary>
		private static readonly sHeadlineSettings[] Settings = new sHeadlineSettings[]
		{
			// 出稼ぎ
			new sHeadlineSettings
			{
				bottom_offset		= 80,
				has_xbutton			= false,
				has_backfilter		= false,
				layer				= eLayer.UI,

				label				= "GenericWebView_WhatsNew",

				nextSceneDirect		= false,
			},

			// ニュース
			new sHeadlineSettings
			{
				bottom_offset		= 0,
				has_xbutton			= true,
				has_backfilter		= true,
				layer				= eLayer.Generic,

				label				= "GenericWebView_WhatsNew",

				nextSceneDirect		= true,
			},

			// ファミ銀ガチャ
			new sHeadlineSettings
			{
				bottom_offset		= 0,
				has_xbutton			= true,
				has_backfilter		= true,
				layer				= eLayer.Generic,

				label				= "GenericWebView_FgGID",

				nextSceneDirect		= false,
			},

			// ミッション
			new sHeadlineSettings
			{
				bottom_offset		= 0,
				has_xbutton			= true,
				has_backfilter		= true,
				layer				= eLayer.Generic,

				label				= "GenericWebView_Mission",

				nextSceneDirect		= false,
			},
		};

		#endregion


		//=================================================================================
		// コンストラクタ /デストラクタ
		//=================================================================================

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerGenericUIWebViewHeadline(aSceneController parentScene)
			: base(parentScene)
		{
			// Ensures NextScene is empty rather than null before any web view has run.
			this.NextScene = string.Empty;
		}



		//==========================================================================================
		// 初期化系 /破棄系関数
		//==========================================================================================
		public IEnumerator Create(eHeadline type, int InfomationID = 0)
		{
			this.m_type = type;

			// OpenWebView and NextSceneCallback look the row up again through m_type, so m_type
			// must be set here before either of them runs.
			sHeadlineSettings setting = Settings[ (int)this.m_type ];

			bool hasxbutton					= setting.has_xbutton;
			bool hasbackfilter				= setting.has_backfilter;
			eLayer layer					= setting.layer;
			
			// Feeds the BaseWin anchor below, which insets the window by 4 on each side plus this
			// value at the bottom. For example, 80 gives a bottom inset of 84.
			int bottom_offset				= setting.bottom_offset;

			cResourceManager rm				= this.ParentScene.ResourceManager;
			// The bundle loads asynchronously. The loop below yields one frame at a time until
			// loading finishes, and only then can assets be requested from it.
			cAssetBundle ab					= rm.LoadDirectory( "UI/Generic", false, false );

			while( ab.IsLoading )
			{
				yield return null;
			}

			ab.LoadAssetAsync( new string[] { "UIWebViewHeadline" } );

			while( ab.IsLoadingAssets )
			{
				yield return null;
			}

			// Instantiates the prefab under this controller on the row's layer. The anchor,
			// button, filter and label steps below read fields that Awake fills, so they depend on
			// Awake having run by this point.
			rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIWebViewHeadline" ), this, layer,
									string.Empty );
			ab.Unload( false );

			// BaseWin のサイズ
			this.m_BaseWin.SetAnchor( this.m_BaseWin.bottomAnchor.target.gameObject, 4, 4 + bottom_offset, -4, -4 );

			// The X button's parent is toggled rather than the button itself, so anything grouped
			// under that parent is hidden along with it.
			CSTransform.SetSafeActive( this.m_XButton.transform.parent.gameObject, hasxbutton );
			CSTransform.SetSafeActive( this.m_BackFilter, hasbackfilter );

			// テキスト
			this.m_Label.text = Text.Get( setting.label );
		}

		//==========================================================================================
		// パブリック
		//==========================================================================================
		/// <summary>
		/// WebViewを開く
		/// </summary>
		public void Open()
		{
			this.Show();
		}

		/// <summary>
		/// WebViewを閉じる
		/// </summary>
		public void Close()
		{
			this.Hide();
		}

		//==========================================================================================
		// WebView制御関数
		//==========================================================================================
		/// <summary>
		/// WebView表示
		/// </summary>
		private IEnumerator OpenWebView()
		{
			sHeadlineSettings setting = Settings[ (int)this.m_type ];
			
			int bottom_offset = setting.bottom_offset;

			cGameManager gm = cGameManager.GetInstance();

			// Scale factor from the 1136-wide layout to the real screen. A 2272-pixel screen gives
			// 2.0, which makes left 36, right 44 and top 148, and for the first row bottom (35 +
			// 80) * 2 = 230.
			float ofs = UniWebViewHelper.screenWidth / 1136f;

			// The int casts truncate, so a factor of 1.5 on 35 gives 52.5, which becomes 52.
			int ofsLeft		= (int)( ofs * WebViewOffsetLeft );
			int ofsRight	= (int)( ofs * WebViewOffsetRight );
			int ofsTop		= (int)( ofs * WebViewOffsetTop );
			int ofsBottom	= (int)( ofs * ( WebViewOffsetBottom + bottom_offset ) );

			// Cleared before opening so that a scene left over from an earlier run is not read as
			// this run's result.
			this.NextScene = string.Empty;

			// NextSceneCallback is handed over so the web view can report a scene name back to
			// this controller.
			Samurai.Network.cNetworkManager.OpenWebView(
				this.URL,
				false,
				false,

				ofsTop,
				ofsLeft,
				ofsBottom,
				ofsRight,

				this.NextSceneCallback
			);

			// Ends immediately, so Execute's StartCoroutine wait returns as soon as the open
			// request has been made.
			yield break;
		}

		//==========================================================================================
		// コールバック
		//==========================================================================================
		/// <summary>
		/// NextSceneコールバック
		/// </summary>
		private void NextSceneCallback( string next_scene )
		{
			sHeadlineSettings setting = Settings[ (int)this.m_type ];
			
			// The scene is always stored, but only rows with nextSceneDirect also end Execute's
			// wait. For the other rows the value is kept until the X button or outside code clears
			// IsWebViewOpen.
			this.NextScene = next_scene;

			if( setting.nextSceneDirect == true )
			{
				this.IsWebViewOpen = false;
			}
		}

		//==========================================================================================
		// WebView制御関数
		//==========================================================================================
		/// <summary>
		/// WebView非表示
		/// </summary>
		private void CloseWebView()
		{
			// Execute calls this only after IsWebViewOpen has gone false.
			Samurai.Network.cNetworkManager.CloseWebView( null );
		}

		//==========================================================================================
		// メイン関数
		//==========================================================================================
		public IEnumerator Execute()
		{
			this.Executing = true;
			// Both flags are raised before the initialization wait, so callers see Executing as
			// true for the whole sequence.
			this.IsWebViewOpen = true;

			while( !this.IsInitialize )
			{
				yield return null;
			}

			yield return cGameManager.StartCoroutine( this.OpenWebView() );
			
			while( this.IsWebViewOpen )
			{
				yield return null;
			}

			// Reached whichever way IsWebViewOpen was cleared: X button, direct next scene, or
			// outside code.
			this.CloseWebView();

			this.Executing = false;
		}

		//==========================================================================================
		// MonoBehaviour からのコールバック
		//==========================================================================================
		public override void OnDestroy()
		{
		}


		/// <summary>
		/// Looks up the prefab's named parts through its cMbUIControlIndexer, filling the fields
		/// that Create and Update use, and then calls ShowInit.
		/// </summary>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			this.m_XButton = indexer.getGameObject( "XButton" ).GetComponent<Samurai.UI.cMbUIControlButton>();

			this.m_BaseWin = indexer.getGameObject( "Sprite_BaseWin" ).GetComponent<UISprite>();

			this.m_BackFilter = indexer.getGameObject( "UITMP_BackFilter" );

			this.m_Label = indexer.getGameObject( "Head/title/Label" ).GetComponent<UILabel>();

			this.ShowInit();
		}

		/// <summary>
		/// 初期化関数
		/// </summary>
		public override void Start()
  	{
			// Marks the controller as initialized, which releases Execute's wait loop and lets
			// Update get past its first check.
			this.InitializeEnd();
  	}


		/// <summary>
  	/// 更新関数
  	/// </summary>
		public override void Update()
		{
			if( !this.IsInitialize )
			{
				return;
			}

			// While IsPlaying is true, the X button is not checked.
			if( this.IsPlaying == true )
			{
				return;
			}

			// The IsWebViewOpen check means a release only ends an active run and never changes
			// the flag when no run is active.
			if( this.IsWebViewOpen == true && this.m_XButton.State == eBtnState.Release )
			{
				this.IsWebViewOpen = false;
			}
		}
	}
}
