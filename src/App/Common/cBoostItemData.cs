/*
 * Holds one boost item's definition and exposes it through read-only properties. load fills it
 * from a binary record and two localized text lookups. The iItemData overrides turn the numeric ID
 * into asset bundle names, so related items share a bundle, and report Count as the thumbnail ID
 * limit. Permission bits live in m_Flag and are tested one bit at a time.
 */
namespace Samurai.App.Common
{
	//------------------------------------------------------------------
	// ブーストアイテムデータ
	//  <Family>BoostItem</Family>
	//------------------------------------------------------------------

	// ブーストアイテムデータ
	public class cBoostItemData : iItemData
	{

		public static int Count = 31;

		eBoostItem m_ID;
		string m_Name;
		eRare m_Rare;
		byte m_Eval;
		eBoostItemEffect m_Effect;
		uint m_Flag;
		string m_Flavor;
		ushort m_SortNo;

		public eBoostItem ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public eRare Rare { get { return m_Rare; } }
		public byte Eval { get { return m_Eval; } }
		public eBoostItemEffect Effect { get { return m_Effect; } }
		public uint Flag { get { return m_Flag; } }
		public string Flavor { get { return m_Flavor; } }
		public override ushort SortNo { get { return m_SortNo; } }

		ushort m_Param;
		public int Param { get { return m_Param; } }

		//----------------------------------------
		protected override string IDtoString { get { return ID.ToString(); } }
		/// <summary>
		/// Groups IDs by tens: ID 37 gives 37 / 10 * 10 = 30, so the bundle is "No030".
		/// </summary>
		protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)ID / 10 * 10); } }
		/// <summary>
		/// Thumbnails group by ThumbFrac (100), so ID 37 maps to "No000" and ID 137 maps to
		/// "No100".
		/// </summary>
		protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)ID / ThumbFrac * ThumbFrac); } }
		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.BoostItem; } }
		public override int IDMaxThumb { get { return Count; } }
		//----------------------------------------
		public cBoostItemData() : base("BoostItem") { }
		/// <summary>
		/// Fields are read in a fixed order that must match the record layout: byte rarity, byte
		/// eval, ushort effect, uint flag, ushort sort number, then ushort param.
		/// </summary>
		public void load(eBoostItem id, cBinaryReader reader)
		{
			m_ID = id;
			// The key uses the ID padded to three digits, so ID 5 reads "CommonBoostItemName005";
			// the flavor key below follows the same rule.
			m_Name = Text.Get("CommonBoostItemName" + string.Format("{0:000}", (int)m_ID));
			m_Rare = (eRare)reader.getByte();
			m_Eval = reader.getByte();
			m_Effect = (eBoostItemEffect)reader.getUShort();
			m_Flag = reader.getUInt();
			m_SortNo = reader.getUShort();
			m_Param = reader.getUShort();
			m_Flavor = Text.Get("CommonBoostItemFlavor" + string.Format("{0:000}", (int)m_ID));
		}

		bool getPermission(eItemPermission id)
		{
			// Tests bit number (int)id of m_Flag; for example, id 3 checks mask 8.
			return ((long)m_Flag & (1 << (int)id)) != 0 ? true : false;
		}
	}
}
