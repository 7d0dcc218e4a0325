/*
 * Shows the confirmation dialog for receiving all gifts. create counts gifts per item category
 * into two groups: reserved gifts (top) and unreceived gifts that are neither reserved nor
 * chooseable (bottom). It builds one row per non-empty category and places the bottom block under
 * the top rows. execute shows the dialog and waits for Receive, Cancel or back. Result is true
 * only after Receive. Update keeps the button flags that execute reads.
 */
using UnityEngine;

namespace Samurai.App.Home {

	public class cPrefabControllerHomeUIGiftCategoryGet : aPrefabController {

		/// <summary>
		/// Space left for the label between the top rows and the bottom block.
		/// </summary>
		const float LABEL_HEIGHT = 64.0f;

		/// <summary>
		/// Size of the per-category arrays, which are indexed by (int)Category, so category values
		/// must be below 31.
		/// </summary>
		const int CATEGORY_MAX = 31;

		private Samurai.App.Common.cPresentBox m_PresentBox;

		// 画面.
		UIScrollView m_ScrollView;
		GameObject m_Container_top;
		GameObject m_Container_bottom;
		UIGrid m_Grid_top;
		UIGrid m_Grid_bottom;
		GameObject m_Name_top;
		UILabel m_Message;
		cPrefabControllerHomeUIGiftCategoryItem[] m_Item_top;
		cPrefabControllerHomeUIGiftCategoryItem[] m_Item_bottom;

		//ボタン
		private Samurai.UI.cMbUIControlButton m_ReceiveButton;
		private Samurai.UI.cMbUIControlButton m_CancelButton;
		private bool m_ReceivePress;
		private bool m_CancelPress;

		//結果.
		private bool m_Result;
		
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーン.</param>
		public cPrefabControllerHomeUIGiftCategoryGet( aSceneController parentScene ) : base(parentScene) {
		}
		
		/// <summary>
		/// 結果.
		/// </summary>
		public bool Result{
			get{
				return m_Result;
			}
		}

		/// <summary>
		/// 生成.
		/// </summary>
		/// <returns>なし.</returns>
		public System.Collections.IEnumerator create( Samurai.App.Common.cPresentBox box)
		{
			// Sums CountOfUnique per category, while the totals count gifts. For example, two
			// reserved gifts of one category with counts 3 and 2 give list_get 5 and total_get 2.
			int[] list_get = new int[ CATEGORY_MAX ];
			int[] list_noget = new int[ CATEGORY_MAX ];
			int total_get = 0, total_noget = 0;
			for( int i = 0 ; i < box.Count ; ++i ){
				Samurai.App.Common.cPresentItem gift = box.get(i);
				if( gift.Reserve ) {
					int count = gift.CountOfUnique;
					list_get[ (int)gift.Category ] += count;
					total_get++;
				} else if( gift.Got == false && gift.CanChoose == false ){
					int count = gift.CountOfUnique;
					list_noget[ (int)gift.Category ] += count;
					total_noget++;
				}
			}

			// 確認
			cResourceManager rm = this.ParentScene.ResourceManager;

			// Rows are created here but added to the grids only after the dialog prefab below has
			// bound m_Grid_top and m_Grid_bottom in Awake.
			cAssetBundle ab = rm.Load("UI/Home/UIGiftCategoryItem");
			while (ab.IsLoading){
				yield return null;
			}
			
			// アイテム生成.
			m_Item_top = new cPrefabControllerHomeUIGiftCategoryItem[ list_get.Length ];
			for( int i = 0 ; i < CATEGORY_MAX ; ++i ){
				if( list_get[i] > 0 ){
					m_Item_top[i] = new cPrefabControllerHomeUIGiftCategoryItem( this.ParentScene );
					rm.InstantiatePrefabUI( ab.Object , m_Item_top[i] , eLayer.UI , string.Empty );
				}
			}
			m_Item_bottom = new cPrefabControllerHomeUIGiftCategoryItem[ list_noget.Length ];
			for( int i = 0 ; i < CATEGORY_MAX ; ++i ){
				if( list_noget[i] > 0 ){
					m_Item_bottom[i] = new cPrefabControllerHomeUIGiftCategoryItem( this.ParentScene );
					rm.InstantiatePrefabUI( ab.Object , m_Item_bottom[i] , eLayer.UI , string.Empty );
				}
			}
			ab.Unload( false );

			ab = rm.Load("UI/Home/UIGiftCategoryGet");
			while (ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI , string.Empty );
			ab.Unload( false );

			// アイテム更新.
			for( int i = 0 ; i < CATEGORY_MAX ; ++i ){
				if( m_Item_top[i] != null ){
					m_Item_top[i].add( m_ScrollView , m_Grid_top );
					m_Item_top[i].setText( (Samurai.App.Common.eItemCategory)i , list_get[i] );
					AddChildPrefabController( m_Item_top[i] );	// 確実にOnDestroy()を呼んでもらえるように.
				}
			}
			// Stays true when no bottom row exists, meaning every counted gift can be received.
			bool no_item = true;
			for( int i = 0 ; i < CATEGORY_MAX ; ++i ){
				if( m_Item_bottom[i] != null ){
					m_Item_bottom[i].add( m_ScrollView , m_Grid_bottom );
					m_Item_bottom[i].setText( (Samurai.App.Common.eItemCategory)i , list_noget[i] );
					AddChildPrefabController( m_Item_bottom[i] );	// 確実にOnDestroy()を呼んでもらえるように.
					no_item = false;
				}
			}

			m_Grid_top.Reposition();
			m_Grid_bottom.Reposition();

			// 取得できないアイテムがあるかによって表示が変わる.
			CSTransform.SetSafeActive( m_Container_bottom , ! no_item );
			CSTransform.SetSafeActive( m_Name_top , ! no_item );

			// 取得できないアイテムの表示位置調整
			float position_y = m_Container_top.transform.localPosition.y;
			position_y += - LABEL_HEIGHT - m_Grid_top.cellHeight * m_Grid_top.GetChildList().Count;
			CSTransform.SetLocalY( m_Container_bottom.transform , position_y );

			// 確認文
			if( no_item ) {
				m_Message.text = string.Format( Text.Get("HomeGiftGetConfirmMes"), total_get );
			} else {
				m_Message.text = string.Format( Text.Get("HomeGiftGetConfirmMes2"), total_get, total_noget );
			}
		}
		
