using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : DrillWeaponCreate
	// URL : api/v1/smith/drill/weapon/create
	// DrillWeaponCreate
	//
	//[攻略]
	//シルベステッド要鍛錬武器リストの作成ボタン押下。
	//
	//[引数]
	//id				//[Uint]武器ID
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
	//        "weapon_param": {       //作った武器のパラメータ
	//            "id": 1,            //[number]作った武器のID
	//            "buildType": 1,     //[number]武器の製造タイプ(1:マスター 2:教官)
	//                               //[number]ベースになる武器ID
	//            "isSetable":false, //[bool]セット設定中かどうか
	//
	//        },
	//        "money": 1,
	//        "drill_param": {
	//            "tableID": 1,
	//            "master": 0,
	//            "rare":1,
	//            "weaponIconID": "99999999",
	//            "weaponIconIDs":[
	//                              “1234”
	//                              “5678”
	//            ],
	//           "createPeriod": 48,
	//              "endTime": unix_time,   //鍛錬しきるのにかかる必要時間　1970/01/01 00:00:00を起点とする秒
	//              "remainTime": 900,    //鍛錬しきるのにかかる必要時間　鍛錬してる途中なら　更新がなければ生成時にセットされた秒　
	//              "modify" :  {modifyTable},
	//                                        //鍛錬開始性で、該当してWebで追加で再計算した結果。終了時に足すのに保存しておく
	//                                        //課金宝箱等で必ず類似を鍛錬する場合に、初期作成の時点でセリフ用に入るパラメータ
	//              "resultItems": {"WearType":1,
	//                               "weaponTableID":21,
	//                                 "exp":10}                                //これまでの経験値
	//                                            //  //         限界突破上限効果("All":+00%,"Element":+000%,"Career":+000%,"Skill":+0000%)
	//        },
	//        "contact_time":102774,                     //Webの時間(秒)
	//        "GemFree": 1999,                //無償石所持数
	//        "GemPaid": 1100,//有償石所持数
	//    }
	//
	//失敗時
	//    {
	//        "code": "DRILLWEAPONCREATE_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// DrillWeaponCreateリクエストデータ
	/// </summary>
	/// <remarks>
	/// シルベステッド要鍛錬武器リストの作成ボタン押下。
	/// </remarks>
	public class cApiDrillWeaponCreateRequest : aApiRequest 
	{
		/// <summary>
		/// One attempt; creating a weapon spends resources, so the request is made once.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "DrillWeaponCreate";
		private const string API_PATH = "api/v1/smith/drill/weapon/create";
		/// <summary>
		/// POST to the Game server with auth; the weapon ID goes in the JSON body.
		/// </summary>
		private const eServerType SERVER_TYPE = eServerType.Game;
		private const bool AUTH_CHECK = true;
		private const eHttpMethod HTTP_METHOD = eHttpMethod.Post;
		
		public override int retryCount { get { return REQUEST_COUNT; } }
		public override string apiName { get { return API_NAME; } }
		public override string apiPath { get { return API_PATH; } }
		public override eServerType serverType { get { return SERVER_TYPE; } }
		public override bool authCheck {  get { return AUTH_CHECK; } }
		public override eHttpMethod httpMethod { get { return HTTP_METHOD; } }
		public override aApiResponse createResponseData() { return new cApiDrillWeaponCreateResponse(); }
		
		/// <summary>武器ID</summary>
		private uint m_ID;
		/// <summary>
		/// Weapon ID to create; uint, so it is never negative.
		/// </summary>
		public uint ID { get { return m_ID; } set { m_ID = value; } }
			
		/// <summary>
		/// Writes the key as "ID" with the value's decimal text, e.g. ID 42 gives "ID":42.
		/// </summary>
		public override string Serialize()
		{
			return "{" + 				"\"ID\":" + m_ID.ToString() + ","			+ "}";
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
