/*
 * Holds the spa take-out reply: a result code and two unsigned values, UniqueId and IntimateExp.
 * Deserialize converts the code string to eCode, reads the two numbers with Cast<uint> and then
 * fills the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSpaTakeOutResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiSpaTakeOutResponse.eCode m_code = default(cApiSpaTakeOutResponse.eCode);
        private uint m_UniqueId = default(uint);
        private uint m_IntimateExp = default(uint);

        public cApiSpaTakeOutResponse.eCode code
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
        public uint UniqueId
        {
            get
            {
                return this.m_UniqueId;
            }
            set
            {
                this.m_UniqueId = value;
            }
        }
        public uint IntimateExp
        {
            get
            {
                return this.m_IntimateExp;
            }
            set
            {
                this.m_IntimateExp = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSpaTakeOutResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // Read as a uint, the same type as the UniqueId that cApiSpaTakeInRequest sends.
            this.m_UniqueId = aParam.Cast<uint>(familyList, "UniqueId" );
            // IntimateExp is a uint, so it can't be negative. It stays 0 until this line runs.
            this.m_IntimateExp = aParam.Cast<uint>(familyList, "IntimateExp" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
