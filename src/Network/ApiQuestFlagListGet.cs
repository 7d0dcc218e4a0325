/*
 * Requests a flag list for a caller-chosen set of quest IDs and parses the reply. The request
 * sends no body and puts its IDs into a single id query parameter. createResponseData hands the
 * shared network code a response object that reads the code, the flag list as uints and the
 * notices.
 */
using System;
//----------------------------------------------------------------------
//!< 終了者フラグのリスト取得
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Request
	public class cApiQuestFlagListGetRequest : aApiRequest {

		/// <summary>
		/// Authenticated GET on the game server; these constants are read only through the
		/// overridden properties.
		/// </summary>
		const int REQUEST_COUNT=1;
		const string API_NAME="QuestFlagListGet";
		const string API_PATH="api/v1/quest/flaglist";
		const eServerType SERVER_TYPE=eServerType.Game;
		const bool AUTH_CHECK=true;
		const eHttpMethod HTTP_METHOD=eHttpMethod.Get;

		//!< 可変リクエスト
		private int[] m_id=new int[0];//!< クエストIDのリスト

		//!< コンストラクタ
		public cApiQuestFlagListGetRequest(){}

		//!< プロパティ（基本情報）
		public override int retryCount{ get{ return REQUEST_COUNT; } }
		public override string apiName{ get{ return API_NAME; } }
		public override string apiPath{ get{ return API_PATH; } }
		public override eServerType serverType{ get{ return SERVER_TYPE; } }
		public override bool authCheck{ get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod{ get{ return HTTP_METHOD; } }

		//!< レスポンス用オブジェクトの生成
		public override aApiResponse createResponseData(){ return new cApiQuestFlagListGetResponse(); }

		//!< クエストIDのリスト
		public int[] id{
			// GetQueryString joins these IDs with commas and URL-escapes the result, so 3 and 15
			// become 3,15 with the comma percent-encoded. An empty array gives id= with no value,
			// and a null array makes Array.ConvertAll throw ArgumentNullException.
			get{ return m_id; }
			set{ m_id=value; }
		}

		//!< リクエストのJSON文字列を返却
		public override string Serialize(){ return null; }

		//!< クエリストリングの生成
		public override string GetQueryString(){ return
				// id=<int,int,int,...>
				"id="+UnityEngine.WWW.EscapeURL(string.Join( ",",Array.ConvertAll(m_id,val=>val.ToString()) ))+string.Empty;
		}
	}


	// Setter
	public class cApiQuestFlagListGetResponse : aApiResponse {

		public enum eCode{
			OK,
		}

		private eCode m_code;//!< レスポンス結果
		private uint[] m_flag=new uint[0];//!< 終了リストフラグのリスト

		//!< コンストラクタ
		public cApiQuestFlagListGetResponse(){}

		//!< レスポンス結果
		public eCode code{
			get{ return m_code; }
			set{ m_code=value; }
		}

		public uint[] flag{
			get{ return m_flag; }
			set{ m_flag=value; }
		}

		//!< 受け取ったJSON文字列を元に，自身のデータを設定します
		public override void Deserialize( System.Collections.Generic.Dictionary<string,object> familyList ){
			// レスポンス結果
			m_code=aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );
			// Parsed the same way as the QuestFlagGet response, by Deserialize_Arr to uint from
			// the flag list.
			m_flag=aParam.Deserialize_Arr<uint>( aParam.GetList( familyList, "flag", false ) );

			// Notices
			m_Notices=aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
