/*
 * Holds one gacha ticket's display data: rarity read from the item parameter file, plus name and
 * flavor text keys built from the ticket ID.
 */
namespace Samurai.App.Common
{
	public class cGachaTicketData : iItemData
	{
		public static int Count = 201;
		protected override string IDtoString { get { return m_ID.ToString(); } }
		/// <summary>
		/// Asset bundles group tickets by tens and thumbnails by hundreds; for example, ID 137 uses
		/// No130 and the thumbnail bundle No100.
		/// </summary>
		protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)ID/10*10); } }
		protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)ID/ThumbFrac*ThumbFrac); } }

		public override int ThumbFrac { get { return 100; } }
		public override int IDtoIntThumb { get { return (int)ID; } }
		public override int category { get { return (int)eItemCategory.GachaTicket; } }
		public override int IDMaxThumb { get { return Count; } }

		eGachaTicket	m_ID;
		string			m_Name;
		eRare			m_Rare;
		string			m_FlavorKey;

		public cGachaTicketData() : base("GachaTicket")
		{
		}

		public eGachaTicket ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public eRare Rare { get { return m_Rare; } }
		public string Flavor { get { return Text.Get(m_FlavorKey); } }

		public void load( eGachaTicket id, cBinaryReader reader)
		{
			m_ID = id;
			m_Name = Text.Get(string.Format("CommonGachaTicketName{0:000}", (int)m_ID));
			m_Rare = (eRare)reader.getByte();
			// The three bytes after the rarity are read and discarded, so the reader ends past
			// this record's four bytes.
			reader.getByte();
			reader.getByte();
			reader.getByte();
			m_FlavorKey = string.Format("CommonGachaTicketFlavor{0:000}", (int)m_ID);
			// Tickets without their own flavor text fall back to the shared ticket flavor.
			if( Text.Exists(m_FlavorKey) == false ) m_FlavorKey = eTextID.CommonItemFlavor_Ticket;
		}

	}
}
