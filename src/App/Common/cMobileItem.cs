/*
 * Describes one mobile item's master data and manages the five slots of mobile items a player
 * carries. cMobileItemData is filled by load from a binary reader, takes its name and flavor text
 * from localized strings keyed by its ID, and maps its IDs to and from command actions.
 * cMobileItemList moves item counts between the owned-item list it is given and its slots: set and
 * charge take units out of that list up to each item's MobileMax, while reset and clear put slot
 * units back. Initialize and the three-argument set write slots directly without touching the
 * owned list.
 */
using System.Linq;


namespace Samurai.App.Common
{
    /// <summary>
    /// モバイルアイテムデータクラス.
    /// </summary>
	public class cMobileItemData : iItemData
	{
        private eMobileItem				m_ID;			//!< ID.
        private string                  m_Name;			//!< 名称.
        private eRare					m_Rare;			//!< レア.
        private byte                    m_Eval;			//!< 評価.
        /// <summary>
        /// Stored as short and widened to int by the StoreMax and MobileMax properties.
        /// </summary>
        private short					m_StoreMax;		//!< 所持最大数.
        private short					m_MobileMax;	//!< モバイル最大数.
        private eMobileItemEffect		m_Effect;		//!< 効果.
        private eMobileItemEffectRange	m_Range;		//!< 効果適用範囲.
        private int						m_Param;		//!< 効果量.
        private eElement				m_Element;		//!< 属性.
        private int						m_Turn;			//!< ターン数.
        /// <summary>
        /// Bit field of permissions; getPermission tests bit n for a permission whose numeric value
        /// is n.
        /// </summary>
        private uint					m_Flag;			//!< 制限フラグ.
        private int						m_Price;		//!< 売値.
        private string                  m_Flavor;		//!< 説明文.
        /// <summary>
        /// Replaced by a new instance on every load.
        /// </summary>
        private cCompositeMaterials     m_Materials;		//!<素材
        /// <summary>
        /// Read last in load and exposed through the SortNo override.
        /// </summary>
        private ushort                  m_SortNo;       //!<ソートNo(不変のフォルダ等の場合0)

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cMobileItemData() : base("MobileItem")
		{
        }

        // リソースID変換関連.

        public static int Count = 61;

        protected override string IDtoString
        {
            // Gives the enum member's name text, which is the form used as the resource ID string.
            get { return this.ID.ToString(); }
        }

        protected override string AssetBundleName
        {
            // Groups IDs in blocks of ten, zero-padded to three digits: ID 37 gives "No030", ID 5
            // gives "No000".
            get { return string.Format("No{0:000}", ((int)this.ID / 10) * 10); }
        }

        /// <summary>
        /// サムネイルアセットの名前取得.
        /// </summary>
        protected override string ThumbAssetBundleName
        {
            // Groups IDs in blocks of ThumbFrac, which is 100: ID 37 gives "No000" and ID 145
            // gives "No100".
            get { return string.Format("No{0:000}", ((int)this.ID / ThumbFrac) * ThumbFrac); }
        }

        /// <summary>
        /// サムネイルアセットの格納単位.
        /// </summary>
        public override int ThumbFrac
        {
            get { return 100; }
        }

        /// <summary>
        /// int型に変換したIDの取得.
        /// </summary>
        public override int IDtoIntThumb
        {
            get { return (int)this.ID; }
        }

        /// <summary>
        /// カテゴリIDの取得.
        /// </summary>
        public override int category
        {
            get { return (int)eItemCategory.Mobile; }
        }

        /// <summary>
        ///	テクスチャ総数の取得.
        /// </summary>
        public override int IDMaxThumb
        {
            // Returns the shared static Count, so assigning Count changes this value for every
            // instance.
            get { return Count; }
        }

        /// <summary>
        /// ID の取得.
        /// </summary>
        public eMobileItem ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// 名称の取得.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// レアの取得.
        /// </summary>
        public eRare Rare
        {
            get { return m_Rare; }
        }

        /// <summary>
        /// 評価の取得.
        /// </summary>
        public byte Eval
        {
            get { return m_Eval; }
        }

        /// <summary>
        /// 所持最大数の取得.
        /// </summary>
        public int StoreMax
        {
            get { return m_StoreMax; }
        }

        /// <summary>
        /// モバイル最大数の取得.
        /// </summary>
        public int MobileMax
        {
            get { return m_MobileMax; }
        }

