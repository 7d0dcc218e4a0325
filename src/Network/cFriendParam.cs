/*
 * Carries another user's profile as shown in friend lists, including a nested samurai, weapon and
 * rune list, and converts it to and from the network dictionary form. Deserialize reads the scalar
 * fields by key. It then builds fresh cSamuraiParam and cWeaponParam objects from sub-dictionaries
 * and a cRuneParam array from a list. Serialize nests each child's own Serialize output under the
 * same keys, so one call turns the whole profile tree into text.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cFriendParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        /// <summary>
        /// Level is a byte here, so Cast&lt;byte&gt; limits it to 0 to 255, unlike the uint Level
        /// in cFriendSummaryParam.
        /// </summary>
        private byte m_Level;
        public byte Level {
            get { return m_Level; }
            set { m_Level = value; }
        }
        private string m_Name;
        public string Name {
            get { return m_Name; }
            set { m_Name = value; }
        }
        private string m_Comment;
        public string Comment {
            get { return m_Comment; }
            set { m_Comment = value; }
        }
        private cSamuraiParam m_Samurai;
        public cSamuraiParam Samurai {
            get { return m_Samurai; }
            set { m_Samurai = value; }
        }
        private cWeaponParam m_Weapon;
        public cWeaponParam Weapon {
            get { return m_Weapon; }
            set { m_Weapon = value; }
        }
        private cRuneParam[] m_Runes = new cRuneParam[0];
        public cRuneParam[] Runes {
            get { return m_Runes; }
            set { m_Runes = value; }
        }
        private string m_Time;
        public string Time {
            get { return m_Time; }
            set { m_Time = value; }
        }
        private uint m_FriendType;
        public uint FriendType {
            get { return m_FriendType; }
            set { m_FriendType = value; }
        }

        public override string Serialize()
        {
		    // Name, Comment and Time go through ToString and must be non-null. Samurai and Weapon
		    // fall back to a JSON null only when they were set to null or never filled, because
		    // Deserialize always assigns new instances.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"Level\":" + m_Level.ToString()+","+"\"Name\":\""	+ m_Name.ToString()	+"\","+"\"Comment\":\""	+ m_Comment.ToString()	+"\","+"\"Samurai\":" + ((m_Samurai != null)? m_Samurai.Serialize() : "null")+","+"\"Weapon\":" + ((m_Weapon != null)? m_Weapon.Serialize() : "null")+","+"\"Runes\":" + aParam.Serialize_ObjectArr(m_Runes)+","+"\"Time\":\""	+ m_Time.ToString()	+"\","+"\"FriendType\":" + m_FriendType.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // 相手のユーザーID
            m_Level = aParam.Cast<byte>(familyList, "Level");  // 相手のレベル
            m_Name = aParam.GetString(familyList, "Name");  // 相手の名前
            m_Comment = aParam.GetString(familyList, "Comment");  // コメント
            // A new object is created before Deserialize runs, so any earlier cSamuraiParam
            // another caller still holds is left as it was and is no longer reachable through this
            // property; the same holds for Weapon on the next line.
            m_Samurai = new cSamuraiParam(); m_Samurai.Deserialize(aParam.GetHash(familyList, "Samurai"));  // 侍
            m_Weapon = new cWeaponParam(); m_Weapon.Deserialize(aParam.GetHash(familyList, "Weapon"));  // 武器
            m_Runes = aParam.Deserialize_ObjectArr<cRuneParam>(aParam.GetList(familyList, "Runes", false), false);  // ルーン
            m_Time = aParam.GetString(familyList, "Time");  // 更新時間
            m_FriendType = aParam.Cast<uint>(familyList, "FriendType");  // 関係性（ 0:自分 1:フレンド 2:申請中 3:申請来てる 4:知人 ）
        }
    } // cFriendParam
} // Samurai.Network
