/*
 * Holds the spa wash reply, which is only a result code plus the inherited notice list.
 * Deserialize converts the code string to eCode before it fills the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSpaWashResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
            /// <summary>
            /// Unlike the other replies in these files, this eCode lists a second outcome, with
            /// value 10, beside OK.
            /// </summary>
            SpaAlreadyWashed = 10,
        };

        private cApiSpaWashResponse.eCode m_code = default(cApiSpaWashResponse.eCode);

        public cApiSpaWashResponse.eCode code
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

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSpaWashResponse.eCode>( aParam.GetString( familyList, "code" ) );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
