/*
 * Shows a stage's three mission results in a dialog, marks the cleared ones one by one, then waits
 * for a tap to close. create() loads both assets, builds the three mission rows concurrently, then
 * instantiates the container and adds the rows to its grid. execute() runs the show, clear, wait
 * and hide sequence, while Update turns a screen tap released after the show animation into the
 * m_Skip flag that execute() polls.
 */
namespace Samurai.App.Field {
	using System.Collections;

	/// <summary>
	/// ステージ報酬ミッションPrefab.
	/// </summary>
	public class cPrefabControllerFieldUIResultStageMission : aPrefabController {
		public cPrefabControllerFieldUIResultStageMission(aSceneController parentScene, cFieldData data) : base(parentScene) {
			m_FieldData  = data;
			m_Mission    = new cPrefabControllerFieldUIResultMission[MissionCount];
		}
		// リソース読込み.
		public IEnumerator create(cAssetBundle ab) {
			cResourceManager rm = this.ParentScene.ResourceManager;

			// Both prefabs are requested together and the coroutine waits until the bundle
			// finishes loading them.
			ab.LoadAssetAsync(new string[] {"UIResultMission","UIResultStageMission"});
			while(ab.IsLoadingAssets){yield return null;}

			// The row create() coroutines are pooled and stepped together below instead of one
			// after another.
			ArrayList corList = new ArrayList();
			try {
				if (m_FieldData != null) {
					for (int i = 0; i < MissionCount; ++i) {
						m_Mission[i] = new cPrefabControllerFieldUIResultMission(this.ParentScene);
						cCoroutine.Pool(m_Mission[i].create(ab, m_FieldData, i), corList, false);
					}
				}
			} catch (System.Exception e) {
				Debug.LogException(e);
			}
			// Pooled coroutines are stepped each frame until Run returns false.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			// m_Grid is set in the container's Awake, so the container must be instantiated before
			// the rows are added to it.
			rm.InstantiatePrefabUI(ab.GetObjectFromName("UIResultStageMission"), this, eLayer.UI);
			if (m_FieldData != null) {
				for (int i = 0; i < MissionCount; ++i) {
					// Rows start at the origin; m_Grid.Reposition() in execute() lays them out.
					m_Mission[i].Object.transform.localPosition = UnityEngine.Vector3.zero;
					m_Grid.AddChild(m_Mission[i].Object.transform);
					this.AddChildPrefabController(m_Mission[i]);
				}
			}
		}

		// 実行.
		public IEnumerator execute() {
			// Without field data no rows exist, so nothing is shown.
			if (m_FieldData == null) {
				yield break;
			}
			while (!IsInitialize) {
				yield return null;
			}
			SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen);

			base.Show(0.0f);
			m_Grid.Reposition();
			while (IsPlaying) {
				yield return null;
			}
			// Clears any tap made during the opening animation so it does not skip the first
			// clear.
			m_Skip = false;
			for (int i = 0; i < MissionCount; ++i) {
				if (m_FieldData.MissionResult[i]) {
					m_Mission[i].clear();
					// Each cleared mission waits about one second before the next. m_Skip is not
					// reset inside this loop, so after one tap every remaining cleared mission is
					// marked without a pause.
					for (float t = 0.0f; t < 1.0f; t += UnityEngine.Time.deltaTime) {
						if (m_Skip) {
							break;
						}
						yield return null;
					}
				}
			}
			// A fresh tap is required to close, so the tap that skipped the clears does not also
			// close the dialog.
			m_Skip = false;
			while (!m_Skip) {
				yield return null;
			}
			SoundManager.PlaySE(ePermanentlySE.se003_Cancel);
			base.Hide(0.0f);
			while (IsPlaying) {
				yield return null;
			}
		}

		// 初期化.
		public override void Awake() {
			UI.cMbUIControlIndexer ctrl = this.Object.GetComponent<UI.cMbUIControlIndexer>();
			m_TouchScreen = CSTransform.GetSafeComponent<UI.cMbUIControlButton>(this.Object);

			UnityEngine.GameObject grid = ctrl.getGameObject("Grid");
			m_Grid = grid.GetComponent<UIGrid>();
			ShowInit();
		}

		// 開始.
		public override void Start() {
			InitializeEnd();
		}

		// 更新.
		public override void Update() {
			if(!IsInitialize){return;}
			if (IsPlaying) {
				return;
			}
			if (m_TouchScreen.State == eBtnState.Release) {
				m_Skip = true;
			}
		}

		public override void OnDestroy() {
			base.OnDestroy();
		}
		/// <summary>
		/// MissionResult is read at indices 0 to 2, one per row.
		/// </summary>
		private const int                             MissionCount = 3;
		                                              
		private UI.cMbUIControlButton                 m_TouchScreen;
		private UIGrid                                m_Grid;
		private cPrefabControllerFieldUIResultMission[] m_Mission;
		private UIAtlas[]                             m_MissionRewardThumb;
		                                              
		private cFieldData                            m_FieldData;
		private bool                                  m_Skip;
	}
}
