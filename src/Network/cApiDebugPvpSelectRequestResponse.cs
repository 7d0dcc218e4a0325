/*
 * Reads the reply to the PvP opponent selection debug call. It fills the result code, one
 * cPvpPlayerListParam built from the nested "OpponentPlayer" hash, and the Notices list on the
 * base response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugPvpSelectRequestResponse : aApiResponse
    {
        public enum eCode
        {

            // 処理成功
            OK = 0,


        }

        private eCode m_code;
        public eCode code { get { return m_code; } set { m_code = value; } }

        private cPvpPlayerListParam m_OpponentPlayer;
        public cPvpPlayerListParam OpponentPlayer { get { return m_OpponentPlayer; } set { m_OpponentPlayer = value; } }


        public override void Deserialize(Dictionary<string, object> familyList)
        {


            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));

            // A new object is made on every call, so a second Deserialize replaces the earlier
            // opponent instead of updating it.
            m_OpponentPlayer = new cPvpPlayerListParam();
            m_OpponentPlayer.Deserialize(aParam.GetHash(familyList, "OpponentPlayer"));


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
