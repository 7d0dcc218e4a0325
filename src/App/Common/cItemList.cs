/*
 * Keeps a player's stackable items as a list of cItem entries keyed by category and ID. add merges
 * into an existing entry or stores a new copy, while checkAddition and getOverCount let callers
 * test the CountMax limit first, since add itself does not enforce it. Only categories that pass
 * checkCategory are stored through add or addFast. remove and updateCount change counts and then
 * call cleanUp, which drops entries that reach exactly zero. The find overloads map typed IDs to a
 * category and skip zero-count entries.
 */
namespace Samurai.App.Common {
	using System;
	using System.Collections.Generic;

	/// <summary>アイテムリスト</summary>
	public class cItemList {
		/// <summary>作成</summary>
		public cItemList() {
		}

		/// <summary>要素数</summary>
		public int Count {
			// Counts every stored entry, including any zero-count entry that cleanUp has not yet
			// removed, so it can be larger than the number of entries find can return.
			get {
				return this.m_List.Count;
			}
		}

		/// <summary>追加</summary>
		/// <param name="item">アイテム</param>
		/// <returns>成否</returns>
		public bool add(cItem item) {
			// Categories rejected by checkCategory are never stored here; the call returns false
			// without touching the list.
			if (this.checkCategory(item.Category)) {
				cItem entried = this.getEntried(item.Category, item.ID);
				if (entried != null) {
					// Merging keeps one entry per category and ID; the total may pass CountMax
					// because no limit is checked here.
					entried.Count += item.Count;
				} else {
					// A new cItem is built from the fields, so the caller's object is not kept in
					// the list and later changes to it do not alter the stored count.
					this.m_List.Add(new cItem(item.Category, item.ID, item.Count));
				}
				return true;
			}

			return false;
		}

		/// <summary>追加チェック</summary>
		/// <param name="category">カテゴリー</param>
		/// <param name="ID">アイテムID</param>
		/// <param name="count">数</param>
		/// <returns>成否</returns>
		public bool checkAddition(eItemCategory category, UInt32 ID, int count) {
			if (this.checkCategory(category)) {
				// A single request larger than CountMax fails even when nothing is held yet.
				if (count > cItem.CountMax) {
					return false;
				}
				cItem entried = this.getEntried(category, ID);
				if (entried != null) {
					// Example with a CountMax of 99: holding 90 and adding 10 gives 100, so the
					// check fails, while adding 9 passes.
					if (entried.Count + count > cItem.CountMax) {
						return false;
					}
				}
			} else if(category == eItemCategory.KunoichiSkin) {
				// 忍者スキンの場合は、リストに持っていないものだけ容認する
				cItem entried = this.getEntried(category, ID);
				// Skins pass only when no entry with this ID is present at all, whatever its
				// count.
				if (entried != null) {
					return false;
				}
			} else {
				// Every other category rejected by checkCategory cannot be added.
				return false;
			}
			return true;
		}

		/// <summary>上限を超える超過数を取得</summary>
		/// <param name="category">カテゴリー</param>
		/// <param name="ID">アイテムID</param>
		/// <param name="count">数</param>
		/// <returns>超過数</returns>
		public int getOverCount(eItemCategory category, UInt32 ID, int count) {
			int overCount = 0;

			if (this.checkCategory(category)) {
				cItem entried = this.getEntried(category, ID);

				if (entried != null) {
					// Example with a CountMax of 99: holding 90 and adding 20 gives 90 + 20 - 99 =
					// 11 over the limit.
					overCount = entried.Count + count - cItem.CountMax;
				} else {
					overCount = count - cItem.CountMax;
				}

				// A negative result means the items fit, so it is reported as zero; categories
				// rejected by checkCategory also report zero.
				if (overCount < 0) {
					overCount = 0;
				}
			}

			return overCount;
		}

		/// <summary>除去</summary>
		/// <param name="item">アイテム</param>
		public void remove(cItem item) {
			if (this.checkCategory(item.Category)) {
				cItem entried = this.getEntried(item.Category, item.ID);
				if (entried != null) {
					// The subtraction is not clamped, so removing more than is held leaves a
					// negative count.
					entried.Count -= item.Count;
				}
			}

			// cleanUp runs even when nothing changed, so zero-count entries left by earlier calls
			// or by addFast are dropped as well.
			this.cleanUp();
		}

		/// <summary>クリーンナップ</summary>
		public void cleanUp() {
			// Only an exact zero is removed; entries with negative counts stay in the list.
			this.m_List.RemoveAll(x => {
				return x.Count == 0;
			});
		}

		/// <summary>カウント更新</summary>
		/// <param name="item">アイテム</param>
		/// <returns>成否</returns>
		public bool updateCount(cItem item) {
			bool result = false;

			// Unlike add, no category check is made, and an item not already held is not inserted.
			cItem entried = this.getEntried(item.Category, item.ID);
			bool bFind = (entried != null);
			if (bFind) {
				// The count is replaced, not added to, so passing zero removes the entry at the
				// following cleanUp.
				entried.Count = item.Count;
				result = true;
			}

			this.cleanUp();

			return result;
		}

		/// <summary>取得</summary>
		/// <param name="index">インデックス</param>
		/// <returns>アイテム</returns>
		public cItem get(int index) {
			// An index outside 0 to Count - 1 makes List throw ArgumentOutOfRangeException.
			return this.m_List[index];
		}

