/*
 * Describes one mission with its progress count, clear and acquisition flags, category, reward
 * items and texts, and converts it to and from the network dictionary form. Rewards are decoded as
 * cItemParam entries. The flags go out as literal true or false and the texts as quoted strings.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cMissionParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private int m_Count;
        public int Count {
            get { return m_Count; }
            set { m_Count = value; }
        }
        private bool m_Clear;
        public bool Clear {
            get { return m_Clear; }
            set { m_Clear = value; }
        }
        /// <summary>
        /// Only Acquisition has an explicit false initialiser, but Clear also starts false as a
        /// bool field default. A fresh instance therefore reads as neither cleared nor collected.
        /// </summary>
        private bool m_Acquisition = false;
        public bool Acquisition {
            get { return m_Acquisition; }
            set { m_Acquisition = value; }
        }
        private int m_Category;
        public int Category {
            get { return m_Category; }
            set { m_Category = value; }
        }
        private cItemParam[] m_Rewards = new cItemParam[0];
        public cItemParam[] Rewards {
            get { return m_Rewards; }
            set { m_Rewards = value; }
        }
        private string m_Title;
        public string Title {
            get { return m_Title; }
            set { m_Title = value; }
        }
        private string m_Description;
        public string Description {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public override string Serialize()
        {
		    // Title and Description go through ToString, so both must be non-null before Serialize
		    // runs. On a fresh instance they are still null.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"Count\":" + m_Count.ToString()+","+"\"Clear\":" + ((m_Clear)? "true":"false")+","+"\"Acquisition\":" + ((m_Acquisition)? "true":"false")+","+"\"Category\":" + m_Category.ToString()+","+"\"Rewards\":" + aParam.Serialize_ObjectArr(m_Rewards)+","+"\"Title\":\""	+ m_Title.ToString()	+"\","+"\"Description\":\""	+ m_Description.ToString()	+"\","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");
            m_Count = aParam.Cast<int>(familyList, "Count");
            m_Clear = aParam.Cast<bool>(familyList, "Clear");
            m_Acquisition = aParam.Cast<bool>(familyList, "Acquisition");
            m_Category = aParam.Cast<int>(familyList, "Category");
            // Rewards is replaced by the array built from the list, which drops any rewards set in
            // code before Deserialize.
            m_Rewards = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Rewards", false), false);
            m_Title = aParam.GetString(familyList, "Title");
            m_Description = aParam.GetString(familyList, "Description");
        }
    } // cMissionParam
} // Samurai.Network
