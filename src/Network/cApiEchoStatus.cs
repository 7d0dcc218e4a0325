/*
 * Request and response for a debug echo-status endpoint. The request hands the base class its
 * fixed routing settings and builds a JSON body from status and code by string concatenation.
 * createResponseData supplies the response object, whose Deserialize reads the code string into
 * eCode.
 */
namespace Samurai.Network {
	using System.Collections.Generic;
	using UnityEngine;

	public class cApiEchoStatusRequest : aApiRequest {
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "EchoStatus";
		private static readonly string API_PATH = "api/v1/debug/echostatus";
		private static readonly eServerType SERVER_TYPE = eServerType.Game;
		private static readonly bool AUTH_CHECK = true;
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount {
			get { return REQUEST_COUNT; }
		}

		public override string apiName {
			get { return API_NAME; }
		}

		public override string apiPath {
			get { return API_PATH; }
		}

		public override eServerType serverType {
			get { return SERVER_TYPE; }
		}

		public override bool authCheck {
			get { return AUTH_CHECK; }
		}

		public override eHttpMethod httpMethod {
			get { return HTTP_METHOD; }
		}

		public override aApiResponse createResponseData() {
			return new cApiEchoStatusResponse();
		}

		public int status {
			get { return m_status; }
			set { m_status = value; }
		}

		public string code {
			get { return m_code; }
			set { m_code = value; }
		}

		/// <summary>
		/// The code is placed between quotes as given; for example, status 500 and code abc produce
		/// {"status":500,"code":"abc",}.
		/// </summary>
		public override string Serialize() {
			return "{" + 
			"\"status\":" + m_status + "," + 
			"\"code\":\"" + m_code + "\"," + 
			"}";
		}

		public override string GetQueryString() {
			// There is no query string; the data travels in the POST body built by Serialize.
			return null; // 使いません
		}

		private int m_status;
		private string m_code;
	}

	public class cApiEchoStatusResponse : aApiResponse {
		public enum eCode {
			OK, // エンドポイントが存在して、ステータス、ボディを返却することに成功
		}

		public eCode code {
			get { return m_code; }
			set { m_code = value; }
		}

		public override void Deserialize( Dictionary<string, object> familyList ) {
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
		}

		private eCode m_code;
	}
}
