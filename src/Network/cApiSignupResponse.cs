/*
 * Holds the sign-up reply: a single is_created flag, plus the inherited notice list, which
 * Deserialize fills after reading the flag.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSignupResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private bool m_is_created = default(bool);

        public bool is_created
        {
            get
            {
                return this.m_is_created;
            }
            set
            {
                this.m_is_created = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // is_created is read with Cast<bool>, not through GetString as the code fields of
            // other replies are.
            this.m_is_created = aParam.Cast<bool>(familyList, "is_created" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
