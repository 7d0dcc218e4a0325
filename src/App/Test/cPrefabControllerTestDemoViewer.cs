/*
 * Lets the user dial a three-digit scene number, a three-digit cut number and a four-digit 2D
 * viewer number on scrollable digit grids, and keeps them in PlayerPrefs between runs. The
 * constructor loads the saved numbers, with 1 as the default. Awake caches the ten digit grids and
 * three buttons. Setup splits each number into digits and centers each grid on the matching child.
 * OnCenter records the digit each time a grid recenters, and when Update sees a button released,
 * Save rebuilds the whole numbers and writes them back for the caller to read through the
 * properties.
 */
using UnityEngine;
using System; 
using Samurai.UI;


namespace Samurai.App.Test 
{
	/////////////////////////////////////////////////////////////////////////////
	//
	//	Project名前空間
	//	（下層となるライブラリでは、必ず"Samurai." + Project名 を名前空間とする）

	/// <summary>
	/// Demoビューワー
	/// </summary>
	public class cPrefabControllerTestDemoViewer : aPrefabController
	{
		#region －－－定    義－－－

		/// <summary>
		/// PlayerPrefs keys for the three numbers; the constructor reads them and Save writes the
		/// same keys.
		/// </summary>
		private const string DEMOVIEWER_SCENE_KEY = "DEMOVIEWER_SCENE";
		private const string DEMOVIEWER_CUT_KEY   = "DEMOVIEWER_CUT";
		private const string DEMOVIEWER_2D_KEY    = "DEMOVIEWER_2D";

		#endregion


		#region －－プロパティ－－
		#endregion

		#region －－メンバ変数－－

		// シーン番号
		private GameObject m_Scene100		= null; // シーン番号 グリッド
		private GameObject m_Scene010		= null; // シーン番号 グリッド
		private GameObject m_Scene001		= null; // シーン番号 グリッド
		private GameObject m_Cut100			= null; // カット番号 グリッド
		private GameObject m_Cut010			= null; // カット番号 グリッド
		private GameObject m_Cut001			= null; // カット番号 グリッド
		private GameObject m_2D1000			= null; // 2Dビューワー番号 グリッド
		private GameObject m_2D0100			= null; // 2Dビューワー番号 グリッド
		private GameObject m_2D0010			= null; // 2Dビューワー番号 グリッド
		private GameObject m_2D0001			= null; // 2Dビューワー番号 グリッド

		private cMbUIControlButton m_Button3D		= null;
		private cMbUIControlButton m_Button2D		= null;
		private cMbUIControlButton m_ButtonExit		= null;

		/// <summary>
		/// Digit currently centered on each grid; each starts at 0 and changes only through
		/// OnCenter, and Save rebuilds the whole numbers from these.
		/// </summary>
		int m_Scene100No	= 0; // シーン番号	
		int m_Scene010No	= 0; // シーン番号	
		int m_Scene001No	= 0; // シーン番号	
		int m_Cut100No		= 0; // カット番号
		int m_Cut010No		= 0; // カット番号
		int m_Cut001No		= 0; // カット番号
		int m_2D1000No		= 0; // 2Dビューワー番号
		int m_2D0100No		= 0; // 2Dビューワー番号
		int m_2D0010No		= 0; // 2Dビューワー番号
		int m_2D0001No		= 0; // 2Dビューワー番号
		
		/// <summary>
		/// Whole numbers: loaded in the constructor, split into digits by Setup and rebuilt from
		/// the digits by Save.
		/// </summary>
		int m_SceneNo		= 0;
		int m_CutNo			= 0;
		int m_2DNo			= 0;

		/// <summary>
		/// Recomputed on every Update from each button's Release state, so a flag is true only
		/// while its button reports Release.
		/// </summary>
		bool m_Demo3DPress	= false;
		bool m_Demo2DPress	= false;
		bool m_ExitPress	= false;

		#endregion

