/*
 * Drives the shared multiplayer home overlay: menu, back and kunoichi buttons, a title or top
 * header, the continue-item count, and an optional quest field backdrop. create instantiates the
 * prefab on the UI_Over layer, and Awake binds the widgets and writes the continue-item count.
 * Update recomputes the press flags every frame without latching them. ChangeField swaps the quest
 * field child controller, and OnDestroy removes it.
 */
using UnityEngine;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;


namespace Samurai.App.Home {
	public class cPrefabControllerHomeUIMultiPlayCommon : aPrefabController {
		private GameObject m_TitleObject;
		private GameObject m_TitleTop;
		private GameObject m_KunoichiObject;
		private UILabel m_Title;
		private UILabel m_ContinueItem;
		private cMbUIControlButton m_MenuButton;
		private cMbUIControlButton m_BackButton;
		private cMbUIControlButton m_KunoichiButton;

		private bool m_MenuPress;
		private bool m_BackPress;
		private bool m_KunoichiPress;

		/// <summary>
		/// True after SetTitle(null); ShowTitle then shows the top header instead of the titled
		/// header.
		/// </summary>
		private bool m_IsTop;
		
		private cPrefabControllerHomeUIQuestField m_Field;
		
		public cPrefabControllerHomeUIMultiPlayCommon(aSceneController parentScene) : base(parentScene) {
		}

		/// <summary>
		/// Holds the value from the latest Update and is not cleared on read, so it stays true only
		/// for the frames in which the button reports Release.
		/// </summary>
		public bool MenuPress {
			get {
				return m_MenuPress;
			}
		}

		public bool BackPress {
			get {
				return m_BackPress;
			}
		}

		public bool KunoichiPress {
			get {
				return m_KunoichiPress;
			}
		}

		public string NextScene { get; set; }

		public eFieldType FieldType {
			get {
				return m_Field.ID;
			}
		}

		public void ShowField() {
			if (m_Field == null) {
				return;
			}
			m_Field.Show();
		}

		public void HideField() {
			if (m_Field == null) {
				return;
			}
			m_Field.Hide();
		}

        public System.Collections.IEnumerator create() {
            cResourceManager resourceMgr = ParentScene.ResourceManager;
            cAssetBundle assetBundle = resourceMgr.Load("UI/Home/UIMultiPlayCommon");
            while( assetBundle.IsLoading ) {
                yield return null;
            }
            resourceMgr.InstantiatePrefabUI(assetBundle.Object, this, eLayer.UI_Over);
            assetBundle.Unload();
        }

        public override void Awake() {
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_MenuButton = indexer.getComponent<cMbUIControlButton>("Menu");
			m_BackButton = indexer.getComponent<cMbUIControlButton>("Back");
			m_KunoichiButton = indexer.getComponent<cMbUIControlButton>("Kunoichi");
			m_Title = indexer.getComponent<UILabel>("Title/Label");
			m_ContinueItem = indexer.getComponent<UILabel>("ContinueItem/Num");
			m_TitleObject = indexer.getGameObject("Title");
			m_TitleTop = indexer.getGameObject("TitleTop");
			m_KunoichiObject = indexer.getGameObject("KunoichiButtonObj");
			// The count is read only here, so a later change to the player's continue items does
			// not show until the prefab is created again.
			SetContinueItem();
			ShowInit();
		}

        public override void Start() {
			InitializeEnd();
		}

        public override void Update() {
			if (!IsInitialize) {
				return;
			}
			if (IsPlaying) {
				return;
			}
			if (GenericUI != null) {
				// Menu and back count only while GenericUI exists and its generic menu is not
				// shown. Back also fires when BackButton is true.
				m_MenuPress = GenericUI.IsNotShowGenericMenu && (m_MenuButton.State == eBtnState.Release);
			    m_BackPress = GenericUI.IsNotShowGenericMenu && (m_BackButton.State == eBtnState.Release || BackButton);
			}
			// The kunoichi flag ignores the generic menu state and is updated only when its button
			// was found.
			if (m_KunoichiButton != null) {
				m_KunoichiPress = (m_KunoichiButton.State == eBtnState.Release);
			}
        }

		public void SetTitle( string title ) {
			m_IsTop = title == null;
			m_Title.text = title;
		}

		private void SetContinueItem() {
			int continueItemCount = GameManager.ParamManager.Player.MultiPlayContinueItem;
			m_ContinueItem.text = continueItemCount.ToString();
		}

		public void ShowTitle() {
	        // Exactly one of the two headers is active, chosen by the last SetTitle call.
	        CSTransform.SetSafeActive(m_TitleObject, !m_IsTop);
	        CSTransform.SetSafeActive(m_TitleTop, m_IsTop);
		}

		public void HideTitle() {
	        CSTransform.SetSafeActive(m_TitleObject, false);
	        CSTransform.SetSafeActive(m_TitleTop, false);
		}

		public void ShowKunoichiButton( bool flag ) {
	        CSTransform.SetSafeActive(m_KunoichiObject, flag);
		}

		public cMbUIControlButton MenuButtonControl {
			get {
				return m_MenuButton;
			}
		}

		public cMbUIControlButton BackButtonControl {
			get {
				return m_BackButton;
			}
		}

		/// <summary>
		/// Returns at once if the requested field is already shown. Otherwise it loads the new
		/// field first, then hides the old one, waits for its hide animation and destroys it.
		/// eFieldType.None only removes the current field. The new field is shown and added as a
		/// child only once it reports IsInitialize.
		/// </summary>
		public IEnumerator ChangeField( eFieldType id ) {
			if (m_Field != null && m_Field.ID == id) {
				yield break;
			}
			cPrefabControllerHomeUIQuestField p = null;
			if (id != eFieldType.None) {
				p = new cPrefabControllerHomeUIQuestField(ParentScene);
				yield return cGameManager.StartCoroutine( p.create( id ) );
			}
			if (m_Field != null) {
				RemoveChildPrefabController( m_Field );
				m_Field.Hide();
				while ( m_Field.IsPlaying ) {
					yield return null;
				}
				m_Field.Destroy( true );
				m_Field = null;
			}
			m_Field = p;
			if (m_Field == null) {
				yield break;
			}
			while ( !m_Field.IsInitialize ) {
				yield return null;
			}
			m_Field.Show();
			AddChildPrefabController( m_Field );
		}

        public override void OnDestroy() {
			// Removes the field from the children before destroying it, as ChangeField does.
			if (m_Field == null) {
			    return;
	    	}
	    	RemoveChildPrefabController( m_Field );
	    	m_Field.Destroy( true );
	    	m_Field = null;
        }
	}
}
