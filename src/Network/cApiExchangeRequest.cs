using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : Exchange
	// URL : api/v1/common/exchange
	// Exchange
	//
	//[攻略]
	//ポイントを交換するリクエスト。
	//
	//[引数]
	//なし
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
	//    "SellItems":[
	//        {
	//            "surplus":"成功:0x1完了:0x10売却理由により、何かしらを所持上限に充当して余裕を持たせる(0x1): 完了（持たせようとしたもの全部数を持たせ終える）(0x10)増えたら完了か IE.購入品所持量＋売却品数＜＝限界数なら(完了0x10)
	//            "surplusErr":"エラー:100001:足りない個数で持たせようとした, 101001:通常アイテムに持たそうとした(0x100000 | 0x1000)"
	//            "type":"SELLWEAPON_RET_WEAPON", //間隔 売却理由から成功するとその番号の理由にて
	//            "SellID":102         //int          売却したテーブルID
	//            "SellValue":1                 //ユーザーが持ってる間隔第の数
	//            "DelNum": 12                  //int          売却したテーブルID
	//          },
	//    ],
	//
	//失敗時
	//    {
	//        "code": "EXCHANGE_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// Exchangeリクエストデータ
	/// </summary>
	/// <remarks>
	/// ポイントを交換するリクエスト。
	/// </remarks>
	public class cApiExchangeRequest : aApiRequest 
	{
		/// <summary>
		/// GET with auth and one attempt; no parameters are sent.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "Exchange";
		private const string API_PATH = "api/v1/common/exchange";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		/// <summary>
		/// A GET sends no body, so the server decides what gets exchanged.
		/// </summary>
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiExchangeResponse(); }
		
		/// <summary>
		/// Returns null because a GET request sends no body.
		/// </summary>
		public override string Serialize()
		{
			return null;
		}
		
		/// <summary>
		/// Empty, not null: the GET path still asks for a query string.
		/// </summary>
		public override string GetQueryString()
		{
			return string.Empty;
		}
	}
}
