/*
 * Reads the reply to the max grade debug query. It fills the result code, an integer grade and the
 * Notices list from the parsed map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugMaxGradeGetResponse : aApiResponse
    {
        public enum eCode
        {

            // 処理成功
            OK = 0,


        }

        private eCode m_code;
        public eCode code { get { return m_code; } set { m_code = value; } }

        private int m_grade;
        public int grade { get { return m_grade; } set { m_grade = value; } }


        public override void Deserialize(Dictionary<string, object> familyList)
        {


            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));



            // grade is read straight from the top level of the map, not from a nested hash like
            // the param objects of the kunoichi replies.
            m_grade = aParam.Cast<int>(familyList, "grade");


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
