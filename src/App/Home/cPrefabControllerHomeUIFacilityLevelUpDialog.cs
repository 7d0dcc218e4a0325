/*
 * Shows a facility level-up message and blocks until the player closes it. Create loads and
 * instantiates the prefab, Awake caches the indexer and the Filter button, and Start marks
 * initialization done. Execute waits for that, fills the label through SetUp, plays the show
 * animation and waits for PressClose. It then plays the hide animation and waits for it to finish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityLevelUpDialog : aPrefabController
	{
		cMbUIControlIndexer m_Indexer = null;
		cMbUIControlButton m_Filter = null;
		
		
		public cPrefabControllerHomeUIFacilityLevelUpDialog( aSceneController parentScene ) : base( parentScene ){}
		
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager;
			
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityStoreLvUpDialog" );
			while( ab.IsLoading ){ yield return null; }
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI );
			ab.Unload( false );
		}
		
		
		/// <summary>
		/// Builds the text key from a facility prefix plus the level, so Store at level 3 reads
		/// "HomeFacilityLevelUpStore3". A facility outside the three cases returns before the label
		/// is touched.
		/// </summary>
		public void SetUp( int lv, eFacility type )
		{
			string text_key = string.Empty;
			switch( type )
			{
			case eFacility.Store:	text_key = "HomeFacilityLevelUpStore";	break;
			case eFacility.Market:	text_key = "HomeFacilityLevelUpMarket";	break;
			case eFacility.Smith:	text_key = "HomeFacilityLevelUpSmith";	break;
			default: break;
			}
			
			if( string.IsNullOrEmpty( text_key ) )
			{
				return;
			}
			
			cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "LevelUp_text", 
				delegate( UILabel text )
				{
					text.text = Text.Get( text_key + lv.ToString() );
				}
			);
		}
		
		
		public IEnumerator Execute( int lv, eFacility type )
		{
			while( !IsInitialize ){ yield return null; }
			
			SetUp( lv, type );
			
			yield return null;
			
			Show();
			while( IsPlaying ){ yield return null; }
			
			while( !PressClose )
			{
				yield return null;
			}
			
			Hide();
			while( IsPlaying ){ yield return null; }
		}
		
		
		public bool PressClose
		{
			// True on a frame where the Filter button reports Release or the base class's back
			// input is set, so tapping the filter area also closes the dialog.
			get{ return m_Filter.State == eBtnState.Release || BackButton; }
		}
		
		
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Filter = m_Indexer.getUIController<cMbUIControlButton>( "Filter" );
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
			if( !IsInitialize )
			{
				return;
			}
			
			if( IsPlaying )
			{
				return;
			}
		}
	}
}
