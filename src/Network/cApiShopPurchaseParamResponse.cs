/*
 * Holds the reply to the shop purchase-parameter call: a result code, an array of
 * cShopPurchaseParam entries, a banner name and an info URL, all as strings except the code and
 * array. Deserialize fills all four fields from the parsed reply dictionary in one pass and then
 * fills the notice list inherited from aApiResponse. After that, callers read the values through
 * the properties.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiShopPurchaseParamResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiShopPurchaseParamResponse.eCode m_code = default(cApiShopPurchaseParamResponse.eCode);
        /// <summary>
        /// Starts as an empty array, so reading ItemList before Deserialize runs gives zero entries
        /// rather than null.
        /// </summary>
        private cShopPurchaseParam[] m_ItemList = new cShopPurchaseParam[0];
        private string m_BannerName = default(string);
        private string m_OfficialInfoURL = default(string);

        public cApiShopPurchaseParamResponse.eCode code
        {
            get
            {
                return this.m_code;
            }
            set
            {
                this.m_code = value;
            }
        }
        public cShopPurchaseParam[] ItemList
        {
            get
            {
                return this.m_ItemList;
            }
            set
            {
                this.m_ItemList = value;
            }
        }
        public string BannerName
        {
            get
            {
                return this.m_BannerName;
            }
            set
            {
                this.m_BannerName = value;
            }
        }
        public string OfficialInfoURL
        {
            get
            {
                return this.m_OfficialInfoURL;
            }
            set
            {
                this.m_OfficialInfoURL = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            // The code arrives as a string and is converted to eCode, whose only member here is OK
            // with value 0.
            this.m_code = aParam.Deserialize_Enum<cApiShopPurchaseParamResponse.eCode>( aParam.GetString( familyList, "code" ) );
            this.m_ItemList = aParam.Deserialize_ObjectArr<cShopPurchaseParam>(aParam.GetList( familyList, "ItemList", false ), false);
            this.m_BannerName = aParam.GetString( familyList, "BannerName" );
            this.m_OfficialInfoURL = aParam.GetString( familyList, "OfficialInfoURL" );
            // m_Notices is not declared in this class and is inherited from aApiResponse. Both
            // helper calls here get true, where the ItemList calls get false.
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
