/*
 * Defines a debug result-check call. It sends chosen player experience, samurai experience and
 * item values, and gets back a full result summary. The request writes its three ints into a
 * hand-built POST body. Its createResponseData supplies cApiDebugResultCheckResponse, whose
 * Deserialize reads thirteen keys from the reply dictionary into scalars, arrays, one nested item
 * object and the inherited notices. The response constructor gives its four array fields empty
 * arrays, so they can be read before Deserialize runs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Samurai.Network
{
/// <summary>
/// デバッグ：リザルト確認
/// </summary>
public class cApiDebugResultCheckRequest : aApiRequest
{
	/// <summary>リトライ回数		</summary>
	private static readonly int	REQUEST_COUNT = 1;

	/// <summary>API名				</summary>
	private static readonly string	API_NAME	= "DebugResultCheck";

	/// <summary>パス				</summary>
	private static readonly string	API_PATH	= "api/v1/debug/resultcheck";

	/// <summary>サーバタイプ		</summary>
	private static readonly eServerType	SERVER_TYPE	= eServerType.Game;

	/// <summary>認証チェック		</summary>
	private static readonly bool	AUTH_CHECK	= true;

	/// <summary>HTTPメソッド		</summary>
	private static readonly eHttpMethod	HTTP_METHOD	= eHttpMethod.Post;

	/// <summary>
	/// Fixed settings: retry count 1, the debug/resultcheck path on the Game server, auth check on,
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
		return new cApiDebugResultCheckResponse();
	}
	
	/// <summary>
	/// The three request values are signed ints sent exactly as set. Here item is a single int,
	/// while the response's item is an array of cItemParam.
	/// </summary>
	int m_playerExp;
	public int playerExp {get{ return m_playerExp;} set{ m_playerExp = value; }}
	
	int m_samuraiExp;
	public int samuraiExp {get{ return m_samuraiExp;} set{ m_samuraiExp = value; }}
	
	int m_item;
	public int item {get{ return m_item;} set{ m_item = value; }}
	
	/// <summary>
	/// POSTに含めるJSONデータ生成
	/// </summary>
	public override string Serialize()
	{
		string json = "{";
		// Each field is followed by a comma. For example, playerExp 500, samuraiExp 200 and item 3
		// give {"playerExp":500,"samuraiExp":200,"item":3,}.
		json += "\"playerExp\":" + m_playerExp + ",";
		json += "\"samuraiExp\":" + m_samuraiExp + ",";
		json += "\"item\":" + m_item + ",";
		json += "}";
		return json;
	}
	
	public override string GetQueryString()
	{
		return null;
	}
}


public class cApiDebugResultCheckResponse: aApiResponse
{

	// API定義
	public enum eCode
	{
		OK = 0,
	}

	private eCode m_code;
	private int m_playerExp;
	/// <summary>
	/// One experience value per entry. The length comes from the "samuraiExp" list in the reply.
	/// </summary>
	private int[] m_samuraiExp;
	private int m_total_money;
	private cItemParam[] m_item;
	private cItemParam[] m_battleReward;
	private cItemParam[] m_missionReward;
	/// <summary>
	/// The constructor does not create this object, so it is null until Deserialize builds it.
	/// </summary>
	private cItemParam m_questReward;
	private uint m_flag;
	private uint m_money;
	private bool m_dlc_update;
	private uint m_friends;

	/// <summary>
	/// Uses zero-length arrays instead of null. Code that loops over samuraiExp, item, battleReward
	/// or missionReward before Deserialize then sees no entries.
	/// </summary>
	public cApiDebugResultCheckResponse(){
		m_samuraiExp = new int[0];
		m_item = new cItemParam[0];
		m_battleReward = new cItemParam[0];
		m_missionReward = new cItemParam[0];
	}
	
	///
	/// 以下レスポンス項目
	///
	public eCode code { get { return m_code;} set { m_code = value;}}
	public int playerExp { get { return m_playerExp;} set { m_playerExp = value;}}
	public int[] samuraiExp { get { return m_samuraiExp;} set { m_samuraiExp = value;}}
	public int total_money { get { return m_total_money;} set { m_total_money = value;}}
	public cItemParam[] item { get { return m_item;} set { m_item = value;}}
	public cItemParam[] battleReward { get { return m_battleReward;} set { m_battleReward = value;}}
	public cItemParam[] missionReward { get { return m_missionReward;} set { m_missionReward = value;}}
	public cItemParam questReward { get { return m_questReward;} set { m_questReward = value;}}
	public uint flag { get { return m_flag;} set { m_flag = value;}}
	public uint money { get { return m_money;} set { m_money = value;}}
	public bool dlc_update { get { return m_dlc_update;} set { m_dlc_update = value;}}
	public uint friends { get { return m_friends;} set { m_friends = value;}}
	
	public override void Deserialize(Dictionary<string,object> familyList)
	{
		m_code = aParam.Deserialize_Enum<cApiDebugResultCheckResponse.eCode>( aParam.GetString( familyList, "code" ) );		// 成否
		m_playerExp = aParam.Cast<int>( familyList, "playerExp" );		// プレイヤー獲得経験値
		// The reply's data lists pass false to GetList, where the Notices read passes true.
		m_samuraiExp = aParam.Deserialize_Arr<int>( aParam.GetList( familyList, "samuraiExp", false ) );		// サムライ獲得経験値
		m_total_money = aParam.Cast<int>( familyList, "total_money" );		// 合計で獲得した金銭
		// The three item lists are read the same way into cItemParam arrays, with false given to
		// both helpers.
		m_item = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "item", false ), false );		// 獲得したアイテム
		m_battleReward = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "battleReward", false ), false );	// 戦闘報酬アイテム
		m_missionReward = aParam.Deserialize_ObjectArr<cItemParam>( aParam.GetList( familyList, "missionReward", false ), false );	// 依頼報酬アイテム
		// questReward is a single object, not a list. A new cItemParam is therefore made and
		// filled from the "questReward" hash instead of going through an array helper.
		m_questReward = new cItemParam();
		m_questReward.Deserialize( aParam.GetHash( familyList, "questReward" ) );					// クエスト報酬アイテム
		// Scalars use Cast with the field's type. flag, money and friends are read as uint, while
		// playerExp and total_money are read as int.
		m_flag = aParam.Cast<uint>( familyList, "flag" );		// フラグ情報
		m_money = aParam.Cast<uint>( familyList, "money" );		// 所持金
		m_dlc_update = aParam.Cast<bool>( familyList, "dlc_update" );	// DLC情報更新
		m_friends = aParam.Cast<uint>( familyList, "friends" );	// 新規友達申請数
		m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );	// お知らせデータ

	}
}
}
