/*
 * Sends client error reports to api/v1/common/report as an authenticated POST. The report array is
 * written into the JSON body by aParam.Serialize_ObjectArr, and the reply is read back as
 * cApiErrorReportResponse.
 */
using System.Runtime;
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
	//================================================
	/// <summary>
	/// ErrorReportリクエストデータ
	/// </summary>
	/// <remarks>
	/// デバッグ用リクエストタイプです。
	/// </remarks>
	public class cApiErrorReportRequest : aApiRequest 
	{
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "ErrorReport";
		private const string API_PATH = "api/v1/common/report";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiErrorReportResponse(); }
		
		/// <summary>報告情報</summary>
		private cReportParam[] m_report = new cReportParam[0];
		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass even if report is never set;
		/// assigning null through the setter removes that default.
		/// </summary>
		public cReportParam[] report { get { return m_report; } set { m_report = value; } }
			
		public override string Serialize()
		{
			// The whole array is handed to Serialize_ObjectArr, and its output is inserted as is
			// after "report":.
			return "{" + 				"\"report\":" + aParam.Serialize_ObjectArr(m_report) + ","			+ "}";
		}
		
		public override string GetQueryString()
		{
			// There is no query string; the reports go only in the body.
			return null;
		}		
	}
}
