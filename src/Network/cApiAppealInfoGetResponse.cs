/*
 * Holds the result code, the appeal list and the notices of the appeal info call.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiAppealInfoGetResponse : aApiResponse
	{
		public enum eCode
		{
			OK
		}

		public cApiAppealInfoGetResponse.eCode code
		{
			get
			{
				return this.m_code;
			}
			set
			{
				this.m_code = value;
			}
		}

		public cAppealParam[] appealList
		{
			get
			{
				return this.m_appealList;
			}
			set
			{
				this.m_appealList = value;
			}
		}

		public override void Deserialize(Dictionary<string, object> familyList)
		{
			// The code string is parsed into eCode, whose only member is OK. The appeal list
			// starts as an empty array, so it is non-null before deserializing.
			m_code = Deserialize_Enum<cApiAppealInfoGetResponse.eCode>(GetString(familyList, "code"));
			m_appealList = Deserialize_ObjectArr<cAppealParam>(GetList(familyList, "appealList", false), false);
			m_Notices = Deserialize_ObjectArr<cNoticeParam>(GetList(familyList, "Notices", true), true);
		}

		private cApiAppealInfoGetResponse.eCode m_code;
		private cAppealParam[] m_appealList = new cAppealParam[0];

		public cApiAppealInfoGetResponse()
		{
		}
	}
}
