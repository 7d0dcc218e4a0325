/*
 * Holds the sign-in reply: the last sign-in time, kept as a string, and an array of
 * cLoginBonusParam entries. Deserialize reads both keys from the parsed reply dictionary and then
 * fills the inherited m_Notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSigninResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private string m_last_signed_in_at = default(string);
        /// <summary>
        /// Defaults to an empty array, so reading bonuses before Deserialize gives zero entries,
        /// not null.
        /// </summary>
        private cLoginBonusParam[] m_bonuses = new cLoginBonusParam[0];

        public string last_signed_in_at
        {
            get
            {
                return this.m_last_signed_in_at;
            }
            set
            {
                this.m_last_signed_in_at = value;
            }
        }
        public cLoginBonusParam[] bonuses
        {
            get
            {
                return this.m_bonuses;
            }
            set
            {
                this.m_bonuses = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_last_signed_in_at = aParam.GetString( familyList, "last_signed_in_at" );
            // The bonuses list is turned into the typed array with the flag false, as list fields
            // other than Notices are in these replies.
            this.m_bonuses = aParam.Deserialize_ObjectArr<cLoginBonusParam>(aParam.GetList( familyList, "bonuses", false ), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
