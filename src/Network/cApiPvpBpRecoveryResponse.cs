/*
 * Holds the reply to a BP recovery: the response code, the remaining BP and the free and paid gem
 * balances. Deserialize reads these along with the notices.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    /// <summary>
    /// ランキングバトルのBP回復レスポンス
    /// </summary>
    public class cApiPvpBpRecoveryResponse : aApiResponse
    {
        #region response code
        public enum eCode
        {
            OK = 0, //!< 成功
        }
        #endregion // response code

        #region member
        /// <summary>レスポンスコード.</summary>
        private eCode m_code;

        /// <summary>
        /// 残りBP.
        /// </summary>
        private byte m_Bp;

        /// <summary>
        /// 無料ジェム.
        /// </summary>
        private uint m_GemFree;

        /// <summary>
        /// 有料ジェム.
        /// </summary>
        private uint m_GemPaid;
        #endregion // member

        /// <summary>レスポンスコードアクセサ.</summary>
        public eCode code
        {
            get { return m_code; }
            set { m_code = value;
            }
        }

        /// <summary>
        /// Bp is a byte, so it ranges from 0 to 255, while the gem counts are uint.
        /// </summary>
        public byte Bp
        {
            get { return m_Bp; }
            set { m_Bp = value; }
        }

        /// <summary>
        /// GemFree and GemPaid are kept as separate counts, as in the present claim response.
        /// </summary>
        public uint GemFree
		{
			get{ return m_GemFree; }
			set{ m_GemFree = value; }
		}
		
		public uint GemPaid
		{
			get{ return m_GemPaid; }
			set{ m_GemPaid = value; }
		}

		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(Dictionary<string, object> familyList)
        {
            // Reads code first, then Bp through Cast<byte> and both gem counts through Cast<uint>.
            // Each value comes from its own key.
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));

            m_Bp = aParam.Cast<byte>(familyList, "Bp");
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree");
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid");
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
