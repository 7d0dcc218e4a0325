/*
 * Carries the result of claiming presents: the received items as cItemParam entries, the free and
 * paid gem counts, money, and Ap with its ApAt time string. It also holds a response code and the
 * notices. Deserialize reads every one of these from the decoded map, after which the properties
 * expose them.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
	/// プレゼント受け取りレスポンス.
	/// </summary>
	public class cApiPresentGetResponse : aApiResponse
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
        private cItemParam[] m_present = new cItemParam[0];
        /// <summary>
        /// The present box listing uses cPresentParam, but the claimed presents come back as
        /// cItemParam entries. The array is empty until Deserialize runs.
        /// </summary>
        public cItemParam[] present
        {
            get { return m_present; }
            set { m_present = value; }
        }

        /// <summary>
        /// Gem counts, money and Ap are unsigned, so they hold 0 through uint.MaxValue and cannot
        /// be negative.
        /// </summary>
        private uint m_GemFree;
        public uint GemFree
        {
            get { return m_GemFree; }
            set { m_GemFree = value; }
        }
		
		/// <summary>
		/// 現在のジェム量(有償)
		/// </summary>
        private uint m_GemPaid;
        public uint GemPaid
        {
            get { return m_GemPaid; }
            set { m_GemPaid = value; }
        }

        private uint m_money;
        public uint money
        {
            get { return m_money; }
            set { m_money = value; }
        }

        private uint m_Ap;
        public uint Ap
        {
            get { return m_Ap; }
            set { m_Ap = value; }
        }

        /// <summary>
        /// Kept as the raw string from the "ApAt" key; no date parsing happens here.
        /// </summary>
        private string m_ApAt;
        public string ApAt
        {
            get { return m_ApAt; }
            set { m_ApAt = value; }
        }



        /// <summary>
        /// デシリアライズ.
        /// </summary>
        /// <param name="familyList">DICTIONARY.</param>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Scalars go through aParam.Cast<uint>, ApAt goes through GetString, and the two
            // arrays go through GetList plus Deserialize_ObjectArr. Only Notices uses the true
            // flag.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            m_present = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "present", false), false);
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree");
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid");
            m_money = aParam.Cast<uint>(familyList, "money");
            m_Ap = aParam.Cast<uint>(familyList, "Ap");
            m_ApAt = aParam.GetString(familyList, "ApAt");
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
