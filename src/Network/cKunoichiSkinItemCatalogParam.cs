/*
 * Pairs a kunoichi skin with whether it is owned and with the shop item that sells it, and
 * converts the entry to and from the network dictionary form. Skin travels as a quoted enum name,
 * and Shop travels as a nested cFacilityShopItemParam object.
 */
using System.Collections.Generic;

namespace Samurai.Network {
//---------------------------------------
    public class cKunoichiSkinItemCatalogParam : aParam {
//---------------------------------------
        private Samurai.App.Common.eKunoichiSkinItem m_Skin = 0;
        public Samurai.App.Common.eKunoichiSkinItem Skin {
            get { return m_Skin; }
            set { m_Skin = value; }
        }
        private bool m_Have = false;
        public bool Have {
            get { return m_Have; }
            set { m_Have = value; }
        }
        private cFacilityShopItemParam m_Shop;
        public cFacilityShopItemParam Shop {
            get { return m_Shop; }
            set { m_Shop = value; }
        }

        public override string Serialize()
        {
		    // Serializing Shop runs cFacilityShopItemParam.Serialize, which needs that item's
		    // EndAt to be non-null.
		    return "{"+"\"Skin\":\""	+ m_Skin.ToString() +"\","+"\"Have\":" + ((m_Have)? "true":"false")+","+"\"Shop\":" + ((m_Shop != null)? m_Shop.Serialize() : "null")+","+"}";
        }
        //デシリアライズ
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            //デシリアライズ
            m_Skin = aParam.Deserialize_Enum<Samurai.App.Common.eKunoichiSkinItem>(aParam.GetString(familyList, "Skin") );  // スキン
            m_Have = aParam.Cast<bool>(familyList, "Have");  // 所持しているか？
            // Shop is always rebuilt as a new object from the sub-dictionary. After Deserialize it
            // is therefore never null, and the null branch of Serialize only applies to entries
            // built in code.
            m_Shop = new cFacilityShopItemParam(); m_Shop.Deserialize(aParam.GetHash(familyList, "Shop"));  // ショップからデータ持ってきた
        }
    } // cKunoichiSkinItemCatalogParam
} // Samurai.Network
