/*
 * Skip-ticket item definition. load takes the id from the caller, looks up the name and flavour
 * text by a zero-padded id key, and reads rarity and price from the stream.
 */
namespace Samurai.App.Common {
    public class cSkipTicketData : iItemData {

        public static int Count = 11;

        protected override string IDtoString { get { return ID.ToString(); } }

        /// <summary>
        /// Groups ids by tens, e.g. id 37 gives "No030".
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", (int)ID/10*10); } }

        /// <summary>
        /// Groups thumbnails by ThumbFrac, which is 100, so id 37 gives "No000".
        /// </summary>
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)ID/ThumbFrac*ThumbFrac); } }

        public override int ThumbFrac { get { return 100; } }

        public override int IDtoIntThumb { get { return (int)ID; } }

        public cSkipTicketData()
            : base("SkipTicket") {
        }

        eSkipTicket m_ID;
        public eSkipTicket ID { get { return m_ID; } }

        string m_Name;
        public string Name { get { return m_Name; } }

        string m_Flavor;
        public string Flavor { get { return m_Flavor; } }

        eRare m_Rare;
        public eRare Rare { get { return m_Rare; } }

        int m_Price;
        public int Price { get { return m_Price;} }

        public override int category { get { return (int)eItemCategory.SkipTicket; } }

        public override int IDMaxThumb { get { return cSkipTicketData.Count; } }

        public void load(eSkipTicket id, cBinaryReader reader) {
            m_ID = id;
            // Text keys use a three-digit id, e.g. id 7 gives "CommonSkipTicketName007".
            m_Name = Text.Get($"CommonSkipTicketName{(int)m_ID:000}");
            m_Flavor = Text.Get($"CommonSkipTicketFlavor{(int)m_ID:000}");
            // Stream layout: one byte of rarity, then an int price.
            m_Rare = (eRare)reader.getByte();
            m_Price = reader.getInt();
        }
    }
}
