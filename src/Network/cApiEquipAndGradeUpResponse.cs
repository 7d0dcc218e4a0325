using System.Runtime;
using System.Text;
using System.Collections.Generic;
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
	/// EquipAndGradeUpリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// サムライの強化、境界突破時、鍛錬しきるに呼び出す。
	/// </remarks>
	public class cApiEquipAndGradeUpResponse : aApiResponse 
	{
		/// <summary>ステータスコード</summary>
		public enum eCode
		{
			/// <summary>成功</summary>
			OK,
		}
		
		/// <summary>
		/// OK is the only status this type declares.
		/// </summary>
		private cApiEquipAndGradeUpResponse.eCode m_code;
	    public cApiEquipAndGradeUpResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		private uint m_money;
	    public uint money { 
			get { return m_money; }
			set { m_money = value; }
		}
		
		/// <summary>
		/// Starts as an empty array so callers can loop over it before Deserialize runs.
		/// </summary>
		private cItemParam[] m_result_items = new cItemParam[0];
	    public cItemParam[] result_items { 
			get { return m_result_items; }
			set { m_result_items = value; }
		}
		
		private cSamuraiParam m_samurai;
	    public cSamuraiParam samurai { 
			get { return m_samurai; }
			set { m_samurai = value; }
		}
		
		/// <summary>
		/// Reads money, the result items, the full updated samurai and then the notices; the gem
		/// counts in the header are not read here.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiEquipAndGradeUpResponse.eCode>(aParam.GetString(familyList, "code"));
			
			m_money = aParam.Cast<uint>(familyList, "money");
			
			// Items given by the action, including those cut off, according to the header.
			m_result_items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "result_items", false), false);
			
			// A new cSamuraiParam is built so the whole updated state replaces the caller's copy.
			m_samurai = new cSamuraiParam();
			m_samurai.Deserialize(aParam.GetHash(familyList, "samurai"));
			
			// Notices is read with the optional flag set.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
