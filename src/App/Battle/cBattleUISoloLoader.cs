/*
 * Builds and tears down the solo-battle UI widgets on top of the shared loader base. createPrefab
 * must run before anything else: it calls base.createPrefab, then creates each controller with the
 * parent scene, binds it to a scene object on the UI layer through the scene's resource manager,
 * and stores it in a field that a read-only property exposes. Destroy reverses this by calling
 * Destroy(true) on each controller, clearing its field, and finishing with base.Destroy. Array
 * sizes come from cBattleUIUtility: four samurai, five enemies and nine character slots. The
 * per-slot loops in both methods depend on those constants.
 */
using System;
using UnityEngine;
using Samurai;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App;

namespace Samurai.App.Battle
{
	public class cBattleUISoloLoader : aBattleUIBaseLoader
	{
		//----------------------------------------------------------------
		//  メンバ変数
		//----------------------------------------------------------------

		private cPrefabControllerBattleUIStart m_UIStart;
		/// <summary>
		/// This cursor and m_TurnCursor are the same controller type, and each is bound to its own
		/// copy of "UIOrderCursor".
		/// </summary>
		private cPrefabControllerBattleUIOrderCursor m_OrderCursor;
		private cPrefabControllerBattleUIMainOrderMenu m_OrderMenu;

		private cPrefabControllerBattleUIOrderCursor m_TurnCursor;
		/// <summary>
		/// There is one status item and one order item per character slot, so index i in both
		/// arrays covers the nine samurai-plus-enemy slots (4 + 5). The two arrays are created and
		/// destroyed together in one loop.
		/// </summary>
		private cPrefabControllerBattleUIStatusItem[] m_TurnStatusItem = new cPrefabControllerBattleUIStatusItem[cBattleUIUtility.CharaMax];
		private cPrefabControllerBattleUIOrderItem[] m_TurnOrderItem = new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.CharaMax];

		/// <summary>
		/// This sizes both m_HexIcon and m_IconAnchor and is what CommandActionMax returns.
		/// Changing it changes how many command-icon slots the base class sees through the
		/// overridden properties.
		/// </summary>
		private const int COMMAD_ACTION_MAX = 7;
		private const int COMMAND_ICON_DEPTH = 3; // アイコン番号の大きい方を優先する

		private cPrefabControllerCommonUIHexIcon[] m_HexIcon = new cPrefabControllerCommonUIHexIcon[COMMAD_ACTION_MAX];
		private GameObject[] m_IconAnchor = new GameObject[COMMAD_ACTION_MAX];

		private cPrefabControllerBattleUITeamOrder m_TeamOrder;
		private cPrefabControllerBattleUITeamOrderEnemy m_TeamOrderEnemy;
		/// <summary>
		/// The enemy-side arrays have five entries each (EnemyMax), while m_SamuraiItem has four
		/// (SamuraiMax).
		/// </summary>
		private cPrefabControllerBattleUIEnemyStatus[] m_EnemyStatus = new cPrefabControllerBattleUIEnemyStatus[cBattleUIUtility.EnemyMax];
		private cPrefabControllerBattleUITargetOne[] m_TargetOne = new cPrefabControllerBattleUITargetOne[cBattleUIUtility.EnemyMax];
		private cPrefabControllerBattleUIOrderItem[] m_SamuraiItem = new cPrefabControllerBattleUIOrderItem[cBattleUIUtility.SamuraiMax];
		private cPrefabControllerBattleUIEnemySkillActivate m_EnemySkillActivate;
		private cPrefabControllerBattleUICommandInfo m_CommandInfo;
		private cPrefabControllerBattleUICommandMenu3 m_Command3;
		private cPrefabControllerBattleUIControlPanel m_ControlPanel;
		private cPrefabControllerBattleUIWave m_WaveAnnounce;
		private cPrefabControllerBattleUITargetAllEnemy m_TargetAllEnemy;

		// タッチ中の判定オブジェクト
		private cMbUIControlButton m_TouchObject;

		//----------------------------------------------------------------
		//  プロパティ
		//----------------------------------------------------------------

		public cPrefabControllerBattleUIStart UIStart
		{
			get { return m_UIStart; }
		}

