/*
 * Shows one reward slot: a shared thumbnail controller placed under m_ThumbParent, a count label,
 * and a background sprite whose width gives the slot width. The grid row calls SetThumb once, then
 * SetItem and SetCount for each mission, then AdjustItemSize, and reads ItemWidth for layout.
 * ApplyThumb later shows the thumbnail and binds the stored item.
 */
using System;
using Samurai.App.Common;
using Samurai.UI;
using UnityEngine;

namespace Samurai.App.Home
{
	public class cMbHomeMainUIGenericMissionItemThumb : aMb
	{
		[SerializeField] private GameObject m_ThumbParent;
		[SerializeField] private UILabel m_Count;
		[SerializeField] private UISprite m_Bg;

        public int ItemWidth { get { return this.m_Bg.width; } }

        public cPrefabControllerCommonItemThumb Thumb { get; private set; }
		
        public void SetThumb( cPrefabControllerCommonItemThumb obj )
		{
			this.Thumb = obj;

            if (obj == null)
            {
                return;
            }

			// Turns off the thumbnail's own button input, moves it under the slot's parent, and
			// resets its local position and scale.
			obj.setButtonMode( eBtnInputMode.NoInput );
			obj.Object.transform.parent = m_ThumbParent.transform;
			obj.Object.transform.localPosition = Vector3.zero;
			obj.Object.transform.localScale = Vector3.one;

        }

		public void SetCount(Int32 count, eItemCategory category)
		{
			m_Count.text = string.Empty;
			// Items that aren't counted numerically get a "×" prefix: count 3 shows "×3", a
			// numerical category shows "3".
			if ( !cItem.checkNumerical( category ) ) m_Count.text += "×";
			m_Count.text += count.ToString();
		}
		
        private readonly Int32 MAX_WIDTH = 174;
        private readonly Int32 MAX_WIDTH_COUNT = 102;

		private cItem m_Item;

		public void SetItem( cItem item )
		{
			this.m_Item = item;
			if ( this.Thumb != null )
			{
				// The thumbnail is bound at once only if it is empty or already shows this item.
				// Otherwise it is hidden until ApplyThumb binds the stored item.
				if ( this.Thumb.Item == null || this.Thumb.Item == item )
				{
					this.Thumb.setItem( item, eItemThumbType.Simple );
				}
				else
				{
					CSTransform.SetSafeActive( this.Thumb.Object, false );
				}
			}
		}

		public void ApplyThumb()
		{
			if ( this.Thumb != null )
			{
				CSTransform.SetSafeActive( this.Thumb.Object, true );
				this.Thumb.setItem( this.m_Item, eItemThumbType.Simple );
			}
		}

        public void AdjustItemSize()
        {
            // 個数に合わせてサイズ調整
            Int32 count_width = m_Count.width;
            // The background grows with the label: bg = 174 − (102 − label width). A 40-wide label
            // gives 174 − 62 = 112, and a 102-wide label gives the full 174.
            Int32 bg_width = MAX_WIDTH - (MAX_WIDTH_COUNT - count_width);
            m_Bg.width = bg_width;
        }
	}
}
