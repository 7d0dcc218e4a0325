using System;
using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : EventQuestGet
	// URL : api/v1/common/eventquest
	// EventQuestGet
	//
	//[攻略]
	//adjusto参加チェックの準備
	//
	//[引数]
	//なし
	//
	//[返値]
	//成功時
	//
	//　{
	//        "Notices": [   //アプリに対するお知らせ（初当たり後4回目以降なら空配列）
	//        {            //１回のリクエストで複数の処理を実行した場合、それぞれアプリに対してお知らせしたい内容が含まれる場合があります。
	//            "noticeID": 3020,    //お知らせID（2000番台はGame、それ以上はWeb）
	//            "displayType": 1,    //お知らせの種別
	//            "html": "<font size=\"3\" color=\"#ffffff\">汎用のお知らせ文章。自由文HTML※を入れて下さい。<br/>独自タグ：<br/>＊［図鑑］XX［図鑑］<br/>＊［使い方］XX［使い方］<br/>＊［地図］XX［地図］</font>"    //お知らせ内容（ノーティス向け）
	//        }
	//    ],
	//  "code": "OK"  //ステータス
	//"Param": {
	//  "eventName" : "start" };     //   String    イベント名
	//  "grounpName":"Sample_Start",  //グループ名
	//  "tags": ["id1","id11",id100],            //複数設定のタグ
	//  "magtag": ["日付＋→→とか"]                       //チャートタグに登録
	//}
	//失敗時
	//    {
	//        "code": "EVENTQUEST_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
 
	//================================================
	/// <summary>
	/// EventQuestGetリクエストデータ
	/// </summary>
	/// <remarks>
	/// adjustoParam取得
	/// </remarks>
	public class cApiEventQuestGetRequest : aApiRequest 
	{
		/// <summary>
		/// Auth is off, so this request can be made without a signed-in session.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "EventQuestGet";
		private const string API_PATH = "api/v1/common/eventquest";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = false;
		/// <summary>
		/// GET, so it sends no body and no parameters.
		/// </summary>
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiEventQuestGetResponse(); }
		
		public override string Serialize()
		{
			return null;
		}
		
		/// <summary>
		/// Empty, not null: there are no parameters, but the GET path still asks for a query
		/// string.
		/// </summary>
		public override string GetQueryString()
		{
			return string.Empty;
		}
	}
}
