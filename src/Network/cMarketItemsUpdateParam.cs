/*
 * Carries the update count, cost and currency type of a market items update and converts them to
 * and from the network dictionary form. All three values are written as bare numbers.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cMarketItemsUpdateParam : aParam {
//---------------------------------------
        private uint m_UpdateCount;    // 品数へらす数
        public uint UpdateCount {
            get { return m_UpdateCount; }
            set { m_UpdateCount = value; }
        }
        /// <summary>
        /// Cost is unsigned, so it cannot hold a negative amount, while Currency next to it is a
        /// signed int that defaults to 0.
        /// </summary>
        private uint m_Cost;                         // コスト
        public uint Cost {
            get { return m_Cost; }
            set { m_Cost = value; }
        }
        private int m_Currency = 0;      // 消費種別
        public int Currency {
            get { return m_Currency; }
            set { m_Currency = value; }
        }

        public override string Serialize()
        {
		    return "{"+"\"UpdateCount\":" + m_UpdateCount.ToString()+","+"\"Cost\":" + m_Cost.ToString()+","+"\"Currency\":" + m_Currency.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_UpdateCount = aParam.Cast<uint>(familyList, "UpdateCount");   // 品数へらす数
            m_Cost = aParam.Cast<uint>(familyList, "Cost");   // コスト
            m_Currency = aParam.Cast<int>(familyList, "Currency");   // 消費種別
        }
    } // cMarketItemsUpdateParam
} // Samurai.Network
