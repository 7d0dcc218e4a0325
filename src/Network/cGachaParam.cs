/*
 * Describes a gacha with its buttons, its detail entries and its end time, and converts it to and
 * from the network dictionary form. Deserialize builds each button through
 * cGachaButtonParam.Deserialize and each detail entry through cCommonWebDetailParam. Serialize
 * nests their output under the same keys.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cGachaParam : aParam {
//---------------------------------------
        private uint m_Id;
        public uint Id {
            get { return m_Id; }
            set { m_Id = value; }
        }
        private cGachaButtonParam[] m_Buttons = new cGachaButtonParam[0];
        public cGachaButtonParam[] Buttons {
            get { return m_Buttons; }
            set { m_Buttons = value; }
        }
        private cCommonWebDetailParam[] m_DetailList = new cCommonWebDetailParam[0];
        public cCommonWebDetailParam[] DetailList {
            get { return m_DetailList; }
            set { m_DetailList = value; }
        }
        private string m_EndAt;
        public string EndAt {
            get { return m_EndAt; }
            set { m_EndAt = value; }
        }

        public override string Serialize()
        {
		    // The key is spelled Id here, unlike the ID key of the other params, and both methods
		    // use that spelling. EndAt must be non-null before this runs.
		    return "{"+"\"Id\":" + m_Id.ToString()+","+"\"Buttons\":" + aParam.Serialize_ObjectArr(m_Buttons)+","+"\"DetailList\":" + aParam.Serialize_ObjectArr(m_DetailList)+","+"\"EndAt\":\""	+ m_EndAt.ToString()	+"\","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_Id = aParam.Cast<uint>(familyList, "Id");  // ＩＤ
            m_Buttons = aParam.Deserialize_ObjectArr<cGachaButtonParam>(aParam.GetList(familyList, "Buttons", false), false);  // ガチャボタン
            m_DetailList = aParam.Deserialize_ObjectArr<cCommonWebDetailParam>(aParam.GetList(familyList, "DetailList", false), false);  // 確率詳細用
            m_EndAt = aParam.GetString(familyList, "EndAt");  // 終了日時
        }
    } // cGachaParam
} // Samurai.Network
