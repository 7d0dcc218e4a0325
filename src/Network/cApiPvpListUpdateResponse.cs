/*
 * Holds a refreshed list of ranking battle opponents as cPvpPlayerListParam entries, plus the
 * current BP and a response code. Deserialize reads these and the notices from the decoded map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルの情報を更新するレスポンス情報
    /// </summary>
    public class cApiPvpListUpdateResponse : aApiResponse
    {
        #region response code

        public enum eCode
        {
            OK = 0, //!< 成功.
        }

        #endregion

        /// <summary>
        /// 応答コード.
        /// </summary>
        private eCode m_code;

        /// <summary>
        /// 現在のBP.
        /// </summary>
        private byte m_Bp;

        /// <summary>
        /// 対戦相手リスト.
        /// </summary>
        private cPvpPlayerListParam[] m_OpponentPlayers = new cPvpPlayerListParam[0];

        public cApiPvpListUpdateResponse.eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        /// <summary>
        /// Starts empty, so code that reads it before Deserialize sees zero opponents rather than
        /// null.
        /// </summary>
        public cPvpPlayerListParam[] OpponentPlayers
        {
            get { return m_OpponentPlayers; }
            set { m_OpponentPlayers = value; }
        }

        public byte Bp
        {
            get { return m_Bp; }
            set { m_Bp = value; }
        }

        /// <summary>
        /// デシリアライズする.
        /// </summary>
        /// <param name="familyList">Family list.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            m_OpponentPlayers = aParam.Deserialize_ObjectArr<cPvpPlayerListParam>(aParam.GetList(familyList, "OpponentPlayers", false), false);
            // Bp is cast to byte, so it holds 0 to 255.
            m_Bp = aParam.Cast<byte>(familyList, "Bp");
            // Notices is the only list here read with the true flag.
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
