/*
 * Holds the reply to the debug test call: a result code, a bool, and one value of each integer
 * width from 8 to 64 bits, both signed and unsigned. Deserialize reads code as a string and
 * converts it to eCode. It then reads each value with aParam.Cast for that field's own type, in
 * declaration order, and finally fills the inherited notice list. The properties are plain get and
 * set wrappers over these fields.
 */
using System.Collections.Generic;

namespace Samurai.Network
{
    public class cApiTestResponse : aApiResponse
    {
        public enum eCode
        {
            OK = 0,		//!< OK
        };

        /// <summary>
        /// Every field starts at its type's default: OK for the code, false for the bool and 0 for
        /// each number.
        /// </summary>
        private cApiTestResponse.eCode m_code = default(cApiTestResponse.eCode);
        private bool m_typeBool = default(bool);
        private sbyte m_typeSbyte = default(sbyte);
        private byte m_typeByte = default(byte);
        private short m_typeShort = default(short);
        private ushort m_typeUshort = default(ushort);
        private int m_typeInt = default(int);
        private uint m_typeUint = default(uint);
        private long m_typeLong = default(long);
        private ulong m_typeUlong = default(ulong);

        public cApiTestResponse.eCode code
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
        public bool typeBool
        {
            get
            {
                return this.m_typeBool;
            }
            set
            {
                this.m_typeBool = value;
            }
        }
        public sbyte typeSbyte
        {
            get
            {
                return this.m_typeSbyte;
            }
            set
            {
                this.m_typeSbyte = value;
            }
        }
        public byte typeByte
        {
            get
            {
                return this.m_typeByte;
            }
            set
            {
                this.m_typeByte = value;
            }
        }
        public short typeShort
        {
            get
            {
                return this.m_typeShort;
            }
            set
            {
                this.m_typeShort = value;
            }
        }
        public ushort typeUshort
        {
            get
            {
                return this.m_typeUshort;
            }
            set
            {
                this.m_typeUshort = value;
            }
        }
        public int typeInt
        {
            get
            {
                return this.m_typeInt;
            }
            set
            {
                this.m_typeInt = value;
            }
        }
        public uint typeUint
        {
            get
            {
                return this.m_typeUint;
            }
            set
            {
                this.m_typeUint = value;
            }
        }
        public long typeLong
        {
            get
            {
                return this.m_typeLong;
            }
            set
            {
                this.m_typeLong = value;
            }
        }
        public ulong typeUlong
        {
            get
            {
                return this.m_typeUlong;
            }
            set
            {
                this.m_typeUlong = value;
            }
        }

        /// <summary>
        /// The assignments run one after another. If any read throws, the lines after it do not
        /// run, and their fields keep their earlier values.
        /// </summary>
        public override void Deserialize(Dictionary<string, object> familyList)
        {
            this.m_code = aParam.Deserialize_Enum<cApiTestResponse.eCode>( aParam.GetString( familyList, "code" ) );
            // typeBool goes through Cast<bool>, as is_created does in the sign-up reply, not
            // through GetString as code does.
            this.m_typeBool = aParam.Cast<bool>(familyList, "typeBool" );
            // Each Cast is given its field's own type. The ranges run from sbyte (-128 to 127) and
            // byte (0 to 255) up to long and ulong (0 to 18446744073709551615).
            this.m_typeSbyte = aParam.Cast<sbyte>(familyList, "typeSbyte" );
            this.m_typeByte = aParam.Cast<byte>(familyList, "typeByte" );
            this.m_typeShort = aParam.Cast<short>(familyList, "typeShort" );
            this.m_typeUshort = aParam.Cast<ushort>(familyList, "typeUshort" );
            this.m_typeInt = aParam.Cast<int>(familyList, "typeInt" );
            this.m_typeUint = aParam.Cast<uint>(familyList, "typeUint" );
            this.m_typeLong = aParam.Cast<long>(familyList, "typeLong" );
            this.m_typeUlong = aParam.Cast<ulong>(familyList, "typeUlong" );
            this.m_Notices = aParam.Deserialize_ObjectArr<cNoticeParam>( aParam.GetList( familyList, "Notices", true ), true );
        }
    };
};
