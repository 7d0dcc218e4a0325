/*
 * The status bar shown on the field. The abstract base fixes the contract callers use: per-frame
 * button release flags, reward, money and time counters. The concrete class binds buttons and
 * labels in Awake, tints the mark with the player's kunoichi color, fills the gauge from the
 * attack count, and in Update reports which button was released. The kunoichi is captured in the
 * constructor, before Awake uses it.
 */
namespace Samurai.App.Field {
	using Samurai.UI;
	using Samurai.App.Common;

	/// <summary>
	/// フィールドステータス画面PrefabController.
	/// </summary>
	public abstract class aPrefabControllerFieldUIStatus : aPrefabController {
		public aPrefabControllerFieldUIStatus(aSceneController parentScene) : base(parentScene) {
		}

		/// <summary>
		/// bool値でリリース判定.
		/// </summary>
		public abstract bool Item { get; }
		/// <summary>
		/// Each flag is true only on the frame its button is released.
		/// </summary>
		public abstract bool Option { get; }
		public abstract bool Kunoichi { get; }
		public abstract bool Debug { get; }
		public abstract bool Chat { get; }
		/// <summary>
		/// Read and written by callers; the concrete class only stores the value.
		/// </summary>
		public abstract bool EnableButton { get; set; }


		/// <summary>
		/// データ操作.
		/// </summary>
		public abstract void setRewardCount(int count);
		public abstract void setRareRewardCount(int count);
		public abstract void setMoneyCount(int count);

		/// <summary>
		/// Toggles the whole timer block, separate from setting its value.
		/// </summary>
		public abstract void DisplayTimeCount(bool flag);
		public abstract void SetTimeCount(int sec);
	}

	/// <summary>
	/// フィールドステータス画面.
	/// </summary>
	public class cPrefabControllerFieldUIStatus : aPrefabControllerFieldUIStatus {
		public cPrefabControllerFieldUIStatus(aSceneController parentScene) : base(parentScene) {
			m_Kunoichi = GameManager.ParamManager.Player.Kunoichi;
		}
		public bool AnnouncePermitFlag {
			set {
			}
		}

		/// <summary>
		/// bool値でリリース判定.
		/// </summary>
		public override bool Item {
			get {
				return m_ItemRelease;
			}
		}

		public override bool Option {
			get {
				return m_OptionRelease;
			}
		}

		public override bool Kunoichi {
			get {
				return m_KunoichiRelease;
			}
		}

		public override bool Debug {
			get {
				return m_DebugRelease;
			}
		}

		public override bool Chat {
			get {
				// The chat button is never reported as released.
				return false;
			}
		}

		public cPrefabControllerFieldUIMessage UIMessage{
			get{
				return m_UIMessage;
			}
			set{
				m_UIMessage = value;
			}
		}

