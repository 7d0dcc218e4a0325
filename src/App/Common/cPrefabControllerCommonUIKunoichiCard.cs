/*
 * Shows one kunoichi card and reports taps on it. Awake caches the card sprite and button through
 * the indexer and hides the panel. set fills the atlas and the name, voice and illustrator labels.
 * Update latches a button release into a flag, which the Press getter returns once and then
 * clears.
 */
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Common
{
	/// <summary>
	/// くのいち図鑑カード表示基礎クラス
	/// </summary>
	public class cPrefabControllerCommonUIKunoichiCard : aPrefabController
	{
		private cMbUIControlIndexer	m_indexer	= null;
		private UISprite    		m_Card		= null;
		private cMbUIControlButton	m_Button	= null;

		private bool	m_Press	= false;
		public bool Press {
			get {
				// Reading Press consumes the latch: the first read after a release returns true,
				// and later reads return false until the next release.
				bool rtn = this.m_Press;
				this.m_Press = false;	// 通知したらfalse
				return rtn;
			}
		}
		
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="parentScene"></param>
		public cPrefabControllerCommonUIKunoichiCard(aSceneController parentScene) : base(parentScene){}

		/// <summary>
		/// Uses the indexer and card sprite cached in Awake, so it must be called only after Awake
		/// has run.
		/// </summary>
		public void set(cKunoichi kunoichi, UIAtlas atlas)
		{
			this.m_Card.atlas = atlas;
			
			// コメント描写
			// CA:声優
			this.m_indexer.getComponent<UILabel>("Voice").text = kunoichi.Data.VoiceActor;
			// イラストレーター
			this.m_indexer.getComponent<UILabel>("Illust").text = kunoichi.Data.Illustrator;
			// 名前
			this.m_indexer.getComponent<UILabel>("Name").text = kunoichi.Data.Name;
		}

		/// <summary>
		/// デストラクタ
		/// </summary>
		~cPrefabControllerCommonUIKunoichiCard()
		{
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Awake()
		{
			// 参照を保持
			this.m_indexer = this.Object.GetComponent<cMbUIControlIndexer> ();
			this.m_Card = this.m_indexer.getComponent<UISprite> ("Card");
			this.m_Button = this.m_indexer.getComponent<cMbUIControlButton> ("Button");

			// 非表示
			this.ShowInit();
		}
		
		/// <summary>
		/// カードの初期化
		/// </summary>
		/// <param name="kunoichi"></param>
		public void Init(cKunoichi kunoichi)
		{

		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void Start()
		{
			// 初期化終了
			this.InitializeEnd();
		}
		
		/// <summary>
		/// 更新
		/// </summary>
		public override void Update()
		{
			// まだ初期可能なら、何もしない
			if (!this.IsInitialize) {
				return;
			}
			
			// 表示中は反応しない
			if (this.IsPlaying) {
				return;
			}
			
			// プレス
			if (this.m_Button.State == eBtnState.Release) {
				this.m_Press = true;
			}
		}
	}
}
