/*
 * Grid cell for the disassembly screen that shows an item's thumbnail and a name-and-count label.
 * SetItem rebuilds the thumbnail: it frees any previous one, creates and loads a new one under the
 * icon base, and only then stores it, so Show waits until that point. OnDestroy frees the
 * thumbnail's atlas and object.
 */
using System.Collections;
using UnityEngine;

using Samurai.UI;
using CommonThumb = Samurai.App.Common.iPrefabControllerCommonThumb;
using CommonItemThumb = Samurai.App.Common.cPrefabControllerCommonItemThumb;

namespace Samurai.App.Home
{

	//////////////////////////////////////////////////////////////////////////
	// スタート：　ゲーム専用のコード              　　　                                                   
	//////////////////////////////////////////////////////////////////////////

	/**
	 * HOMEゲーム専用：　分解武器グリッドアイテム.
	 */
	public class cMbHomeUIUnitSamuraiDisassemblyGridItem : aMb
	{
		[SerializeField]private UILabel m_ItemTitle;
		[SerializeField]private GameObject m_ItemIconBase;

		private CommonThumb m_Thumb;
		public IEnumerator SetItem( Samurai.App.Common.cItem item, aSceneController ParentScene )
		{
			// Freeing first keeps at most one thumbnail per cell when SetItem is called again.
			yield return Release();
			var thumb	= new CommonItemThumb( ParentScene );
			yield return thumb.create( eLayer.UI_Over, 1 );
			thumb.enableButton( false, false );
			thumb.setItem( item, Samurai.App.Common.eItemThumbType.None );
			yield return thumb.loadAtlas();
			CSTransform.SetParentAndResetTransform( thumb.Object, m_ItemIconBase );
			thumb.Show();

			m_Thumb	= thumb;
		}
		public void Set( string name, uint count )
		{
			// Example: name A with count 3 gives A×3.
			m_ItemTitle.text	= name + "×" + count.ToString();
		}
		public IEnumerator Show()
		{
			// Polls once per frame until SetItem has finished, so a caller may start Show before
			// the thumbnail exists.
			while( null == m_Thumb )
			{
				yield return null;
			}
			m_Thumb.Show();
		}
		private IEnumerator Release()
		{
			if( null == m_Thumb )
			{
				yield break;
			}
			yield return m_Thumb.releaseAtlas();
			m_Thumb.Destroy( true );
			m_Thumb	= null;

		}
		public override void OnDestroy()
		{
			// Runs Release through cGameManager instead of on this component, which is being
			// destroyed.
			cGameManager.StartCoroutine( Release() );
			base.OnDestroy();
		}
	}
}
