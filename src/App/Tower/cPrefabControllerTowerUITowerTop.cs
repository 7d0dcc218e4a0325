/*
 * Runs the tower top screen, which shows floor details, rewards, enemy waves and the survival and
 * recovery status, and turns player input into sub-flows or a scene change. Awake binds widgets,
 * Create builds the reward thumbnail and the wave items and fills the first floor, then Execute
 * runs the main loop; m_Param is used without null checks there, so Create must finish first.
 * Update only latches button releases into m_Is* flags and reads swipes each frame. Execute
 * handles at most one flag per frame, runs the matching coroutine, and resets the flags through
 * ClearButton. SetData rebuilds the floor panel whenever the map's selected floor differs from
 * m_LastIndex.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Tower {

	public class cPrefabControllerTowerUITowerTop : aPrefabController {

		private enum State {
			None,
			Top,
			Entry,
			SamuraiList,
			SamuraiEdit,
		}

		/// <summary>
		/// An empty value means stay on this screen. Once it is set, Update stops polling and the
		/// Execute loop ends.
		/// </summary>
		public string NextScene { get; private set; }

		/// <summary>
		/// Seconds taken to fade the recovery timer from alpha 1 to 0. Each frame subtracts
		/// deltaTime / 0.3, so at 60 fps that is about 0.056 per frame, or roughly 18 frames.
		/// </summary>
		private readonly float FadeTime = 0.3f;
		/// <summary>
		/// Grey applied to labels that no longer matter once the whole tower is cleared.
		/// </summary>
		private readonly Color DisabledColor = new Color(0.3125f, 0.3125f, 0.3125f, 1f);

		private cPrefabControllerTowerUITowerMain.CreateParam m_Param;

		// UI
		private GameObject m_RewordIcon;
		private UILabel m_RewordDetail;
		private UILabel m_RewordCount;

		private cMbUIControlButton m_ChallengeButton;
		private cMbUIControlButton m_ListUpButton;
		private cMbUIControlButton m_ListViewButton;
		private cMbUIControlButton m_RecoveryButton;
		private cMbUIControlButton m_HelpButton;
		private cMbUIControlButton m_EnemyDetailButton;

		private UILabel m_FloorText;
		private UILabel m_HierarchyTitle;
		private UILabel m_RecommendationLevel;
		private UILabel m_RecommendationPower;
		private GameObject m_Clear;

		private UILabel m_SurvivalCount;
		private UILabel m_SurvivalLimit;
		private UIWidget m_RecoveryTimeWidget;
		private UILabel m_RecoveryTime;
		private UILabel m_RecoveryGem;

		private UIGrid m_EnemyWaveGrid;
		private UICenterOnChild m_EnemyWaveHead;
		private cMbUIControlSwipe m_EnemyWaveSwipe;

		private GameObject m_DirWave;

		private UIGrid m_PageGrid;
		/// <summary>
		/// Number of page indicator dots bound in Awake as PageObj1 to PageObj8. SetData shows only
		/// the first m_CurrentWaveMax of them.
		/// </summary>
		private static readonly int PageObjMax = 8;
		private GameObject[] m_PageObjs = new GameObject[PageObjMax];
		private GameObject m_PageCursor;
		/// <summary>
		/// PageGrid cell width truncated to int. The cursor x position is this width times the
		/// selected wave.
		/// </summary>
		private int m_PageCursorWidth;

		// Id
		private bool m_IsChallengeButton;
		/// <summary>
		/// Each m_Is* flag stays true after a release until ClearButton resets it, so a one-frame
		/// release is not lost while Execute is busy.
		/// </summary>
		private bool m_IsListUpButton;
		private bool m_IsListViewButton;
		private bool m_IsRecoveryButton;
		private bool m_IsHelpButton;
		private bool m_IsEnemyDetailButton;
		private bool m_IsMenuButton;
		private bool m_IsBackButton;
		private bool m_IsItemThumbButton;
		/// <summary>
		/// Last mode written to the challenge button, so Mode is set only when the enable state
		/// actually changes.
		/// </summary>
		private bool m_ChallengeEnableBack = false;
		/// <summary>
		/// True while Execute is rebuilding the floor through SetData. Update does not latch enemy
		/// detail or reward thumbnail presses during that time, because those widgets are being
		/// reloaded.
		/// </summary>
		private bool m_IsInfoUpdate = false;
		/// <summary>
		/// Set when the samurai list hands back a scene name, so Execute skips hiding this screen
		/// and the map floor.
		/// </summary>
		private bool m_NoHide = false;

		/// <summary>
		/// Swipe flags are overwritten every frame rather than latched, so ClearButton leaves them
		/// alone.
		/// </summary>
		private bool m_IsSwipeRight = false;
		private bool m_IsSwipeLeft = false;

		private cPrefabControllerTowerUIWaveEnemyItem[] m_EnemyWaveItems;
		private cPrefabControllerCommonItemThumb m_ItemThumb;

		/// <summary>
		/// Index of the centered wave, kept within 0 to m_CurrentWaveMax - 1 by the two Move
		/// methods.
		/// </summary>
		private int m_SelectWave = 0;
		private int m_CurrentWaveMax = 0;

		/// <summary>
		/// Floor index last rendered by SetData. It starts at -1 so the equality check cannot skip
		/// the first call.
		/// </summary>
		private int m_LastIndex = -1;

		public cPrefabControllerTowerUITowerTop(aSceneController parentScene)
			: base(parentScene) {

			// Must be empty rather than null-dependent, because Update and Execute test it with
			// IsNullOrEmpty.
			NextScene = string.Empty;
		}

		public override void Awake() {

			// Every widget is looked up by name through the indexer on this object.
			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_RewordIcon = indexer.getGameObject("RewordIcon");
			m_RewordDetail = indexer.getComponent<UILabel>("RewordDetailText");
			m_RewordCount = indexer.getComponent<UILabel>("RewordCountText");

			m_ChallengeButton = indexer.getComponent<cMbUIControlButton>("ChallengeButton");
			m_ListUpButton = indexer.getComponent<cMbUIControlButton>("ListUp");
			m_ListViewButton = indexer.getComponent<cMbUIControlButton>("ListView");
			m_RecoveryButton = indexer.getComponent<cMbUIControlButton>("Recovery");
			m_HelpButton = indexer.getComponent<cMbUIControlButton>("Help");
			m_EnemyDetailButton = indexer.getComponent<cMbUIControlButton>("EnemyDetail");

			m_FloorText = indexer.getComponent<UILabel>("FloorText");
			m_HierarchyTitle = indexer.getComponent<UILabel>("HierarchyTitle");
			m_RecommendationLevel = indexer.getComponent<UILabel>("RecommendationLevel");
			m_RecommendationPower = indexer.getComponent<UILabel>("RecommendationPower");
			m_Clear = indexer.getGameObject("Clear");

			m_SurvivalCount = indexer.getComponent<UILabel>("SurvivalCount");
			m_SurvivalLimit = indexer.getComponent<UILabel>("SurvivalLimit");

			m_RecoveryTime = indexer.getComponent<UILabel>("RecoveryTime");
			m_RecoveryGem = indexer.getComponent<UILabel>("RecoveryGem");

			// The recovery timer widget is the parent of the RecoveryTime label, so the label and
			// its frame fade together.
			m_RecoveryTimeWidget = m_RecoveryTime.transform.parent.GetComponent<UIWidget>();
			
			m_EnemyWaveGrid = indexer.getComponent<UIGrid>("EnemyWaveHead");
			m_EnemyWaveHead = indexer.getComponent<UICenterOnChild>("EnemyWaveHead");
			m_EnemyWaveSwipe = indexer.getComponent<cMbUIControlSwipe>("EnemyWaveSwipe");
			m_DirWave = indexer.getGameObject("DirWave");

			m_PageCursor = indexer.getGameObject("PageCursor");
			for (int i = 0; i < PageObjMax; i++) {
				m_PageObjs[i] = indexer.getGameObject("PageObj" + (i + 1));
			}
			m_PageCursorWidth = (int)indexer.getComponent<UIGrid>("PageGrid").cellWidth;

			// Hidden at start. UpdateRecoveryTime reactivates it only while recovery time remains.
			CSTransform.SetSafeActive(m_RecoveryTimeWidget.gameObject, false);
			this.ShowInit();
			CSTransform.SetSafeActive(this.Object, true);
		}

		public override void Start() {
			this.InitializeEnd();
		}

		/// <summary>
		/// Skips polling before initialization, while a show or hide animation plays, and after a
		/// next scene is chosen.
		/// </summary>
		public override void Update() {
			if (!IsInitialize) return;
			if (IsPlaying) return;
			if (!string.IsNullOrEmpty(NextScene)) return;

			// m_Param is null until Create runs, so no buttons are latched before then, although
			// the recovery timer still updates below.
			if (m_Param != null) {
				if (!m_IsChallengeButton) {
					m_IsChallengeButton = m_ChallengeButton.State == eBtnState.Release;
				}
				if (!m_IsListUpButton) {
					m_IsListUpButton = m_ListUpButton.State == eBtnState.Release;
				}
				if (!m_IsListViewButton) {
					m_IsListViewButton = m_ListViewButton.State == eBtnState.Release;
				}
				if (!m_IsRecoveryButton) {
					m_IsRecoveryButton = m_RecoveryButton.State == eBtnState.Release;
				}
				if (!m_IsHelpButton) {
					m_IsHelpButton = m_HelpButton.State == eBtnState.Release;
				}
				// Not latched during a floor rebuild, because the wave items it reads are being
				// reloaded.
				if (!m_IsEnemyDetailButton && !m_IsInfoUpdate) {
					m_IsEnemyDetailButton = m_EnemyDetailButton.State == eBtnState.Release;
				}
				if (!m_IsMenuButton) {
					m_IsMenuButton = m_Param.common.PressMenu;
				}
				if (!m_IsBackButton) {
					m_IsBackButton = m_Param.common.PressBack;
				}
				if (!m_IsItemThumbButton && !m_IsInfoUpdate) {
					m_IsItemThumbButton = m_ItemThumb.Press;
				}
			}

			if (m_EnemyWaveSwipe != null) {
				m_IsSwipeRight = m_EnemyWaveSwipe.IsSwipe(eSwipeDirection.Right, 0);
				m_IsSwipeLeft = m_EnemyWaveSwipe.IsSwipe(eSwipeDirection.Left, 0);
			}

			this.UpdateRecoveryTime();
		}

		/// <summary>
		/// Create builds the reward thumbnail and the wave items, then fills the panel for the
		/// starting floor.
		/// </summary>
		public IEnumerator Create(cPrefabControllerTowerUITowerMain.CreateParam param) {
			m_Param = param;

			var corList = new ArrayList();
			m_ItemThumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
			// Pools the thumbnail creation and runs the pool with cCoroutine.Run(list, 50) until
			// it reports done.
			cCoroutine.Pool(m_ItemThumb.create(eLayer.UI, 1f), corList, false);
			while (cCoroutine.Run(corList, 50)) yield return null;
			CSTransform.SetParentNoChangeLocalTransform(m_ItemThumb.Object, m_RewordIcon, true);

			var waveMax = 0;
			var towerData = ParamManager.TowerData;
			// Scans floors 1 to FloorNum - 1 for the largest wave count. For example, wave counts
			// 2, 5 and 3 give five wave items, and each floor later shows or hides its share.
			for (int i = 1; i < towerData.FloorNum; i++) {
				var floorData = towerData.getFloorInfo(i);
				if (waveMax < floorData.WaveCount) waveMax = floorData.WaveCount;
			}
			m_EnemyWaveItems = new cPrefabControllerTowerUIWaveEnemyItem[waveMax];
			// Wave items use the UI_Over layer and are parented under the wave grid, which
			// Reposition then lays out.
			yield return cPrefabControllerTowerUIWaveEnemyItem.createArray(this.ParentScene, m_EnemyWaveItems, eLayer.UI_Over, 0.75f);
			m_EnemyWaveItems.ForEach(x =>
			{
				CSTransform.SetParentAndResetTransform(x.Object, m_EnemyWaveGrid.gameObject, true);
			});
			m_EnemyWaveGrid.Reposition();

			var tower = ParamManager.Tower;
			// Starts on the last cleared floor when the tower is fully cleared, otherwise on the
			// floor the player can enter.
			yield return this.SetData(tower.IsAllClear ? tower.CleardFloor : tower.EnterableFloor);
			this.UpdateRecoveryTime();

			// In the all-clear state, recovery and list view are disabled, recovery reads as free
			// in grey, and the tower member list is emptied.
			if (tower.IsAllClear) {
				m_RecoveryButton.Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive(m_RecoveryTimeWidget.gameObject, false);
				m_RecoveryGem.text = Text.Get("TowerRecoveryFree");
				m_RecoveryGem.color = this.DisabledColor;
				m_ListViewButton.Mode = eBtnInputMode.Disable;
				ParamManager.Player.TowerMember.Clear();
			}
		}

		/// <summary>
		/// Refreshes buttons and survival, shows the screen, and waits for the show animation. It
		/// then runs tutorial No014 before enabling map scrolling.
		/// </summary>
		public IEnumerator Execute() {
			this.CheckButton();
			this.UpdateSurvival();
			this.CheckChallengeButtonEnable();
			this.Show(0f);
			m_Param.map.ShowFloor();
			while (this.IsPlaying) yield return null;

			m_Param.map.IsMoveSe = true;
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(ParentScene, ePartTutorial.No014));
			m_Param.map.SetScrollEnable(true);

			// The current wave may fall outside this floor's range, and MoveEnemyWaveItemIdx wraps
			// it instead of failing.
			this.MoveEnemyWaveItemIdx(ParamManager.Tower.Wave);
			// Discards any releases latched during the show animation or the tutorial.
			this.ClearButton();
			// Handles one action per frame in priority order: swipes first, then buttons, then the
			// status check, then a floor-change refresh.
			while (string.IsNullOrEmpty(this.NextScene)) {
				if (m_IsSwipeRight) {
					this.MoveEnemyWaveItem(-1);
				} else if (m_IsSwipeLeft) {
					this.MoveEnemyWaveItem(1);
				} else if (m_IsChallengeButton) {
					m_Param.map.SetScrollEnable(false);
					break;
				} else if (m_IsListUpButton) {
					yield return this.SamuraiListAction(false);
				} else if (m_IsListViewButton) {
					yield return this.SamuraiListAction(true);
				} else if (m_IsHelpButton) {
					yield return this.ExecuteHelpDialog();
				} else if (m_IsEnemyDetailButton) {
					m_Param.map.SetScrollEnable(false);
					yield return this.ExecuteEnemyDetail();
					m_Param.map.SetScrollEnable(true);
				} else if (m_IsRecoveryButton) {
					yield return this.ExecuteRecoveryDialog();
				} else if (m_IsBackButton) {
					NextScene = "HomeMain";
				} else if (m_IsMenuButton) {
					yield return this.GenericMenu();
					this.ClearButton();
				} else if (m_IsItemThumbButton) {
					// This flag is cleared here. The other sub-flows reset their flags with
					// ClearButton on return.
					m_IsItemThumbButton = false;
					m_Param.map.SetScrollEnable(false);
					yield return this.ExecuteRewardDetail();
					m_Param.map.SetScrollEnable(true);
				} else if (!cTower.CheckStatus()) {
					yield return this.ExecuteQuestOutOfDate();
					NextScene = "HomeMain";
				} else if (!m_Param.map.IsMoveing && m_LastIndex != m_Param.map.SelectIndex) {
					m_IsInfoUpdate = true;
					yield return this.SetData(m_Param.map.SelectIndex);
					m_IsInfoUpdate = false;
				}
				// Re-evaluated every frame, because the map's selection and movement change
				// independently of any button.
				this.CheckChallengeButtonEnable();
				yield return null;
			}
			// When the samurai list already chose a scene, the screen stays as it is. The hide
			// wait applies only when no next scene is set, which is the challenge path.
			if (!m_NoHide) {
				this.Hide(0f);
				m_Param.map.HideFloor();

				if (string.IsNullOrEmpty(this.NextScene)) {
					while (IsPlaying) yield return null;
				}
			}
		}

		// 最大WAVE数1つに対して,PartyIDが12個セットされているので,Waveが小さい場合,後ろの方はnull
		private IEnumerator SetData(int index) {
			// Repeated calls for the same floor are no-ops. A missing tower or floor also returns
			// without touching m_LastIndex.
			if (m_LastIndex == index) yield break;

			var towerData = ParamManager.TowerData;
			if (towerData == null) yield break;

			var floor = towerData.getFloorInfo(index);
			if (floor == null) yield break;

			// Atlases from the previous floor are released before the thumbnail and wave items
			// load new ones.
			yield return this.Release();

			m_FloorText.text = string.Format(Text.Get("TowerMainFloor"), floor.No);
			m_HierarchyTitle.text = Text.Get(string.Format("TowerHierarchy_{0:000}_{1:000}", ParamManager.Tower.ID, floor.No));
			m_RecommendationLevel.text = string.Format(Text.Get("TowerRecommendationLevel"), floor.SamuraiLevel);
			m_RecommendationPower.text = string.Format(Text.Get("TowerRecommendationPower"), floor.SamuraiPower);
			// The clear mark shows for any floor at or below the highest cleared floor.
			CSTransform.SetSafeActive(m_Clear, index <= ParamManager.Tower.CleardFloor);

			var rewordEnable = floor.RewardCategory != eItemCategory.None;
			CSTransform.SetSafeActive(m_RewordIcon, rewordEnable);
			CSTransform.SetSafeActive(m_RewordDetail.gameObject, rewordEnable);
			CSTransform.SetSafeActive(m_RewordCount.gameObject, rewordEnable);

			if (rewordEnable) {
				// Hidden while its atlas loads, then shown once fully set up.
				m_ItemThumb.SetSafeActive(false);
				var data = new cItem(floor.RewardCategory, (uint)floor.RewardID);
				var count = floor.RewardNum;
				m_RewordDetail.text = data.Name;
				m_RewordCount.text = string.Format("x{0}", count);
				m_ItemThumb.setItem(data, eItemThumbType.None);
				yield return m_ItemThumb.loadAtlas();
				m_ItemThumb.setVerySimple();
				// The thumbnail uses Normal mode when the item has flavor text, and Press mode
				// otherwise.
				m_ItemThumb.setButtonMode(!string.IsNullOrEmpty(m_ItemThumb.Item.Flavor) ? eBtnInputMode.Normal : eBtnInputMode.Press);
				m_ItemThumb.Show(0f);
				m_ItemThumb.SetSafeActive(true);
			}

			m_CurrentWaveMax = floor.WaveCount;
			// The wave direction arrows appear only when the floor has more than one wave.
			CSTransform.SetSafeActive(m_DirWave, m_CurrentWaveMax > 1);

			var tower = ParamManager.Tower;

			if (floor.EnemyParty.Length == 0) {
				m_EnemyWaveItems.ForEach(x =>
				{
					x.Hide(0f);
				});
			} else {
				// Shows dot x only when x is below the wave count. For example, three waves show
				// dots 0, 1 and 2.
				Enumerable.Range(0, PageObjMax).ForEach(x =>
				{
					CSTransform.SetSafeActive(m_PageObjs[x], m_CurrentWaveMax > x);
				});
				// Items beyond this floor's wave count are hidden. Gauges are empty on floors
				// below the enterable one or when the cleared and enterable floors match, and full
				// above it. On the enterable floor, with Wave 2 of 4, items 0 and 1 are empty,
				// item 2 shows the stored damage, and item 3 is full.
				for (int i = 0; i < m_EnemyWaveItems.Length; i++) {
					var party = floor.getEnemyParty(i);
					if (m_CurrentWaveMax <= i) {
						// お尻はnull
						m_EnemyWaveItems[i].Hide(0f);
					} else {
						yield return m_EnemyWaveItems[i].SetEnemies(party);
						if (floor.No < tower.EnterableFloor || tower.CleardFloor == tower.EnterableFloor) {
							// 全クリア
							m_EnemyWaveItems[i].SetGauge(0f);
						} else if (floor.No > tower.EnterableFloor) {
							// チャレンジできない階
							// 次で未クリアの階とゲージを合わせる
							m_EnemyWaveItems[i].SetGauge(1f);
						} else {
							if (i < tower.Wave) {
								// クリア済み
								m_EnemyWaveItems[i].SetGauge(0f);
							} else if (i > tower.Wave) {
								// 未クリア
								m_EnemyWaveItems[i].SetGauge(1f);
							} else {
								// 挑戦中
								// ダメージ分を削る
								m_EnemyWaveItems[i].SetGaugeDamage(tower.EnemyDamage);
							}
						}
						m_EnemyWaveItems[i].Show();
					}
				}
			}
			// Centers on the in-progress wave only on the enterable floor, otherwise on wave 0.
			var isEnterableFloor = tower.EnterableFloor == floor.No;
			this.MoveEnemyWaveItemIdx(isEnterableFloor ? tower.Wave : 0);
			// Recorded only after a full rebuild, so an early exit leaves the old index and
			// Execute will try again.
			m_LastIndex = index;
		}

		/// <summary>
		/// Releases the thumbnail atlas and the atlas of every non-null wave item, running all of
		/// them together.
		/// </summary>
		public IEnumerator Release() {
			var list = new ArrayList();
			if (m_ItemThumb != null) {
				cCoroutine.Pool(m_ItemThumb.releaseAtlas(), list, false);
			}
			if (m_EnemyWaveItems != null) {
				foreach (var waveItem in m_EnemyWaveItems) {
					if (waveItem == null) continue;
					cCoroutine.Pool(waveItem.ReleaseAtlas(), list, false);
				}
			}
			while (cCoroutine.Run(list, 50)) yield return null;
		}


		/// <summary>
		/// All-clear always disables the button. Otherwise it is enabled only while the map rests
		/// on the enterable floor.
		/// </summary>
		private void CheckChallengeButtonEnable() {
			if (ParamManager.Tower.IsAllClear) {
				m_ChallengeButton.Mode = eBtnInputMode.Disable;
			} else {
				var enable = m_Param.map.SelectIndex == ParamManager.Tower.EnterableFloor && !m_Param.map.IsMoveing;
				if (m_ChallengeEnableBack == enable) return;
				m_ChallengeEnableBack = enable;
				m_ChallengeButton.Mode = enable ? eBtnInputMode.Normal : eBtnInputMode.Disable;
			}
		}

		/// <summary>
		/// Loads the generic menu on first use behind a loading indicator.
		/// </summary>
		private IEnumerator GenericMenu() {
			if (GenericUI.IsNotExistGenericMenu) {
				GenericUI.ShowLoading(true);
				yield return GenericUI.LoadGenericMenu();
				GenericUI.ShowLoading(false);
			}
			GenericUI.ShowGenericMenu();
			while (GenericUI.IsGenericMenuShow) {
				// Copied every frame while the menu is open, so the value present when it closes
				// is the one kept.
				this.NextScene = GenericUI.GetNextSceneName();
				yield return null;
			}
			if (m_Param.checkChangeKunoichiFunc()) {
				yield return m_Param.changeKunoichiFunc(true, false);
			}
		}

		/// <summary>
		/// Opens the samurai list in list-up or list-view mode behind a fade. If the list changes
		/// members, the decks are rebuilt and saved to the server.
		/// </summary>
		private IEnumerator SamuraiListAction(bool listView) {
			var player = ParamManager.Player;
			// NOTE: バックアップ作成: 侍一覧UIはComboBoxの編成変更があるので,やむを得ない
			var backupSamurais = new System.Collections.Generic.List<System.Collections.Generic.List<cSamurai>>();
			var samurais = new System.Collections.Generic.List<cSamurai>();
			{
				for (int i = 0; i < cTowerDeck.DeckMax; i++) {
					var samuraiList = new System.Collections.Generic.List<cSamurai>();
					var deck = player.TowerMember.Deck[i];
					for (int j = 0; j < cDeck.SamuraiMax; j++) {
						samuraiList.Add(deck.getSamurai(j));
					}
					backupSamurais.Add(samuraiList);
				}
			}

			// ListView is used when the player pressed the list-view button, and ListUp otherwise.
			var type = listView ? cPrefabControllerTowerUITowerSamuraiList.Type.ListView : cPrefabControllerTowerUITowerSamuraiList.Type.ListUp;

			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
			// The caller's display content is turned off while the full-screen list is up.
			m_Param.SetActive(false);

			var dialog = new cPrefabControllerTowerUITowerSamuraiList(this.ParentScene);
			yield return dialog.Create(type);
			yield return dialog.Execute();
			dialog.Destroy(true);

			if (m_Param.checkChangeKunoichiFunc()) yield return m_Param.changeKunoichiFunc(true, false);

			this.NextScene = dialog.NextScene;
			// Leaves without restoring the screen, because Execute will exit to the returned
			// scene.
			if (!string.IsNullOrEmpty(this.NextScene)) {
				m_NoHide = true;
				yield break;
			}

			if (dialog.IsUpdate) {
				player.TowerMember.CureHPMP();
				// 挿げ替え: 侍一覧UI側の templist を applist とする
				var ls = player.TowerSamuraiSerials;
				for (int i = 0; i < cTowerDeck.DeckMax; i++) {
					var deck = player.TowerMember.Deck[i];
					samurais.Clear();
					for (int j = 0; j < cDeck.SamuraiMax; j++) {
						var samurai = backupSamurais[i][j];
						if (samurai == null) continue;
						if (samurai.Friend) continue;
						if (!ls.Any(x => x == samurai.Serial)) continue;
						samurais.Add(samurai);
					}
					for (int j = 0; j < samurais.Count; j++) {
						deck.setSamurai(j, samurais[j]);
					}
				}
			}

			if (dialog.IsUpdate) {
				// Members are saved before decks, and only when the list reports an update.
				yield return ParamManager.GameServer.setTowerMember();
				yield return ParamManager.GameServer.setTowerDeck();
			}

			m_Param.SetActive(true);
			this.CheckButton();
			this.ClearButton();
			GenericUI.FadeIn(0f);
			while (GenericUI.IsFadePlaying) {
				yield return null;
			}
		}

		/// <summary>
		/// The lock flag decides which buttons appear: challenge, list view and recovery when
		/// locked, and list up only when unlocked.
		/// </summary>
		private void CheckButton() {
			var isLock = ParamManager.Player.TowerMember.Lock;
			CSTransform.SetSafeActive(m_ChallengeButton.transform.parent.gameObject, isLock);
			CSTransform.SetSafeActive(m_ListUpButton.transform.parent.gameObject, !isLock);
			CSTransform.SetSafeActive(m_ListViewButton.transform.parent.gameObject, isLock);
			CSTransform.SetSafeActive(m_RecoveryButton.transform.parent.gameObject, isLock);
			// Recovery is disabled, and its gem label dimmed to half alpha, when every member has
			// full HP.
			m_RecoveryButton.Mode = ParamManager.Player.TowerMember.IsAllHpFull() ? eBtnInputMode.Disable : eBtnInputMode.Normal;
			m_RecoveryGem.alpha = ParamManager.Player.TowerMember.IsAllHpFull() ? 0.5f : 1f;
			this.UpdateSurvival();
		}

		/// <summary>
		/// Counts the living members among the first TowerSamuraiSerials.Length slots. For example,
		/// six serials with two dead show "4" and "/6".
		/// </summary>
		private void UpdateSurvival() {
			var player = GameManager.ParamManager.Player;
			var deck = player.TowerMember;
			var aliveCount = 0;
			var deckMax = player.TowerSamuraiSerials.Length;
			for (int i = 0; i < deckMax; i++) {
				aliveCount += deck.getMember(i).IsDead ? 0 : 1;
			}
			m_SurvivalCount.text = aliveCount.ToString();
			m_SurvivalLimit.text = string.Format("/{0}", deckMax);
			m_SurvivalCount.color = !ParamManager.Tower.IsAllClear ? Color.white : DisabledColor;
			m_SurvivalLimit.color = !ParamManager.Tower.IsAllClear ? Color.white : DisabledColor;
		}

		/// <summary>
		/// Called every frame from Update. It does nothing once the tower is cleared or while the
		/// member list is unlocked.
		/// </summary>
		private void UpdateRecoveryTime() {
			if (ParamManager.Tower.IsAllClear) return;
			if (!ParamManager.Player.TowerMember.Lock) return;

			var remainingTime = ParamManager.Tower.RemainingTime;
			// When time is up, the widget fades out over FadeTime and is then deactivated, and the
			// labels show zero time and a free recovery.
			if (remainingTime.Ticks <= 0) {
				if (m_RecoveryTimeWidget.alpha > 0f) {
					m_RecoveryTimeWidget.alpha -= Time.deltaTime / FadeTime;
					if (m_RecoveryTimeWidget.alpha <= 0f) {
						m_RecoveryTimeWidget.alpha = 0f;
						CSTransform.SetSafeActive(m_RecoveryTimeWidget.gameObject, false);
					}
				}
				m_RecoveryTime.text = string.Format(Text.Get("TowerRecoveryTime"), 0, 0, 0);
				m_RecoveryGem.text = Text.Get("TowerRecoveryFree");
			} else {
				CSTransform.SetSafeActive(m_RecoveryTimeWidget.gameObject, true);
				m_RecoveryTimeWidget.alpha = 1f;
				m_RecoveryTime.text = string.Format(Text.Get("TowerRecoveryTime"), remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
				// The gem cost is looked up from whole remaining seconds, and a cost of 0 shows
				// the free text instead.
				var gemCount = ParamManager.TowerListData.getCureGemCount((int)remainingTime.TotalSeconds);
				if (gemCount == 0) {
					m_RecoveryGem.text = Text.Get("TowerRecoveryFree");
				} else {
					m_RecoveryGem.text = string.Format(Text.Get("TowerRecoveryGemCount"), gemCount);
				}
			}
		}

		private IEnumerator ExecuteHelpDialog() {
			yield return cPrefabControllerCommonWebDetailDialog.Execute(ParentScene, cPrefabControllerCommonWebDetailDialog.InfoId.TowerHelp);
			this.ClearButton();
		}

		/// <summary>
		/// After a recovery, choosing edit opens the samurai list, which saves only if it changes
		/// members. Otherwise the recovered state is saved directly.
		/// </summary>
		private IEnumerator ExecuteRecoveryDialog() {
			var dialog = new cPrefabControllerTowerRecoveryDialog(this.ParentScene);
			yield return dialog.Create();
			yield return dialog.Execute();
			dialog.Destroy(true);
			if (dialog.IsRecovery) {
				if (dialog.IsEdit) {
					yield return this.SamuraiListAction(false);
				} else {
					yield return ParamManager.GameServer.setTowerMember();
					yield return ParamManager.GameServer.setTowerDeck();
				}
			}
			// 戻ったら「Top」と同じ処理をしておく
			this.CheckButton();
			this.ClearButton();
		}

		/// <summary>
		/// Waits until the OK dialog closes before calling CheckAndClearStatus.
		/// </summary>
		private IEnumerator ExecuteQuestOutOfDate() {
			GenericUI.ShowOkDialog(Text.Get("TowerQuestOutOfDateTitle"), Text.Get("TowerQuestOutOfDate"));
			while (GenericUI.IsShowDialog) {
				yield return null;
			}
			cTower.CheckAndClearStatus();
		}

		/// <summary>
		/// Resets every latched input flag, along with the floor-rebuild guard.
		/// </summary>
		private void ClearButton() {
			m_IsChallengeButton = false;
			m_IsListUpButton = false;
			m_IsListViewButton = false;
			m_IsRecoveryButton = false;
			m_IsHelpButton = false;
			m_IsEnemyDetailButton = false;
			m_IsItemThumbButton = false;
			m_IsMenuButton = false;
			m_IsBackButton = false;
			m_IsInfoUpdate = false;
		}

		/// <summary>
		/// Moves by a relative step and clamps at both ends. For example, with three waves and
		/// index 2, a step of +1 stays at 2.
		/// </summary>
		private void MoveEnemyWaveItem(int move) {
			if (m_EnemyWaveItems == null || m_PageCursor == null) return;
			m_SelectWave += move;
			if (m_SelectWave < 0) {
				m_SelectWave = 0;
			} else if (m_SelectWave >= m_CurrentWaveMax) {
				m_SelectWave = m_CurrentWaveMax - 1;
			}
			if (m_EnemyWaveItems[m_SelectWave] != null && m_EnemyWaveItems[m_SelectWave].Object != null) {
				m_EnemyWaveHead.CenterOn(m_EnemyWaveItems[m_SelectWave].Object.transform);
			}
			m_PageCursor.transform.localPosition = new Vector3(m_PageCursorWidth * m_SelectWave, 0f);
		}

		/// <summary>
		/// Sets an absolute index and wraps it: a negative value becomes the last wave, and a value
		/// at or past the count becomes 0. For example, Wave 3 on a three-wave floor becomes 0.
		/// </summary>
		private void MoveEnemyWaveItemIdx(int index) {
			if (m_EnemyWaveItems == null || m_PageCursor == null) return;
			m_SelectWave = index;
			if (m_SelectWave < 0) {
				m_SelectWave = m_CurrentWaveMax - 1;
			} else if (m_SelectWave >= m_CurrentWaveMax) {
				m_SelectWave = 0;
			}
			if (m_EnemyWaveItems[m_SelectWave] != null && m_EnemyWaveItems[m_SelectWave].Object != null) {
				m_EnemyWaveHead.CenterOn(m_EnemyWaveItems[m_SelectWave].Object.transform);
			}
			m_PageCursor.transform.localPosition = new Vector3(m_PageCursorWidth * m_SelectWave, 0f);
		}
		
		/// <summary>
		/// Shows the enemies of the currently centered wave item on the UI_Over layer.
		/// </summary>
		private IEnumerator ExecuteEnemyDetail() {
			var ed = new cPrefabControllerBattleUIEnemyDetail(this.ParentScene);
			yield return ed.Create(m_EnemyWaveItems[m_SelectWave].Enemies, eLayer.UI_Over);
			yield return ed.execute();
			ed.Destroy(true);
			this.ClearButton();
		}

		private IEnumerator ExecuteRewardDetail() {
			if (m_ItemThumb == null || m_ItemThumb.Item == null) yield break;
			// Weapons that are not materials get the weapon popup built from their ID, and
			// everything else gets the generic item popup.
			if (m_ItemThumb.Item.Category == eItemCategory.Weapon && !ParamManager.getWeaponData((eWeapon)(int)m_ItemThumb.Item.ID).IsMaterial) {
				var weapon = new cWeapon((eWeapon)(int)m_ItemThumb.Item.ID, 1);
				yield return cPrefabControllerCommonUIItemInfoPopup.ExecWeaponInfoPopup(this.ParentScene, weapon, eLayer.UI_Over);
			} else {
				yield return cPrefabControllerCommonUIItemInfoPopup.ExecItemInfoPopup(this.ParentScene, m_ItemThumb.Item, eLayer.UI_Over);
			}
		}
	}
}
