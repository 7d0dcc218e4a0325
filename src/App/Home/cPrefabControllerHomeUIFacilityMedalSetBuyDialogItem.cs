/*
 * Builds the item rows of a medal-set purchase dialog, each showing a name and a thumbnail.
 * createArray loads the row prefab once and instantiates it for each array element. Create then
 * sets the name and attaches a thumbnail controller under the row's Thumbnail node.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem : aPrefabController
	{
		cPrefabControllerCommonItemThumb m_UIThumb = null;
		cMbUIControlIndexer m_Indexer = null;
		UILabel m_Name = null;
		
		public cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem( aSceneController parentScene ) : base( parentScene ){}
		
		/// <summary>
		/// A null or empty array ends the coroutine before anything is loaded.
		/// </summary>
		public static IEnumerator createArray( aSceneController parentScene, cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem[] array )
		{
			if( array == null )
			{
				yield break;
			}
			if( array.Length == 0 )
			{
				yield break;
			}
			
			cResourceManager rm = parentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityMedalSetBuyDialogItem" );
			while( ab.IsLoading ){ yield return null; }
			
			for( int i=0; i<array.Length; ++i )
			{
				array[i] = new cPrefabControllerHomeUIFacilityMedalSetBuyDialogItem( parentScene );
				rm.InstantiatePrefabUI( ab.Object, array[i], eLayer.UI );
			}
			
			ab.Unload( false );
		}
		
		
		public void Create( cPrefabControllerCommonItemThumb thumb, string name )
		{
			// Relies on m_Name and m_Indexer, both set in Awake.
			m_Name.text = name;
			m_UIThumb = thumb;
			
			GameObject thumbnail = m_Indexer.getGameObject( "Thumbnail" );
			
			AddChildPrefabController( m_UIThumb );
			// Zero position and unit scale place the thumbnail exactly on the Thumbnail node,
			// whatever transform it had before.
			m_UIThumb.Object.transform.parent     = thumbnail.transform;
			m_UIThumb.Object.transform.localPosition = Vector3.zero;
			m_UIThumb.Object.transform.localScale    = Vector3.one;
		}
		
		public override void Awake()
		{
			m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
			m_Name	  = m_Indexer.getComponent<UILabel>( "Name" );
			
			this.ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		public override void Update()
		{
		}
	}
}
