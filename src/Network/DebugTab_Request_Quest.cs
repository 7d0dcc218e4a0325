/*
 * Defines four debug quest calls (stack init, single clear, clear-all and range unlock), each as a
 * request class paired with its response class. A request exposes fixed endpoint settings through
 * overridden properties and writes its current field values into a hand-built JSON body in
 * Serialize. It also returns null from GetQueryString. createResponseData ties each request to its
 * own response type, whose Deserialize reads the code string and the Notices list from the reply
 * dictionary. Properties must be set before Serialize is called, because the body is built from
 * whatever the fields hold at that moment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.Network
{
/// <summary>
/// スタック：初期化
/// </summary>
public class cApiDebugStackInitRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugStackInit";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/stackinit";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Fixed for every instance: retry count 1, the debug/stackinit path on the Game server, auth
	/// check on, and POST.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Pairs this request with cApiDebugStackInitResponse and returns a fresh instance each
		// time.
		return new cApiDebugStackInitResponse();
	}

	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		// This call has no parameters, so the body is only the two braces, "{}".
		string json = "{";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugStackInitResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugStackInitResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		// eCode defines only OK (0), so the "code" text is mapped onto that single member.
		m_code = aParam.Deserialize_Enum<cApiDebugStackInitResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：クエストクリア
/// </summary>
public class cApiDebugQuestClearRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugQuestClear";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/quest_clear";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Same fixed pattern as the other requests, pointing at debug/quest_clear.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Returns a fresh cApiDebugQuestClearResponse each call.
		return new cApiDebugQuestClearResponse();
	}
	
	/// <summary>
	/// Quest id sent as an unsigned number. It is 0 if the property is never set.
	/// </summary>
	uint m_id;
	public uint id {get{ return m_id;} set{ m_id = value; }}
	
	/// <summary>
	/// Difficulty is also unsigned and defaults to 0.
	/// </summary>
	uint m_difficulty;
	public uint difficulty {get{ return m_difficulty;} set{ m_difficulty = value; }}
	
	/// <summary>
	/// Defaults to false, so an unset request sends "clear":false.
	/// </summary>
	bool m_clear;
	public bool clear {get{ return m_clear;} set{ m_clear = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// Fields are written in the fixed order id, difficulty, clear, each followed by a comma.
		// For example, id 12, difficulty 2 and clear true give
		// {"id":12,"difficulty":2,"clear":true,}.
		json += "\"id\":" + m_id + ",";
		json += "\"difficulty\":" + m_difficulty + ",";
		// The ternary writes lowercase false/true. Concatenating a C# bool directly would produce
		// False/True, which are not JSON literals.
		json += "\"clear\":" + ( (m_clear == false) ? "false" : "true") + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugQuestClearResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugQuestClearResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		// Same code mapping as the other responses. Only OK (0) can be named by eCode.
		m_code = aParam.Deserialize_Enum<cApiDebugQuestClearResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：クエスト一括クリア
/// </summary>
public class cApiDebugQuestClearAllRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugQuestClearAll";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/questclearall";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		return new cApiDebugQuestClearAllResponse();
	}
	
	/// <summary>
	/// The only parameter of the clear-all call.
	/// </summary>
	bool m_clear;
	public bool clear {get{ return m_clear;} set{ m_clear = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// With m_clear left at its default, the body is {"clear":false,}.
		json += "\"clear\":" + ( (m_clear == false) ? "false" : "true") + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugQuestClearAllResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugQuestClearAllResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		// Reads the code the same way as the single-clear response.
		m_code = aParam.Deserialize_Enum<cApiDebugQuestClearAllResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：指定範囲のクエストを解放
/// </summary>
public class cApiDebugQuestUnlockRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugQuestUnlock";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/questunlock";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		return new cApiDebugQuestUnlockResponse();
	}
	
	/// <summary>
	/// start_id and end_id are signed ints, unlike the uint ids of the other quest calls. A
	/// negative value is therefore written as-is, for example -1.
	/// </summary>
	int m_start_id;
	public int start_id {get{ return m_start_id;} set{ m_start_id = value; }}
	
	int m_end_id;
	public int end_id {get{ return m_end_id;} set{ m_end_id = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// No ordering between the two bounds is enforced here; both are copied into the body as
		// given. For example, start_id 100 and end_id 120 give {"start_id":100,"end_id":120,}.
		json += "\"start_id\":" + m_start_id + ",";
		json += "\"end_id\":" + m_end_id + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugQuestUnlockResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugQuestUnlockResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		// Reads code and Notices only. The unlock response carries no quest data back.
		m_code = aParam.Deserialize_Enum<cApiDebugQuestUnlockResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}
}
