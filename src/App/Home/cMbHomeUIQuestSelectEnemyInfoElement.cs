/*
 * Lights up element icons for an enemy group in the quest-select enemy info panel. SetEnemy first
 * resets all eight icons through Clear, then passes each enemy to SetEnemyOne. SetEnemyOne uses
 * the serialized m_Mode to pick one filter (base element, resist, weak, block, drain or reflect)
 * and lights every element that passes it. An icon lit by one enemy is never unlit by a later one,
 * so the result is the union over the group. Lighting and unlighting both go through setElement,
 * which changes only the sprite's colour.
 */
namespace Samurai.App.Home {
	using UnityEngine;

	using Samurai.App.Common;

	/// <summary>
	/// ホーム画面 クエスト選択 敵Info 属性要素.
	/// </summary>
	[AddComponentMenu("Samurai/UI/QuestSelectEnemyInfoElement")]
	public class cMbHomeUIQuestSelectEnemyInfoElement : aMb {
		/// <summary>
		/// Loops cast each index from 0 to 7 to eElement, and getUISprite decides which of the
		/// eight sprite fields, if any, each value maps to.
		/// </summary>
		protected const int ELEMENT_COUNT = 8;

		/// <summary>
		/// Set in the inspector. SetEnemyOne switches on it and does nothing for a value its switch
		/// does not list.
		/// </summary>
		[SerializeField] protected eMode		m_Mode;
		[SerializeField] protected UISprite		m_ElementNone;
		[SerializeField] protected UISprite		m_ElementFire;
		[SerializeField] protected UISprite		m_ElementWater;
		[SerializeField] protected UISprite		m_ElementThunder;
		[SerializeField] protected UISprite		m_ElementWind;
		[SerializeField] protected UISprite		m_ElementLight;
		[SerializeField] protected UISprite		m_ElementDark;
		[SerializeField] protected UISprite		m_ElementAlmighty;

		//------------------------------------------------------
		/// <summary>
		/// 敵グループの情報をセットする.
		/// </summary>
		/// <param name="enemyGroup">敵情報の配列.</param>
		public void SetEnemy(cEnemyData[] enemyGroup) {
			// A null group returns before Clear, so the icons from the previous call stay as they
			// were.
			if (enemyGroup == null) {
				return;
			}

			this.Clear();
			foreach (cEnemyData enemy in enemyGroup) {
				this.SetEnemyOne(enemy);
			}
		}

		/// <summary>
		/// 敵情報をセットする.
		/// </summary>
		/// <param name="enemy">敵情報.</param>
		public virtual void SetEnemyOne(cEnemyData enemy) {
			if (enemy == null) {
				return;
			}

			// Null enemies and the NONE placeholder are skipped, so empty slots in a group light
			// nothing.
			if (enemy.ID == eEnemy.NONE) {
				return;
			}

			switch (m_Mode) {
				case eMode.BaseElement:
					this.setEnemyOneBaseElement(enemy);
					break;
				case eMode.Resist:
					this.setEnemyOneResist(enemy);
					break;
				case eMode.Weak:
					this.setEnemyOneWeak(enemy);
					break;
				case eMode.Block:
					this.setEnemyOneBlock(enemy);
					break;
				case eMode.Drain:
					this.setEnemyOneDrain(enemy);
					break;
				case eMode.Reflect:
					this.setEnemyOneReflect(enemy);
					break;
			}
		}

		private void setEnemyOneBaseElement(cEnemyData enemy) {
			this.setElement(enemy.Element, true);
		}

		private void setEnemyOneResist(cEnemyData enemy) {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				int resist = enemy.getResistElement(element);
				// This mode covers partial resistance only. A value of 50 lights the icon here, a
				// value of 100 or more is left to Block mode, and 0 or less lights nothing.
				if (0 < resist && resist < 100) {
					this.setElement(element, true);
				}
			}
		}

		private void setEnemyOneWeak(cEnemyData enemy) {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				if (enemy.checkWeakElement(element)) {
					this.setElement(element, true);
				}
			}
		}

		private void setEnemyOneBlock(cEnemyData enemy) {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				if (enemy.getResistElement(element) >= 100) {
					this.setElement(element, true);
				}
			}
		}

		private void setEnemyOneDrain(cEnemyData enemy) {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				if (enemy.getAbsorptionElement(element) > 0) {
					this.setElement(element, true);
				}
			}
		}

		private void setEnemyOneReflect(cEnemyData enemy) {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				eElement element = (eElement)i;
				if (enemy.getReflexElement(element) > 0) {
					this.setElement(element, true);
				}
			}
		}

		/// <summary>
		/// 表示情報のクリア.
		/// </summary>
		public virtual void Clear() {
			for (int i = 0; i < ELEMENT_COUNT; i++) {
				this.setElement((eElement)i, false);
			}
		}

		private void setElement(eElement element, bool sw) {
			UISprite uiSprite = this.getUISprite(element);
			if (uiSprite == null) {
				return;
			}
			// White marks a lit element, and the unlit state uses the fixed hex RGBA colour. Clear
			// and the modes therefore differ only in colour, never in visibility.
			uiSprite.color = sw ? Color.white : Utility.calcHexColorRGBA(0x303030ffu);
		}

		/// <summary>
		/// Returns null for any element outside the eight cases and for an unassigned field;
		/// setElement treats both as nothing to draw.
		/// </summary>
		protected UISprite getUISprite(eElement element) {
			UISprite uiSprite = null;
			switch (element) {
				case eElement.None:
					uiSprite = m_ElementNone;
					break;
				case eElement.Fire:
					uiSprite = m_ElementFire;
					break;
				case eElement.Water:
					uiSprite = m_ElementWater;
					break;
				case eElement.Thunder:
					uiSprite = m_ElementThunder;
					break;
				case eElement.Wind:
					uiSprite = m_ElementWind;
					break;
				case eElement.Light:
					uiSprite = m_ElementLight;
					break;
				case eElement.Dark:
					uiSprite = m_ElementDark;
					break;
				case eElement.Almighty:
					uiSprite = m_ElementAlmighty;
					break;
			}
			return uiSprite;
		}

		/// <summary>
		/// 表示モード.
		/// </summary>
		public enum eMode {
			/// <summary>
			/// Unity serializes enums by number, so a stored m_Mode refers to these values, not to
			/// their order in the switch.
			/// </summary>
			BaseElement = 0,
			Weak = 1,
			Resist = 2,
			Block = 3,
			Drain = 4,
			Reflect = 5,
		}
	}
}
