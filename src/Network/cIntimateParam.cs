/*
 * Holds intimacy data for one kunoichi as three arrays and converts them to and from the network
 * dictionary form. Nothing in the class ties the arrays' lengths together, so callers that index
 * them side by side must check each length.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cIntimateParam : aParam {
//---------------------------------------
        private int m_KunoichiID;
        public int KunoichiID {
            get { return m_KunoichiID; }
            set { m_KunoichiID = value; }
        }
        /// <summary>
        /// Signed, so elements can hold -1, unlike the unsigned Intimate array.
        /// </summary>
        private int[] m_SamuraiUniqueID = new int[0];
        public int[] SamuraiUniqueID {
            get { return m_SamuraiUniqueID; }
            set { m_SamuraiUniqueID = value; }
        }
        private uint[] m_Intimate = new uint[0];
        public uint[] Intimate {
            get { return m_Intimate; }
            set { m_Intimate = value; }
        }
        private bool[] m_Limit = new bool[0];
        public bool[] Limit {
            get { return m_Limit; }
            set { m_Limit = value; }
        }

        public override string Serialize()
        {
		    // Only the bool array is passed true as the second Serialize_Arr flag. The numeric
		    // arrays get false, the same split used for the bool Equip array in cKunoichiParam.
		    return "{"+"\"KunoichiID\":" + m_KunoichiID.ToString()+","+"\"SamuraiUniqueID\":" + aParam.Serialize_Arr(m_SamuraiUniqueID, false, false)+","+"\"Intimate\":" + aParam.Serialize_Arr(m_Intimate, false, false)+","+"\"Limit\":" + aParam.Serialize_Arr(m_Limit, true, false)+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_KunoichiID = aParam.Cast<int>(familyList, "KunoichiID");  // くノ一ＩＤ
            // Each array is replaced by the one built from its list, and the type argument to
            // Deserialize_Arr fixes the element type.
            m_SamuraiUniqueID = aParam.Deserialize_Arr<int>(aParam.GetList(familyList, "SamuraiUniqueID", false));  // 侍ユーザーＩＤ（ -1=無しなので必ず入れる ）
            m_Intimate = aParam.Deserialize_Arr<uint>(aParam.GetList(familyList, "Intimate", false));  // 親密度
            m_Limit = aParam.Deserialize_Arr<bool>(aParam.GetList(familyList, "Limit", false));  // 本読んだ？
        }
    } // cIntimateParam
} // Samurai.Network
