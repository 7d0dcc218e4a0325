/*
 * Holds the reply to a PvP deck update. The reply carries only a response code, with OK as the
 * sole defined value, and the notice list that Deserialize reads from the map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// PvPデッキ設定応答.
    /// </summary>
    public class cApiPvPDeckSetResponse : aApiResponse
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
        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        public override void Deserialize
        (Dictionary<string, object> familyList)
        {
            // No deck data comes back, so only code and Notices are read.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
