/*
 * Describes a GET to api/v1/common/information on the game server, with authCheck true and a retry
 * count of 1. Its only input, Id, goes into the query string rather than a body. So Serialize
 * returns null, and createResponseData gives a cApiCommonInformationResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiCommonInformationRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "CommonInformation";
		static readonly string API_PATH = "api/v1/common/information";
		static readonly eServerType SERVER_TYPE = eServerType.Game;
		static readonly bool AUTH_CHECK = true;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		//レスポンスデータ作成
		public override aApiResponse createResponseData ()
		{
			return new cApiCommonInformationResponse () ;
		}
		
		//Rest種別
		private uint m_Id;

		public cApiCommonInformationRequest()
		{
		}

		public uint Id
		{
			get
			{
				return m_Id ;
			}
			set
			{
				m_Id = value ;
			}
		}
		
		public override string Serialize () 
		{
			return null;
		}
		public override string GetQueryString ()
		{
			// Id is unsigned and always formatted, so an unset request yields Id=0 and Id 42 gives
			// Id=42. Appending string.Empty leaves the text unchanged.
			return "Id=" + m_Id.ToString() + string.Empty;
		}
	}
}
