/*
 * Builds the pharmacy character panel in two loads. The character prefab goes into an empty child
 * controller, then the panel itself is instantiated. Finally the character is moved under the
 * panel's "Chara" node and placed at its origin.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Battle;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacyChara : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null ;
		cPrefabControllerEmpty		m_UIChara = null ;

		public cPrefabControllerHomeUIFacilityPharmacyChara( aSceneController parentScene )
			: base ( parentScene )
		{
		}
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager ;

			m_UIChara = new cPrefabControllerEmpty( this.ParentScene );
			cAssetBundle ab = rm.Load( "UI/Home/UIPharmacyChara", false );
			while( ab.IsLoading )
			{
				yield return null ;
			}
			rm.InstantiatePrefabUI( ab.Object, m_UIChara, eLayer.UI, string.Empty );
			ab.Unload( false ) ;

			// The panel is loaded second because the "Chara" lookup below needs m_Indexer, which
			// Awake sets from this panel's object.
			ab = rm.Load( "UI/Home/UIFacilityPharmacyChara", false ) ;
			while( ab.IsLoading )
			{
				yield return null ;
			}
			
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false ) ;

			AddChildPrefabController( m_UIChara );
			m_UIChara.Object.transform.parent = m_Indexer.getGameObject( "Chara" ).transform;
			// Zeroing localPosition after reparenting puts the character exactly on the "Chara"
			// anchor.
			m_UIChara.Object.transform.localPosition = Vector3.zero;
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			ShowInit() ;
		}

		public override void Start()
		{
			InitializeEnd() ;
		}

		public override void Update()
		{
			if( IsInitialize == false )
			{
				return ;
			}

			if( IsPlaying == true )
			{
				return ;
			}
		}
	}
}
