/*
 * Builds the evolve confirmation dialog. It shows up to five required material samurai as
 * thumbnails with the player's owned count for each, plus a message that changes when any material
 * is SR or higher. Create makes the five thumbnails first, then loads the dialog prefab and adds
 * them to its "Grid". SetUp fills each slot from the base samurai's RarityUpFeedId, loading
 * atlases for used slots and hiding empty ones. RepositionItem re-lays both grids around the
 * visible slots, and ReleaseThumb unloads the thumbnail atlases. Yes and No results are polled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	/// <summary>
	/// 合成：進化値
	/// </summary>
    public class cPrefabControllerHomeUIFusionEvolveConfirmDlg : aPrefabController
    {
		cMbUIControlIndexer		m_Indexer = null;

		cMbUIControlButton		m_YesButton = null;
		bool					m_Yes = false;
		/// <summary>
		/// Unlike the latched flags in the friend dialogs, Update reassigns these every frame, so
		/// they are true only on frames the button reports Release.
		/// </summary>
		public bool PressYes{ get { return m_Yes; } }

		cMbUIControlButton		m_NoButton = null;
		bool					m_No = false;
		public bool PressNo{ get { return m_No || BackButton; } }


		cSamurai				m_BaseSamurai = null;

        UILabel                 m_MainText;


		/// <summary>
		/// Parallel per-slot arrays indexed 0 to MATERIALS_MAX - 1; a null material means that slot
		/// is empty.
		/// </summary>
		cSamurai[]				m_Material = new cSamurai[MATERIALS_MAX];

		cPrefabControllerCommonSamuraiThumb[]	m_MaterialIcon = new cPrefabControllerCommonSamuraiThumb[MATERIALS_MAX];

		GameObject[]			m_Possession = new GameObject[MATERIALS_MAX];
		UILabel[]				m_PossessionNum = new UILabel[MATERIALS_MAX];


		/// <summary>
		/// Sizes every slot array and loop. Awake expects nodes named Possession0 to Possession4
		/// and PossessionNum0 to PossessionNum4.
		/// </summary>
		const int MATERIALS_MAX = 5;
		const float THUMB_SCALE = 0.75f;


		public cPrefabControllerHomeUIFusionEvolveConfirmDlg( aSceneController parentScene ):base( parentScene ){}

		//======================================
		public IEnumerator Create()
		{
			// Thumbnails are created before the dialog prefab because they are attached to its
			// Grid right after instantiation, which reads m_Indexer set by Awake.
			yield return cGameManager.StartCoroutine( cPrefabControllerCommonSamuraiThumb.createArray( ParentScene, m_MaterialIcon, eLayer.UI, THUMB_SCALE, true ) );

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load("UI/Home/UIFusionEvolveConfirmDlg");
			while(ab.IsLoading){
				yield return null;
			}
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload(false);

			UIGrid grid = m_Indexer.getComponent<UIGrid>( "Grid" );
			for(int i = 0; i < MATERIALS_MAX; i++){
				AddChildPrefabController( m_MaterialIcon[i] );
				grid.AddChild( m_MaterialIcon[i].Object.transform );
				m_MaterialIcon[i].Object.transform.localPosition = Vector3.zero;
			}
		}

		//======================================
		public IEnumerator SetUp( cSamurai sam )
		{
			m_BaseSamurai = sam;

			bool israre = false;

			for(int i = 0; i < MATERIALS_MAX; i++){
				// eSamurai.INVALID in a slot means the evolution needs no material there.
				eSamurai upmat = m_BaseSamurai.Data.RarityUpFeedId[i];

                // The owned count is written for every slot, including empty ones.
                SetPossession(i,upmat);

				if(upmat != eSamurai.INVALID){
					cSamuraiData dat = ParamManager.getSamuraiData( upmat );

					// One SR-or-higher material is enough to switch the main text from
					// HomeSynthConfirm03 to HomeSynthConfirm04.
					if(dat.Rare >= eRare.SR)	israre = true;
					
					cSamurai material = new cSamurai( dat, 0 );
					m_Material[i] = material;
					m_MaterialIcon[i].setSamurai( m_Material[i], eSamuraiThumbType.Simple );
					m_MaterialIcon[i].setButtonMode( eBtnInputMode.NoInput );

					if(m_Material[i] != null)	yield return cGameManager.StartCoroutine( m_MaterialIcon[i].loadAtlas() );

					m_MaterialIcon[i].Show( 0.0f );
				}else{
					m_Material[i] = null;
					CSTransform.SetSafeActive( m_MaterialIcon[i].Object, false );
				}
			}

			m_MainText.text = israre ? Text.Get("HomeSynthConfirm04") : Text.Get("HomeSynthConfirm03");
		}

        public void SetPossession(int index, eSamurai up)
        {
            List<cSamurai> samurailist = ParamManager.Player.SamuraiList;

            int count = 0;
            // Sums Count over every owned entry with the matching ID, e.g. two entries holding 3
            // and 2 give 5.
            foreach(cSamurai sam in samurailist)
            {
                if(sam.ID == up)
                {
                    count += sam.Count;
                }
            }

            string mes = "CommonPossessionFormatSimple";
            m_PossessionNum[index].text = string.Format(Text.Get(mes), count);
        }

		/// <summary>
		/// Empty or INVALID slots hide both the thumbnail and the possession counter, and filled
		/// slots show both; each grid is then repositioned so hidden slots leave no gaps.
		/// </summary>
		public void RepositionItem()
		{
			for( int i=0; i < MATERIALS_MAX; i++ ) {
				if(m_Material[i] == null) {
					CSTransform.SetSafeActive( m_MaterialIcon[i].Object, false );
					CSTransform.SetSafeActive( m_Possession[i], false );
				}else if(m_Material[i].ID == eSamurai.INVALID) {
					CSTransform.SetSafeActive( m_MaterialIcon[i].Object, false );
					CSTransform.SetSafeActive( m_Possession[i], false );
				}else{
					CSTransform.SetSafeActive( m_MaterialIcon[i].Object, true );
					CSTransform.SetSafeActive( m_Possession[i], true );
				}
			}

			GameObject gb = m_Indexer.getGameObject("PossessionGrid");
			UIGrid grid = gb.GetComponent<UIGrid>();
			grid.Reposition();

			gb = m_Indexer.getGameObject("Grid");
			grid = gb.GetComponent<UIGrid>();
			grid.Reposition();
		}

		//======================================
		public IEnumerator ReleaseThumb()
		{
			// All atlas releases are started together, and the loop below waits on each in turn.
			for( int i=0; i < m_Material.Length; i++ ){
				cGameManager.StartCoroutine( m_MaterialIcon[i].releaseAtlas() );
			}
			yield return null;

			// アンロード完了まで待つ
			for( int i=0; i < m_Material.Length; i++ ){
				while( m_MaterialIcon[i].checkState(cPrefabControllerCommonSamuraiThumb.eMode.release) ){
					yield return null;
				}
			}
		}

		//======================================
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

			m_YesButton = m_Indexer.getUIController<cMbUIControlButton>("YesButton");
			m_NoButton = m_Indexer.getUIController<cMbUIControlButton>("NoButton");

			for( int i=0; i<m_Possession.Length; ++i)
			{
				m_Possession[i] = m_Indexer.getGameObject("Possession"+i);
				m_PossessionNum[i] = m_Indexer.getComponent<UILabel>("PossessionNum"+i);
			}

            m_MainText = m_Indexer.getComponent<UILabel>("MainText");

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

			m_Yes = m_YesButton.State == eBtnState.Release;

			m_No = m_NoButton.State == eBtnState.Release;
		}

    }
}