		public cPrefabControllerBattleUIOrderCursor OrderCursor
		{
			get { return m_OrderCursor; }
		}

		public cPrefabControllerBattleUIMainOrderMenu OrderMenu
		{
			get { return m_OrderMenu; }
		}

		public cPrefabControllerBattleUIOrderCursor TurnCursor
		{
			get { return m_TurnCursor; }
		}

		public cPrefabControllerBattleUIStatusItem[] TurnStatusItem
		{
			get { return m_TurnStatusItem; }
		}

		public cPrefabControllerBattleUIOrderItem[] TurnOrderItem
		{
			get { return m_TurnOrderItem; }
		}

		override public int CommandActionMax
		{
			get { return COMMAD_ACTION_MAX; }
		}

		override public cPrefabControllerCommonUIHexIcon[] HexIcon
		{
			get { return m_HexIcon; }
		}

		override public GameObject[] IconAnchor
		{
			get { return m_IconAnchor; }
		}

		public cPrefabControllerBattleUITeamOrder TeamOrder
		{
			get { return m_TeamOrder; }
		}

		public cPrefabControllerBattleUITeamOrderEnemy TeamOrderEnemy
		{
			get { return m_TeamOrderEnemy; }
		}

		public cPrefabControllerBattleUIEnemyStatus[] EnemyStatus
		{
			get { return m_EnemyStatus; }
		}

		public cPrefabControllerBattleUITargetOne[] TargetOne
		{
			get { return m_TargetOne; }
		}

		public cPrefabControllerBattleUIOrderItem[] SamuraiItem
		{
			get { return m_SamuraiItem; }
		}

		public cPrefabControllerBattleUIEnemySkillActivate EnemySkillActivate
		{
			get { return m_EnemySkillActivate; }
		}

		public cPrefabControllerBattleUICommandInfo CommandInfo
		{
			get { return m_CommandInfo; }
		}

		public cPrefabControllerBattleUICommandMenu3 Command3
		{
			get { return m_Command3; }
		}

		public cPrefabControllerBattleUIControlPanel ControlPanel
		{
			get { return m_ControlPanel; }
		}

		public cPrefabControllerBattleUIWave WaveAnnounce
		{
			get { return m_WaveAnnounce; }
		}

		public cPrefabControllerBattleUITargetAllEnemy TargetAllEnemy
		{
			get { return m_TargetAllEnemy; }
		}

		/// <summary>
		/// This button component is taken from a copy of "UITouch". Unlike the other widgets, it is
		/// not attached through the resource manager.
		/// </summary>
		public cMbUIControlButton TouchObject
		{
			get { return m_TouchObject; }
		}

		//----------------------------------------------------------------
		//  メソッド
		//----------------------------------------------------------------

		public cBattleUISoloLoader(aSceneController parentScene, UnityEngine.Object obj)
			: base(parentScene, obj)
		{
		}

		/// <summary>
		/// Call this once before reading any property; until then every property returns null and
		/// the arrays hold only null entries. base.createPrefab runs before any widget here is
		/// built. m_ObjOrderItem and m_ObjHexIcon, used below as copy sources, are not assigned in
		/// this class.
		/// </summary>
		override public void createPrefab(cPrefabControllerBattleUIMain UIMain)
		{
			base.createPrefab(UIMain);

			cResourceManager resource_manager = m_ParentScene.ResourceManager;

			// 敵・キャラ操作状態
			m_TeamOrder = new cPrefabControllerBattleUITeamOrder(m_ParentScene);
			resource_manager.AttachPrefabUI(getCopyObject("UITeamOrder"), m_TeamOrder, eLayer.UI);
			m_TeamOrderEnemy = new cPrefabControllerBattleUITeamOrderEnemy(m_ParentScene);
			resource_manager.AttachPrefabUI(getCopyObject("UITeamOrderEnemy"), m_TeamOrderEnemy, eLayer.UI);

			// 敵の詳細情報
			for (int i = 0; i < cBattleUIUtility.EnemyMax; ++i)
			{
				m_EnemyStatus[i] = new cPrefabControllerBattleUIEnemyStatus(m_ParentScene);
				// Each enemy slot gets its own copy of "UIEnemyStatus" and is handed UIMain after
				// it is attached.
				resource_manager.AttachPrefabUI(getCopyObject("UIEnemyStatus"), m_EnemyStatus[i], eLayer.UI);
				m_EnemyStatus[i].UIMain = UIMain;
			}

			// 攻撃対象の選択
			for (int i = 0; i < cBattleUIUtility.EnemyMax; ++i)
			{
				m_TargetOne[i] = new cPrefabControllerBattleUITargetOne(m_ParentScene);
				resource_manager.AttachPrefabUI(getCopyObject("UITargetOne"), m_TargetOne[i], eLayer.UI);
				m_TargetOne[i].UIMain = UIMain;
			}

			// サムライのオーダーアイテム
			for (int i = 0; i < cBattleUIUtility.SamuraiMax; ++i)
			{
				// Samurai items and turn-order items use the same m_ObjOrderItem source and
				// constructor and differ only in the third argument: false here, true for the turn
				// items. Each samurai item also gets a copy of "SamuraiStatus" as its battle
				// status icon.
				m_SamuraiItem[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, false);
				resource_manager.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_SamuraiItem[i], eLayer.UI);
				m_SamuraiItem[i].attachBattleStatusIcon(getCopyObject("SamuraiStatus"));
			}