        /// <summary>
        /// 効果の取得.
        /// </summary>
        public eMobileItemEffect Effect
        {
            get { return m_Effect; }
        }

        /// <summary>
        /// 効果適用範囲の取得.
        /// </summary>
        public eMobileItemEffectRange Range
        {
            get { return m_Range; }
        }

        /// <summary>
        /// 効果量の取得.
        /// </summary>
        public int Param
        {
            get { return m_Param; }
        }

        /// <summary>
        /// 属性の取得.
        /// </summary>
        public eElement Element
        {
            get { return m_Element; }
        }

        /// <summary>
        /// ターン数の取得.
        /// </summary>
        public int Turn
        {
            get { return m_Turn; }
        }

        /// <summary>
        /// 売値の取得.
        /// </summary>
        public int Price
        {
            get { return m_Price; }
        }

        /// <summary>
        /// 制限フラグの取得.
        /// </summary>
        public uint Flag
        {
            get { return m_Flag; }
        }


        /// <summary>
        /// 説明文の取得.
        /// </summary>
        public string Flavor
        {
            get { return m_Flavor; }
        }

        public override ushort SortNo 
        {
            get
            {
                return this.m_SortNo;
            }
        }



        /// <summary>
        /// 各制限を取得.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool getPermission(eItemPermission id)
        {
            // Shifts 1 left by the permission's numeric value and tests that bit of m_Flag; value
            // 3 tests mask 8. C# uses only the low five bits of an int shift count, so values must
            // stay in 0 to 31 to reach distinct bits.
            return ((this.m_Flag & (1 << (int)id)) != 0);
        }

        /// <summary>
        /// 素材の取得
        /// </summary>
        public cCompositeMaterials Materials
        {
            get { return this.m_Materials; }
        }

        /// <summary>
        /// 体力回復アイテムかどうか
        /// </summary>
        public bool IsHealHpItem()
		{
			// Only the HealHp effect counts; every other effect returns false.
			if ( this.m_Effect == eMobileItemEffect.HealHp ) {
				return true;
			}

			return false;
		}

        /// <summary>
        /// データの取得.
        /// パラメーターサーバー接続用.
        /// </summary>
        public void load(eMobileItem id, cBinaryReader reader) 
		{
			// The reader is sequential, so fields must be read in exactly this order and width:
			// byte rare, byte eval, two shorts, two ushorts, short param, ushort element, short
			// turn, uint flag, int price, then materials and a ushort sort number. The ID is not
			// in the stream; the caller supplies it.
			m_ID			= id;
			m_Rare			= (eRare)reader.getByte();
			m_Eval			= reader.getByte();
			m_StoreMax		= reader.getShort();
			m_MobileMax		= reader.getShort();
			m_Effect		= (eMobileItemEffect)reader.getUShort();
			m_Range			= (eMobileItemEffectRange)reader.getUShort();
			// Param and Turn are read as 16-bit values and widened to int, so they stay within the
			// short range.
			m_Param			= reader.getShort();
			m_Element		= (eElement)reader.getUShort();
			m_Turn			= reader.getShort();
			m_Flag			= reader.getUInt();
			m_Price			= reader.getInt();
            this.m_Materials = new cCompositeMaterials();
            // The materials object reads its own bytes from the same reader, and it must do so
            // before SortNo is read.
            this.m_Materials.load(reader);
            this.m_SortNo = reader.getUShort();
            // Name and flavor are not in the stream; they are looked up as localized text with the
            // ID zero-padded to three digits, so ID 5 gives the key CommonMobileItemName005.
            m_Name			= Text.Get(string.Format("CommonMobileItemName{0:000}",(int)this.m_ID));
            m_Flavor		= Text.Get(string.Format("CommonMobileItemFlavor{0:000}",(int)this.m_ID));

		}

