/*
 * Keeps the player's gift box. update fills it from the server's gift parameters and then appends
 * the locally saved list of gifts already received. reserveAll, or cPresentItem.reserve for a
 * single gift, marks the gifts that fit the player's current limits, and ReserveGUIDList reports
 * the ids of the marked gifts. receive then flags the marked gifts as received and writes the
 * received ones back to the local cache. Every other method reads the shared m_List array, so
 * update must run first, and ReserveGUIDList must be read before receive clears the marks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using Samurai.Network;
using Samurai.Security;

namespace Samurai.App.Common
{
	[Serializable]
	public class cPresentBox
	{
		/// <summary>
		/// Most gifts reserveAll marks in one pass, and most received gifts setReceivedList keeps
		/// for the local cache.
		/// </summary>
		const int GetLimit = 100;
		const int GotLimit = 100;
		/// <summary>
		/// Capacity of the box: update keeps at most this many items in total, with unreceived
		/// gifts first.
		/// </summary>
		const int Max = 500;

		public cPresentBox()
		{
			
		}
		
		public void update(cPresentParam[] param)
		{
			m_List = null;
			cPresentItem[] list = new cPresentItem[cPresentBox.Max];
			int count = 0;
			// Only gifts the server still reports as not received are taken, up to Max; e.g. 3
			// unreceived and 2 received params give count 3.
			foreach (cPresentParam p in param) {
				if (p.Received == false) {
					list [count++] = new cPresentItem( p );
					if (count >= cPresentBox.Max) {
						break;
					}
				}
			}
			// Sorts only the filled slots [0, count) by each item's Time through
			// cPresentItemComparer, so the empty null slots past count play no part.
			Array.Sort (list, 0, count, new cPresentItemComparer ());
			
			// Remaining room is filled from the box saved by receive, so received gifts follow the
			// unreceived ones; e.g. 3 unreceived plus a saved box of 2 gives indices 0–2 sorted
			// unreceived and 3–4 saved.
			if (count < cPresentBox.Max) {
				cPresentBox got = Load ();
				if (got != null) {
					for (int i = 0; i < got.Count; i++) {
						list [count++] = got.get(i);
						if (count >= cPresentBox.Max) {
							break;
						}
					}
				}
				got = null;
			}
			// The working array is kept as is only when full; otherwise it is trimmed, so Count
			// equals the real number of items and no null slots remain.
			if (count == cPresentBox.Max) {
				m_List = list;
			} else {
				m_List = new cPresentItem[count];
				Array.Copy (list, 0, m_List, 0, count);
			}
		}
		
		/// <summary>
		/// Returns null instead of throwing when the box is empty or index is outside 0..Count-1.
		/// </summary>
		public cPresentItem get (int index)
		{
			if (m_List != null && index >= 0 && index < m_List.Length) {
				return m_List [index];
			}
			return null;
		}
		
		public int Count
		{
			get
			{
				return (m_List != null) ? m_List.Length : 0;
			}
		}
		
		public void clear()
		{
			m_List = null;
		}

		/// <summary>
		/// Free room for each resource is read once and reduced as gifts are marked, so gifts are
		/// judged together rather than each against the player's unchanged state. E.g. with room
		/// for 100 money, gifts of 60 and 50 mark the first (40 left) and skip the second. Returns
		/// the number marked in this pass; an unmarked item keeps its earlier Reserve value, except
		/// in the PlayerLife, Event and default cases, which set it either way.
		/// </summary>
		public int reserveAll()
		{
			if (Count == 0) {
				return 0;
			}

			int reserveCount = 0;
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
			int free_samurai = player.FreeSamuraiSlotCount;
			int free_weapon = player.FreeWeaponSlotCount;
			int free_rune = player.FreeRuneSlotCount;
			int free_money = cPlayer.MoneyMax - player.Money;
			int free_point = cPlayer.GachaPointMax - player.GachaPoint;
			int free_mutiplay = cPlayer.MultiPlayContinueItemMax - player.MultiPlayContinueItem;
			int free_gem = cPlayer.GemMax - player.FreeGem;
			int free_ap = cGameManager.GetInstance ().ParamManager.ApLimit - player.Ap;
			int free_medal = cPlayer.MedalMax - player.Medal;
			int free_skill_coin = cPlayer.SkillCoinMax - player.SkillCoin;
			int free_soul_coin = cPlayer.SoulCoinMax - player.SoulCoin;
			List<cItem> add_list = new List<cItem> ();
            foreach (cPresentItem item in m_List) {
                // Gifts already received, or ones that need a choice, are never marked here.
                if ( item.Got || item.CanChoose ) {
                    continue;
                }
				switch (item.Category) {
				case eItemCategory.Samurai:
					// Material samurai take no slot, so they are marked without using
					// free_samurai; other samurai need one free slot each, and weapons below
					// follow the same rule.
					if (item.IsMaterialSamurai) {
						item.Reserve = true;
						reserveCount++;
					} else if (free_samurai > 0) {
						item.Reserve = true;
						free_samurai--;
						reserveCount++;
					}
					break;
				case eItemCategory.Weapon:
					if (item.IsMaterialWeapon) {
						item.Reserve = true;
						reserveCount++;
					} else if (free_weapon > 0) {
						item.Reserve = true;
						free_weapon--;
						reserveCount++;
					}
					break;
				case eItemCategory.Rune:
					if (free_rune > 0) {
						item.Reserve = true;
						free_rune--;
						reserveCount++;
					}
					break;
                case eItemCategory.Money:
					// An amount gift must fit whole in the remaining room; a gift that is too
					// large is skipped, but smaller later gifts can still fit.
					if (free_money >= item.Count) {
						item.Reserve = true;
						free_money -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.Point:
					if (free_point >= item.Count) {
						item.Reserve = true;
						free_point -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.MultiContinue:
					if (free_mutiplay >= item.Count) {
						item.Reserve = true;
						free_mutiplay -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.Gem:
					if (free_gem >= item.Count) {
						item.Reserve = true;
						free_gem -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.PlayerExp:
					item.Reserve = true;
					reserveCount++;
					break;
				case eItemCategory.Mark:
				case eItemCategory.Kunoichi:
					// These categories are never valid gifts: they are logged and left unmarked.
					Debug.LogError ("BAD GIFT !!");
					break;
                case eItemCategory.PlayerLife:
					item.Reserve = (free_ap - item.Count >= 0);
					if (item.Reserve) {
						reserveCount++;
						free_ap -= item.Count;
                    }
					break;
                case eItemCategory.Event:
					// add_list keeps a running total per category and ID of gifts marked in this
					// pass, so checkAddition sees the sum; e.g. two event gifts with the same ID
					// and counts 3 and 4 are checked as 3, then 7.
					int addIndex = -1;
					int cnt = item.Count;
					for (int i = 0; i < add_list.Count; i++) {
						if (add_list [i].Category == item.Category && add_list [i].ID == item.ID) {
							addIndex = i;
							cnt += add_list [addIndex].Count;
						}
					}

                    item.Reserve = player.EventItemList.checkAddition(item.Category, item.ID, cnt);
                    if (item.Reserve)
					{
						if(addIndex == -1)
						{
							cItem it = new cItem(item.Category, item.ID, item.Count);
							add_list.Add(it);
						}
						else
						{
							// Merging keeps one add_list entry per category and ID.
							add_list[addIndex].Count += item.Count;
						}
						reserveCount++;
					}
                    break;
                case eItemCategory.Medal:
					if (free_medal >= item.Count) {
						item.Reserve = true;
						free_medal -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.SkillCoin:
					if (free_skill_coin >= item.Count) {
						item.Reserve = true;
						free_skill_coin -= item.Count;
						reserveCount++;
					}
					break;
                case eItemCategory.SoulCoin:
					if (free_soul_coin >= item.Count) {
						item.Reserve = true;
						free_soul_coin -= item.Count;
						reserveCount++;
					}
					break;
				default:
					// Other categories are summed the same way but checked against
					// player.ItemList.
					int addIndex2 = -1;
					int cnt2 = item.Count;
					for(int i = 0 ; i < add_list.Count ; i++)
					{
						if(add_list[i].Category == item.Category && add_list[i].ID == item.ID)
						{
							addIndex2 = i;
							cnt2 += add_list[addIndex2].Count;
						}
					}
					
					item.Reserve = player.ItemList.checkAddition(item.Category, item.ID, cnt2);
					if (item.Reserve)
					{
						if(addIndex2 == -1)
						{
							cItem it = new cItem(item.Category, item.ID, item.Count);
							add_list.Add(it);
						}
						else
						{
							add_list[addIndex2].Count += item.Count;
						}
						reserveCount++;
					}
					break;
				}

                // Stops once GetLimit gifts are marked in this pass; later gifts are not visited.
                if (reserveCount >= cPresentBox.GetLimit) {
					break;
				}
			}
			return reserveCount;
		}

		/// <summary>
		/// Setting Got on each reserved item also clears its Reserve flag through the Got setter. A
		/// box of the received items is then saved so the next update can append them, after which
		/// ReserveCount is 0 and ReserveGUIDList is null.
		/// </summary>
		public void receive()
		{
			foreach (cPresentItem item in m_List) {
				if (item.Reserve == false) {
					continue;
				}
				item.Got = true;
			}
			{
				cPresentBox got = new cPresentBox ();
				got.setReceivedList (m_List);
				got.Save ();
				got = null;
			}
		}

		/// <summary>
		/// Unmarks every item, including ones reserveAll never visited.
		/// </summary>
		public void clearReserve()
		{
			foreach (cPresentItem item in m_List) {
				item.Reserve = false;
			}
		}

		/// <summary>
		/// Counts marked items across the whole list, not only the ones marked by the last
		/// reserveAll.
		/// </summary>
		public int ReserveCount
		{
			get
			{
				if(m_List == null)
				{
					return 0;
				}
				int count = 0;
				foreach (cPresentItem item in m_List) {
					if (item.Reserve == false) {
						continue;
					}
					count++;
				}
				return count;
			}
		}

		/// <summary>
		/// GUIDs of marked items in list order, or null rather than an empty array when none are
		/// marked.
		/// </summary>
		public string[] ReserveGUIDList
		{
			get
			{
				int count = ReserveCount;
				if (count == 0) {
					return null;
				}
				string[] guids = new string[count];
				int i = 0;
				foreach(cPresentItem item in m_List)
				{
					if(item.Reserve == false)
					{
						continue;
					}
					guids[i] = item.GUID;
					i++;
				}
				return guids;
			}
		}
		
		/// <summary>
		/// Keeps only received items, up to GetLimit, in list order. Because update puts unreceived
		/// gifts before saved ones, newly received gifts come first; e.g. 10 new plus 95 previously
		/// saved keeps the 10 and the first 90 saved.
		/// </summary>
		private void setReceivedList(cPresentItem[] list)
		{
			int count = 0;
			foreach (cPresentItem p in list) {
				if(p.Got == false)
				{
					continue;
				}
				count++;
				if(count >= cPresentBox.GetLimit)
				{
					break;
				}
			}

            // The first pass fixed the exact size, so this pass fills the array with no gaps.
            m_List = new cPresentItem[count];
            {
                int index = 0;
				foreach (cPresentItem p in list) {
					if (p.Got == false) {
						continue;
					}
                    m_List[index] = p;
                    index++;
					if(index >= cPresentBox.GetLimit)
					{
						break;
					}
				} 
            }
		}
		
		private const string KeyName = "8ddbe8d4c7537d71c5c1a199e7c50eeb";
		
		private void Save()
		{
			cDataCache dc = new cDataCache(cPresentBox.KeyName, string.Empty);
			dc.Serialize<cPresentBox>(this);
		}
		
		/// <summary>
		/// Returns null when nothing has been saved yet, which update treats as no received gifts.
		/// </summary>
		private cPresentBox Load()
		{
			cDataCache dc = new cDataCache(cPresentBox.KeyName, string.Empty);
			if(dc.Exists())
			{
				return dc.Deserialize<cPresentBox>();
			}
			return null;
		}

        /// <summary>
        /// Removes the saved received list, so later update calls show only the server's gifts.
        /// </summary>
        public static void Delete()
        {
            cDataCache dc = new cDataCache(cPresentBox.KeyName, string.Empty);
            if (dc.Exists())
            {
                dc.Delete();
            }
        }

		/// <summary>
		/// Orders items by cTime.compare of their Time; a null on either side sorts after any item.
		/// </summary>
		public class cPresentItemComparer : IComparer
		{
			public int Compare(object x, object y)
            {
                if (x == null)
                {
                    return 1;
                }
                if (y == null)
                {
                    return -1;
                }
                return ((cPresentItem)x).Time.compare(((cPresentItem)y).Time);
            }
		}
		
		/// <summary>
		/// Current items; null before update runs or after clear, which Count reports as 0.
		/// </summary>
		private cPresentItem[] m_List;
	}
	
	[Serializable]
	public class cPresentItem : cItem
	{
		/// <summary>
		/// Got is copied straight into the field, bypassing the Got setter, so a new item starts
		/// with Reserve false whatever its received state.
		/// </summary>
		public cPresentItem(cPresentParam param)
			: base( (eItemCategory)param.Item.Category, param.Item.ID, (int)param.Item.Count)
		{
			m_Time = new cTime(param.Time);
			m_Comment = param.Comment;
			m_GUID = param.Rid;
			m_Got = param.Received;
			m_canChoose = param.canChoose;
		}
		
		private cTime m_Time;
		
		public cTime Time { get { return m_Time; } }
		
		private string m_Comment;
		
		public string Comment { get { return m_Comment; } }
		
		private string m_GUID;
		public string GUID { get { return m_GUID; } }

		public cItem convert()
		{
			return new cItem(Category, ID, Count);
		}

		private bool m_Reserve;
		public bool Reserve { get { return m_Reserve; } set { m_Reserve = value; } }
		private bool m_Got;
		public bool Got
		{
			get { return m_Got; }
			// Got and Reserve are set as opposites, so marking an item received unmarks it.
			set
			{
				m_Got = value;
				m_Reserve = !value;
			}
		}
        /// <summary>
        /// Checks this one gift against the player's current state, without reserveAll's running
        /// totals, then stores and returns the result. A received item returns false and keeps its
        /// Reserve flag. E.g. with money 900, Count 200 and a MoneyMax of 1000, the total of 1100
        /// exceeds the cap and the gift is not reserved.
        /// </summary>
        public bool reserve()
        {
            if (Got)
            {
                return false;
            }
			cPlayer player = cGameManager.GetInstance().ParamManager.Player;
            switch (Category)
            {
				case eItemCategory.Samurai:
					m_Reserve = (IsMaterialSamurai) ? true : (player.FreeSamuraiSlotCount > 0);
					break;
				case eItemCategory.Weapon:
					m_Reserve = (IsMaterialWeapon) ? true : (player.FreeWeaponSlotCount > 0);
					break;
                case eItemCategory.Money:
					m_Reserve = (player.Money + Count) <= cPlayer.MoneyMax;
					break;
                case eItemCategory.Point:
					m_Reserve = (player.GachaPoint + Count) <= cPlayer.GachaPointMax;
					break;
                case eItemCategory.MultiContinue:
					m_Reserve = (player.MultiPlayContinueItem + Count) <= cPlayer.MultiPlayContinueItemMax;
					break;
                case eItemCategory.Gem:
					m_Reserve = (player.FreeGem + Count) <= cPlayer.GemMax;
					break;
				case eItemCategory.PlayerExp:
					m_Reserve = true;
					break;
				case eItemCategory.Mark:
				case eItemCategory.Kunoichi:
					m_Reserve = false;
					break;
                case eItemCategory.PlayerLife:
					m_Reserve = (player.Ap + Count) <= cGameManager.GetInstance ().ParamManager.ApLimit;
					break;
                case eItemCategory.Event:
					m_Reserve = player.EventItemList.checkAddition(Category, ID, Count);
					break;
                case eItemCategory.Medal:
					m_Reserve = (player.Medal + Count) <= cPlayer.MedalMax;
					break;
                case eItemCategory.SkillCoin:
					m_Reserve = (player.SkillCoin + Count) <= cPlayer.SkillCoinMax;
					break;
                case eItemCategory.SoulCoin:
					m_Reserve = (player.SoulCoin + Count) <= cPlayer.SoulCoinMax;
					break;
                case eItemCategory.Rune:
                    m_Reserve = player.FreeRuneSlotCount > 0;
                    break;
				default:
					// Salable items are always marked; others must pass the item list's
					// checkAddition.
					if(IsSalable)
						m_Reserve = true;
					else
						m_Reserve = player.ItemList.checkAddition(Category, ID, Count);
					break;
			}
	        return m_Reserve;
        }

		//マテリアル侍か
		public bool IsMaterialSamurai
        {
			// True only when samurai data exists and its FeedType is not None; such samurai need
			// no free slot.
			get
			{
				cSamuraiData samurai = SamuraiData;
				if (samurai != null && samurai.FeedType != eFeedType.None)
				{
					return true;
				}
				return false;
			}
		}
		//マテリアル刀か
		public bool IsMaterialWeapon
        {
			get
			{
				cWeaponData weapon = WeaponData;
				if (weapon == null)
				{
					return false;
				}
				return weapon.IsMaterial;
			}
		}
		/// <summary>
		/// How many separate entries the gift counts as: non-material samurai, non-material weapons
		/// and runes count as 1 whatever Count holds; e.g. a material samurai gift with Count 3
		/// gives 3, a normal one gives 1.
		/// </summary>
		public int CountOfUnique
        {
			get
			{
				switch (Category)
                {
					case eItemCategory.Samurai:
						return (IsMaterialSamurai) ? Count : 1;
					case eItemCategory.Weapon:
						return (IsMaterialWeapon) ? Count : 1;
					case eItemCategory.Rune:
						return 1;
					default:
						return Count;
				}
			}
		}

		/// <summary>
		/// Taken from the server parameter; reserveAll skips items that have it set.
		/// </summary>
		bool m_canChoose;
		public bool CanChoose
		{
			get
			{
				return m_canChoose;
			}
			set
			{
				m_canChoose = value;
			}
		}
	}
}
