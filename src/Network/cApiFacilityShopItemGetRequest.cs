using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : FacilityShopItemGet
	// URL : api/v1/facilityshop/display
	// FacilityShopItemGet
	//
	//[攻略]
	//商品一覧画面開始時コール　girl_shop_table
	//
	//[引数]
	//	uint　　　　Girl_Shop_Tableの#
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
	// "Money": 998100,																					//無償通貨残数
	//"Gem_free": 998100,   				//石無償の数
	//"Gem": 998100,            		//石有償の数	
	//"Medal": 998100,			//メダル
	//"kunoichi": [UInt,.. ],		//くノ一用の通貨
	//"PresentBoxCount": 4,　　 	//現在ののプレゼントボックスの中のアイテムの合計数
	// "ItemList": [cFacilityShopItemParam　 ],　　　 	//引くたびに補充で一つは返却する。商品全体パラメータ
	//    }
	//失敗時
	//    {
	//        "code": "FACILITYSHOPITEMGET_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityShopItemGetリクエストデータ
	/// </summary>
	/// <remarks>
	/// 商品一覧画面開始時コール
	/// </remarks>
	public class cApiFacilityShopItemGetRequest : aApiRequest 
	{
		/// <summary>
		/// GET with auth; the shop is chosen by ShopID in the query string.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "FacilityShopItemGet";
		private const string API_PATH = "api/v1/facilityshop/display";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiFacilityShopItemGetResponse(); }
		
		/// <summary>girl_shop_tableのID</summary>
		private uint m_ShopID;
		/// <summary>
		/// ID of a row in girl_shop_table; uint, so it is never negative.
		/// </summary>
		public uint ShopID { get { return m_ShopID; } set { m_ShopID = value; } }
			
		/// <summary>
		/// Returns null because a GET request sends no body.
		/// </summary>
		public override string Serialize()
		{
			return null;
		}
		
		/// <summary>
		/// With ShopID 3 this gives "ShopID=3".
		/// </summary>
		public override string GetQueryString()
		{
			return "ShopID=" + m_ShopID.ToString() + "";
		}
	}
}
