/*
 * Holds a subject and body pair and converts it to and from the aParam text and dictionary forms.
 * Both values are placed between quotes with ToString, so Serialize needs both to be non-null.
 */
using System.Collections.Generic;
using Samurai.Network;


namespace Samurai.Network
{
	public class cReportParam : aParam
	{
		private string	m_subject;
		public  string  subject
		{
			get { return m_subject;}
			set { m_subject = value;}
		}
		private string	m_body;
		public  string  body
		{
			get { return m_body;}
			set { m_body = value;}
		}

		public override string Serialize()
		{
			return "{\"subject\":\"" + m_subject.ToString() + "\","
			 + "\"body\":\"" + m_body.ToString() + "\","
			 + "}";
		}
		public override void Deserialize(Dictionary<string, object> familyList)
		{
			m_subject = aParam.GetString(familyList, "subject");
			m_body = aParam.GetString(familyList, "body");
		}
	}
}
