/*
 * Holds the market update reply: the response code, the refreshed stock entries, paid and free
 * currency, the stock settings and a time string. Deserialize reads these from the decoded
 * dictionary and builds a new cMarketItemsUpdateParam from the param sub-dictionary. It fills the
 * base-class notice list last. Compared with the display reply, it adds the two currency values.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫取新.
    /// </summary>
    public class cApiItemStockUpdateResponse : aApiResponse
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
        private cItemStockParam[] m_item = new cItemStockParam[0];
        /// <summary>
        /// アイテム在庫情報
        /// </summary>
        public cItemStockParam[] item
        {
            get { return m_item; }
            set { m_item = value; }
        }
        /// <summary>
        /// The currency fields are read with Cast&lt;uint&gt;. Unlike the buy reply, this reply
        /// returns no money value.
        /// </summary>
        private uint m_gem;
        /// <summary>
        /// 所持有料通貨
        /// </summary>
        public uint gem
        {
            get { return m_gem; }
            set { m_gem = value; }
        }
        private uint m_gem_free;
        /// <summary>
        /// 所持フリー通貨
        /// </summary>
        public uint gem_free
        {
            get { return m_gem_free; }
            set { m_gem_free = value; }
        }
        private cMarketItemsUpdateParam m_param;
        /// <summary>
        /// 取得した在庫の設定内容情報
        /// </summary>
        public cMarketItemsUpdateParam param
        {
            get { return m_param; }
            set { m_param = value; }
        }
        private string m_time;
        /// <summary>
        /// ログ用
        /// </summary>
        public string time
        {
            get { return m_time; }
            set { m_time = value; }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_item = aParam.Deserialize_ObjectArr<cItemStockParam>(aParam.GetList(familyList, "item", false), false);
			m_gem = aParam.Cast<uint>(familyList, "gem");
			m_gem_free = aParam.Cast<uint>(familyList, "gem_free");
            // The settings object is replaced with a new instance before it is filled, so it is
            // not null once Deserialize returns normally.
            m_param = new cMarketItemsUpdateParam();
			m_param.Deserialize(aParam.GetHash(familyList, "param"));
			m_time = aParam.GetString(familyList, "time");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
