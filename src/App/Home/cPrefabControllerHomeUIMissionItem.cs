/*
 * Drives one row of the mission list. Awake finds the row's labels, markers, gauge and button, and
 * the owning panel fills the row through setText, setThumb, setProgress and add. Update latches
 * whether the row was tapped so the panel can poll Press, and ID carries the mission enum value
 * the panel assigned, letting a tap be mapped back to its mission.
 */
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// ホーム画面ミッション項目Controller
	/// </summary>
	public class cPrefabControllerHomeUIMissionItem : aPrefabController
	{
		/////////////////////////////////////////////////////////////////////////////////
		// member functions
		/////////////////////////////////////////////////////////////////////////////////

		public cPrefabControllerHomeUIMissionItem( aSceneController parentScene )
			: base( parentScene )
		{
		}

		/// <summary>
		/// タッチボタン押下取得
		/// </summary>
		public bool Press { get { return m_Press; } }

		//ミッションの記載ID番号温存用
		public int ID { get { return m_ID; } set { m_ID = value; } }

		/// <summary>
		/// Awake関数
		/// </summary>
		public override void Awake()
		{
			// Every part is found by name in the row prefab, and the tap button is the component
			// on the background object.
			cMbUIControlIndexer idx = Object.GetComponent<cMbUIControlIndexer>();
			m_ChallengeObject			= idx.getGameObject( "Challenge" );
			m_ClearObject				= idx.getGameObject( "Clear" );
			m_ItemObject				= idx.getGameObject( "Item" );
			m_BackObject				= idx.getGameObject( "Back" );
			m_Title						= idx.getGameObject( "Title" ).GetComponent<UILabel>();
			m_Reward					= idx.getGameObject( "RewardName" ).GetComponent<UILabel>();
			m_Count						= idx.getGameObject( "Progress/Count" ).GetComponent<UILabel>();
			m_CountMax					= idx.getGameObject( "Progress/CountMax" ).GetComponent<UILabel>();
			m_Power						= idx.getGameObject( "Progress/Power" ).GetComponent<cMbUIParallelogramSprite>();
			m_Button					= m_BackObject.GetComponent<cMbUIControlButton>();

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

			// True only in a frame where the button reports Release; rewritten every Update.
			m_Press = (m_Button.State == eBtnState.Release);
		}

		/// <summary>
		/// テキストの設定
		/// </summary>
		/// <param name="title"></param>
		/// <param name="reward"></param>
		public void setText( string title, string reward )
		{
			m_Title.text = title;
			m_Reward.text = reward;
		}

		/// <summary>
		/// サムネイルの設定
		/// </summary>
		/// <param name="obj"></param>
		public void setThumb( cPrefabControllerCommonItemThumb obj )
		{
			// Reparents the thumbnail under the reward slot and resets its local position and
			// scale so it sits at the slot's origin at its own size; it is also registered as a
			// child controller of this row.
			obj.Object.transform.parent = m_ItemObject.transform;
			obj.Object.transform.localPosition = UnityEngine.Vector3.zero;
			obj.Object.transform.localScale = UnityEngine.Vector3.one;
			AddChildPrefabController( obj );
		}

		/// <summary>
		/// グリッドの追加
		/// </summary>
		/// <param name="view"></param>
		/// <param name="grid"></param>
		public void add( UIScrollView view, UIGrid grid )
		{
			// The row joins the grid's children, and its background's drag component is pointed at
			// the list's scroll view so dragging a row scrolls the list.
			grid.AddChild( Object.transform );
			m_BackObject.GetComponent<UIDragScrollView>().scrollView = view;
		}

		/// <summary>
		/// 達成度の設定
		/// </summary>
		/// <param name="power"></param>
		public void setProgress( float power, int count, int max, bool challenge, bool comp )
		{
			// 数値
			m_Count.text = string.Format( Text.Get( "CommonNumerator" ), count );
			// Count texts use localized format strings; the challenge marker below shows only when
			// a scene exists and the count is under target, e.g. 3 of 5 shows it and 5 of 5 hides
			// it, while the clear marker follows comp alone.
			m_CountMax.text = string.Format( Text.Get( "CommonDenominator" ), max );

			// ゲージ
			m_Power.power = power;

			// 挑戦可能
			m_ChallengeObject.SetActive( challenge && (count < max) );

			// クリア
			m_ClearObject.SetActive( comp );
		}

		/////////////////////////////////////////////////////////////////////////////////
		// member variables
		/////////////////////////////////////////////////////////////////////////////////

		private int							m_ID;				 // ミッションID
		private UnityEngine.GameObject		m_ChallengeObject;	 // 挑戦可能表記
		private UnityEngine.GameObject		m_ClearObject;		 // クリア表記
		private UnityEngine.GameObject		m_ItemObject;		 // 報酬アイテム
		private UnityEngine.GameObject		m_BackObject;		 // 背景画像
		private UILabel						m_Title;			 // ミッションタイトル
		private UILabel						m_Reward;			 // 報酬名
		private UILabel						m_Count;			 // 数
		private UILabel						m_CountMax;			 // 最大値
		private cMbUIParallelogramSprite	m_Power;			 // 達成度ゲージ
		private cMbUIControlButton			m_Button;			 // 項目ボタン
		/// <summary>
		/// Tap flag from the latest Update.
		/// </summary>
		private bool						m_Press;			 // ボタン押下許可

	}
}
