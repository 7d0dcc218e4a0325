/*
 * Describes a login bonus with its ID, the number of the entry given now, its entries, a banner
 * flag and a title, and converts it to and from the network dictionary form. Entities are decoded
 * through cLoginBonusEntityParam.Deserialize, which in turn decodes their cItemParam items. One
 * Deserialize call therefore fills the whole tree.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cLoginBonusParam : aParam {
//---------------------------------------
        private uint m_ID;      // ログインボーナスＩＤ
        /// <summary>
        /// Nothing here relates CurrentNumber to the Entities array or to each entry's Number.
        /// Callers that look up the current entry must check that one exists.
        /// </summary>
        private uint m_CurrentNumber;      // 今回もらうログインボーナス番号 0始まり
        public uint CurrentNumber {
            get { return m_CurrentNumber; }
            set { m_CurrentNumber = value; }
        }
        private cLoginBonusEntityParam[] m_Entities = new cLoginBonusEntityParam[0];
        public cLoginBonusEntityParam[] Entities {
            get { return m_Entities; }
            set { m_Entities = value; }
        }
        private bool m_IsBanner = false; // バナー表示用のログインボーナスか
        public bool IsBanner {
            get { return m_IsBanner; }
            set { m_IsBanner = value; }
        }
        private string m_Title;
        public string Title {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        public override string Serialize()
        {
		    // Title is concatenated without ToString, so a null title becomes empty quotes.
		    // Entities are nested through Serialize_ObjectArr.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"CurrentNumber\":" + m_CurrentNumber.ToString()+","+"\"Entities\":" + aParam.Serialize_ObjectArr(m_Entities)+","+"\"IsBanner\":" + ((m_IsBanner)? "true":"false")+","+"\"Title\":\""	+ m_Title	+"\","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");    // ログインボーナスＩＤ
            m_CurrentNumber = aParam.Cast<uint>(familyList, "CurrentNumber");    // 今回もらうログインボーナス番号 0始まり
            m_Entities = aParam.Deserialize_ObjectArr<cLoginBonusEntityParam>(aParam.GetList(familyList, "Entities", false), false);
            m_IsBanner = aParam.Cast<bool>(familyList, "IsBanner");
            m_Title = aParam.GetString(familyList, "Title");
        }
    } // cLoginBonusParam
} // Samurai.Network
