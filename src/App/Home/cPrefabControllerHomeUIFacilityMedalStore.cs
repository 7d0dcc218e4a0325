/*
 * Drives the medal store's main screen: a character, one banner per shop, and a grid of goods
 * cells, each paired with an item thumbnail. Create loads three prefabs one after another;
 * CreateItem then wires the grid cells to thumbnails and starts atlas loading. Both use fields
 * that Awake resolves from the indexer. ShowBanner, ShowGoods and ShowBackgroundOnly switch views
 * through in/out animation roots. Callers read tapped banners, tapped goods and button press
 * flags, which Update refreshes each frame. ReleaseFinalize tears down what CreateItem built.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{

	/// <summary>
	/// 勲章交換所商品UI
	/// </summary>
	public class cPrefabControllerHomeUIFacilityMedalStore : aPrefabController
	{
		/// <summary>
		/// Looks up child objects and components by path name; assigned in Awake and needed by
		/// almost every other method.
		/// </summary>
		private cMbUIControlIndexer m_Indexer;

		/// <summary>
		/// One thumbnail per grid cell, created in CreateItem; ShowBanner, ShowGoods and
		/// ReleaseThumb iterate it, so they need CreateItem to have run first.
		/// </summary>
		private cPrefabControllerCommonItemThumb[]	m_UIThumb;

		// ScrollView
		private UIScrollView m_Scrollview = null;
		/// <summary>
		/// Holds GridItemMax cell objects that CreateItem pairs with thumbnails, while SetGoods
		/// hands it the full list of goods data.
		/// </summary>
		private cMbUIVirtualGrid m_Grid	= null;
		private UIGrid m_BannerGrid = null;

		// List用
		private List<cMbUICommonFacilityShopThumbGridItem> m_UIGoods = new List<cMbUICommonFacilityShopThumbGridItem>();
		/// <summary>
		/// Data list given to the grid; SetGoods compares its previous count with the new goods
		/// count to decide whether to reset the scroll.
		/// </summary>
		private ArrayList m_ArrayListForVGrid = new ArrayList();

		// キャラ
		private cPrefabControllerEmpty m_UIChara = null;
		private cThumbAtlasManager m_ThumbManager = null;


		private cMbUIControlButton m_BtnItemUpdate = null;					//  ボタン(アイテムUpdate)
		private cMbUIControlButton m_BtnSoulChange = null;					//  ボタン(ソウルチェンジ)
		private GameObject m_ItemUpdate = null;
		private GameObject m_SoulChange = null;
		private UILabel m_ItemUpdateTimeLabel	= null;						//	アイテムUpdateの時間表示用

		private cMbUIInOutAnimationGeneralMove m_BottomRootAnim = null;
		private cMbUIInOutAnimationGeneralMove m_GoodRootAnim = null;
		private cMbUIInOutAnimationGeneralMove m_BannerRootAnim = null;
		private GameObject m_TextBox = null;

		public cThumbAtlasManager ThumbManager{
			get{
				return m_ThumbManager;
			}
		}

		/// <summary>
		/// Index i matches shopList[i] from the latest Create call.
		/// </summary>
		List<cPrefabControllerHomeUIFacilityShopBannerItem> m_Banners = new List<cPrefabControllerHomeUIFacilityShopBannerItem>();
		/// <summary>
		/// Both press flags are written only by Update and are true only on frames where the button
		/// state is Release.
		/// </summary>
		private bool m_IsPressItemUpdate = false;
		private bool m_IsPressSoulChange = false;
		public bool PressItemUpdate{
			get{
				return m_IsPressItemUpdate;
			}
		}
		public bool PressSoulChange{
			get{
				return m_IsPressSoulChange;
			}
		}

		public cPrefabControllerHomeUIFacilityMedalStore(aSceneController parentScene)
			: base(parentScene)
		{
		}

		/// <summary>
		/// バナータップのチェック
		/// </summary>
		/// <returns>選択したバナーID</returns>
		public int TapBanners()
		{
			// Returns the ShopID of the first pressed banner in list order, or -1 when none is
			// pressed or the list is empty.
			foreach (cPrefabControllerHomeUIFacilityShopBannerItem it_item in m_Banners) {
				if (it_item.Press) {
					return it_item.ShopID;
				}	
			}

			return -1;
		}

		/// <summary>
		/// グッズタップのチェックを行います
		/// </summary>
		/// <returns><c>true</c>, if goodses was taped, <c>false</c> otherwise.</returns>
		public cFacilityMedalStore.cItemAndStoreParam TapGoods()
		{
			// Returns the data of the first cell whose TapCheck succeeds, or null when no cell is
			// tapped.
			foreach (var it_item in m_UIGoods) {
				if (it_item.TapCheck()) {
					return it_item.ItemData;
				}	
			}

			return null;
		}

		/// <summary>
		/// アイテムアップデートボタンの取得
		/// </summary>
		/// <returns></returns>
		public cMbUIControlButton GetBtnItemUpdate()
		{
			return m_BtnItemUpdate;
		}

		/// <summary>
		/// ソウルチェンジボタンの取得
		/// </summary>
		/// <returns></returns>
		public cMbUIControlButton GetBtnSoulChange()
		{
			return m_BtnSoulChange;
		}
		// Use this for initialization
		/// <summary>
		/// 生成
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="shopList">Shop list.</param>
		public IEnumerator Create(cFacilityShopParam[] shopList)
		{
			// The three bundles load in sequence; each is unloaded only after its object has been
			// instantiated.
			cResourceManager rm = ParentScene.ResourceManager;
			
			m_UIChara = new cPrefabControllerEmpty(ParentScene);

			
			// 勲章キャラ
			cAssetBundle ab = rm.Load("UI/Home/UIMedalChara");

			while(ab.IsLoading)
			{
				yield return null;
			}

			// The character goes into its own empty controller and is attached under the "Chara"
			// node at the end of Create.
			rm.InstantiatePrefabUI(ab.Object, m_UIChara, eLayer.UI);

			ab.Unload();

			// UIFacilityMedalStore
			ab = rm.Load("UI/Home/UIFacilityMedalStore");

			while(ab.IsLoading)
			{
				yield return null;
			}

			// This instantiates the store's own prefab; the m_Indexer used at the end of Create is
			// set in Awake from that object.
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);

			ab.Unload();

			// バナー
			ab = rm.Load("UI/Home/UIFacilityShopBannerItem");

			while (ab.IsLoading) {
				yield return null;
			}
			// The list must start empty because the loop below addresses the new banner as
			// m_Banners[i].
			m_Banners.Clear ();
			ArrayList corList = new ArrayList ();
			for (int i = 0; i < shopList.Length; i++) {
				m_Banners.Add (new cPrefabControllerHomeUIFacilityShopBannerItem (ParentScene));
				rm.InstantiatePrefabUI (ab.Object, m_Banners [i], eLayer.UI);

				// Each banner's setup coroutine is only pooled here; it runs in the loop below.
				cCoroutine.Pool (m_Banners[i].setInformation((int)shopList[i].ShopID,shopList[i].BannerName,shopList[i].EndAt), corList);


			}

			// Runs the pooled setups, passing 3, and yields a frame each time Run returns true.
			while (cCoroutine.Run(corList,3))
			{
				yield return null;
			}

			// The banner bundle stays loaded until every banner setup has finished.
			ab.Unload();

			AddChildPrefabController(m_UIChara);

			// Local position and scale are reset so the character sits at the node's origin at
			// unit scale.
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;
			m_UIChara.Object.transform.localScale = Vector3.one;
		}

		public IEnumerator CreateItem()
		{
			// グリッド
			int gridItemNum = m_Grid.GridItemMax;
			// After CreateItems(0), cells 0 to GridItemMax-1 are fetched and paired one to one
			// with thumbnails.
			m_Grid.CreateItems(0);

			
			m_UIThumb = new	cPrefabControllerCommonItemThumb[gridItemNum];

			yield return cGameManager.StartCoroutine (cPrefabControllerCommonItemThumb.createArray (ParentScene, m_UIThumb, eLayer.UI, 0.9f));

			for(int i = 0; i<gridItemNum; i++)
			{
				// Cell i gets thumbnail i, so m_UIGoods and m_UIThumb share indices.
				m_UIGoods.Add(m_Grid.GetGridItem(i).GetComponent<cMbUICommonFacilityShopThumbGridItem>());
				var thumbItem = m_UIThumb[i];
				m_UIGoods[i].SetThumb(thumbItem);

			}
		
			// Ended by CoroutineModeEnd in ReleaseFinalize.
			cGameManager.StartCoroutine(m_Grid.CoroutineMode());

			m_ThumbManager = new cThumbAtlasManager();
			// The manager's finish coroutine is started in ReleaseFinalize.
			m_ThumbManager.add( m_UIThumb, null );

			// サムネローディングチェック
			foreach ( cPrefabControllerCommonItemThumb itm in m_UIThumb )
			{
				// A thumbnail that is not yet initialized gets a one-frame wait before its atlas
				// load is started.
				if(itm.IsInitialize == false)
				{
					yield return null;
				}

				cGameManager.StartCoroutine( itm.loadAtlas() );
			}
		}

		/// <summary>
		/// 商品の設定
		/// </summary>
		/// <returns>The goods.</returns>
		/// <param name="itemOfStore">Item of store.</param>
		public IEnumerator SetGoods(cFacilityMedalStore.cItemAndStoreParam[] itemOfStore)
		{

			// The scroll is reset only when the item count changes: 12 goods followed by 8 resets
			// it, while 12 followed by 12 keeps the scroll position and refreshes the contents.
			bool isResetScroll = false;
			// 再度リセット
			if ( m_ArrayListForVGrid.Count != itemOfStore.Length )
			{
				isResetScroll = true;
			}
			m_ArrayListForVGrid.Clear();

			// 商品セット
			for (int i = 0; i < itemOfStore.Length; i++)
			{
				cFacilityShopThumbGridItemParam item = new cFacilityShopThumbGridItemParam(itemOfStore[i]);
				m_ArrayListForVGrid.Add(item);
			}

			m_Grid.SetParam(m_ArrayListForVGrid);

			yield return null;

			// Runs one frame after SetParam, and runs on every call, whether or not the scroll is
			// reset.
			m_Grid.ResetPosition();

			if(isResetScroll)
			{
				m_Scrollview.ResetPosition();
			}
		}

		/// <summary>
		/// スクロールビューのパネルを有効にする
		/// </summary>
		/// <param name="isActive">If set to <c>true</c> is active.</param>
		public void SetActiveBlockScrollView(bool isActive)
		{
			GameObject blockScrollView = m_Indexer.getGameObject("BlockScrollView");
			blockScrollView.SetActive(isActive); 
		}

		public IEnumerator ShowBanner(bool isInit = false)
		{
			// Thumbnails are hidden along with the goods root so nothing from the goods view stays
			// visible.
			foreach(var item in m_UIThumb)
			{
				item.Hide();
			}

			m_GoodRootAnim.Hide();
			m_BannerRootAnim.Show();

			// With isInit, banners are moved into the banner grid, and Reposition runs one frame
			// later; without it, banners are only shown.
			if(isInit)
			{
				m_Banners.ForEach(x =>{
					CSTransform.SetParent(x.Object,m_BannerGrid.gameObject,true);
				});
				yield return null;
				m_BannerGrid.Reposition();
			}
			m_Banners.ForEach(x =>{
				x.Show();
			});
		}

		public void ShowGoods()
		{
			m_BannerRootAnim.Hide();
			m_GoodRootAnim.Show();

			foreach(var item in m_UIThumb)
			{
				item.Show();
			}
		}

		public void ShowBackgroundOnly()
		{
			// Only roots that are currently shown are hidden; the bottom root is left as it is.
			if(m_BannerRootAnim.ShowFlg)
			{
				m_BannerRootAnim.Hide();
			}
			if(m_GoodRootAnim.ShowFlg)
			{
				m_GoodRootAnim.Hide();
			}

			m_UIChara.Hide();
		}

		/// <summary>
		/// テキストボックスの表示
		/// </summary>
		/// <param name="show">If set to <c>true</c> show.</param>
		public void ShowTextBox(bool show)
		{
			CSTransform.SetSafeActive(m_TextBox,show);
		}

		IEnumerator ReleaseThumb()
		{
			ArrayList corList = new ArrayList ();
			// サムネ解放
			foreach ( cPrefabControllerCommonItemThumb t in m_UIThumb )
			{
				cCoroutine.Pool( t.releaseAtlas() ,corList);
			}
			while (cCoroutine.Run(corList,50))
			{
				yield return null;
			}
		}


		public void ReleaseFinalize()
		{
			m_Grid.CoroutineModeEnd();
			m_Grid.DestroyItems();

			// 作ったオリジナル解放
			cGameManager.StartCoroutine( ThumbManager.finish() );

			// 作ったインスタンス解放
			cGameManager.StartCoroutine(ReleaseThumb());
		}

		public void UpdateShow()
		{
			// アップデートする商品の所持数の数と現在の所持数が異なる表示しなおす
			m_UIGoods.Where(x =>
 			{
				// Cells without item data are skipped, so empty cells are never refreshed.
				return x.ItemData != null;
			}).ForEach(x =>{
				x.UpdateShow();
			});

			
		}

		/// <summary>
		/// ソウルコインのアクティブ・非アクティブを設定します
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveSoulCoin(bool active)
		{
			CSTransform.SetSafeActive (m_SoulChange, active);
		}

		/// <summary>
		/// アイテムアップデートボタンのアクティブ・非アクティブを設定します
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		public void SetActiveItemUpdate(bool active)
		{
			CSTransform.SetSafeActive (m_ItemUpdate, active);
		}

		#region アニメーションに関する

		/// <summary>
		/// 下
		/// </summary>
		/// <param name="show"></param>
		public void PlayBottomRootAnim(bool show)
		{
			// true:show false
			if (show)
			{
				// An animation starts only when the requested state differs from ShowFlg, so
				// repeated calls with the same value do nothing.
				if (!m_BottomRootAnim.ShowFlg)
				{
					m_BottomRootAnim.StartShowAnim();
				}
			}
			else
			{
				if (m_BottomRootAnim.ShowFlg)
				{
					m_BottomRootAnim.StartHideAnim();
				}
			}
		}

		/// <summary>
		/// Bottomの演出を再生しているかどうか
		/// </summary>
		public bool IsPlayingBottomRootAnim
		{
			get
			{
				return (m_BottomRootAnim.IsPlaying);
			}
		}

		/// <summary>
		/// アニメーション中か判定
		/// </summary>
		/// <returns></returns>
		public bool IsPlayingAnim
		{
			get
			{
				// True while any of the banner, bottom or goods roots is animating.
				if (m_BannerRootAnim.IsPlaying || m_BottomRootAnim.IsPlaying || m_GoodRootAnim.IsPlaying)
				{
					return true;
				}

				// 再生中のアニメは無い
				return false;

			}
		}

		#endregion

		/// <summary>
		/// アイテムアップデートの時間を設定する
		/// </summary>
		public void SetItemUpdateTime(cTime time)
		{
			// Only the hour of the given time is inserted into the localized text.
			m_ItemUpdateTimeLabel.text = string.Format(Text.Get("HomeFacilityMarketNextArriveTime"),time.Hour);
		}

		/// <summary>
		/// ウェイク
		/// </summary>
		public override void Awake()
		{
			// Each field is resolved by its path name in the prefab; both buttons start enabled.
			m_Indexer			= Object.GetComponent<cMbUIControlIndexer>();

			m_Scrollview		= m_Indexer.getComponent<UIScrollView>("ScrollView");
			m_Grid				= m_Indexer.getComponent<cMbUIVirtualGrid>("Goods/grid");
			m_BannerGrid		= m_Indexer.getComponent<UIGrid>("banner/grid");
			m_GoodRootAnim  	= m_Indexer.getComponent<cMbUIInOutAnimationGeneralMove>("GoodsRoot");
			m_BannerRootAnim	= m_Indexer.getComponent<cMbUIInOutAnimationGeneralMove>("BannerRoot");
			m_ItemUpdate		= m_Indexer.getGameObject("ItemUpdate");
			m_SoulChange		= m_Indexer.getGameObject("SoulChange");
			m_BtnItemUpdate		= m_Indexer.getComponent<cMbUIControlButton>("BtnItemUpdate");
			m_BtnSoulChange		= m_Indexer.getComponent<cMbUIControlButton>("BtnSoulChange");	
			m_ItemUpdateTimeLabel = m_Indexer.getComponent<UILabel>("LabelItemUpdateTime");
			m_BottomRootAnim 	= m_Indexer.getComponent<cMbUIInOutAnimationGeneralMove>("BottomRootAnim");
			m_TextBox			= m_Indexer.getGameObject("TextBox");
			
			// ボタンの初期設定
			m_BtnItemUpdate.Mode = eBtnInputMode.Enable;
			m_BtnSoulChange.Mode = eBtnInputMode.Enable;

			ShowInit();
		}
		
		/// <summary>
		/// スタート
		/// </summary>
		public override void Start()
		{
			InitializeEnd();
		}

		/// <summary>
		/// アップデート
		/// </summary>
		public override void Update()
		{
			// While uninitialized or playing, the press flags keep their previous values.
			if(IsInitialize == false)
			{
				return;
			}
			
			if(IsPlaying == true)
			{
				return;
			}

			// A flag is true only on the frame the button reports Release; on any other state it
			// becomes false.
			m_IsPressItemUpdate = (m_BtnItemUpdate.State == eBtnState.Release);
			m_IsPressSoulChange = (m_BtnSoulChange.State == eBtnState.Release);
		}

	}

}
