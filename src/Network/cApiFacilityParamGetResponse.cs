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
	// API : FacilityParamGet
	// URL : api/v1/facility/param
	// FacilityParamGet
	//
	//[攻略]
	//施設詳細画面の開始時にコール
	//
	//[引数]
	//施設ID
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
	//
	//        "param": {数値パラメータ}      //プレイヤーデータの数値の変化メール
	//    }
	//
	//失敗時
	//    {
	//        "code": "FACILITY_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityParamGetリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// 施設詳細画面の開始時にコール
	/// </remarks>
	public class cApiFacilityParamGetResponse : aApiResponse 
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
		private cApiFacilityParamGetResponse.eCode m_code;
	    public cApiFacilityParamGetResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		private cFacilityParam m_param;
	    public cFacilityParam param { 
			get { return m_param; }
			set { m_param = value; }
		}
		
		/// <summary>
		/// A new cFacilityParam is built each call, so values from an earlier reply do not carry
		/// over.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiFacilityParamGetResponse.eCode>(aParam.GetString(familyList, "code"));
			
			m_param = new cFacilityParam();
			m_param.Deserialize(aParam.GetHash(familyList, "param"));
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
