/*
 * Lists the player's samurai whose feed type is Normal as thumbnails in a virtually scrolled grid,
 * and reports which one the user taps or holds. Create loads the prefab, clears earlier thumbnails
 * and attaches the virtual grid under the scroll view. CreateDlgItem then builds one grid
 * parameter per samurai, but only as many thumbnail controllers as the grid can hold at once; the
 * full parameter list goes to the grid through SetParam. A thumbnail atlas manager tracks those
 * controllers: Show starts its loading coroutine, and Finish waits for it to release. Update polls
 * the thumbnails each frame and publishes LastSamurai for a tap and DetailSamurai for a hold.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;

namespace Samurai.App.Home
{
	//--------------------------------------------------------------------
	/// <summary>
	/// 侍一覧
	/// </summary>
	//--------------------------------------------------------------------
	public class cPrefabControllerHomeUISpaSamuraiList : aPrefabController
	{
		/// <summary>
		/// These values double as indices into m_Obj, so Sort is 1 to match eObj.Sort and the
		/// button found in that slot.
		/// </summary>
		public enum eButton : int
		{
			None,
			Sort,

			Max
		}
		
		// ボタン.
		private Samurai.UI.cMbUIControlButton[]				m_Button = new Samurai.UI.cMbUIControlButton[ (int)eButton.Max ];

		// NextScene
		private string				m_NextScene = string.Empty;
		public string NextScene
		{
			get
			{
				return m_NextScene;
			}
		}

		// 所持侍リスト.
		List<App.Common.cSamurai>				m_SamuraiList = null;


		private delegate bool dChkItem( int idx );
		private delegate int dSortKey( int idx );

		// ボタン状態
		private eButton							m_CurrentButton = eButton.None;
		
		
		private App.Common.cPrefabControllerCommonSamuraiThumb[]	m_Thumb = null;
		private UIScrollView										m_ScrollView = null;
		private Samurai.App.UICommon.cMbUICommonScrollViewController		m_ScrollController = null;
		private UnityEngine.GameObject								m_ScrollGrid = null;
		private cMbUIVirtualGrid									m_VGrid		= null;
		
		// ObjectTable
		private enum eObj : int
		{
			None,
			Sort,
			ItemGrid1,
			ItemVGrid,
			ScrollView1,
			UITMP_list_set_1,
			
			Max
		}
		/// <summary>
		/// Indexer names in the same order as eObj; slot 0 is null and Awake skips it.
		/// </summary>
		private string[] TBL = new string[]
		{
		null,
		"Btn_Sort",
		"ItemGridParent1",
		"VGrid",
		"ScrollView1",
		"UITMP_list_set_1",
		};
		/// <summary>
		/// Holds one cSamuraiThumbGridItemParam per listed samurai. This is the full data set,
		/// while m_Thumb holds only the visible controllers.
		/// </summary>
		private System.Collections.ArrayList m_ThumbParam = new System.Collections.ArrayList();

		
		private Samurai.UI.cMbUIControlIndexer		m_indexer	= null;
		private GameObject[] m_Obj = new GameObject [ (int)eObj.Max ];
		
		
		private Samurai.App.Common.cThumbAtlasManager	m_ThumbManager	= null;

		/// <summary>
		/// The scale passed to every thumbnail created in CreateDlgItem.
		/// </summary>
		private readonly float ThumbScale = 0.9f;
		
		/// <summary>
		/// Set only for the frame in which a thumbnail was pressed; null on other frames because
		/// Update clears it first.
		/// </summary>
		private Samurai.App.Common.cSamurai m_LastSamurai = null;
		public Samurai.App.Common.cSamurai LastSamurai
		{
			get
			{
				return m_LastSamurai;
			}
		}

		/// <summary>
		/// Set for each frame a thumbnail is held, and cleared the same way as LastSamurai.
		/// </summary>
		private Samurai.App.Common.cSamurai m_DetailSamurai = null;
		public Samurai.App.Common.cSamurai DetailSamurai
		{
			get
			{
				return m_DetailSamurai;
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene">Parent scene.</param>
		//------------------------------------------------------------------------
		public cPrefabControllerHomeUISpaSamuraiList( aSceneController parentScene ) : base( parentScene )
		{
			// インスタンス生成.
			m_SamuraiList = new List<App.Common.cSamurai>();
		}
		
		//========================================================================
		//			関数
		//========================================================================		
		//------------------------------------------------------------------------
		// 呼ばれるタイミングメソッド
		//------------------------------------------------------------------------
		public override void Awake()
		{
			m_indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			// Starts at 1 to skip the None slot. Only indices below eButton.Max get a button
			// component, so with the current enums only slot 1 (Btn_Sort) is searched for one.
			for( int i = 1; i < (int)eObj.Max; i++ )
			{
				m_Obj[i] = m_indexer.getGameObject( TBL[i] );
				if( (m_Obj[i] != null) && (i < (int)eButton.Max) )
				{
					m_Button[i] = CSTransform.GetSafeComponent<Samurai.UI.cMbUIControlButton>( this.m_Obj[i] );
				}
			}
			m_ScrollGrid = m_Obj[(int)eObj.ItemGrid1];
			m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>( m_Obj[(int)eObj.ScrollView1] );
			m_ScrollController = CSTransform.GetSafeComponent<Samurai.App.UICommon.cMbUICommonScrollViewController>( m_Obj[(int)eObj.ScrollView1] );
			m_VGrid = CSTransform.GetSafeComponent<cMbUIVirtualGrid>( m_Obj[(int)eObj.ItemVGrid] );
			
			initDisp();
			ShowInit();
		}
		
		private void initDisp()
		{
			CSTransform.SetSafeActive( m_Obj[(int)eObj.UITMP_list_set_1], true );
		}
		
		public override void Start()
		{
			this.InitializeEnd();
		}
		
		public override void Update()
		{
			if( IsInitialize == false ) return;
			
			if( IsPlaying == true ) return;
			
			// 装備細胞選択チェック
			if (m_Thumb != null)
			{
				// Both results are reset each frame, so callers must read them in the same frame
				// they are set.
				m_LastSamurai = m_DetailSamurai = null;
				for(int i=0; i<m_Thumb.Length; ++i)
				{
					// The scan stops at the first thumbnail that is pressed or held, in array
					// order. For any one thumbnail, a press is checked before a hold.
					if (m_Thumb[i].Samurai == null) { continue; }
					if (m_Thumb[i].Press)
					{
						m_LastSamurai = m_Thumb[i].Samurai;
						// Redraws the grid so the pressed state shows at once.
						m_VGrid.Refresh();
						break;
					}
					if (m_Thumb[i].Hold)
					{
						m_DetailSamurai = m_Thumb[i].Samurai;
						break;
					}
				}
			}
		}	
		
		
		//------------------------------------------------------------------------
		/// <summary>
		/// Createメソッド
		/// </summary>
		//------------------------------------------------------------------------
		public IEnumerator Create()
		{
			cResourceManager rm = this.ParentScene.ResourceManager;
			
			cAssetBundle ab = rm.Load( "UI/Home/UISpaSamuraiList" );
			while( ab.IsLoading )
			{
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this );
 			ab.Unload( false );
			
			
			// On the first Create, m_Thumb is still null, so this returns before touching
			// m_ThumbManager, which is only created further down.
			this.DestroyDlgItem();
			m_ThumbParam.Clear();
			this.setScrollMenu();
			
			yield return this.CreateDlgItem();
						
			// サムネイル管理クラス生成
			m_ThumbManager = new App.Common.cThumbAtlasManager();
			m_ThumbManager.add( m_Thumb, null );
			m_VGrid.Clear();
			// The grid gets every parameter even though only m_Thumb.Length controllers exist. For
			// example, 40 samurai with a GridItemMax of 12 give 40 parameters and 12 controllers.
			m_VGrid.SetParam( m_ThumbParam );
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// 削除前呼び出し
		/// </summary>
		//------------------------------------------------------------------------
		public override void OnDestroy()
		{
			this.DestroyDlgItem();
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// 作成したアイテム情報の削除
		/// </summary>
		//------------------------------------------------------------------------
		private void DestroyDlgItem()
		{
			// Nothing has been created yet, so there is nothing to release.
			if( m_Thumb == null ) return;
			
			for( int i = 0; i < m_Thumb.Length; ++i )
			{
				App.Common.cPrefabControllerCommonSamuraiThumb thumb = m_Thumb[i];
				if( thumb != null )
				{
					// Each thumbnail is removed from the manager and from the grid before it is
					// destroyed, so neither keeps a destroyed object.
					m_ThumbManager.remove( thumb );
					m_VGrid.RemoveItem( thumb.Object );
					thumb.Destroy( true );
				}
			}
			
			m_Thumb = null;
		}

		private void ListSamurais()
		{
			// The list is rebuilt from scratch on each call.
			m_SamuraiList.Clear();
			
			// 交尾していない侍をリストアップ
			foreach( App.Common.cSamurai sam in GameManager.ParamManager.Player.SamuraiList )
			{
				// 交尾中の細胞は不可
				if( sam.Data.FeedType != App.Common.eSamuraiFeedType.Normal ) continue;
				
				// A later entry with the same UniqueId is ignored, so each id appears once.
				if( m_SamuraiList.Find( x => x.UniqueId == sam.UniqueId ) != null ) continue;

				App.Common.cSamuraiData		SamuraiData	= GameManager.ParamManager.getSamuraiData( sam.UniqueId );
				// The list holds new cSamurai objects built from the looked-up data, not the
				// player's own instances.
				App.Common.cSamurai samurai = new App.Common.cSamurai( SamuraiData, 0 );
				m_SamuraiList.Add( samurai );
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// UIPrefab生成
		/// </summary>
		//------------------------------------------------------------------------
		public IEnumerator CreateDlgItem()
		{
			this.ListSamurais();
			
			m_ThumbParam.Clear();
			
			foreach( App.Common.cSamurai dummy in m_SamuraiList )
			{
				App.Common.cSamuraiThumbGridItemParam param = new App.Common.cSamuraiThumbGridItemParam( dummy );
				param.Type = App.Common.eSamuraiThumbType.Simple;
				m_ThumbParam.Add( param );
			}
			
			// Capped at the grid's capacity: 5 samurai give 5 thumbnails, while 40 give
			// GridItemMax thumbnails.
			int thumbCreateNum = m_VGrid.GridItemMax;
			if( m_ThumbParam.Count < thumbCreateNum )
			{
				thumbCreateNum = m_ThumbParam.Count;
			}
			
			m_Thumb = new App.Common.cPrefabControllerCommonSamuraiThumb[thumbCreateNum];
			yield return App.Common.cPrefabControllerCommonSamuraiThumb.createArray( this.ParentScene, m_Thumb, eLayer.UI_Over, ThumbScale );

			for( int i = 0; i < m_Thumb.Length; i++ )
			{
				App.Common.cPrefabControllerCommonSamuraiThumb	thumb = m_Thumb[i];
				thumb.setNew( true, true );
				
				this.AddChildPrefabController( thumb );
				// Each thumbnail is hooked to the scroll view, then wrapped in a grid item
				// component and registered with the virtual grid.
				Samurai.App.UICommon.cListPanelUtility.Initialize(m_ScrollView.gameObject, thumb.Object);

				App.Common.cMbUICommonSamuraiThumbGridItem item = App.Common.cMbUICommonSamuraiThumbGridItem.AddComponentToSamuraiThumb( thumb );
				m_VGrid.AddItem( item );
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// リストの表示
		/// </summary>
		//------------------------------------------------------------------------
		public override void Show( float delay = 0f )
		{
			// The delay argument is not used; the list and every thumbnail show immediately.
			// Create must have run first, because this walks m_Thumb.
			m_VGrid.Clear();
			base.Show(0f);
			foreach( var param in m_Thumb )
			{
				param.Show(0f);
				param.RepositionStar();
			}
			
			// After the thumbnails are shown, the grid is refreshed, forced to update and scrolled
			// back to its start.
			m_VGrid.Refresh();
			m_VGrid.ForceUpdate();
			m_ScrollController.ResetScroll(true);
			
			// Every Show starts a new run of the manager's loading coroutine.
			cGameManager.StartCoroutine( m_ThumbManager.execute() );
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// リストの非表示
		/// </summary>
		//------------------------------------------------------------------------
		public override void Hide( float delay = 0f )
		{
			base.Hide(0f);
			foreach( var param in m_Thumb )
			{
				param.Hide(0f);
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// サムネイルアトラス解放
		/// </summary>
		//------------------------------------------------------------------------
		public IEnumerator Finish()
		{	
			// Waits for the manager to release the thumbnail atlases, so it needs the manager that
			// Create made.
			yield return m_ThumbManager.finish();
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// くノ一を登録
		/// </summary>
		//------------------------------------------------------------------------
		public void SetKunoichi( App.Common.cKunoichi kuno )
		{
			// Only the grid parameters are changed here, not the thumbnail controllers.
			foreach( App.Common.cSamuraiThumbGridItemParam item in m_ThumbParam )
			{
				item.Kunoichi = kuno;
			}
		}
		
		//------------------------------------------------------------------------
		/// <summary>
		/// 侍細胞ステータスを開く
		/// </summary>
		//------------------------------------------------------------------------
		public IEnumerator OpenSamuraiDetail( App.Common.cSamurai samurai )
		{
			// Clearing the new flag on one samurai reapplies setNew to every thumbnail.
			if( samurai.IsNewSerial )
			{
				samurai.IsNewSerial = false;
				foreach( var itm in m_Thumb )
				{
					itm.setNew( true, true );
				}
			}

			// The samurai's HP is saved before the detail popup and put back after it closes, so
			// any change the popup makes to HP is not kept.
			int	hpBack = samurai.HP;
			yield return App.Common.cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(samurai, this.ParentScene, eLayer.UI_Over);
			samurai.HP = hpBack;	// 見た目上のHPを保存
		}
		

		//------------------------------------------------------------------------
		/// <summary>
		/// スクロールメニュー
		/// </summary>
		//------------------------------------------------------------------------
		private void setScrollMenu()
		{
			// Reads the same components that Awake did. It then parents the virtual grid under the
			// grid object with its transform reset, and points the grid at the scroll view's
			// panel.
			m_ScrollView = CSTransform.GetSafeComponent<UIScrollView>( m_Obj[(int)eObj.ScrollView1] );
			m_ScrollController = CSTransform.GetSafeComponent<Samurai.App.UICommon.cMbUICommonScrollViewController>( m_Obj[(int)eObj.ScrollView1] );
			
			m_ScrollGrid = m_Obj[(int)eObj.ItemGrid1];
			
			CSTransform.SetParentAndResetTransform( m_VGrid.gameObject, m_ScrollGrid );
			m_VGrid.ParentPanel = m_ScrollView.panel;
		}
	}
}
