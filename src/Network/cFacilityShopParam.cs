/*
 * Describes a facility shop by ID, banner name and end time, and converts it to and from the
 * network dictionary form through the aParam helpers.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cFacilityShopParam : aParam {
//---------------------------------------
        private uint m_ShopID;
        public uint ShopID {
            get { return m_ShopID; }
            set { m_ShopID = value; }
        }
        private string m_BannerName;
        public string BannerName {
            get { return m_BannerName; }
            set { m_BannerName = value; }
        }
        private string m_EndAt;
        public string EndAt {
            get { return m_EndAt; }
            set { m_EndAt = value; }
        }

        public override string Serialize()
        {
		    // BannerName and EndAt both go through ToString, so they must be non-null before
		    // Serialize runs. Their values are placed between quotes exactly as stored.
		    return "{"+"\"ShopID\":" + m_ShopID.ToString()+","+"\"BannerName\":\""	+ m_BannerName.ToString()	+"\","+"\"EndAt\":\""	+ m_EndAt.ToString()	+"\","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_ShopID = aParam.Cast<uint>(familyList, "ShopID");  // ショップＩＤ
            m_BannerName = aParam.GetString(familyList, "BannerName");  // バナー名
            m_EndAt = aParam.GetString(familyList, "EndAt");  // 終了日
        }
    } // cFacilityShopParam
} // Samurai.Network
