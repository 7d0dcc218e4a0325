/*
 * Holds a rune effect type's display colour, read from binary data as an ID followed by three
 * colour bytes.
 */
namespace Samurai.App.Common
{
	/// <summary>
	/// ルーン効果タイプクラス.
	/// </summary>
	public class cRuneEffectTypeData
	{
		//========================================================================
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cRuneEffectTypeData()
		{
		}
		//========================================================================
		/// <summary>
		/// ルーンID.
		/// </summary>
		public int ID { get; private set; }
		/// <summary>
		/// 赤要素のカラー.
		/// </summary>
		public float Red { get; private set; }
		/// <summary>
		/// 緑要素のカラー.
		/// </summary>
		public float Green { get; private set; }
		/// <summary>
		/// 青要素のカラー.
		/// </summary>
		public float Blue { get; private set; }

		//========================================================================
		public void load(cBinaryReader reader)
		{
			ID		= reader.getUShort();
			// Each byte becomes a 0 to 1 channel by dividing by 255, so 255 gives 1.0 and 51 gives
			// 0.2.
			Red		= reader.getByte() / 255.0f;
			Green	= reader.getByte() / 255.0f;
			Blue	= reader.getByte() / 255.0f;
		}
	}
}
