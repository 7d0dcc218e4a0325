/*
 * Drives the home screen campaign banner carousel. Create keeps the in-service campaigns that have
 * a banner image, instantiates one item controller per campaign plus this container, and attaches
 * each item to the scrolling grid; the first item becomes current. StartDownloadBanners queues web
 * image downloads into the items' sprites, and callers poll WaitDownloadBanners until it returns
 * false. Update moves between banners on arrow taps, swipes or a 5-second timer, and reports a tap
 * on the current banner through Press, NextScene and InfomationID. The grid's centering callback,
 * OnCenter, is what changes the current banner, and m_Banner shares indexes and length with
 * m_CampaignList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIBanner : aPrefabController
	{
		public bool Press
		{
			get { return this.m_Press; }
		}
		/// <summary>
		/// 遷移先
		/// </summary>
		/// <value>The name of the next scene.</value>
		public string NextScene
		{
			get { return this.m_NextScene; }
		}
		/// <summary>
		/// バナーの個数
		/// </summary>
		/// <value>The number of banners.</value>
		public int BannersCount
		{
			// Returns 0 until Create has built the list.
			get { return (m_CampaignList != null ) ? m_CampaignList.Count : 0;  }
		}
		/// <summary>
		/// 利用されていないならば「-1」
		/// </summary>
		/// <value>The information ID.</value>
		public int InfomationID
		{
			// Stays -1 from clear until a banner is pressed in Update.
			get { return m_InfomationID; }
		}
		/// <summary>
		/// バナー切替え設定時間
		/// </summary>
		private const float ChangeCount = 5f;
		/// <summary>
		/// ダウンロードタスク管理用
		/// </summary>
		private ArrayList		m_Downloads;
		/// <summary>
		/// ダウンロード終了
		/// </summary>
		private bool			m_Downloaded;
		/// <summary>
		/// ゲームサーバー/ローカルからの取得情報
		/// </summary>
		private cManagementData	m_Data;
		/// <summary>
		/// バナー項目
		/// </summary>
		private cPrefabControllerHomeUIBannerItem[]       m_Banner;
		/// <summary>
		/// 一番上のバナー
		/// </summary>
		private UIScrollView							  m_HeadScrollView;
		/// <summary>
		/// 一番上のバナーのグリッド
		/// </summary>
		private UIGrid									  m_HeadGrid;
		/// <summary>
		/// 一番上のバナーの中央コントロール
		/// </summary>
		private UICenterOnChild							  m_HeadCenter;
		/// <summary>
		/// バナーの移動・左ボタン
		/// </summary>
		private cMbUIControlButton						  m_ButtonL;
		/// <summary>
		/// 一番上バナーの移動・右ボタン
		/// </summary>
		private cMbUIControlButton						  m_ButtonR;
		/// <summary>
		/// バナーの移動ー左右スワイプ
		/// </summary>
		private cMbUIControlSwipe						  m_Swipe;
		/// <summary>
		/// サーバー側で設定されたインフォメーションID
		/// </summary>
		private int										  m_InfomationID;
		/// <summary>
		/// 現在のバナー
		/// </summary>
		private cPrefabControllerHomeUIBannerItem		m_CurrentBanner;
		/// <summary>
		/// 押されたか
		/// </summary>
		private bool									m_Press;
		/// <summary>
		/// キャンペーンリスト
		/// </summary>
		private ArrayList								m_CampaignList;
		/// <summary>
		/// 遷移先
		/// </summary>
		private string									m_NextScene;
		/// <summary>
		/// バナー切替え時間
		/// </summary>
		private float									m_ChangeCounter;
		
		//--------------------------------------------------------------------------------
		// コンストラクタ、デストラクタ
		//--------------------------------------------------------------------------------
		public cPrefabControllerHomeUIBanner( aSceneController parentScene ) : base( parentScene )
		{
			// Campaign data is captured here, so Create filters whatever ManagementData holds at
			// construction time.
			m_Data = GameManager.ParamManager.ManagementData;
			clear();
		}
		
		//--------------------------------------------------------------------------------
		// リソース駆動(Awake時)
		//--------------------------------------------------------------------------------
		public IEnumerator Create( cAssetBundle ab )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			//バナー取得
			this.m_CampaignList	= new ArrayList();
			// Null, out-of-service and bannerless campaigns are dropped, so every later index
			// refers to this filtered list, not to the source data.
			foreach( cCampaignInfomation info in this.m_Data.CampaignInfomation )
			{
				if ( info != null )
				{
					if ( info.InService )
					{
						if ( info.Banner != string.Empty )
						{
							this.m_CampaignList.Add( info );
						}
					}
				}
			}
			
			// One item controller per kept campaign, created before the container itself.
			m_Banner = new cPrefabControllerHomeUIBannerItem[this.m_CampaignList.Count];
		 	for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		m_Banner[idx]  = new cPrefabControllerHomeUIBannerItem(ParentScene);
				rm.InstantiatePrefabUI( ab.GetObjectFromName("UIBannerItem"), m_Banner[idx], eLayer.UI_Over,string.Empty );
  			}
			rm.InstantiatePrefabUI( ab.GetObjectFromName("UIBanner"), this, eLayer.UI_Over,string.Empty );

		 	// This loop comes after the container is instantiated because Entry needs
		 	// m_HeadScrollView and m_HeadGrid, which this class's Awake assigns.
		 	for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			m_Banner[idx].Entry(this.m_HeadScrollView,this.m_HeadGrid);
		 			m_Banner[idx].Infomation = (cCampaignInfomation)this.m_CampaignList[idx];
		 			// The first non-null item becomes current until centering picks another.
		 			if ( m_CurrentBanner == null )
		 			{
		 				m_CurrentBanner = m_Banner[idx];
		 			}
		 		}
			}
			yield break;

		}
		//--------------------------------------------------------------------------------
		// センターへの移動
		// 
		// オブジェクトのプレス状態を取る
		//--------------------------------------------------------------------------------
		private void OnCenter( GameObject obj )
		{
			//時間初期化
			this.m_ChangeCounter = 0f;
			// Finds the item whose GameObject was centered, makes it current and refreshes its
			// remaining-time text. If nothing matches, the current banner is unchanged but the
			// timer is still reset.
			for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			if ( obj==m_Banner[idx].Object )
		 			{
		 				m_CurrentBanner = m_Banner[idx];
		 				m_CurrentBanner.UpdateDate();
		 				break;
		 			}
		 		}
			}
			
		}
		//--------------------------------------------------------------------------------
		// バナーダウンロード開始
		//--------------------------------------------------------------------------------
		public void StartDownloadBanners()
		{
			// Returns early when there is nothing to fetch, when downloads are running
			// (m_Downloads is non-null), or when they have already finished.
			if ( this.m_CampaignList.Count == 0 )
			{
				return;
			}
			if ( this.m_Downloads != null )
			{	//ダウンロード途中
				return;
			}
			if ( this.m_Downloaded )
			{	//ダウンロード済み
				return;
			}

			this.m_Downloads = new ArrayList();
			for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			cCampaignInfomation info = (cCampaignInfomation)this.m_CampaignList[idx];
					// Each pooled download writes into that item's Image sprite; the tasks run
					// later in BannerLoad.
					cCoroutine.Pool( cOfficialInfomation.DownLoadWebImage( this.m_Banner[idx].Image, info.Banner, true ), this.m_Downloads, true );
				}
			}

			cGameManager.StartCoroutine(BannerLoad());
		}
		//--------------------------------------------------------------------------------
		// バナーダウンロード
		//--------------------------------------------------------------------------------
		private IEnumerator BannerLoad()
		{
			// Runs the pooled downloads each frame until Run reports that none remain. The list is
			// then cleared, which WaitDownloadBanners treats as finished.
			while ( cCoroutine.Run( m_Downloads, 3 ) )
			{
				yield return null;
			}
			m_Downloads.Clear();
			yield break;
		}
		//--------------------------------------------------------------------------------
		// バナーのダウンロード終了待ち
		//--------------------------------------------------------------------------------
		public bool WaitDownloadBanners()
		{
			// Returns true while downloads remain and false otherwise. The first false after
			// completion sets m_Downloaded and nulls the list, so StartDownloadBanners will not
			// start again. It also returns false if downloads were never started, including when
			// there are no campaigns.
			if ( this.m_Downloads == null )
			{
				//ダウンロードされていない
				return false;
			}
			if ( this.m_Downloads.Count > 0 )
			{
				//ダウンロード中
				return true;
			}
			//ダウンロード終了
			this.m_Downloaded = true;
			this.m_Downloads = null;
			return false;
		}
		//--------------------------------------------------------------------------------
		// バナー移動
		//--------------------------------------------------------------------------------
		// v		左=-1, 右=1
		//--------------------------------------------------------------------------------
		private void MoveBanner( int v )
		{
			if ( this.m_CampaignList.Count == 0 )
			{
				return;
			}
			// Finds the index of the current banner, falling back to 0 if it isn't found.
			int current = 0;
			for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			if ( m_CurrentBanner == m_Banner[idx] )
		 			{
		 				current = idx;
		 			}
		 		}
			}
			//端で折り返す
			while ( true )
			{
				current += v;
				if ( current < 0 )
				{
					current = this.m_CampaignList.Count-1;
				}else if ( current >= this.m_CampaignList.Count )
				{
					current = 0;
				}
				if ( m_Banner[current] != null )
		 		{
		 			// Centering goes through UICenterOnChild, whose onCenter callback (OnCenter)
		 			// then updates m_CurrentBanner and resets the timer.
		 			m_HeadCenter.CenterOn( m_Banner[current].Object.transform );
		 			break;
		 		}
			}
		}
		//--------------------------------------------------------------------------------
		// バナー表示
		//--------------------------------------------------------------------------------
		public override void Show( float delay=0f )
		{
			// Clears the pending scene and timer, shows every item, lays the grid out, then
			// centers the current banner again.
			m_NextScene = String.Empty;
			m_ChangeCounter = 0f;
			base.Show(delay);
			for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			m_Banner[idx].Show(delay);
		 		}
		 	}
			m_HeadGrid.Reposition();
			MoveBanner(0);
		}
		//--------------------------------------------------------------------------------
		// バナー非表示
		//--------------------------------------------------------------------------------
		public override void Hide( float delay=0f )
		{
			base.Hide(delay);
		}
		//--------------------------------------------------------------------------------
		// リソース破棄(破棄時)
		//--------------------------------------------------------------------------------
		public override void OnDestroy()
		{
			// The items are separate controllers created in Create, so they are destroyed here
			// along with this container.
			for ( int idx=0; idx<this.m_CampaignList.Count; ++idx )
		 	{
		 		if ( m_Banner[idx] != null )
		 		{
		 			m_Banner[idx].Destroy(true);
		 			m_Banner[idx] = null;
		 		}
		 	}
		}
		//--------------------------------------------------------------------------------
		// コンポーネント初期化（継承元のAwake）
		//--------------------------------------------------------------------------------
		public override void Awake()
		{
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			this.m_HeadScrollView	= indexer.getGameObject("HeadScrollView").GetComponent<UIScrollView>();
			this.m_HeadGrid	= indexer.getGameObject("HeadGrid").GetComponent<UIGrid>();
			// The scroll grid and the centering control are read from the same HeadGrid object.
			this.m_HeadCenter = indexer.getGameObject("HeadGrid").GetComponent<UICenterOnChild>();
			this.m_ButtonL	= indexer.getGameObject("ArrowL/Button").GetComponent<cMbUIControlButton>();
			this.m_ButtonR	= indexer.getGameObject("ArrowR/Button").GetComponent<cMbUIControlButton>();
			this.m_Swipe	= indexer.getGameObject("Swipe").GetComponent<cMbUIControlSwipe>();
			
			// Hooks centering events so that whichever banner lands in the centre becomes current.
			this.m_HeadCenter.onCenter = this.OnCenter;
			ShowInit();
		}		
		//--------------------------------------------------------------------------------
		// コンポーネント初期化（継承元のStart）
		//--------------------------------------------------------------------------------
		public override void Start()
		{
			InitializeEnd();
		}
		//--------------------------------------------------------------------------------
		// ボタン判定
		//--------------------------------------------------------------------------------
		public override void Update()
		{
			if( IsInitialize==false ) { return; }
			if( IsPlaying ) { return; }
			
			bool isLeftButtonTap = ( m_ButtonL.State == eBtnState.Release );
			bool isRightButtonTap = ( m_ButtonR.State == eBtnState.Release );
			bool isRightSwipe = m_Swipe.IsSwipe(eSwipeDirection.Right, 0);
			bool isLeftSwipe = m_Swipe.IsSwipe(eSwipeDirection.Left, 0);
			
			// Only one move happens per frame, and arrow buttons win over swipes. A right swipe
			// goes to the previous banner and a left swipe to the next.
			if ( isLeftButtonTap )
			{
				this.MoveBanner(-1);
			}else if ( isRightButtonTap )
			{
				this.MoveBanner(1);
			}else if ( isRightSwipe )
			{
				this.MoveBanner(-1);
			}else if ( isLeftSwipe )
			{
				this.MoveBanner(1);
			}
			
			// Only swipes play the sideways-move sound here.
			if ( isLeftSwipe || isRightSwipe )
			{
				//	スワイプの場合は横移動SE
				SoundManager.PlaySE("se015", false, string.Empty, string.Empty);
			}
			
			
			//カウンター設定
			this.m_ChangeCounter += Time.deltaTime;
			// After more than 5 seconds the carousel advances. The counter is reset only in
			// OnCenter and Show, so MoveBanner(1) repeats each frame until centering fires.
			if ( this.m_ChangeCounter > ChangeCount)
			{
				this.MoveBanner(1);
			}
			
			// Press is true only in frames where the current item reports a release. NextScene and
			// InfomationID keep the last pressed values; Show clears NextScene and clear resets
			// both.
			this.m_Press = false;
			if ( this.m_CurrentBanner != null )
			{
				if ( this.m_CurrentBanner.Press )
				{
					this.m_Press = true;
					this.m_NextScene = this.m_CurrentBanner.Infomation.Scene;
					this.m_InfomationID = this.m_CurrentBanner.Infomation.InfomationID;
				}
			}
			
		}
		//--------------------------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------------------------
		public void clear()
		{
			m_InfomationID = -1;
			m_NextScene = String.Empty;

		}
	}
}
