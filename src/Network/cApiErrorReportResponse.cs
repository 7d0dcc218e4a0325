using System.Runtime;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : ErrorReport
	// URL : api/v1/common/report
	// ErrorReport
	//
	//[攻略]
	//デバッグ用リクエストタイプです。
	//[引数]
	//"report"   // 報告情報の配列
	//[
	//    {
	//        "bundleID":
	//        "userID":
	//        "token":
	//        "level":
	//        "type":
	//        "message":
	//        "stacktrace":
	//        "message2":
	//   },
	//　]
	//[返値]
	//成功時
	//    {"code":"OK"}
	//
	//失敗時
	//    {"code":"INVALID_REPORT"}
	//
	//================================================
	/// <summary>
	/// レスポンス : ErrorReport
	/// URL : api/v1/common/report
	/// </summary>
	public class cApiErrorReportResponse : aApiResponse 
	{
		/// <summary>ステータスコード</summary>
		public enum eCode
		{
			/// <summary>成功</summary>
			OK,
		}
		
		/// <summary>
		/// OK is the only status declared here; the header also lists INVALID_REPORT as a failure
		/// code.
		/// </summary>
		private cApiErrorReportResponse.eCode m_code;
	    public cApiErrorReportResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// Only the status and notices are read.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiErrorReportResponse.eCode>(aParam.GetString(familyList, "code"));
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
