/*
 * A variant of the element panel that does not colour icons. It shows only the base elements of
 * the enemies, ordered by how often each appears. SetEnemyOne counts an enemy's Element and flags
 * a refresh. The next Update then renames, shows or hides the sprites and repositions the grid
 * once, however many enemies were added in that frame.
 */
namespace Samurai.App.Home {
	using UnityEngine;

	using Samurai.App.Common;

	/// <summary>
	/// ホーム画面 クエスト選択 敵Info 属性Appear要素.
	/// </summary>
	[AddComponentMenu("Samurai/UI/QuestSelectEnemyInfoElementAppear")]
	public class cMbHomeUIQuestSelectEnemyInfoElementAppear : cMbHomeUIQuestSelectEnemyInfoElement {
		private int[]					m_AppearCount = new int[ELEMENT_COUNT];
		private bool					m_RqUpdate;
		[SerializeField] private UIGrid	m_Grid;
		
		//------------------------------------------------------
		/// <summary>
		/// 敵情報をセットする.
		/// </summary>
		/// <param name="enemy">敵情報.</param>
		public override void SetEnemyOne(cEnemyData enemy) {
			if (enemy == null) {
				return;
			}

			if (enemy.ID == eEnemy.NONE) {
				return;
			}

			eElement element = enemy.Element;
			// Indexed by the element's integer value, so the eight slots line up with the loop
			// indices used in Clear and rename.
			m_AppearCount[(int)element]++;
			m_RqUpdate = true;
		}

		public void Update() {
			if (m_RqUpdate) {
				this.reposition();
				m_RqUpdate = false;
			}
		}

		/// <summary>
		/// 表示情報のクリア.
		/// </summary>
		public override void Clear() {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				UISprite uiSprite = this.getUISprite(element);
				if (uiSprite == null) {
					continue;
				}
				m_AppearCount[i] = 0;
				CSTransform.SetSafeActive(uiSprite.gameObject, false);
			}
		}

		private void reposition() {
			this.rename();

			if (m_Grid.gameObject.activeInHierarchy) {
				m_Grid.Reposition();
			} else {
				m_Grid.repositionNow = true;
			}
		}

		private void rename() {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				UISprite uiSprite = this.getUISprite(element);
				if (uiSprite == null) {
					continue;
				}

				int appear = m_AppearCount[i];
				// The name is 9999 minus the count, then the index; for example, 3 appearances of
				// index 1 give "9996_01". An alphabetical order therefore puts higher counts first
				// and breaks ties by index.
				uiSprite.gameObject.name = string.Format("{0:0000}_{1:00}", 9999 - appear, i);
				// Elements with no appearances are hidden.
				CSTransform.SetSafeActive(uiSprite.gameObject, appear > 0);
			}
		}
	}
}
