/*
 * Holds the reply to the quest flag-part request. Deserialize copies three things from the decoded
 * JSON dictionary into the fields: the result code, an array of unsigned flag values and the
 * Notices list. Callers then read them through the properties.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiQuestFlagPartGetResponse : aApiResponse
	{
		private cApiQuestFlagPartGetResponse.eCode m_code;
		/// <summary>
		/// Starts empty, so flag has length zero rather than null until Deserialize replaces it.
		/// </summary>
		private uint[] m_flag = new uint[0];


		public enum eCode
		{
			/// <summary>
			/// 正常終了
			/// </summary>
			OK = 0,
		}

		public cApiQuestFlagPartGetResponse.eCode code
		{
			get { return m_code; }
			set { m_code = value; }
		}
		public uint[] flag
		{
			get { return m_flag; }
			set { m_flag = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_code = aParam.Deserialize_Enum<cApiQuestFlagPartGetResponse.eCode>(aParam.GetString(familyList, "code"));
			m_flag = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "flag", false));

			// m_Notices is inherited from aApiResponse, and each response class here fills it last
			// from the Notices key.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	}
}
