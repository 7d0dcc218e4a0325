/*
 * Holds one entry of a login bonus, with its number, whether it is recommended this time and the
 * items it grants, and converts it to and from the network dictionary form. cLoginBonusParam keeps
 * an array of these entries.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cLoginBonusEntityParam : aParam {
//---------------------------------------
        private uint m_Number;    // ログインボーナス番号
        private bool m_IsRecommended; // 今回のおすすめか
        public bool IsRecommended {
            get { return m_IsRecommended; }
            set { m_IsRecommended = value; }
        }
        private cItemParam[] m_Items = new cItemParam[0];
        public cItemParam[] Items {
            get { return m_Items; }
            set { m_Items = value; }
        }

        public uint Number {
            get { return m_Number; }
            set { m_Number = value; }
        }
        public override string Serialize()
        {
		    // Keys are written in the order Items, Number, IsRecommended, which differs from the
		    // field declaration order. Deserialize looks each value up by key, so the order does
		    // not affect it.
		    return "{"+"\"Items\":" + aParam.Serialize_ObjectArr(m_Items)+","+"\"Number\":" + m_Number.ToString()+","+"\"IsRecommended\":" + ((m_IsRecommended)? "true":"false")+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_Items = aParam.Deserialize_ObjectArr<cItemParam>(aParam.GetList(familyList, "Items", false), false);
            m_Number = aParam.Cast<uint>(familyList, "Number");    // ログインボーナス番号
            m_IsRecommended = aParam.Cast<bool>(familyList, "IsRecommended");
        }
    } // cLoginBonusEntityParam
} // Samurai.Network
