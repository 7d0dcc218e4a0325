//----------------------------------------------------------------------
//!< クエストコンティニュー
//----------------------------------------------------------------------
namespace Samurai.Network
{
	// Request
	public class cApiQuestContinueRequest : aApiRequest {

		/// <summary>
		/// These six constants are read only by the overridden properties below, which is how the
		/// shared request code learns the endpoint, server, HTTP method, authentication flag and
		/// retry count, so the call's behaviour is changed here rather than in the properties.
		/// </summary>
		const int REQUEST_COUNT=1;
		const string API_NAME="QuestContinue";
		const string API_PATH="api/v1/quest/retry";
		const eServerType SERVER_TYPE=eServerType.Game;
		const bool AUTH_CHECK=true;
		const eHttpMethod HTTP_METHOD=eHttpMethod.Post;

		//!< 可変リクエスト
		uint m_uid;//!< 誰が

		//!< コンストラクタ
		public cApiQuestContinueRequest(){}

		//!< プロパティ（基本情報）
		public override int retryCount{ get{ return REQUEST_COUNT; } }
		public override string apiName{ get{ return API_NAME; } }
		public override string apiPath{ get{ return API_PATH; } }
		public override eServerType serverType{ get{ return SERVER_TYPE; } }
		public override bool authCheck{ get{ return AUTH_CHECK; } }
		public override eHttpMethod httpMethod{ get{ return HTTP_METHOD; } }

		//!< レスポンス用オブジェクトの生成
		public override aApiResponse createResponseData(){ return new cApiQuestContinueResponse(); }

		//!< 誰が
		public uint uid{
			get{ return m_uid; }
			set{ m_uid=value; }
		}

		//!< リクエストのJSON文字列を返却
		public override string Serialize(){
			// The body is built by plain string concatenation and carries only the uid, written as
			// an unquoted decimal. GetQueryString returns null because nothing travels in the URL.
			return
				"{" +
					"\"uid\":"+m_uid.ToString()+"," +
				"}";
		}

		//!< クエリストリングの生成
		public override string GetQueryString(){ return null; }
	}


	// Setter
	public class cApiQuestContinueResponse : aApiResponse {

		/// <summary>
		/// OK is the only member, so the code string from the server is parsed against that single
		/// name.
		/// </summary>
		public enum eCode{
			OK,
		}

		/// <summary>
		/// Deserialize fills these from the keys code, GemFree and GemPaid, and reads the inherited
		/// notice list there too, passing true to both list helpers.
		/// </summary>
		private eCode m_code;//!< レスポンス結果
		private uint m_GemFree;//!< フリージェムの数
		private uint m_GemPaid;//!< 有償ジェムの数

		//!< コンストラクタ
		public cApiQuestContinueResponse(){}

		//!< レスポンス結果
		public eCode code{
			get{ return m_code; }
			set{ m_code=value; }
		}

		//!< フリージェムの数
		public uint GemFree{
			get{ return m_GemFree; }
			set{ m_GemFree=value; }
		}

		//!< 有償ジェムの数
		public uint GemPaid{
			get{ return m_GemPaid; }
			set{ m_GemPaid=value; }
		}

		//!< 受け取ったJSON文字列を元に，自身のデータを設定します
		public override void Deserialize( System.Collections.Generic.Dictionary<string,object> familyList ){
			// レスポンス結果
			m_code=aParam.Deserialize_Enum<eCode>( aParam.GetString( familyList, "code" ) );

			// フリージェムの数
			m_GemFree=aParam.Cast<uint>( familyList, "GemFree" );

			// 有償ジェムの数
			m_GemPaid=aParam.Cast<uint>( familyList, "GemPaid" );

			// Notices
			m_Notices=aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
		}
	}
}
