/*
 * Holds the ranking battle rankings as cPvpRankingParam entries, together with the current rank
 * and a response code. Deserialize fills these and the notices from the decoded map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルのランキングレスポンス
    /// </summary>
    public class cApiPvpRankingResponse : aApiResponse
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
        /// Rankings
        /// </summary>
        private cPvpRankingParam[] m_Rankings = new cPvpRankingParam[0];

        /// <summary>
        /// 現在の順位
        /// </summary>
        private uint m_Ranking;

        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }

        /// <summary>
        /// Empty array until Deserialize replaces it with the parsed Rankings list.
        /// </summary>
        public cPvpRankingParam[] Rankings
        {
            get { return m_Rankings; }
            set { m_Rankings = value; }
        }

        /// <summary>
        /// A uint, so the rank is zero or above. It comes from the Ranking key, separate from the
        /// Rankings list.
        /// </summary>
        public uint Ranking
        {
            get { return m_Ranking; }
            set { m_Ranking = value; }
        }

        /// <summary>
        /// デシリアライズする.
        /// </summary>
        /// <param name="familyList">Family list.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Reads code, the Rankings list, and the scalar Ranking through Cast<uint>, then
            // Notices, the only list fetched with the true flag.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            m_Rankings = aParam.Deserialize_ObjectArr<cPvpRankingParam>(aParam.GetList(familyList, "Rankings", false), false);
            m_Ranking = aParam.Cast<uint>(familyList, "Ranking");
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
