/*
 * Describes one equipment item. load reads its rarity, evaluation, permission flags, fourteen stat
 * values, price, composite materials, sort order and character type from a cBinaryReader. It looks
 * up the name and flavor text by keys built from the ID. Overrides tell the iItemData base which
 * asset bundles and thumbnails belong to the item.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cEquipItemData : iItemData
    {
        public cEquipItemData() : base("EquipItem") { }

        public static int Count = 401;

        private eEquipItem m_ID;
        public eEquipItem ID { get { return m_ID; } }
        protected override string IDtoString { get { return ID.ToString(); } }

        /// <summary>
        /// Rounds the ID down to a multiple of ten, so ID 123 gives "No120"; the thumbnail bundle
        /// rounds to ThumbFrac, giving "No100".
        /// </summary>
        protected override string AssetBundleName { get { return string.Format("No{0:000}", ((int)ID / 10 * 10)); } }
        protected override string ThumbAssetBundleName { get { return string.Format("No{0:000}", ((int)ID / ThumbFrac * ThumbFrac)); } }
        public override int ThumbFrac { get { return 100; } }
        public override int IDtoIntThumb
        {
            get { return (int)ID; }
        }
        public override int category
        {
            get { return (int)eItemCategory.Equip; }
        }
        public override int IDMaxThumb
        {
            get { return Count; }
        }

        private string m_Name;
        public string Name { get { return m_Name; } }
        private eRare m_Rare;
        public eRare Rare { get { return m_Rare; } }
        private byte m_Eval;
        public byte Eval { get { return m_Eval; } }
        private int m_Ratio;

        // 能力値
        public int HP { get { return (m_Param.HP); } }
        public int Atk { get { return (m_Param.Atk); } }
        public int Def { get { return (m_Param.Def); } }
        public int MAtk { get { return (m_Param.MAtk); } }
        public int MDef { get { return (m_Param.MDef); } }
        public int Agi { get { return (m_Param.Agi); } }
        public int Luck { get { return (m_Param.Luck); } }
        public int Faith { get { return (m_Param.Faith); } }
        public int Care { get { return (m_Param.Care); } }
        public int Sp_Atk { get { return (m_Param.Sp_Atk); } }
        public int Sp_Def { get { return (m_Param.Sp_Def); } }
        public int Sp_MAtk { get { return (m_Param.Sp_MAtk); } }
        public int Sp_MDef { get { return (m_Param.Sp_MDef); } }

        // 特攻防御
        public int Sp_Atk_Disp { get { return Sp_Atk / 10; } }
        public int Sp_Def_Disp { get { return Sp_Def / 10; } }
        public int Sp_MAtk_Disp { get { return Sp_MAtk / 10; } }
        public int Sp_MDef_Disp { get { return Sp_MDef / 10; } }

        private cSamuraiParam m_Param;
        public cSamuraiParam Param { get { return m_Param; } }
        private int m_Price;
        public int Price { get { return m_Price; } }

        private uint m_Flag;
        public uint Flag { get { return m_Flag; } }
        /// <summary>
        /// Tests bit number id of the flag word; an id of 3 checks mask 8.
        /// </summary>
        private bool getPermission(eItemPermission id)
        {
            return ((m_Flag & (1u << (int)id)) != 0);
        }

        private ushort m_SortNo;
        public override ushort SortNo { get { return m_SortNo; } }
        private eCharacterType m_CharacterType;
        public eCharacterType CharacterType { get { return m_CharacterType; } }
        private string m_FlavorKey;
        public string Flavor { get { return Text.Get(m_FlavorKey);} }

        private cCompositeMaterials		m_Materials = null;
		public cCompositeMaterials		Materials					{ get { return(m_Materials); } }

        public void load(eEquipItem id, cBinaryReader reader)
        {
            m_ID = id;
            // The ID is zero-padded to three digits, so ID 7 looks up "CommonEquipItemName007".
            m_Name = Text.Get(string.Format("CommonEquipItemName{0:000}", (int)m_ID));
            m_Rare = (eRare)reader.getByte();
            m_Eval = reader.getByte();
            ushort order = reader.getUShort();
            m_Flag = reader.getUInt();
            // All fourteen ints are read in the order cSamuraiParam's constructor takes them, so
            // that order has to match the data layout.
            m_Param = new cSamuraiParam(
                reader.getInt(), reader.getInt(), reader.getInt(), reader.getInt(),
                reader.getInt(), reader.getInt(), reader.getInt(), reader.getInt(),
                reader.getInt(), reader.getInt(), reader.getInt(), reader.getInt(),
                reader.getInt(), reader.getInt()
                );
            m_Price = reader.getInt();
            m_Materials = new cCompositeMaterials();
			// The materials block is read in the middle of the record, so the sort number and
			// character type come after it.
			m_Materials.load(reader);
            m_SortNo = reader.getUShort();
            m_CharacterType = (eCharacterType)reader.getByte();
            m_FlavorKey = string.Format("CommonEquipItemFlavor{0:000}", (int)m_ID);
            // Items without their own flavor text fall back to one shared key.
            if (!Text.Exists(m_FlavorKey))
            {
                m_FlavorKey = "CommonItemFlavor_Equip_2";
            }
        }
    }
}
