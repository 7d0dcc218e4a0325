/*
 * One category row in the receive-all confirmation dialog. Awake binds its title and count labels.
 * setText fills them from the category and the count, and add parents the row into a grid.
 */
using UnityEngine;

namespace Samurai.App.Home {

	public class cPrefabControllerHomeUIGiftCategoryItem : aPrefabController {
		UILabel m_Title;
		UILabel m_Count;


		/// <summary>
		/// コンストラクタ.
		/// </summary>
		/// <param name="parentScene">親シーン.</param>
		public cPrefabControllerHomeUIGiftCategoryItem( aSceneController parentScene ) : base(parentScene) {
		}

		/// <summary>
		/// 起動時.
		/// </summary>
		/// <returns>なし.</returns>
		public override void Awake()
		{
			Samurai.UI.cMbUIControlIndexer cs = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			
			m_Title = cs.getGameObject("Title").GetComponent<UILabel>();
			m_Count = cs.getGameObject("Count").GetComponent<UILabel>();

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
		}

		public void setText( Samurai.App.Common.eItemCategory cate , int count ) {
			string suffix = Samurai.App.Common.Utility.getCounterSuffix( cate , count , count );
			m_Count.text = suffix;
			// The key is "CommonItmCate" plus the category number in two digits; for example,
			// category 7 gives "CommonItmCate07".
			m_Title.text = Text.Get( "CommonItmCate" + string.Format( "{0:00}" , (int)cate ) );
		}

		public void add( UIScrollView view , UIGrid grid ) {
			grid.AddChild( this.Object.transform );
			// Scale is reset to one after the row is parented under the grid.
			this.Object.transform.localScale = Vector3.one;
		}

	}
}
