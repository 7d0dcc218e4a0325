/*
 * Holds the old device ID and the notices returned by the achievement migrate call; Deserialize
 * reads both from the parsed JSON dictionary.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	public class cApiAchievementMigrateResponse : aApiResponse
	{
		public enum eCode
		{
			OK
		}

		public string old_device_id
		{
			get
			{
				return this.m_old_device_id;
			}
			set
			{
				this.m_old_device_id = value;
			}
		}

		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_old_device_id = GetString(familyList, "old_device_id");
			m_Notices = Deserialize_ObjectArr<cNoticeParam>(GetList(familyList, "Notices", true), true);
		}

		private string m_old_device_id;

		public cApiAchievementMigrateResponse()
		{
		}
	}
}
