/*
 * Describes the FacilityParamGet call: an authenticated GET to api/v1/facility/param on the Game
 * server. It passes the facility id in the query string instead of a body, and gets a
 * cApiFacilityParamGetResponse to parse the facility parameters.
 */
using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : FacilityParamGet
	// URL : api/v1/facility/param
	// FacilityParamGet
	//
	//[攻略]
	//施設詳細画面の開始時にコール
	//
	//[引数]
	//施設ID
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
	//        "code": "OK",  //ステータス
	//
	//        "param": {数値パラメータ}      //プレイヤーデータの数値の変化メール
	//    }
	//
	//失敗時
	//    {
	//        "code": "FACILITY_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityParamGetリクエストデータ
	/// </summary>
	/// <remarks>
	/// 施設詳細画面の開始時にコール
	/// </remarks>
	public class cApiFacilityParamGetRequest : aApiRequest 
	{
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "FacilityParamGet";
		private const string API_PATH = "api/v1/facility/param";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		/// <summary>
		/// Because this is GET, the id goes through GetQueryString and Serialize returns null.
		/// </summary>
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		/// <summary>
		/// Each request yields its own new response object.
		/// </summary>
		public override aApiResponse createResponseData() { return new cApiFacilityParamGetResponse(); }
		
		/// <summary>施設ID</summary>
		private int m_id;
		/// <summary>
		/// Defaults to 0 if never set, and would then be sent as id=0.
		/// </summary>
		public int id { get { return m_id; } set { m_id = value; } }
			
		public override string Serialize()
		{
			// There is no body for this GET request; the id is sent only in the URL.
			return null;
		}
		
		public override string GetQueryString()
		{
			// Produces the query without a leading question mark; for id 12 the result is id=12,
			// and the trailing empty string adds nothing.
			return "id=" + m_id.ToString() + "";
		}
	}
}
