using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : FacilityShopItemBuy
	// URL : api/v1/facilityshop/buy
	// FacilityShopItemBuy
	//
	//[攻略]
	//商品を購入
	//
	//[引数]
	//cFacilityShopItemParam 　	商品全体パラメータ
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
	//"Medal": 1212,                                        //uint 購入後の通貨：メダル
	//		 "ItemList": [cFacilityShopItemParam,.. ],     //cFacilityShopItemParamの配列   引くたびに補充で一つは返却する。商品全体パラメータ
	//		"PresentCount": 0,											//プレゼントで渡されたアイテムの数
	//		"Money": 12212,												//購入後の通貨：お金
	//		"Gem" : 363,												//購入後の石有償数
	//		"Gem_free" : 9999,											//購入後の石無償数
	//    }
	//失敗時
	//    {
	//        "code": "FACILITYSHOPITEMBUY_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityShopItemBuyリクエストデータ
	/// </summary>
	/// <remarks>
	/// 商品を購入
	/// </remarks>
	public class cApiFacilityShopItemBuyRequest : aApiRequest 
	{
		/// <summary>
		/// One attempt; a purchase is made once.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "FacilityShopItemBuy";
		private const string API_PATH = "api/v1/facilityshop/buy";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiFacilityShopItemBuyResponse(); }
		
		/// <summary>商品全体パラメータ</summary>
		private cFacilityShopItemParam m_item;
		/// <summary>
		/// May be null; Serialize then writes a JSON null for "item".
		/// </summary>
		public cFacilityShopItemParam item { get { return m_item; } set { m_item = value; } }
			
		/// <summary>個数：　0のとき個数はサーバー側で決め打ち</summary>
		private int m_count;
		/// <summary>
		/// A count of 0 leaves the number to the server.
		/// </summary>
		public int count { get { return m_count; } set { m_count = value; } }
			
		/// <summary>
		/// Writes "item", using the item's own Serialize output, and then "count".
		/// </summary>
		public override string Serialize()
		{
			return "{" + 				"\"item\":" + (m_item != null ? m_item.Serialize() : "null") + "," +				"\"count\":" + m_count.ToString() + ","			+ "}";
		}
		
		/// <summary>
		/// POST, so there is no query string.
		/// </summary>
		public override string GetQueryString()
		{
			return null;
		}		
	}
}
