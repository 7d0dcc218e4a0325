/*
 * Describes one button of a gacha screen, with its bet type, ticket, costs and counters, and
 * converts it to and from the network dictionary form. Bet is an enum carried as a string:
 * Serialize writes its name in quotes, and Deserialize fetches the string and converts it back
 * through Deserialize_Enum. Every other number is read with Cast<uint>. cGachaParam holds an array
 * of these buttons.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cGachaButtonParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        /// <summary>
        /// Initialised to 0, which is the enum's default value whether or not it names a member.
        /// </summary>
        private Samurai.App.Common.eGachaBet m_Bet = 0; // 回す種別
        public Samurai.App.Common.eGachaBet Bet {
            get { return m_Bet; }
            set { m_Bet = value; }
        }
        private uint m_Ticket; // スキップチケット
        public uint Ticket {
            get { return m_Ticket; }
            set { m_Ticket = value; }
        }
        private uint m_ButtonID = 0;
        public uint ButtonID {
            get { return m_ButtonID; }
            set { m_ButtonID = value; }
        }
        private string m_Option;
        public string Option {
            get { return m_Option; }
            set { m_Option = value; }
        }
        private uint m_BetNum = 0;          // 消費コイン等
        public uint BetNum {
            get { return m_BetNum; }
            set { m_BetNum = value; }
        }
        private uint m_GetNum = 0;         // 交換する提灯数
        public uint GetNum {
            get { return m_GetNum; }
            set { m_GetNum = value; }
        }
        /// <summary>
        /// Unsigned like the other counters here, so code that decrements it must check for 0
        /// first. In an unchecked context, 0 - 1 wraps to 4294967295.
        /// </summary>
        private uint m_Count = 0;          // 回せる回数
        public uint Count {
            get { return m_Count; }
            set { m_Count = value; }
        }
        private uint m_StepNum = 0;       // 次のステップまで？
        public uint StepNum {
            get { return m_StepNum; }
            set { m_StepNum = value; }
        }
        private uint m_MaxStepNum = 0;        // 提灯最大数
        public uint MaxStepNum {
            get { return m_MaxStepNum; }
            set { m_MaxStepNum = value; }
        }

        public override string Serialize()
        {
		    // Bet.ToString yields the member name, or the plain number when the value matches no
		    // member. Option goes through ToString and must be non-null.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"Bet\":\""	+ m_Bet.ToString()	+"\","+"\"Ticket\":" + m_Ticket.ToString()+","+"\"ButtonID\":" + m_ButtonID.ToString()+","+"\"Option\":\""	+ m_Option.ToString()	+"\","+"\"BetNum\":" + m_BetNum.ToString()+","+"\"GetNum\":" + m_GetNum.ToString()+","+"\"Count\":" + m_Count.ToString()+","+"\"StepNum\":" + m_StepNum.ToString()+","+"\"MaxStepNum\":" + m_MaxStepNum.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // ＩＤ
            // The Bet key is fetched with GetString and then converted, which matches the quoted
            // name that Serialize writes.
            m_Bet = aParam.Deserialize_Enum<Samurai.App.Common.eGachaBet>(aParam.GetString(familyList, "Bet"));  // 回す種別
            m_Ticket = aParam.Cast<uint>(familyList, "Ticket");  // スキップチケット
            m_ButtonID = aParam.Cast<uint>(familyList, "ButtonID");  // ボタン
            m_Option = aParam.GetString(familyList, "Option");  // オプション
            m_BetNum = aParam.Cast<uint>(familyList, "BetNum");  // 消費コイン等
            m_GetNum = aParam.Cast<uint>(familyList, "GetNum");  // 交換する提灯数
            m_Count = aParam.Cast<uint>(familyList, "Count");  // 回せる回数
            m_StepNum = aParam.Cast<uint>(familyList, "StepNum");  // 次のステップまで？
            m_MaxStepNum = aParam.Cast<uint>(familyList, "MaxStepNum");  // 提灯最大数
        }
    } // cGachaButtonParam
} // Samurai.Network
