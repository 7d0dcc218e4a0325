/*
 * Describes the FacilityInvest call: an authenticated POST to api/v1/facility/invest on the Game
 * server. It sends a facility id and an amount of money in the JSON body, and a new
 * cApiFacilityInvestResponse is created to receive the result.
 */
using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : FacilityInvest
	// URL : api/v1/facility/invest
	// FacilityInvest
	//
	//[攻略]
	//施設強化
	//
	//[引数]
	//int  施設ID
	//int  施設強化に使うMoney
	//
	//[返値]
	//成功時
	//    {
	//    "Notices": [   //アプリに対するお知らせ（初当たり後4回目以降なら空配列）
	//        {            //１回のリクエストで複数の処理を実行した場合、それぞれアプリに対してお知らせしたい内容が含まれる場合があります。
	//            "noticeID": 3020,    //お知らせID（2000番台はGame、それ以上はWeb）
	//            "displayType": 1,    //お知らせの種別
	//            "html": "<font size=\"3\" color=\"#ffffff\">汎用のお知らせ文章。自由文HTML※を入れて下さい。<br/>独自タグ：<br/>＊［図鑑］XX［図鑑］<br/>＊［使い方］XX［使い方］<br/>＊［地図］XX［地図］</font>"    //お知らせ内容（ノーティス向け）
	//        }
	//    ],
	//    "code": "OK",  //ステータス
	//   "money": 998100,
	//}
	//
	//失敗時
	//    {
	//        "code": "FACILITY_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityInvestリクエストデータ
	/// </summary>
	/// <remarks>
	/// 施設強化
	/// </remarks>
	public class cApiFacilityInvestRequest : aApiRequest 
	{
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "FacilityInvest";
		private const string API_PATH = "api/v1/facility/invest";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		/// <summary>
		/// createResponseData hands the pipeline a fresh response each time.
		/// </summary>
		public override aApiResponse createResponseData() { return new cApiFacilityInvestResponse(); }
		
		/// <summary>施設ID</summary>
		private int m_id;
		/// <summary>
		/// This is a signed int, so a negative value would be written with its minus sign.
		/// </summary>
		public int id { get { return m_id; } set { m_id = value; } }
			
		/// <summary>お金</summary>
		private int m_money;
		/// <summary>
		/// The money to spend is an int here, while the response reports money as uint, so the two
		/// differ in type.
		/// </summary>
		public int money { get { return m_money; } set { m_money = value; } }
			
		public override string Serialize()
		{
			// Both ints are concatenated in the order id, then money; for id 3 and money 1000 the
			// body is {"id":3,"money":1000,}.
			return "{" + 				"\"id\":" + m_id.ToString() + "," +				"\"money\":" + m_money.ToString() + ","			+ "}";
		}
		
		public override string GetQueryString()
		{
			// Returns null: nothing goes into the URL because both values are in the body.
			return null;
		}		
	}
}
