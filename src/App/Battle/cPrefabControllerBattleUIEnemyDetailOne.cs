/*
 * Fills one row of the enemy detail list: thumbnail, name, current and maximum HP and CP, element
 * icon, one resistance word per element, blinking status icons and a row number. SetEnemy first
 * drops any previous enemy. For null it shows the Blank node; otherwise it shows Root and copies
 * the enemy's values into the labels. Showing an enemy adds a thumbnail atlas reference that
 * ResetEnemy releases, and OnDestroy calls ResetEnemy so the reference does not outlive the row.
 * PressResist exposes the resistance button so the parent list can poll it.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

using Debug = UnityEngine.Debug;

namespace Samurai.App.Battle
{
	// ************************************************************ //
	//! @brief バトル中の敵の詳細情報一覧に表示するアイテム一個分のコントローラクラスです
	// ************************************************************ //
	public class cPrefabControllerBattleUIEnemyDetailOne : aPrefabController
	{
		/// <summary>
		/// Must match the seven labels looked up in Awake and the seven SetAttribute calls in
		/// SetEnemy.
		/// </summary>
		private const int AttributeMax = 7;         //!< 表示する属性情報の数
		
		/// <summary>
		/// Non-null only between SetEnemy with an enemy and the next ResetEnemy. Its presence means
		/// this row holds an atlas reference.
		/// </summary>
		private cEnemy m_Enemy;                     //!< 表示対象の敵インスタンスを保持します
		private GameObject m_Root;                  //!< 敵表示のルートゲームオブジェクトを保持します
		private GameObject m_Blank;                 //!< 敵非表示のルートゲームオブジェクトを保持します
		private UISprite m_Figure;                  //!< 敵画像を保持します
		private UISprite m_Element;                 //!< 属性画像を保持します
		private UILabel m_HPNow;                    //!< 現在HPを表示するラベルを保持します
		private UILabel m_HPMax;                    //!< 最大HPを表示するラベルを保持します
		private UILabel m_MPNow;                    //!< 現在MPを表示するラベルを保持します
		private UILabel m_MPMax;                    //!< 最大MPを表示するラベルを保持します
		private UILabel m_Name;                     //!< 名前を表示するラベルを保持します
		private UILabel m_Label;                    //!< 番号を表示するラベルを保持します
		/// <summary>
		/// Receives the same number text as m_Label.
		/// </summary>
		private UILabel m_Label2;                   //!< 番号を表示するラベルを保持します
		private UILabel[] m_Attribute;              //!< 属性耐性を表示するラベルの配列を保持します
		private cMbBlinkStatusIconList m_Status;    //!< 敵のステータスを点滅表示するアイコンの一覧を保持します
		private cMbUIControlButton m_ResistButton;  //!< 耐性表のボタンを保持します

		// ************************************************************ //
		// 本クラスのコンストラクタです
		// ************************************************************ //
		public cPrefabControllerBattleUIEnemyDetailOne(aSceneController parentScene)
			: base(parentScene)
		{
		}

		// ************************************************************ //
		// 表示中の敵を取得します
		// ************************************************************ //
		public cEnemy Enemy
		{
			get { return m_Enemy; }
		}

		// ************************************************************ //
		//! @brief 耐性ボタンが押されているか
		// @retval true  押されています
		// @retval false 押されていません
		// ************************************************************ //
		public bool PressResist
		{
			// Reads the button live, so the result is the button's state at the moment of the
			// call.
			get { return m_ResistButton.State == eBtnState.Release; }
		}

		// ************************************************************ //
		//! @brief 初期化を行います
		// ************************************************************ //
		public override void Awake()
		{
			cMbUIControlIndexer Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Root = Indexer.getGameObject("Root");
			m_Blank = Indexer.getGameObject("Blank");
			m_Figure = Indexer.getGameObject("Figure").GetComponent<UISprite>();
			m_Element = Indexer.getGameObject("Element").GetComponent<UISprite>();
			m_HPNow = Indexer.getGameObject("HPNow").GetComponent<UILabel>();
			m_MPNow = Indexer.getGameObject("MPNow").GetComponent<UILabel>();
			m_HPMax = Indexer.getGameObject("HPMax").GetComponent<UILabel>();
			m_MPMax = Indexer.getGameObject("MPMax").GetComponent<UILabel>();
			m_Name = Indexer.getGameObject("Name").GetComponent<UILabel>();
			m_Label = Indexer.getGameObject("Label").GetComponent<UILabel>();
			m_Label2 = Indexer.getGameObject("Label2").GetComponent<UILabel>();
			m_Status = Indexer.getGameObject("Status").GetComponent<cMbBlinkStatusIconList>();
			m_ResistButton = Indexer.getComponent<cMbUIControlButton>("ResistButton");

			m_Attribute = new UILabel[AttributeMax];
			// The slot order here must match the element order in SetEnemy, where slot 0 (the
			// Physics node) is filled for eElement.None.
			m_Attribute[0] = Indexer.getGameObject("Physics").GetComponent<UILabel>();
			m_Attribute[1] = Indexer.getGameObject("Fire").GetComponent<UILabel>();
			m_Attribute[2] = Indexer.getGameObject("Water").GetComponent<UILabel>();
			m_Attribute[3] = Indexer.getGameObject("Thunder").GetComponent<UILabel>();
			m_Attribute[4] = Indexer.getGameObject("Wind").GetComponent<UILabel>();
			m_Attribute[5] = Indexer.getGameObject("Light").GetComponent<UILabel>();
			m_Attribute[6] = Indexer.getGameObject("Dark").GetComponent<UILabel>();

			ShowInit();
		}

		// ************************************************************ //
		//! @brief 初回処理を行います
		// ************************************************************ //
		public override void Start()
		{
			InitializeEnd();
		}

		// ************************************************************ //
		//! @brief whileで回る処理を記述します
		// ************************************************************ //
		public override void Update()
		{
			if (!IsInitialize)
			{
				return;
			}
			if (IsPlaying)
			{
				return;
			}
		}

		// ************************************************************ //
		//! @brief 本クラスのゲームオブジェクトが破棄されたときに実行
		// ************************************************************ //
		public override void OnDestroy()
		{
			// Releases the atlas reference before the base teardown runs.
			ResetEnemy();
			base.OnDestroy();
		}

		// ************************************************************ //
		//! @brief 番号を表示します
		// @param  id   表示する番号
		// ************************************************************ //
		public void SetNumber(int id)
		{
			// The localized text is a format string that takes the number as argument 0.
			string Text2 = string.Format(Text.Get("BattleEnemyDetailNumber"), id);
			m_Label2.text = Text2;
			m_Label.text = Text2;
		}

		// ************************************************************ //
		//! @brief 表示する敵を設定します
		// @param   enemy  表示する敵
		// ************************************************************ //
		public void SetEnemy(cEnemy enemy)
		{
			// Called first so that switching enemies, or passing null, releases the previous
			// enemy's atlas reference exactly once.
			ResetEnemy();

			bool Active = enemy != null;
			// Root and Blank are toggled opposite to each other, so a null enemy shows only the
			// placeholder.
			CSTransform.SetSafeActive(m_Root, Active);
			CSTransform.SetSafeActive(m_Blank, !Active);
			if (!Active)
			{
				return;
			}

			m_Enemy = enemy;
			// The reference is added before the atlas is assigned; the matching release is in
			// ResetEnemy.
			m_Enemy.AddReferenceThumbAtlas();
			m_Figure.atlas = m_Enemy.getThumbAtlas();
			m_Figure.spriteName = "thumbnail";
			// Dead enemies keep their thumbnail but are tinted with Utility.DeadFigureColor.
			m_Figure.color = !m_Enemy.IsDead ? Color.white : Utility.DeadFigureColor;
			m_Name.text = m_Enemy.Name;
			m_HPNow.text = enemy.HP.ToString();
			m_MPNow.text = enemy.CP.ToString();
			// The maximum labels carry the slash, so HP 120 of 300 reads as 120 beside /300.
			m_HPMax.text = "/" + enemy.HPMax.ToString();
			m_MPMax.text = "/" + enemy.CPMax.ToString();
			m_Element.spriteName = Utility.getElementIconName(enemy.Element);
			// A current value of zero or less turns red; for example, CP 0 is shown in red.
			m_HPNow.color = enemy.HP <= 0 ? Color.red : Color.white;
			m_MPNow.color = enemy.CP <= 0 ? Color.red : Color.white;

			SetAttribute(enemy, m_Attribute[0], eElement.None);
			SetAttribute(enemy, m_Attribute[1], eElement.Fire);
			SetAttribute(enemy, m_Attribute[2], eElement.Water);
			SetAttribute(enemy, m_Attribute[3], eElement.Thunder);
			SetAttribute(enemy, m_Attribute[4], eElement.Wind);
			SetAttribute(enemy, m_Attribute[5], eElement.Light);
			SetAttribute(enemy, m_Attribute[6], eElement.Dark);

			m_Status.Enemy = enemy;
		}

		// ************************************************************ //
		//! @brief 耐性タイプを表示します
		// @param  enemy		表示する敵
		// @param  ui			表示対象のラベル
		// @param  element		属性
		// ************************************************************ //
		void SetAttribute(cEnemy enemy, UILabel ui, eElement element)
		{
			// Resistance is queried as a physical attack with no weapon type, so only the element
			// varies between the seven calls.
			eWeaponType WeaponType = eWeaponType.None;
			eAttackType AttackType = eAttackType.Physical;
			// Checks run in a fixed priority and the first match wins: reflect, absorb, weak,
			// resist, invalid, then the default text. An enemy that is both weak and resistant to
			// an element shows the weak text.
			if (enemy.checkReflex(element, WeaponType, AttackType))
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute1");
			}
			else if (enemy.checkAbsorption(element, WeaponType, AttackType))
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute2");
			}
			else if (enemy.checkWeakResistance(element, WeaponType, AttackType))
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute3");
			}
			else if (enemy.checkResistResistance(element, WeaponType, AttackType))
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute4");
			}
			else if (enemy.checkInvalidResistance(element, WeaponType, AttackType))
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute5");
			}
			else
			{
				ui.text = Text.Get("BattleEnemyDetailAttribute6");
			}
		}

		// ************************************************************ //
		//! @brief 敵の情報をリセットします
		// ************************************************************ //
		private void ResetEnemy()
		{
			if (m_Enemy != null)
			{
				// The sprite's atlas is cleared before the reference is released, so the sprite no
				// longer points at that atlas.
				m_Figure.atlas = null;
				m_Enemy.releaseThumbAtlas();
				m_Enemy = null;

				m_Status.Enemy = null;
			}
		}
	}
}
