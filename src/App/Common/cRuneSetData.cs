/*
 * Holds one rune set bonus: the main effect type it belongs to, how many runes it needs, the
 * parameter it changes and by how much, plus flavour text keyed by ID.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// ルーンセットクラス.
	/// </summary>
	public class cRuneSetData
	{
		//========================================================================
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cRuneSetData()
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
		/// 何枚で発動か.
		/// </summary>
		public int SetNeedCount { get; private set; }
		/// <summary>
		/// 補正をかける主効果ID.
		/// </summary>
		public int EffectID { get; private set; }
		/// <summary>
		/// 最終値(%値)
		/// </summary>
		public int Val { get; private set; }
		/// <summary>
		/// ルーンセットの文章.
		/// </summary>
		public string Flavor { get { return Text.Get(string.Format("CommonRuneSetFlavor{0}", ID)); } }

		//========================================================================
		public void load(cBinaryReader reader)
		{
			// Read order differs from declaration order: EffectID and SetNeedCount are single
			// bytes read before ParamID, which is an unsigned short cast to eRuneParamType.
			ID			= reader.getUShort();
			EffectID	= reader.getByte();
			SetNeedCount= reader.getByte();
			ParamID		= (eRuneParamType)reader.getUShort();
			Val			= reader.getUShort();
		}
	}
}
