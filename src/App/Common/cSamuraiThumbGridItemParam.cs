/*
 * Holds the per-item data that a samurai thumbnail grid item applies to its thumbnail. The nested
 * comparer orders these items by delegating to a samurai sort manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Common
{
	public class cSamuraiThumbGridItemParam
	{
		public cSamurai Samurai;
		/// <summary>
		/// For samurai with materials, the grid item treats any value above 0 as material-checked
		/// and passes the value on. Otherwise the value goes straight to the normal check.
		/// </summary>
		public int Check = 0;
		/// <summary>
		/// When set, a samurai without materials has its star rarity hidden and shows the intimacy
		/// gauge for this kunoichi.
		/// </summary>
		public cKunoichi Kunoichi = null;
		public eBtnInputMode ButtonMode = eBtnInputMode.Enable;
		public eSamuraiThumbType Type = eSamuraiThumbType.Full;

		public cSamuraiThumbGridItemParam(cSamurai sam = null)
		{
			Samurai = sam;
		}

		public class cComparer : System.Collections.IComparer
		{
			private Samurai.App.Home.cSamuraiSortManager m_Sort = null;

			public cComparer(Samurai.App.Home.cSamuraiSortManager sort)
			{
				m_Sort = sort;
			}

			/// <summary>
			/// Both arguments must be this item type, or the cast throws. Ordering comes entirely
			/// from the sort manager applied to the two samurai.
			/// </summary>
			int System.Collections.IComparer.Compare(object x, object y)
			{
				cSamuraiThumbGridItemParam p_x = (cSamuraiThumbGridItemParam)x;
				cSamuraiThumbGridItemParam p_y = (cSamuraiThumbGridItemParam)y;

				return m_Sort.Compare(p_x.Samurai, p_y.Samurai);
			}
		}

	}
}
