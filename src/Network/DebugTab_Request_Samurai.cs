/*
 * Defines three debug calls that act on samurai: train, set a luck correction, and get a new
 * samurai. Each is a request class paired with a response class. Each request carries unsigned or
 * signed numbers that Serialize writes into a hand-built POST body, and returns null from
 * GetQueryString. createResponseData links each request to its own response. That response's
 * Deserialize reads the code, then one cSamuraiParam from the "param" hash, then the Notices list,
 * so the caller gets the samurai's state after the change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.Network
{
/// <summary>
/// デバッグ：侍トレーニング
/// </summary>
public class cApiDebugSamuraiTrainRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugSamuraiTrain";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/samuraitrain";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Fixed settings: retry count 1, the debug/samuraitrain path on the Game server, auth check
	/// on, and POST.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Returns a fresh cApiDebugSamuraiTrainResponse on each call.
		return new cApiDebugSamuraiTrainResponse();
	}
	
	/// <summary>
	/// The serial is the only parameter sent. It defaults to 0 when not set.
	/// </summary>
	uint m_serial;
	public uint serial {get{ return m_serial;} set{ m_serial = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// For example, serial 42 gives the body {"serial":42,}.
		json += "\"serial\":" + m_serial + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugSamuraiTrainResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	/// <summary>
	/// Null until Deserialize runs; after that it holds the samurai parsed from "param".
	/// </summary>
	private cSamuraiParam m_param;

	public cApiDebugSamuraiTrainResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cSamuraiParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugSamuraiTrainResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// A new cSamuraiParam is created on every Deserialize. A param reference kept from an
		// earlier call therefore keeps its old values.
		m_param = new cSamuraiParam();
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 侍データ
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：侍ラック補正値変更
/// </summary>
public class cApiDebugSamuraiLuckRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugSamuraiLuck";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/samurailuck";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Same fixed pattern, pointing at debug/samurailuck.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		return new cApiDebugSamuraiLuckResponse();
	}
	
	uint m_serial;
	public uint serial {get{ return m_serial;} set{ m_serial = value; }}
	
	/// <summary>
	/// luck is signed, so negative corrections are allowed and written with their minus sign.
	/// </summary>
	int m_luck;
	public int luck {get{ return m_luck;} set{ m_luck = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		json += "\"serial\":" + m_serial + ",";
		// Serial comes first, then luck. For example, serial 42 and luck -3 give
		// {"serial":42,"luck":-3,}.
		json += "\"luck\":" + m_luck + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugSamuraiLuckResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	/// <summary>
	/// Null until Deserialize fills it from the reply.
	/// </summary>
	private cSamuraiParam m_param;

	public cApiDebugSamuraiLuckResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cSamuraiParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugSamuraiLuckResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// Same steps as the train response: a new cSamuraiParam is built before the "param" hash
		// is read into it.
		m_param = new cSamuraiParam();
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 侍データ
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：侍獲得
/// </summary>
public class cApiDebugSamuraiGetRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugSamuraiGet";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/samuraiget";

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
		return new cApiDebugSamuraiGetResponse();
	}
	
	/// <summary>
	/// id, type and level are all unsigned. Each defaults to 0 if left unset.
	/// </summary>
	uint m_id;
	public uint id {get{ return m_id;} set{ m_id = value; }}
	
	uint m_type;
	public uint type {get{ return m_type;} set{ m_type = value; }}
	
	uint m_level;
	public uint level {get{ return m_level;} set{ m_level = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// Written in the order id, type, level. For example, id 1001, type 2 and level 10 give
		// {"id":1001,"type":2,"level":10,}.
		json += "\"id\":" + m_id + ",";
		json += "\"type\":" + m_type + ",";
		json += "\"level\":" + m_level + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugSamuraiGetResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	private cSamuraiParam m_param;

	public cApiDebugSamuraiGetResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cSamuraiParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugSamuraiGetResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_param = new cSamuraiParam();
		// Here the nested object holds the newly obtained samurai rather than an existing one.
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 獲得した侍
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}
}
