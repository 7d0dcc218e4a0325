/*
 * Shows one samurai's result after a stage: a bonus value, an experience gauge that counts up, and
 * a level-up marker. The constructor stores the samurai, bonus, experience and an optional
 * thumbnail. create() builds the thumbnail if none was passed, instantiates one of two prefabs,
 * and mounts the thumbnail under the prefab's "Icon" node. Awake binds the labels and the gauge.
 * up() then animates the experience gain, while callers poll Wait, may set Skip, and read
 * LevelUpCount afterwards.
 */
namespace Samurai.App.Field {
	using System.Collections;

	/// <summary>
	/// 侍結果表示Prefabコントローラ.
	/// </summary>
	public class cPrefabControllerFieldUIResultSamurai : aPrefabController {
		/// <summary>
		/// When thumb is null, create() builds and loads its own thumbnail; a thumbnail passed in
		/// here is mounted and later released by this controller all the same.
		/// </summary>
		public cPrefabControllerFieldUIResultSamurai(aSceneController parentScene, Samurai.App.Common.cSamurai samurai, int bonus, int exp, Samurai.App.Common.cPrefabControllerCommonSamuraiThumb thumb = null) : base(parentScene) {
			m_Samurai = samurai;
			m_Bonus   = bonus;
			m_Exp     = exp;
			m_Thumb   = thumb;
		}
		/// <summary>
		/// Holds the thumbnail passed to the constructor, or the one create() built; it is null
		/// after OnDestroy has run.
		/// </summary>
		public Samurai.App.Common.cPrefabControllerCommonSamuraiThumb Thumb {
			get { return m_Thumb; }
		}
		// リソース読込み.
		public IEnumerator create(cAssetBundle ab, bool isSkipTicketResult = false) {
			m_IsSkipTicketResult = isSkipTicketResult;
			cResourceManager rm = this.ParentScene.ResourceManager;

			// Only builds a thumbnail when the caller did not supply one, so a shared thumbnail is
			// reused rather than created twice.
			if (m_Thumb == null) {
				m_Thumb = new Common.cPrefabControllerCommonSamuraiThumb(this.ParentScene);
				yield return cGameManager.StartCoroutine(m_Thumb.create(eLayer.UI));
			}

			// The skip-ticket variant uses its own prefab on the UI_Over layer, and up() shows its
			// level-ups with an animation instead of a plain toggle.
			if (m_IsSkipTicketResult) {
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResultSamurai_SkipTicket"), this, eLayer.UI_Over, string.Empty);
			} else {
				rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResultSamurai"), this, eLayer.UI, string.Empty);
			}

			m_Thumb.setSamurai(m_Samurai);
			// NoInput keeps the thumbnail from reacting to taps while it is part of the result
			// row.
			m_Thumb.setButtonMode(eBtnInputMode.NoInput);

			yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());

			// m_ThumbRoot is assigned in Awake, so the prefab's setup must have run by the time
			// this line executes.
			CSTransform.SetParent(m_Thumb.Object, m_ThumbRoot);
			// Reparenting keeps the old local transform, so position and scale are reset to sit
			// exactly on the Icon node.
			m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;
			m_Thumb.Object.transform.localScale    = UnityEngine.Vector3.one;

			AddChildPrefabController(m_Thumb);
		}

		public override void OnDestroy() {
			// Requiring both references, then clearing them, makes a second OnDestroy call do
			// nothing instead of releasing the atlas twice.
			if (m_Samurai != null && m_Thumb != null) {
				cGameManager.StartCoroutine(m_Thumb.releaseAtlas());
				m_Samurai = null;
				m_Thumb   = null;
			}
		}

