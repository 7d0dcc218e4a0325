/*
 * Holds the title, body, time string and tag of a local notification and converts them to and from
 * the network dictionary form. The keys here are lower-case, matching the property names.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cLocalNotificationParam : aParam {
//---------------------------------------
        private string m_title;
        public string title {
            get { return m_title; }
            set { m_title = value; }
        }
        private string m_content;
        public string content {
            get { return m_content; }
            set { m_content = value; }
        }
        private string m_time;
        public string time {
            get { return m_time; }
            set { m_time = value; }
        }
        private int m_tag;
        public int tag {
            get { return m_tag; }
            set { m_tag = value; }
        }

        public override string Serialize()
        {
		    // Unlike most params, the strings are concatenated directly without ToString. A null
		    // title, content or time therefore becomes an empty pair of quotes instead of
		    // throwing.
		    return "{"+"\"title\":\""	+ m_title	+"\","+"\"content\":\""	+ m_content	+"\","+"\"time\":\""	+ m_time	+"\","+"\"tag\":" + m_tag.ToString()+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_title = aParam.GetString(familyList, "title");
            m_content = aParam.GetString(familyList, "content");
            m_time = aParam.GetString(familyList, "time");
            // tag is the only numeric field here and the only one read through Cast.
            m_tag = aParam.Cast<int>(familyList, "tag");
        }
    } // cLocalNotificationParam
} // Samurai.Network
