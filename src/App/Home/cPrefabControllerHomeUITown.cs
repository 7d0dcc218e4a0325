/*
 * Builds and drives the town UI. Create instantiates the town prefab, whose Awake finds the
 * background tween and a facility grid that starts hidden, and CreateItem then fills that grid
 * with five facility items. SetUp gives each item its facility, ShowTownItems and InOutBG show the
 * menu and animate the background, and PressFacility reports which item was tapped. CreateItem
 * parents items to the grid found in Awake, so Create must run first.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Home
{
	/// <summary>
	/// 街UI PrefabController
	/// </summary>
	public class cPrefabControllerHomeUITown : aPrefabController
	{
		public cPrefabControllerHomeUITown( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// オブジェクト作成
		/// </summary>
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UITown" );
			while( ab.IsLoading ){
				yield return null;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );
		}

		/// <summary>
		/// 施設メニュー項目オブジェクト作成
		/// </summary>
		public IEnumerator CreateItem()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UITownItem" );
			while( ab.IsLoading ){
				yield return null;
			}
			// All five items are instantiated from one loaded bundle before it is unloaded.
			for( int i = 0; i < m_UITownItem.Length; ++i ){
				m_UITownItem[i] = new cPrefabControllerHomeUITownItem( ParentScene );
				rm.InstantiatePrefabUI( ab.Object, m_UITownItem[i], eLayer.UI, string.Empty );
			}
			ab.Unload( false );

			// オブジェクト登録
			for (int i = 0; i < m_UITownItem.Length; ++i) {
				// Each item becomes a child controller and is parented under the grid, and
				// Reposition then lays them out.
				AddChildPrefabController (m_UITownItem[i]);
				m_UITownItem[i].Object.transform.parent = m_Grid.transform;
			}
			m_Grid.Reposition();
		}
		
		/// <summary>
		/// UIを施設ごとのテキスト等の設定をする
		/// </summary>
		/// <param name="facility"></param>
		public void SetUp(cFacilityBase[] facility)
		{
			for(int i = 0; i < m_UITownItem.Length; ++i){
				// Items and facilities are matched by index, so facility needs at least as many
				// entries as there are items.
				m_UITownItem[i].SetFacility(facility[i]);
			}
		}

		/// <summary>
		/// グリッドの再計算
		/// </summary>
		public void Reposition()
		{
			m_Grid.Reposition();
		}

		/// <summary>
		/// 背景位置を原点に戻す
		/// </summary>
		public void ZeroPositionBG()
		{
			m_Indexer.getGameObject( "Background" ).transform.localPosition = UnityEngine.Vector3.zero;
		}

		/// <summary>
		/// 施設メニューの表示を切り替える
		/// </summary>
		/// <param name="show"></param>
		public void ShowTownItems( bool show )
		{
			m_Grid.gameObject.SetActive( show );
		}

		/// <summary>
		/// 背景をIn or Outに移動させる
		/// </summary>
		/// <param name="tweenGroup"></param>
		public IEnumerator InOutBG( int tweenGroup )
		{
			// The coroutine returns only after the background tween has stopped playing.
			m_BGAnim.Play( tweenGroup, null, false, true );
			while( m_BGAnim.IsPlaying ){
				yield return null;
			}
		}

		/// <summary>
		/// 施設項目が押されているかどうか
		/// </summary>
		/// <returns></returns>
		public int PressFacility()
		{
			// Returns the index of the first item whose latched press is set, or -1 if none; null
			// slots are skipped, as before CreateItem has run.
			int index = -1;
			for( int i = 0; i < m_UITownItem.Length; ++i ){
				if( m_UITownItem[i] != null
				   && m_UITownItem[i].PressFacility ){
					index = i;
					break;
				}
			}
			return index;
		}

		////////////////////////////////////////////////////////////////////////////////
		// MonoBehaviour関数
		////////////////////////////////////////////////////////////////////////////////

		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_BGAnim = Object.GetComponent<cMbUIInOutAnimationTween> ();

			m_Grid = m_Indexer.getComponent<UIGrid>("Grid");
			// The facility menu stays hidden until ShowTownItems(true) is called.
			m_Grid.gameObject.SetActive( false );

			// 表示初期化
			ShowInit();
		}
		
		/// <summary>
		/// Start関数
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
		
		/// <summary>
		/// Update関数
		/// </summary>
		public override void Update()
		{
			if( !IsInitialize ){
				return;
			}
			if( IsPlaying ){
				return;
			}
		}

		////////////////////////////////////////////////////////////////////////////////
		// member variables
		////////////////////////////////////////////////////////////////////////////////

		private Samurai.UI.cMbUIControlIndexer	m_Indexer;
		private Samurai.UI.cMbUIInOutAnimationTween m_BGAnim;
		private UIGrid m_Grid;
		/// <summary>
		/// Sized by FACILITY_NUM and filled by CreateItem.
		/// </summary>
		private cPrefabControllerHomeUITownItem[]	m_UITownItem = new cPrefabControllerHomeUITownItem[FACILITY_NUM];
		private const int FACILITY_NUM = 5;
	}
}
