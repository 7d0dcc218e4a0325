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
	/// レスポンス : DeckSet
	/// URL : api/v1/deck/organize
	/// </summary>
	public class cApiDeckSetResponse : aApiResponse 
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
		private cApiDeckSetResponse.eCode m_code;
	    public cApiDeckSetResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// The reply has only a status and notices; the new deck is not echoed back.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiDeckSetResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// Notices is read with the optional flag set, so a reply without the list is accepted.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
