/*
 * Runs the catalog scene. Load binds the catalog asset bundle, creates the background and the
 * catalog UI, and loads the shared menu if needed. Exec initializes the catalog utility and hands
 * control to the catalog's Execute coroutine. Afterward it chooses the next scene: the shared
 * menu's choice, the first-download title flow, a quest sequence, or HomeMain. A static cLocalData
 * lets RequestQuest pass a quest and a sub-index into the next Exec.
 */
namespace Samurai.App.Home
{
	using i = Samurai.App.Home;
	using c = Samurai.App.Home.Catalog;
	using Samurai.App.Common;

	/// <summary>
	/// 図鑑のシーンコントローラー
	/// </summary>
	public class cSceneControllerHomeCatalog : aSceneController
	{
		/// <summary>
		/// ローカルの引継ぎデータクラス
		/// </summary>
		public class cLocalData
		{
			public Samurai.App.Common.cQuestInfomation m_Quest;
			public int m_SubIndex;
		}

		private string m_NextsceneByCommonMenu					= null;
		private Samurai.App.Common.cPrefabControllerCommonBackground m_Background	= null;
		private cPrefabControllerHomeUICatalog m_Catalog		= null;
		private i.Catalog.cCatalogUtil m_Util					= null;
		/// <summary>
		/// Static, so a request survives into a new instance of this scene. Exec reads it and then
		/// clears it.
		/// </summary>
		private static cLocalData m_LocalData					= null;
		private cAssetBundleBinder m_Binder						= null;
		
		public Samurai.App.Common.cPrefabControllerCommonBackground BackGround
		{
			get { return(m_Background); }
		}
		
		
		override public void Awake()
		{
			base.Awake();
			GenericUI.ShowTips( true );
			// Tips and the download indicator stay visible from Awake until Exec is ready to run
			// the catalog.
			GenericUI.ShowDownload( true, 1.0f, true );
		}
		
		override public void Update()
		{
			if(!ExecWait) return;
			base.Update();
		}

		override public System.Collections.IEnumerator Load()
		{
			GenericUI.ShowLoading(true);
			
			while(LoadWait == false)
			{
				yield return null;
			}
			
			// The home BGM starts only when no previous BGM is playing. It is checked again after
			// loading through IsBgmPlaying.
			if(!SoundManager.IsPlayLastBGM)
				yield return cGameManager.StartCoroutine( cSceneControllerHomeMain.PlayHomeBgm(true) );
			// アセットバンドルの読み込み
			m_Binder = ResourceManager.LoadBinder("UI/Home",
				new string[]{
					"UICatalog",
					"UICatalogListitem",
					"UICatalogListitemChapter",
					"UICatalogListitemChara",
					"UICatalogListitemMenu",
					"UICatalogItemTab"
				}
			);
			while( m_Binder.IsLoading )
			{
				yield return null;
			}
			
			//背景
			m_Background		= new cPrefabControllerCommonBackground(this);
			yield return cGameManager.StartCoroutine(m_Background.create());
			m_Background.SetCatalogMode( true );
			
			//-----------
			// 図鑑
			//-----------
			m_Catalog = new cPrefabControllerHomeUICatalog(this);
			yield return cGameManager.StartCoroutine(m_Catalog.Create());
			
			//-----------
			// 共通メニュー
			//-----------
			if( GenericUI.IsNotExistGenericMenu )
				yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
			
			if( !cSceneControllerHomeMain.IsBgmPlaying )
				yield return cSceneControllerHomeMain.PlayHomeBgm(true);

			GenericUI.ShowLoading(false);
			
			LoadEnd();
		}
		
