/*
 * Master data for one samurai part, read from binary plus localized text keyed by the part ID.
 * Asset bundle names group IDs into blocks of ten for full assets and blocks of ThumbFrac for
 * thumbnails. load also picks a flavor text key and falls back to a shared key when the
 * part-specific one does not exist.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// サムライの武具データ
    /// </summary>
	public class cSamuraiPartsData : iItemData
	{
		public cSamuraiPartsData() : base("SamuraiParts") { }

		/// <summary>
		/// Returned as IDMaxThumb.
		/// </summary>
		public static int Count = 401;

		protected override string IDtoString { get { return m_ID.ToString(); } }
		/// <summary>
		/// Rounds the ID down to a multiple of 10, so ID 237 uses bundle "No230".
		/// </summary>
		protected override string AssetBundleName	{ get { return string.Format("No{0:000}", (int)m_ID / 10 * 10); } }
        /// <summary>
        /// Rounds down to a multiple of ThumbFrac (100), so ID 237 uses thumbnail bundle "No200".
        /// </summary>
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", (int)m_ID / ThumbFrac * ThumbFrac); } }
        public override int ThumbFrac{ get { return 100; } }
        public override int IDtoIntThumb { get { return (int)m_ID; } }
        public override int category { get { return (int)eItemCategory.Parts; } }
        public override int IDMaxThumb { get { return Count; } }

		private eSamuraiParts m_ID = eSamuraiParts.None;
		private string m_Name = null;
		private eRare m_Rare = 0;
		private eSamurai m_Samurai = eSamurai.None;
		private byte m_Eval = 0;
		private short m_Need = 0;
		private ushort m_Flag = 0;
		private ushort m_SortNo = 0;
		private eElement m_Element = eElement.None;
		private string m_FlavorKey = null;
		private int m_ChangeType = 0;

		public eSamuraiParts ID { get { return m_ID; } }
		public string Name { get { return m_Name; } }
		public eRare Rare { get { return m_Rare; } }
		public byte Eval { get { return m_Eval; } }
        public eSamurai Samurai { get { return m_Samurai; } }
        /// <summary>
        /// Widens the stored 16-bit flag field to uint.
        /// </summary>
        public uint Flag { get { return m_Flag; } }
		public int Need { get { return m_Need; } }
		public override ushort SortNo { get { return m_SortNo; } }
		public eElement Element { get { return m_Element; } }
		
		public string Flavor { get { return Text.Get(m_FlavorKey); } }
		public int ChangeType { get { return m_ChangeType; } }

		/// <summary>
		/// Tests the bit at the permission's index; a permission value of 3 checks mask 8.
		/// </summary>
		private bool getPermission(eItemPermission id)
		{
			return (m_Flag & (1 << (int)id)) != 0;
		}

		public void load(eSamuraiParts id, cBinaryReader reader)
		{
			m_ID = id;
			// The name is resolved once at load time; the flavor is looked up from its key on each
			// Flavor read.
			m_Name = Text.Get(string.Format("CommonSamuraiPartsName{0:000}", (int)m_ID));
			m_Rare = (eRare)reader.getByte();
			m_Eval = reader.getByte();
            m_Samurai = (eSamurai)reader.getUShort();
            m_Flag = reader.getUShort();
			m_Need = reader.getShort();
			m_SortNo = reader.getUShort();
			m_Element = (eElement)reader.getUShort();
			m_FlavorKey = string.Format("CommonSamuraPartsFlavor{0:000}", (int)m_ID);
            // Parts without their own flavor text share the generic parts flavor.
            if (!Text.Exists(m_FlavorKey))
            {
                m_FlavorKey = "CommonItemFlavor_Parts";
            }
            // Read last, after the fields above, to match the binary layout.
            m_ChangeType = reader.getUShort();
		}
    }
}
