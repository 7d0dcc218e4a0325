/*
 * Describes one rune catalogue entry read from binary data and exposes it to the shared item base
 * under the Rune category. Every rune uses the same asset name, with one thumbnail per effect type
 * chosen by RuneEffectType. Name and flavour text come from localization keys built from ID.
 */
using System.Text;

namespace Samurai.App.Common
{
	/// <summary>
	/// ルーンデータ.
	/// </summary>
	public class cRuneData : iItemData
	{
		//========================================================================
		/**
		 * \brief	コンストラクタ.
		 */
		public cRuneData() : base("Rune") { }
		/// <summary>
		/// Copies all seven loaded fields from another entry.
		/// </summary>
		public cRuneData(cRuneData data) : base("Rune") 
		{ 
			ID = data.ID;
			Rare = data.Rare;
			RuneEffectType = data.RuneEffectType;
			RuneEffectTypeMax = data.RuneEffectTypeMax;
			RuneType = data.RuneType;
			Slot = data.Slot;
			Price = data.Price;
		}

		//========================================================================

		private string AssetName { get { return "No000"; } }

		//========================================================================
		protected override string IDtoString { get { return "type_" + RuneEffectType.ToString() + "_slot_" + (int)Slot; } }
		/// <summary>
		/// Both bundle names return the same fixed asset name, so every rune loads from one bundle.
		/// </summary>
		protected override string AssetBundleName { get { return AssetName; } }
		protected override string ThumbAssetBundleName { get { return AssetName; } }
		public override int ThumbFrac { get { return 1; } }														//!< 常に1枚しかない.
		/// <summary>
		/// The thumbnail index is RuneEffectType minus one, so effect type 1 uses index 0.
		/// </summary>
		public override int IDtoIntThumb { get { return RuneEffectType - 1; } }									//!< タイプに当てはまる場所.
		/// <summary>
		/// The item category this rune uses for the shared item data.
		/// </summary>
		public override int category	{ get { return (int)eItemCategory.Rune; } }													//!< アイテムタイプ.
		/// <summary>
		/// The thumbnail count comes straight from the loaded RuneEffectTypeMax.
		/// </summary>
		public override int IDMaxThumb	{ get { return RuneEffectTypeMax; } }									//!< メイン効果ルーンタイプの最大to int.
		//========================================================================
		/// <summary>
		/// ルーンID.
		/// </summary>
		public int ID { get; private set; }
		/// <summary>
		/// ルーンの名前.
		/// </summary>
		public string Name { get { return Text.Get(string.Format("CommonRuneName{0}", ID)); } }
		/// <summary>
		/// レア度.
		/// </summary>
		public eRare Rare { get; private set; }
		/// <summary>
		/// フレーバーテキスト.
		/// </summary>
		public string Flavor { get { return Text.Exists(string.Format("CommonRuneFlavor{0}", ID)) ? Text.Get(string.Format("CommonRuneFlavor{0}", ID)) : Text.Get(string.Format("CommonRuneFlavorDefault")); } }
		/// <summary>
		/// ルーンタイプ.
		/// </summary>
		public int RuneEffectType { get; private set; }
		/// <summary>
		/// ルーンタイプMAX（UI用）.
		/// </summary>
		public int RuneEffectTypeMax { get; private set; }
		/// <summary>
		/// 使用するルーンのタイプ(メインルーンまたはサブルーン).
		/// </summary>
		public int RuneType { get; private set; }
		/// <summary>
		/// 装備スロットタイプ.
		/// </summary>
		public eRuneSlot Slot { get; private set; }
		/// <summary>
		/// 販売額.
		/// </summary>
		public int Price { get; private set; }


		/// <summary>
		/// Fields are read in this fixed order and width, each an unsigned short or a byte, which
		/// must match the binary layout; Rare and Slot are cast from single bytes to their enums
		/// without a range check.
		/// </summary>
		public void load(cBinaryReader reader)
		{
			ID					= reader.getUShort();
			Rare				= (eRare)reader.getByte();
			RuneEffectType		= reader.getUShort();
			RuneEffectTypeMax	= reader.getUShort();
			RuneType			= reader.getByte();
			Slot				= (eRuneSlot)reader.getByte();
			Price				= reader.getUShort();
		}
	}
}
