/*
 * Holds the key-quest open reply: the response code, the number of keys held, the remaining try
 * count and an end-time string. Deserialize reads key as uint, count as a signed int and endtime
 * as a raw string, then fills the base-class notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 艱難辛苦解放.
    /// </summary>
    public class cApiKeyQuestOpenResponse : aApiResponse
    {
        public enum eCode
        {
            /// <summary>
            /// 正常.
            /// </summary>
            OK = 0,
        }

        private eCode m_code;
        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }
        private uint m_key;
        /// <summary>
        /// 所持艱難辛苦鍵の数
        /// </summary>
        public uint key
        {
            get { return m_key; }
            set { m_key = value; }
        }
        /// <summary>
        /// Read with Cast&lt;int&gt;, while key is read with Cast&lt;uint&gt;.
        /// </summary>
        private int m_count;
        /// <summary>
        /// 艱難^の試行可能回数
        /// </summary>
        public int count
        {
            get { return m_count; }
            set { m_count = value; }
        }
        /// <summary>
        /// A single string here, whereas the get reply holds an array of end times.
        /// </summary>
        private string m_endtime;
        /// <summary>
        /// 期間限定の終了日時
        /// </summary>
        public string endtime
        {
            get { return m_endtime; }
            set { m_endtime = value; }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_key = aParam.Cast<uint>(familyList, "key");
			m_count = aParam.Cast<int>(familyList, "count");
			m_endtime = aParam.GetString(familyList, "endtime");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
