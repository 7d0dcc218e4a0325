/*
 * Describes one purchasable stock entry by category, shop ID, count, currency, price, sold-out
 * flag and slot, and converts it to and from the network dictionary form. All values are numbers
 * or bools, so Serialize needs no quoting and no field can be null.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cItemStockParam : aParam {
//---------------------------------------
        private int m_Category;    // カテゴリ（ SH）
        public int Category {
            get { return m_Category; }
            set { m_Category = value; }
        }
        private uint m_ID;  // 買おうとしているアイテムのショップＩＤ
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private uint m_Count;    // 個数（ＳＨ）
        public uint Count {
            get { return m_Count; }
            set { m_Count = value; }
        }
        private int m_Currency;    // 通貨種別（ｉＰｈｏｎｅのみ）（ ０＝コインの時もありえる）（ Ｓｈａｒｅのみ必要）
        public int Currency {
            get { return m_Currency; }
            set { m_Currency = value; }
        }
        /// <summary>
        /// Price is unsigned here, while cFacilityShopItemParam keeps Price as a signed int, so
        /// copying between the two needs an explicit cast.
        /// </summary>
        private uint m_Price;    // 料金（ｉＰｈｏｎｅのみ）
        public uint Price {
            get { return m_Price; }
            set { m_Price = value; }
        }
        private bool m_Soldout;    // 販売停止中か？
        public bool Soldout {
            get { return m_Soldout; }
            set { m_Soldout = value; }
        }
        private uint m_Slot;    // 指定の位置に
        public uint Slot {
            get { return m_Slot; }
            set { m_Slot = value; }
        }

        public override string Serialize()
        {
		    // Soldout is written as the literal true or false, and every other field goes out as a
		    // bare number.
		    return "{"+"\"Category\":" + m_Category.ToString()+","+"\"ID\":" + m_ID.ToString()+","+"\"Count\":" + m_Count.ToString()+","+"\"Currency\":" + m_Currency.ToString()+","+"\"Price\":" + m_Price.ToString()+","+"\"Soldout\":" + ((m_Soldout)? "true":"false")+","+"\"Slot\":" + m_Slot.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_Category = aParam.Cast<int>(familyList, "Category");  // カテゴリ（ SH）
            m_ID = aParam.Cast<uint>(familyList, "ID");  // 買おうとしているアイテムのショップＩＤ
            m_Count = aParam.Cast<uint>(familyList, "Count");  // 個数（ＳＨ）
            // A Currency of 0 is a valid value rather than an unset marker, so code must not test
            // for 0 to detect missing data.
            m_Currency = aParam.Cast<int>(familyList, "Currency");  // 通貨種別（ｉＰｈｏｎｅのみ）（ ０＝コインの時もありえる）（ Ｓｈａｒｅのみ必要）
            m_Price = aParam.Cast<uint>(familyList, "Price");  // 料金（ｉＰｈｏｎｅのみ）
            m_Soldout = aParam.Cast<bool>(familyList, "Soldout");  // 販売停止中か？
            m_Slot = aParam.Cast<uint>(familyList, "Slot");  // 指定の位置に
        }
    } // cItemStockParam
} // Samurai.Network
