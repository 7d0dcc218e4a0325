/*
 * Shows the enemy parties a quest field can spawn as pages of up to five enemy thumbnails, each
 * with a resist button. CreatePrefabs must run first to build the thumbnails. SetFieldData then
 * collects the candidate parties into m_EnemyPartyList and shows page 0 through SetEnemyParty.
 * Update pages through the list with the arrow buttons or swipes and reports which enemy's resist
 * button was released. Each page change reloads the thumbnail atlases, and m_IsLoading keeps
 * Update from reacting until that finishes.
 */
namespace Samurai.App.Home {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;

	using Samurai.UI;

	using Samurai.App.Common;
	using Samurai.App.Field;
	using Samurai.App.UICommon;





	/// <summary>
	/// 敵編成情報.
	/// </summary>
	[AddComponentMenu("Samurai/UI/QuestSelectEnemyPartyInfo")]
	public class cMbHomeUIQuestSelectEnemyPartyInfo : aMb {
		private const float THUMB_SCALE = 0.8f;

		[SerializeField] private UIGrid							m_EnemyThumbGrid;
		[SerializeField] private UIGrid							m_ResistBtnGrid;
		[SerializeField] private cMbUIControlButton[]			m_ResistBtn;
		[SerializeField] private cMbUICommonPageDot				m_PageDot;

		[SerializeField] private cMbUIControlButton				m_ArrowLeftBtn;
		[SerializeField] private cMbUIControlButton				m_ArrowRightBtn;

		private List<cEnemyParty>								m_EnemyPartyList = new List<cEnemyParty>();
		private cPrefabControllerCommonEnemyThumb[]				m_EnemyThumb;
		private cFieldData										m_FieldData;
		private int												m_PartyIndex;

		[SerializeField] private cMbUIControlSwipe				m_Swipe;
		private cEnemy											m_PressResistEnemy;
		private bool											m_IsLoading;
		private bool											m_IsLoaded;


		/// <summary>
		/// Set only during a frame in which a resist button is in the Release state, and null
		/// otherwise, so callers must read it in that frame.
		/// </summary>
		public cEnemy getPressResistEnemy {
			get { return m_PressResistEnemy; }
		}

		public void Update() {
			if (m_ResistBtn == null) {
				return;
			}
			if (m_IsLoading) {
				return;
			}
			// 耐性ボタン.
			for (int i = 0; i < m_ResistBtn.Length; i++) {
				// Resist button i belongs to thumbnail i. A release returns early, so paging is
				// not handled in the same frame.
				if ((m_ResistBtn[i] != null) && (m_ResistBtn[i].State == eBtnState.Release) && (m_EnemyThumb[i] != null)) {
					m_PressResistEnemy = m_EnemyThumb[i].Enemy;
					return;
				}
			}
			m_PressResistEnemy = null;

			// ページ送り
			if (m_ArrowLeftBtn.SafeCheckTap() || m_Swipe.IsSwipe(eSwipeDirection.Right)) {
				--m_PartyIndex;
				if (m_PartyIndex < 0) {
					m_PartyIndex = m_EnemyPartyList.Count -1;
				}
				// Started without waiting. The new page's LoadAtlas sets m_IsLoading, which pauses
				// this method until the load ends.
				cGameManager.StartCoroutine(this.SetEnemyParty(m_EnemyPartyList[m_PartyIndex]));
			} else if (m_ArrowRightBtn.SafeCheckTap() || m_Swipe.IsSwipe(eSwipeDirection.Left)) {
				++m_PartyIndex;
				if (m_PartyIndex >= m_EnemyPartyList.Count) {
					m_PartyIndex = 0;
				}
				cGameManager.StartCoroutine(this.SetEnemyParty(m_EnemyPartyList[m_PartyIndex]));
			}
		}

		/// <summary>
		/// 指定の敵編成データが敵を含んでるか.
		/// </summary>
		private bool checkEnemyParty(cEnemyParty party) {
			if (party == null) {
				return false;
			}
			// Returns true as soon as one enemy ID has data in the param manager. A party where no
			// ID has data is left out of the pages.
			int count = party.getEnemies().Length;
			for (int i = 0; i < count; i++) {
				eEnemy enemyID = party.getEnemyID(i);
				cEnemyData enemyData = cGameManager.GetInstance().ParamManager.getEnemyData(enemyID);
				
				// データが無かったり、NONEの場合は表示しない
				if (enemyData == null) {
					continue;
				}
				return true;
			}

			return false;
		}

		#region Prefab生成.
		public IEnumerator CreatePrefabs(aPrefabController parent, eLayer layer) {
			// サムネイル生成.
			if (m_EnemyThumbGrid != null) {
				// Five slots, matching the fixed bound up to which SetEnemyParty hides unused
				// slots.
				m_EnemyThumb = new cPrefabControllerCommonEnemyThumb[5];
				yield return cPrefabControllerCommonEnemyThumb.createArray(parent.ParentScene, m_EnemyThumb, layer, THUMB_SCALE);
				for (int i = 0; i < m_EnemyThumb.Length; i++) {
					CSTransform.SetParentAndResetTransform(m_EnemyThumb[i].Object, m_EnemyThumbGrid.gameObject);
				}
			}
		}
		#endregion