		#region －－処理－－－

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public cPrefabControllerTestDemoViewer( aSceneController parentScene ) : base (parentScene)
		{
			// The default of 1 applies when nothing has yet been saved under the key.
			m_SceneNo	= PlayerPrefs.GetInt( DEMOVIEWER_SCENE_KEY, 1 );
			m_CutNo		= PlayerPrefs.GetInt( DEMOVIEWER_CUT_KEY,   1 );
			m_2DNo		= PlayerPrefs.GetInt( DEMOVIEWER_2D_KEY,    1 );
		}
		#region プロパティ

		/// <summary>
		/// デモ３Dが押されたか
		/// </summary>
		public bool Demo3D 
		{
			get 
			{
				return m_Demo3DPress;
			}
		}

		/// <summary>
		/// デモ２Dが押されたか
		/// </summary>
		public bool Demo2D 
		{
			get 
			{
				return m_Demo2DPress;
			}
		}

		/// <summary>
		/// 終了が押されたか
		/// </summary>
		public bool Exit 
		{
			get 
			{
				return m_ExitPress;
			}
		}

		/// <summary>
		/// デモ再生３Dシーン
		/// </summary>
		public string Demo3DScene
		{
			get 
			{
				// Zero-padded to three digits, e.g. scene 7 becomes "007"; a value above 999
				// prints in full.
				return string.Format( "{0:000}", m_SceneNo );
			}
		}

		/// <summary>
		/// デモ再生３Dカット
		/// </summary>
		public string Demo3DCut
		{
			get 
			{
				return string.Format( "{0:000}", m_CutNo );
			}
		}

		/// <summary>
		/// デモ再生2DID
		/// </summary>
		public int Demo2DID
		{
			get 
			{
				return m_2DNo;
			}
		}
		#endregion

		#region メソッド

		/// <summary>
		/// Registers OnCenter before centering, then centers on the child at index no, so each
		/// grid's child order must match the digit its label shows for OnCenter to read back the
		/// same value.
		/// </summary>
		void InitCenter( GameObject obj, int no )
		{
			UICenterOnChild center = obj.GetComponent<UICenterOnChild>();
			center.onCenter = OnCenter;
			center.CenterOn( obj.transform.GetChild( no ) );
		}

		/// <summary>
		/// センター変更通知
		/// </summary>
		void OnCenter( GameObject obj )
		{	
			// Finds which grid reported by comparing the centered child's parent with each cached
			// grid; a parent that matches none of them changes nothing.
			GameObject parent	= obj.transform.parent.gameObject;
			// The digit is parsed from the child's UILabel text, so that text must be an integer
			// or int.Parse throws.
			int no				= int.Parse( obj.GetComponent<UILabel>().text );

			if( parent == m_Scene100 ) 
			{
				m_Scene100No = no;

			} else if( parent == m_Scene010 ) 
			{
				m_Scene010No = no;

			} else if( parent == m_Scene001 ) 
			{
				m_Scene001No = no;

			} else if( parent == m_Cut100 ) 
			{
				m_Cut100No = no;

			} else if( parent == m_Cut010 ) 
			{
				m_Cut010No = no;

			} else if( parent == m_Cut001 ) 
			{
				m_Cut001No = no;

			} else if( parent == m_2D1000 ) 
			{
				m_2D1000No = no;

			} else if( parent == m_2D0100 ) 
			{
				m_2D0100No = no;

			} else if( parent == m_2D0010 ) 
			{
				m_2D0010No = no;

			} else if( parent == m_2D0001 ) 
			{
				m_2D0001No = no;
			}
		}

