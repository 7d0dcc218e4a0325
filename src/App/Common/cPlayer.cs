/*
 * Holds the client-side state of one player: profile values, clamped currencies, owned kunoichi,
 * samurai, weapons, runes and items, and the quest, PvP and tower decks. sync fetches a
 * cPlayerParam from the server and update rebuilds almost all of this state from it. Inside update
 * the steps run in a fixed order: weapons are built first, then samurai, then material stacks are
 * merged, and decks are filled last by looking up the samurai they reference. Material samurai and
 * weapons are held as one merged entry per ID by updateSamuraiMaterial and updateWeaponMaterial,
 * and the GetMaterialSubdivision methods split those entries back into chunks. calcPlayerStatus
 * derives party stats from the current deck, cure regenerates AP from a stored base value and
 * timestamp, and PlayerPrefs keeps the quest deck number between sessions.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.Network;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Pvp;
using System.Linq;

namespace Samurai.App.Common
{
	/// <summary>
	///  プレイヤークラス.
	/// </summary>
	public class cPlayer
	{
		/// <summary>
		/// Creates empty collections, restores the stored quest deck number and allocates every
		/// deck slot. The constructor ends with deck 0 as the current deck.
		/// </summary>
		public cPlayer()
		{
			m_KunoichiList = new List<cKunoichi>();
			m_SamuraiList = new List<cSamurai>();
			m_WeaponList = new List<cWeapon>();
			m_KunoichiWeaponList = new List<cWeapon>();
			m_FriendList = new cFriendList();
			m_ItemList = new cItemList();
			m_EventItemList = new cItemList();
            m_MobileItemList = new cMobileItemList(m_ItemList);
			m_RuneList = new List<cRune>();
            //管轄外↓↓↓↓↓↓↓↓↓↓
			m_KunoichiSkinList = new List<cItem>();
            //↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑↑
			m_GamePhase = ePlayerGamePhase.Home;

			// デッキナンバー復元.
			m_CurrentDeckNo = 0;
			// This runs before the deck arrays are filled. Its real effect is to copy an in-range
			// stored number into m_QuestCurrentDeckNo and write it back to PlayerPrefs, so
			// RecoveryQuestDeck can return to it later.
			loadQuestCurrentDeck();

			// Every slot of the quest, PvP attack and PvP defence arrays gets its own empty cDeck,
			// so later indexing never finds null. update clears and refills these same objects
			// rather than replacing them.
			for(int i = 0;i < DeckMax;i++) {
				m_Deck[i] = new cDeck();
			}
			for(int i = 0;i < PvPAttackDeckMax;i++) {
				m_PvpAttackDeck[i] = new cDeck();
			}
			for(int i = 0;i < PvPDefenceDeckMax; i++) {
				m_PvpDefenceDeck[i] = new cDeck();
			}
			// Makes deck 0 current without writing PlayerPrefs. m_QuestCurrentDeckNo keeps the
			// value restored above.
			setCurrentDeck(0,true);
			m_SpaState = new cFacilitySpa.cSpaState();
		}

		public const int DeckMax = 10;
		public const int PvPAttackDeckMax = 1;
		public const int PvPDefenceDeckMax = 1;
		public const int DECK_SAMURAI_NUM = cDeck.RegularMax;
		public const int ENEMY_NUM = 5;
		
		// 所持上限.
		public static int GemMax = 999999999;
		/// <summary>
		/// Each currency setter clamps to its cap and floors at 0. These caps are static and not
		/// readonly, so changing one affects every instance.
		/// </summary>
		public static int MoneyMax = 999999999;
		public static int MedalMax = 999999999;
		public static int SoulCoinMax = 999999999;
		public static int SkillCoinMax = 999999999;
		public static int GachaPointMax = 99999;
		public static int MultiPlayContinueItemMax = 10000;
		// 素材魂を分割数でわった分だけ殲滅作戦で選択することができる.
		public static readonly int MaterialSubdivision = 999;
		/// <summary>
		/// Assigned only in update from the server value. FreeRuneSlotCount subtracts the rune
		/// count from it.
		/// </summary>
		public int RuneMax { get; private set; }
		// Player ID保存用所引き
		private const string PlayerIDKey = "PLAYER_ID"; 

		///	プレイヤー情報
		private uint m_ID;			  					/// ID.
		private uint m_InviteCode;						/// 招待コード.
		private string m_Name;		  					/// 表示名.
		private string m_Comment;						/// 自己紹介.
		private int m_VipLevel;							/// VIPランク
		private int m_Level = 1;		  				/// レベル.
		private int m_Exp;				  				/// 経験値.
		private int m_Money;			  				/// 金.
		private int m_GachaPoint;						/// ガチャポイント.（別名使用（巻物、花火）)
		private int m_FreeGem;			  				/// 宝石(無償).
		/// <summary>
		/// Has no public setter, so it changes only through buyGem, setGem and update.
		/// </summary>
		private int m_PaidGem;		  					/// 宝石(有償).
		private int m_Medal;			  				/// 報酬.
		private int m_MultiPlayContinueItem;			/// 対人戦コンティニューデコ.
		public string Name { get { return m_Name; } set { m_Name = value; } }	   							/// 名前.
		public string Comment { get { return m_Comment; } set { m_Comment = value; } }						/// 自己紹介.
		/// <summary>
		/// Defaults to 100 until update copies the server's slot counts.
		/// </summary>
		private int m_SamuraiSlotCount = 100;			/// 所持侍上限.
		private int m_WeaponSlotCount = 100;			/// 所持装備上限.

		private cSamurai m_AppealSamurai;				/// アピールキャラ.
		
		private List<cKunoichi> m_KunoichiList;			/// 所持くノ一.
		private List<cSamurai> m_SamuraiList;			/// 所持侍.	
		private List<cWeapon> m_WeaponList;				/// 所持装備.
		/// <summary>
		/// Holds weapons of character type No001. addWeapon puts them here instead of m_WeaponList,
		/// so they never count against m_WeaponSlotCount.
		/// </summary>
		private List<cWeapon> m_KunoichiWeaponList;		/// 所持装備(ダブった分、カウント付き空リスト).
		private cFriendList m_FriendList;				/// フレンドリスト.
		private cItemList m_ItemList;					/// アイテムリスト(交換).
		private cItemList m_EventItemList;				/// アイテムリスト(限定クエストイベント).
        /// <summary>
        /// Built around m_ItemList in the constructor, so both refer to the same item list.
        /// </summary>
        private cMobileItemList m_MobileItemList;       /// 個数制限アイテムリスト.
        //管轄外↓↓↓↓↓
		private List<cItem> m_KunoichiSkinList;         /// くノ一スキンリスト.
        //↑↑↑↑↑↑↑↑↑↑

		private cDeck m_CurrentDeck;					/// 現在選択中デッキ.
		/// <summary>
		/// m_CurrentDeck points into one of these arrays, or into the tower decks after
		/// setTowerDeck. Its index m_CurrentDeckNo is kept separately.
		/// </summary>
		private cDeck[] m_Deck = new cDeck[DeckMax];	/// デッキ.
		private cDeck[] m_PvpAttackDeck = new cDeck[PvPAttackDeckMax];	/// 対人戦攻めデッキ.
		private cDeck[] m_PvpDefenceDeck = new cDeck[PvPDefenceDeckMax];/// 対人戦守りデッキ.
		private cTowerDeck m_TowerMember = new cTowerDeck();			/// 幻夢の塔デッキ.
		private int m_CurrentDeckNo;					/// 現在選択中デッキ番号.
		/// <summary>
		/// Holds the deck number most recently saved to PlayerPrefs. setCurrentDeck with NoSave
		/// true leaves it unchanged.
		/// </summary>
		private int m_QuestCurrentDeckNo;				/// クエストデッキ番号番号.
		private int m_PvPAttackCurrentDeckNo;			/// 対人戦デッキ番号.
		private int m_PvPDefenceCurrentDeckNo;			/// 対人戦デッキ番号.
		private int m_TowerCurrentDeckNo;				/// 塔デッキ番号.
        private int m_PresentCount;                     /// プレゼント数.

		// セーブデータ対象外ゲームデータ.
		private cKunoichi m_Kunoichi;					/// クノ一.
		private ePlayerGamePhase m_GamePhase;			/// ゲームの進行状況.

		// セーブデータ対象外ゲームデータ(アウターゲームデータ).
		private uint m_SamuraiUsedCount;				/// 侍売却回数.
		// セーブデータ対象外ゲームデータ(クエストフレンド).
		private cFriend m_QuestFriend;					/// クエストフレンド.

		/// <summary>
		/// m_Ap is the current value. m_ApBase and m_ApBaseTime hold the value and moment that cure
		/// counts regeneration from.
		/// </summary>
		private int m_Ap;								/// AP.
		private int m_ApBase;							/// ApBase;
		private cTime m_ApBaseTime;						/// 基準時間.
		private int m_SoulCoin;							/// おべべ
		private int m_SkillCoin;						/// おっきなお札

		// 殲滅作戦.
		private int m_AllAttackCount;

		/// プレイヤーパラメータ.

		// 最大HP.
		private int m_HPMax;
		// HP.
		private int m_HP;
		// 攻撃力
		private int m_Atk;
		// 防御力
		private int m_Def;
		// 魔力
		private int m_MAtk;
		// 魔法防御力
		private int m_MDef;
		// 速さ.
		private int m_Agi;
		// 運.
		private int m_Luck;
		// 信仰心.
		private int m_Faith;
		// 忍法才能.
		private int m_Care;

		// ボス殺し.
		private int m_Sp_Atk;
		// ボス防御.
		private int m_Sp_Def;
		// ボス魔殺し.
		private int m_Sp_MAtk;
		// ボス魔防御.
		private int m_Sp_MDef;
		// ステータス値.
		private int m_Potential;

		private List<cRune> m_RuneList;					/// 所持ルーン.
		
		/// <summary>
		/// Filled lazily by the ParamManager property on first access.
		/// </summary>
		private cGameParamManager m_ParamManager;		/// パラメータマネージャー.
		private cFacilitySpa.cSpaState m_SpaState;		/// スパ.

		/// クノ一リストを返す取得.
		/// <returns>クノ一リスト</returns>
		public cKunoichi getKunoichi(int slot)
		{
			// Returns null for any index outside the list instead of throwing.
			return (slot < 0 || slot >= m_KunoichiList.Count) ? null : m_KunoichiList[slot];
		}

		/// クノ一を探す.
		/// <param name="id">クノ一固有ID</param>
		public cKunoichi findKunoichi(eKunoichi id)
		{
			return m_KunoichiList.Find((x)=>x.ID == id);
		}

		/// クノ一を追加.
		/// <param name="obj">クノ一</param>
		public void addKunoichi(cKunoichi obj)
		{
			m_KunoichiList.Add(obj);
		}
		
		/// <summary>
		/// クノ一の親密度追加.
		/// </summary>
		/// <param name="obj">親密度ステータス</param>
		public void addKunoichiIntimate(cIntimateParam obj){
			// Matches the kunoichi by comparing its enum ID as an int. Parameters for kunoichi
			// that are not owned are ignored silently.
			cKunoichi kunoichi  = m_KunoichiList.FirstOrDefault(x=>(int)x.ID == obj.KunoichiID);
			if(kunoichi != null){
				kunoichi.SetIntimacy(obj);
			}
		}
		
		/// <summary>
		/// クノ一の親密度リミットマックス値設定.
		/// </summary>
		/// <param name="obj">親密度ステータス</param>
		public void addKunoichiIntimateLimit(cIntimateParam obj){
			cKunoichi kunoichi  = m_KunoichiList.FirstOrDefault(x=>(int)x.ID == obj.KunoichiID);
			if(kunoichi != null){
				kunoichi.SetIntimacyLimit(obj);
			}
		}


		/// 侍リストを返す取得.
		/// <returns>侍リスト</returns>
		public cSamurai getSamurai(int slot)
		{
			return (slot < 0 || slot >= m_SamuraiList.Count) ? null : m_SamuraiList[slot];
		}

		/// 侍を探す.
		/// <param name="serial">侍シリアル</param>
		public cSamurai findSamurai(uint serial)
		{
			return m_SamuraiList.Find((x)=>x.Serial == serial);
		}

		/// 侍を探す.
		/// <param name="id">侍固有ID</param>
		public cSamurai findSamurai(eSamurai id)
		{
			return m_SamuraiList.Find((x)=>x.ID == id);
		}

		/// 侍を探す.
		/// <param name="id">侍固有ID</param>
		public cSamurai[] findSamurais(eSamurai id)
		{
			// Returns every samurai entry with this ID. Material IDs normally have at most one
			// merged entry after updateSamuraiMaterial.
			return m_SamuraiList.Where((x)=>x.ID == id).ToArray();
		}

		public int getSamuraiCount(eSamurai id)
		{
			// Sums Count rather than counting entries, so a merged material entry holding 40
			// contributes 40.
			return m_SamuraiList.Where((x)=>x.ID == id).Sum((x)=>x.Count);
		}

		/// 魂力化しない侍の数.
		public int NormalSamuraiCount
		{
			get
			{
				// Counts entries, not Count values, and skips material samurai. The slot limit
				// applies to this number.
				return m_SamuraiList.Count((v)=>!v.HasMatrial);
			}
		}

		/// 侍を追加.
		/// <param name="obj">侍</param>
		public bool addSamurai(cSamurai obj, bool materialUpdate = true)
		{
			// The samurai is always added. The return value only reports whether the non-material
			// count is still within m_SamuraiSlotCount, so the caller has to handle an overflow.
			// With materialUpdate, a material samurai whose ID already has an entry is merged into
			// that entry, and obj itself drops out of the list.
			m_SamuraiList.Add(obj);
			if(materialUpdate)
			{
				updateSamuraiMaterial();
			}
			// 侍獲得.
			obj.Data.Gotton = true;

			// 魂力化しないものの数と所持上限を比較する.
			return m_SamuraiList.Count((v)=>!v.HasMatrial) <= m_SamuraiSlotCount;
		}

		/// 侍の削除.
		public void removeSamurai(cSamurai obj, bool force = false)
		{
			// Does nothing unless the samurai is Removable or force is set.
			if(!obj.Removable && !force){
				return;
			}
			if(obj.getWeapon() != null) {
				obj.setWeapon(null);
			}
			foreach(var item in obj.Runes){
				obj.setRune(null,item.Data.Slot);
			}
			// Each call takes one from Count, so a stacked material entry loses one unit per call.
			// The entry is removed once its Count reaches 0 or below.
			if((--obj.Count) <= 0) {
				m_SamuraiList.Remove(obj);
			}
		}

		/// 塔用デッキに含まれているか.
		public bool isTowerSamurai(uint serial)
		{
			return (m_TowerMember.FindMemberIndex(serial) >= 0);
		}

		/// 素材侍を更新.
		public void updateSamuraiMaterial(cItemParam[] itemParams = null)
		{
			// Rebuilds m_SamuraiList in three steps. Non-material entries, and material entries
			// with Count of 0 or less, keep their order. Material entries with a positive Count
			// are merged into one object per ID. Optional server item parameters add to those
			// counts. The merged entries are appended at the end of the list.
			var materialSamuraiList = new List<cSamurai>();
			var materials = m_updateSamuraiMaterial_materials;
			materials.Clear();
			foreach(var item in SamuraiList)
			{
				if(item.HasMatrial && item.Count > 0)
				{
					if(!materials.ContainsKey(item.ID))
					{
						materials.Add(item.ID, item);
					}
					else
					{
						// The first object seen for an ID becomes the aggregate and its Count is
						// changed in place. For example, entries with counts 3 and 5 leave one
						// entry with count 8, and the second object is dropped.
						materials[item.ID].Count += item.Count;
					}
				}
				else
				{
					materialSamuraiList.Add(item);
				}
			}

			// Only parameters in the Samurai category with a non-zero count are used. Each one
			// adds to an existing aggregate or creates a new one.
			if (itemParams != null)
			{
				foreach (var itemParam in itemParams)
				{
					if (itemParam.Category != (int)eItemCategory.Samurai || itemParam.Count == 0)
					{
						continue;
					}

					var samuraiId = (eSamurai)itemParam.ID;
					if (!materials.ContainsKey(samuraiId))
					{
						var samuraiData = cGameManager.GetInstance().ParamManager.getSamuraiData(samuraiId);
						if(samuraiData == null)
						{
							continue;
						}
						// A samurai created here gets the fixed serial MatrialSirialBase plus its
						// ID. getItemCount uses the same serial to find material samurai. IDs
						// whose data is missing or not material are skipped.
						var samurai = new cSamurai(samuraiData, cSamurai.MatrialSirialBase + (uint)samuraiId);
						if (!samurai.HasMatrial)
						{
							continue;
						}
						samurai.Count = (int)itemParam.Count;
					
						materials.Add(samuraiId, samurai);
					}
					else
					{
						materials[samuraiId].Count += (int)itemParam.Count;
					}
				}
			}

			// Replaces the list object itself, so anyone still holding the old SamuraiList
			// reference will not see the new contents.
			m_SamuraiList = materialSamuraiList;
			m_SamuraiList.AddRange(materials.Values.ToList());
		}

		/// 素材装備を更新.
		public void updateWeaponMaterial(cItemParam[] itemParams = null)
		{
			// Does the same as updateSamuraiMaterial for weapons: it merges material weapons per
			// ID, adds counts from Weapon-category item parameters, and replaces m_WeaponList with
			// the non-material entries followed by the merged ones.
			var materialWeaponList = new List<cWeapon>();
			var materials = m_updateWeaponMaterial_materials;
			materials.Clear();
			foreach(var item in WeaponList)
			{
				if(item.Data.IsMaterial && item.Count > 0)
				{
					if(!materials.ContainsKey(item.ID))
					{
						materials.Add(item.ID, item);
					}
					else
					{
						materials[item.ID].Count += item.Count;
					}
				}
				else
				{
					materialWeaponList.Add(item);
				}
			}

			if (itemParams != null)
			{
				foreach (var itemParam in itemParams)
				{
					if (itemParam.Category != (int)eItemCategory.Weapon || itemParam.Count == 0)
					{
						continue;
					}

					var weaponId = (eWeapon)itemParam.ID;
					if (!materials.ContainsKey(weaponId))
					{
						var weaponData = cGameManager.GetInstance().ParamManager.getWeaponData(weaponId);
						if(weaponData == null)
						{
							continue;
						}
						var weapon = new cWeapon(weaponData, cWeapon.MatrialSirialBase + (uint)weaponId);
						if (!weapon.Data.IsMaterial)
						{
							continue;
						}
						weapon.Count = (int)itemParam.Count;
					
						materials.Add(weaponId, weapon);
					}
					else
					{
						materials[weaponId].Count += (int)itemParam.Count;
					}
				}
			}

			m_WeaponList = materialWeaponList;
			m_WeaponList.AddRange(materials.Values.ToList());
		}

		/// <summary>
		/// 装備リストを返す取得.
		/// </summary>
		/// <returns>装備リスト</returns>
		public cWeapon getWeapon(int slot)
		{
			return (slot < 0 || slot >= m_WeaponList.Count) ? null : m_WeaponList[slot];
		}

		/// <summary>
		/// 装備を探す.
		/// </summary>
		/// <param name="serial">装備固有シリアル</param>
		public cWeapon findWeapon(uint serial)
		{
            // Serial 0 always returns null, so a samurai without a weapon reference never matches
            // a weapon.
            if (serial == 0)
            {
                return null;
            }

			return m_WeaponList.Find((x)=>x.Serial == serial);
		}

		/// <summary>
		/// 装備を探す.
		/// </summary>
		/// <param name="id">装備固有ID</param>
		public cWeapon findWeapon(eWeapon id)
		{
			return m_WeaponList.Find((x)=>x.ID == id);
		}

		/// <summary>
		/// 装備を追加.
		/// </summary>
		/// <param name="obj">装備</param>
		public bool addWeapon(cWeapon obj, bool materialUpdate = true)
		{
			// The material check comes first, so material weapons always go to m_WeaponList and
			// always return true, whatever their character type.
			if(obj.Data.IsMaterial)
			{
				m_WeaponList.Add(obj);

				if(materialUpdate)
				{
					updateWeaponMaterial();
				}

				return true;
			}
			else
			{
				// No001 weapons go to the separate uncapped list. No002 weapons are added and then
				// checked against the slot cap.
				if(obj.Data.CharacterType==eCharacterType.No001)
				{
					// くノ一専用装備はいくらでも持てる
					m_KunoichiWeaponList.Add(obj);
					return true;
				}
				else if(obj.Data.CharacterType==eCharacterType.No002)
				{
					m_WeaponList.Add(obj);
					// 侍用の武器は上限あり
					return (m_WeaponList.Count <= m_WeaponSlotCount);
				}
			}
			// Weapons of any other character type are not added at all and false is returned.
			return false;
		}

		/// <summary>
		/// 装備を削除.
		/// </summary>
		/// <param name="obj">装備</param>
		public void removeWeapon(cWeapon obj)
		{
			// An equipped weapon is left untouched. Otherwise one unit is taken from Count, and
			// the entry is removed at 0 or below.
			if(!obj.Equip)
			{
				if((--obj.Count) <= 0) 
				{
					m_WeaponList.Remove(obj);
				}
			}
		}

		public void removeWeaponSerial(uint serial)
		{
			// Does the same as removeWeapon after a serial lookup. An unknown serial or serial 0
			// does nothing.
			cWeapon weapon = findWeapon(serial);

			if (weapon != null)
			{
				if (!weapon.Equip)
				{
					if ((--weapon.Count) <= 0)
					{
						m_WeaponList.Remove(weapon);
					}
				}
			}
		}

		/// <summary>
		/// ルーンを探す.
		/// </summary>
		/// <param name="serial">ルーン固有シリアル</param>
		public cRune findRune(uint serial)
		{
            if (serial == 0)
            {
                return null;
            }

			return m_RuneList.Find((x)=>x.Serial == serial);
		}
		//所持しているサムライを取得する処理を追加（ルーン・スパ画面で使用）
		public cSamurai findSamuraiByRune(cRune rune){
			// Returns the first owned samurai whose rune collection contains this rune, or null if
			// none has it equipped.
			return m_SamuraiList.FirstOrDefault(x=>x.Runes.Contains(rune));
		}

		/// <summary>
		/// 現在選択中デッキを取得.
		/// </summary>
		/// <returns>現在選択中デッキ</returns>
		public cDeck getDeck(int index)
		{
			// Has no bounds check, so index must be between 0 and DeckMax - 1.
			return m_Deck[index];
		}

		public int DeckNo { get { return m_CurrentDeckNo; } }

		/// <summary>
		/// 現在選択中デッキを変更.
		/// </summary>
		/// <param name="index">デッキ番号</param>
		public void setCurrentDeck(int index, bool NoSave = false)
		{
            // Out-of-range indexes are ignored and the current deck stays as it was. Unless NoSave
            // is set, the new number is also stored in PlayerPrefs.
            if (index >= 0 && index < DeckMax)
            {
				m_CurrentDeckNo = index;
				m_CurrentDeck = m_Deck[m_CurrentDeckNo];
				if (!NoSave)
				{
					saveQuestCurrentDeck();
				}
			}
		}

		public void RecoveryQuestDeck()
		{
			// Returns to the last saved quest deck. This call also writes that number back to
			// PlayerPrefs.
			setCurrentDeck(m_QuestCurrentDeckNo);
		}

		/// <summary>
		/// 現在選択中デッキを変更.
		/// </summary>
		/// <param name="index">デッキ番号</param>
		public void setPvPAttackCurrentDeck(int index)
		{
            // Only index 0 is accepted while PvPAttackDeckMax is 1.
            if (index >= 0 && index < PvPAttackDeckMax)
            {
                m_PvPAttackCurrentDeckNo = index;
			}
		}
		
		/// <summary>
		/// 現在選択中デッキを変更.
		/// </summary>
		/// <param name="index">デッキ番号</param>
		public void setPvPDefenceCurrentDeck(int index)
		{
	        if (index >= 0 && index < PvPDefenceDeckMax)
            {
                m_PvPDefenceCurrentDeckNo = index;
			}
		}

		/// <summary>
		/// 現在選択中デッキ番号.
		/// </summary>
		/// <returns>現在選択中デッキ番号</returns>
		public int PvPAttackCurrentDeckNo { get { return m_PvPAttackCurrentDeckNo; } }

		/// <summary>
		/// 現在選択中デッキ番号.
		/// </summary>
		/// <returns>現在選択中デッキ番号</returns>
		public int PvPDefenceCurrentDeckNo { get { return m_PvPDefenceCurrentDeckNo; } }

		/// <summary>
		/// 現在選択中デッキを変更.
		/// </summary>
		/// <param name="index">デッキ番号</param>
		public void setTowerCurrentDeck(int index)
		{
            if (index >= 0 && index < cTowerDeck.DeckMax)
            {
                m_TowerCurrentDeckNo = index;
			}
		}

		/// <summary>
		/// 現在選択中デッキ番号.
		/// </summary>
		/// <returns>現在選択中デッキ番号</returns>
		public int TowerCurrentDeckNo { get { return m_TowerCurrentDeckNo; } }

		/// <summary>
		/// 塔用の現在選択中デッキを変更.
		/// </summary>
		public void setTowerDeck()
		{
			// Points the current deck at the selected tower deck but leaves m_CurrentDeckNo
			// unchanged. Deck, calcPlayerStatus and HPMax then work on the tower deck until
			// resetTowerDeck is called.
			m_CurrentDeck = TowerDeck;
		}

		/// <summary>
		/// 塔用の現在選択中デッキを変更.
		/// </summary>
		public void resetTowerDeck()
		{
			// Restores the quest deck using the deck number that was kept while the tower deck was
			// in use.
			m_CurrentDeck = m_Deck[m_CurrentDeckNo];
		}

		/// <summary>
		/// 現在選択中デッキを返す取得.
		/// </summary>
		/// <returns>現在選択中デッキ</returns>
		public cDeck Deck { get { return m_CurrentDeck; } }
		
		/// <summary>
		/// 現在選択中デッキを返す取得.
		/// </summary>
		/// <returns>現在選択中デッキ</returns>
		public cDeck PvPAttackDeck { get { return m_PvpAttackDeck[m_PvPAttackCurrentDeckNo]; } }
		
		/// <summary>
		/// 現在選択中デッキを返す取得.
		/// </summary>
		/// <returns>現在選択中デッキ</returns>
		public cDeck PvPDefenceDeck { get { return m_PvpDefenceDeck[m_PvPDefenceCurrentDeckNo]; } }

		/// <summary>
		/// 塔デッキを返す取得.
		/// </summary>
		/// <returns>塔デッキ</returns>
		public cDeck TowerDeck { get { return m_TowerMember.Deck[m_TowerCurrentDeckNo]; } }

		/// <summary>
		/// 塔メンバを返す取得.
		/// </summary>
		/// <returns>塔メンバー</returns>
		public cTowerDeck TowerMember { get { return m_TowerMember; } }

		/// ゲームの進行状況へのアクセス.
		public ePlayerGamePhase GamePhase { get { return m_GamePhase; } set { m_GamePhase = value; } }


		//---------------------------------------------------------
		/// <summary>
		/// ID取得.
		/// </summary>
		/// <returns>ID</returns>
		public uint ID { get { return m_ID; } }

		/// <summary>
		/// 招待コード取得.
		/// </summary>
		/// <returns>招待コード</returns>
		public uint InviteCode { get { return m_InviteCode; } }

		/// 経験値へのアクセス.
		public int Exp { get { return m_Exp; } set { m_Exp = value; } }
		
		/// 次レベル経験値へのアクセス.
		public int ExpNext
		{
			// Returns 0 at maximum level. Otherwise it returns the cumulative experience threshold
			// for the current level from the table, not the amount still needed.
			get { return (m_Level >= ExpTable.PlayerLevelMax) ? 0 : ExpTable.getPlayerExpCurrentMax(m_Level); }
		}

		/// レベルへのアクセス.
		public int Level { get { return m_Level; } set { m_Level = value; }  }

		/// VIPランクへのアクセス.
		public int VipLevel { get { return m_VipLevel; } set { m_VipLevel = value; }  }

		/// 金へのアクセス.
		public int Money
		{
			get { return m_Money; }
			set
			{
				m_Money = value;
				// Every clamped setter follows the same pattern: store the value, cap it at the
				// maximum, then floor it at 0.
				if (m_Money > MoneyMax)
				{
					m_Money = MoneyMax;
				}
				else if (m_Money < 0)
				{
					m_Money = 0;
				}
			}
		}

		/// 報酬へのアクセス.
		public int Medal
		{
			get { return m_Medal; }
			set
			{
				m_Medal = value;
				if (m_Medal > MedalMax)
				{
					m_Medal = MedalMax;
				}
				else if (m_Medal < 0)
				{
					m_Medal = 0;
				}
			}
		}

		/// 宝石へのアクセス.
		/// 無償の宝石を使用できるようになるまで. 無償と有償両方使える. 表示を無償宝石のみの数にしておく.
		public int Gem
		{
			get {
				cManagementData managementData = ParamManager.ManagementData;
                // When module No020 is released, only free gems are reported. Otherwise free and
                // paid gems are added together.
                if (managementData.checkModuleRelease(eModuleRelease.No020))
                {
                    return m_FreeGem;
                }
                else
                {
                    return (m_PaidGem + m_FreeGem);
                }
			}
		}

		/// <summary>
		/// 購入した宝石を所持宝石にくわえる（多重処理対策）
		/// </summary>
		public void buyGem(int tolls, int frees){
			// Each kind of gem is added and capped at GemMax separately. There is no floor, so a
			// negative argument can push a total below 0.
			m_PaidGem += tolls;
			m_FreeGem += frees;
			if (m_PaidGem > GemMax)
			{
				m_PaidGem = GemMax;
			}
			if (m_FreeGem > GemMax)
			{
				m_FreeGem = GemMax;
			}
		}

		/// <summary>
		/// 所持宝石数を設定
		/// </summary>
		public void setGem(int tolls, int frees){
			m_PaidGem = tolls;
			m_FreeGem = frees;
			if (m_PaidGem > GemMax)
			{
				m_PaidGem = GemMax;
			}
			if (m_FreeGem > GemMax)
			{
				m_FreeGem = GemMax;
			}
		}

		/// 無償宝石へのアクセス.
		public int FreeGem
		{
			get { return m_FreeGem; }
			set
			{
				// Floors at 0 but has no upper cap, unlike buyGem and setGem.
				m_FreeGem = value;
				if (m_FreeGem < 0)
				{
					m_FreeGem = 0;
				}
			}
		}

		/// 有償宝石へのアクセス.
		public int PaidGem
		{
			get { return m_PaidGem; }
		}

		/// 対人戦コンティニューデコへのアクセス.
		public int MultiPlayContinueItem
		{
			get { return m_MultiPlayContinueItem; }
			set
			{
				m_MultiPlayContinueItem = value;
				if (m_MultiPlayContinueItem > MultiPlayContinueItemMax)
				{
					m_MultiPlayContinueItem = MultiPlayContinueItemMax;
				}
				else if (m_MultiPlayContinueItem < 0)
				{
					m_MultiPlayContinueItem = 0;
				}
            }
        }

		/// ガチャポイントへのアクセス.
		public int GachaPoint
		{
			get { return m_GachaPoint; }
			set
			{
				m_GachaPoint = value;
				if (m_GachaPoint > GachaPointMax)
				{
					m_GachaPoint = GachaPointMax;
				}
				else if (m_GachaPoint < 0)
				{
					m_GachaPoint = 0;
				}
			}
		}

		/// おべべへのアクセス.
		public int SoulCoin
		{
			get { return m_SoulCoin; }
			set
			{
				m_SoulCoin = value;
				if (m_SoulCoin > SoulCoinMax)
				{
					m_SoulCoin= SoulCoinMax;
				}
				else if (m_SoulCoin < 0)
				{
					m_SoulCoin = 0;
				}
			}
		}

		/// おっきなお札へのアクセス.
		public int SkillCoin
		{
			get { return m_SkillCoin; }
			set
			{
				m_SkillCoin = value;
				if (m_SkillCoin > SoulCoinMax)
				{
					m_SkillCoin = SoulCoinMax;
				}
				else if (m_SkillCoin < 0)
				{
					m_SkillCoin = 0;
				}
			}
		}

		/// 汎用アイテムへのアクセス
		public cItemList ItemList { get { return m_ItemList; } }

		/// くノ一スキンアイテムへのアクセス
        //管轄外↓↓↓↓↓
		public List<cItem> KunoichiSkinList { get { return m_KunoichiSkinList; } }
        //↑↑↑↑↑↑↑↑↑

		/// 限定クエストイベント用アイテムへのアクセス
		public cItemList EventItemList { get { return m_EventItemList; } }
		
		/// 個数制限アイテムへのアクセス
		public cMobileItemList MobileItemList { get { return m_MobileItemList; } }

		/// プレゼント数.
		public int PresentCount
		{
			get { return m_PresentCount; }
			set
			{
				// The upper bound comes from GiftBoxMax in the param manager rather than a
				// constant.
				cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
				m_PresentCount = value;

				if (m_PresentCount < 0)
				{
					m_PresentCount = 0;
				}
				else if (m_PresentCount > paramManager.GiftBoxMax)
				{
					m_PresentCount = paramManager.GiftBoxMax;
				}
			}
		}

		/// アピールキャラへのアクセス
		public cSamurai AppealSamurai
		{
			// Always returns the leader of quest deck 0, whichever deck is current.
			get { return m_Deck[0].getLeaderSamurai(); }
		}

		/// 殲滅作戦回数.
		public int AllAttackCount { get { return m_AllAttackCount; } set { m_AllAttackCount = value; } }

		/// 更新開始時の処理.
		public void initializeParam()
		{
			// Resets the current deck, which may be the tower deck if setTowerDeck is in effect.
			m_AllAttackCount = 0;
			Deck.initializeParam( true );
			m_QuestFriend  = null;
		}

		/// <summary>
		/// 侍の所持可能総数へのアクセス.
		/// </summary>
		/// <returns>侍の所持可能総数</returns>
		public int SamuraiSlotCount
		{
			get { return m_SamuraiSlotCount; }
			set
			{
				m_SamuraiSlotCount = value;
			}
		}

		/// <summary>
		/// 装備の所持可能総数へのアクセス.
		/// </summary>
		/// <returns>装備の所持可能総数</returns>
		public int WeaponSlotCount
		{
			get { return m_WeaponSlotCount; }
			set
			{
				m_WeaponSlotCount = value;
			}
		}

		/// <summary>
		/// 侍の未所持量取得.
		/// </summary>
		/// <returns>所持可能数－所持侍数</returns>
		public int FreeSamuraiSlotCount
		{
			// Becomes negative when addSamurai has pushed the non-material count past the cap.
			get { return m_SamuraiSlotCount - NormalSamuraiCount; }
		}

		/// <summary>
		/// 装備の未所持量取得.
		/// </summary>
		/// <returns>所持可能数－所持装備数</returns>
		public int FreeWeaponSlotCount
		{
			get { return m_WeaponSlotCount - NormalWeaponCount; }
		}

		/// <summary>
		/// ルーンの未所持量取得.
		/// </summary>
		/// <returns>所持可能数－所持ルーン数</returns>
		public int FreeRuneSlotCount
		{
			get { return RuneMax - m_RuneList.Count; }
		}

		/// フレンド所持可能数を取得.
		public int FriendSlotCount
		{
			// The friend limit depends only on player level through the experience table.
			get { return ExpTable.getPlayerFriendCount(m_Level); }
		}

		/// <summary>
		/// 経験値の加算.
		/// </summary>
		/// <param name="exp">増減値</param>
		/// <returns>レベルアップ回数取得</returns>
		public int addExp(int exp)
		{
			// Adds the gain to the stored experience, caps the total at PlayerExpMax, then raises
			// the level while the total reaches each cumulative threshold. For example, with
			// thresholds of 100 for level 3 and 150 for level 4 and a higher one for level 5, a
			// level-3 player with 90 experience who gains 70 reaches 160, rises to level 5, and
			// gets 2 back. At maximum level nothing changes and 0 is returned.
			int count = 0;

			if(m_Level < ExpTable.PlayerLevelMax)
			{
				exp += m_Exp;
				if(exp > ExpTable.PlayerExpMax)
				{
					exp = ExpTable.PlayerExpMax;
				}

				m_Exp = exp;
	
				// A while loop is used because a single gain can cross several thresholds.
				while(m_Level < ExpTable.PlayerLevelMax
				   && exp >= ExpTable.getPlayerExpCurrentMax(m_Level)
				)
				{
					// レベルを上げる.
					m_Level++;
					count++;
				}
			}

			return count;
		}

		/// <summary>
		/// 経験値ゲージ.
		/// </summary>
		public float ExpRatio
		{
			get
			{
				if(m_Level < ExpTable.PlayerLevelMax)
				{
					// The bar fills across the current level's span. With thresholds of 100 for
					// level 3 and 150 for level 4, a level-4 player with 125 experience gets (125
					// - 100) / (150 - 100) = 0.5. At maximum level the result is a full bar of 1.
					int min = (m_Level <= 1) ? 0 : ExpTable.getPlayerExpCurrentMax(m_Level - 1);
					int max = ExpTable.getPlayerExpCurrentMax(m_Level);
					return (float)(m_Exp - min) / (max - min);
				}
				
				return 1f;
			}
		}

		/// くノ一リスト.
		/// <returns>くノ一リスト</returns>
		public List<cKunoichi> KunoichiList { get { return m_KunoichiList; } }
		
		/// 侍リスト.
		/// <returns>侍リスト</returns>
		public List<cSamurai> SamuraiList { get { return m_SamuraiList; } }
		
		/// 装備リスト.
		/// <returns>装備リスト</returns>
		public List<cWeapon> WeaponList { get { return m_WeaponList; } }
		
		/// くノ一専用装備リスト.
		/// <returns>くノ一専用装備リスト</returns>
		public List<cWeapon> KunoichiWeaponList { get { return m_KunoichiWeaponList; } }
		
		/// フレンドリスト.
		/// <returns>フレンドリスト</returns>
		public cFriendList FriendList { get { return m_FriendList; } }
		
		/// <summary>
		/// パラメータテーブル参照.
		/// </summary>
		/// <returns>パラメータテーブル参照</returns>
		private static cExpTable ExpTable
		{
			// Looked up again on every access, so a static member needs no instance state.
			get { return cGameManager.GetInstance().ParamManager.ExpTable; }
		}

		/// クエストフレンド操作.
		public cFriend QuestFriend { get { return m_QuestFriend; } set { m_QuestFriend = value; } }

		/// くノ一操作.
		public cKunoichi Kunoichi
		{
			get { return m_Kunoichi; }
			set
			{ 
				m_Kunoichi = value;
				// Setting the kunoichi also switches the home BGM right away.
				cSceneControllerHomeMain.ChangeKunoichiBgm();
			}
		}
		
		/// 侍売却回数操作.
		public uint SamuraiUsedCount { get { return m_SamuraiUsedCount; } }

		/// <summary>
		/// 侍情報更新.
		/// </summary>
		/// <param name="samurais">侍情報</param>
		public void updateSamurais(Samurai.Network.cSamuraiParam[] samurais)
		{
			if(samurais == null)
			{
				return;
			}
			
			foreach(Samurai.Network.cSamuraiParam param in samurais)
			{
				// Updates existing samurai matched by serial. Serials that are not owned are
				// ignored and nothing is added or removed.
				int i = m_SamuraiList.FindIndex(x=>(x.Serial == param.Serial));
				
				if(i >= 0)
				{
					m_SamuraiList[i].update(param);
				}
			}
		}

		public void Continue()
		{
			// Expects Kunoichi to be set, because it restores the kunoichi's life to full straight
			// after resetting the current deck for a continue.
			Deck.initializeParamForContinue();
			Deck.addContinueMp();
			Kunoichi.Life = Kunoichi.LifeMax;
		}

		/// 魂力で分割した所持侍を取得する.
		public List<cSamurai> GetMaterialSubdivisionSamuraiList()
		{
			var list = new List<cSamurai>();

			foreach(var item in SamuraiList)
			{
				// Non-material samurai and stacks of up to 999 pass through unchanged. Larger
				// stacks become copies of at most 999 each. For example, a count of 2500 yields
				// 999, 999 and 502.
				if(!item.HasMatrial || item.Count <= MaterialSubdivision)
				{
					list.Add(item);
				}
				else
				{
					var itemCount = item.Count;
					while(itemCount > 0)
					{
						// The new copies carry the split counts, while the original entries in
						// SamuraiList keep their full count.
						var newItem = new cSamurai(item, false, false);
						newItem.Count = Math.Min(itemCount, MaterialSubdivision);
						itemCount -= MaterialSubdivision;
						list.Add(newItem);
					}
				}
			}

			return list;
		}

		public List<cWeapon> GetMaterialSubdivisionWeaponList()
		{
			var list = new List<cWeapon>();
			
			foreach(var item in WeaponList)
			{
				// No001 weapons are left out of the list entirely. They normally sit in
				// KunoichiWeaponList, but any that reach m_WeaponList are still excluded here.
				if(item.Data.CharacterType==eCharacterType.No001)
				{
					// 武器処理 くノ一専用装備は素材にはしない
				}else if(!item.Data.IsMaterial || item.Count <= MaterialSubdivision)
				{
					list.Add(item);
				}
				else
				{
					var itemCount = item.Count;
					while(itemCount > 0)
					{
						var newItem = new cWeapon(item);
						newItem.Count = Math.Min(itemCount, MaterialSubdivision);
						itemCount -= MaterialSubdivision;
						list.Add(newItem);
					}
				}
			}
			
			return list;
		}

		/// 魂力化しない装備の数.
		public int NormalWeaponCount
		{
			get
			{
				// Counts entries that are not material. This is the number FreeWeaponSlotCount
				// compares with the slot cap.
				return m_WeaponList.Count((v)=>!v.Data.IsMaterial);
			}
		}
		
		/// 手持ち数.
		/// <param name="item">Item.</param>
		public int GetHaveCount(cItem item)
		{
			return GetHaveCount(item.Category, item.ID);
		}


		/// 手持ち数.
		/// <param name="category">Category.</param>
		/// <param name="id">Identifier.</param>
		public int GetHaveCount(eItemCategory category, uint id)
		{
			int count = 0;
			cSamurai[] samurais;
			cWeaponData weaponData;
			
			switch(category)
			{
			case eItemCategory.Samurai:
				// Owned samurai are counted by summing Count across all entries with the ID.
				samurais = findSamurais((eSamurai)id);
				count = samurais.Sum((x) => x.Count);
				break;
				
			case eItemCategory.Weapon:
				weaponData = ParamManager.getWeaponData((eWeapon)id);
				// No001 weapons count one per entry in the kunoichi list. No002 weapons sum Count
				// in the main list. Any other character type returns 0.
				if(weaponData.CharacterType==eCharacterType.No001)
				{
					// くノ一専用装備
					count = KunoichiWeaponList.Count((x) => ((uint)x.ID == id));
				}else if(weaponData.CharacterType == eCharacterType.No002)
				{
					count = WeaponList.Where((x) => ((uint)x.ID == id)).Sum((x) => x.Count);
				}
				break;

			// ここから副産物.
			case eItemCategory.Medal: return ParamManager.Player.Medal;
			// These currency branches read the player held by ParamManager, not this instance's
			// fields.
			case eItemCategory.Money: return ParamManager.Player.Money;
			case eItemCategory.Gem: return ParamManager.Player.Gem;
			case eItemCategory.Point: return ParamManager.Player.GachaPoint;
			case eItemCategory.SoulCoin: return ParamManager.Player.SoulCoin;
			case eItemCategory.SkillCoin: return ParamManager.Player.SkillCoin;
				//管轄外↓↓↓↓↓↓↓↓
			case eItemCategory.KunoichiSkin:
				// A skin counts as 1 if it is owned, whatever its stored count.
				return (m_KunoichiSkinList.Find(x => x.ID == id) != null) ? 1 : 0;
                //↑↑↑↑↑↑↑↑↑
			// ここまで副産物.

			default :
				// Every other category is looked up in the general item list, and a missing item
				// counts as 0.
				cItem item = ItemList.find(category, id);
				count = (item != null) ? item.Count : 0;
				break;
			}
			
			return count;
		}

		/// <summary>
		/// ゲーム終了時点のDeckをchara選択画面で表示するために保存
		/// </summary>
		public void saveQuestCurrentDeck()
		{
			m_QuestCurrentDeckNo = m_CurrentDeckNo;
			// This key is read back by loadQuestCurrentDeck, with 0 when it is absent.
			PlayerPrefs.SetInt("PLAYER_QUEST_CURRENT_DECK" , m_QuestCurrentDeckNo);
		}

		/// <summary>
		/// ゲーム終了時点のDeckをchara選択画面で表示するために復元
		/// </summary>
		public void loadQuestCurrentDeck()
		{
			int deck = PlayerPrefs.GetInt("PLAYER_QUEST_CURRENT_DECK" , 0);
			// The stored value goes through setCurrentDeck, so a number outside 0 to DeckMax - 1
			// is ignored.
			setCurrentDeck(deck);
		}


		/// <summary>
		/// カテゴリー別所有量を取得する.
		/// </summary>
		/// <value>The item count.</value>
		public int getItemCount( eItemCategory category, uint id )
		{
			// Samurai with a feed type and material weapons are counted through the merged entry
			// with the fixed material serial. Runes are counted per owned rune. Everything else,
			// including non-material samurai and weapons, falls through to the item list.
			if( category == eItemCategory.Samurai )
			{
				cSamuraiData data = ParamManager.getSamuraiData( (eSamurai)id );
				
				if( data != null )
				{
					if( data.FeedType != eFeedType.None )
					{
						// Material samurai are counted through their fixed material serial.
						// Samurai with feed type None fall through to the item list instead.
						return SamuraiList.Where(x=>x.Serial == (id+cSamurai.MatrialSirialBase) ).Sum(x=>x.Count);
					}
				}
			}
			else if( category == eItemCategory.Weapon )
			{
				cWeaponData data = ParamManager.getWeaponData( (eWeapon)id );
				
				if( data != null)
				{
					if( data.IsMaterial )
					{
						return WeaponList.Where(x=>x.Serial == (id+cWeapon.MatrialSirialBase) ).Sum(x=>x.Count);
					}
				}
			}else if( category == eItemCategory.Rune){
				return getRuneList().Where(x=>x.ID==id).Count();
			}

			cItem item = ItemList.find( category, id );

			return (item != null) ? item.Count : 0;
		}
		
		/// 使われているデッキ一覧.
		/// <returns>使われているデッキ一覧.</returns>
		private List<cDeck> m_GetDecks_ls = new List<cDeck>();
		/// <summary>
		/// The list is cleared and refilled on every call, and ToArray returns a new array that
		/// callers may keep. Order: the 10 quest decks, the PvP attack decks, the PvP defence
		/// decks, then the tower decks.
		/// </summary>
		public cDeck[] GetDecks()
		{
			List<cDeck> ls = m_GetDecks_ls;
			ls.Clear();
			ls.AddRange(m_Deck);
			ls.AddRange(m_PvpAttackDeck);
			ls.AddRange(m_PvpDefenceDeck);
			ls.AddRange(m_TowerMember.Deck);
			
			return ls.ToArray();
		}

		/// <summary>
		/// ルーンリスト取得.
		/// </summary>
		/// <returns>ルーンリスト</returns>
		public List<cRune> getRuneList(){
			return m_RuneList;
		}
		
		public void addRune(cRune obj)
		{
			m_RuneList.Add(obj);
		}
		
		/// <summary>
		/// ルーンを削除.
		/// </summary>
		/// <param name="obj">ルーン</param>
		public void removeRune(cRune obj)
		{
			// An equipped rune is not removed.
			if(!obj.Equip)
			{
				m_RuneList.Remove(obj);
			}
		}

		/// スパ状況へのアクセス.
		public cFacilitySpa.cSpaState SpaState { get { return m_SpaState; } }

		#region プレイヤーパラメータ取得
		/// 最大HP取得.
		/// <returns>最大HP</returns>
		public int HPMax
		{
			get
			{
				// Calculated lazily when the value is 0. clearPlayerStatus resets it to 0, so the
				// next read after a clear recalculates from the current deck.
				if( m_HPMax == 0 )
				{
					calcHPMax();
				}
				return m_HPMax;
			}
		}

		/// <summary>
		/// Takes the first six slots of the current deck, adds their HPMax, and divides by 4 with
		/// no buff rate. It adds to m_HPMax, which is 0 whenever this is reached through the HPMax
		/// getter.
		/// </summary>
		private void calcHPMax()
		{
			// メインデッキのみ.
			for(int i=0;i<6;i++)
			{
				cSamurai samurai = Deck.getSamurai(i);
				if(samurai==null)continue;
				m_HPMax += samurai.HPMax;
			}
			// Integer division, so six samurai with 100 HP each give 600 / 4 = 150.
			m_HPMax /= 4;
		}

		/// HP取得.
		/// <returns>HP</returns>
		public int HP { get { return m_HP; } set { m_HP = value; } }

		/// 攻撃力取得.
		/// <returns>攻撃力</returns>
		public int Atk { get { return m_Atk; } }

		/// 防御力取得.
		/// <returns>防御力</returns>
		public int Def { get { return m_Def; } }

		/// 魔力取得.
		/// <returns>魔力</returns>
		public int MAtk { get { return m_MAtk; } }

		/// 魔防御力取得.
		/// <returns>魔防御力</returns>
		public int MDef { get { return m_MDef; } }

		/// 速さ取得.
		/// <returns>速さ</returns>
		public int Agi { get { return m_Agi; } }
		
		/// 運取得.
		/// <returns>運</returns>
		public int Luck { get { return m_Luck; } }

		/// 信仰心取得.
		/// <returns>信仰心</returns>
		public int Faith { get { return m_Faith; } }

		/// 忍法才能取得.
		/// <returns>忍法才能</returns>
		public int Care { get { return m_Care; } }

		/// ボス殺し取得.
		/// <returns>ボス殺し</returns>
		public int Sp_Atk { get { return m_Sp_Atk; } }

		/// ボス防御取得.
		/// <returns>ボス防御</returns>
		public int Sp_Def { get { return m_Sp_Def; } }

		/// ボス魔殺し取得.
		/// <returns>ボス魔殺し</returns>
		public int Sp_MAtk { get { return m_Sp_MAtk; } }

		/// ボス魔防御取得.
		/// <returns>ボス魔防御</returns>
		public int Sp_MDef { get { return m_Sp_MDef; } }

		/// 有効数値変換済み ボス殺し取得.
		/// <returns>ボス殺し</returns>
		public int Sp_Atk_Disp { get { return Sp_Atk / DeckMax; } }

		/// 有効数値変換済み ボス防御取得.
		/// <returns>ボス防御</returns>
		public int Sp_Def_Disp { get { return Sp_Def / DeckMax; } }

		/// 有効数値変換済み ボス魔殺し取得.
		/// <returns>ボス魔殺し</returns>
		public int Sp_MAtk_Disp { get { return Sp_MAtk / DeckMax; } }

		/// 有効数値変換済み ボス魔防御取得.
		/// <returns>ボス魔防御</returns>
		public int Sp_MDef_Disp { get { return Sp_MDef / DeckMax; } }

		/// 総戦闘力取得.
		/// <returns>総戦闘力</returns>
		public int Potential { get { return m_Potential; } }

		/// 侍パーティ運取得.
		/// <returns>侍パーティ運</returns>
		public int SamuraiLuck
		{
			// Reads the first entry of the owned samurai list, not a deck slot, and gives 0 when
			// the list is empty.
			get 
			{
				int luck = 0;
				if(getSamurai(0) != null)
				{
					luck = getSamurai(0).SamuraiLuck;
				}
				return luck;
			}
		}

		#endregion

		public cFriend RequestableQuestFriend
		{
			get
			{
				// Returns the quest friend only when friend slots are free, the friend can be
				// requested, the friend is a guest, and no request is already pending. In every
				// other case it returns null.
				if ( m_FriendList.Count < FriendSlotCount && QuestFriend != null )
				{
					if ( !m_FriendList.checkRequestable(QuestFriend.ID) )
					{
						return null;
					}
					
					if ( QuestFriend.Guest && !QuestFriend.Requesting )
					{
						return QuestFriend;
					}
				}
				return null;
			}
		}

		public IEnumerator sync()
		{
			// Meant to run as a coroutine. It yields once per frame until the request finishes,
			// then passes the response's player parameters to update.
			cApiPlayerParamGetRequest api = new cApiPlayerParamGetRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api, false);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiPlayerParamGetResponse res = (cApiPlayerParamGetResponse)req.getResponseData();
			update(res.param);
		}

		public bool update(cPlayerParam param)
		{
			// Replaces nearly all player state with the server snapshot. Weapons must be built
			// before samurai so each samurai can find its weapon. Samurai must be built before
			// decks because decks refer to them by serial.
			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;

			//PlayerData用の無き情報を更新.
			cSamuraiData.InitGotFlag();

			// 所持不可能テーブル.
			System.Collections.ArrayList bbn = new System.Collections.ArrayList();
			// 新規フラグの評価.
			bool inviteFlag = (m_InviteCode == 0);

			// Plain values are copied straight from the server without going through the clamping
			// setters.
			m_ID = param.ID;
			m_InviteCode = param.InviteCode;
			m_Name = param.Name;
			m_Comment = param.Comment;
			m_Level = param.Level;
			m_Exp = (int)param.Exp;
			m_Money = (int)param.Money;
			m_Medal = (int)param.Medal;
			m_FreeGem = (int)param.GemFree;
			m_PaidGem = (int)param.GemPaid;
			m_SamuraiSlotCount = param.SamuraiSlots;
			m_WeaponSlotCount = param.WeaponSlots;
			m_GachaPoint = (int)param.GachaPoint;
			m_PresentCount = param.PresentCount;
			m_MultiPlayContinueItem = (int)param.MultiContinueItem;
			m_SoulCoin = (int)param.SoulCoin;
			m_SkillCoin = (int)param.SkillCoin;
			m_ApBase = m_Ap = (int)param.Ap;
			m_ApBaseTime = new cTime(param.ApAt);

			// The AP base value and its timestamp are reset together, so cure regenerates from the
			// server's AP and time.
			RuneMax = param.RuneMax;
			
			// 侍、装備を一度すべて削除する

			// 所持不可能テーブルに加える.
			foreach( var weapons in m_WeaponList ) { if( weapons.IsNewSerial ) { bbn.Add(weapons.Serial); } }
			// Before the weapons are cleared, serials flagged as new are saved. A rebuilt weapon
			// with the same serial keeps the flag, while all other rebuilt weapons start without
			// it.
			m_WeaponList.Clear();
			m_KunoichiWeaponList.Clear();
			foreach(cWeaponParam weapon in param.WeaponList)
			{
				cWeapon item = new cWeapon(weapon);
				item.IsNewSerial = bbn.Contains(weapon.Serial);
				// Material merging is turned off here because the merge runs once after samurai
				// are loaded, together with the server item list.
				addWeapon(item, false);
			}

			// Runes are replaced entirely. None of their earlier client-side state is carried
			// over.
			m_RuneList.Clear();
			foreach (cRuneParam ru in param.Runes)
			{
				m_RuneList.Add (new cRune (ru));
			}

			m_KunoichiList.Clear();
			foreach(cKunoichiParam kunoichi in param.KunoichiList)
			{
				addKunoichi(new cKunoichi(kunoichi));
			}
			
			// Intimacy and its limit apply only to kunoichi in the list just rebuilt, so kunoichi
			// must be loaded first.
			foreach(cIntimateParam intimacy in param.IntimateList)
			{
				addKunoichiIntimate(intimacy);
				addKunoichiIntimateLimit(intimacy);
			}
			
			bbn.Clear();

			// 所持不可能テーブルに加える.
			foreach( var samurai in m_SamuraiList ) { if( samurai.IsNewSerial ) { bbn.Add(samurai.Serial); } }
			// Samurai keep their new flags by serial in the same way weapons do.
			m_SamuraiList.Clear();
			foreach(Samurai.Network.cSamuraiParam sp in param.SamuraiList)
			{
				cSamurai item = new cSamurai(sp);
				item.IsNewSerial = bbn.Contains(sp.Serial);
				addSamurai(item, false);
				
				// Looks up the weapon among the weapons just built. A serial of 0 or an unknown
				// serial leaves the samurai without a weapon.
				cWeapon weapon = findWeapon(sp.Weapon);
				if(weapon != null)
				{
					item.setWeapon(weapon);
				}
			}
            bbn.Clear();

            // Material counts that the server sends as items are merged here into the samurai and
            // weapon lists.
            updateSamuraiMaterial(param.ItemList);
            updateWeaponMaterial(param.ItemList);

			// Becomes null if the server's kunoichi ID is not in the owned list.
			m_Kunoichi = findKunoichi((eKunoichi)param.Kunoichi);
			
			m_ItemList.clear();
            //管轄外↓↓↓↓↓↓↓↓↓
			m_KunoichiSkinList.Clear();
            //↑↑↑↑↑↑↑↑↑↑
			if(param.ItemList != null)
			{
				// Kunoichi skins go into their own list. Every other item goes into the general
				// list.
				foreach(cItemParam itemParam in param.ItemList)
				{
					cItem item = new cItem((eItemCategory)itemParam.Category, itemParam.ID, (int)itemParam.Count);
					//管轄外↓↓↓↓↓↓↓
                    if (item.Category == eItemCategory.KunoichiSkin)
                    {
                        //くノ一スキン用のlistに追加
                        m_KunoichiSkinList.Add(item);
                    }
                    else
                    {
                        //↑↑↑↑↑↑↑↑↑
                        m_ItemList.add(item);
                        //管轄外↓↓↓↓↓↓
                    }
                    //↑↑↑↑↑↑↑↑↑
				}
			}
			
			m_EventItemList.clear();
			if(param.EventItemList != null)
			{
				foreach(cItemParam itemParam in param.EventItemList)
				{
					cItem item = new cItem((eItemCategory)itemParam.Category, itemParam.ID, (int)itemParam.Count);
					m_EventItemList.add(item);
				}
			}

			// Only the number of friends is set here. The friend entries themselves are not part
			// of this snapshot.
			m_FriendList.setCount((int)param.Friends);
			m_SamuraiUsedCount = param.UsedCount;

			// デッキ、デッキ値はテーブルに含まれないので.
			// リンク後にまとめて再計算する.（侍を先に更新してください）.
			int idx = 0;
			// Each server deck fills slots in order: main members first, then subs, with the slot
			// index carried on between them. Serials that match no samurai place null.
			foreach (var data in param.Deck)
			{
				cDeck deck = m_Deck[idx];
				deck.clear();
				int i = 0;
				foreach (var bp in data.Samurai)
				{
					deck.setSamurai(i++, findSamurai(bp));
				}

				foreach (var sub in data.Sub)
				{
					deck.setSamurai(i++, findSamurai(sub));
				}

				++idx;
			}
			// After a sync, deck 0 is always current, and PlayerPrefs is not written.
			setCurrentDeck(0, true);

			// 対人戦用のデッキ.
			idx = 0;
			// The PvP decks are filled with the same main-then-sub order.
			foreach (var data in param.PvPAttackDeck)
			{
				cDeck deck = m_PvpAttackDeck[idx++];
				deck.clear();
				int i = 0;
				foreach (var bp in data.Samurai)
				{
					deck.setSamurai(i++, findSamurai(bp));
				}

				foreach (var sub in data.Sub)
				{
					deck.setSamurai(i++, findSamurai(sub));
				}
			}
			
			idx = 0;
			foreach (var data in param.PvPDefenceDeck)
			{
				cDeck deck = m_PvpDefenceDeck[idx++];
				deck.clear();
				int i = 0;
				foreach (var bp in data.Samurai)
				{
					deck.setSamurai(i++, findSamurai(bp));
				}

				foreach (var sub in data.Sub)
				{
					deck.setSamurai(i++, findSamurai(sub));
				}
			}

			//もろもろ.
			m_MobileItemList.Initialize();
			idx = 0;
			// Mobile items are stored by their position in the server list.
			foreach (var itemParam in param.MobileItemList)
			{
				eMobileItem itemId = (eMobileItem)itemParam.ID;
				m_MobileItemList.set(idx, itemId, (int)itemParam.Count);
				++idx;
			}
			
			// 各施設.
			foreach (cFacilityParam facilityParam in param.FacilityList)
			{
				// Facility IDs unknown to the param manager are skipped.
				cFacilityBase facility = paramManager.getFacility((eFacility)facilityParam.ID);
				if (facility != null)
				{
					facility.Level = (int)facilityParam.Level;
					facility.Amount = (int)facilityParam.Amount;
				}
			}
			
			// Active missions are handed straight to the mission manager.
			paramManager.Mission.SetActiveMission(param.MissionList);
			
			// 有効なIDを発行できたら通常版のセーブするようにしておく.
			PlayerPrefs.SetInt(PlayerIDKey, (int)m_ID);
			// 新種.
			PlayerPrefs.SetString(PlayerIDKey + "_STRING", m_ID.ToString());
			
			// Tower decks are marked unsynced, and members are applied only when the tower status
			// check passes.
			m_TowerMember.AreDecksSynced = false;
			if(cTower.CheckAndClearStatus())
			{
				m_TowerMember.SyncMembers(param.TowerSamuraiList);
			}

			// 引き継ぎの場合のみ通知.
			if (inviteFlag && (m_InviteCode != 0))
			{
				// Growthpush SetTag
				var gp = GrowthPush.GetInstance();
				if(gp != null)
				{
					gp.SetTag("customid", m_InviteCode.ToString());
				}
			}

			//スパ中かどうか.
			if (param.Spa.Length > 0 && param.Spa [0].KunoichiId != 0) {
				// Spa state is taken only from the first entry, and only when its kunoichi ID is
				// not 0. Otherwise the spa state is cleared.
				cSpaParam spaParam = param.Spa [0];
				m_SpaState.Kunoichi = findKunoichi ((eKunoichi)spaParam.KunoichiId);
				m_SpaState.Samurai = (eSamurai)spaParam.UniqueId;
				m_SpaState.StartAt = new cTime (spaParam.StartAt);
			} else {
				m_SpaState.Clear ();
			}

			//殲滅作戦の生贄とのペアリングにQuestFlagのデータ群が不可欠なのでこのタイミングで同期かける
			//クエストクリアフラグを通信.
			cGameManager.StartCoroutine( paramManager.QuestTable.syncQuestFlag(eQuestGenre.Chara) );
			// Returns true once every step has run. The quest flag sync started just above goes on
			// running as a coroutine after this returns.
			return true;
		}

		/// <summary>
		/// くノ一の心情を更新.
		/// </summary>
		public void cureAllKunoichi()
		{
			// Calls cure on every owned kunoichi.
			foreach(var item in m_KunoichiList)
			{
				item.cure();
			}
		}

		/// <summary>
		/// Clears the new flag on every weapon and samurai, so the next update keeps no flags from
		/// earlier.
		/// </summary>
		public void clearNewSerial()
		{
			// Serialフラグの解除.
			foreach (var item in m_WeaponList)
			{
				if(item.IsNewSerial) {
					item.IsNewSerial = false;
				}
			}
			foreach (var item in m_SamuraiList)
			{
				if(item.IsNewSerial) {
					item.IsNewSerial = false;
				}
			}
		}

		/// <summary>
		/// プレイヤーステータス計算.
		/// </summary>
		public void calcPlayerStatus(ArrayList BattleStatus = null)
		{
			// 一度プレイヤーステータスをクリアする.
			clearPlayerStatus();

			// Adds each stat over the first six slots of the current deck and skips empty slots.
			// The reset above means nothing carries over from an earlier calculation.
			for(int i = 0;i < 6;i++)
			{
				cSamurai samurai = Deck.getSamurai(i);
				if(samurai == null)continue;

				m_HPMax += samurai.HPMax;

				m_Atk += samurai.Atk;

				// 防御力.
				m_Def += samurai.Def;

				// 魔力.
				m_MAtk += samurai.MAtk;

				// 魔防御.
				m_MDef += samurai.MDef;

				// 速さ.
				m_Agi += samurai.Agi;

				// 運.
				m_Luck += samurai.Luck;

				// 信仰心.
				m_Faith += samurai.Faith;

				// 忍法才能.
				m_Care += samurai.Care;

				// ボス殺し.
				m_Sp_Atk += samurai.Sp_Atk;

				// ボス防御.
				m_Sp_Def += samurai.Sp_Def;

				// ボス魔殺し.
				m_Sp_MAtk += samurai.Sp_MAtk;

				// ボス魔防御.
				m_Sp_MDef += samurai.Sp_MDef;
			}

			// Each total is divided by 4 with integer division before buffs are applied.
			m_HPMax /= 4;

			// 攻撃力.
			m_Atk /= 4;

			// 防御力.
			m_Def /= 4;

			// 魔力.
			m_MAtk /= 4;

			// 魔防御.
			m_MDef /= 4;

			// 速さ.
			m_Agi /= 4;

			// 運.
			m_Luck /= 4;

			// 信仰心.
			m_Faith /= 4;

			// 忍法才能.
			m_Care /= 4;

			// ボス殺し.
			m_Sp_Atk /= 4;

			// ボス防御.
			m_Sp_Def /= 4;

			// ボス魔殺し.
			m_Sp_MAtk /= 4;

			// ボス魔防御.
			m_Sp_MDef /= 4;

			// Each stat is scaled by its buff rate and truncated. For example, six samurai with
			// Atk 100 give 600 / 4 = 150, and a rate of 1.2 gives 180. Potential is the sum of all
			// thirteen buffed values, and HP is refilled to HPMax.
			m_HPMax = (int)( m_HPMax * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Hp  ,BattleStatus,1f,false) );
			m_Atk       = (int)( m_Atk       * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Atk ,BattleStatus,1f,false) );
			m_Def       = (int)( m_Def       * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Def ,BattleStatus,1f,false) );
			m_MAtk      = (int)( m_MAtk      * cBattleActor.getBattleStatusBuffRate(eBattleParameter.MAtk,BattleStatus,1f,false) );
			m_MDef      = (int)( m_MDef      * cBattleActor.getBattleStatusBuffRate(eBattleParameter.MDef,BattleStatus,1f,false) );
			m_Agi       = (int)( m_Agi       * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Agi ,BattleStatus,1f,false) );
			m_Luck      = (int)( m_Luck      * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Luck,BattleStatus,1f,false) );
			m_Faith     = (int)( m_Faith     * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Faith,BattleStatus,1f,false) );
			m_Care      = (int)( m_Care      * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Care,BattleStatus,1f,false) );
			m_Sp_Atk    = (int)( m_Sp_Atk    * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_Atk,BattleStatus,1f,false) );
			m_Sp_Def    = (int)( m_Sp_Def    * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_Def,BattleStatus,1f,false) );
			m_Sp_MAtk   = (int)( m_Sp_MAtk   * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_MAtk,BattleStatus,1f,false) );
			m_Sp_MDef   = (int)( m_Sp_MDef   * cBattleActor.getBattleStatusBuffRate(eBattleParameter.Sp_MDef,BattleStatus,1f,false) );
			// 総戦闘力.
			m_Potential = m_HPMax + m_Atk + m_Def + m_MAtk + m_MDef + m_Agi + m_Luck + m_Faith
                        + m_Care + m_Sp_Atk + m_Sp_Def + m_Sp_MAtk + m_Sp_MDef;
            // 回復.
			m_HP = m_HPMax;
			// Builds one comma-separated line with the final values and writes it with Debug.Log.
			string param = "";
			param += string.Format("m_ID:{0},", m_ID);
			param += string.Format("m_Name:{0},", m_Name);
			param += string.Format("m_Potential:{0},", m_Potential);
			param += string.Format("m_HPMax:{0},", m_HPMax);
			param += string.Format("m_Atk:{0},", m_Atk);
			param += string.Format("m_Def:{0},", m_Def);
			param += string.Format("m_MAtk:{0},", m_MAtk);
			param += string.Format("m_MDef:{0},", m_MDef);
			param += string.Format("m_Agi:{0},", m_Agi);
			param += string.Format("m_Luck:{0},", m_Luck);
			param += string.Format("m_Faith:{0},", m_Faith);
			param += string.Format("m_Care:{0},", m_Care);
			param += string.Format("m_Sp_Atk:{0},", m_Sp_Atk);
			param += string.Format("m_Sp_Def:{0},", m_Sp_Def);
			param += string.Format("m_Sp_MAtk:{0},", m_Sp_MAtk);
			param += string.Format("m_Sp_MDef:{0},", m_Sp_MDef);
			param += string.Format("SamuraiLuck:{0},", SamuraiLuck);
			param += string.Format("ContinueItem:{0}.", m_MultiPlayContinueItem);
			Debug.Log(param);
		}
		
		/// <summary>
		/// プレイヤーステータスクリア.
		/// </summary>
		private void clearPlayerStatus()
		{
			// Also zeroes HP and Potential. Because m_HPMax is zeroed too, the HPMax getter
			// recalculates it on its next read.
			m_HP = m_HPMax = m_Atk = m_Def = m_MAtk = m_MDef = m_Agi = m_Luck = m_Faith = m_Care = 
				       m_Sp_Atk = m_Sp_Def = m_Sp_MAtk = m_Sp_MDef  = m_Potential = 0;
		}

		/// <summary>
		/// 経験値レベルチェック.
		/// </summary>
		/// <param name="exp">増減値</param>
		/// <returns>レベル</returns>
		public int checkExp(int exp)
		{
			// Works like addExp on a local copy and returns the level the gain would lead to,
			// without changing experience or level.
			int level = m_Level;
			if(level < ExpTable.PlayerLevelMax)
			{
				exp+= m_Exp;
				if(exp > ExpTable.PlayerExpMax) {
					exp = ExpTable.PlayerExpMax;
				}
				
				while(level < ExpTable.PlayerLevelMax &&
				      exp >= ExpTable.getPlayerExpCurrentMax(level)
				) {
					// レベルを上げる.
					level++;
				}
			}
			return level;
		}

		private cGameParamManager ParamManager
		{
			get {
				if(m_ParamManager == null)
				{
					m_ParamManager = cGameManager.GetInstance().ParamManager;
				}
				return m_ParamManager;
			}
		}

		/// 現在のApを更新する.
		public int cure()
		{
			// Returns how many seconds remain until the next AP point. It returns 0 when AP is
			// already full or becomes full, leaving stored AP above ApMax as it is.
			int retSec = 0;
			if(Ap < ApMax)
			{
				cTime nevTime = ParamManager.GameServer.Time;
				var diff = nevTime.diff(m_ApBaseTime);
				// AP is worked out from the base value rather than added step by step, so repeated
				// calls do not count the same time twice. For example, a base of 10, 300 seconds
				// per point and 700 seconds elapsed give 12 AP and 300 - 100 = 200 seconds left.
				int diffSec = (int)diff.TotalSeconds;

				// Update Ap
				m_Ap = m_ApBase + diffSec / ParamManager.ApRecoverSec;
				if(Ap < ApMax) {
					// The remainder of the elapsed time is progress toward the next point, and the
					// rest of the interval is what is still to wait.
					retSec = (ParamManager.ApRecoverSec - diffSec % ParamManager.ApRecoverSec);
				}
				else
				{
					// The stored base and time are kept, so regeneration is still measured from
					// the last base moment.
					m_Ap = ApMax;
				}
			}
			return retSec;
		}

		/// Ap設定(NOSAVE).
		public void setAp(int Ap)
		{
			// The value is capped at ApLimit and becomes the new base, timed from the current
			// server time.
			m_Ap = (Ap <= ParamManager.ApLimit) ? Ap : ParamManager.ApLimit;
			m_ApBase = m_Ap;
			m_ApBaseTime = new cTime(ParamManager.GameServer.Time);
		}
		
		/// Ap設定(NOSAVE).
		public void setAp(int Ap, string At)
		{
			m_Ap = (Ap <= ParamManager.ApLimit) ? Ap : ParamManager.ApLimit;
			m_ApBase = m_Ap;
			// Same as the overload above, but the base time comes from the given time string
			// instead of the server clock.
			m_ApBaseTime = new cTime(At);
		}

		/// <summary>
		/// The AP maximum and deck cost both come from the experience table for the current level.
		/// </summary>
		public int ApMax { get { return ExpTable.getPlayerApMax(m_Level); } }
		public int Ap { get { return m_Ap; } }

		public int DeckCost { get { return ExpTable.getPlayerDeckCost(m_Level); } }

		/// <summary>
		/// Setting this property resynchronises the tower members from the given serials.
		/// </summary>
		public uint[] TowerSamuraiSerials { get { return m_TowerMember.Members; } set { m_TowerMember.SyncMembers(value); } }

		/// <summary>
		/// These dictionaries are cleared and reused by the material update methods on every call
		/// instead of creating new ones each time.
		/// </summary>
		private Dictionary<eSamurai, cSamurai> m_updateSamuraiMaterial_materials = new Dictionary<eSamurai, cSamurai>();
		private Dictionary<eWeapon, cWeapon> m_updateWeaponMaterial_materials = new Dictionary<eWeapon, cWeapon>();
	}
}