		public IEnumerator SetFieldData(cFieldData field) {
			m_FieldData = field;
			if (m_FieldData == null) {
				yield break;
			}

			m_EnemyPartyList.Clear();
			m_PartyIndex = 0;

			// The list order is random-encounter parties first, then the field's fixed parties,
			// then the wave boss party. This order fixes the page numbers shown by the page dots.
			cQuestInfomation info = cGameManager.GetInstance().ParamManager.QuestTable.get(m_FieldData.ID);
			bool waveOnly = info.getWaveOnly(m_FieldData.Difficulty);
			bool waveExist = (info.getWaveEnemyCount(m_FieldData.Difficulty) != 0);
			//登場確率を取るため、リストに入れる
			int countRanodm = m_FieldData.RandomEnemyCount;
			for (int i = 0; i < countRanodm; i++) {
				if (this.checkEnemyParty(m_FieldData.getRandomEnemyParty(i))) {
					m_EnemyPartyList.Add(m_FieldData.getRandomEnemyParty(i));
				}
			}
			bool randomEnemyExist = (m_EnemyPartyList.Count > 0);

			// Fixed parties are dropped only when the difficulty is wave-only and at least one
			// random party passed checkEnemyParty. With no random parties, they are still listed.
			bool ignoreSymbolEnemy = waveOnly && randomEnemyExist;
			if (!ignoreSymbolEnemy) {
				int count = m_FieldData.EnemyCount;
				for (int i = 0; i < count; i++) {
					if (this.checkEnemyParty(m_FieldData.getEnemyParty(i))) {
						m_EnemyPartyList.Add(m_FieldData.getEnemyParty(i));
					}
				}
			}

			if (waveExist) {
				int id = info.getWaveBoss(m_FieldData.Difficulty);
				if (this.checkEnemyParty(m_FieldData.getEnemyPartyByID(id))) {
					m_EnemyPartyList.Add(m_FieldData.getEnemyPartyByID(id));
				}
			}
			
			// Always opens on the first page, since m_PartyIndex was reset above.
			yield return this.SetEnemyParty(m_EnemyPartyList[m_PartyIndex]);
		}

		private IEnumerator SetEnemyParty(cEnemyParty party) {
			if (party == null) {
				yield break;
			}

			int enemyCount = party.getEnemies().Length;

			for (int i = 0; i < enemyCount; i++) {
				eEnemy enemyID = party.getEnemyID(i);
				cEnemyData enemyData = cGameManager.GetInstance().ParamManager.getEnemyData(enemyID);
				
				// データが無かったり、NONEの場合は表示しない
				if (enemyData == null || enemyID == eEnemy.NONE) {
					// A slot with no data or the NONE ID hides both its thumbnail and the parent
					// object of its resist button.
					m_EnemyThumb[i].Hide();
					CSTransform.SetSafeActive(CSTransform.GetParent(m_ResistBtn[i].gameObject), false);
					continue;
				}
				
				// The thumbnail gets a new cEnemy built from the shared data and this party slot's
				// level.
				cEnemy enemy = new cEnemy(enemyData, party.getEnemy(i).Level);

				m_EnemyThumb[i].setEnemyDetail(enemy, cPrefabControllerCommonEnemyThumb.DetailType.Element);
				m_EnemyThumb[i].setButtonMode(eBtnInputMode.NoInput);
				m_EnemyThumb[i].setVerySimple();
				m_EnemyThumb[i].Show();
				CSTransform.SetSafeActive(CSTransform.GetParent(m_ResistBtn[i].gameObject), true);
			}

			// Slots past the party's size are hidden too, so a party of 3 leaves slots 3 and 4
			// blank.
			for(int i=enemyCount; i<5; i++) {
				m_EnemyThumb[i].Hide();
				CSTransform.SetSafeActive(CSTransform.GetParent(m_ResistBtn[i].gameObject), false);
			}


			if (m_PageDot != null) {
				m_PageDot.SetPage(m_PartyIndex, m_EnemyPartyList.Count);
			}

			// Atlases are loaded before the grids are flagged to reposition.
			yield return this.LoadAtlas();
			// 再配置.
			if (m_EnemyThumbGrid != null) {
				m_EnemyThumbGrid.repositionNow = true;
			}
			if (m_ResistBtnGrid != null) {
				m_ResistBtnGrid.repositionNow = true;
			}
		}

		public IEnumerator LoadAtlas() {
			// Atlases loaded earlier are released first, so each page holds only its own.
			if (m_IsLoaded) {
				yield return this.ReleaseAtlas();
			}

			m_IsLoading = true;

			ArrayList coroutineList = new ArrayList();
			if (m_EnemyThumb != null) {
				for (int i = 0; i < m_EnemyThumb.Length; i++) {
					if (m_EnemyThumb[i] == null) {
						continue;
					}
					cCoroutine.Pool(m_EnemyThumb[i].loadAtlas(), coroutineList, false);
				}
			}
			while (cCoroutine.Run(coroutineList, 50)) {
				yield return null;
			}

			m_IsLoaded = true;
			m_IsLoading = false;
		}

		public IEnumerator ReleaseAtlas() {

			// Waits for any load still in progress, such as one started by an earlier page change,
			// before releasing.
			while (m_IsLoading) {
				yield return null;
			}


			ArrayList coroutineList = new ArrayList();
			if (m_EnemyThumb != null) {
				for (int i = 0; i < m_EnemyThumb.Length; i++) {
					if (m_EnemyThumb[i] == null) {
						continue;
					}
					cCoroutine.Pool(m_EnemyThumb[i].releaseAtlas(), coroutineList, false);
				}
			}
			while (cCoroutine.Run(coroutineList, 50)) {
				yield return null;
			}
			m_IsLoaded = false;
		}
	}
}
