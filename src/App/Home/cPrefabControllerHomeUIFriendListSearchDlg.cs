/*
 * Runs the friend-search dialog. It shows the player's own ID, exposes the typed ID, and reports
 * Copy and Search presses through polled methods. Awake disables the Search button, and Update
 * re-enables it only when the input field loses focus with non-empty text. SetUp uses the indexer,
 * so it should be called after Awake.
 */
using System;
using System.Collections;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;



namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFriendListSearchDlg : aPrefabController
	{
		cMbUIControlIndexer		m_Indexer = null;

		cMbUIControlButton		m_CopyButton = null;
		bool					m_pressCopy = false;

        cMbUIControlButton		m_SearchButton = null;
        bool					m_pressSearch = false;

		UIInput					m_UIInput = null;
		/// <summary>
		/// True from the frame the input gains focus until the frame it loses it; that transition
		/// is when the Search button is re-evaluated.
		/// </summary>
		bool					m_isEdit = false;
		public cPrefabControllerHomeUIFriendListSearchDlg( aSceneController parentScene ):base( parentScene ){}

		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFriendListSearchDlg");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );

			ab.Unload(false);
		}

		public void SetUp()
		{
			cPlayer p = GameManager.ParamManager.Player;
            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "PlayerID", (UILabel lbl) =>
            {
                lbl.text = p.ID.ToString();
            }
            );
		}

		public string GetInputID()
		{
			// Returns the raw input text; no trimming or format check is done here.
			return m_UIInput.value;
		}

		public bool PressCopy()
		{
			return m_pressCopy;
		}

		public bool PressSearch()
		{
			return m_pressSearch;
		}

		//======================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_CopyButton = m_Indexer.getUIController<cMbUIControlButton>("CopyButton");
            m_SearchButton = m_Indexer.getUIController<cMbUIControlButton>("SearchButton");
			m_UIInput = m_Indexer.getComponent<UIInput>("InputValue");

			// Search starts disabled so an empty ID cannot be submitted before anything is typed.
			m_SearchButton.Mode = eBtnInputMode.Disable;

			ShowInit();
		}
		//======================================
		public override void Start()
		{
			InitializeEnd();
		}
		//======================================
		public override void Update()
		{
			if( !IsInitialize )	return;
			if( IsPlaying)	return;

			if(m_CopyButton.State == eBtnState.Release)	m_pressCopy = true;
			if(m_CopyButton.State == eBtnState.None)		m_pressCopy = false;

			if(m_SearchButton.State == eBtnState.Release)	m_pressSearch = true;
			if(m_SearchButton.State == eBtnState.None)		m_pressSearch = false;

			if(!m_isEdit && m_UIInput.isSelected)	m_isEdit = true;
			// Evaluated only on focus loss, so the button state does not change while typing;
			// clearing the field and leaving it disables Search again.
			if(m_isEdit && !m_UIInput.isSelected)
			{
				if(m_UIInput.value == string.Empty)	m_SearchButton.Mode = eBtnInputMode.Disable;
				else								m_SearchButton.Mode = eBtnInputMode.Enable;

				m_isEdit = false;
			}

		}
	}
}
