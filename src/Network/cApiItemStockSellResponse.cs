/*
 * Holds the sell reply: the response code, the kunoichi line IDs and the money held afterward,
 * read from the decoded dictionary along with the base-class notice list. Unlike the buy reply, it
 * has no currency or item fields.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテムを買取する.
    /// </summary>
    public class cApiItemStockSellResponse : aApiResponse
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
        private uint[] m_kunoichi = new uint[0];
        /// <summary>
        /// クノイチからランダムで登場するセリフ（最大3種）
        /// </summary>
        public uint[] kunoichi
        {
            get { return m_kunoichi; }
            set { m_kunoichi = value; }
        }
        private uint m_money;
        /// <summary>
        /// 所持金
        /// </summary>
        public uint money
        {
            get { return m_money; }
            set { m_money = value; }
        }

        /// <summary>
        /// Reads code, kunoichi and money with the same helpers as the buy reply, then reads
        /// Notices with the true flag.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "kunoichi", false));
			m_money = aParam.Cast<uint>(familyList, "money");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
