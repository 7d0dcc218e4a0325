/*
 * Holds the item-use reply, which carries only a response code plus the base-class notice list.
 * Deserialize reads the code string, converts it to eCode, then fills the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// アイテム使用.
    /// </summary>
    public class cApiItemUseResponse : aApiResponse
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

        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
