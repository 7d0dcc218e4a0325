/*
 * Drives the frame shared by the unit growth detail screens. Create loads the base prefab onto the
 * UI_Over layer, and Awake resolves the return button, the menu button and the input blocker
 * through the indexer. Callers then poll BtnExit and BtnMenu each frame. A caller-supplied
 * predicate can veto the exit signal while a detail dialog is open, and ShowBtn, SetSimpleMode and
 * Block toggle what is visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using System;

namespace Samurai.App.Home {
	// ユニット成長詳細下地
	public class cPrefabControllerHomeUIUnitGrowthDetailBase : aPrefabController {
		public cPrefabControllerHomeUIUnitGrowthDetailBase(aSceneController parentScene) : base(parentScene) {
		}

		// ＭｂUI
		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_Exit = null;
		private cMbUIControlButton m_Menu = null;
		private GameObject m_ExiteObj = null;
		private GameObject m_MenuObj = null;
		private GameObject m_Blocker = null;

		// 初期化完了待ち
		public override void Awake() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_Menu = m_Indexer.getComponent<cMbUIControlButton>("BtMenu");
			m_Exit = m_Indexer.getComponent<cMbUIControlButton>("BtReturn");
			m_MenuObj = m_Indexer.getGameObject("BtMenuObj");
			m_ExiteObj = m_Indexer.getGameObject("BtReturn");
			m_Blocker = m_Indexer.getGameObject("Blocker");

			// The blocker starts hidden so input passes through until Block(true) is called.
			CSTransform.SetSafeActive(m_Blocker, false);

			ShowInit();
		}

		// Use this for initialization
		public override void Start() {
			InitializeEnd();
		}

		// Update is called once per frame
		public override void Update() {
			if(IsInitialize == false) return;

			if(IsPlaying == true) return;
		}

		public IEnumerator Create() {
			// ルートノードが無い場合、生成する
			if( cUtility.GetRoot(eLayer.UI_Over, true) == null ) {
				yield return cGameManager.StartCoroutine(cUtility.CreateRoot(eLayer.UI_Over));
			}

			cResourceManager resouceManager = ParentScene.ResourceManager;

			cAssetBundle assetBundle = null;

			// キャラ詳細下地
			assetBundle = resouceManager.Load("UI/Home/UIUnitGrowthDetailBase", false);
			// Yields one frame per check until the bundle finishes loading, and only then reads
			// its Object to instantiate it.
			while(assetBundle.IsLoading == true){
				yield return null;
			}
			resouceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI_Over, string.Empty);
			assetBundle.Unload(false);
		}

		public override void OnDestroy() {
			
		}

		public bool BtnExit {
			get{

				// コントローラーが存在しない場合は常にfalseを返す
				if(m_Exit == null) return false;

				// ボタンの状態がリリースなら真を返す
				// or 詳細ダイアログが表示されていたら真を返す
				if( (m_Exit.State == eBtnState.Release) || ( !GenericUI.IsGenericMenuShow && BackButton) ){
					if(!IsDetailDialog()) {
						return true;
					}
				}
					
				// なにはともあれ偽を返す
				return false;
			}
		}


		public bool BtnMenu {
			get {
				if (m_Menu == null) {
					return false;
				}

				if( m_Menu.State == eBtnState.Release ){
					return true;
				}

				return false;
			}
		}

		public void ShowBtn(bool show) {
			if(m_ExiteObj != null) {
				CSTransform.SetSafeActive(m_ExiteObj, show);
			}

			if(m_MenuObj != null) {
				CSTransform.SetSafeActive(m_MenuObj, show);
			}
		}

		// ============================================================
		public Func<bool> IsDetailDialogPhaseFunc { private get; set; }

		/// <summary>
		/// Returns false when no predicate has been set, so the exit check also works without one.
		/// </summary>
		public bool IsDetailDialog() {
			if(IsDetailDialogPhaseFunc != null && IsDetailDialogPhaseFunc()) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Simple mode hides only the menu button; the return button is left as it is.
		/// </summary>
		public void SetSimpleMode(bool isSimpleMode) {
			var showMenu = !isSimpleMode;

			if(m_MenuObj != null) {
				CSTransform.SetSafeActive(m_MenuObj, showMenu);
			}
		}

		public void Block(bool flag) {
			CSTransform.SetSafeActive(m_Blocker, flag);
		}
	}
}