		/// <summary>
		/// Maps items No001 to No033 onto command actions No667 to No699 in order, so each item
		/// number plus 666 gives the action number; any other ID yields None.
		/// getMobileItemFromCommandAction is the inverse, and both tables must be edited together.
		/// </summary>
		public eCommandAction getCommandAction()
		{
			eCommandAction comm = eCommandAction.None;
			switch (this.m_ID) {
			case eMobileItem.No001: comm = eCommandAction.No667; break;
			case eMobileItem.No002: comm = eCommandAction.No668; break;
			case eMobileItem.No003: comm = eCommandAction.No669; break;
			case eMobileItem.No004: comm = eCommandAction.No670; break;
			case eMobileItem.No005: comm = eCommandAction.No671; break;
			case eMobileItem.No006: comm = eCommandAction.No672; break;
			case eMobileItem.No007: comm = eCommandAction.No673; break;
			case eMobileItem.No008: comm = eCommandAction.No674; break;
			case eMobileItem.No009: comm = eCommandAction.No675; break;
			case eMobileItem.No010: comm = eCommandAction.No676; break;
			case eMobileItem.No011: comm = eCommandAction.No677; break;
			case eMobileItem.No012: comm = eCommandAction.No678; break;
			case eMobileItem.No013: comm = eCommandAction.No679; break;
			case eMobileItem.No014: comm = eCommandAction.No680; break;
			case eMobileItem.No015: comm = eCommandAction.No681; break;
			case eMobileItem.No016: comm = eCommandAction.No682; break;
			case eMobileItem.No017: comm = eCommandAction.No683; break;
			case eMobileItem.No018: comm = eCommandAction.No684; break;
			case eMobileItem.No019: comm = eCommandAction.No685; break;
			case eMobileItem.No020: comm = eCommandAction.No686; break;
			case eMobileItem.No021: comm = eCommandAction.No687; break;
			case eMobileItem.No022: comm = eCommandAction.No688; break;
			case eMobileItem.No023: comm = eCommandAction.No689; break;
			case eMobileItem.No024: comm = eCommandAction.No690; break;
			case eMobileItem.No025: comm = eCommandAction.No691; break;
			case eMobileItem.No026: comm = eCommandAction.No692; break;
			case eMobileItem.No027: comm = eCommandAction.No693; break;
			case eMobileItem.No028: comm = eCommandAction.No694; break;
			case eMobileItem.No029: comm = eCommandAction.No695; break;
			case eMobileItem.No030: comm = eCommandAction.No696; break;
			case eMobileItem.No031: comm = eCommandAction.No697; break;
			case eMobileItem.No032: comm = eCommandAction.No698; break;
			case eMobileItem.No033: comm = eCommandAction.No699; break;
			}

			return comm;
		}

		/// <summary>
		/// Inverse of getCommandAction: No667 to No699 give No001 to No033, and anything else gives
		/// eMobileItem.None.
		/// </summary>
		public static eMobileItem getMobileItemFromCommandAction( eCommandAction action )
		{
			eMobileItem id = eMobileItem.None;
			switch (action) {
			case eCommandAction.No667: id = eMobileItem.No001; break;
			case eCommandAction.No668: id = eMobileItem.No002; break;
			case eCommandAction.No669: id = eMobileItem.No003; break;
			case eCommandAction.No670: id = eMobileItem.No004; break;
			case eCommandAction.No671: id = eMobileItem.No005; break;
			case eCommandAction.No672: id = eMobileItem.No006; break;
			case eCommandAction.No673: id = eMobileItem.No007; break;
			case eCommandAction.No674: id = eMobileItem.No008; break;
			case eCommandAction.No675: id = eMobileItem.No009; break;
			case eCommandAction.No676: id = eMobileItem.No010; break;
			case eCommandAction.No677: id = eMobileItem.No011; break;
			case eCommandAction.No678: id = eMobileItem.No012; break;
			case eCommandAction.No679: id = eMobileItem.No013; break;
			case eCommandAction.No680: id = eMobileItem.No014; break;
			case eCommandAction.No681: id = eMobileItem.No015; break;
			case eCommandAction.No682: id = eMobileItem.No016; break;
			case eCommandAction.No683: id = eMobileItem.No017; break;
			case eCommandAction.No684: id = eMobileItem.No018; break;
			case eCommandAction.No685: id = eMobileItem.No019; break;
			case eCommandAction.No686: id = eMobileItem.No020; break;
			case eCommandAction.No687: id = eMobileItem.No021; break;
			case eCommandAction.No688: id = eMobileItem.No022; break;
			case eCommandAction.No689: id = eMobileItem.No023; break;
			case eCommandAction.No690: id = eMobileItem.No024; break;
			case eCommandAction.No691: id = eMobileItem.No025; break;
			case eCommandAction.No692: id = eMobileItem.No026; break;
			case eCommandAction.No693: id = eMobileItem.No027; break;
			case eCommandAction.No694: id = eMobileItem.No028; break;
			case eCommandAction.No695: id = eMobileItem.No029; break;
			case eCommandAction.No696: id = eMobileItem.No030; break;
			case eCommandAction.No697: id = eMobileItem.No031; break;
			case eCommandAction.No698: id = eMobileItem.No032; break;
			case eCommandAction.No699: id = eMobileItem.No033; break;
			}

			return id;
		}
	}

    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// アイテムリストクラス.
    /// ゲーム開始時にはアイテム全リストが生成される.
    /// プレイヤーがアイテムを持つと所持数が設定され所持リストとして更新する.
    /// </summary>
    public class cMobileItemList
    {
        /// <summary>
        /// Fixed slot count; every index check below and the length returned by Array depend on it.
        /// </summary>
        public const int				   SlotMax = 5;				//!< モバイルアイテムを持てるスロット数.

