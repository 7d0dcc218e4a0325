/*
 * Holds one change-rate row. The ID comes from the caller, and the remaining fields are read in a
 * fixed byte, ushort, byte, int order.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cSamuraiPartsChangeRate
    {
        public cSamuraiPartsChangeRate() { }

        public int ID { get; private set; }
        public eRare Rare { get; private set; }
        public int ChangeType { get; private set; }
        public eItemCategory MoneyType { get; private set; }

        public int ChangeRate { get; private set; }

        /// <summary>
        /// The reads must stay in this order to match the binary layout.
        /// </summary>
        public void load(int id, cBinaryReader reader)
		{
            ID = id;
            Rare = (eRare)reader.getByte();
            ChangeType = reader.getUShort();
            MoneyType = (eItemCategory)reader.getByte();
            ChangeRate = reader.getInt() ;
        }
    }
}
