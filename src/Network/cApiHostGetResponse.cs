/*
 * Holds the host lookup reply: a response code plus the Game, CDN and Banner strings, the same
 * three keys the game-status reply also carries. Deserialize reads each one from the decoded
 * dictionary with GetString and then fills the base-class notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ホスト取得.
    /// </summary>
    public class cApiHostGetResponse : aApiResponse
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
		private string m_Game;
		public string Game
		{
			get { return m_Game; }
			set { m_Game = value; }
		}
		private string m_CDN;
		public string CDN
		{
			get { return m_CDN; }
			set { m_CDN = value; }
		}
		private string m_Banner;
		public string Banner
		{
			get { return m_Banner; }
			set { m_Banner = value; }
		}

        /// <summary>
        /// Overwrites any earlier values, since every field is reassigned on each call.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_Game = aParam.GetString(familyList, "Game");
			m_CDN = aParam.GetString(familyList, "CDN");
			m_Banner = aParam.GetString(familyList, "Banner");
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
