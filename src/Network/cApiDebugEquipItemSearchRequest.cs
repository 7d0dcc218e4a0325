/*
 * Describes a POST to api/v1/debug/equipitemsearch on the game server, with authCheck true and a
 * retry count of 1. The caller sets a signed type and three unsigned values: charaID, slot and
 * grade. Serialize writes all four as JSON numbers, and the reply is read into a
 * cApiDebugEquipItemSearchResponse.
 */
using UnityEngine;

namespace Samurai.Network
{
	public class cApiDebugEquipItemSearchRequest : aApiRequest
	{	
		private const int REQUEST_COUNT = 1;
		
		static readonly string API_NAME = "DebugEquipItemSearch";
		static readonly string API_PATH = "api/v1/debug/equipitemsearch";
		static readonly eServerType SERVER_TYPE = eServerType.Game;
		static readonly bool AUTH_CHECK = true;
		static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Post;

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }

		//レスポンスデータ作成
		public override aApiResponse createResponseData ()
		{
			return new cApiDebugEquipItemSearchResponse () ;
		}
		
		//Rest種別
		private int m_type;

		private uint m_charaID;

		private uint m_slot;

		private uint m_grade;

		public cApiDebugEquipItemSearchRequest()
		{
		}

		public int type
		{
			get
			{
				return m_type ;
			}
			set
			{
				m_type = value ;
			}
		}
		
		public uint charaID
		{
			get
			{
				return m_charaID ;
			}
			set
			{
				m_charaID = value ;
			}
		}
		
		public uint slot
		{
			get
			{
				return m_slot ;
			}
			set
			{
				m_slot = value ;
			}
		}
		
		public uint grade
		{
			get
			{
				return m_grade ;
			}
			set
			{
				m_grade = value ;
			}
		}
		
		public override string Serialize () 
		{
			// All four fields are value types, so none can be null and unset ones are written as
			// 0. type 1, charaID 2, slot 3 and grade 4 give
			// {"type":1,"charaID":2,"slot":3,"grade":4,}.
			return "{\"type\":" + m_type.ToString() + ",\"charaID\":" + m_charaID.ToString() + ",\"slot\":" + m_slot.ToString() + ",\"grade\":" + m_grade.ToString() + ",}";
		}
		public override string GetQueryString ()
		{
			return null;
		}
	}
}
