using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : DrillWeaponGet
	// URL : api/v1/smith/drill/weapon/list
	// DrillWeaponGet
	//
	//[攻略]
	//画面構築時に鍛錬しなおす画面の必要情報を取得。
	//エラーを削除したApi/v1/smith/drill/weapon/listみたいなもの
	//
	//[引数]
	//なし。
	//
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
	//        "drillWeapons": [
	//稼働中の武器たち(存在すれば、要鍛錬武器のレスポンスと同じものを鍛錬中の数分配列で返す。)
	//            {
	//                                "tableID": 1,
	//                               "master": 0,//専用武器の時に0
	//                                "rare":1,//専用武器なら武器設定ID
	//                                "weaponIconID": "99999999",//専用武器の時の自身?
	//                                "weaponIconIDs":[
	//                                                 ”1234
	//                                                 ”5678
	//                                 ],
	//                               "createPeriod": 48,
	//                                 "endTime": unix_time,   //鍛錬しきるのにかかる必要時間　1970/01/01 00:00:00を起点とする秒
	//                                 "remainTime": 900,    //鍛錬しきるのにかかる必要時間
	//                                 "modify" :  {modifyTable},  //鍛錬開始性で、該当してWebで追加で再計算した結果。受取時に足すのに保存しておく
	//                                "resultItems": {"WearType":1,
	//                                                 "weaponTableID":21,
	//                                                 "exp":10}                                //これまでの経験値
	//
	//                               //  //         限界突破上限効果("All":+00%,"Element":+000%,"Career":+000%,"Skill":+0000%)
	//            }
	//          ]
	//    }
	//失敗時
	//    {
	//        "code": "DRILL_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// DrillWeaponGetリクエストデータ
	/// </summary>
	/// <remarks>
	/// 画面構築時に鍛錬しなおす画面の必要情報を取得。
	/// エラーを削除したApi/v1/smith/drill/weapon/listみたいなもの
	/// </remarks>
	public class cApiDrillWeaponGetRequest : aApiRequest 
	{
		/// <summary>
		/// GET with auth and one attempt; fetching the list does not change server state.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "DrillWeaponGet";
		private const string API_PATH = "api/v1/smith/drill/weapon/list";
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		/// <summary>
		/// A GET has no body, so Serialize returns null.
		/// </summary>
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Get;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiDrillWeaponGetResponse(); }
		
		/// <summary>
		/// Returns null because a GET request sends no body.
		/// </summary>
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
