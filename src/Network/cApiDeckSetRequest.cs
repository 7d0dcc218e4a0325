/*
 * Describes the DeckSet call to the shared request pipeline. Constant overrides fix the Game
 * server, the api/v1/deck/organize path, POST and an auth check. createResponseData supplies the
 * matching cApiDeckSetResponse. Serialize writes index and deck into the JSON body, and
 * GetQueryString adds nothing to the URL. Set index and deck before the request is serialized.
 */
using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : DeckSet
	// URL : api/v1/deck/organize
	// DeckSet
	//
	//[攻略]
	//クロックスの編成画面で、更新ボタンのが押されたらコール。
	//編成を終了させるごとに、全部送る。
	//
	//[引数]
	//index			//[Uint]デッキの編成番号(複数編成は0から)
	//deck				//デッキ編成
	//
	//[deck]
	//"main": [
	//サムライのIDのリスト
	//    1111,
	//    2222,
	//    3333,
	//    4444,
	//    ,
	//    ,
	//]
	//                                          //サブ編成はなし。すべてユーザ制限なしに。（クロックス上はサブパーティはあって）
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
	//    }
	//
	//失敗時
	//    {
	//        "code": "DECK_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// DeckSetリクエストデータ
	/// </summary>
	public class cApiDeckSetRequest : aApiRequest 
	{
		/// <summary>
		/// REQUEST_COUNT is exposed through retryCount, so this call reports 1.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "DeckSet";
		private const string API_PATH = "api/v1/deck/organize";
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
		/// Each call returns a new, empty response object for the pipeline to fill through its
		/// Deserialize.
		/// </summary>
		public override aApiResponse createResponseData() { return new cApiDeckSetResponse(); }
		
		/// <summary>インデックス</summary>
		private int m_index;
		public int index { get { return m_index; } set { m_index = value; } }
			
		/// <summary>デッキパラメータ</summary>
		private cDeckParam m_deck;
		public cDeckParam deck { get { return m_deck; } set { m_deck = value; } }
			
		public override string Serialize()
		{
			// The deck is embedded by its own Serialize, and a null deck becomes the literal null;
			// for example, index 2 with no deck gives {"index":2,"deck":null,}.
			return "{" + 				"\"index\":" + m_index.ToString() + "," +				"\"deck\":" + (m_deck != null ? m_deck.Serialize() : "null") + ","			+ "}";
		}
		
		public override string GetQueryString()
		{
			// The POST body carries all the data, so no query string is built.
			return null;
		}		
	}
}