		public override bool EnableButton {
			get {
				return m_EnableButton;
			}
			set {
				m_EnableButton = value;
				if (m_EnableButton) {
				}
			}
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake() {
			UI.cMbUIControlIndexer ctrl = this.Object.GetComponent<UI.cMbUIControlIndexer>();

			UnityEngine.GameObject go;
			go = ctrl.getGameObject("Item");
			m_ItemButton        = CSTransform.GetSafeComponent<cMbUIControlButton>(go);
			go = ctrl.getGameObject("Option");
			m_OptionButton      = CSTransform.GetSafeComponent<cMbUIControlButton>(go);
			go = ctrl.getGameObject("Kunoichi");
			m_KunoichiButton    = CSTransform.GetSafeComponent<cMbUIControlButton>(go);
			go = ctrl.getGameObject("Debug");
			m_DebugButton       = CSTransform.GetSafeComponent<cMbUIControlButton>(go);

			go = ctrl.getGameObject("Money/Count");
			m_MoneyCount   = go.GetComponent<UILabel>();
			go = ctrl.getGameObject("Reward1/Count");
			m_RewardCount    = go.GetComponent<UILabel>();
			go = ctrl.getGameObject("Reward2/Count");
			m_RareRewardCount    = go.GetComponent<UILabel>();

			m_TimeCountObject = ctrl.getGameObject("TimeCount");
			go                = ctrl.getGameObject("TimeCount/Count");
			m_TimeCount       = go.GetComponent<UILabel>();

			UISprite rockSprite = CSTransform.GetSafeComponent<UISprite>(ctrl.getGameObject("Mark/jewel"));
			rockSprite.color = m_Kunoichi.Data.Color1;

			UISprite symbolSprite = CSTransform.GetSafeComponent<UISprite>(ctrl.getGameObject("Mark/symbol"));
			// The symbol sprite takes its atlas from the kunoichi and its color from the same
			// Color1 as the jewel.
			symbolSprite.atlas = m_Kunoichi.getMarkAtlas();
			symbolSprite.spriteName = "mark";


			symbolSprite.color = m_Kunoichi.Data.Color1;

			m_Gauge = ctrl.getGameObject("Gauge").GetComponent<cMbUIParallelogramSprite>();
			// The gauge fills in eighths of AllAttackCount and is capped at 1, e.g. 4 gives 0.5
			// and 10 gives 1.0.
			float ratio = GameManager.ParamManager.Player.AllAttackCount / 8.0f;
			m_Gauge.power = ((ratio >= 1)) ? 1.0f : ratio;

			ShowInit();
		}

		/// <summary>
		/// 開始.
		/// </summary>
		public override void Start() {
			InitializeEnd();
		}

		/// <summary>
		/// 更新.
		/// </summary>
		public override void Update() {
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
			// All four flags are cleared each frame, so a release is reported for one frame only.
			m_ItemRelease      = m_OptionRelease      = m_KunoichiRelease      = m_DebugRelease = false;

			// The else-if chain reports at most one button per frame, in the order Item, Option,
			// Kunoichi, Debug.
			if (m_ItemButton.State == eBtnState.Release) {
				m_ItemRelease = true;
			}
			else if (m_OptionButton.State == eBtnState.Release) {
				m_OptionRelease = true;
			}
			else if (m_KunoichiButton.State == eBtnState.Release) {
				m_KunoichiRelease = true;
			}
			else if (m_DebugButton.State == eBtnState.Release) {
				m_DebugRelease = true;
			}
		}

		/// <summary>
		/// 報酬カウント.
		/// </summary>
		public override void setRewardCount(int count){
			m_RewardCount.text = count.ToString();
		}
		/// <summary>
		/// 報酬カウント.
		/// </summary>
		public override void setRareRewardCount(int count){
			m_RareRewardCount.text = count.ToString();
		}

		/// <summary>
		/// 所持金カウント.
		/// </summary>
		public override void setMoneyCount(int count){
			m_MoneyCount.text = count.ToString();
		}

		public override void DisplayTimeCount(bool flag) {
			CSTransform.SetSafeActive (m_TimeCountObject, flag);
		}

		public override void SetTimeCount ( int sec ) {
			// The label is rebuilt only when the value changes. m_TimeValue starts at 0, so a
			// first call with 0 leaves the label as it is.
			if ( m_TimeValue != sec ) {
				m_TimeValue = sec;

				int min = sec / 60;
				sec %= 60;

				// Shows minutes and seconds padded to two digits, e.g. 125 gives "02:05"; minutes
				// are not wrapped, so 6000 gives "100:00".
				m_TimeCount.text = string.Format( "{0:00}:{1:00}", min, sec );
			}
		}

		private const float ChipSize =20.0f;

		private cMbUIControlButton m_ItemButton;
		private cMbUIControlButton m_OptionButton;
		private cMbUIControlButton m_KunoichiButton;
		private cMbUIControlButton m_DebugButton;


		private UILabel m_MoneyCount;
		private UILabel m_RewardCount;
		private UILabel m_RareRewardCount;

		private bool                     m_ItemRelease;
		private bool                     m_OptionRelease;
		private bool                     m_KunoichiRelease;
		private bool                     m_DebugRelease;

		UnityEngine.GameObject m_TimeCountObject;
		private UILabel                  m_TimeCount;
		private int                      m_TimeValue;

		private cMbUIParallelogramSprite m_Gauge;
		private cPrefabControllerFieldUIMessage	m_UIMessage;
	
		private cKunoichi m_Kunoichi;
		private bool      m_EnableButton = true;

		private bool m_PlayVoice50;
		private bool m_PlayVoice80;
		private bool m_PlayVoice100;
	}
}
