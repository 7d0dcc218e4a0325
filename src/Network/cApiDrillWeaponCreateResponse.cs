/*
 * Holds the parsed result of the DrillWeaponCreate call. Deserialize reads the status code, the
 * created weapon, the drill entry, the money, the present-box flag, both gem counts and the
 * notices from the response dictionary into the fields behind the properties. Nested objects are
 * built as fresh cWeaponParam and cDrillParam instances and filled by their own Deserialize. Until
 * Deserialize runs, weapon_param and drill_param are null and the numbers hold their zero
 * defaults.
 */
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
	/// DrillWeaponCreateリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// シルベステッド要鍛錬武器リストの作成ボタン押下。
	/// </remarks>
	public class cApiDrillWeaponCreateResponse : aApiResponse 
	{
		/// <summary>ステータスコード</summary>
		public enum eCode
		{
			/// <summary>成功</summary>
			OK,
		}
		
		/// <summary>
		/// The status is parsed from the "code" string into eCode, whose only declared member is
		/// OK.
		/// </summary>
		private cApiDrillWeaponCreateResponse.eCode m_code;
	    public cApiDrillWeaponCreateResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// There is no initializer, so this stays null until Deserialize assigns a new instance.
		/// </summary>
		private cWeaponParam m_weapon_param;
	    public cWeaponParam weapon_param { 
			get { return m_weapon_param; }
			set { m_weapon_param = value; }
		}
		
		/// <summary>
		/// money and the two gem counts are uint, so they read as 0 before Deserialize.
		/// </summary>
		private uint m_money;
	    public uint money { 
			get { return m_money; }
			set { m_money = value; }
		}
		
		private cDrillParam m_drill_param;
	    public cDrillParam drill_param { 
			get { return m_drill_param; }
			set { m_drill_param = value; }
		}
		
		/// <summary>
		/// Filled from the "is_presentbox" key of the response dictionary.
		/// </summary>
		private bool m_is_presentbox;
	    public bool is_presentbox { 
			get { return m_is_presentbox; }
			set { m_is_presentbox = value; }
		}
		
		private uint m_GemFree;
	    public uint GemFree { 
			get { return m_GemFree; }
			set { m_GemFree = value; }
		}
		
		private uint m_GemPaid;
	    public uint GemPaid { 
			get { return m_GemPaid; }
			set { m_GemPaid = value; }
		}
		
		/// <summary>
		/// Fields are assigned in key order, and each call replaces every field, so reusing an
		/// instance keeps nothing from an earlier response.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiDrillWeaponCreateResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// A new cWeaponParam is created on every call and filled from the "weapon_param"
			// sub-dictionary, replacing any previous object rather than updating it.
			m_weapon_param = new cWeaponParam();
			m_weapon_param.Deserialize(aParam.GetHash(familyList, "weapon_param"));
			
			// Cast<uint> reads the raw dictionary value for "money" as an unsigned count.
			m_money = aParam.Cast<uint>(familyList, "money");
			
			// Follows the same pattern as weapon_param: a fresh cDrillParam filled from the
			// "drill_param" sub-dictionary.
			m_drill_param = new cDrillParam();
			m_drill_param.Deserialize(aParam.GetHash(familyList, "drill_param"));
			
			m_is_presentbox = aParam.Cast<bool>(familyList, "is_presentbox");
			
			m_GemFree = aParam.Cast<uint>(familyList, "GemFree");
			
			m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid");
			
			// Notices goes into the base-class field m_Notices. Its list lookup and array
			// conversion pass true, whereas arrays such as result_items or ItemList in the other
			// response classes pass false.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
