/*
 * Holds the soul change reply: a result code and a SoulCoin count. Deserialize converts the code
 * string to eCode, reads SoulCoin with Cast<uint> and then fills the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSoulChangeResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiSoulChangeResponse.eCode m_code = default(cApiSoulChangeResponse.eCode);
        private uint m_SoulCoin = default(uint);

        public cApiSoulChangeResponse.eCode code
        {
            get
            {
                return this.m_code;
            }
            set
            {
                this.m_code = value;
            }
        }
        public uint SoulCoin
        {
            get
            {
                return this.m_SoulCoin;
            }
            set
            {
                this.m_SoulCoin = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSoulChangeResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // The field is a uint, so SoulCoin can't hold a value below 0. It keeps its default of
            // 0 until this line runs.
            this.m_SoulCoin = aParam.Cast<uint>(familyList, "SoulCoin" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