		// Exp上昇.
		public IEnumerator up() {
			// No samurai, no experience, or a samurai already at PrivateLevelMax ends the
			// coroutine at once; Wait then never becomes true.
			if (m_Samurai == null) {
				yield break;
			}
			if (m_Exp <= 0) {
				yield break;
			}
			if (m_Samurai.Level >= m_Samurai.PrivateLevelMax) {
				yield break;
			}
			m_UpWait = true;
			int exp = m_Exp;
			// The gain is spread over about 50 frames. For example, 120 exp gives a step of 2 and
			// takes 60 frames, while 30 exp gives 0, which is raised to 1, so it takes 30 frames.
			int diffExp = exp/50;
			if (diffExp < 1) {
				diffExp = 1;
			}
			m_LevelUpCount = 0;
			bool levelupSE = true;
			SoundManager.PlaySE("se316");
			while (exp > 0) {
				int addExp = (exp <= diffExp) ? exp : diffExp;
				// A skip request pours all remaining experience into a single step, so the loop
				// finishes on that iteration.
				if (m_Skip) {
					addExp = exp;
				}
				exp -= addExp;
				// addExp returns the number of levels gained by this step; 0 means no level-up.
				int up = m_Samurai.addExp(addExp);
				m_ExpGauge.power   = m_Samurai.ExpRatio;
				// The label shows experience added so far, e.g. with m_Exp 120 and 80 left it
				// reads 40.
				m_ExpPoint.text    = (m_Exp - exp).ToString();
				if (up > 0) {
					// Re-setting the samurai refreshes the thumbnail so it shows the new level.
					m_Thumb.setSamurai(m_Samurai);
					m_LevelUpCount += up;
					SoundManager.PlaySE("se317");
					if (m_IsSkipTicketResult) {
						Common.Utility.setupParamChangeObjAnimation(m_LevelUp);
					} else {
						if (!m_LevelUp.activeSelf) {
							CSTransform.SetSafeActive(m_LevelUp, true);
						}
					}
					// se036 plays only on the first level-up of the run, while se317 plays on
					// every one.
					if (levelupSE) {
						SoundManager.PlaySE("se036");
						levelupSE = false;
					}
					// Reaching the level cap stops the run early; the remaining experience is not
					// added and the label keeps the partial total.
					if (m_Samurai.Level >= m_Samurai.PrivateLevelMax) {
						break;
					}
				}
				// One step per frame is what animates the gauge and label.
				yield return null;
			}
			if (m_LevelUpCount > 0) {
				// HP is reinitialized once, after all level-ups, rather than on each step.
				m_Samurai.initializeHP();
				if (levelupSE) {
					SoundManager.PlaySE("se036");
				}
			}
			// Stops the looping gain sound started before the loop; m_UpWait is cleared only after
			// it.
			SoundManager.PlaySE("se316_stop");
			m_UpWait = false;
		}

		// 初期化.
		public override void Awake() {
			UI.cMbUIControlIndexer ctrl = this.Object.GetComponent<UI.cMbUIControlIndexer>();
			// A bonus of 0 hides the Bonus block. Otherwise the value is shown divided by 100,
			// e.g. 150 becomes "1.5".
			if (m_Bonus == 0) {
				CSTransform.SetSafeActive(ctrl.getGameObject("Bonus"), false);
			} else {
				ctrl.getGameObject("Bonus/Point").GetComponent<UILabel>().text = (m_Bonus/100.0f).ToString();
			}
			m_ExpPoint = ctrl.getGameObject("Exp/Point").GetComponent<UILabel>();
			m_ExpPoint.text = 0.ToString();
			m_ExpGauge = ctrl.getGameObject("ExpGauge").GetComponent<UI.cMbUIParallelogramSprite>();
			// The gauge starts at the samurai's current ratio, so up() animates from the
			// pre-reward state.
			m_ExpGauge.power = m_Samurai.ExpRatio;
			m_ThumbRoot  = ctrl.getGameObject("Icon");
			m_LevelUp    = ctrl.getGameObject("LevelUp");
			// The level-up marker stays hidden until up() reports the first level gained.
			CSTransform.SetSafeActive(m_LevelUp, false);
			ShowInit();
		}

		// 開始.
		public override void Start() {
			InitializeEnd();
		}

		// 更新.
		public override void Update() {
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
		}

		/// <summary>
		/// Up中かどうか.
		/// </summary>
		public bool Wait {
			get { return m_UpWait; }
		}
		/// <summary>
		/// スキップをリクエスト.
		/// </summary>
		public bool Skip {
			get { return m_Skip; }
			// Any assignment, even false, requests the skip; this class only ever sets the flag
			// and never clears it.
			set { m_Skip = true; }
		}
		/// <summary>
		/// LevelUp回数取得.
		/// </summary>
		public int LevelUpCount {
			get { return m_LevelUpCount; }
		}
		/// <summary>
		/// 侍の取得.
		/// </summary>
		public Common.cSamurai Samurai {
			get { return m_Samurai; }
		}

		// ------------------------------------------------
		// Field
		// ------------------------------------------------

		private Samurai.App.Common.cSamurai                          m_Samurai;

		private UI.cMbUIParallelogramSprite                          m_ExpGauge;
		private float                                                m_ExpRatio;
		private UILabel                                              m_ExpPoint;
		private int                                                  m_Bonus;
		/// <summary>
		/// Total experience to award, fixed at construction; up() counts down a local copy, so this
		/// stays the reference total for the label.
		/// </summary>
		private int                                                  m_Exp;
		private bool                                                 m_Skip;
		private bool                                                 m_UpWait;
		private int                                                  m_LevelUpCount;
		private UnityEngine.GameObject                               m_ThumbRoot;
		private UnityEngine.GameObject                               m_LevelUp;
		private bool                                                 m_IsSkipTicketResult;
		private Samurai.App.Common.cPrefabControllerCommonSamuraiThumb m_Thumb = null;
	}
}
