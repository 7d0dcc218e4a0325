/*
 * Holds the key-quest reply: the response code, a list of story IDs and a list of end-time
 * strings, both filled by Deserialize_Arr, plus the base-class notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// 艱難辛苦起動.
    /// </summary>
    public class cApiKeyQuestGetResponse : aApiResponse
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
		/// story and endtime are separate arrays read from separate keys. Nothing in this class
		/// checks that they have the same length or pairs them by index.
		/// </summary>
		private int[] m_story = new int[0];
		public int[] story
		{
			get { return m_story; }
			set { m_story = value; }
		}
		private string[] m_endtime = new string[0];
		/// <summary>
		/// 開放期間限定艱難^の終了日時
		/// </summary>
		public string[] endtime
		{
			get { return m_endtime; }
			set { m_endtime = value; }
		}

        public override void Deserialize(Dictionary<string, object> familyList)
        {
			m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			m_story = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "story", false));
			m_endtime = aParam.Deserialize_Arr<string>(aParam.GetList(familyList, "endtime", false));
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
