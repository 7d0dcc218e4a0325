/*
 * Describes one key item read from binary data. load stores the ID, builds the name text key from
 * the three-digit ID, reads one rarity byte and skips three more, so each record takes four bytes.
 * Asset bundle names group IDs by tens and thumbnail bundles by ThumbFrac.
 */
namespace Samurai.App.Common {
	using UnityEngine;

	/// <summary>キーアイテムデータ</summary>
	public class cKeyItemData : iItemData {
		private eKeyItem m_ID;
		private string m_Name;
		private eRare m_Rare;

		public cKeyItemData() : base("KeyItem") {}

		/// <summary>キーアイテム数</summary>
		public static int Count = 51;

		protected override string IDtoString {
			get {
				return this.ID.ToString();
			}
		}

		protected override string AssetBundleName {
			get {
				// Rounds the ID down to a multiple of ten: ID 57 gives "No050".
				return string.Format("No{0:000}", ((int)this.ID / 10) * 10);
			}
		}

		protected override string ThumbAssetBundleName {
			get {
				// Rounds down to a multiple of ThumbFrac, 100: ID 157 gives "No100".
				return string.Format("No{0:000}", ((int)this.ID / this.ThumbFrac) * this.ThumbFrac);
			}
		}

		/// <summary>サムネイルアトラス切り替え区切り</summary>
		public override int ThumbFrac {
			get {
				return 100;
			}
		}

		public override int IDtoIntThumb {
			get {
				return (int)this.ID;
			}
		}

		public override int category {
			get {
				return (int)eItemCategory.Key;
			}
		}

		public override int IDMaxThumb {
			get {
				// Reports the static Count as the thumbnail ID limit.
				return cKeyItemData.Count;
			}
		}

		public eKeyItem ID {
			get {
				return this.m_ID;
			}
		}

		public string Name {
			get { return this.m_Name; }
		}

		public eRare Rare {
			get {
				return this.m_Rare;
			}
		}

		/// <summary>ロード</summary>
		public void load(eKeyItem id, cBinaryReader reader) {
			this.m_ID = id;

			this.m_Name = Text.Get(string.Format("CommonKeyItemName{0:000}", (int)this.m_ID));
			this.m_Rare = (eRare)reader.getByte();
			// The three skipped bytes keep the reader aligned on the next record.
			reader.getByte();
			reader.getByte();
			reader.getByte();
		}
	} // public class cKeyItemData : iItemData {
} // namespace Samurai.App.Common {