        /// <summary>
        /// One slot: which item it holds and how many units are loaded into it; ID None marks an
        /// empty slot.
        /// </summary>
        private struct sItemSlot
        {
            public eMobileItem ID;
            public int Count;
        }
        
        /// <summary>
        /// Always SlotMax long; entries keep their type's default values until Initialize or set
        /// writes them.
        /// </summary>
        private sItemSlot[]			m_Slot;					//!< アイテムリスト配列.

        /// <summary>
        /// Owned stock that the slots draw from and return to; it is the list passed to the
        /// constructor, shared with the caller.
        /// </summary>
        private cItemList m_ItemList;                       //!所持アイテムリスト

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cMobileItemList(cItemList list)
        {
            this.m_ItemList = list;
			m_Slot = new sItemSlot[SlotMax];
		}

        /// <summary>
        /// 使用.
        /// </summary>
        public bool consume(int slot)
        {
			// Fails without change for a bad index or an empty slot; otherwise removes one unit.
			// The slot keeps its ID even when the count reaches zero.
			if ((slot < 0) || (slot >= SlotMax) || (m_Slot[slot].Count <= 0)) {
				return false;
			}

			m_Slot[slot].Count--;			

			return true; 
		}

        /// <summary>
        /// 使用.
        /// </summary>
        public bool consume(int slot, int count)
		{
			// When the slot has fewer than count units, a valid slot is set to zero with its ID
			// kept and false is returned: count 2 with consume 3 leaves 0 and returns false. With
			// enough units, count is subtracted and true is returned.
			if ((slot < 0) || (slot >= SlotMax) || (m_Slot[slot].Count < count)) {
				if ((slot >= 0) && (slot < SlotMax)) {
					m_Slot[slot].Count = 0;
				}
				return false;
			}

			m_Slot[slot].Count -= count;			

			return true; 
		}

        /// <summary>
        /// 名称の取得.
        /// </summary>
        public string getName(int slot)
        {
			if ((slot >= 0)&&(slot < SlotMax)) {
                // Looks up master data through the game manager; the result is null for a bad
                // index or when no data exists for the slot's ID.
                cMobileItemData prm = cGameManager.GetInstance().ParamManager.getMobileItemData(this.m_Slot[slot].ID);
				if (prm != null) {
					return prm.Name;
				}
			}

			return null;
		}
        /// <summary>
        /// IDの取得.
        /// </summary>
        public eMobileItem getID(int slot)
        {
			if ((slot >= 0)&&(slot < SlotMax)) {
				return m_Slot[slot].ID;
			}

			return eMobileItem.None;
		}

        /// <summary>
        /// 個数の取得.
        /// </summary>
        public int getCount(int slot)
        {
			if ((slot >= 0)&&(slot < SlotMax)) {
				return m_Slot[slot].Count;
			}

			return 0;
		}

        /// <summary>
        /// 個数の取得.
        /// </summary>
        public int getCount(eMobileItem ID)
        {
            // Returns the count of the first slot with this ID, even if that count is zero, or 0
            // when no slot matches.
            for (int i = 0; i < SlotMax; i++)
            {
                if (m_Slot[i].ID == ID)
                {
					return m_Slot[i].Count;
                }
			}

			return 0;
		}

