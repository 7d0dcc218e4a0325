/*
 * Holds the result of a lottery play, read from the server's decoded key-value reply: the response
 * code, owned, set and changed item lists, free and paid currency, the point balance, and the
 * samurai and weapons obtained. Deserialize overwrites every field from the dictionary in one
 * pass, including the base-class notice list, so any values set before the call are replaced. The
 * array fields start as empty arrays, so a caller that reads them before Deserialize runs gets
 * zero-length arrays rather than null.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
	/// <summary>
	/// ルーレット抽選.
    /// </summary>
    public class cApiGachaPlayResponse : aApiResponse
    {
        /// <summary>
        /// Only OK (0) is declared. Deserialize converts the code string from the reply into this
        /// enum.
        /// </summary>
        public enum eCode
        {
            /// <summary>
            /// 正常.
            /// </summary>
            OK = 0,
        }

        private eCode m_code;
        /// <summary>
        /// レスポンスコード
        /// </summary>
        public eCode code
        {
            get { return m_code; }
            set { m_code = value; }
        }
        /// <summary>
        /// Starts empty rather than null. Deserialize replaces it with whatever the array helper
        /// builds from the Items list.
        /// </summary>
        private cItemParam[] m_Items = new cItemParam[0];
        /// <summary>
        /// 全所持アイテム
        /// </summary>
        public cItemParam[] Items
        {
            get { return m_Items; }
            set { m_Items = value; }
        }
        private cItemParam[] m_SetItems = new cItemParam[0];
        /// <summary>
        /// 全所持セットアイテム
        /// </summary>
        public cItemParam[] SetItems
        {
            get { return m_SetItems; }
            set { m_SetItems = value; }
        }
        private cItemParam[] m_AddItems = new cItemParam[0];
        /// <summary>
        /// 増減アイテム
        /// </summary>
        public cItemParam[] AddItems
        {
            get { return m_AddItems; }
            set { m_AddItems = value; }
        }
        private uint m_GemFree;
        /// <summary>
        /// 所持フリー通貨
        /// </summary>
        public uint GemFree
        {
            get { return m_GemFree; }
            set { m_GemFree = value; }
        }
        private uint m_GemPaid;
        /// <summary>
        /// 所持有料通貨
        /// </summary>
        public uint GemPaid
        {
            get { return m_GemPaid; }
            set { m_GemPaid = value; }
        }
        private uint m_Point;
        /// <summary>
        /// 所持ガチャポイント
        /// </summary>
        public uint Point
        {
            get { return m_Point; }
            set { m_Point = value; }
        }
        private cSamuraiParam[] m_samurais = new cSamuraiParam[0];
        /// <summary>
        /// ガチャで獲得した侍
        /// </summary>
        public cSamuraiParam[] samurais
        {
            get { return m_samurais; }
            set { m_samurais = value; }
        }
        private cWeaponParam[] m_weapons = new cWeaponParam[0];
        /// <summary>
        /// ガチャで獲得した武器
        /// </summary>
        public cWeaponParam[] weapons
        {
            get { return m_weapons; }
            set { m_weapons = value; }
        }

        /// <summary>
        /// Reads each key with the aParam helpers. Scalars go through Cast&lt;uint&gt;, object
        /// lists through GetList and then Deserialize_ObjectArr with the flag false, and code
        /// through GetString and then Deserialize_Enum.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));
            m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Items", false), false);
            m_SetItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "SetItems", false), false);
            m_AddItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "AddItems", false), false);
            m_GemFree = aParam.Cast<uint>(familyList, "GemFree");
            m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid");
            m_Point = aParam.Cast<uint>(familyList, "Point");
            m_samurais = aParam.Deserialize_ObjectArr<cSamuraiParam>(aParam.GetList(familyList, "samurais", false), false);
            m_weapons = aParam.Deserialize_ObjectArr<cWeaponParam>(aParam.GetList(familyList, "weapons", false), false);
            // Notices is the only list read with the flag set to true in both the GetList and the
            // Deserialize_ObjectArr call, unlike the item, samurai and weapon lists.
            m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);
        }
    }
}
