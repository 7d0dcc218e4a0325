/*
 * Fills one bonus row. setData stores the bonus's item data and the samurai, writes the title and
 * info labels, and starts LoadIcon, which loads the item's thumbnail atlas and puts its thumbnail
 * sprite on the row. m_LoadingThum makes a new load wait for one already in progress, and m_Thumb
 * records the item whose atlas finished loading so that ReleaseIcon releases only that atlas.
 */
using System;
using System.Collections;

using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App
{
	namespace Home
	{
		public class cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem : aPrefabController
		{
			private iItemData m_Item;
			private iItemData m_Thumb;
			private bool m_LoadingThum;

			private cMbUIControlIndexer m_Indexer;
			
			private cSamurai m_Samurai;

			public cPrefabControllerHomeUIFacilityTrainingResultGetBonusItem( aSceneController parentScene ) : base( parentScene ){}

			public override void Awake()
			{
				m_Indexer = Object.GetComponent<cMbUIControlIndexer>();

				ShowInit();
			}

			public override void Start()
			{
				InitializeEnd();
			}

			public override void Update()
			{
				// まだ初期化中。
				if ( !IsInitialize )
					return;
							
				// まだ遷移中。
				if ( IsPlaying )
					return;
			}
			
			public void setData(cItem itm, cSamurai sam, eTraining tra)
			{
				m_Item = itm.ItemData;
				m_Samurai = sam;
				cGameManager.StartCoroutine( LoadIcon() );
				
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Title",( UILabel lav )=>{
					lav.text = string.Format( itm.Name );
				} );
				
				cUtility.searchIndexAndSetupComponent<UILabel>( m_Indexer, "Info",( UILabel lav )=>{
					// The info text is formatted with the samurai's name and with the training
					// course as an integer.
					lav.text = string.Format(Text.Get("HomeTrainingGetBonusInfo"), m_Samurai.Name, (int)tra);
				} );
			}

			private IEnumerator LoadIcon()
			{
				// Waits for any load already in progress before releasing and replacing the
				// current thumbnail.
				while ( m_LoadingThum )
					yield return null;

				ReleaseIcon();

				if ( m_Item != null ) {
					m_LoadingThum = true;
					
					yield return cGameManager.StartCoroutine( m_Item.loadThumbAtlas(false) );
					
					cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "Thumb",delegate(UISprite spr){
							spr.atlas = m_Item.getThumbAtlas();
							spr.spriteName = "thumbnail";
						});
						
					m_LoadingThum = false;
					// Recorded only after loading has finished, so ReleaseIcon never releases an
					// atlas that is still loading.
					m_Thumb = m_Item;
				}
			}
			
			private void ReleaseIcon()
			{
				if ( m_Thumb != null ) {
					m_Thumb.releaseThumbAtlas();
					m_Thumb = null;
				}
			}
		}

	} // namespace Home
} // namespace Samurai.App
