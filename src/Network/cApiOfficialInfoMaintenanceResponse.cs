/*
 * Parses the maintenance-info reply. Deserialize reads the code, two booleans for general and
 * hardware maintenance, and the schedule and body message strings, then the base response's
 * notices. Both strings are stored exactly as received, so the schedule text is never turned into
 * a date.
 */
using System.Collections.Generic;

namespace Samurai.Network {

	// メンテナンス情報取得
	public class cApiOfficialInfoMaintenanceResponse : aApiResponse {

		// レスポンスコード
		public enum eCode{
			OK = 0,
        }


		// ** インスタンスプロパティ ********************************

		// レスポンスコード
		private eCode m_code;
		public  eCode code{ get { return this.m_code; } set { this.m_code = value; } }

		// メンテナンス中かどうか
		private bool m_is_maintenance;
		public  bool is_maintenance{ get { return this.m_is_maintenance; } set { this.m_is_maintenance = value; } }

		// 作業メンテナンス中かどうか
		private bool m_hardware_maintenance;
		public  bool hardware_maintenance{ get { return this.m_hardware_maintenance; } set { this.m_hardware_maintenance = value; } }

		// メンテナンスの日付
		private string m_message_schedule;
		public  string message_schedule{ get { return this.m_message_schedule; } set { this.m_message_schedule = value; } }

		// メンテナンスのbodyメッセージ
		private string m_message_body;
		public  string message_body{ get { return this.m_message_body; } set { this.m_message_body = value; } }



		// ** インスタンスメソッド *******************************

		// ** 抽象メソッド ***************************************

		// デシリアライズ
		public override void Deserialize( Dictionary<string,object> familyList ) {
			this.m_code               = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// The two maintenance flags are read through aParam.Cast<bool> into separate fields,
			// and nothing here combines them into one state.
			this.m_is_maintenance     = aParam.Cast<bool>( familyList, "is_maintenance" );
			this.m_hardware_maintenance = aParam.Cast<bool>( familyList, "hardware_maintenance" );
			// message_schedule and message_body are fetched with aParam.GetString, the same way as
			// the code key.
			this.m_message_schedule   = aParam.GetString( familyList, "message_schedule" );
			this.m_message_body       = aParam.GetString( familyList, "message_body" );
			this.m_Notices            = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
