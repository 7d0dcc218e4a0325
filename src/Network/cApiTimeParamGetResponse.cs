/*
 * Holds the reply to the time parameter call: a result code and a single param string. Deserialize
 * converts the code string to eCode, stores param as text and then fills the inherited notice
 * list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiTimeParamGetResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiTimeParamGetResponse.eCode m_code = default(cApiTimeParamGetResponse.eCode);
        private string m_param = default(string);

        public cApiTimeParamGetResponse.eCode code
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
        public string param
        {
            get
            {
                return this.m_param;
            }
            set
            {
                this.m_param = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiTimeParamGetResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // Kept as the raw string from GetString, and left unparsed here.
            this.m_param = aParam.GetString( familyList, "param" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
