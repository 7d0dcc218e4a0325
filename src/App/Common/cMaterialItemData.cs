/*
 * Holds one material item's record, filled by load from a binary reader and text lookups, and
 * supplies the bundle names, thumbnail grouping, category and sort number the base item class asks
 * for. The flavor text falls back to a shared key when the item's own key has no text.
 */
using System;
using UnityEngine;

namespace Samurai.App.Common
{
	public class cMaterialItemData : iItemData
	{
		public cMaterialItemData() : base( "MaterialItem" )
		{}
		
		/// <summary>
		/// Returned as IDMaxThumb, the thumbnail ID limit.
		/// </summary>
		public static int Count = 501;

        protected override string IDtoString
        {
            get { return this.ID.ToString(); }
        }

        protected override string AssetBundleName
        {
            // Groups IDs by tens, so ID 137 becomes 130 and gives "No130".
            get { return String.Format("No{0:000}", (int)this.ID / 10 * 10); }
        }

        protected override string ThumbAssetBundleName
        {
            // Groups thumbnails by ThumbFrac (100), so ID 137 becomes 100 and gives "No100".
            get { return String.Format("No{0:000}", (int)this.ID/this.ThumbFrac*this.ThumbFrac); }
        }

        public override int ThumbFrac
        {
            get { return 100; }
        }

        public override int IDtoIntThumb
        {
            get { return (int)this.ID; }
        }

		public override int category
		{
			get { return (int)eItemCategory.Material; }
		}

		public override int IDMaxThumb
		{
			get { return cMaterialItemData.Count; }
		} 

		private eMaterialItem m_ID;
		public  eMaterialItem ID { get { return m_ID; } }

		private string m_Name;
		public  string Name { get { return m_Name; } }

		private eRare m_Rare;
		public  eRare  Rare { get { return m_Rare; } }

		private byte m_Eval;
		public  byte       Eval { get { return m_Eval; } }

		private int m_Price;
		public  int   Price { get { return m_Price; } }

		private uint m_Flag;
		public  uint   Flag { get { return m_Flag; } }

		private ushort m_SortNo;
		public  override ushort SortNo { get { return m_SortNo; } }

        public eMaterialItemCategory MaterialCategory { private set; get; }

		private string m_FlavorKey;
		public  string Flavor
		{
			get
			{
				// The fallback overwrites m_FlavorKey, so later reads look up the shared key
				// directly.
				if( Text.Exists( m_FlavorKey ) == false )
				{
					m_FlavorKey = "CommonItemFlavor_Material";
				}
				return Text.Get( m_FlavorKey );
			}
		}
		
		private bool getPermission( eItemPermission id )
		{
			// Tests the bit whose position is the permission's value; id 3 checks mask 8.
			return ( m_Flag & ( 1 << (int)id ) ) != 0;
		}

		public void load( eMaterialItem id, cBinaryReader reader )
		{
			m_ID   = id;
            m_Name = Text.Get(string.Format("CommonMaterialItemName{0:000}", (int)m_ID));
			// Fields are read in stream order: byte rarity, byte eval, ushort flag, int price,
			// ushort sort number, then byte category.
			m_Rare =             (eRare)reader.getByte();
			m_Eval =                     reader.getByte();
			m_Flag =                     reader.getUShort();
			m_Price =                    reader.getInt();
			m_SortNo =                   reader.getUShort();
			m_FlavorKey = string.Format("CommonMaterialItemFlavor{0:000}", (int)m_ID );
			this.MaterialCategory = (eMaterialItemCategory)reader.getByte();
		}

	}
}
