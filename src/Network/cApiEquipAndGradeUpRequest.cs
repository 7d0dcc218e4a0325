using System.Runtime;
using System.Security.Cryptography;
using UnityEngine;
using System.Xml.Serialization;
using Samurai.Network;

namespace Samurai.Network
{
	//================================================
	// API : EquipAndGradeUp
	// URL : api/v1/samurai/equipgradeup
	// EquipAndGradeUp
	//
	//[攻略]
	//サムライの強化、境界突破時、鍛錬しきるに呼び出す。
	//
	//[引数]
	//samurai//[number]サムライのID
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
	//        "money": 1234,
	//        "result_items": [                //鍛錬結果のパラメータたち。切り捨て時も
	//            {
	//                "id": 509100001,         //[number]型
	//                "tableID": 1,            //[number]アイテムのテーブルID
	//                "value": 3,              //[number]アイテムの個数
	//            },
	//		]
	//        "samurai": {  //そのサムライのパラメータ
	//            "id": 1773645976,            //[number]所持したサムライのユニークID
	//            "tableID": 403010002,        //[number]サムライのテーブルID
	//            "link": 74527102777564877,   //[number]サムライの艤装リンク度
	//            "trainerWeaponID": 101666666,//[number]サムライが装備している訓練武器のID ／0なら装備無し
	//                            　 "skills": [                    //スキル1-3
	//                401013444,               //[number]スキル1 ※魂を使ってない時のみ魂の変わり
	//                401023444,               //[number]スキル2 ※魂を使ってない時のみ特技の変わり
	//                401033444,               //[number]スキル3 ※魂を使ってない時のみ鍛錬結果の変わり
	//            ],"reins": [                     //手綱×4
	//                301333444,                   //[number]空漁が手綱を装備していれば手綱のID補正。何もしてない時０（store）
	//                0,                   //ドローン、追加報酬など入手してても　強化後経験値が足りなかったら無し(storeに入れる)
	//                0,
	//                0
	//            ],"charms": [                    //ドローン
	//                701333100,                   //[number]空漁がドローンを装備していれば手綱のID補正。何もしてない時０（store）
	//                0,                   
	//                0,
	//                0
	//            ],
	//            "fruits": [                      //果実×4
	//                601333322,                   //[number]空漁が手綱を装備していれば手綱のID補正。何もしてない時０（store）
	//                0,                   
	//                0,
	//                0
	//            ],
	//            "heirlooms": [                   //家宝×4
	//                702333222,                   //[number]空漁が手綱を装備していれば手綱のID補正。何もしてない時０（store）
	//                0,                   
	//                0,
	//                0
	//            ],
	//            "piece": 0,           //[number]キャラの欠片所持数
	//            "level": 35,          //[number]//キャラのレベル
	//            "exp": 5000,          //[number]現在の所持経験値
	//            "isSetable":false,   //[bool]isSetable
	//        },
	//        "GemFree": 1999,                //無償石所持数
	//        "GemPaid": 1100,                  //有償石所持数
	//    }
	//
	//失敗時
	//    {
	//        "code": "GRADEUP_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// EquipAndGradeUpリクエストデータ
	/// </summary>
	/// <remarks>
	/// サムライの強化、境界突破時、鍛錬しきるに呼び出す。
	/// </remarks>
	public class cApiEquipAndGradeUpRequest : aApiRequest 
	{
		/// <summary>
		/// One attempt; this call changes the character, so it is made once.
		/// </summary>
		private const int REQUEST_COUNT = 1;
		private const string API_NAME = "EquipAndGradeUp";
		private const string API_PATH = "api/v1/samurai/equipgradeup";
		/// <summary>
		/// POST to the Game server with auth; the samurai ID is sent in the body.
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
		public override aApiResponse createResponseData() { return new cApiEquipAndGradeUpResponse(); }
		
		/// <summary>サムライID</summary>
		private uint m_samurai;
		/// <summary>
		/// Unique ID of the owned samurai, not its table ID.
		/// </summary>
		public uint samurai { get { return m_samurai; } set { m_samurai = value; } }
			
		/// <summary>
		/// Writes the key "samurai" with the ID's decimal text.
		/// </summary>
		public override string Serialize()
		{
			return "{" + 				"\"samurai\":" + m_samurai.ToString() + ","			+ "}";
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
