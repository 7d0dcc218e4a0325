/*
 * Keeps the tower battle roster: an ordered list of up to MemberMax samurai, each paired with a
 * stored damage value, plus DeckMax decks filled from that roster. SyncMembers must run first,
 * because it clears and rebuilds the roster and empties the decks. SyncDeck, SyncDamage and SyncMP
 * then read the roster by serial or by position. Before a battle, LoadHPMP turns stored damage and
 * tower MP into live HP and MP on each samurai. After it, SaveHPMP turns them back. Damage is
 * HPMax minus HP, except that DeadDamage marks a dead member, and a living member's HP is rebuilt
 * as at least 1.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.Network;
using UnityEngine;

namespace Samurai.App.Common {
	public class cTowerDeck {

		/// <summary>
		/// Damage value that marks a member as dead. IsDead tests for exact equality, and LoadHPMP
		/// and HP give 0 for it instead of subtracting it from HPMax.
		/// </summary>
		public const int DeadDamage = 1048576;

		// ランキング戦の最大メンバーサイズ
		public static int MemberMax = 50;

		// 最大デッキ数
		public static int DeckMax = 10;

		/// <summary>
		/// Read and written only through Lock; no other member of this class checks it.
		/// </summary>
		private bool m_Lock;

		// メンバー
		private ArrayList m_Members;

		// デッキ
		private cDeck[] m_Decks;

		// メンバーとデッキが同期済みか?
		public bool AreDecksSynced;

		// コンストラクタ
		public cTowerDeck() {

			// メンバーリストを作る
			m_Members = new ArrayList();
		}

		// ロック
		public bool Lock {
			get {
				return m_Lock;
			}
			set {
				m_Lock = value;
			}
		}

		// デッキ
		public cDeck[] Deck {
			get {
				// The decks are created on first access, so Clear, SyncMembers and LoadHPMP all
				// see DeckMax non-null entries.
				if(m_Decks == null) {

					// デッキを作る
					m_Decks = new cDeck[DeckMax];
					for (int i = 0; i < DeckMax; ++i) {
						m_Decks[i] = new cDeck();
					}
				}
				return m_Decks;
			}
		}

		// メンバー配列取得
		public uint[] Members {
			get {
				// Values come out in roster order, so index i lines up with damage[i] and mp[i] in
				// SyncDamage and SyncMP. An entry with a null samurai gives 0.
				uint[] v = new uint[m_Members.Count];
				for(int i=0; i<m_Members.Count; ++i) {
					cTowerSamurai ew = (cTowerSamurai)m_Members[i];
					v[i] = ew.Samurai != null ? ew.Samurai.Serial : 0;
				}
				return v;
			}
		}

		// メンバーのMP
		public int[] MembersMP {
			get {
				int[] v = new int[m_Members.Count];
				for(int i=0; i<m_Members.Count; ++i) {
					cTowerSamurai ew = (cTowerSamurai)m_Members[i];
					v[i] = ew.Samurai != null ? ew.Samurai.TowerMP : 0;
				}
				return v;
			}
		}

		public cTowerSamurai getMember(int index) {
			// Returns the wrapper with its Damage, while GetMember returns only the samurai. An
			// out-of-range index gives null.
			return index >= 0 && index < m_Members.Count ? (cTowerSamurai)m_Members[index] : null;
		}

		// メンバー同期
		public void SyncMembers(uint[] serials) {
			// Clear runs before the null check, so null serials leave an empty roster rather than
			// the old one.
			Clear();
			cGameManager gm = cGameManager.GetInstance();
			if(serials == null || gm == null) {
				return;
			}
			foreach(uint serial in serials) {
				// Serials the player doesn't own are skipped, and AddMember drops anything past
				// MemberMax. For example, 60 owned serials give 50 members.
				cSamurai samurai = gm.ParamManager.Player.findSamurai(serial);
				if(samurai == null) {
					continue;
				}
				AddMember(samurai);
			}
			// The decks end empty; SyncDeck refills them from the new roster.
			foreach(cDeck deck in Deck) {
				if (deck != null)
					deck.clear();
			}
		}

		// デッキ同期
		public void SyncDeck(int index, cDeckParam param) {
			if(index < 0 || index >= DeckMax) {
				return;
			}
			cDeck deck = Deck[index];
			deck.clear();
			int j = 0;
			// Main and sub serials share the counter j, so 3 main and 2 sub serials fill slots 0
			// to 4. A serial not in the roster puts null into its slot.
			foreach(uint serial in param.Samurai) {
				cSamurai samurai = FindMember(serial);
				deck.setSamurai(j++, samurai);
			}
			foreach(uint serial in param.Sub) {
				cSamurai  samurai = FindMember(serial);
				deck.setSamurai(j++, samurai);
			}
			deck.packSamurai();
		}

		// ダメージ同期
		public void SyncDamage(int[] damage) {

			// m_MembersがnullならばDeck同期等を先にするべき
			if (this.m_Members == null) return;

			// Values are paired with members by position, and only the overlap is updated. With 5
			// members and 3 values, members 3 and 4 keep their damage. A member with a null
			// samurai still uses up its value.
			int cnt = Mathf.Min(m_Members.Count, damage.Length);
			for(int i=0; i<cnt; ++i) {
				cTowerSamurai ew = (cTowerSamurai)m_Members[i];
				if(ew.Samurai != null) {
					ew.Damage = damage[i];
				}
			}
		}

		// MP同期
		public void SyncMP(int[] mp) {

			// m_MembersがnullならばDeck同期等を先にするべき
			if (this.m_Members == null) return;

			// Same positional pairing as SyncDamage. Tower MP and live MP are both set to the same
			// number.
			int cnt = Mathf.Min(m_Members.Count, mp.Length);
			for(int i=0; i<cnt; ++i) {
				cTowerSamurai ew = (cTowerSamurai)m_Members[i];
				if(ew.Samurai != null) {
					int value = mp[i];
					ew.Samurai.TowerMP = 
					ew.Samurai.MP = value;
				}
			}
		}

		// HP,全回復
		public void CureHPMP() {
			// m_MembersがnullならばDeck同期等を先にするべき
			if (this.m_Members == null) return;

			// Every member is set to full: damage 0, HP equal to HPMax, tower MP renewed through
			// cureTowerMP and then copied into live MP.
			foreach(cTowerSamurai ew in m_Members) {
				ew.Damage = 0;
				if(ew.Samurai != null) {
					ew.Samurai.HP = ew.Samurai.HPMax;
					ew.Samurai.cureTowerMP();
					ew.Samurai.MP = ew.Samurai.TowerMP;
				}
			}
		}

		// 闘技場メンバーでないサムライのMPを0にする
		public void ClearNoMembersMP() {
			// Samurai the player owns that are not in the roster get tower MP 0.
			cGameManager gm = cGameManager.GetInstance();
			if(gm == null) {
				return;
			}
			List<cSamurai> list = gm.ParamManager.Player.SamuraiList;
			foreach(cSamurai samurai in list) {
				cSamurai member = FindMember(samurai.Serial);
				if(member == null) {
					samurai.TowerMP = 0;
				}
			}
		}

		// HPとMPを闘技場デッキに反映
		public void LoadHPMP() {
			// initializeParamAtTower runs on every deck before the member HP and MP writes below,
			// so those writes come last.
			bool all = true;
			foreach(cDeck deck in Deck) {
				deck.initializeParamAtTower(all);
			}
			// m_MembersがnullならばDeck同期等を先にするべき
			if (this.m_Members == null) return;
				
			foreach(cTowerSamurai ew in m_Members) {
				if(ew.Samurai == null) {
					continue;
				}
				if(ew.IsDead) {
					ew.Samurai.HP = 0;
					continue;
				}
				// For example, HPMax 500 and Damage 120 give HP 380. Damage of 500 or more gives
				// HP 1, so only members marked dead reach 0.
				int HP = ew.Samurai.HPMax - ew.Damage;
				ew.Samurai.HP = HP > 0 ? HP : 1;
				ew.Samurai.MP = ew.Samurai.TowerMP;
			}
		}

		// 闘技場デッキのHPとMPを保存
		public void SaveHPMP() {

			// m_MembersがnullならばDeck同期等を先にするべき
			if (this.m_Members == null) return;

			foreach(cTowerSamurai ew in m_Members) {
				if(ew.Samurai != null) {
					// Reverse of LoadHPMP. HP 0 stores DeadDamage and tower MP 0. Otherwise HPMax
					// 500 with HP 380 stores damage 120, and the current MP becomes the tower MP.
					bool isDead = ew.Samurai.HP == 0;
					ew.Damage = isDead ? DeadDamage : ew.Samurai.HPMax - ew.Samurai.HP;
					ew.Samurai.TowerMP = isDead ? 0 : ew.Samurai.MP;
				}
			}
		}

		// インデックスからメンバー検索
		public cSamurai GetMember(int index) {
			if(index >= 0 && index < m_Members.Count) {
				cTowerSamurai ew = (cTowerSamurai)m_Members[index];
				return ew != null ? ew.Samurai : null;
			}
			return null;
		}

		// メンバー追加
		public void AddMember(cSamurai samurai) {
			// There is no duplicate check. If a serial is added twice, serial lookups find the
			// first copy. The new wrapper takes its damage from the samurai's current HP.
			if(samurai == null || m_Members.Count >= MemberMax) {
				return;
			}
			m_Members.Add(new cTowerSamurai(samurai));
		}

		// メンバー削除
		public void RemoveMember(cSamurai samurai) {
			if(samurai == null || m_Members.Count <= 0) {
				return;
			}
			// Removing a member shifts later members down by one, which changes the positions
			// SyncDamage and SyncMP use.
			int index = FindMemberIndex(samurai.Serial);
			if(index >= 0) {
				m_Members.RemoveAt(index);
			}
		}

		// メンバー交換
		public void SwapMember(cSamurai samurai1, cSamurai samurai2) {
			if(samurai1 == null || samurai2 == null) {
				return;
			}
			int index1 = FindMemberIndex(samurai1.Serial);
			int index2 = FindMemberIndex(samurai2.Serial);
			if(index1 < 0 || index2 < 0) {
				return;
			}
			// Whole wrappers are swapped, so each member's damage moves with it.
			System.Object temp = m_Members[index1];
			m_Members[index1] = m_Members[index2];
			m_Members[index2] = temp;
		}

		public void Clear() {
			m_Members.Clear();
			foreach(cDeck deck in Deck) {
				deck.clear();
			}
		}

		// メンバー番号取得
		public int FindMemberIndex(uint serial) {
			if(m_Members != null) {
				int index = 0;
				// The first serial match wins. Entries with a null samurai still count, so the
				// index matches the list position.
				foreach(cTowerSamurai ew in m_Members) {
					if(ew.Samurai != null && ew.Samurai.Serial == serial) {
						return index;
					}
					++index;
				}
			}
			return -1;
		}

		// メンバー検索
		public cSamurai FindMember(uint serial) {
			if(m_Members != null) {
				foreach(cTowerSamurai ew in m_Members) {
					if(ew.Samurai != null && ew.Samurai.Serial == serial) {
						return ew.Samurai;
					}
				}
			}
			return null;
		}

		// 全メンバーの体力が満タンなら真を返す
		public bool IsAllHpFull() {
			if(m_Members == null) {
				return false;
			}
			foreach(cTowerSamurai ew in m_Members) {
				// An empty roster returns true. A dead member holds DeadDamage and so counts as
				// not full.
				if(ew.Samurai != null && ew.Damage > 0) {
					return false;
				}
			}
			return true;
		}

		// メンバー情報の上書き
		public void OverrideMember(cSamurai sam) {
			if(m_Members != null) {
				foreach(cTowerSamurai ew in m_Members) {
					// Each matching entry gets the new object, which first takes over the roster's
					// tower MP. The stored damage stays as it was.
					if(ew.Samurai != null && ew.Samurai.Serial == sam.Serial) {
						sam.TowerMP = ew.Samurai.TowerMP;
						ew.Samurai = sam;
					}
				}
			}
		}

		// 闘技場メンバー
		public class cTowerSamurai {

			// サムライ
			public cSamurai Samurai;

			// ダメージ
			public int Damage;

			// コンストラクタ
			public cTowerSamurai(cSamurai sam) {
				Samurai = sam;
				if(sam != null) {
					// Same rule as SaveHPMP. A null samurai leaves damage at 0.
					Damage = sam.HP == 0 ? DeadDamage : sam.HPMax - sam.HP;
				}
			}

			// 戦闘不能か?
			public bool IsDead {
				get {
					return Damage == DeadDamage;
				}
			}

			// HP
			public int HP {
				get {
					// Matches LoadHPMP: dead or empty gives 0, otherwise at least 1.
					if(IsDead || Samurai == null) {
						return 0;
					}
					int hp = Samurai.HPMax - Damage;
					return hp > 0 ? hp : 1;
				}
			}
		}
	}
}
