/*
 * Holds the spa friends reply: a result code and an array of cSpaFriendParam entries read from the
 * FriendKunoichi key. Deserialize converts the code string to eCode, turns the FriendKunoichi list
 * into the array and then fills the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiSpaFriendsResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiSpaFriendsResponse.eCode m_code = default(cApiSpaFriendsResponse.eCode);
        /// <summary>
        /// Empty until Deserialize runs, so callers who loop over FriendKunoichi before then see no
        /// entries and do not hit null.
        /// </summary>
        private cSpaFriendParam[] m_FriendKunoichi = new cSpaFriendParam[0];

        public cApiSpaFriendsResponse.eCode code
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
        public cSpaFriendParam[] FriendKunoichi
        {
            get
            {
                return this.m_FriendKunoichi;
            }
            set
            {
                this.m_FriendKunoichi = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiSpaFriendsResponse.eCode>( aParam.GetString( familyList, "code" ) );
            this.m_FriendKunoichi = aParam.Deserialize_ObjectArr<cSpaFriendParam>(aParam.GetList( familyList, "FriendKunoichi", false ), false);
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
