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
	// API : EquipItemCreate
	// URL : api/v1/smith/create
	// EquipItemCreate
	//
	//[攻略]
	//MHC使って装備品を作ろうとした
	//
	//[引数]
	//id				//[Uint] 装備品のテーブルID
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
	//        "money": 1234
	//    }
	//失敗時
	//    {
	//        "code": "EQUIPITEMCREATE_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// EquipItemCreateリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// MHC使って装備品を作ろうとした
	/// </remarks>
	public class cApiEquipItemCreateResponse : aApiResponse 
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
		private cApiEquipItemCreateResponse.eCode m_code;
	    public cApiEquipItemCreateResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		private uint m_money;
	    public uint money { 
			get { return m_money; }
			set { m_money = value; }
		}
		
		/// <summary>
		/// The reply carries only the money left after creating the item, plus notices.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiEquipItemCreateResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// Money left after the spend, as a uint.
			m_money = aParam.Cast<uint>(familyList, "money");
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
