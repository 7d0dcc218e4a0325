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
	// API : DebugWeaponGet
	// URL : debug/weapon/get
	// DebugWeaponGet
	//
	//[攻略]
	//武器のパラメータが取得できる小鼠アイテムを使用した。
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
	//    "code": "OK",  //ステータス
	//        "param": {   //武器１つのパラメータ
	//            "id": 1,            //[number]作った武器のID
	//            "buildType": 1,     //[number]武器の製造タイプ(1:マスター 2:教官)
	//            "isSetable":false, //[bool]セット設定中かどうか
	//            "attrPri": {              //限界突破属性データ
	//          　　  "up":2,          //[number] 属性メイン効果増加値　メイン効果値＋(限界突破レベル×この値)
	//                "upStar":1,      //[number] 属性メイン効果増加_星　閾値ごとのメイン効果増加値＋(限界突破レベル×この値)　1倍時　限界突破５の時の値が追加される
	//                "upMul":1,       //[number] 属性メイン効果係数増加　メイン効果値＝メイン効果値×この値(1.0未満)
	//                           "upMulStar":6,   //[number] 属性メイン効果係数増加　限界突破5で、属性メイン効果値＝属性メイン効果値×この値(1.0未満)
	//                "upSub":9,             //[number] 属性サブ効果値　属性サブ効果値＝この効果値
	//                "upSubStar":3,        //[number] 属性サブ効果値　閾値ごとのサブ効果値
	//                "upSubMul":7,        //[number] 属性サブ効果増加　サブ効果値＝効果（メインorサブ）×この値(1.0未満)　1倍時は無し
	//            },
	//            "attrSec": {              //練磨属性データ
	//          　　  "up":3,          //[number] 属性メイン効果増加値　メイン効果値＋(練磨レベル×この値)
	//                "upStar":2,      //[number] 属性メイン効果増加_星　閾値ごとのメイン効果増加値＋(練磨レベル×この値)　1倍時　練磨し10の時の値が追加される
	//                "upMul":4,       //[number] 属性メイン効果係数増加　メイン効果値＝メイン効果値×練磨し増加値
	//                 "upMulStar":5,   //[number] 練磨し３段階め係数増加
	//                "upSub":6,             //[number] 属性サブ効果値　属性サブ効果値＝この効果値
	//                "upSubStar":4,        //[number] 属性サブ効果値　閾値ごとのサブ効果値
	//                "upSubMul":1,        //[number] 属性サブ効果増加　サブ効果値＝効果（メインorサブ）×この値(1.0未満)　1倍時は無し
	//            },
	//        }
	//    }
	//失敗時
	//    {
	//        "code": "DEBUG_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// レスポンス : DebugWeaponGet
	/// URL : debug/weapon/get
	/// </summary>
	/// <remarks>
	/// [攻略]
	/// 武器のパラメータが取得できる小鼠アイテムを使用した。
	/// 
	/// [引数]
	/// なし。
	/// </remarks>
	public class cApiDebugWeaponGetResponse : aApiResponse 
	{
		/// <summary>ステータスコード</summary>
		public enum eCode
		{
			/// <summary>成功</summary>
			OK,
		}
		
		/// <summary>
		/// Status parsed from the reply's "code" string; OK is the only value this type declares.
		/// </summary>
		private cApiDebugWeaponGetResponse.eCode m_code;
	    public cApiDebugWeaponGetResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		private cWeaponParam m_param;
	    public cWeaponParam param { 
			get { return m_param; }
			set { m_param = value; }
		}
		
		/// <summary>
		/// Reads code, then param, then Notices from the decoded reply; each key is looked up by
		/// name, so the order of keys in the reply does not matter.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiDebugWeaponGetResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// A fresh cWeaponParam is built on every call, so a reused response object never keeps
			// fields from an earlier reply.
			m_param = new cWeaponParam();
			m_param.Deserialize(aParam.GetHash(familyList, "param"));
			
			// Notices is read with the optional flag set, unlike the other lists in these
			// responses, because the reply may leave the notice list out.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