		override public System.Collections.IEnumerator Exec()
		{
			// utilityの初期化
			m_Util = new c.cCatalogUtil();
			// The utility is initialized before ExecWait, so it is ready as soon as the scene may
			// run.
			yield return cGameManager.StartCoroutine( m_Util.Init() );

			//Wait待機
			while(ExecWait == false)
				yield return null;

			while(m_Background.IsInitialize == false)
				yield return null;
			
				
			m_Background.Show(0.0f);
			
			cQuestInfomation quest	= null;
			int subidx				= -1;
			
			// ローカル取得
			if( m_LocalData != null )
			{
				// Taking the request clears it, so it applies to this one run only.
				quest	= m_LocalData.m_Quest;
				subidx	= m_LocalData.m_SubIndex;
				m_LocalData	= null;
			}
			
			GenericUI.ShowDownload(false);
			GenericUI.ShowTips( false );
			yield return cGameManager.StartCoroutine(m_Catalog.Execute( quest, subidx ));
			
			m_Background.Hide(0.0f);
				
			// 後始末
			m_Binder.Release();
			// The bundle is released once the catalog finishes, before the next scene is chosen.
			m_Binder = null;

			// The checks run in priority order. A shared-menu choice wins, then the first
			// download, then a quest requested during Execute.
			if( IsInterruptedByCommonMenu )
			{
				SceneManager.NextScene(m_NextsceneByCommonMenu);
			}
			else if( m_Catalog.FirstDL )
			{
				SoundManager.StopBGM();
				SceneManager.NextScene("TitleDataDownloadMain?Mode=BeforeTutorial");
			}
			else if( m_LocalData != null )
			{
				// m_LocalData was cleared above, so this branch runs only when RequestQuest was
				// called while the catalog was running. The quest ID was already set by
				// setQuestDemoSequence.
				SoundManager.StopBGM();
				ParamManager.changeQuestSequence();
			}
			else
			{
				SceneManager.NextScene("HomeMain");
			}
		}

		override protected bool IsFirstShowWait()
		{
			return(false);
		}
		
		override protected bool IsLastHideWait()
		{
			return(false);
		}

		/// <summary>
		/// 共通メニューを開く
		/// </summary>
		public System.Collections.IEnumerator ExecCommonMenu()
		{
			GenericUI.ShowGenericMenu();
			while( GenericUI.IsGenericMenuShow )
			{
				CheckInterruptedByCommonMenu();
				yield return null;
			}
		}

		/// <summary>
		/// 割り込みチェック
		/// </summary>
		public bool IsInterruptedByCommonMenu
		{
			get
			{
				return( CheckInterruptedByCommonMenu() );
			}
		}

		/// <summary>
		/// 割り込みチェック
		/// </summary>
		public bool CheckInterruptedByCommonMenu()
		{
			// A scene name is taken only while none is stored, meaning null or empty. Once a
			// non-empty name is stored, it is kept. For example, if GetNextSceneName returns ""
			// the result is false, and a later "HomeMain" is stored and returns true from then on.
			string n = GenericUI.GetNextSceneName();
			if( m_NextsceneByCommonMenu == null )
			{
				m_NextsceneByCommonMenu	= n;
			}
			else if( m_NextsceneByCommonMenu == "" )
			{
				m_NextsceneByCommonMenu	= n;
			}
			
			if( m_NextsceneByCommonMenu != "" )
				return(true);
			
			return(false);
		}


		/// <summary>
		/// 図鑑から受け取れる引数で呼び出す汎用ユーティリティ
		/// </summary>
		public i.Catalog.cCatalogUtil Util
		{
			get { return(m_Util); }
		}
		
		/// <summary>
		/// quest情報を外部から設定して呼ぶ引数。ここにあるのは静的メソッドがややこしいから
		/// </summary>
		public void RequestQuest( Samurai.App.Common.cQuestInfomation q, int subindex = -1 )
		{
			// A null quest still creates cLocalData, which sends Exec down the quest-sequence
			// branch without setting a demo quest.
			if( q != null )
				ParamManager.setQuestDemoSequence( q.ID );
			m_LocalData				= new cLocalData();
			m_LocalData.m_Quest		= q;
			m_LocalData.m_SubIndex	= subindex;
		}
	}
}
