/*
 * Holds the present box listing returned by the server: a response code, an array of cPresentParam
 * entries and the notices. Deserialize fills all three from the decoded map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// プレゼントボックスを取得レスポンス.
    /// </summary>
    public class cApiPresentBoxGetResponse : aApiResponse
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

        /// <summary>
        /// プレゼントリスト.
        /// </summary>
        private cPresentParam[] m_present = new cPresentParam[0];
        /// <summary>
        /// Empty array until Deserialize replaces it with the parsed "present" list.
        /// </summary>
        public cPresentParam[] present
        {
            get { return m_present; }
            set { m_present = value; }
        }

        /// <summary>
        /// デシリアライズ.
        /// </summary>
        /// <param name="familyList">DICTIONARY.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // The code string is mapped onto eCode. present and Notices are both read as object
            // arrays, and Notices is the one fetched with the true flag.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            this.m_present = aParam.Deserialize_ObjectArr<cPresentParam>(aParam.GetList(familyList, "present", false), false);
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
