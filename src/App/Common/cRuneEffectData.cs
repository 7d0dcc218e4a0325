namespace Samurai.App.Common
{
	/// <summary>
	/// ルーン効果パラメータクラス.
	/// </summary>
	public class cRuneEffectData
	{
		//========================================================================
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cRuneEffectData()
		{
		}
		//========================================================================
		/// <summary>
		/// ルーンID.
		/// </summary>
		public int ID { get; private set; }
		/// <summary>
		/// ルーンのパラメータID.
		/// </summary>
		public eRuneParamType ParamID { get; private set; }
		/// <summary>
		/// 初期値(1%).
		/// </summary>
		public int InitVal { get; private set; }
		/// <summary>
		/// 最終値(100%).
		/// </summary>
		public int FinalVal { get; private set; }
		/// <summary>
		/// 価格.
		/// </summary>
		public int Price { get; private set; }

		/// <summary>
		/// Reads in the table's order: short ID, byte param type, then three unsigned shorts.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			ID			= reader.getUShort();
			ParamID		= (eRuneParamType)reader.getByte();
			// InitVal and FinalVal are unsigned, so both are never negative, yet FinalVal below
			// InitVal would make the level scaling in cRune shrink the bonus.
			InitVal		= reader.getUShort();
			FinalVal	= reader.getUShort();
			Price		= reader.getUShort();
		}
	}
}
