/*
 * Drives the smith facility's top menu: a character portrait, the Gousei, Evol and Drilling
 * buttons, a money label and an Evol badge. Create loads two prefabs and places the portrait under
 * the menu's "Chara" anchor. SetUp refreshes the money and may hide the Drilling button and move
 * the other two. Update copies each button's release state into the Press flags, which the owning
 * scene reads.
 */
namespace Samurai.App.Home {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	public class cPrefabControllerHomeUIFacilitySmithTop : aPrefabController {
		//--------------------
		// ボタンコントロール
		//--------------------
		cMbUIControlIndexer				m_Indexer;
		cMbUIControlButton				m_GouseiButton;
		bool							m_pressGousei;
		cMbUIControlButton				m_EvolButton;
		bool							m_pressEvol;
		cMbUIControlButton				m_DrillingButton;
		bool							m_pressDrilling;
		cMbUIControlButton				m_InvestButton;
		bool							m_pressInvest;

		//--------------------
		// 鍛冶キャラ
		//--------------------
		cPrefabControllerEmpty			m_UIChara;

		//--------------------
		// プロパティ
		//--------------------
		public bool PressGousei {
			get { return m_pressGousei; }
		}
		public bool PressEvol {
			get { return m_pressEvol; }
		}
		public bool PressDrilling {
			get { return m_pressDrilling; }
		}
		public bool PressInvest {
			get { return m_pressInvest; }
		}

		//--------------------
		//
		// コンストラクタ
		// 
		//--------------------
		public cPrefabControllerHomeUIFacilitySmithTop(aSceneController parentScene) : base(parentScene) {}

		//--------------------
		//
		// プレハブの生成
		// 
		//--------------------
		public IEnumerator Create() {
			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;

			//立ち絵
			m_UIChara = new cPrefabControllerEmpty(this.ParentScene);
			// The portrait prefab is loaded first into its own empty controller. It can only be
			// attached once the menu prefab exists, because the "Chara" anchor is looked up
			// through m_Indexer.
			ab = rm.Load("UI/Home/UISmithChara");
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, m_UIChara);
			ab.Unload(false);

			//UI
			ab = rm.Load("UI/Home/UIFacilitySmithTop");
			while (ab.IsLoading) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this);
			ab.Unload(false);

			//キャラのAttach
			this.AddChildPrefabController(m_UIChara);
			// After reparenting, the portrait is placed on the anchor's origin.
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject("Chara").transform;
			m_UIChara.Object.transform.localPosition = Vector3.zero;

		}

		//--------------------
		//
		// セットアップ
		// 
		//--------------------
		public void SetUp() {
			// お金の更新
			this.UpdateMoney();

			// リリースチェック
			cManagementData md = ParamManager.ManagementData;

			// 錬成
			bool isDrillingReleased = !md.checkModuleRelease(eModuleRelease.No012);
			if (isDrillingReleased)
			{
				CSTransform.SetSafeActive(CSTransform.GetParent(m_DrillingButton.gameObject), false);

				// 錬成ボタンを2→3にしたので、分
				m_GouseiButton.transform.parent.localPosition = new Vector3(0.0f, -51.0f, 0);
				m_EvolButton.transform.parent.localPosition = new Vector3(0.0f, -75.0f, 0);
			}
		}

		//--------------------
		//
		// 進化バッジの表示
		// 
		//--------------------
		public void EvolBadge(bool active) {
			CSTransform.SetSafeActive(m_Indexer.getGameObject("EvolBadge"), active);
		}

		//--------------------
		//
		// お金の更新
		// 
		//--------------------
		public void UpdateMoney() {
			// Money is read once per call, so the label changes only when UpdateMoney is called
			// again, for example through SetUp.
			cPlayer p = GameManager.ParamManager.Player;

			cUtility.searchIndexAndSetupComponent<UILabel>(
				this.m_Indexer,
				"Money",
				delegate(UILabel label) {
					label.text = p.Money.ToString();
				}
			);

		}

		//--------------------
		//
		// Awake
		// 
		//--------------------
		public override void Awake() {

			m_Indexer        = this.Object.GetComponent<cMbUIControlIndexer>();
			m_GouseiButton   = m_Indexer.getUIController<cMbUIControlButton>("CompositeButton");
			m_EvolButton     = m_Indexer.getUIController<cMbUIControlButton>("EvolButton");
			m_DrillingButton = m_Indexer.getUIController<cMbUIControlButton>("DrillingButton");

			this.ShowInit();
		}

		//--------------------
		//
		// Start
		// 
		//--------------------
		public override void Start() {
			this.InitializeEnd();
		}

		//--------------------
		//
		// Update
		// 
		//--------------------
		public override void Update() {
			if( !this.IsInitialize ) {
				return;
			}

			if (IsPlaying) {
				return;
			}

			// ボタンを押したかチェック
			m_pressGousei   = (m_GouseiButton.State   == eBtnState.Release);
			m_pressEvol     = (m_EvolButton.State     == eBtnState.Release);
			// Only these three flags are written; m_InvestButton is never looked up here.
			m_pressDrilling = (m_DrillingButton.State == eBtnState.Release);
		}
	}
}
