using System;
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
	// API : EventQuestGet
	// URL : api/v1/common/eventquest
	// EventQuestGet
	//
	//[攻略]
	//adjustoEvent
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
	//  "eventName" : "start" };     //   String    イベント参加チェック名
	//  "grounpName":"Sample_Start", //グループ名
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
	/// EventQuestGetリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// adjustoEvent
	/// </remarks>
	public class cApiEventQuestGetResponse : aApiResponse 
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
		private cApiEventQuestGetResponse.eCode m_code;
	    public cApiEventQuestGetResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// Starts as an empty array so callers can loop over it before Deserialize runs.
		/// </summary>
		private cEventQuestParam[] m_Param = new cEventQuestParam[0];
	    public cEventQuestParam[] Param { 
			get { return m_Param; }
			set { m_Param = value; }
		}
		
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiEventQuestGetResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// "Param" is read as a list of event entries, each parsed into a cEventQuestParam.
			m_Param = aParam.Deserialize_ObjectArr<cEventQuestParam>(aParam.GetList(familyList, "Param", false), false);
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
