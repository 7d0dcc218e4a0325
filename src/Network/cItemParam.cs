/*
 * Identifies a stack of items by category, ID and count, and converts it to and from the network
 * dictionary form. Shop details, login bonus entries and mission rewards all nest it.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cItemParam : aParam {
//---------------------------------------
        private int m_Category;    // カテゴリ
        public int Category {
            get { return m_Category; }
            set { m_Category = value; }
        }
        private uint m_ID;    // ＩＤ
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private uint m_Count;    // 個数
        public uint Count {
            get { return m_Count; }
            set { m_Count = value; }
        }

        public override string Serialize()
        {
		    // All three fields are numbers, so no value needs quotes or a null check. Category is
		    // signed, while ID and Count are unsigned.
		    return "{"+"\"Category\":" + m_Category.ToString()+","+"\"ID\":" + m_ID.ToString()+","+"\"Count\":" + m_Count.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_Category = aParam.Cast<int>(familyList, "Category");  // カテゴリ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // ＩＤ
            m_Count = aParam.Cast<uint>(familyList, "Count");  // 個数
        }
    } // cItemParam
} // Samurai.Network