			// 敵の特技発動表示
			m_EnemySkillActivate = new cPrefabControllerBattleUIEnemySkillActivate(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UIEnemySkillActivate"), m_EnemySkillActivate, eLayer.UI);
			// SetupOnCreate is called only after the controller has been attached to its scene
			// object.
			m_EnemySkillActivate.SetupOnCreate();

			// 開始時バトルオーダー
			m_UIStart = new cPrefabControllerBattleUIStart(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UIStart"), m_UIStart, eLayer.UI);

			// カーソル
			m_OrderCursor = new cPrefabControllerBattleUIOrderCursor(m_ParentScene);
			resource_manager.AttachPrefabUI(getCopyObject("UIOrderCursor"), m_OrderCursor, eLayer.UI);
			m_TurnCursor = new cPrefabControllerBattleUIOrderCursor(m_ParentScene);
			// Both cursors are built from "UIOrderCursor", so each needs its own copy.
			resource_manager.AttachPrefabUI(getCopyObject("UIOrderCursor"), m_TurnCursor, eLayer.UI);

			// 戦局
			for (int i = 0; i < cBattleUIUtility.CharaMax; ++i)
			{
				m_TurnOrderItem[i] = new cPrefabControllerBattleUIOrderItem(m_ParentScene, false, true);
				resource_manager.AttachPrefabUI(getCopyObject(m_ObjOrderItem), m_TurnOrderItem[i], eLayer.UI);
				m_TurnStatusItem[i] = new cPrefabControllerBattleUIStatusItem(m_ParentScene);
				resource_manager.AttachPrefabUI(getCopyObject("UIStatusItem"), m_TurnStatusItem[i], eLayer.UI);
			}

			// メインオーダーメニュー
			m_OrderMenu = new cPrefabControllerBattleUIMainOrderMenu(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UIMainOrderMenu"), m_OrderMenu, eLayer.UI);

			// コマンド決定 ひし型アイコン
			for (int i = 0; i < m_HexIcon.Length; ++i)
			{
				m_HexIcon[i] = new cPrefabControllerCommonUIHexIcon(m_ParentScene);
				resource_manager.AttachPrefabUI(getCopyObject(m_ObjHexIcon), m_HexIcon[i], eLayer.UI);
				// All seven hex icons get depth COMMAND_ICON_DEPTH (3) immediately after
				// attaching.
				m_HexIcon[i].SetDepth(COMMAND_ICON_DEPTH);
			}

			// 上部メニュー
			m_ControlPanel = new cPrefabControllerBattleUIControlPanel(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UIControlPanel"), m_ControlPanel, eLayer.UI);

			// コマンド情報
			m_CommandInfo = new cPrefabControllerBattleUICommandInfo(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UICommandInfo"), m_CommandInfo, eLayer.UI);

			// ウェーブ情報
			m_WaveAnnounce = new cPrefabControllerBattleUIWave(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UIWave"), m_WaveAnnounce, eLayer.UI);

			// 全体攻撃
			m_TargetAllEnemy = new cPrefabControllerBattleUITargetAllEnemy(m_ParentScene);
			resource_manager.AttachPrefabUI(getGameObject("UITargetAllEnemy"), m_TargetAllEnemy, eLayer.UI);

			// コマンド選択３
			m_Command3 = new cPrefabControllerBattleUICommandMenu3(m_ParentScene);
			// Unlike the enemy widgets, Command3 receives Loader and UIMain before AttachPrefabUI,
			// so both are already set while it is being attached.
			m_Command3.Loader = this;
			m_Command3.UIMain = UIMain;
			resource_manager.AttachPrefabUI(getGameObject("UICommandMenu3"), m_Command3, eLayer.UI);

			// デフォルトのコリジョン
			m_TouchObject = getCopyObject("UITouch").GetComponent<cMbUIControlButton>();
		}

		/// <summary>
		/// Destroys widgets in a different order from creation and nulls each field after
		/// destroying it. Most fields are null-checked, so a widget that was never created is
		/// skipped. base.Destroy runs last, after every widget of this class is gone.
		/// </summary>
		override public void Destroy()
		{
			if (m_UIStart != null)
			{
				m_UIStart.Destroy(true);
				m_UIStart = null;
			}
			if (m_OrderCursor != null)
			{
				m_OrderCursor.Destroy(true);
				m_OrderCursor = null;
			}
			if (m_TurnCursor != null)
			{
				m_TurnCursor.Destroy(true);
				m_TurnCursor = null;
			}
			if (m_EnemySkillActivate != null)
			{
				m_EnemySkillActivate.Destroy(true);
				m_EnemySkillActivate = null;
			}

			// 敵の詳細情報
			for (int i = 0; i < cBattleUIUtility.EnemyMax; ++i)
			{
				if (m_EnemyStatus[i] != null)
				{
					m_EnemyStatus[i].Destroy(true);
					m_EnemyStatus[i] = null;
				}
			}

			// This loop has no null check, so it expects createPrefab to have filled both turn
			// arrays.
			for (int i = 0; i < cBattleUIUtility.CharaMax; ++i)
			{
				m_TurnOrderItem[i].Destroy(true);
				m_TurnOrderItem[i] = null;
				m_TurnStatusItem[i].Destroy(true);
				m_TurnStatusItem[i] = null;
			}

			// 攻撃対象の選択
			for (int i = 0; i < cBattleUIUtility.EnemyMax; ++i)
			{
				if (m_TargetOne[i] != null)
				{
					m_TargetOne[i].Destroy(true);
					m_TargetOne[i] = null;
				}
			}

			// サムライのオーダーアイテム
			for (int i = 0; i < cBattleUIUtility.SamuraiMax; ++i)
			{
				if (m_SamuraiItem[i] != null)
				{
					m_SamuraiItem[i].Destroy(true);
					m_SamuraiItem[i] = null;
				}
			}

			// コマンド決定 ひし型アイコン
			for (int i = 0; i < m_HexIcon.Length; ++i)
			{
				if (m_HexIcon[i] != null)
				{
					m_HexIcon[i].Destroy(true);
					m_HexIcon[i] = null;
				}
			}
			if (m_OrderMenu != null)
			{
				m_OrderMenu.Destroy(true);
				m_OrderMenu = null;
			}
			if (m_TeamOrder != null)
			{
				m_TeamOrder.Destroy(true);
				m_TeamOrder = null;
			}
			if (m_TeamOrderEnemy != null)
			{
				m_TeamOrderEnemy.Destroy(true);
				m_TeamOrderEnemy = null;
			}
			if (m_ControlPanel != null)
			{
				m_ControlPanel.Destroy(true);
				m_ControlPanel = null;
			}
			if (m_CommandInfo != null)
			{
				m_CommandInfo.Destroy(true);
				m_CommandInfo = null;
			}
			if (m_Command3 != null)
			{
				m_Command3.Destroy(true);
				m_Command3 = null;
			}
			if (m_WaveAnnounce != null)
			{
				m_WaveAnnounce.Destroy(true);
				m_WaveAnnounce = null;
			}
			if (m_TargetAllEnemy != null)
			{
				m_TargetAllEnemy.Destroy(true);
				m_TargetAllEnemy = null;
			}

			base.Destroy();
		}
	}
}
