/*
 * A retreat confirmation dialog with Yes and No buttons that, outside tower stages, also shows a
 * quest reward summary. Create() loads and instantiates the dialog, then, unless isTower is set,
 * builds the reward prefabs and waits for them to initialize. Update publishes the button state
 * each frame so the caller can poll YesPress and NoPress.
 */
namespace Samurai.App.Field {
	using System.Collections;

	using Samurai.App.Common;

	/// <summary>
	/// 撤退ダイアログ.
	/// </summary>
	public class cPrefabControllerFieldUIRetreat : aPrefabController {
		public cPrefabControllerFieldUIRetreat(aSceneController parentScene) : base(parentScene) {
		}

		public cMbUICommonQuestMenuReward Reward {
			get { return m_mbReward; }
		}

		public bool YesPress {
			get { return m_YesPress; }
		}

		public bool NoPress {
			get { return m_NoPress; }
		}

		public override void Awake() {
			UI.cMbUIControlIndexer ctrl = this.Object.GetComponent<UI.cMbUIControlIndexer>();
			m_YesButton = ctrl.getGameObject("YesButton").GetComponent<UI.cMbUIControlButton>();
			m_NoButton  = ctrl.getGameObject("NoButton").GetComponent<UI.cMbUIControlButton>();
			m_mbReward  = ctrl.getComponent<cMbUICommonQuestMenuReward>("mbReward");
			ShowInit();
		}

		public IEnumerator Create(eLayer layer, bool isTower) {
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Field/UIRetreat");
			while (ab.IsLoading) {
				yield return null;
			}
			rm.InstantiatePrefabUI(ab.Object, this, layer);
			// The bundle is unloaded right after instantiation, passing false.
			ab.Unload(false);

			// Tower stages skip the reward summary entirely; StartThumbManager and
			// FinishThumbManager forward to the same reward component.
			if (!isTower) {
				yield return m_mbReward.CreatePrefabs(this, layer);
				while(!m_mbReward.IsInitialize) {
					yield return null;
				}
			}
		}

		public IEnumerator StartThumbManager() {
			yield return m_mbReward.StartThumbManager();
		}

		public IEnumerator FinishThumbManager() {
			yield return m_mbReward.FinishThumbManager();
		}

		// 開始.
		public override void Start() {
			InitializeEnd();
		}

		// 更新.
		public override void Update() {
			if(!IsInitialize){return;}
			if (this.Object == null) {
				return;
			}
			if (IsPlaying) {
				return;
			}
			// Both flags are recomputed every frame and are true only on the frame a button is
			// released. The back button also counts as No.
			m_YesPress = (m_YesButton.State == eBtnState.Release);
			m_NoPress  = (m_NoButton.State == eBtnState.Release) | this.BackButton;
		}

		// UI部品.
		private UI.cMbUIControlButton m_YesButton;
		private UI.cMbUIControlButton m_NoButton;
		private cMbUICommonQuestMenuReward m_mbReward;

		// 非公開フィールド.
		private bool m_YesPress;
		private bool m_NoPress;
	}
}
