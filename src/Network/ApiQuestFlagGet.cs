//----------------------------------------------------------------------
//!< 終了者フラグのリスト取得
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Request
	public class cApiQuestFlagGetRequest : aApiRequest {

		/// <summary>
		/// The constants make this an authenticated GET to the game server, with REQUEST_COUNT
		/// reported as its retry count.
		/// </summary>
		const int REQUEST_COUNT=1;
		const string API_NAME="QuestFlagGet";
		const string API_PATH="api/v1/quest/flag";
		const eServerType SERVER_TYPE=eServerType.Game;
		const bool AUTH_CHECK=true;
		const eHttpMethod HTTP_METHOD=eHttpMethod.Get;

		//!< コンストラクタ
		public cApiQuestFlagGetRequest(){}

		/// <summary>
		/// With no request fields, Serialize returns null and GetQueryString an empty string, so
		/// the request carries no parameters of its own.
		/// </summary>
		public override int retryCount{ get{ return REQUEST_COUNT; } }
		public override string apiName{ get{ return API_NAME; } }
		public override string apiPath{ get{ return API_PATH; } }
		public override eServerType serverType{ get{ return SERVER_TYPE; } }
		public override bool authCheck{ get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod{ get{ return HTTP_METHOD; } }

		//!< レスポンス用オブジェクトの生成
		public override aApiResponse createResponseData(){ return new cApiQuestFlagGetResponse(); }

		//!< リクエストのJSON文字列を返却
		public override string Serialize(){ return null; }

		//!< クエリストリングの生成
		public override string GetQueryString(){ return string.Empty; }
	}


	// Setter
	public class cApiQuestFlagGetResponse : aApiResponse {

		/// <summary>
		/// OK is the only value the code string can be parsed into.
		/// </summary>
		public enum eCode{
			OK,
		}

		private eCode m_code;//!< レスポンス結果
		/// <summary>
		/// Empty until Deserialize replaces it, so reading it before then yields zero entries.
		/// </summary>
		private uint[] m_flag=new uint[0];//!< 終了リストフラグのリスト

		//!< コンストラクタ
		public cApiQuestFlagGetResponse(){}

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

			// The flag list is converted to uint by Deserialize_Arr, with false passed to GetList,
			// while Notices passes true.
			m_flag=aParam.Deserialize_Arr<uint>( aParam.GetList( familyList, "flag", false ) );

			// Notices
			m_Notices=aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ) ,true );
		}
	}
}
