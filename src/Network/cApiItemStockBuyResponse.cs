/*
 * Holds the purchase reply: the response code, the kunoichi line IDs, money, paid and free
 * currency, and the updated item list. Deserialize reads them from the decoded dictionary, using
 * Deserialize_Arr for the plain uint list and Deserialize_ObjectArr for the items. It then fills
 * the base-class notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテム在庫を購入.
    /// </summary>
    public class cApiItemStockBuyResponse : aApiResponse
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
        /// <summary>
        /// Starts empty, not null, until Deserialize replaces it.
        /// </summary>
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
        /// gem and gem_free are read from separate keys and kept apart, so any total must be summed
        /// by the caller. For example, gem 100 and gem_free 50 make 150.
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
        private cItemParam[] m_Items = new cItemParam[0];
        /// <summary>
        /// 更新後のアイテム情報（購入したアイテム）
        /// </summary>
        public cItemParam[] Items
        {
            get { return m_Items; }
            set { m_Items = value; }
        }

        /// <summary>
        /// Plain numbers are read with Cast&lt;uint&gt;. The kunoichi list goes through
        /// Deserialize_Arr&lt;uint&gt;, which takes only the list, while the item list also passes
        /// the false flag.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "kunoichi", false));
			m_money = aParam.Cast<uint>(familyList, "money");
			m_gem = aParam.Cast<uint>(familyList, "gem");
			m_gem_free = aParam.Cast<uint>(familyList, "gem_free");
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Items", false), false);
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
