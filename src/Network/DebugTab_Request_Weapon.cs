/*
 * Defines three debug calls on weapons: get, set a break flag, and set an effect. Each request
 * class carries fixed endpoint settings and writes its numeric or boolean fields into a hand-built
 * POST body. The three response classes share one shape: a code, a cWeaponParam read from the
 * "param" hash, and the Notices list. They follow the requests in the order effect, break, get,
 * and each request's createResponseData returns its own one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.Network
{
/// <summary>
/// デバッグ：武器獲得
/// </summary>
public class cApiDebugWeaponGetRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugWeaponGet";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/weaponget";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Fixed settings: retry count 1, the debug/weaponget path on the Game server, auth check on,
	/// and POST.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Returns cApiDebugWeaponGetResponse, which is declared last in this file.
		return new cApiDebugWeaponGetResponse();
	}
	
	/// <summary>
	/// id and level are unsigned and default to 0.
	/// </summary>
	uint m_id;
	public uint id {get{ return m_id;} set{ m_id = value; }}
	
	uint m_level;
	public uint level {get{ return m_level;} set{ m_level = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// For example, id 300 and level 5 give the body {"id":300,"level":5,}.
		json += "\"id\":" + m_id + ",";
		json += "\"level\":" + m_level + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


/// <summary>
/// デバッグ：武器破壊フラグ
/// </summary>
public class cApiDebugWeaponBreakRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugWeaponBreak";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/weaponbreak";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Same fixed pattern, pointing at debug/weaponbreak.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Returns the break response, which is declared after the effect response.
		return new cApiDebugWeaponBreakResponse();
	}
	
	uint m_serial;
	public uint serial {get{ return m_serial;} set{ m_serial = value; }}
	
	/// <summary>
	/// Defaults to false until set.
	/// </summary>
	bool m_flag;
	public bool flag {get{ return m_flag;} set{ m_flag = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		json += "\"serial\":" + m_serial + ",";
		// Lowercase false/true is written explicitly, because a concatenated C# bool would appear
		// as False/True. For example, serial 8 and flag true give {"serial":8,"flag":true,}.
		json += "\"flag\":" + ( (m_flag == false) ? "false" : "true") + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


/// <summary>
/// デバッグ：武器効果
/// </summary>
public class cApiDebugWeaponEffectRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugWeaponEffect";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/weaponeffect";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Same fixed pattern, pointing at debug/weaponeffect.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		return new cApiDebugWeaponEffectResponse();
	}
	
	uint m_serial;
	public uint serial {get{ return m_serial;} set{ m_serial = value; }}
	
	uint m_effect;
	public uint effect {get{ return m_effect;} set{ m_effect = value; }}
	
	/// <summary>
	/// ratio is a byte, so it can only hold 0 to 255. Setting it from an int needs an explicit
	/// cast, and the value is written as a plain number.
	/// </summary>
	byte m_ratio;
	public byte ratio {get{ return m_ratio;} set{ m_ratio = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// Written in the order serial, effect, ratio. For example, serial 8, effect 4 and ratio 50
		// give {"serial":8,"effect":4,"ratio":50,}.
		json += "\"serial\":" + m_serial + ",";
		json += "\"effect\":" + m_effect + ",";
		json += "\"ratio\":" + m_ratio + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugWeaponEffectResponse: aApiResponse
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
	private cWeaponParam m_param;

	public cApiDebugWeaponEffectResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cWeaponParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugWeaponEffectResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// A new cWeaponParam is built on every Deserialize before the "param" hash is read into
		// it.
		m_param = new cWeaponParam();
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 武器データ
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}


public class cApiDebugWeaponBreakResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	/// <summary>
	/// Holds the weapon as returned after the break flag change. It is null until Deserialize runs.
	/// </summary>
	private cWeaponParam m_param;

	public cApiDebugWeaponBreakResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cWeaponParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugWeaponBreakResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// Same steps as the effect response: a fresh cWeaponParam is filled from "param".
		m_param = new cWeaponParam();
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 武器データ
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}


public class cApiDebugWeaponGetResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	/// <summary>
	/// Holds the weapon the get call produced. It is null until Deserialize runs.
	/// </summary>
	private cWeaponParam m_param;

	public cApiDebugWeaponGetResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public cWeaponParam param { get { return m_param;} set { m_param = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugWeaponGetResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// Builds a new cWeaponParam and fills it from "param", the same way the other two weapon
		// responses do.
		m_param = new cWeaponParam();
		m_param.Deserialize( aParam.GetHash( familyList, "param" ) );					// 獲得した武器
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}
}
