/*
 * Holds the reply to the debug simple call: a result code and a helloWorld string. Deserialize
 * reads code as a string and converts it to eCode, reads helloWorld as a string, and then fills
 * the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSimpleResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        /// <summary>
        /// Holds OK, the zero value of eCode, until Deserialize replaces it.
        /// </summary>
        private cApiSimpleResponse.eCode m_code = default(cApiSimpleResponse.eCode);
        private string m_helloWorld = default(string);

        public cApiSimpleResponse.eCode code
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
        public string helloWorld
        {
            get
            {
                return this.m_helloWorld;
            }
            set
            {
                this.m_helloWorld = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSimpleResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // Stored exactly as GetString returns it; no further parsing happens here.
            this.m_helloWorld = aParam.GetString( familyList, "helloWorld" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
