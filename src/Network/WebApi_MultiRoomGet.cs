/*
 * Defines the GET call that fetches the multi room list and the response object its reply is
 * deserialized into. The request sends no body and no query, and createResponseData ties it to
 * cApiMultiRoomGetResponse, whose Deserialize fills the code, rooms and notices from the parsed
 * hash.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

namespace Samurai.Network
{
	/// <summary>
	/// マルチルームの一覧取得要求
	/// </summary>
	public class cApiMultiRoomGetRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "MultiRoomGet";// APIｺﾏﾝﾄﾞ名
		private static readonly string API_PATH = "api/v1/multi/room";// API実行ﾊﾟｽ
		private static readonly eServerType SERVER_TYPE = eServerType.Game;// ｻｰﾊﾞｰﾀｲﾌﾟ
		private static readonly bool AUTH_CHECK = true;// 認証ﾁｪｯｸﾌﾗｸﾞ
		private static readonly eHttpMethod HTTP_METHOD = eHttpMethod.Get;// Post/Get

		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck { get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		/// <summary>
		/// Tells the base class which response type to create for this call, so the reply is read
		/// as a room list.
		/// </summary>
		public override aApiResponse createResponseData() { return new cApiMultiRoomGetResponse(); }

		public cApiMultiRoomGetRequest()
		{
		}

		public override string Serialize()
		{
			// A GET carries no body, so there is nothing to serialize.
			return null;
		}

		public override string GetQueryString()
		{
			// No parameters are appended to the path for this call.
			return string.Empty;
		}
	}

	/// <summary>
	/// マルチルームの一覧取得応答
	/// </summary>
	public class cApiMultiRoomGetResponse : aApiResponse
	{
		private eCode m_code;
		/// <summary>
		/// Starts as an empty array, so Rooms reads as empty rather than null before Deserialize
		/// runs.
		/// </summary>
		private cMultiRoom[] m_Rooms = new cMultiRoom[0];

		public cApiMultiRoomGetResponse()
		{
		}

		/// <summary>処理結果コード</summary>
		public eCode code
		{
			get { return this.m_code; }
			set { this.m_code = value; }
		}

		/// <summary>room list</summary>
		public cMultiRoom[] Rooms
		{
			get { return this.m_Rooms; }
			set { this.m_Rooms = value; }
		}

		/// <summary>
		/// デシリアライズ
		/// </summary>
		/// <param name="familyList">逆シリアル化するハッシュ</param>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			//処理結果コード
			this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			//room list
			this.m_Rooms = aParam.Deserialize_ObjectArr<cMultiRoom>(aParam.GetList(familyList, "Rooms"));
			//お知らせ一覧
			this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true));
		}

		/// <summary>処理結果</summary>
		public enum eCode
		{
			/// <summary>OK</summary>
			OK = 0,
		}
	}
}
