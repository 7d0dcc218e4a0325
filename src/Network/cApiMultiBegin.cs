/*
 * Request and response for starting a multiplay session. The caller sets id, room, kunoichi, deck,
 * commands and boost, Serialize turns them into a JSON POST body, and createResponseData gives the
 * base class the response to fill. The response's Deserialize reads the result code, uid, item and
 * money lists, the host, port and token to connect with, a player param, a start time, an hmac and
 * notices. SerializeForBot writes most of them back out as JSON.
 */
namespace Samurai.Network {
	using System.Collections.Generic;
	using UnityEngine;

	public class cApiMultiBeginRequest : aApiRequest {
		private static readonly int REQUEST_COUNT = 1;
		private static readonly string API_NAME = "MultiBegin";
		private static readonly string API_PATH = "api/v1/multi/begin";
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
			return new cApiMultiBeginResponse();
		}

		public int id {
			get { return m_id; }
			set { m_id = value; }
		}

		public int room {
			get { return m_room; }
			set { m_room = value; }
		}

		public int kunoichi {
			get { return m_kunoichi; }
			set { m_kunoichi = value; }
		}

		public int deck {
			get { return m_deck; }
			set { m_deck = value; }
		}

		public int[] commands {
			get { return m_commands; }
			set { m_commands = value; }
		}

		public uint boost {
			get { return m_boost; }
			set { m_boost = value; }
		}

		/// <summary>
		/// Numeric fields are written unquoted, so id 1 and room 2 begin the body as
		/// {"id":1,"room":2, and commands goes through Serialize_Arr.
		/// </summary>
		public override string Serialize() {
			return "{" + 
			"\"id\":" + m_id + "," + 
			"\"room\":" + m_room + "," + 
			"\"kunoichi\":" + m_kunoichi + "," + 
			"\"deck\":" + m_deck + "," + 
			"\"commands\":" + aParam.Serialize_Arr( m_commands ) + "," + 
			"\"boost\":" + m_boost + "," + 
			"}";
		}

		public override string GetQueryString() {
			return null; // 使いません
		}

		private int m_id;
		private int m_room;
		private int m_kunoichi;
		private int m_deck;
		/// <summary>
		/// Starts as an empty array, so Serialize has an array to pass even if commands is never
		/// set.
		/// </summary>
		private int[] m_commands = new int[ 0 ];
		private uint m_boost;
	}

	public class cApiMultiBeginResponse : aApiResponse {
		public enum eCode {
			OK, // 契約トークンが割り当てられた
			QuestKunoichiLifeFew = 9,    // クノイチの体力が足りない
		}

		public eCode code {
			get { return m_code; }
			set { m_code = value; }
		}

		public uint uid {
			get { return m_uid; }
			set { m_uid = value; }
		}

		public int[] itemlist {
			get { return m_itemlist; }
			set { m_itemlist = value; }
		}

		public int[] moneylist {
			get { return m_moneylist; }
			set { m_moneylist = value; }
		}

		public string host {
			get { return m_host; }
			set { m_host = value; }
		}

		public int port {
			get { return m_port; }
			set { m_port = value; }
		}

		public string token {
			get { return m_token; }
			set { m_token = value; }
		}

		public cMultiPlayerParam param {
			get { return m_param; }
			set { m_param = value; }
		}

		public string start_at {
			get { return m_start_at; }
			set { m_start_at = value; }
		}

		public string hmac {
			get { return m_hmac; }
			set { m_hmac = value; }
		}

		public override void Deserialize( Dictionary<string, object> familyList ) {
			m_code = aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			m_uid = aParam.Cast<uint>( familyList, "uid" );
			m_itemlist = aParam.Deserialize_Arr<int>( aParam.GetList( familyList, "itemlist" ) );
			m_moneylist = aParam.Deserialize_Arr<int>( aParam.GetList( familyList, "moneylist" ) );
			m_host = aParam.GetString( familyList, "host" );
			m_port = aParam.Cast<int>( familyList, "port" );
			m_token = aParam.GetString( familyList, "token" );
			// param is always replaced with a fresh object before being filled, so after
			// Deserialize it is never null. SerializeForBot still checks for null to cover a
			// response that was never deserialized.
			m_param = new cMultiPlayerParam();
			m_param.Deserialize( aParam.GetHash( familyList, "param" ) );
			m_start_at = aParam.GetString( familyList, "start_at" );
			m_hmac = aParam.GetString( familyList, "hmac" );
			// m_Notices is inherited rather than declared in this class, and SerializeForBot does
			// not write it.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}

		/// <summary>
		/// The enum code is concatenated by name, so eCode 9 is written as "QuestKunoichiLifeFew"
		/// and 0 as "OK". Strings go between quotes as they stand, and a null string becomes an
		/// empty one.
		/// </summary>
		public string SerializeForBot() {
			return "{" + 
			"\"code\":\"" + m_code + "\"," +
			"\"uid\":" + m_uid + "," +
			"\"itemlist\":" + aParam.Serialize_Arr( m_itemlist ) + "," +
			"\"moneylist\":" + aParam.Serialize_Arr( m_moneylist ) + "," +
			"\"host\":\"" + m_host + "\"," +
			"\"port\":" + m_port + "," +
			"\"token\":\"" + m_token + "\"," +
			"\"param\":" + ( m_param != null ? m_param.Serialize() : "null" ) + "," +
			"\"start_at\":\"" + m_start_at + "\"," +
			"\"hmac\":\"" + m_hmac + "\"," +
			"}";
		}

		private eCode m_code;
		private uint m_uid;
		/// <summary>
		/// Empty defaults give SerializeForBot arrays to write even before Deserialize runs.
		/// </summary>
		private int[] m_itemlist = new int[ 0 ];
		private int[] m_moneylist = new int[ 0 ];
		private string m_host;
		private int m_port;
		private string m_token;
		private cMultiPlayerParam m_param;
		private string m_start_at;
		private string m_hmac;
	}
}
