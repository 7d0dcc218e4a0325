/*
 * Holds the market display reply: the response code, the stock entries, a time string and the
 * settings of the fetched stock. Deserialize reads the list through Deserialize_ObjectArr and
 * fills a new cMarketItemsUpdateParam from the param sub-dictionary. It then fills the base-class
 * notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫情報取得.
    /// </summary>
    public class cApiItemStockGetResponse : aApiResponse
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
        private string m_time;
        /// <summary>
        /// ログ用
        /// </summary>
        public string time
        {
            get { return m_time; }
            set { m_time = value; }
        }
        /// <summary>
        /// Null until Deserialize runs, unlike the array field, which starts empty.
        /// </summary>
        private cMarketItemsUpdateParam m_param;
        /// <summary>
        /// 取得した在庫の設定内容情報
        /// </summary>
        public cMarketItemsUpdateParam param
        {
            get { return m_param; }
            set { m_param = value; }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_item = aParam.Deserialize_ObjectArr<cItemStockParam>(aParam.GetList(familyList, "item", false), false);
			m_time = aParam.GetString(familyList, "time");
            // A new settings object is created on every call, so a reference taken from an earlier
            // reply keeps its old contents.
            m_param = new cMarketItemsUpdateParam();
			m_param.Deserialize(aParam.GetHash(familyList, "param"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
