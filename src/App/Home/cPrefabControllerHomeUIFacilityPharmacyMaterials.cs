/*
 * Shows a recipe's required materials. SetMaterials counts the filled slots, activates the
 * matching layout for 1 to 4 materials and fills the need and owned labels. LoadIcon then fills
 * the thumbnails, and Init hides every layout, frees the atlases and empties the material list.
 * Because the list's count also picks the layout path in LoadIcon, Init is what resets it before
 * the next SetMaterials.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacyMaterials : aPrefabController
	{
		private List< cItem > m_Material = new List< cItem >() ;

		public cPrefabControllerHomeUIFacilityPharmacyMaterials( aSceneController parentScene )
			: base ( parentScene ){ }
		
		public IEnumerator Create()
		{
			cResourceManager rm = ParentScene.ResourceManager ;

			cAssetBundle ab = rm.Load( "UI/Home/UIFacilityPharmacyMaterials", false ) ;
			while( ab.IsLoading )
			{
				yield return null ;
			}

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty ) ;
			ab.Unload( false ) ;
		}

		//========================================

		public void SetMaterials( cCompositeMaterials materials )
		{
			int matCnt = 0 ;
			// Four slots are checked, and the count of filled ones picks the layout.
			for( int i = 0 ; i < 4 ; ++i )
			{
				if( materials.getItem(i) != eMaterialItem.Null )
				{
					++matCnt ;
				}
			}
			
			// With no materials, nothing is shown and m_Material is left unchanged.
			if( matCnt <= 0 || matCnt > 4 )
			{
				return ;
			}
			else
			{
				// Example: three materials select "Center/3Material", and slot 1's labels sit
				// under "Center/3Material/Thumbnail1/Num/srash".
				string target = "Center/" + matCnt + "Material" ;
				GameObject materialsList = SearchObjectFromName( target ) ;
				CSTransform.SetSafeActive( materialsList, true ) ;
				// Slots are read by index from 0 to matCnt-1, so the filled slots are expected to
				// come first.
				for( int i = 0 ; i < matCnt ; ++i )
				{
					cItem item = new cItem( eItemCategory.Material, (uint)materials.getItem(i) ) ;
					m_Material.Add( item ) ;
					
					string path = target + "/Thumbnail" + i + "/Num/srash" ;
					int needNum = materials.getCount( i ) ;

					GameObject num = SearchObjectFromName( path + "/need" ) ;
					num.GetComponent<UILabel>().text = needNum.ToString() ;
					
					num = SearchObjectFromName( path + "/possession" ) ;
					cItem mat = GameManager.ParamManager.Player.ItemList.find( materials.getItem(i) ) ;
					if( mat == null )
					{	//	材料がもっていないときは0にする
						num.GetComponent<UILabel>().text = "0" ;
						num.GetComponent<UILabel>().color = Color.red ;
					}
					else
					{
						num.GetComponent<UILabel>().text = mat.Count.ToString();
						// Example: need 3 with 3 owned shows white; with 2 owned it shows red.
						if( mat.Count < needNum )
						{	//	足りないので赤色
							num.GetComponent<UILabel>().color = Color.red ;
						}
						else
						{	//	余っているので白色
							num.GetComponent<UILabel>().color = Color.white ;
						}
					}
				}
			}
		}

		public IEnumerator LoadIcon()
		{
			// The path is rebuilt from the list count, which matches the layout chosen by
			// SetMaterials only while the list holds the result of a single call.
			string pass = "Center/" + m_Material.Count + "Material/Thumbnail" ;
			for( int i = 0 ; i < m_Material.Count; ++i )
			{
				if( m_Material[i] != null )
				{
					// Each atlas load is awaited before its sprite is set, so the icons fill in
					// one at a time.
					yield return cGameManager.StartCoroutine( m_Material[i].ItemData.loadThumbAtlas( false ) );

					UISprite icon = SearchObjectFromName( pass + i + "/icon" ).GetComponent< UISprite >() ;
					icon.atlas = m_Material[i].ItemData.getThumbAtlas();
					icon.spriteName = "thumbnail";
				}
			}
		}

		public void ReleaseIcon()
		{
			for( int i = 0 ; i < m_Material.Count; ++i )
			{
				if( m_Material[i] != null )
				{
					m_Material[i].ItemData.releaseThumbAtlas();
				}
			}
		}

		public void Init()
		{
			for( int i = 1 ; i < 5 ; ++i )
			{
				string target = "Center/" + i + "Material" ;
				GameObject materialsList = SearchObjectFromName( target ) ;
				CSTransform.SetSafeActive( materialsList, false ) ;
			}
			// Released before Clear, because freeing the atlases needs the item references.
			ReleaseIcon();
			m_Material.Clear();
		}

		//----------------------------------------
		//----------------------------------------

		public override void Awake()
		{
			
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
