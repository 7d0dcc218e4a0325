/*
 * Holds the parsed result of a facility shop purchase. Deserialize copies the status code, the
 * refreshed item list, the items received, the present count and each currency amount from the
 * response dictionary into private fields behind the properties. Array fields start as empty
 * arrays and scalars at zero, so a caller reading before Deserialize gets empty lists rather than
 * null.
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
	// API : FacilityShopItemBuy
	// URL : api/v1/facilityshop/buy
	// FacilityShopItemBuy
	//
	//[攻略]
	//商品を購入
	//
	//[引数]
	//cFacilityShopItemParam 　	商品全体パラメータ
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
	//"Medal": 1212,                                        //uint 購入後の通貨：メダル
	//		 "ItemList": [cFacilityShopItemParam,.. ],     //cFacilityShopItemParamの配列   引くたびに補充で一つは返却する。商品全体パラメータ
	//		"PresentCount": 0,											//プレゼントで渡されたアイテムの数
	//		"Money": 12212,												//購入後の通貨：お金
	//		"Gem" : 363,												//購入後の石有償数
	//		"Gem_free" : 9999,											//購入後の石無償数
	//    }
	//失敗時
	//    {
	//        "code": "FACILITYSHOPITEMBUY_ERROR",  //ステータス
	//        "message": "エラーメッセージ",
	//    }
	//================================================
	/// <summary>
	/// FacilityShopItemBuyリクエストに対する処理結果
	/// </summary>
	/// <remarks>
	/// 商品を購入
	/// </remarks>
	public class cApiFacilityShopItemBuyResponse : aApiResponse 
	{
		/// <summary>ステータスコード</summary>
		public enum eCode
		{
			/// <summary>成功</summary>
			OK,
		}
		
		private cApiFacilityShopItemBuyResponse.eCode m_code;
	    public cApiFacilityShopItemBuyResponse.eCode code { 
			get { return m_code; }
			set { m_code = value; }
		}
		
		/// <summary>
		/// A plain list of unsigned numbers, read from the "Kunoichi" key with Deserialize_Arr
		/// rather than as an object array.
		/// </summary>
		private uint[] m_Kunoichi = new uint[0];
	    public uint[] Kunoichi { 
			get { return m_Kunoichi; }
			set { m_Kunoichi = value; }
		}
		
		private uint m_Medal;
	    public uint Medal { 
			get { return m_Medal; }
			set { m_Medal = value; }
		}
		
		/// <summary>
		/// An array of cFacilityShopItemParam objects, each built by Deserialize_ObjectArr from the
		/// "ItemList" entries.
		/// </summary>
		private cFacilityShopItemParam[] m_ItemList = new cFacilityShopItemParam[0];
	    public cFacilityShopItemParam[] ItemList { 
			get { return m_ItemList; }
			set { m_ItemList = value; }
		}
		
		/// <summary>
		/// A signed int, unlike the uint currency fields.
		/// </summary>
		private int m_PresentCount;
	    public int PresentCount { 
			get { return m_PresentCount; }
			set { m_PresentCount = value; }
		}
		
		private cItemParam[] m_Items = new cItemParam[0];
	    public cItemParam[] Items { 
			get { return m_Items; }
			set { m_Items = value; }
		}
		
		/// <summary>
		/// Money, Gem, Gem_free, SoulCoin and SkillCoin are unsigned amounts read straight from
		/// keys of the same names.
		/// </summary>
		private uint m_Money;
	    public uint Money { 
			get { return m_Money; }
			set { m_Money = value; }
		}
		
		private uint m_Gem;
	    public uint Gem { 
			get { return m_Gem; }
			set { m_Gem = value; }
		}
		
		private uint m_Gem_free;
	    public uint Gem_free { 
			get { return m_Gem_free; }
			set { m_Gem_free = value; }
		}
		
		private uint m_SoulCoin;
	    public uint SoulCoin { 
			get { return m_SoulCoin; }
			set { m_SoulCoin = value; }
		}
		
		private uint m_SkillCoin;
	    public uint SkillCoin { 
			get { return m_SkillCoin; }
			set { m_SkillCoin = value; }
		}
		
		/// <summary>
		/// Every field is reassigned on each call in a fixed order, so nothing from an earlier
		/// response survives a second Deserialize on the same instance.
		/// </summary>
		public override void Deserialize(Dictionary<string, object> familyList) 
		{
			m_code = aParam.Deserialize_Enum<cApiFacilityShopItemBuyResponse.eCode>(aParam.GetString(familyList, "code"));
			
			// The returned array replaces the empty initial one; the false flag matches the other
			// lists below, apart from Notices.
			m_Kunoichi = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Kunoichi", false));
			
			m_Medal = aParam.Cast<uint>(familyList, "Medal");
			
			m_ItemList = aParam.Deserialize_ObjectArr<cFacilityShopItemParam>(aParam.GetList(familyList, "ItemList", false), false);
			
			m_PresentCount = aParam.Cast<int>(familyList, "PresentCount");
			
			// Items and ItemList are separate keys: ItemList feeds shop entries, and Items feeds
			// cItemParam entries.
			m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Items", false), false);
			
			m_Money = aParam.Cast<uint>(familyList, "Money");
			
			m_Gem = aParam.Cast<uint>(familyList, "Gem");
			
			m_Gem_free = aParam.Cast<uint>(familyList, "Gem_free");
			
			m_SoulCoin = aParam.Cast<uint>(familyList, "SoulCoin");
			
			m_SkillCoin = aParam.Cast<uint>(familyList, "SkillCoin");
			
			// Notices lands in the inherited m_Notices field and is the only list here read with
			// both flags set to true.
			m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
		}
	
	}
}
