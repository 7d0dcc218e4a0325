/*
 * A lighter friend-list entry that stores the friend's samurai as a plain ID and level instead of
 * nested objects. It converts the entry to and from the network dictionary form by key, using the
 * same aParam helpers as cFriendParam.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cFriendSummaryParam : aParam {
//---------------------------------------
        private uint m_ID;
        public uint ID {
            get { return m_ID; }
            set { m_ID = value; }
        }
        private uint m_Level;
        public uint Level {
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
        private string m_Time;
        public string Time {
            get { return m_Time; }
            set { m_Time = value; }
        }
        /// <summary>
        /// SamuraiId and SamuraiLevel stand in for the nested cSamuraiParam that cFriendParam
        /// carries, so code handling both types must read the samurai from the right place.
        /// </summary>
        private uint m_SamuraiId;
        public uint SamuraiId {
            get { return m_SamuraiId; }
            set { m_SamuraiId = value; }
        }
        private uint m_SamuraiLevel;
        public uint SamuraiLevel {
            get { return m_SamuraiLevel; }
            set { m_SamuraiLevel = value; }
        }
        private bool m_Status;
        public bool Status {
            get { return m_Status; }
            set { m_Status = value; }
        }

        public override string Serialize()
        {
		    // Name, Comment and Time are written through ToString and must be set first. Status is
		    // written as the literal true or false.
		    return "{"+"\"ID\":" + m_ID.ToString()+","+"\"Level\":" + m_Level.ToString()+","+"\"Name\":\""	+ m_Name.ToString()	+"\","+"\"Comment\":\""	+ m_Comment.ToString()	+"\","+"\"Time\":\""	+ m_Time.ToString()	+"\","+"\"SamuraiId\":" + m_SamuraiId.ToString()+","+"\"SamuraiLevel\":" + m_SamuraiLevel.ToString()+","+"\"Status\":" + ((m_Status)? "true":"false")+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ID = aParam.Cast<uint>(familyList, "ID");  // 相手のユーザーID
            m_Level = aParam.Cast<uint>(familyList, "Level");  // レベル
            m_Name = aParam.GetString(familyList, "Name");  // 名前
            m_Comment = aParam.GetString(familyList, "Comment");  // コメント
            m_Time = aParam.GetString(familyList, "Time");  // 最終ログイン時間
            m_SamuraiId = aParam.Cast<uint>(familyList, "SamuraiId");  // 侍ＩＤ
            m_SamuraiLevel = aParam.Cast<uint>(familyList, "SamuraiLevel");  // 侍レベル
            // This single flag cannot tell an outgoing request from an incoming one.
            // cFriendParam.FriendType keeps separate values for those cases.
            m_Status = aParam.Cast<bool>(familyList, "Status");  // フレンド（ true=フレンド false=申請中（又は来てる） ）
        }
    } // cFriendSummaryParam
} // Samurai.Network
