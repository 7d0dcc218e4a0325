/*
 * Shows one auto-sell row: the item's count, its total sell value and its thumbnail. SetItem is a
 * coroutine that fills the labels, waits for the thumbnail atlas to load, then shows it. OnDestroy
 * releases that atlas.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.HomeMain
{
	public class cMbHomeMainUIGenericAutoSellGridItem : aMb
	{
		[SerializeField] private UILabel m_ItemTitle;
		[SerializeField] private UILabel m_TotalGetMoney;
		[SerializeField] private UISprite m_ItemIconBase;

		private iItemData m_Data;

		public IEnumerator SetItem( cItem item, aSceneController ParentScene )
		{
			m_ItemTitle.text = "×" + item.Count;
			// Total is count × sell price, e.g. 5 × 20 shows "100" followed by the currency text.
			m_TotalGetMoney.text = ( item.Count * item.SellPrice ) + Text.Get( "GenericAutoSellResultZenyExt" );

			m_Data = item.ItemData;
			yield return m_Data.loadThumbAtlas( false );

			m_ItemIconBase.atlas = m_Data.getThumbAtlas();
			m_ItemIconBase.spriteName = "thumbnail";
		}

		private void Release()
		{
			// m_Data is null when SetItem never reached the atlas load, so there is nothing to
			// release.
			if ( m_Data == null )
			{
				return;
			}
			m_Data.releaseThumbAtlas();
		}

		public override void OnDestroy()
		{
			Release();
			base.OnDestroy();
		}
	}
}