        /// <summary>
        /// スロットの取得.
        /// </summary>
        public int getSlot(eMobileItem ID)
        {
            for (int i = 0; i < SlotMax; i++)
            {
                // Unlike getCount and isExist, a slot matches only while it still holds units;
                // otherwise the result is -1.
                if ((m_Slot[i].ID == ID)&&(m_Slot[i].Count > 0))
                {
					return i;
                }
			}

			return -1;
		}

        /// <summary>
        /// スロットセット.
        /// </summary>
        public void set(int slot, eMobileItem id) 
		{
			if ((slot >= 0)&&(slot < SlotMax)) {
                // Returns whatever the slot held to the owned list first, so its units are not
                // lost when the slot is overwritten.
                this.reset(slot);
                // Passing None leaves the slot empty after the reset.
                if (id != eMobileItem.None)
                {
					//重複スロットの解除.
                    this.exclude(slot, id);

                    // The search runs after exclude, so units from other slots holding this ID
                    // have already been put back and are counted.
                    cItem item = this.m_ItemList.find(eItemCategory.Mobile, (uint)id);
					if (item != null) {
						//存在していたらスロットに代入.
						int mm = item.Count;
						// Takes at most MobileMax units out of stock. With 12 owned and MobileMax
						// 10, the slot gets 10 and stock keeps 2; with 4 owned, the slot gets 4
						// and stock drops to 0. If the item is not owned, the slot stays empty.
						if(mm >= item.MobileMax)mm = item.MobileMax;
						item.Count -= mm;
                        this.m_Slot[slot].ID = id;
                        this.m_Slot[slot].Count = mm;
					}
				}
			}
		}

        /// <summary>
        /// 重複スロットの解除.
        /// </summary>
        private void exclude(int slot, eMobileItem id) 
		{
			// Resets every other slot holding id and returns its units to stock, so after set one
			// item occupies only one slot.
			for (int i = 0; i < SlotMax; i++)
			{
				if ((i != slot) && (m_Slot[i].ID == id))
				{
                    this.reset(i);
                }
			}
		}

        /// <summary>
        /// スロットセット.
        /// </summary>
        public void set(int slot, eMobileItem id, int count)
		{
			// Writes the slot as given. It takes no units from m_ItemList, returns none, and
			// leaves other slots with the same ID in place; an out-of-range slot is ignored.
			if ((slot >= 0)&&(slot < SlotMax)) {
				m_Slot[slot].ID     = id;
				m_Slot[slot].Count  = count;
			}
		}


        /// <summary>
        /// スロットリセット.
        /// </summary>
        public void reset(int slot)
        {
			if ((slot >= 0)&&(slot < SlotMax)) {
				if (m_Slot[slot].ID != eMobileItem.None) {
                    // Adds the slot's units back to the owned list as a new entry, even when the
                    // count is zero; an empty slot adds nothing. The slot is then cleared.
                    cItem item = new cItem(eItemCategory.Mobile, (uint)this.m_Slot[slot].ID, this.m_Slot[slot].Count);
					//所持アイテムリストにストック.
					m_ItemList.add(item);
				}

				m_Slot[slot].ID    = eMobileItem.None;
				m_Slot[slot].Count = 0;
			}
		}

        /// <summary>
        /// 存在するか.
        /// </summary>
        public bool isExist(eMobileItem id) 
		{
			// Matches on ID alone, so a slot drained to zero by consume still counts as present.
			for (int i = 0; i < SlotMax; i++) {
				if(m_Slot[i].ID == id)
                {
					return true;
				}
			}

			return false;
		}

        /// <summary>
        /// 充填.
        /// </summary>
        public bool charge() 
		{
			// True only when some slot's count was changed by refilling, which signals that a save
			// is needed; resets alone do not set it.
			bool changed = false;

			for (int i = 0; i < SlotMax; i++) {
				//セットされているアイテムの取得.
				cItem item = get(m_Slot[i].ID);
				if (item != null) {
					//モバイルアイテム数の計算.
					int mm = item.Count + m_Slot[i].Count;
					// Total units are stock plus slot; when both are zero the slot is cleared.
					if(mm == 0)
                    {
						//連結できるアイテムが無い場合リセット.
                        this.reset(i);
                    }
                    else
                    {
						//最大数を超えてたら上限値にする.
						int slotCount = mm;
						// Refills up to MobileMax and leaves the rest in stock. A slot of 3 with
						// stock 8 and MobileMax 10 gives a total of 11, so the slot gets 10 and
						// stock keeps 1. A slot above MobileMax is lowered the same way.
						if(slotCount >= item.MobileMax)slotCount = item.MobileMax;
						
                        //今充填されている数を比べて違ったら更新.
                        if (m_Slot[i].Count != slotCount)
                        {
							m_Slot[i].Count = slotCount;
							item.Count      = mm - slotCount;

                            //充填するものが変わっていたので保存が必要.
                            changed = true;
                        }
                    }
				} else {
					//対象が無い場合.
					if(m_Slot[i].Count == 0)
                    {
						//連結できるアイテムも無い場合リセット.
                        this.reset(i);
                    }
				}
			}
			return changed;
		}
        
