/*
 * Wraps the overlay prefab of the unit growth detail screen. Create loads it onto the UI_Over
 * layer, and Awake looks up its horizontal swipe area, the centering grid and the page scroll
 * through the indexer. Three getters hand these parts to the owner, and Update does no work of its
 * own.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.UICommon;

namespace Samurai.App.Home {
	// ユニット成長詳細オーバー
	public class cPrefabControllerHomeUIUnitGrowthDetailOver : aPrefabController {
		public cPrefabControllerHomeUIUnitGrowthDetailOver(aSceneController parentScene) : base(parentScene) {
		}


		// <summary>ＵＩ管理者</summary>
		private cMbUIControlIndexer m_Indexer = null;

		private UICenterOnChild m_Center = null;
		private cMbUIControlSwipe m_SwipeHorizontal = null;
		private cMbUIPageScroll m_mbPageScroll = null;
		
		// 初期化完了待ち
		public override void Awake() {
			this.initReference();

			ShowInit();
		}

		private void initReference() {
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_Center = m_Indexer.getComponent<UICenterOnChild>("Grid");
			m_SwipeHorizontal = m_Indexer.getComponent<cMbUIControlSwipe>("SwipeHorizontal");
			m_mbPageScroll = m_Indexer.getComponent<cMbUIPageScroll>("mbPageScroll");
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
			cResourceManager resouceManager = ParentScene.ResourceManager;

			cAssetBundle assetBundle = null;

			// キャラ詳細オーバー
			assetBundle = resouceManager.Load("UI/Home/UIUnitGrowthDetailOver", false);
			// Yields each frame until the bundle is loaded, then instantiates it and releases the
			// bundle.
			while(assetBundle.IsLoading == true){
				yield return null;
			}
			resouceManager.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI_Over, string.Empty);
			assetBundle.Unload(false);
		}

		/// <summary>
		/// These stay null until Awake has run on the instantiated prefab.
		/// </summary>
		public cMbUIControlSwipe SwipeHorizontal {get{ return m_SwipeHorizontal; } }
		public UICenterOnChild CenterOnChild {get{ return m_Center; } }
		public cMbUIPageScroll PageScroll {get{ return m_mbPageScroll; } }

	}
}
