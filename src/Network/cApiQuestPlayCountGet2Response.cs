/*
 * Holds the playcount2 reply. Deserialize reads the code, the count array and the Notices list.
 * Each count entry is a cPlayCountParam object built by Deserialize_ObjectArr, whereas
 * cApiQuestPlayCountGetResponse holds plain ints.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestPlayCountGet2Response : aApiResponse
	{
		private cApiQuestPlayCountGet2Response.eCode m_code;
		/// <summary>
		/// Starts empty, so count is never null before Deserialize runs.
		/// </summary>
		private cPlayCountParam[] m_count = new cPlayCountParam[0];


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
		}

		public cApiQuestPlayCountGet2Response.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public cPlayCountParam[] count
		{
			get { return m_count; }
			set { m_count = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestPlayCountGet2Response.eCode>(aParam.GetString(familyList, "code"));
			m_count = aParam.Deserialize_ObjectArr<cPlayCountParam>(aParam.GetList(familyList, "count", false), false);

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
