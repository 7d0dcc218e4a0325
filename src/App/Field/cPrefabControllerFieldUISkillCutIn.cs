/*
 * A cut-in banner for a kunoichi skill, showing the name, skill icon, a frame tinted with the
 * kunoichi's color and, once loaded, her thumbnail. Show() plays the animation, tween and sound,
 * and Update hides the banner after PlayTime seconds. The thumbnail is polled in Update until
 * getThumbAtlas returns one, and the figure stays hidden until then. OnDestroy releases the atlas
 * only if it was obtained.
 */
namespace Samurai.App.Field {
	using Samurai.App.Common;

	/// <summary>
	/// 戦略カットイン.
	/// </summary>
	public class cPrefabControllerFieldUISkillCutIn : aPrefabController {
		/// <summary>
		/// コンストラクタ.
		/// </summary>
		public cPrefabControllerFieldUISkillCutIn(aSceneController parentScene, cKunoichi kunoichi) : base(parentScene) {
			m_Kunoichi = kunoichi;
			m_NowLoading = true;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public override void Awake() {
			UI.cMbUIControlIndexer ctrl = this.Object.GetComponent<UI.cMbUIControlIndexer>();
			m_Name = ctrl.getGameObject("Name").GetComponent<UILabel>();
			m_FigureObject = ctrl.getGameObject("Figure");
			m_Figure = m_FigureObject.GetComponent<UISprite>();
			m_Frame = ctrl.getGameObject("Frame").GetComponent<UISprite>();
			CSTransform.SetSafeActive(m_FigureObject, false);
			m_IconParent = ctrl.getGameObject("IconParent");
			// The tween stays disabled except inside Show(), which enables it only long enough to
			// start it.
			this.Object.GetComponent<UIPlayTween>().enabled = false;
			this.Object.GetComponent<UnityEngine.BoxCollider>().enabled = false;

			m_Frame.color = m_Kunoichi.Data.Color1;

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
			if (IsShow) {
				// The timer runs only while shown and not animating, so the 2 seconds count from
				// the end of the show animation.
				m_PlayTime += UnityEngine.Time.deltaTime;
				if (m_PlayTime >= PlayTime) {
					Hide(0.0f);
				}
			}
			// m_NowLoading starts true in the constructor and becomes false only once an atlas
			// arrives; until then getThumbAtlas is retried every frame.
			if ((m_Kunoichi != null) && (m_Atlas == null) && m_NowLoading) {
				m_Atlas = m_Kunoichi.getThumbAtlas();
				if (m_Atlas != null) {
					m_Figure.atlas = m_Atlas;
					m_Figure.spriteName = "thumbnail";
					CSTransform.SetSafeActive(m_FigureObject, true);
					m_NowLoading = false;
				}
			}
		}

		/// <summary>
		/// 忍術アイコン設定.
		/// </summary>
		public void SetSkillIcon(cPrefabControllerCommonUISkillIcon icon) {
			// The icon is placed at the IconParent origin and registered as a child controller of
			// the banner.
			icon.setRootObject(m_IconParent, false, true);
			icon.Object.transform.localPosition = UnityEngine.Vector3.zero;
			AddChildPrefabController(icon);
		}

		/// <summary>
		/// 表示.
		/// </summary>
		public override void Show(float delay = 0.0f) {
			UnityEngine.Animation anim = this.Object.GetComponent<UnityEngine.Animation>();
			anim.Play();
			UIPlayTween playtween = this.Object.GetComponent<UIPlayTween>();
			playtween.enabled = true;
			playtween.Play(true);
			playtween.enabled = false;
			base.Show(delay);
			// Resetting the timer on each Show() gives a full PlayTime again when the banner is
			// shown more than once.
			m_PlayTime = 0.0f;

			SoundManager.PlaySE(ePermanentlySE.se005_SkillCutIn);
		}

		public override void OnDestroy() {
			// Still loading at destroy time means the thumbnail never arrived; only a warning is
			// logged.
			if (m_NowLoading) {
				Debug.LogWarning(eTTY.Field, "Loading thumbnail or no thumbnail :" + m_Kunoichi.ID);
			}
			if ((m_Atlas != null) && (m_Kunoichi != null)) {
				m_Kunoichi.releaseThumbAtlas();
				m_Atlas = null;
			}
		}

		/// <summary>
		/// 名前設定.
		/// </summary>
		public void setName(string name) {
			m_Name.text = name;
		}

		private const float PlayTime = 2.0f;
		private float m_PlayTime;

		private UILabel m_Name;
		private UISprite m_Figure;
		private UISprite m_Frame;
		private UnityEngine.GameObject m_FigureObject;
		private cKunoichi m_Kunoichi;
		private bool m_NowLoading;

		UIAtlas m_Atlas;
		private UnityEngine.GameObject m_IconParent;
	}
}
