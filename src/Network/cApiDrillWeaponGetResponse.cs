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
	/// DrillWeaponGetリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// 画面構築時に鍛錬しなおす画面の必要情報を取得。
	/// エラーを削除したApi/v1/smith/drill/weapon/listみたいなもの
	/// </remarks>
	public class cApiDrillWeaponGetResponse : aApiResponse 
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
		private cApiDrillWeaponGetResponse.eCode m_code;
	    public cApiDrillWeaponGetResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// Starts as an empty array so callers can loop over it before Deserialize runs.
		/// </summary>
		private cDrillParam[] m_drillWeapons = new cDrillParam[0];
	    public cDrillParam[] drillWeapons { 
			get { return m_drillWeapons; }
			set { m_drillWeapons = value; }
		}
		
		/// <summary>
		/// Reads the status, then the list of weapons in training, then the notices.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiDrillWeaponGetResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// Read with the optional flag off, unlike Notices; the reply has one entry per weapon
			// in training.
			m_drillWeapons = aParam.Deserialize_ObjectArr<cDrillParam>(aParam.GetList(familyList, "drillWeapons", false), false);
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
