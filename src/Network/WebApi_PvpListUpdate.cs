/*
 * Pairs a GET request that refreshes the opponent list with the response type its reply is read
 * into. The request has no body or query. createResponseData hands back a cPvpListUpdateResponse,
 * whose Deserialize fills the result code, the opponent players and the inherited notices from the
 * decoded hash.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;

namespace Samurai.Network
{
	/// <summary>
	/// 対戦相手リストの更新要求
	/// </summary>
	public class cPvpListUpdateRequest : aApiRequest
	{
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "PvpListUpdate";// APIｺﾏﾝﾄﾞ名
		private static readonly string API_PATH = "api/v1/pvp/listupdate";// API実行ﾊﾟｽ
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
		/// Creates the object into which the reply to this request is deserialized.
		/// </summary>
		public override aApiResponse createResponseData() { return new cPvpListUpdateResponse(); }

		public cPvpListUpdateRequest()
		{
		}

		public override string Serialize()
		{
			// Null because a GET sends no request body.
			return null;
		}

		public override string GetQueryString()
		{
			// No query parameters are sent; the path alone identifies the call.
			return string.Empty;
		}
	}

	/// <summary>
	/// 対戦相手リストの更新応答
	/// </summary>
	public class cPvpListUpdateResponse : aApiResponse
	{
		/// <summary>
		/// eCode defines only OK, so the default value 0 already equals OK before Deserialize
		/// assigns the parsed code.
		/// </summary>
		private eCode m_code;
		/// <summary>
		/// Empty by default, so OpponentPlayers can be iterated before the response is filled.
		/// </summary>
		private cPvpPlayerListParam[] m_OpponentPlayers = new cPvpPlayerListParam[0];

		public cPvpListUpdateResponse()
		{
		}

		/// <summary>処理結果コード</summary>
		public eCode code
		{
			get { return this.m_code; }
			set { this.m_code = value; }
		}

		/// <summary>対戦相手プレイヤー情報</summary>
		public cPvpPlayerListParam[] OpponentPlayers
		{
			get { return this.m_OpponentPlayers; }
			set { this.m_OpponentPlayers = value; }
		}

		/// <summary>
		/// デシリアライズ
		/// </summary>
		/// <param name="familyList">逆シリアル化するハッシュ</param>
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			//処理結果コード
			this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
			//対戦相手プレイヤー情報
			this.m_OpponentPlayers = aParam.Deserialize_ObjectArr<cPvpPlayerListParam>(aParam.GetList(familyList, "OpponentPlayers"));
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
