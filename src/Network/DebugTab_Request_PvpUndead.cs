/*
 * Defines a debug PvP win request and two response classes. Each response reads a result code and
 * a list of notices. cApiDebugPvpWinRequest sends a single id in a hand-built POST body from
 * Serialize. Its createResponseData returns a new cApiDebugPvpWinResponse, whose Deserialize fills
 * code and the inherited m_Notices from the parsed reply dictionary. cApiDebugPvpUndeadResponse
 * has the same two-field shape and the same Deserialize steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.Network
{
public class cApiDebugPvpUndeadResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugPvpUndeadResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		// GetString pulls the "code" entry as text, and Deserialize_Enum maps it onto eCode. OK
		// (0) is eCode's only member.
		m_code = aParam.Deserialize_Enum<cApiDebugPvpUndeadResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		// Notices go into the inherited m_Notices. This read passes true to both GetList and
		// Deserialize_ObjectArr, as every Notices read in these files does.
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}

/// <summary>
/// デバッグ：対戦勝利
/// </summary>
public class cApiDebugPvpWinRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugPvpWin";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/pvpwin";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// These overrides only return the static values above, so every instance reports the same
	/// retry count of 1, path, Game server, auth flag and POST method.
	/// </summary>
	public override int			retryCount {get{return REQUEST_COUNT;}}
	public override string		apiName	{get{return API_NAME;}}
	public override string		apiPath	{get{return API_PATH;}}
	public override eServerType	serverType	{get{return SERVER_TYPE;}}
	public override bool		authCheck	{get{return AUTH_CHECK;}}
	public override eHttpMethod	httpMethod	{get{return HTTP_METHOD;}}

	public override aApiResponse createResponseData()
	{
		// Returns a new, empty response on each call. Its code stays at the enum default OK (0)
		// until Deserialize runs.
		return new cApiDebugPvpWinResponse();
	}
	
	uint m_id;
	public uint id {get{ return m_id;} set{ m_id = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// The id is appended with a trailing comma. With id 7 the finished body reads {"id":7,}.
		json += "\"id\":" + m_id + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		// Returns null. The id travels only in the POST body built by Serialize.
		return null;
	}
}


public class cApiDebugPvpWinResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;

	public cApiDebugPvpWinResponse(){
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugPvpWinResponse.eCode>( aParam.GetString( familyList, "code" ) );	// 結果
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}
}
