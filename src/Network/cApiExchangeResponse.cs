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
	// API : Exchange
	// URL : api/v1/common/exchange
	// Exchange
	//
	//[攻略]
	//ポイントを交換するリクエスト。
	//
	//[引数]
	//なし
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
	//    "SellItems":[
	//        {
	//            "surplus":"成功:0x1完了:0x10売却理由により、何かしらを所持上限に充当して余裕を持たせる(0x1): 完了（持たせようとしたもの全部数を持たせ終える）(0x10)増えたら完了か IE.購入品所持量＋売却品数＜＝限界数なら(完了0x10)
	//            "surplusErr":"エラー:100001:足りない個数で持たせようとした, 101001:通常アイテムに持たそうとした(0x100000 | 0x1000)"
	//            "type":"SELLWEAPON_RET_WEAPON", //間隔 売却理由から成功するとその番号の理由にて
	//            "SellID":102         //int          売却したテーブルID
	//            "SellValue":1                 //ユーザーが持ってる間隔第の数
	//            "DelNum": 12                  //int          売却したテーブルID
	//          },
	//    ],
	//
	//失敗時
	//    {
	//        "code": "EXCHANGE_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// Exchangeリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// ポイントを交換するリクエスト。
	/// </remarks>
	public class cApiExchangeResponse : aApiResponse 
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
		private cApiExchangeResponse.eCode m_code;
	    public cApiExchangeResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// Starts as an empty array so callers can loop over it before Deserialize runs.
		/// </summary>
		private cSellItemParam[] m_SellItems = new cSellItemParam[0];
	    public cSellItemParam[] SellItems { 
			get { return m_SellItems; }
			set { m_SellItems = value; }
		}
		
		private uint m_Money;
	    public uint Money { 
			get { return m_Money; }
			set { m_Money = value; }
		}
		
		/// <summary>
		/// Reads the sold entries, the money total and then the notices.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiExchangeResponse.eCode>(aParam.GetString(familyList, "code"));
			
			m_SellItems = aParam.Deserialize_ObjectArr<cSellItemParam>(aParam.GetList(familyList, "SellItems", false), false);
			
			// The key here is "Money" with a capital M, unlike the lowercase "money" in the other
			// responses.
			m_Money = aParam.Cast<uint>(familyList, "Money");
			
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
