/*
 * Holds the reply to the player max debug call. This reply has only a result code and the Notices
 * list, read from the parsed map.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugPlayerMaxResponse : aApiResponse
    {
        public enum eCode
        {

            // 処理成功
            OK = 0,


        }

        private eCode m_code;
        public eCode code { get { return m_code; } set { m_code = value; } }


        public override void Deserialize(Dictionary<string, object> familyList)
        {


            // The "code" string is converted to this class's eCode.
            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));



            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
