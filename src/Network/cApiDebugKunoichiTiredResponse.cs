/*
 * Reads the reply to the kunoichi tired-flag debug call. It takes the result code, a new
 * cKunoichiParam filled from the "param" hash, and the Notices list stored on the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugKunoichiTiredResponse : aApiResponse
    {
        public enum eCode
        {

            // 処理成功
            OK = 0,


        }

        private eCode m_code;
        public eCode code { get { return m_code; } set { m_code = value; } }

        private cKunoichiParam m_param;
        public cKunoichiParam param { get { return m_param; } set { m_param = value; } }


        public override void Deserialize(Dictionary<string, object> familyList)
        {


            this.m_code = aParam.Deserialize_Enum<eCode>(aParam.GetString(familyList, "code"));

            // The object is reallocated on each call, so an earlier param is replaced, not
            // modified.
            m_param = new cKunoichiParam();
            m_param.Deserialize(aParam.GetHash(familyList, "param"));


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
