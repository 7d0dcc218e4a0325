/*
 * Holds the playcount reply. Deserialize reads the result code, a plain int array of counts via
 * Deserialize_Arr, and the Notices list from the decoded JSON dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestPlayCountGetResponse : aApiResponse
	{
		private cApiQuestPlayCountGetResponse.eCode m_code;
		/// <summary>
		/// Starts empty so readers get length zero, not null, before Deserialize runs.
		/// </summary>
		private int[] m_count = new int[0];


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
		}

		public cApiQuestPlayCountGetResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public int[] count
		{
			get { return m_count; }
			set { m_count = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestPlayCountGetResponse.eCode>(aParam.GetString(familyList, "code"));
			m_count = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "count", false));

			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
