/*
 * Holds one field of each primitive numeric type, plus bool and string, an array of each of those,
 * and a single eKunoichi value and array, and converts them all to and from text through the
 * aParam overrides. Serialize writes the fields in declaration order and passes every array
 * through Serialize_Arr. Deserialize reads each scalar with Cast<T> or GetString and each array by
 * handing GetList's result to Deserialize_Arr<T>. The enum values are read as text and turned back
 * with Deserialize_Enum and Deserialize_EnumArr. Property names double as the dictionary keys, so
 * a renamed property needs both methods changed.
 */
using Samurai.App.Common;

namespace Samurai.Network {
	/// <summary>
	/// テスト.
	/// </summary>
	public class cTest : aParam {
	//========================================
	//  変数定義.
	//========================================
		//種類：bool.
		private bool m_typeBool;
		public bool typeBool { set{ m_typeBool = value; } get{ return(m_typeBool); } }
		//種類：char(sbype)
		private sbyte m_typeSbyte;
		public sbyte typeSbyte { set{ m_typeSbyte = value; } get{ return(m_typeSbyte); } }
		//種類：byte（byte）.
		private byte m_typeByte;
		public byte typeByte { set{ m_typeByte = value; } get{ return(m_typeByte); } }
		//種類：short.
		private short m_typeShort;
		public short typeShort { set{ m_typeShort = value; } get{ return(m_typeShort); } }
		//種類：ushort.
		private ushort m_typeUshort;
		public ushort typeUshort { set{ m_typeUshort = value; } get{ return(m_typeUshort); } }
		//種類：int.
		private int m_typeInt;
		public int typeInt { set{ m_typeInt = value; } get{ return(m_typeInt); } }
		//種類：uint.
		private uint m_typeUint;
		public uint typeUint { set{ m_typeUint = value; } get{ return(m_typeUint); } }
		//種類：long.
		private long m_typeLong;
		public long typeLong { set{ m_typeLong = value; } get{ return(m_typeLong); } }
		//種類：ulong.
		private ulong m_typeUlong;
		public ulong typeUlong { set{ m_typeUlong = value; } get{ return(m_typeUlong); } }
		//種類：float.
		private float m_typeFloat;
		public float typeFloat { set{ m_typeFloat = value; } get{ return(m_typeFloat); } }
		//種類：double.
		private double m_typeDouble;
		public double typeDouble { set{ m_typeDouble = value; } get{ return(m_typeDouble); } }
		//種類：string.
		private string m_typeString;
		/// <summary>
		/// m_typeString has no initializer and stays null until assigned, while every array field
		/// below starts as a zero-length array, so a new instance never holds a null array.
		/// </summary>
		public string typeString { set{ m_typeString = value; } get{ return(m_typeString); } }
		//種類：boolの配列.
		private bool[] m_typeBoolArr = new bool[]{};
		public bool[] typeBoolArr { set{ m_typeBoolArr = value; } get{ return(m_typeBoolArr); } }
		//種類：sbyteの配列.
		private sbyte[] m_typeSbyteArr = new sbyte[]{};
		public sbyte[] typeSbyteArr { set{ m_typeSbyteArr = value; } get{ return(m_typeSbyteArr); } }
		//種類：byteの配列.
		private byte[] m_typeByteArr = new byte[]{};
		public byte[] typeByteArr { set{ m_typeByteArr = value; } get{ return(m_typeByteArr); } }
		//種類：shortの配列.
		private short[] m_typeShortArr = new short[]{};
		public short[] typeShortArr { set{ m_typeShortArr = value; } get{ return(m_typeShortArr); } }
		//種類：ushortの配列.
		private ushort[] m_typeUshortArr = new ushort[]{};
		public ushort[] typeUshortArr { set{ m_typeUshortArr = value; } get{ return(m_typeUshortArr); } }
		//種類：intの配列.
		private int[] m_typeIntArr = new int[]{};
		public int[] typeIntArr { set{ m_typeIntArr = value; } get{ return(m_typeIntArr); } }
		//種類：uintの配列.
		private uint[] m_typeUintArr = new uint[]{};
		public uint[] typeUintArr { set{ m_typeUintArr = value; } get{ return(m_typeUintArr); } }
		//種類：longの配列.
		private long[] m_typeLongArr = new long[]{};
		public long[] typeLongArr { set{ m_typeLongArr = value; } get{ return(m_typeLongArr); } }
		//種類：ulongの配列.
		private ulong[] m_typeUlongArr = new ulong[]{};
		public ulong[] typeUlongArr { set{ m_typeUlongArr = value; } get{ return(m_typeUlongArr); } }
		//種類：floatの配列.
		private float[] m_typeFloatArr = new float[]{};
		public float[] typeFloatArr { set{ m_typeFloatArr = value; } get{ return(m_typeFloatArr); } }
		//種類：doubleの配列.
		private double[] m_typeDoubleArr = new double[]{};
		public double[] typeDoubleArr { set{ m_typeDoubleArr = value; } get{ return(m_typeDoubleArr); } }
		//種類：stringの配列.
		private string[] m_typeStringArr = new string[]{};
		public string[] typeStringArr { set{ m_typeStringArr = value; } get{ return(m_typeStringArr); } }
		//種類：eKunoichi.
		private eKunoichi m_kunoichi;
		public eKunoichi kunoichi { set{ m_kunoichi = value; } get{ return(m_kunoichi); } }
		//種類：両回子の配列.
		private eKunoichi[] m_kunoichiArr = new eKunoichi[]{};
		/// <summary>
		/// kunoichiArr defaults to empty like the other arrays, so serializing a new instance
		/// passes a zero-length array to Serialize_Arr.
		/// </summary>
		public eKunoichi[] kunoichiArr { set{ m_kunoichiArr = value; } get{ return(m_kunoichiArr); } }
	//========================================
	//  関数定義.
	//========================================
		/// <summary>シリアライズ.</summary>
		public override string Serialize() {
			// The text is built by repeated concatenation, one key and value per step, in the
			// order the fields are declared.
			string s = "{";
			// bool's own ToString gives True or False with a capital letter, so the value is
			// chosen by hand to write lowercase true or false.
			s += "\"typeBool\":" + (!m_typeBool? "false"	: "true") + ",";
			// Integer types from sbyte to ulong are appended with their default text; for example,
			// a typeSbyte of -5 gives "typeSbyte":-5, and a typeUlong above long's range is still
			// written in full.
			s += "\"typeSbyte\":" + m_typeSbyte + ",";
			s += "\"typeByte\":" + m_typeByte + ",";
			s += "\"typeShort\":" + m_typeShort + ",";
			s += "\"typeUshort\":" + m_typeUshort + ",";
			s += "\"typeInt\":" + m_typeInt + ",";
			s += "\"typeUint\":" + m_typeUint + ",";
			s += "\"typeLong\":" + m_typeLong + ",";
			s += "\"typeUlong\":" + m_typeUlong + ",";
			// float and double use the invariant culture, so the text does not follow the
			// runtime's number formatting.
			s += "\"typeFloat\":" + m_typeFloat.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
			s += "\"typeDouble\":" + m_typeDouble.ToString(System.Globalization.CultureInfo.InvariantCulture) + ",";
			// A null typeString is written as an empty string.
			s += "\"typeString\":\"" + m_typeString + "\",";
			// Across these classes, the first Serialize_Arr flag is true only for bool arrays, so
			// a new bool array field should pass the same pair.
			s += "\"typeBoolArr\":" + Serialize_Arr(m_typeBoolArr, true, false) + ",";
			s += "\"typeSbyteArr\":" + Serialize_Arr(m_typeSbyteArr, false, false) + ",";
			s += "\"typeByteArr\":" + Serialize_Arr(m_typeByteArr, false, false) + ",";
			s += "\"typeShortArr\":" + Serialize_Arr(m_typeShortArr, false, false) + ",";
			s += "\"typeUshortArr\":" + Serialize_Arr(m_typeUshortArr, false, false) + ",";
			s += "\"typeIntArr\":" + Serialize_Arr(m_typeIntArr, false, false) + ",";
			s += "\"typeUintArr\":" + Serialize_Arr(m_typeUintArr, false, false) + ",";
			s += "\"typeLongArr\":" + Serialize_Arr(m_typeLongArr, false, false) + ",";
			s += "\"typeUlongArr\":" + Serialize_Arr(m_typeUlongArr, false, false) + ",";
			// Float and double arrays go through Serialize_Arr with both flags false, like the
			// integer arrays, rather than through the invariant-culture ToString used for the
			// scalar float and double above.
			s += "\"typeFloatArr\":" + Serialize_Arr(m_typeFloatArr, false, false) + ",";
			s += "\"typeDoubleArr\":" + Serialize_Arr(m_typeDoubleArr, false, false) + ",";
			// The second flag is true only for the string array and the eKunoichi array, the two
			// element types that are written in quotes when they appear as scalars.
			s += "\"typeStringArr\":" + Serialize_Arr(m_typeStringArr, false, true) + ",";
			// Concatenating the enum calls its ToString, which yields the member name for a
			// defined value and the number otherwise. It is quoted so that Deserialize can read it
			// back through GetString and Deserialize_Enum.
			s += "\"kunoichi\":\"" + m_kunoichi + "\",";
			s += "\"kunoichiArr\":" + Serialize_Arr(m_kunoichiArr, false, true) + ",";
			s += "}";
			// Each key written here is the key Deserialize looks up, one for one, including
			// typeString and the two kunoichi entries.
			return(s);
		}
		/// <summary>デシリアライズ.</summary>
		public override void Deserialize(System.Collections.Generic.Dictionary<string,object> familyList) {
			//bool.
			m_typeBool = Cast<bool>(familyList, "typeBool");
			//char(sbype)
			m_typeSbyte = Cast<sbyte>(familyList, "typeSbyte");
			//byte（byte）.
			m_typeByte = Cast<byte>(familyList, "typeByte");
			//short.
			m_typeShort = Cast<short>(familyList, "typeShort");
			//ushort.
			m_typeUshort = Cast<ushort>(familyList, "typeUshort");
			//int.
			m_typeInt = Cast<int>(familyList, "typeInt");
			//uint.
			m_typeUint = Cast<uint>(familyList, "typeUint");
			//long.
			m_typeLong = Cast<long>(familyList, "typeLong");
			//ulong.
			m_typeUlong = Cast<ulong>(familyList, "typeUlong");
			//float.
			m_typeFloat = Cast<float>(familyList, "typeFloat");
			//double.
			m_typeDouble = Cast<double>(familyList, "typeDouble");
			//string.
			m_typeString = GetString(familyList, "typeString");
			//boolの配列.
			m_typeBoolArr = Deserialize_Arr<bool>(GetList(familyList, "typeBoolArr", false));
			//sbypeの配列.
			m_typeSbyteArr = Deserialize_Arr<sbyte>(GetList(familyList, "typeSbyteArr", false));
			//byteの配列.
			m_typeByteArr = Deserialize_Arr<byte>(GetList(familyList, "typeByteArr", false));
			//shortの配列.
			m_typeShortArr = Deserialize_Arr<short>(GetList(familyList, "typeShortArr", false));
			//ushortの配列.
			m_typeUshortArr = Deserialize_Arr<ushort>(GetList(familyList, "typeUshortArr", false));
			//intの配列.
			m_typeIntArr = Deserialize_Arr<int>(GetList(familyList, "typeIntArr", false));
			//uintの配列.
			m_typeUintArr = Deserialize_Arr<uint>(GetList(familyList, "typeUintArr", false));
			//longの配列.
			m_typeLongArr = Deserialize_Arr<long>(GetList(familyList, "typeLongArr", false));
			//ulongの配列.
			m_typeUlongArr = Deserialize_Arr<ulong>(GetList(familyList, "typeUlongArr", false));
			//floatの配列.
			m_typeFloatArr = Deserialize_Arr<float>(GetList(familyList, "typeFloatArr", false));
			//doubleの配列.
			m_typeDoubleArr = Deserialize_Arr<double>(GetList(familyList, "typeDoubleArr", false));
			//stringの配列.
			m_typeStringArr = Deserialize_Arr<string>(GetList(familyList, "typeStringArr", false));
			//eKunoichi.
			m_kunoichi = Deserialize_Enum<eKunoichi>(GetString(familyList, "kunoichi"));
			//両回子の配列.
			m_kunoichiArr = Deserialize_EnumArr<eKunoichi>(GetList(familyList, "kunoichiArr", false));
		}
	}
}
