/*
 * Reads the reply to the PvP history debug query. It fills the result code, an array of
 * cPvpPlayerListParam from "OpponentPlayers", and the Notices list stored on the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugPvpHistoryGetResponse : aApiResponse
    {
        public enum eCode
        {

            // 処理成功
            OK = 0,


        }

        private eCode m_code;
        public eCode code { get { return m_code; } set { m_code = value; } }

        /// <summary>
        /// Starts as an empty array, so reading OpponentPlayers before Deserialize gives no entries
        /// rather than null.
        /// </summary>
        private cPvpPlayerListParam[] m_OpponentPlayers = new cPvpPlayerListParam[] { };
        public cPvpPlayerListParam[] OpponentPlayers { get { return m_OpponentPlayers; } set { m_OpponentPlayers = value; } }


        public override void Deserialize(Dictionary<string, object> familyList)
        {


            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));


            // This list is read with false for both flags, where Notices passes true.
            m_OpponentPlayers = aParam.Deserialize_ObjectArr<cPvpPlayerListParam>(aParam.GetList(familyList, "OpponentPlayers", false), false);


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
