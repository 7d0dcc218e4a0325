/*
 * Reads the server's reply to the kunoichi level debug call from an already parsed key-value map.
 * It fills three things: the result code, one cKunoichiParam taken from the nested "param" hash,
 * and the Notices list kept on the base response.
 */
using System.Collections.Generic;

namespace Samurai.Network
{

    public class cApiDebugKunoichiLevelResponse : aApiResponse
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

            // A new cKunoichiParam is built on every call, so deserializing twice replaces the
            // earlier object instead of merging into it.
            m_param = new cKunoichiParam();
            m_param.Deserialize(aParam.GetHash(familyList, "param"));


            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>(aParam.GetList(familyList, "Notices", true), true);

        }

    }
}
