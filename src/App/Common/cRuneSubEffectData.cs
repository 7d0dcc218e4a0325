using System.Xml.Serialization;

namespace Samurai.App.Common
{
	/// <summary>
	/// ルーンサブ効果の情報
	/// </summary>
	public class cRuneSubEffectData
	{
		public cRuneSubEffectData()
		{
		}

		/// <summary>
		/// ID
		/// </summary>
		public int ID { get; private set; }
		/// <summary>
		/// パラメータID
		/// </summary>
		public eRuneParamType ParamID { get; private set; }
		/// <summary>
		/// 初期値
		/// </summary>
		public int InitVal { get; private set; }
		/// <summary>
		/// 最終値
		/// </summary>
		public int FinalVal { get; private set; }
		/// <summary>
		/// サブ効果の売却価格
        /// </summary>
        public int Price { get; private set; }

        /// <summary>
        /// ロード
        /// </summary>
        /// <param name="reader">ロード用バイナリ</param>
        public void load(cBinaryReader reader)
		{
			// The fields are read in a fixed order that must match the binary layout: ushort,
			// byte, then three ushorts. ID, InitVal, FinalVal and Price therefore each range from
			// 0 to 65535.
			ID		    = reader.getUShort();
            // Only one byte is read here, so ParamID values above 255 cannot come from the data.
            ParamID     = ( eRuneParamType )reader.getByte();
            InitVal     = reader.getUShort();
            FinalVal    = reader.getUShort();
            Price       = reader.getUShort();
        }
	}
}
