/*
 * Holds an auth migrate reply: Deserialize copies old_device_id as a string, fills the shared
 * Notices list, and eCode names only OK.
 */
using System.Collections.Generic;
using System.Text;

namespace Samurai.Network
{
	public class cApiAuthMigrateResponse : aApiResponse
	{
		public enum eCode
		{
			OK = 0,
		}
		private string m_old_device_id;
		public string old_device_id { get{ return m_old_device_id; } set{ m_old_device_id = value; } }
		public override void Deserialize( Dictionary<string, object> familyList )
		{
			m_old_device_id = aParam.GetString( familyList, "old_device_id" );
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
