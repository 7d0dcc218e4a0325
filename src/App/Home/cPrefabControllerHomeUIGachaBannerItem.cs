/*
 * Drives one banner in a vertically scrolling gacha banner list. Create instantiates the prefab
 * and loads a web image into its sprite, and setScrollView hooks the item into a UIScrollView's
 * UIGrid. From then on, each Update maps the item's scroll offset onto a circular arc that sets
 * the image's position, scale, depth, tint and visibility. Setting EndTime starts a remaining-time
 * label that countTime refreshes once per clock minute, and the button is switched to TapBuzzer
 * when the time runs out. Update does nothing until initialization ends or while a show/hide
 * animation plays.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/**
	 * UIGachaBannerItem用Prefabで利用するコントローラ
	 */
	public class cPrefabControllerHomeUIGachaBannerItem: aPrefabController
	{
		private cMbUIControlIndexer	m_Indexer;
		private cMbUIControlButton	m_Button;
		private UIDragScrollView	m_Drag;
		private GameObject			m_ScrollView;
		private GameObject			m_ScrollGrid;

		private GameObject			m_LastTimeRoot;
		private UILabel				m_LastTimeTitle;
		private UILabel				m_LastTimeNumber;
		private UILabel				m_LastTimeUnit;
		/// <summary>
		/// Local clock seeded from the server time when EndTime is set; null stops the countdown.
		/// </summary>
		private cTime				m_CurrentTime	= null;			//!< 現在時刻
		private cTime				m_EndTime		= null;			//!< 終了時刻
		/// <summary>
		/// Minute of m_CurrentTime at the last label refresh; countTime redraws only when this
		/// changes.
		/// </summary>
		private int					m_CurrentMinute	= 0;



		// --------------------------------------------------
		// メンバ変数
		// --------------------------------------------------

		private const int			ItemsInLoop		= 12;			//!< ループ１周の数
		private const float			ScaleMin		= 0.6f;			//!< スケール率下限
		/// <summary>
		/// Its reciprocal, 0.6, scales (1 - cos) in updatePosition, so the shrink divisor scalez
		/// runs from 1 at the front of the arc to 2.2 at the back.
		/// </summary>
		private const float			CalMaxZ			= 5.0f / 3.0f;	//!< スケールの計算用
		private const float			CellHeight		= 100.0f;		//!< セルの高さ
		private const float			Radius			= 200.0f;		//!< 回転の半径
		private const float			CenterY			= 85.0f;		//!< カードの中心位置
		/// <summary>
		/// Static, so one value is shared by every banner instance.
		/// </summary>
		private static int			m_NumTotal;						//!< アイテムの総数(cPrefabControllerHomeUIGachaBannerItem静的変数)
		/// <summary>
		/// Starts true, so an item that begins inside the centre band plays no sound on its first
		/// update.
		/// </summary>
		private bool				m_isCenter		= true;			//!< 中央通過判定用



		// --------------------------------------------------
		// メンバ変数
		// --------------------------------------------------

		private GameObject			m_ImageObj;			//!< ロード画像表示用オブジェクト
		private UIWidget			m_ImageWiget;
		private UI2DSprite			m_Sprite;


		private bool				m_Loading		= false;
		private bool				m_ReleaseBtn	= false;


		public cPrefabControllerHomeUIGachaBannerItem(aSceneController parentScene) : base(parentScene)
		{
			// 継承元は何も無し
		}

		// --------------------------------------------------
		// プロパティ
		// --------------------------------------------------

		/// <summary>画像をロード中かどうか。</summary>
		public bool IsLoading {
			get { return m_Loading; }
		}

		/// <summary>ボタンが離された状態かどうか。</summary>
		public bool ReleaseBtn {
			get { return m_ReleaseBtn; }
		}

		// --------------------------------------------------
		// MonoBehaviour
		// --------------------------------------------------
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer> ();

			m_Drag = Object.GetComponent<UIDragScrollView>();
			m_ImageObj = m_Indexer.getGameObject ("Image");

			m_ImageWiget =m_ImageObj.GetComponent<UIWidget> ();
			m_Sprite =m_ImageObj.GetComponent<UI2DSprite> ();

			m_Button = m_Indexer.getComponent<cMbUIControlButton> ("Button");

			m_LastTimeRoot = m_Indexer.getGameObject ("LastTime");
			m_LastTimeTitle = m_Indexer.getGameObject ("LastTitle").GetComponent<UILabel> ();
			m_LastTimeNumber = m_Indexer.getGameObject ("LastNumber").GetComponent<UILabel> ();
			m_LastTimeUnit = m_Indexer.getGameObject ("LastUnit").GetComponent<UILabel> ();

			ShowInit ();
		}

		public override void Start ()
		{
			// 初期化終了
			InitializeEnd ();
		}

		public override void Update()
		{
			if (!IsInitialize) return;
			// 演出再生中は処理を飛ばす
			if (IsPlaying) return;

			// Releaseボタン押下状態
			m_ReleaseBtn = (m_Button.State == eBtnState.Release);

			// 時間カウント
			countTime();

			// 位置の調整
			updatePosition();
		}

		/** 
		 * 初期化
		 */
		public System.Collections.IEnumerator Create(string webimg, cAssetBundle ab ,int rank = 0)
		{
			// リソースマネージャ
			cResourceManager rm = ParentScene.ResourceManager;
			// UI配置用PrefabにPrefabContoroolerを設定する
			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			
			// WebImageのファイル作成
			string filename = webimg;
			// A name with no extension gets ".png" appended, e.g. "banner01" becomes
			// "banner01.png"; a name that already has an extension is kept as it is.
			if( System.IO.Path.GetExtension( filename ) == string.Empty ){
				filename = filename + ".png";
			}

			Object.transform.name =  rank.ToString();
			m_ImageObj.name = "image" + rank.ToString();

			yield return cGameManager.StartCoroutine (LoadWebImage (filename));
		}

		/**
		 * @brief	サーバから画像をロードしてくる。
		 */
		private System.Collections.IEnumerator LoadWebImage(string name){
			m_Loading = true;
			cResourceManager rm = ParentScene.ResourceManager;
			cWebImage webimg = rm.LoadWebImage(name);
			
			//ウェブサーバから画像取得
			while (webimg.IsLoading) {
				yield return null;
			}
			//バナー画像の表示
			if (webimg.Success){
				// On failure the sprite is left unchanged; the request is released in both cases.
				m_Sprite.sprite2D = webimg.sprite;
				m_Sprite.MakePixelPerfect ();
				GameManager.UIWidgetFadeInManager.AddSprite (m_Sprite);
			}
			
			webimg.Release();
			m_Loading = false;
		}

		/** 状態の取得 */
		public eBtnState State
		{
			// Always reports None; the button's release is exposed through ReleaseBtn instead.
			get { return eBtnState.None; }
		}

		/** スクロールビューの登録
		 * スクロールに入って、一定したスピードで動かすために、DragScrollViewのスクロールで登録されたい
		 */
		public void setScrollView(GameObject view , GameObject gridobj , GameObject root){
			// GameObjectを保存
			m_ScrollView = view;
			m_ScrollGrid = gridobj;
			// DragScrollViewスクロールの登録
			m_Drag.scrollView = view.GetComponent<UIScrollView> ();


			//  自分の親設定
			UIGrid gridComponent = gridobj.GetComponent<UIGrid>();
			gridComponent.AddChild(Object.transform);

		}

		/**
		 * @brief	Update毎に位置の調整を行う
		 */
		private void updatePosition(){

			// Layout waits until setScrollView has supplied the scroll view and grid.
			if (m_ScrollView == null) {
				return;
			}
			// 画像位置の調整
			Vector3 scrollPos = Object.transform.localPosition + m_ScrollView.transform.localPosition + m_ScrollGrid.transform.localPosition;

			float gameHeight = (m_ScrollGrid.GetComponent<UIGrid>().cellHeight) * 1;		
			// Maps the offset from CenterY to a fraction of a half turn, with 1200 units of offset
			// spanning 2. For example, y=385 gives (300/1200)*2 = 0.5, which becomes a quarter
			// turn after the PI multiply below.
			float radias = ((scrollPos.y - CenterY) / 1200.0f) * 2;

			// Beyond ±0.6 (offsets of more than 360 units from CenterY) the image is hidden, but
			// its layout is still computed.
			if (radias > ScaleMin) {
				CSTransform.SetSafeActive( m_ImageObj , false );
			}
			else if (radias < -ScaleMin) {
				CSTransform.SetSafeActive( m_ImageObj , false );

			}
			else{
				CSTransform.SetSafeActive( m_ImageObj , true );
			}

			
			// 位置を調整
			radias = radias * Mathf.PI;
			float sini = Mathf.Sin(radias);
			float cosi = Mathf.Cos(radias);
			// At y=385 the angle is PI/2, so sin=1, cos=0 and yz=200.
			float yz = sini * Radius;

			// sin用座標調整
			float scalez = ((1.0f / CalMaxZ) * (1.0f - cosi)) + 1.0f;
			// 透明度の計算用
			float alpha = cosi;
			// Opacity is 1+cos clamped to 1, so it only falls when cos is below 0. Alpha, used as
			// the RGB tint, is cos clamped at 0, which darkens the image as it turns away; both
			// are 1 at the front (cos=1).
			float opacity = ((1.0f + cosi) );
			if (opacity > 1) { opacity = 1; }
			if (alpha <0) {alpha = 0;}

			// Depth runs from 150 at the front to 50 at the back, so nearer cards draw above
			// farther ones.
			int cur = (int)(CellHeight + (Mathf.Cos(radias) * 50));
			// Subtracting scrollPos.y cancels the item's combined scroll offset, leaving the image
			// at CenterY plus the arc height divided by scalez. At y=385, scalez is 1.6 and curY =
			// 85 - 385 + 125 = -175.
			float curY = CenterY - scrollPos.y + yz / scalez;
			m_ImageObj.transform.localPosition = new Vector3 (0 , curY ,  0);

			// The centre band is one grid cell high, from 0 to cellHeight. Entering it from
			// outside plays the sound once, and it does not play again until the item has left the
			// band.
			if (scrollPos.y < 0 || scrollPos.y > gameHeight) {
				m_isCenter = false;
			}
			else{
				if ( m_isCenter == false) {
					SoundManager.PlaySE ("se015");
				}
				m_isCenter = true;
			}

			m_ImageWiget.depth = cur;
			// スケールの変更
			m_ImageObj.transform.localScale = new Vector3 (1.0f / scalez, 1 / scalez , 1.0f);
			// 透明度の変更
			m_Sprite.color = new Color (alpha, alpha, alpha, opacity);
		}

		/*
		 * アイテムの総数
		 */
		public static int Total{
			get {
				return m_NumTotal;
			}
			set {
				m_NumTotal = value;
			}
		}

		/**
		 * @brief	終了時刻の設定
		 */
		public cTime EndTime{
			get{
				return m_EndTime;
			}
			set{

				m_EndTime = value;
				// A null end time hides the countdown and clears m_CurrentTime, so countTime
				// returns at its first check.
				if (m_EndTime == null) {
					CSTransform.SetSafeActive( m_LastTimeRoot , false );
					m_CurrentTime = null;
				}
				else{
					m_CurrentTime = new cTime( GameManager.ParamManager.GameServer.Time );
					CSTransform.SetSafeActive( m_LastTimeRoot , true );
					m_LastTimeTitle.text = Text.Get("CommonTimeLeftTitle");
					// -1 keeps the same-minute check in countTime from matching, so the call below
					// draws the label at once.
					m_CurrentMinute = -1;
					countTime();
				}
			}
		}

		/** 
		 * @brief	掲載期間残り時間の表示更新(1min周期)
		 */
		private void countTime()
		{
			if (m_CurrentTime == null) {
				return;
			}
			if (m_EndTime == null) {
				return;
			}

			// 現在時刻更新
			m_CurrentTime.update ();

			// 一分経過でなければスルー
			if (m_CurrentTime.Minute == m_CurrentMinute) {
				return;
			}
			m_CurrentMinute = m_CurrentTime.Minute;
			
			// 差分は日単位の切り捨て
			System.TimeSpan diff = m_EndTime.Time - m_CurrentTime.Time;
			
			// 終了表示
			if (diff.Ticks <= 0) {
				// Time is up: the label shows the ended text and blanks number and unit.
				// m_CurrentTime is dropped so later calls return early, and the banner button is
				// switched to TapBuzzer.
				m_LastTimeTitle.text = Text.Get("CommonTimeLeftNone");
				m_LastTimeNumber.text = m_LastTimeUnit.text =string.Empty;
				m_CurrentTime = null;
				// バナーBoutton無効化
				m_Button.Mode = eBtnInputMode.TapBuzzer;
			}
			// 長期間の時は表示しない
			else if (diff.Days >= 100) {
				// Remaining periods of 100 days or more hide the countdown.
				if (m_LastTimeRoot.activeSelf) {
					CSTransform.SetSafeActive( m_LastTimeRoot , false );
				}
			}
			// 日単位で表示
			else if (diff.Days > 0) {
				if (!m_LastTimeRoot.activeSelf) {
					CSTransform.SetSafeActive( m_LastTimeRoot , true );
				}
				// Days are truncated, so 2 days 23 hours shows 2.
				m_LastTimeNumber.text = diff.Days.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftDays");
			}
			// 時間単位で表示
			else if (diff.Hours > 0) {
				// Under a day, whole hours are shown, e.g. 3 h 40 min shows 3.
				m_LastTimeNumber.text = diff.Hours.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftHours");
			}
			// 分単位で表示
			else {
				int work = diff.Minutes;
				if (work <= 0) {
					// Less than a full minute left still shows 1, e.g. 30 seconds.
					work = 1;
				}
				m_LastTimeNumber.text = work.ToString();
				m_LastTimeUnit.text = Text.Get("CommonTimeLeftMinutes");
			}
		}
	}
}