		/// <summary>
		/// 起動時.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Awake()
		{
			m_childHideOff = true;
			
			Samurai.UI.cMbUIControlIndexer cs = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

			// Scrollbar.
			m_ScrollView = cs.getGameObject("ScrollView").GetComponent<UIScrollView>();

			// 選択項目.
			m_Grid_top = cs.getGameObject("Grid").GetComponent<UIGrid>();
			m_Grid_bottom = cs.getGameObject("Grid_bottom").GetComponent<UIGrid>();
			m_Container_top = cs.getGameObject("Container_top");
			m_Container_bottom = cs.getGameObject("Container_bottom");

			// Button.
			m_Name_top = cs.getGameObject("Name_top");
			m_ReceiveButton = cs.getGameObject("Receive").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_CancelButton = cs.getGameObject("Cancel").GetComponent<Samurai.UI.cMbUIControlButton>();
			m_Message = cs.getGameObject("Message").GetComponent< UILabel >();

			this.ShowInit();
		}
		
		/// <summary>
		/// 開始時.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Start(){
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 毎フレーム.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Update(){
			if( IsInitialize == false ){
				return;
			}
			if( IsPlaying == true ){
				return;
			}
			
			m_ReceivePress = ( m_ReceiveButton.State == eBtnState.Release );
			m_CancelPress = ( m_CancelButton.State == eBtnState.Release );
		}
		
		/// <summary>
		/// 実行.
		/// </summary>
		/// <returns>なし.</returns>
		public System.Collections.IEnumerator execute(){
			// Defaults to false, so Cancel and back both leave Result false; only Receive sets it
			// true.
			m_Result = false;
			SoundManager.PlaySE( "se009", false, string.Empty, string.Empty );
			while(IsInitialize == false){ yield return null; }
			this.Show();
			m_ScrollView.ResetPosition();
			m_ScrollView.InitScrollBounds(false, true);

			// キー待ち.
			while(true){
				yield return null;
				if( m_ReceivePress == true ){ m_Result = true; break; }
				if( m_CancelPress  == true){ break;}
				if( BackButton     == true){ break;}
			}
			
			// Close.
			this.Hide();
			// Returns only after IsPlaying is false again.
			while(IsPlaying == true){ yield return null; }
		}
	}
}