        /// <summary>
        /// 初期化.
        /// </summary>
        public void clear()
        {
            // Unlike Initialize, returns every slot's units to the owned list before emptying the
            // slot.
            for (int i = 0; i < SlotMax; i++ )
            {
                this.reset(i);
            }
        }

        /// <summary>
        /// 初期化.
        /// </summary>
        public void Initialize()
        {
            // Empties all slots without returning units to the owned list, so any units held in
            // slots are dropped.
            for (int i = 0; i < SlotMax; i++ )
            {
                this.m_Slot[i].ID = eMobileItem.None;
                this.m_Slot[i].Count = 0;
            }
        }

        /// <summary>
        /// アイテムの取得.
        /// </summary>
        private cItem get(eMobileItem id)
        {
            // Uses the eMobileItem overload of find; None goes straight to null.
            if (id != eMobileItem.None)
            {
                return this.m_ItemList.find(id);
            }
            return null;
        }
        
        /// <summary>
        /// アイテムの取得.
        /// </summary>
        public cItem getItem(int slot)
        {
            if ((slot >= 0) && (slot < SlotMax) && (this.m_Slot[slot].ID != eMobileItem.None))
            {
                // Returns a new cItem built from the slot, so changing it does not alter the slot.
                cItem item = new cItem(eItemCategory.Mobile, (uint)this.m_Slot[slot].ID, this.m_Slot[slot].Count);
				return item;
            }

            return null;
        }

        /// <summary>
        /// アイテムの取得.
        /// </summary>
        public cItem[] getItems()
        {
            // Builds new cItem objects for occupied slots only, in slot order; empty slots are
            // skipped, so the result can be shorter than SlotMax.
            return this.m_Slot.Where(v => (v.ID != eMobileItem.None)).Select(v => new cItem(eItemCategory.Mobile, (uint)v.ID, v.Count)).ToArray();
        }

        /// <summary>
        /// アイテムを前に詰める.
        /// </summary>
        public void packItem()
        {
            // Moves occupied slots forward and keeps their order: [None, A, None, B, C] becomes
            // [A, B, C, None, None]. Each empty position takes the next occupied slot after it,
            // and that slot is then cleared.
            for (int n = 0; n < SlotMax; n++ )
            {
                if (this.m_Slot[n].ID == eMobileItem.None)
                {
                    //後ろから順に探索.
                    for (int k = n + 1; k < SlotMax; k++)
                    {
                        if (this.m_Slot[k].ID != eMobileItem.None)
                        {
                            this.m_Slot[n] = this.m_Slot[k];
                            this.m_Slot[k].ID = eMobileItem.None;
                            this.m_Slot[k].Count = 0;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ネットワークパラメーターを経由してのデータ取得.
        /// </summary>
        public Samurai.Network.cItemParam[] Array
        {
            get
            {
                // Always returns SlotMax entries, empty slots included, with ID and count cast to
                // uint; a new array is built on each read.
                Samurai.Network.cItemParam[] slotParams = new Samurai.Network.cItemParam[SlotMax];

                for (int i = 0; i < SlotMax; i++)
                {
                    slotParams[i] = new Samurai.Network.cItemParam();
                    // The same category as cMobileItemData reports.
                    slotParams[i].Category = (int)eItemCategory.Mobile;
                    slotParams[i].ID = (uint)m_Slot[i].ID;
                    slotParams[i].Count = (uint)m_Slot[i].Count;
                }

                return slotParams;
            }
        }
        
        /// <summary>
        /// パラメーターサーバとの同期.
        /// </summary>
        public void sync()
        {
        }
	}
}