		/// <summary>
		/// 保存
		/// </summary>
		void Save()
		{
			// Example: scene digits 1, 2, 3 give 1*100 + 2*10 + 3 = 123.
			m_SceneNo	= m_Scene100No * 100 + m_Scene010No * 10 + m_Scene001No;
			m_CutNo		= m_Cut100No   * 100 + m_Cut010No   * 10 + m_Cut001No;
			// Example: 2D digits 0, 0, 4, 5 give 0 + 0 + 40 + 5 = 45.
			m_2DNo		= m_2D1000No   * 1000 + m_2D0100No  * 100 + m_2D0010No * 10 + m_2D0001No;

			// Called only from Update on a button release; no other path persists the dial
			// positions.
			PlayerPrefs.SetInt( DEMOVIEWER_SCENE_KEY, m_SceneNo );
			PlayerPrefs.SetInt( DEMOVIEWER_CUT_KEY,   m_CutNo );
			PlayerPrefs.SetInt( DEMOVIEWER_2D_KEY,   m_2DNo );
		}

		public void Setup()
		{
			// Each number is split with division and mod 10, e.g. scene 123 gives 1, 2, 3 and 2D
			// number 45 gives 0, 0, 4, 5. The grids are cached in Awake, so this must run after
			// Awake.
			InitCenter( m_Scene100, (m_SceneNo / 100 % 10 ) );
			InitCenter( m_Scene010, (m_SceneNo / 10 % 10 ) );
			InitCenter( m_Scene001, (m_SceneNo % 10 ) );
			
			InitCenter( m_Cut100, (m_CutNo / 100 % 10) );
			InitCenter( m_Cut010, (m_CutNo / 10 % 10) );
			InitCenter( m_Cut001, (m_CutNo % 10) );

			InitCenter( m_2D1000, (m_2DNo / 1000 % 10) );
			InitCenter( m_2D0100, (m_2DNo / 100 % 10) );
			InitCenter( m_2D0010, (m_2DNo / 10 % 10) );
			InitCenter( m_2D0001, (m_2DNo % 10) );
		}
		#endregion

		#region 親クラスオーバーライド
		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Awake() 
		{
			// コンポーネント割当
			cMbUIControlIndexer indexer		= this.Object.GetComponent<cMbUIControlIndexer>();

			// The grids and buttons are looked up by name through the indexer component on the
			// prefab object.
			m_Scene100			= indexer.getGameObject( "GridScene100" );
			m_Scene010			= indexer.getGameObject( "GridScene010" );
			m_Scene001			= indexer.getGameObject( "GridScene001" );
			m_Cut100			= indexer.getGameObject( "GridCut100" );
			m_Cut010			= indexer.getGameObject( "GridCut010" );
			m_Cut001			= indexer.getGameObject( "GridCut001" );
			m_2D1000			= indexer.getGameObject( "Grid1000" );
			m_2D0100			= indexer.getGameObject( "Grid0100" );
			m_2D0010			= indexer.getGameObject( "Grid0010" );
			m_2D0001			= indexer.getGameObject( "Grid0001" );

			m_Button3D			= indexer.getGameObject( "Button3D" ).GetComponent<cMbUIControlButton>();
			m_Button2D			= indexer.getGameObject( "Button2D" ).GetComponent<cMbUIControlButton>();
			m_ButtonExit		= indexer.getGameObject( "ButtonExit" ).GetComponent<cMbUIControlButton>();
			
			ShowInit();
		}

		/// <summary>
		/// 初期化開始
		/// </summary>
		public override void Start() 
		{
			InitializeEnd();
		}

		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{  
			// No input is read until initialization has finished, nor while IsPlaying is set.
			if ( !IsInitialize )	{ return; }
			if ( IsPlaying )		{ return; }
			
			m_Demo3DPress	= (m_Button3D.State == eBtnState.Release);
			m_Demo2DPress	= (m_Button2D.State == eBtnState.Release); 
			m_ExitPress		= (m_ButtonExit.State == eBtnState.Release); 

			// Saving on any of the three presses means the properties the caller reads next hold
			// the dial values as they were at the press.
			if( m_Demo3DPress || m_Demo2DPress || m_ExitPress )
			{
				Save();
			}
		}
		#endregion


		#endregion
	}
}
