/*
 * Holds one item offered by a facility shop and converts it to and from the dictionary form used
 * by the network layer. Deserialize reads each field by key through the shared aParam helpers and
 * fills DetailItems with nested cItemParam entries. Serialize writes the same keys back as a
 * hand-built string. The key strings in Serialize and Deserialize must match each other, so
 * renaming a field means editing both methods.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cFacilityShopItemParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private uint m_ItemCategory = 0;
        public uint ItemCategory {
            get { return m_ItemCategory; }
            set { m_ItemCategory = value; }
        }
        private uint m_ItemID = 0;
        public uint ItemID {
            get { return m_ItemID; }
            set { m_ItemID = value; }
        }
        private uint m_ItemCount = 0;    // アイテム個数
        public uint ItemCount {
            get { return m_ItemCount; }
            set { m_ItemCount = value; }
        }
        private int m_Count = 0;
        public int Count {
            get { return m_Count; }
            set { m_Count = value; }
        }
        private int m_Price = 0;
        public int Price {
            get { return m_Price; }
            set { m_Price = value; }
        }
        private string m_EndAt;
        public string EndAt {
            get { return m_EndAt; }
            set { m_EndAt = value; }
        }
        /// <summary>
        /// Starts as an empty array rather than null, so Serialize_ObjectArr receives an array even
        /// on an instance that was never deserialized.
        /// </summary>
        private cItemParam[] m_DetailItems = new cItemParam[0];
        public cItemParam[] DetailItems {
            get { return m_DetailItems; }
            set { m_DetailItems = value; }
        }
        private int m_Currency= 0;  // 通貨種類
        public int Currency {
            get { return m_Currency; }
            set { m_Currency = value; }
        }
        private bool m_HasSprite = false;  // Spriteがあるか？
        public bool HasSprite {
            get { return m_HasSprite; }
            set { m_HasSprite = value; }
        }

        public override string Serialize()
        {
		    // EndAt is written through ToString, so it must be non-null before this runs.
		    // HasSprite is written as the literal true or false because bool.ToString would give
		    // True or False, which JSON does not accept.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"ItemCategory\":" + m_ItemCategory.ToString()+","+"\"ItemID\":" + m_ItemID.ToString()+","+"\"ItemCount\":" + m_ItemCount.ToString()+","+"\"Count\":" + m_Count.ToString()+","+"\"Price\":" + m_Price.ToString()+","+"\"EndAt\":\""	+ m_EndAt.ToString()	+"\","+"\"DetailItems\":" + aParam.Serialize_ObjectArr(m_DetailItems)+","+"\"Currency\":" + m_Currency.ToString()+","+"\"HasSprite\":" + ((m_HasSprite)? "true":"false")+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // ＩＤ
            m_ItemCategory = aParam.Cast<uint>(familyList, "ItemCategory");  // アイテムユーザＩＤ
            m_ItemID = aParam.Cast<uint>(familyList, "ItemID");  // アイテムＩＤ
            m_ItemCount = aParam.Cast<uint>(familyList, "ItemCount");  // アイテム個数
            // Count is a signed int while ItemCount is unsigned, so code comparing the two must
            // convert one of them.
            m_Count = aParam.Cast<int>(familyList, "Count");  // 売れてる数
            m_Price = aParam.Cast<int>(familyList, "Price");  // 価格
            m_EndAt = aParam.GetString(familyList, "EndAt");  // 終了日
            // The whole array is replaced with the one built from the list under this key. Each
            // entry is decoded by cItemParam, so it is read from the keys Category, ID and Count.
            m_DetailItems = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "DetailItems", false), false);  // 内訳
            m_Currency = aParam.Cast<int>(familyList, "Currency");  // 通貨種類
            m_HasSprite = aParam.Cast<bool>(familyList, "HasSprite");  // Spriteがあるか？
        }
    } // cFacilityShopItemParam
} // Samurai.Network