		/// <summary>エントリー取得</summary>
		/// <param name="category">カテゴリー</param>
		/// <param name="id">アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		private cItem getEntried(eItemCategory category, UInt32 id) {
			// Includes zero-count entries, so add and remove reuse an entry still sitting in the
			// list at zero instead of creating a second one.
			return this.m_List.Find(x => {
				return x.Category == category && x.ID == id;
			});
		}

		/// <summary>検索</summary>
		/// <param name="category">カテゴリー</param>
		/// <param name="id">アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eItemCategory category, UInt32 id) {
			// Returns the first match, so if addFast stored duplicates only the earliest one is
			// seen.
			return this.m_List.Find(x => {
				return x.Category == category && x.ID == id && x.Count > 0;
			});
		}

		/// <summary>検索</summary>
		/// <param name="serial">シリアル</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(Int32 serial) {
			// The serial holds the category in the bits above 16 and the ID in the low 16 bits:
			// for 0x00030005 the category value is 3 and the ID is 5.
			eItemCategory category = (eItemCategory)(serial >> 16);
			Int32 id = serial & 0xFFFF;
			return this.m_List.Find(x => {
				return x.Category == category && x.ID == id && x.Count > 0;
			});
		}

		/// <summary>検索</summary>
		/// <param name="id">ブーストアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eBoostItem id) {
			// Each typed overload casts its enum to UInt32 and delegates to find(category, id)
			// with a fixed category, so the zero-count rule applies to all of them.
			return this.find(eItemCategory.Boost, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">携帯アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eMobileItem id) {
			return this.find(eItemCategory.Mobile, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">装備アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eEquipItem id) {
			return this.find(eItemCategory.Equip, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">素材アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eMaterialItem id) {
			return this.find(eItemCategory.Material, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">忍部位アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eSamuraiParts id) {
			return this.find(eItemCategory.Parts, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">チケットアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eGachaTicket id) {
			return this.find(eItemCategory.Ticket, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">スキップチケットアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eSkipTicket id) {
			return this.find(eItemCategory.SkipTicket, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">イベントアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eEventItem id) {
			return this.find(eItemCategory.Event, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">カジノアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eCasinoItem id) {
			return this.find(eItemCategory.Casino, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">マークアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eMarkItem id) {
			return this.find(eItemCategory.Mark, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">武器進化素材アイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eWeaponProgressItem id) {
			return this.find(eItemCategory.WeaponProgress, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">キーアイテムID</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eKeyItem id) {
			return this.find(eItemCategory.Key, (UInt32)id);
		}

		/// <summary>検索</summary>
		/// <param name="id">クノイチIDタイプ</param>
		/// <returns>見つからなかったら<c>null</c></returns>
		/// <remarks>数が０のものは見つからない</remarks>
		public cItem find(eKunoichiSkin id) {
			return this.find(eItemCategory.KunoichiSkin, (UInt32)id);
		}

		/// <summary>追加（サーバーチェックをしないで実行する用）</summary>
		/// <param name="item">アイテム</param>
		public void addFast(cItem item) {
			if (this.checkCategory(item.Category)) {
				// The item object itself is stored, with no merging and no copy, so a second call
				// for the same category and ID adds a duplicate and later changes to the object
				// show in the list.
				this.m_List.Add(item);
			}
		}

		/// <summary>クリアー</summary>
		public void clear() {
			this.m_List.Clear();
		}

		/// <summary>カテゴリーでソート（あくまで「カテゴリー」でソート）</summary>
		/// <remarks>アイテムをカテゴリーの種類の順に並べ替え</remarks>
		public void sortCategory() {
			// Compares the categories' numeric values; List.Sort is not stable, so items within
			// one category may change their relative order.
			this.m_List.Sort((a, b) => {
				return a.Category - b.Category;
			});
		}

		/// <summary>指定のカテゴリーのリストを取得</summary>
		/// <param name="category">カテゴリー</param>
		/// <returns>リスト</returns>
		public List<cItem> getCategoryList(eItemCategory category) {
			// Returns a new list holding the positive-count entries of that category; the entries
			// themselves are the same objects as in this list.
			return this.m_List.FindAll(x => {
				return x.Category == category && x.Count > 0;
			});
		}

		/// <summary>カテゴリーチェック</summary>
		/// <param name="category">カテゴリー</param>
		/// <returns>追加できるカテゴリーなら<c>true</c>、できないなら<c>false</c></returns>
		private bool checkCategory(eItemCategory category) {
			// 数値が重要なものは除外
			if (cItem.checkNumerical(category)) {
				// Categories that cItem.checkNumerical accepts are refused.
				return false;
			}

			// 個体ごとに特性があるものは除外
			if (cItem.checkUnique(category)) {
				// Categories whose items are individually unique are refused, since a single entry
				// with a count cannot represent them.
				return false;
			}

			// Only categories passing both checks can be stored through add or addFast or measured
			// by checkAddition and getOverCount.
			return true;
		}

		/// <summary>
		/// Holds at most one entry per category and ID when filled through add; addFast can add
		/// more.
		/// </summary>
		private List<cItem> m_List = new List<cItem>();
	}
}
