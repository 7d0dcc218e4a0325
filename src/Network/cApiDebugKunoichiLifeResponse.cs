/*
 * Reads the reply to the kunoichi life debug call from a parsed key-value map. It fills the result
 * code, a cKunoichiParam built from the nested "param" hash, and the Notices list held on the base
 * response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugKunoichiLifeResponse : aApiResponse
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

            // A fresh object is created on each call, so a second Deserialize replaces the earlier
            // param rather than updating it.
            m_param = new cKunoichiParam();
            m_param.Deserialize(aParam.GetHash(familyList, "param"));


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
