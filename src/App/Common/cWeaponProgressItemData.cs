/*
 * Holds one weapon-progress item's record, which load fills from a binary reader in a fixed field
 * order. The item ID is turned into asset bundle names, grouped by tens and hundreds, and into
 * text keys for the name and flavor.
 */
namespace Samurai.App.Common
{
	public class cWeaponProgressItemData : iItemData
	{
		private eWeaponProgressItem		m_ID;
		private string					m_Name;
		private eRare					m_Rare;
		private byte					m_Eval;

		private int						m_Price;

		private uint					m_Flag;
		private ushort					m_SortNo;					// ソート番号
		private string					m_FlavorKey;					// テキストキーの生成でも利用するのでメンバで保持

		public cWeaponProgressItemData() : base("WeaponProgressItem")
		{
		}
		
		public static int	Count = 201;
		
		// 派生したクラスでオーバーライド
		protected override string IDtoString				{ get { return ID.ToString(); } }
		/// <summary>
		/// Groups IDs in blocks of ten: ID 137 gives 130, formatted as "No130". The thumbnail
		/// bundle below uses blocks of a hundred, giving "No100".
		/// </summary>
		protected override string AssetBundleName			{ get { return string.Format("No{0:000}", ((int)ID / 10) * 10); } }
		protected override string ThumbAssetBundleName		{ get { return string.Format("No{0:000}", ((int)ID / 100) * 100); } }

		public override int ThumbFrac			{ get { return 100; } }
		
		// 派生したクラスでオーバーライド
		public override int IDtoIntThumb			{ get { return (int)ID; } }
		public override int category				{ get { return (int)eItemCategory.WeaponProgress; } }
		
		// override property
		public override int		IDMaxThumb					{ get { return Count; } }

		public eWeaponProgressItem	ID						{ get { return m_ID; } }
		public string			Name							{ get { return m_Name; } }
		public eRare			Rare							{ get { return m_Rare; } }
		public byte				Eval							{ get { return m_Eval; } }

		public int				Price							{ get { return m_Price; } }
		public uint				Flag							{ get { return m_Flag; } }
		public override ushort	SortNo							{ get { return m_SortNo; } }
		public string			Flavor	{ get { return Text.Get(m_FlavorKey); } }

		private bool getPermission(eItemPermission id)
		{
			// Tests bit id of the flag; for id 3 the mask is 8.
			return (((long)m_Flag & (1 << (int)id)) != 0);
		}

		public void load(eWeaponProgressItem id, cBinaryReader reader)
		{
			m_ID = id;
			m_Name = Text.Get(string.Format("CommonWPItemName{0:000}", (int)m_ID));
			// Fields must be read in exactly this order and width (byte, byte, ushort, int,
			// ushort) to match the stored record. The flag is read as 16 bits, so its upper bits
			// stay zero.
			m_Rare = (eRare)reader.getByte();
			m_Eval = reader.getByte();
			m_Flag = reader.getUShort();
			m_Price = reader.getInt();
			m_SortNo = reader.getUShort();

			m_FlavorKey = string.Format("CommonWeaponProgressItemFlavor{0:000}", (int)m_ID);
			// Falls back to a shared flavor key when no ID-specific text exists, e.g. ID 5 without
			// a CommonWeaponProgressItemFlavor005 entry.
			if(!Text.Exists(m_FlavorKey))
			{
				m_FlavorKey = "CommonItemFlavor_WeaponProgress";
			}
		}
	}
}
