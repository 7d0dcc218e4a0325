/*
 * Holds one kunoichi's ID, grade, weapon, equip flags and skin, and converts them to and from the
 * network dictionary form through the aParam helpers.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cKunoichiParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private int m_Grade;
        public int Grade {
            get { return m_Grade; }
            set { m_Grade = value; }
        }
        private uint m_Weapon = 0;
        public uint Weapon {
            get { return m_Weapon; }
            set { m_Weapon = value; }
        }
        /// <summary>
        /// Starts empty, so indexing it on an instance that was never deserialized throws
        /// IndexOutOfRangeException.
        /// </summary>
        private bool[] m_Equip = new bool[0];      // 開放されてるのか？
        public bool[] Equip {
            get { return m_Equip; }
            set { m_Equip = value; }
        }
        private uint m_Skin = 0;
        public uint Skin {
            get { return m_Skin; }
            set { m_Skin = value; }
        }

        public override string Serialize()
        {
		    // Equip is passed to Serialize_Arr with the same true flag as the bool array in
		    // cIntimateParam, while the scalar fields are written as bare numbers.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"Grade\":" + m_Grade.ToString()+","+"\"Weapon\":" + m_Weapon.ToString()+","+"\"Equip\":" + aParam.Serialize_Arr(m_Equip, true, false)+","+"\"Skin\":" + m_Skin.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // ＩＤ
            m_Grade = aParam.Cast<int>(familyList, "Grade");  // 等級（０～）
            m_Weapon = aParam.Cast<uint>(familyList, "Weapon");  // 武器
            // The array is replaced by the one built from the Equip list, and its length follows
            // that list rather than any fixed count.
            m_Equip = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Equip", false));  // 手裏剣
            m_Skin = aParam.Cast<uint>(familyList, "Skin");  // 服
        }
    } // cKunoichiParam
} // Samurai.Network
