namespace Samurai.App.Common {
	using UnityEngine;

	/// <summary>忍忍パック仕様アイテムデータ</summary>
	public class cItemPackItemData : iItemData {
		/// <summary>アイテム数</summary>
		public static int Count;

		private int m_ID;
		private int m_Price;

		public cItemPackItemData() :
		base("ItemPack") {
		}

		public int ID {
			get {
				return this.m_ID;
			}
		}

		public string Name {
			get {
				// Every pack shares the same name and flavour text, whatever its ID.
				return Text.Get("CommonItemPackItemName000");
			}
		} // public string Name {

		public string Flavor {
			get {
				return Text.Get("CommonItemPackItemFlavor000");
			}
		} // public string Flavor {

		public int Price {
			get {
				return this.m_Price;
			}
		}

		protected override string IDtoString {
			get {
				return string.Format("No{0:000}", this.ID);
			}
		} // protected override string IDtoString {

		protected override string AssetBundleName {
			get {
				// Bundles group IDs by tens: ID 37 loads "No030".
				return string.Format("No{0:000}", (this.ID / 10) * 10);
			}
		} // protected override string AssetBundleName {

		protected override string ThumbAssetBundleName {
			get {
				// Thumbnails group IDs by ThumbFrac: with 100, ID 137 loads "No100".
				return string.Format("No{0:000}", (this.ID / this.ThumbFrac) * this.ThumbFrac);
			}
		}

		public override int ThumbFrac {
			get {
				return 100;
			}
		} // public override int ThumbFrac {

		public override int IDtoIntThumb {
			get {
				return this.ID;
			}
		} // public override int IDtoIntThumb {

		public override int category {
			get {
				return (int)eItemCategory.ItemPack;
			}
		} // public override int category {

		public override int IDMaxThumb {
			get {
				// Count is static and never set in this class; it must be filled before thumbnails
				// are requested.
				return cItemPackItemData.Count;
			}
		} // public override int IDMaxThumb {

		/// <summary>ロード</summary>
		public void load(int id, cBinaryReader reader) {
			this.m_ID = id;
			// Each record holds only the price; the ID comes from the caller.
			this.m_Price = reader.getInt();
		} // public void load(int id, cBinaryReader reader){
	} // public class cItemPackItemData: iItemData {
} // namespace Samurai.App.Common {
