/*
 * Holds the spa take-in reply: a result code and the SpaAt value, kept as a string. Deserialize
 * converts the code string to eCode, stores SpaAt and then fills the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSpaTakeInResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiSpaTakeInResponse.eCode m_code = default(cApiSpaTakeInResponse.eCode);
        private string m_SpaAt = default(string);

        public cApiSpaTakeInResponse.eCode code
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
        public string SpaAt
        {
            get
            {
                return this.m_SpaAt;
            }
            set
            {
                this.m_SpaAt = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSpaTakeInResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // No parsing happens here; SpaAt holds whatever string GetString returns.
            this.m_SpaAt = aParam.GetString( familyList, "SpaAt" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
