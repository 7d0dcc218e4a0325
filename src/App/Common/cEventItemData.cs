/*
 * Describes one event item. It takes its name and flavor from text keys built from the zero-padded
 * ID and reads only its rarity from the binary record. The overrides give the iItemData base its
 * asset bundle grouping, by tens and by hundreds, in the same way as the equipment items.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cEventItemData : iItemData
    {
        public cEventItemData() : base("EventItem") { }

        public static int Count = 11;

        private eEventItem m_ID;
        public eEventItem ID { get { return m_ID; } }
        protected override string IDtoString { get { return ID.ToString(); } }

        protected override string AssetBundleName { get { return string.Format("No{0:000}", ((int)ID / 10 * 10)); } }
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", ((int)ID / ThumbFrac * ThumbFrac)); } }
        public override int ThumbFrac { get { return 100; } }
        public override int IDtoIntThumb
        {
            get { return (int)ID; }
        }
        public override int category
        {
            get { return (int)eItemCategory.Event; }
        }
        public override int IDMaxThumb
        {
            get { return Count; }
        }

        private string m_Name;
        public string Name { get { return m_Name; } }
        private string m_Flavor;
        public string Flavor { get { return m_Flavor; } }
        private eRare m_Rare;
        public eRare Rare { get { return m_Rare; } }

        public void load(eEventItem id, cBinaryReader reader)
        {
            m_ID = id;
            m_Name = Text.Get(string.Format("CommonEventItemName{0:000}", (int)m_ID));
            m_Flavor = Text.Get(string.Format("CommonEventItemFlavor{0:000}", (int)m_ID));
            // Each record here is four bytes; only the first one is kept.
            m_Rare = (eRare)reader.getByte();
            // The next three bytes are read and dropped, which moves the reader past the rest of
            // this record.
            reader.getByte();
            reader.getByte();
            reader.getByte();
        }
    }
}
