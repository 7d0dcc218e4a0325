/*
 * Holds the tower cure reply: a result code, three unsigned gem counts and a CureAt string.
 * Deserialize converts the code string to eCode, reads GemFree, GemPaid and GemUsed with
 * Cast<uint>, stores CureAt and then fills the inherited notice list.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiTowerCureResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        private cApiTowerCureResponse.eCode m_code = default(cApiTowerCureResponse.eCode);
        /// <summary>
        /// The three gem counts are uint, so none of them can be negative, and each stays 0 until
        /// Deserialize sets it.
        /// </summary>
        private uint m_GemFree = default(uint);
        private uint m_GemPaid = default(uint);
        private uint m_GemUsed = default(uint);
        private string m_CureAt = default(string);

        public cApiTowerCureResponse.eCode code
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
        public uint GemFree
        {
            get
            {
                return this.m_GemFree;
            }
            set
            {
                this.m_GemFree = value;
            }
        }
        public uint GemPaid
        {
            get
            {
                return this.m_GemPaid;
            }
            set
            {
                this.m_GemPaid = value;
            }
        }
        public uint GemUsed
        {
            get
            {
                return this.m_GemUsed;
            }
            set
            {
                this.m_GemUsed = value;
            }
        }
        public string CureAt
        {
            get
            {
                return this.m_CureAt;
            }
            set
            {
                this.m_CureAt = value;
            }
        }

        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiTowerCureResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // The three counts are read separately with the same Cast<uint> call, under their own
            // keys.
            this.m_GemFree = aParam.Cast<uint>(familyList, "GemFree" );
            this.m_GemPaid = aParam.Cast<uint>(familyList, "GemPaid" );
            this.m_GemUsed = aParam.Cast<uint>(familyList, "GemUsed" );
            // CureAt is stored as text, exactly as GetString returns it.
            this.m_CureAt = aParam.GetString( familyList, "CureAt" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
