/*
 * Runs a confirmation dialog that shows up to SELECT_MAX (10) weapon thumbnails and a Yes/No
 * choice. Create builds the thumbnail pool and loads the dialog prefab, then puts every thumbnail
 * under its "Grid" object. SetUp fills the slots and picks the message text, and RepositionItem
 * then shows only the filled slots. Update turns the button states into the PressYes and PressNo
 * flags. ReleaseThumb frees the thumbnail atlases.
 */
namespace Samurai.App.Home {
	using System.Collections.Generic;
	using System.Collections;
	using UnityEngine;
	using Samurai.UI;
	using Samurai.App.Common;

	public class cPrefabControllerHomeUIFacilitySmithStreDialog : aPrefabController {
		private const int SELECT_MAX = 10;
		private const float MATERIALTHUMB_SCALE = 0.8f;

		List<cWeapon> m_MaterialList = new List<cWeapon>();
		cPrefabControllerCommonItemThumb[] m_MaterialIcon = new cPrefabControllerCommonItemThumb[SELECT_MAX];

		cMbUIControlIndexer m_Indexer;
		cMbUIControlButton m_YesButton;
		bool m_Yes;
		cMbUIControlButton m_NoButton;
		bool m_No;

		public cPrefabControllerHomeUIFacilitySmithStreDialog(aSceneController parentScene) : base(parentScene) {}

		public IEnumerator Create() {
			// Builds all SELECT_MAX thumbnails up front, so later calls only fill slots and never
			// create or destroy them.
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonItemThumb.createArray(
				this.ParentScene,
				m_MaterialIcon,
				eLayer.UI,
				MATERIALTHUMB_SCALE,
				0,
				true
			));

			cResourceManager rm = this.ParentScene.ResourceManager;
			cAssetBundle ab = null;

			ab = rm.Load("UI/Home/UIFacilitySmithStreDialog");
			while( ab.IsLoading ) { yield return null; }
			rm.InstantiatePrefabUI(ab.Object, this);
			ab.Unload(false);

			// m_Indexer is read right after instantiation, so Awake must already have assigned it
			// from the new prefab object.
			GameObject grid = m_Indexer.getGameObject("Grid");
			for (int i = 0; i < SELECT_MAX; i++) {
				AddChildPrefabController(m_MaterialIcon[i]);
				m_MaterialIcon[i].Object.transform.parent = grid.transform;
			}
		}

		public void SetUp(List<cWeapon> w_List) {
			// The list must hold at most SELECT_MAX weapons, because entry i fills thumbnail slot
			// i.
			m_MaterialList = w_List;

			this.SetItem();
			bool rare = false;
			// The rare message is chosen if any weapon reaches eRare.Precious1 or above; a single
			// such weapon among several common ones is enough.
			for(int i = 0 ; i < m_MaterialList.Count ; ++i){
				if(m_MaterialList[i].Rare >= eRare.Precious1){
					rare = true;
				}
			}

			cUtility.searchIndexAndSetupComponent<UILabel>(
				m_Indexer,
				"DlgText",
				(UILabel text) => {
					if(rare == true){
						text.text = Text.Get("SmithCompositeDlgMesRare");
					} else {
						text.text = Text.Get("SmithCompositeDlgMes");
					}
				}
			);
		}

		/// <summary>
		/// Call this after SetUp: with 3 materials, slots 0 to 2 are shown and slots 3 to 9 are
		/// hidden, and the grid then lays out only the visible ones.
		/// </summary>
		public void RepositionItem() {
			for (int i = 0; i < m_MaterialList.Count; i++) {
				m_MaterialIcon[i].Show();
			}

			for (int i = m_MaterialList.Count; i < SELECT_MAX; i++) {
				m_MaterialIcon[i].Hide();
			}

			m_Indexer.getGameObject("Grid").GetComponent<UIGrid>().Reposition();
		}

		void SetItem() {
			for (int i = 0; i < m_MaterialList.Count; i++) {
				m_MaterialIcon[i].setWeapon(m_MaterialList[i], false);
				m_MaterialIcon[i].setButtonMode(eBtnInputMode.NoInput);
				// Each atlas load is started and not awaited, so icons may appear a few frames
				// after the dialog.
				cGameManager.StartCoroutine(m_MaterialIcon[i].loadAtlas());
			}
		}

		public IEnumerator ReleaseThumb() {
			ArrayList corList = new ArrayList();
			// Releases atlases for all ten slots, including ones SetUp never filled.
			foreach(cPrefabControllerCommonItemThumb thumb in m_MaterialIcon) {
				cCoroutine.Pool(thumb.releaseAtlas(), corList, false);
			}
			while( cCoroutine.Run(corList, 50) ) {
				yield return null;
			}
		}

		public bool PressYes {
			get { return m_Yes; }
		}

		public bool PressNo {
			// BackButton also counts as No.
			get { return m_No || BackButton; }
		}

		public override void Awake() {
			m_childHideOff = true;

			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			m_YesButton      = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton       = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

			this.ShowInit();
		}

		public override void Start() {
			this.InitializeEnd();
		}

		public override void Update() {
			if( !this.IsInitialize ) {
				return;
			}

			if (IsPlaying) {
				return;
			}

			// ボタンを押したかチェック
			m_Yes = (m_YesButton.State == eBtnState.Release);
			m_No = (m_NoButton.State == eBtnState.Release);

			if (m_Yes)
				SoundManager.PlayVoice("npc_kaji_kakutei-k_0010_R");
		}
	}
}
