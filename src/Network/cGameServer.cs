/*
 * Wraps the client's calls to the game server. Most public coroutines follow the same pattern:
 * build a cApi…Request, pass it to cNetworkManager, yield null each frame until the request is
 * done, cast the response, store its code in m_ResponseCode, and on OK mirror the change into the
 * player model and master data held by cGameParamManager. Callers run these as coroutines and read
 * ResponseCode afterwards, so every later request, including nested ones such as addNoItems or
 * setSamuraiSkill, overwrites the code an earlier step left. Private helpers (subMoney, addItem,
 * checkItem, addNoItem, addNoItems, addRewards, finishQuest) are shared by the shop, reward, quest
 * and gacha paths. Items that need server-issued data are fetched in a second request.
 * checkSyncTime clears the sync flags when the server day changes or when enough minutes pass;
 * syncTime, syncPlayer and syncOfficialInfo set them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Samurai.Network
{
    using Common = Samurai.App.Common;
    using Home = Samurai.App.Home;
    using Field = Samurai.App.Field;
    using Battle = Samurai.App.Battle;
    /**
     * ゲームサーバ。
     */
	public class cGameServer
	{
		/// <summary>
		/// Sent as the weapon serial by equipWeapon and kunoichiWeaponEquip when the weapon
		/// argument is null. A weapon object whose Serial equals this value is also handled as an
		/// unequip request rather than an equip.
		/// </summary>
		public const int RemoveWeaponEequipSerial = 0;

		/// <summary>
		/// Empty subclasses of Samurai.Network.eResponseCode, so the base type can also be reached
		/// as cGameServer.eResponseCode or cGameServer.eResCode. They add no members, and the
		/// methods here compare against eApiResponseCode, not these.
		/// </summary>
		public class eResponseCode : Samurai.Network.eResponseCode {}
		public class eResCode : Samurai.Network.eResponseCode {}

		/// <summary>
		/// Source of the player, master data, quest table, mission and tower objects that
		/// successful responses are written into. It is assigned once in the constructor and never
		/// replaced.
		/// </summary>
		Samurai.App.cGameParamManager   m_GameParamManager;
		/// <summary>
		/// Server clock. syncTime fills it from the time API, updateTime advances it locally, and
		/// checkSyncTime reads Day and MinutesFromSync from it.
		/// </summary>
		Common.cTime  m_ServerTime;
		/// <summary>
		/// Server day seen at the last day check or time sync. It stays 0 until the first one, and
		/// checkSyncTime uses that 0 to avoid flagging a login bonus on the very first check.
		/// </summary>
		int           m_Day;
		/// <summary>
		/// Set by checkSyncTime when the day rolls over after a known day. syncTime consumes it by
		/// running the sign-in request, then clears it.
		/// </summary>
		bool          m_LoginBonusCheck;
		/// <summary>
		/// The sync flags are set true by syncTime, syncPlayer and syncOfficialInfo. checkSyncTime,
		/// resume and initialize clear them so that callers know to sync again.
		/// </summary>
		bool          m_SyncTime;
		bool          m_SyncPlayerParam;
		bool          m_SyncInfo;
		/// <summary>
		/// Code of the most recent response from any method in this class. A coroutine that chains
		/// several requests leaves the code of the last one here.
		/// </summary>
		eApiResponseCode m_ResponseCode;
		/// <summary>
		/// Samurai from the last successful rarity or parts composite. The composite calls reset it
		/// to null before their request, so a failed call leaves null for getLastSamuraiComposited.
		/// </summary>
		Common.cSamurai m_LastSamurai;
		/// <summary>
		/// Gacha state. m_GachaParam comes from getGachaParam. The three item arrays are cleared at
		/// the start of execGacha and filled from its response, for the UI to read through the
		/// properties below.
		/// </summary>
		cGachaParam[] m_GachaParam;
		cItemParam[]  m_GachaItems;
		cItemParam[]  m_GachaItemsAdd;
		cItemParam[]  m_GachaItemsSet;
		/// <summary>
		/// Kunoichi skill IDs from the last composite, sale or shop call that returns them. Most of
		/// those calls reset it to null before checking the code, so a failed call leaves null.
		/// </summary>
		uint[] m_KunoichiSkill;
		/// <summary>
		/// Amount of the last addMoney call. It is overwritten, not accumulated, and sellItem
		/// resets it to 0 before checking its response.
		/// </summary>
		int m_MoneyIncome;
		/// <summary>
		/// Amount of the last addSoulCoin call. The soulChange overloads reset it to 0 before their
		/// response is checked.
		/// </summary>
		int m_SoulCoinIncome;
		/// <summary>
		/// True while a battle-end style request is in flight. endTower and retireTower clear it
		/// after their response whatever the code. endBattle clears it inside its OK branch.
		/// </summary>
		bool m_isProcessing_endBattle;

		/** コンストラクタ
		 */
		public cGameServer(Samurai.App.cGameParamManager mgr)
		{
			m_GameParamManager=mgr;
			// The clock starts as a default cTime until syncTime fills it from the server.
			m_ServerTime=new Common.cTime();
			m_isProcessing_endBattle=false;
		}

		/**
		 * 戦闘終了サーバhttpリクエスト実行中？
		 */
		public bool isProcessing_endBattle
		{
			get {
				return m_isProcessing_endBattle;
			}
		}

		/** サーバ通信有効無効？
         */
		public bool isEnable
		{ // [GameCore] サーバ通信固定
			get {
                // Always true, so checkServerDisabled always returns false and every "skip if the
                // server is disabled" guard in this class lets the request through.
                return true;
			}
		}

		/** ダミー通信有効？
		 */
        bool isDebugOffline
		{
			get {
                // Always false, so the offline branches, which fake an OK code without any
                // request, are not taken.
                return false;
			}
		}

		/**
		 * 通信結果コード
		 */
		public eApiResponseCode ResponseCode
		{
			get
            {
				return m_ResponseCode;
			}
		}

		/** サーバコネクト中？
		 */
		public bool IsConnecting
		{
			get {
				// Counts requests outstanding in cNetworkManager. That includes requests started
				// elsewhere, not only those started by this class.
				return cNetworkManager.GetInstance().RequestCount > 0;
			}
		}

		/** タイム更新
		 */
		void updateTime()
		{
			// Moves the local copy of the server clock forward by calling its own update.
			m_ServerTime.update();
		}

		/** サーバータイム取得
		 */
		public Common.cTime Time
		{
			get {
				// Every read advances the clock first, then returns the same shared instance. A
				// caller that keeps the reference therefore sees later advances too.
				updateTime();
				return m_ServerTime;
			}
		}
		/**
		 * プレイヤー情報を更新しているかを取得
		 */
		public bool checkSyncPlayer()
		{
			return m_SyncPlayerParam;
		}

		/** 初期化
		 */
		public void initialize()
		{
			// Clears only the player-sync flag, so the next checkSyncPlayer returns false and
			// prompts a fresh syncPlayer.
			m_SyncPlayerParam=false;
		}

		/** クエスト説明書に必要な情報を更新しているかを取得
		 */
		public bool checkSyncQuestFlag()
		{
			// Always false, so any caller that polls this will request quest flags again.
			return false;
		}

		/** 再開
		 */
		public void resume()
		{
			// Forces the next checkSyncTime to return false, so the caller runs syncTime after the
			// app resumes.
			m_SyncTime=false;
		}

		/** 時間を定めた間隔で取得しているかを取得
		 */
		public bool checkSyncTime()
		{
			// Advances the clock, then decides which caches are stale. A day change invalidates
			// all three flags. Within a day, MinutesFromSync over thresholds clears info after 10
			// minutes and time after 60. The return value is whether time is still synced.
			if(isEnable)
			{
				updateTime();
				// Example: m_Day 0 on the first call gives m_LoginBonusCheck false. m_Day 12 with
				// a server Day of 13 gives true, and syncTime then runs the sign-in request.
				if(m_Day!=m_ServerTime.Day)
				{
					m_LoginBonusCheck=(m_Day!=0);
					m_Day=m_ServerTime.Day;
					m_SyncPlayerParam=false;
					m_SyncTime=false;
					m_SyncInfo=false;
				}
				else
				{
					// Example: MinutesFromSync 15 clears only m_SyncInfo. At 75 both m_SyncInfo
					// and m_SyncTime are cleared, and the method returns false.
					if(m_ServerTime.MinutesFromSync>=10)
					{
						// 10分経過
						m_SyncInfo=false;
					}
					if(m_ServerTime.MinutesFromSync>=60)
					{
						// 1時間経過
						m_SyncTime=false;
					}
				}
			}
			// The flag is cleared here but set again only by a successful syncTime.
			return m_SyncTime;
		}

		/** 最新の情報を取得しているかを取得
		 */
		public bool checkSyncInfo()
		{
			return m_SyncInfo;
		}

		/** サーバ通信が無効であるかを取得
		 * @return しっかいの場合はtrue
		 */
		bool checkServerDisabled()
		{
			// Not taken while isEnable is fixed to true. It is kept as the single switch every
			// request method consults first.
			if(!isEnable)
			{
				UnityEngine.Debug.LogWarning("Server connecting is disabled.");
				return true;
			}
			return false;
		}
		/** お金を減らす
		 * @param money 差し引くお金
		 */
		void subMoney(int money)
		{
			// Subtracts the amount as given, with no floor, and logs the spend. Callers pass
			// either a locally priced cost or the local balance minus the server's new balance,
			// which leaves Money equal to the server value. Example: local 5000, server 3800 gives
			// subMoney(1200) and Money 3800.
			Common.cPlayer p=m_GameParamManager.Player;
			p.Money-=money;
			cMetaps.TrackSpendItem(Common.eItemCategory.Money.ToString(),"Money",money);
		}

		/** お金を増やす
		 * @param money 足すお金の額
		 */
		void addMoney(int money)
		{
			// Adds the amount and records it as the latest money income. Sale methods pass the
			// server balance minus the local one: local 1000, server 1600 gives addMoney(600), and
			// MoneyIncome reads 600.
			Common.cPlayer p=m_GameParamManager.Player;
			p.Money+=money;
			m_MoneyIncome = money;
		}

		/** メダルを減らす
		 * @param medal 差し引くメダル
		 */
		void subMedal(int medal)
		{
			// Same pattern as subMoney, applied to medals. The amount comes either from a shop's
			// local cost or from the local-minus-server difference, and the spend is logged.
			Common.cPlayer p=m_GameParamManager.Player;
			p.Medal-=medal;
			cMetaps.TrackSpendItem(Common.eItemCategory.Medal.ToString(),"Medal",medal);
		}

		/**
		 * 玉鋼を増やす
		 */
		void addSoulCoin(int soulCoin)
		{
			// Adds to SoulCoin and records the amount as the latest soul-coin income. The
			// soulChange overloads pass the server total minus the local one.
			Common.cPlayer p=m_GameParamManager.Player;
			p.SoulCoin+=soulCoin;
			m_SoulCoinIncome = soulCoin;
		}

		/**
		 * 玉鋼を減らす
		 */
		void subSoulCoin(int soulcoin)
		{
			// Subtracts and logs. Shop callers pass the local-minus-server difference, so the
			// local total ends equal to the server's.
			Common.cPlayer p=m_GameParamManager.Player;
			p.SoulCoin-= soulcoin;
			cMetaps.TrackSpendItem(Common.eItemCategory.SoulCoin.ToString(),"SoulCoin",soulcoin);
		}

		/**
		 * 秘伝カラを増やす
		 */
		void addSkillCoin(int skillCoin)
		{
			// Adds to SkillCoin. disassemblySamurai, the only caller, passes the server total
			// minus the local one.
			Common.cPlayer p=m_GameParamManager.Player;
			p.SkillCoin+=skillCoin;
			m_SoulCoinIncome = skillCoin;
		}

		/**
		 * 秘伝カラを減らす
		 */
		void subSkillCoin(int skillCoin)
		{
			// Subtracts and logs. Shop callers pass the local-minus-server difference so the local
			// count matches the server.
			Common.cPlayer p=m_GameParamManager.Player;
			p.SkillCoin-=skillCoin;
			cMetaps.TrackSpendItem(Common.eItemCategory.SkillCoin.ToString(),"SkillCoin",skillCoin);
		}
		/** アイテムを増やす
		 * @param item 追加するアイテム
		 */
		bool addItem(Common.cItem item)
		{
			// Routes an item to the list for its category. Kunoichi skins are appended and always
			// report true. Event items go to EventItemList and everything else to ItemList, each
			// returning that list's answer. Callers treat false as "not an owned-list item" and
			// pass the param on to addNoItem.
			Common.cPlayer p=m_GameParamManager.Player;
			if(item.Category==Common.eItemCategory.KunoichiSkin)
			{
				p.KunoichiSkinList.Add(item);
				return true;
			}
			else if(item.Category==Common.eItemCategory.Event)
			{
				return p.EventItemList.add(item);
			}
			return p.ItemList.add(item);
		}
		bool addItem(cItemParam item)
		{
			// Wraps the network param in a cItem so both overloads share the routing above.
			return addItem(new Common.cItem(item));
		}
		/** アイテムを減らす
		 * @param item 減らすアイテム
		 */
		void removeItem(Common.cItem item)
		{
			// Removes an item from the event or general list according to its category. Kunoichi
			// skins have no removal path here.
			Common.cPlayer p=m_GameParamManager.Player;
			if(item.Category==Common.eItemCategory.Event)
			{
				p.EventItemList.remove(item);
			}
			else
			{
				p.ItemList.remove(item);
			}
		}
		void removeItem(cItemParam item)
		{
			// Removal goes through a fresh cItem built from the param, not an instance taken from
			// the player's list.
			removeItem(new Common.cItem(item));
		}
		/**
		 * アイテムの個数を更新する
		 * @param item アイテム
		 */
		void updateItemCount(Common.cItem item)
		{
			// Sends the item, which carries the server's count, to the matching list's
			// updateCount. The equip-all calls use this for the material counts left after
			// equipping.
			Common.cPlayer p=m_GameParamManager.Player;
			if(item.Category==Common.eItemCategory.Event)
			{
				p.EventItemList.updateCount(item);
			}
			else
			{
				p.ItemList.updateCount(item);
			}
		}
		/** 所有リストに入らないアイテムを増えいる
		 * @param p アイテム情報
		 */
		IEnumerator addNoItem(cItemParam p)
		{
			// Applies a reward that does not live in the item lists. Currencies and counters are
			// added directly. Samurai, weapons, kunoichi and runes are either built locally from
			// master data or fetched from the server. For serial-fed samurai, non-material weapons
			// and runes, the param's Count carries a server serial rather than a quantity.
			Common.cPlayer player=m_GameParamManager.Player;
			switch((Common.eItemCategory)p.Category)
			{
				case Common.eItemCategory.Money:
					// Count is a uint in the param and is cast to int for every currency below.
					player.Money+=(int)p.Count;
					break;
				case Common.eItemCategory.Gem:
					player.FreeGem+=(int)p.Count;
					break;
				case Common.eItemCategory.Point:
					player.GachaPoint+=(int)p.Count;
					break;
				case Common.eItemCategory.MultiContinue:
					player.MultiPlayContinueItem+=(int)p.Count;
					break;
				case Common.eItemCategory.PlayerExp:
					// Experience is added first, so the leaderboard receives the new total.
					player.addExp((int)p.Count);
					cUtility.RequestLeaderboardExp(player.Exp);
					break;
				// Accepted but applied nowhere.
				case Common.eItemCategory.PlayerLife:
					// 何に使用すんにゃろ？
					break;
				case Common.eItemCategory.Medal:
					player.Medal+=(int)p.Count;
					break;
				case Common.eItemCategory.SoulCoin:
					player.SoulCoin+=(int)p.Count;
					break;
				case Common.eItemCategory.SkillCoin:
					player.SkillCoin+=(int)p.Count;
					break;
				case Common.eItemCategory.Samurai:
				{
					// A samurai ID missing from master data adds nothing and leaves m_ResponseCode
					// untouched.
					var data=m_GameParamManager.getSamuraiData((Common.eSamurai)p.ID);
					if(data==null)
					{
						break;
					}
					else if(data.FeedType==Common.eSamuraiFeedType.Serial)
					{
						cApiSamuraiParamsGetRequest api=new cApiSamuraiParamsGetRequest();
						api.serial=new int[]{(int)p.Count};
						cNetworkRequest req=cNetworkManager.GetInstance().request(api);
						while(!req.isDone)
						{
							yield return null;
						}
						var res=(cApiSamuraiParamsGetResponse)req.getResponseData();
						// The fetch overwrites m_ResponseCode, so a caller that checked OK before
						// calling this sees the fetch's code afterwards.
						m_ResponseCode=(eApiResponseCode)res.code;
						if(m_ResponseCode==eApiResponseCode.OK)
						{
							// One serial was requested, so only the first returned param is used.
							Common.cSamurai samurai=new Common.cSamurai(res.param[0]);
							samurai.IsNew=true;	// 取得NEWフラグON
							player.addSamurai(samurai,true);
						}
					}
					else
					{
						// Material samurai share a stack serial of MatrialSirialBase plus the
						// master ID, with Count as the stack size. Every copy of the same ID
						// therefore maps to one serial.
						Common.cSamurai samurai=new Common.cSamurai(data, Common.cSamurai.MatrialSirialBase + (uint)data.ID);
						samurai.IsNew=true;			// 取得NEWフラグON
						samurai.Count=(int)p.Count;
						player.addSamurai(samurai,true);
					}
				}
					break;
				case Common.eItemCategory.Kunoichi:
				{
					cApiKunoichiParamsGetRequest api=new cApiKunoichiParamsGetRequest();
					// Kunoichi are requested by ID, not by a serial in Count.
					api.id=new int[]{(int)p.ID};
					cNetworkRequest req=cNetworkManager.GetInstance().request(api);
					while(!req.isDone)
					{
						yield return null;
					}
					var res=(cApiKunoichiParamsGetResponse)req.getResponseData();
					m_ResponseCode=(eApiResponseCode)res.code;
					if(m_ResponseCode==eApiResponseCode.OK)
					{
						Common.cKunoichi kunoichi=new Common.cKunoichi(res.param[0]);
						player.addKunoichi(kunoichi);
					}
				}
					break;
				case Common.eItemCategory.Weapon:
				{
					// Unknown weapon IDs add nothing, as with samurai.
					var data=m_GameParamManager.getWeaponData((Common.eWeapon)p.ID);
					if(data==null)
					{
						break;
					}
					else if(!data.IsMaterial)
					{
						cApiWeaponParamsGetRequest api=new cApiWeaponParamsGetRequest();
						api.serial=new int[]{(int)p.Count};
						cNetworkRequest req=cNetworkManager.GetInstance().request(api);
						while(!req.isDone)
						{
							yield return null;
						}
						var res=(cApiWeaponParamsGetResponse)req.getResponseData();
						m_ResponseCode=(eApiResponseCode)res.code;
						if(m_ResponseCode==eApiResponseCode.OK)
						{
							Common.cWeapon weapon=new Common.cWeapon(res.param[0]);
							weapon.IsNew=true;	// 取得NEWフラグON
							player.addWeapon(weapon,true);
						}
					}
					else
					{
						// Material weapons are stacked locally under MatrialSirialBase plus ID,
						// with Count as the stack size.
						Common.cWeapon weapon=new Common.cWeapon(data, Common.cWeapon.MatrialSirialBase + p.ID);
						weapon.IsNew=true;			// 取得NEWフラグON
						weapon.Count=(int)p.Count;
						player.addWeapon(weapon,true);
					}
				}
					break;
				case Common.eItemCategory.Rune:
				{
					cApiRuneParamsGetRequest api=new cApiRuneParamsGetRequest();
					// Runes also carry their serial in Count.
					api.Serials=new int[]{(int)p.Count};
					cNetworkRequest req=cNetworkManager.GetInstance().request(api);
					while(!req.isDone)
					{
						yield return null;
					}
					var res=(cApiRuneParamsGetResponse)req.getResponseData();
					m_ResponseCode=(eApiResponseCode)res.code;
					if(m_ResponseCode==eApiResponseCode.OK)
					{
						Common.cRune rune=new Common.cRune(res.Runes[0]);
						player.addRune(rune);
					}
					break;
				}
			}
		}
		/** 所有リストに入らないアイテムを増えいる
		 * @param items アイテム情報
		 * @param isGemCheck ジェム確認するかどうか
		 */
		public IEnumerator addItems(cItemParam[] items, bool isGemCheck = false)
		{
			// Items that need a server fetch are collected and fetched in one batch after the loop
			// instead of one request each.
			var loopList = new List<cItemParam>();

			foreach (cItemParam item in items)
			{
				// checkItem picks serial-fed samurai, non-material weapons, kunoichi and runes.
				// They bypass addItem entirely.
				if (checkItem(item))
				{
					loopList.Add(item);
					continue;
				}

				// Only items that addItem rejects reach addNoItem. When isGemCheck is set,
				// rejected gems are skipped, so no gem is added to the player here.
				if (!addItem(item))
				{
					// 画像を残すため（ジェムはガチャ底無限）
					if (isGemCheck && item.Category == (int)Common.eItemCategory.Gem)
						continue;

					// Yielding the nested enumerator makes the coroutine runner finish addNoItem,
					// including any fetch, before the loop moves on.
					yield return addNoItem(item);
				}
			}

			// The batch runs last, so its codes are what ResponseCode shows when there was
			// anything to fetch.
			if (loopList.Count > 0)
				yield return addNoItems(loopList);
		}

		/** 更に非同期処理が必要なアイテムか確認する
		 * @param item アイテム
		 */
		public bool checkItem(cItemParam item)
		{
			// Returns true exactly for the cases that addNoItem or addNoItems must fetch from the
			// server. A samurai or weapon with no master data returns false and goes through
			// addItem.
			switch ((Common.eItemCategory)item.Category)
			{
				case Common.eItemCategory.Samurai:
					var sam = m_GameParamManager.getSamuraiData((Common.eSamurai)item.ID);
					if (sam != null && sam.FeedType == Common.eSamuraiFeedType.Serial)
						return true;
					return false;
				case Common.eItemCategory.Weapon:
					var wep = m_GameParamManager.getWeaponData((Common.eWeapon)item.ID);
					if (wep != null && !wep.IsMaterial)
						return true;
					return false;
				case Common.eItemCategory.Kunoichi:
				case Common.eItemCategory.Rune:
					return true;
			}
			return false;
		}

		/** 更に非同期処理が必要なアイテムの処理
		 * @param items アイテム情報
		 */
		public IEnumerator addNoItems(List<cItemParam> items)
		{
			// Sends at most one batched request per category, in the fixed order samurai, weapon,
			// kunoichi, rune. Each request overwrites m_ResponseCode. Example: two samurai with
			// serials 101 and 102 plus one rune with serial 555 send serial [101,102], then
			// Serials [555].
			var list = items;

			if (list.Any(x => x.Category == (int)Common.eItemCategory.Samurai))
			{
				var samList = list.Where(x => x.Category == (int)Common.eItemCategory.Samurai);
				cApiSamuraiParamsGetRequest api = new cApiSamuraiParamsGetRequest();
				// Count holds the serial for every serial-fed samurai in the batch.
				api.serial = samList.Select(x => (int)x.Count).ToArray();
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (!req.isDone)
				{
					yield return null;
				}
				var res = (cApiSamuraiParamsGetResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					Common.cPlayer player = m_GameParamManager.Player;
					// The loop walks the response, not the input list, so the number and order of
					// added samurai follow the server.
					foreach (cSamuraiParam p in res.param)
					{
						Common.cSamurai samurai = new Common.cSamurai(p);
						samurai.IsNew = true;			// 取得NEWフラグON
						player.addSamurai(samurai, true);
					}
				}
			}
			if (list.Any(x => x.Category == (int)Common.eItemCategory.Weapon))
			{
				var wepList = list.Where(x => x.Category == (int)Common.eItemCategory.Weapon);
				cApiWeaponParamsGetRequest api = new cApiWeaponParamsGetRequest();
				// Weapons in the batch are, by checkItem's rule, all non-material, so Count is a
				// serial.
				api.serial = wepList.Select(x => (int)x.Count).ToArray();
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (!req.isDone)
				{
					yield return null;
				}
				var res = (cApiWeaponParamsGetResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					Common.cPlayer player = m_GameParamManager.Player;
					foreach (cWeaponParam p in res.param)
					{
						Common.cWeapon weapon = new Common.cWeapon(p);
						weapon.IsNew = true;
						player.addWeapon(weapon, true);
					}
				}
			}
			if (list.Any(x => x.Category == (int)Common.eItemCategory.Kunoichi))
			{
				var kunoList = list.Where(x => x.Category == (int)Common.eItemCategory.Kunoichi);
				cApiKunoichiParamsGetRequest api = new cApiKunoichiParamsGetRequest();
				// Kunoichi are batched by ID.
				api.id = kunoList.Select(x => (int)x.ID).ToArray();
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (!req.isDone)
				{
					yield return null;
				}
				var res = (cApiKunoichiParamsGetResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					Common.cPlayer player = m_GameParamManager.Player;
					foreach (cKunoichiParam p in res.param)
					{
						Common.cKunoichi kunoichi = new Common.cKunoichi(p);
						player.addKunoichi(kunoichi);
					}
				}
			}
			if (list.Any(x => x.Category == (int)Common.eItemCategory.Rune))
			{
				var runeList = list.Where(x => x.Category == (int)Common.eItemCategory.Rune);
				cApiRuneParamsGetRequest api = new cApiRuneParamsGetRequest();
				// Rune serials are likewise taken from Count.
				api.Serials = runeList.Select(x => (int)x.Count).ToArray();
				cNetworkRequest req = cNetworkManager.GetInstance().request(api);
				while (!req.isDone)
				{
					yield return null;
				}
				var res = (cApiRuneParamsGetResponse)req.getResponseData();
				m_ResponseCode = (eApiResponseCode)res.code;
				if (m_ResponseCode == eApiResponseCode.OK)
				{
					Common.cPlayer player = m_GameParamManager.Player;
					foreach (var rune in res.Runes)
					{
						var r = new Common.cRune(rune);
						player.addRune(r);
					}
				}
			}
		}

		/** プレイヤー情報取得
		 */
		public IEnumerator syncPlayer()
		{
			// Pulls the full player record. On OK it replaces the local player fields, saves the
			// name through cNetworkManager, marks the player synced and reports the experience
			// total to the leaderboard.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			Common.cPlayer player=m_GameParamManager.Player;
			cApiPlayerParamGetRequest api=new cApiPlayerParamGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiPlayerParamGetResponse res=(cApiPlayerParamGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The whole param is applied at once, so any local change not yet sent to the
				// server is replaced.
				player.update(res.param); // プレイヤー更新
				cNetworkManager.GetInstance().SavePlayerName(res.param.Name);
				m_SyncPlayerParam=true;
				cUtility.RequestLeaderboardExp(player.Exp);
			}
		}

		/** サーバー時刻取得
		 */
		public IEnumerator syncTime()
		{
			// The clock is advanced before the request, then overwritten by the server value on
			// OK. m_Day is updated too, so the next checkSyncTime sees no day change.
			if(checkServerDisabled()) yield break;  // サーバ無効ならスキップ！
			updateTime();
			cApiTimeParamGetRequest api=new cApiTimeParamGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiTimeParamGetResponse res=(cApiTimeParamGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				m_ServerTime.update(res.param);
				m_SyncTime=true;
				// Keeping m_Day here stops checkSyncTime from treating a just-synced day as new
				// and raising another login-bonus check.
				m_Day=m_ServerTime.Day;
			}
			// ログインボーナスチェック
			if(m_LoginBonusCheck)
			{
				var net=Samurai.Network.cNetworkManager.GetInstance();
				// Yielding the Coroutine returned by StartCoroutine waits for the sign-in request
				// to finish before the flag is cleared.
				yield return App.cGameManager.StartCoroutine(net.RequestSignIn());
				m_LoginBonusCheck=false;
				UnityEngine.Debug.Log("Login Bonus Check !!");
			}
		}

		/** くノ一の情報取得
		 */
		public IEnumerator syncKunoichi(Common.cKunoichi kunoichi)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiKunoichiParamsGetRequest api=new cApiKunoichiParamsGetRequest();
			// Refreshes one kunoichi by ID and applies the first returned param to it.
			api.id=new int[]{(int)kunoichi.ID};
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiParamsGetResponse res=(cApiKunoichiParamsGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				kunoichi.update(res.param[0]);
			}
		}

		/** くノ一リストの情報取得
		 */
		public IEnumerator syncKunoichiList(List<Common.cKunoichi> kunoichi)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiKunoichiParamsGetRequest api=new cApiKunoichiParamsGetRequest();
			// The ID array mirrors the list order, one entry per kunoichi.
			api.id=new int[kunoichi.Count];
            for (int i = 0; i < kunoichi.Count; i++)
            {
                api.id[i] = (int)kunoichi[i].ID;
            }
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiParamsGetResponse res=(cApiKunoichiParamsGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// Responses are matched by ID, so their order need not follow the request. A list
				// holding the same kunoichi twice updates both entries.
				for(int j=0;j<res.param.Length;j++)
				{
					for(int i=0;i<kunoichi.Count;i++)
					{
						if(res.param[j].ID==(int)kunoichi[i].ID)
						{
							kunoichi[i].update(res.param[j]);
						}
					}
				}
			}
		}
		
		/** くノ一の設備に装備をするコール
		 * @param kunoichi くノ一
		 * @param slot スロット
		 * @param item 装備アイテム
		 */
		public IEnumerator setKunoichiEquipItem(Common.cKunoichi kunoichi, int slot ,Common.cItem item)
		{
			// Only the kunoichi and slot are sent; the item argument is used only for local
			// bookkeeping. On OK the slot is marked equipped, one of the item is consumed and the
			// spend is logged.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiKunoichiEquipRequest api=new cApiKunoichiEquipRequest();
			api.kunoichi=(uint)kunoichi.ID;
			api.slot=(uint)slot;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiEquipResponse res=(cApiKunoichiEquipResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				kunoichi.setEquipItem(slot,true);
				item.consume();
				cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),1);
			}
		}
		
		/** くノ一の装備品を一括着脱
		 * @param opt 一括着脱オプション
		 */
		public IEnumerator setKunoichiEquipItemAll(Common.cKunoichi kunoichi, int needMoney)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			// Equips every slot in one call. The response lists the material counts after
			// equipping, each applied through updateItemCount. All six slots are then marked
			// equipped, and the caller-computed needMoney is subtracted.
			cApiKunoichiEquipAllRequest api=new cApiKunoichiEquipAllRequest();
			api.kunoichi=(uint)kunoichi.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiEquipAllResponse res=(cApiKunoichiEquipAllResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				foreach(cItemParam item in res.result_items)
				{
					var resItem = new Common.cItem(item);
                    updateItemCount(resItem);
				}
				// Covers slots 0 through 5.
				Enumerable.Range(0,6).ForEach(slot =>{
					kunoichi.setEquipItem(slot,true);
				});
				subMoney(needMoney);
			}
		}
		
		/** くノ一の設備を進化
		 */
		public IEnumerator gradeupKunoichi(Common.cKunoichi kunoichi)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiKunoichiGradeupRequest api=new cApiKunoichiGradeupRequest();
			api.kunoichi=(uint)kunoichi.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiGradeupResponse res=(cApiKunoichiGradeupResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// res.money is the new balance, so subtracting the difference makes local Money
				// equal the server's. Example: 9000 locally, 7500 on the server gives
				// subMoney(1500).
				int submoney=m_GameParamManager.Player.Money - (int)res.money;
				subMoney(submoney);
				kunoichi.setEquipComp();
			}
		}
		
		// 装備の解除処理を行うため、装備しているサムライを取得
		Common.cSamurai getEquipingSamurai(Common.cWeapon weapon)
		{
            // Linear search over all samurai. It returns the first whose current weapon equals the
            // argument, and null for a null weapon or when nobody holds it.
            if (weapon != null)
            {
                foreach (Common.cSamurai sam in m_GameParamManager.Player.SamuraiList)
                {
                    if (sam.getWeapon()==weapon)
                    {
                        return sam;
                    }
                }
            }
			return null;
		}


		/** サムライに武器を装備するコール
		 * @param samurai サムライ
		 * @param weapon 装備武器
		 */
		public IEnumerator equipWeapon(Common.cSamurai samurai, Common.cWeapon weapon)
		{
            // Equips the weapon on the samurai, or unequips when weapon is null or has the
            // reserved serial. On OK, the weapon's previous holder is stripped first so one weapon
            // never sits on two samurai. Then the target samurai is updated, and HP is
            // reinitialised.
            if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                cApiWeaponEquipRequest api = new cApiWeaponEquipRequest();
                api.samurai = samurai.Serial;
                // A null weapon is sent as serial 0, which requests an unequip.
                if (weapon != null)
                    api.weapon = weapon.Serial;
                else
                    api.weapon = RemoveWeaponEequipSerial;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }
                cApiWeaponEquipResponse res = (cApiWeaponEquipResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("equipWeapon:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// For a null weapon this returns null, so the special-weapon check below is not
				// reached with a null weapon.
				Common.cSamurai preSamurai= getEquipingSamurai(weapon);
				if(preSamurai!=null)
				{
					preSamurai.setWeapon(null);
					// When a special weapon leaves its previous holder, that samurai's skill set
					// is re-sent with setSamuraiSkill. That request overwrites m_ResponseCode.
					if(weapon.Data.IsSpecial)
					{
						yield return setSamuraiSkill(preSamurai);
					}
				}
                // The samurai's current weapon is read before it is cleared, so a special weapon
                // being removed still triggers a skill re-send.
                if (weapon == null)
                {
                    // 何かしらの理由で、解除を空でやった場合のエラー対策
                    var old = samurai.getWeapon();
                    samurai.setWeapon(null);

                    if (old != null && old.Data.IsSpecial)
                    {
                        yield return setSamuraiSkill(samurai);
                    }
                }
                else if(weapon.Serial == RemoveWeaponEequipSerial)
				{
					var old = samurai.getWeapon();
					// シリアル0は、解除用の処理のみ行う
					samurai.setWeapon(null);

					if (old != null && old.Data.IsSpecial)
                    {
                        yield return setSamuraiSkill(samurai);
                    }
                }
				else
				{
					// サムライに武器を装備
					samurai.setWeapon(weapon);
					// Equipping a special weapon re-sends the samurai's skills after setWeapon, so
					// the request carries the skills with the new weapon in place.
					if(weapon.Data.IsSpecial)
					{
						yield return setSamuraiSkill(samurai);
					}
				}

				// サムライのHP初期化
				samurai.initializeHP();
			}
		}

		/** サムライの設備に装備をするコール
		 * @param samurai サムライ
		 * @param item 装備アイテム
		 * @param slot スロット
		 */
		public IEnumerator setSamuraiEquipItem(Common.cSamurai samurai, Common.cItem item, int slot)
		{
            // Sends only the samurai and slot. On OK the slot is marked equipped, HP is
            // reinitialised, and one of the given item is consumed and logged.
            if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                cApiSamuraiEquipRequest api = new cApiSamuraiEquipRequest();
                api.samurai = samurai.Serial;
                api.slot = (uint)slot;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }
                cApiSamuraiEquipResponse res = (cApiSamuraiEquipResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("setEquipItem:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				samurai.setEquipItem(slot,true);
				// サムライのHP初期化
				samurai.initializeHP();
				item.consume();
				cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),1);
			}
		}

		/** サムライの装備を一括着脱
		 * @param opt 一括着脱オプション
		 */
		public IEnumerator setSamuraiEquipItemAll(Common.cSamurai samurai, int needMoney)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			// Equip-all for a samurai: material counts come from the response, all six slots are
			// marked equipped, HP is reinitialised and needMoney is subtracted.
			cApiSamuraiEquipAllRequest api=new cApiSamuraiEquipAllRequest();
			api.samurai=samurai.Serial;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiEquipAllResponse res=(cApiSamuraiEquipAllResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				foreach(cItemParam item in res.result_items)
				{
					var resItem = new Common.cItem(item);
                    updateItemCount(resItem);
				}
				Enumerable.Range(0,6).ForEach(slot =>{
					samurai.setEquipItem(slot,true);
				});

				// サムライのHP初期化
				samurai.initializeHP();
				
				subMoney(needMoney);
			}

		}

		/** サムライの装備および、複合進化を一括処理
		 */
		public IEnumerator equipAllAndGradeUp(Common.cSamurai samurai)
		{
			// Combined equip-all and grade-up. Material counts and the money balance come from the
			// server. The samurai is updated from the returned param, and a grade-up achievement
			// is reported.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiEquipAndGradeUpRequest api=new cApiEquipAndGradeUpRequest();
			api.samurai=samurai.Serial;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiEquipAndGradeUpResponse res=(cApiEquipAndGradeUpResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				foreach(cItemParam item in res.result_items)
				{
					var resItem = new Common.cItem(item);
					updateItemCount(resItem);
				}
				// Money difference pattern: local minus server, so the local balance ends equal to
				// res.money.
				subMoney(m_GameParamManager.Player.Money-(int)res.money);
				samurai.update(res.samurai);

				m_GameParamManager.Mission.SendAchivement(Common.eMissionType.SamuraiGradeUp);
			}

		}

		/** サムライを進化を進化
		 */
		public IEnumerator gradeupSamurai(Common.cSamurai samurai)
		{
			// Grades up a samurai. On OK the cost is taken from the local constants table, the
			// samurai is refreshed from the response, and a grade-up achievement is sent.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！

            cApiSamuraiGradeupResponse res = null;
            if (!isDebugOffline)
            {
                cApiSamuraiGradeupRequest api = new cApiSamuraiGradeupRequest();
                api.samurai = samurai.Serial;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }
                res = (cApiSamuraiGradeupResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("gradeupSamurai:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

            if (m_ResponseCode == eApiResponseCode.OK)
			{
                var constSam = m_GameParamManager.ConstantsSamuraiLevelupData;
                // The cost is read with EquipCompCount from before samurai.update. Moving the
                // update above this line would change which tier is charged.
                int cost = constSam.getEquipCompCost(samurai.EquipCompCount);

				subMoney(cost);
				samurai.update(res.samurai);
				m_GameParamManager.Mission.SendAchivement(
					Common.eMissionType.SamuraiGradeUp);
			}
		}

		/** サムライをチームへ編成
		 * @param samurai サムライ
		 * @param team 編成するチーム番号
		 */
		public IEnumerator changeSamuraiTeam(Common.cSamurai samurai, int team)
		{
			// Moves a samurai to a team. The chosen team number is kept locally in FavoValue.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                cApiSamuraiTeamChangeRequest api = new cApiSamuraiTeamChangeRequest();
                api.samurai = samurai.Serial;
                api.team = team;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }
                cApiSamuraiTeamChangeResponse res = (cApiSamuraiTeamChangeResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("changeSamuraiTeam:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// Only the local field changes; nothing else about the samurai is refreshed.
				samurai.FavoValue = team;
			}
		}

		/** 武器をチームへ編成
		 * @param weapon 武器
		 * @param team 編成するチーム番号
		 */
		public IEnumerator changeWeaponTeam(Common.cWeapon weapon, int team)
		{
			// Same as changeSamuraiTeam for a weapon, storing the team in the weapon's FavoValue.
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                cApiWeaponTeamChangeRequest api = new cApiWeaponTeamChangeRequest();
                api.weapon = weapon.Serial;
                api.team = team;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }
                cApiWeaponTeamChangeResponse res = (cApiWeaponTeamChangeResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("changeWeaponTeam:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				weapon.FavoValue = team;
			}
		}

		/** サムライの情報取得
		 */
		public IEnumerator syncSamurai(Common.cSamurai samurai)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiSamuraiParamsGetRequest api=new cApiSamuraiParamsGetRequest();
			// The uint serial is cast to int for the request array.
			api.serial=new int[]{(int)samurai.Serial};
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiParamsGetResponse res=(cApiSamuraiParamsGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// サムライ情報更新
				samurai.update(res.param[0]);
			}
		}

		/** 武器の情報取得
		 */
		public IEnumerator syncWeapon(Common.cWeapon weapon)
		{
			if(checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiWeaponParamsGetRequest api=new cApiWeaponParamsGetRequest();
			// Weapons are refreshed by serial, taking the first returned param.
			api.serial=new int[]{(int)weapon.Serial};
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiWeaponParamsGetResponse res=(cApiWeaponParamsGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 武器情報更新
				weapon.update(res.param[0]);
			}
		}


		/** フレンドリスト取得
		 */
		public IEnumerator getFriendList(Common.eFriendList id,List<Common.cFriend> friend)
		{
			// Fills the caller's list with fresh cFriend objects and also updates the matching
			// list in the player's FriendList. A null friends array clears the caller's list but
			// leaves the player's lists untouched.
			if(checkServerDisabled()) { yield break; }
			cApiFriendListGetRequest api=new cApiFriendListGetRequest();
			api.id=(uint)id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendListGetResponse res=(cApiFriendListGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				if(res.friends == null)
				{
					friend.Clear();
				}
				else
				{
					Common.cFriendList list=m_GameParamManager.Player.FriendList;
					int count=res.friends.Length;
					// The caller's list is cleared before filling, so it never mixes old and new
					// entries.
					friend.Clear();
					for(int i=0;i<count;i++)
					{
						friend.Add(new Common.cFriend(res.friends[i]));
					}
					// ID 0 selects the main list. Request and Requested feed their own lists, and
					// any other ID only fills the caller's list.
					if(id==0)
					{
						list.updateList(res.friends);
					}
					else if(id==Common.eFriendList.Request)
					{
						list.updateRequestList(res.friends);
					}
					else if(id==Common.eFriendList.Requested)
					{
						list.updateRequestedList(res.friends);
					}
				}
			}
		}

		/** フレンド申請リクエスト
		 */
		public IEnumerator requestFriend(Common.cFriend friend)
		{
			if(checkServerDisabled()) { yield break; }
			// Result is reset before the request and set true only on OK. RequestFriendResult is
			// written for OK and for the two capacity codes. Any other code leaves the previous
			// RequestFriendResult in place.
			m_GameParamManager.Player.FriendList.Result=false;
			cApiFriendRequestRequest api=new cApiFriendRequestRequest();
			api.player_id=friend.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendRequestResponse res=(cApiFriendRequestResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OK;
				// The local list records the outgoing request by player ID.
				m_GameParamManager.Player.FriendList.request(friend.ID);
				m_GameParamManager.Player.FriendList.Result=true;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendRequestNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OpponentUpperLimit;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendRequestNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OwnUpperLimit;
			}
		}

		/** フレンド申請受領
		 */
		public IEnumerator acceptFriend(Common.cFriend friend,bool accept)
		{
			if(checkServerDisabled()) { yield break; }
			// Same pattern as requestFriend, but the capacity codes checked here are
			// FriendNoCapacity and FriendNoMyCapacity. accept selects approval or refusal.
			m_GameParamManager.Player.FriendList.Result=false;
			cApiFriendAcceptRequest api=new cApiFriendAcceptRequest();
			api.player_id=friend.ID;
			api.accept=accept;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendAcceptResponse res=(cApiFriendAcceptResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				m_GameParamManager.Player.FriendList.accept(friend.ID,accept);
				m_GameParamManager.Player.FriendList.Result=true;
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OK;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OpponentUpperLimit;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OwnUpperLimit;
			}
		}

		/** フレンド削除
		 */
		public IEnumerator removeFriend(Common.cFriend friend)
		{
			if(checkServerDisabled()) { yield break; }
			m_GameParamManager.Player.FriendList.Result=false;
			cApiFriendRemoveRequest api=new cApiFriendRemoveRequest();
			api.player_id=friend.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendRemoveResponse res=(cApiFriendRemoveResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// An already-removed friend is also removed locally, so the local list catches up with
			// the server.
			if(m_ResponseCode==eApiResponseCode.OK||m_ResponseCode==eApiResponseCode.FriendAlreadyRemoved)
			{
				m_GameParamManager.Player.FriendList.remove(friend.ID);
				m_GameParamManager.Player.FriendList.Result=true;
			}
		}

		/** フレンド取得
		 */
		public IEnumerator getFriend(uint id,List<Common.cFriend> friend)
		{
			if(checkServerDisabled()) { yield break; }
			// The caller's list is always cleared. It receives one friend only when the response
			// is OK and res.exist is true, which is also the only case that sets Result.
			m_GameParamManager.Player.FriendList.Result=false;
			cApiFriendGetRequest api=new cApiFriendGetRequest();
			api.id=id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendGetResponse res=(cApiFriendGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			friend.Clear();
			if(m_ResponseCode==eApiResponseCode.OK&&res.exist)
			{
				friend.Add(new Common.cFriend(res.param));
				m_GameParamManager.Player.FriendList.Result=true;
			}
		}

		/** フレンドリストへの申請、及び一括承認（非承認は不要）
		 * accept = true : 承認, false : 拒否
		 */
		public IEnumerator acceptFriendList(uint[] friends, bool accept)
		{
			if(checkServerDisabled()) { yield break; }
			m_GameParamManager.Player.FriendList.Result=false;
			cApiFriendListAcceptRequest api=new cApiFriendListAcceptRequest();
			api.player_id=friends;
			api.accept=accept;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendListAcceptResponse res=(cApiFriendListAcceptResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// Each listed player ID is approved or refused locally with the same accept flag,
				// walking the array from its end.
				for(int i=friends.Length-1;i>=0;i--)
				{
					m_GameParamManager.Player.FriendList.accept(friends[i],accept);
				}
				m_GameParamManager.Player.FriendList.Result=true;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendNoCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OpponentUpperLimit;
			}
			else if(m_ResponseCode==eApiResponseCode.FriendNoMyCapacity)
			{
				m_GameParamManager.Player.FriendList.RequestFriendResult=Common.eRequestFriendError.OwnUpperLimit;
			}
		}
		/**　フレンドリク取得
		 */
		public IEnumerator getFriendRequestCount()
		{
			if(checkServerDisabled()) { yield break; }
			cApiFriendRequestGetRequest api=new cApiFriendRequestGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFriendRequestGetResponse res=(cApiFriendRequestGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// The requested count is written whatever the response code.
			m_GameParamManager.Player.FriendList.setRequestedCount(res.count);
		}

		/** モバイル回復道具リストを更新した情報を送る
		 */
		public IEnumerator setMobileItemList()
		{
			if(checkServerDisabled()) { yield break; }
			Common.cMobileItemList list=m_GameParamManager.Player.MobileItemList;
			cApiMobileItemListSetRequest api=new cApiMobileItemListSetRequest();
			// Sends the player's whole mobile item array, not a diff. The response carries only a
			// code.
			api.item=list.Array;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiMobileItemListSetResponse res=(cApiMobileItemListSetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
		}
		
		/** くノ一の種類を更新
		 * @param id くノ一の種類 
		 */
		public IEnumerator setKunoichi(Common.eKunoichi id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiKunoichiSetRequest api=new cApiKunoichiSetRequest();
			// Sends the chosen kunoichi type. Nothing local changes here.
			api.kunoichi=(uint)id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiKunoichiSetResponse res=(cApiKunoichiSetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
		}

		/** デッキを更新した情報を送る
		 * @param index デッキのインデックス 
		 */
		public IEnumerator setDeck(int index)
		{
			if(checkServerDisabled()) { yield break; }
			// Converts the deck at the index to its network form and sends it, unless every
			// samurai slot is empty.
			Common.cDeck deck=m_GameParamManager.Player.getDeck(index);
			cApiDeckSetRequest api=new cApiDeckSetRequest();
			api.index=index;
			api.deck=deck.ToNetworkParam();
			// デッキが空っぽだと送らない
			bool enable=Enumerable
				.Range(0,api.deck.Samurai.Length)
				.Any(v => api.deck.Samurai[v] != 0);
			// Example: Samurai [0,0,0,0,0] gives enable false. The method then returns without a
			// request and leaves m_ResponseCode as it was.
			if(!enable)
			{
				yield break;
			}
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiDeckSetResponse res=(cApiDeckSetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
		}

		/**
		 * PVPのデッキ更新
		 * @param attack 攻撃デッキかどうか
		 */
		public IEnumerator setPvPDeck(bool attack)
		{
			if(checkServerDisabled()) { yield break; }
			Common.cPlayer player=m_GameParamManager.Player;
			// Attack uses the attack deck and its current number with type 0. Defence uses the
			// defence deck with type 1.
			Common.cDeck deck=(attack) ? player.PvPAttackDeck: player.PvPDefenceDeck;
			int index=(attack) ? player.PvPAttackCurrentDeckNo : player.PvPDefenceCurrentDeckNo;

			cApiPvPDeckSetRequest api=new cApiPvPDeckSetRequest();
			api.type=(attack)? 0 : 1;
			api.index=index;
			api.deck=deck.ToNetworkParam();
			// デッキが空っぽだと送らない
			bool enable=Enumerable
				.Range(0,api.deck.Samurai.Length)
				.Any(v => api.deck.Samurai[v] != 0);
			// An all-empty PvP deck is never sent, as in setDeck.
			if(!enable)
			{
				yield break;
			}
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiPvPDeckSetResponse res=(cApiPvPDeckSetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
		}

		/** 錬成のコール
		 * @param samurai 錬成対象のサムライ
		 * @param matesam 錬成素材として追加するサムライのシリアル一覧
		 * @param exp サムライ成長素材の経験値合計
		 * @param callback コールバック (経験値ボーナスの有無,ソウルアイテム取得)
		 */
		public IEnumerator compositeSamurai(Common.cSamurai samurai, uint[] matesam,uint exp, Action<bool, Common.cItem> callback)
		{
            // m_LastSamurai is reset, but this method does not set it again.
            m_LastSamurai = null;
			if(checkServerDisabled()) { yield break; }
			cApiSamuraiCompositeRequest api=new cApiSamuraiCompositeRequest();
			api.samurai=samurai.Serial;
			api.material=matesam;
            api.exp = exp;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiCompositeResponse res=(cApiSamuraiCompositeResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
            // Cleared before the code check, so a failure leaves no kunoichi skill list from an
            // earlier call.
            m_KunoichiSkill = null;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				Common.cPlayer player=m_GameParamManager.Player;
                m_KunoichiSkill = res.kunoichi;
				// Money is taken as an absolute from the server, not subtracted locally.
				player.Money=(int)res.money;
                // サムライ情報を更新
				samurai.update(res.param);
				// 素材となったサムライを削除
				foreach (uint sel in matesam)
				{
					// Each material serial is looked up, and any already missing locally is
					// skipped rather than failing.
					Common.cSamurai s=player.findSamurai(sel);
					if (s==null)
					{
						continue;
					}
					player.removeSamurai(s);
				}
                var item = (Common.cItem)null;
                // res.soul with Count 0 means no soul item was produced, and the callback then
                // receives null.
                if (res.soul.Count > 0)
                {
                    item = new Common.cItem(res.soul);
                    // The soul item goes straight into ItemList, bypassing addItem's category
                    // routing.
                    player.ItemList.add(item);
                }
				// The callback runs only on OK. Callers get no call at all on failure.
				callback(res.great_success, item);
			}
		}

		/**
		 * サムライの等級アップコール
		 * @param sam サムライ
		 * @param matesam 等級を上げる為に必要なサムライのシリアル一覧
		 */
		public IEnumerator compositeSamuraiRarity(Common.cSamurai sam, uint[] matesam)
		{
            // Rarity composite. On OK, Money is brought to the server balance, the samurai is
            // fully updated with two false flags, materials are removed by serial, m_LastSamurai
            // is set and an achievement is sent. Campaign-expired codes are only logged.
            m_LastSamurai = null;
			if(checkServerDisabled()) { yield break; }
			cApiSamuraiRarityCompositeRequest api=new cApiSamuraiRarityCompositeRequest();
			api.samurai=sam.Serial;
			api.material=matesam;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiRarityCompositeResponse res=(cApiSamuraiRarityCompositeResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 強化させたサムライのパラメータ更新
				int submoney=m_GameParamManager.Player.Money - (int)res.money;
				subMoney(submoney);
				sam.updateAll(res.param,false,false);
				// 素材となったサムライを削除
				foreach (uint sel in matesam)
				{
					Common.cSamurai s=m_GameParamManager.Player.findSamurai(sel);
					if (s==null)
					{
						continue;
					}
					m_GameParamManager.Player.removeSamurai(s);
				}
				m_LastSamurai=sam;
				m_GameParamManager.Mission.SendAchivement(Common.eMissionType.SamuraiRarityUp);
			}
			else if(m_ResponseCode==eApiResponseCode.CampaignSuccessIsGone)
			{
				UnityEngine.Debug.LogWarning("CampaignSuccessIsGone");
			}
			else if(m_ResponseCode==eApiResponseCode.CampaignDiscountIsGone)
			{
				UnityEngine.Debug.LogWarning("CampaignDiscountIsGone");
			}
		}

		/**
		 * サムライへ補助アイテムの使用コール
		 * @param sam サムライ
		 * @param item1 使用する補助アイテム
		 * @param count1 補助アイテム数
		 * @param item2 使用する補助アイテム
		 * @param count2 補助アイテム数
		 * @param item3 使用する補助アイテム
		 * @param count3 補助アイテム数
		 */
		public IEnumerator compositeSamuraiParts(Common.cSamurai sam, Common.cItem item1, int count1, Common.cItem item2, int count2, Common.cItem item3, int count3)
		{
			m_LastSamurai=null;
			if(checkServerDisabled()) { yield break; }
			cApiSamuraiPartsAddRequest api=new cApiSamuraiPartsAddRequest();
			api.samurai=sam.Serial;
			// Only the total count is sent. Which parts are spent is applied locally below from
			// the three item and count pairs.
			api.count=count1+count2+count3;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiPartsAddResponse res=(cApiSamuraiPartsAddResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// OK and SamuraiPartsNotReached both refresh the samurai and set m_LastSamurai.
			// Setting it is what makes the items below be deducted in either case.
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				if (res.intimateLimit)
				{
					// When the server reports an intimacy limit change, every kunoichi updates its
					// limit for this samurai's UniqueId.
					m_GameParamManager.Player.KunoichiList.ForEach(x => x.UpdateIntimacyLimit(sam.UniqueId, true));
				}
				sam.update(res.param);
				m_LastSamurai = sam;
				m_GameParamManager.Mission.SendAchivement(Common.eMissionType.SamuraiRankUp);
			}
			else if(m_ResponseCode==eApiResponseCode.SamuraiPartsNotReached)
			{
				sam.update(res.param);
				m_LastSamurai = sam;
			}

			// Example: count1 3, count2 0 and item3 null deduct 3 from item1 only and log one
			// spend of 3.
			if(m_LastSamurai!=null)
			{
				if(item1 != null && count1>0)
				{
					item1.Count -= count1;
					cMetaps.TrackSpendItem(item1.Category.ToString(),item1.ID.ToString(),count1);
				}
				if(item2 != null && count2>0)
				{
					item2.Count -= count2;
					cMetaps.TrackSpendItem(item2.Category.ToString(),item2.ID.ToString(),count2);
				}
				if(item3 != null && count3>0)
				{
					item3.Count -= count3;
					cMetaps.TrackSpendItem(item3.Category.ToString(),item3.ID.ToString(),count3);
				}
			}
		}


		/** 施設に投資をするコール
		 * @param facility 施設 
		 * @param money 投資金額
		 */
		public IEnumerator investFacility(Home.cFacilityBase facility, int money)
		{
			// Invests money in a facility. On OK the facility is told the amount through
			// checkInvesting, and the same amount is subtracted locally.
			if(checkServerDisabled()) { yield break; }
			cApiFacilityInvestRequest api=new cApiFacilityInvestRequest();
			api.id=(int)facility.ID;
			api.money=money;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFacilityInvestResponse res=(cApiFacilityInvestResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				facility.checkInvesting(money);
				subMoney(money);
			}
		}


		/// <summary>
		/// 道具屋の在庫リストを取得する
		/// </summary>
		/// <param name="mkt">Mkt.</param>
		public IEnumerator getItemStock(Samurai.App.Home.cFacilityMarket mkt)
		{
			if(checkServerDisabled()) { yield break; }
			cApiItemStockGetRequest api=new cApiItemStockGetRequest();
			api.id=(int)mkt.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiItemStockGetResponse res=(cApiItemStockGetResponse)req.getResponseData();
			// The stock is set from the response before the code is stored, whatever the code.
			mkt.setStock(res.item, res.time, res.param);
			m_ResponseCode=(eApiResponseCode)res.code;

		}

		/// <summary>
		/// 道具屋の在庫を更新する
		/// </summary>
		/// <param name="mkt">Mkt.</param>
		public IEnumerator updateItemStock(Samurai.App.Home.cFacilityMarket mkt)
		{
			if(checkServerDisabled()) { yield break; }
			cApiItemStockUpdateRequest api=new cApiItemStockUpdateRequest();
			api.id=(int)mkt.ID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiItemStockUpdateResponse res=(cApiItemStockUpdateResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// Refreshing the stock is charged in the shop's currency. Money and Medal use the
			// shop's local GetUpdateCost. Gem currencies take absolute paid and free balances from
			// the response.
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// お金を減らす
				if(res.param.Currency == (int)Common.eItemShopCurrency.Money)
				{
                    // The cost is read before setStock replaces the stock, so it is priced on the
                    // pre-refresh state.
                    int submoney = mkt.GetUpdateCost();
					subMoney(submoney);
				}
				// ジェムを減らす
				else if(res.param.Currency == (int)Common.eItemShopCurrency.GemPaid
				        || res.param.Currency == (int)Common.eItemShopCurrency.GemSum)
				{
					var p=m_GameParamManager.Player;
					p.setGem((int)res.gem,(int)res.gem_free);
				}
				// メダルを減らす
				else if(res.param.Currency == (int)Common.eItemShopCurrency.Medal)
				{
                    int medal = mkt.GetUpdateCost();
					subMedal(medal);
				}

				// 道具屋の在庫をセットする
				mkt.setStock(res.item,res.param);
			}
		}



		/**　道具屋の在庫から何かのアイテムを購入　*/
		public IEnumerator buyItemStock(Samurai.App.Home.cFacilityMarket mkt,uint slot,int Currency)
		{
			if(checkServerDisabled()) { yield break; }
			cApiItemStockBuyRequest api=new cApiItemStockBuyRequest();
			api.id=(uint)(int)mkt.ID;
			api.slot=slot;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiItemStockBuyResponse res=(cApiItemStockBuyResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			m_KunoichiSkill = null;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 道具追加・所有数更新
				yield return addItems(res.Items);
				if(Currency == 0)
				{
                    m_KunoichiSkill = res.kunoichi;
                    // Local minus server gives the amount spent, leaving Money equal to res.money.
                    int submoney = m_GameParamManager.Player.Money - (int)res.money;
					subMoney(submoney);
				}
				else if(Currency == 1)
				{
                    var p = m_GameParamManager.Player;
                    p.setGem((int)res.gem, (int)res.gem_free);
				}

				// The shop-buy achievement is sent for the market's ID whichever currency was
				// used.
				m_GameParamManager.Mission.SendShopBuyAchivement(mkt.ID);
			}
		}


		/**
		 * メダル交換所リストを取得する。
		 * @param medalStore メダル交換所
		 */
		public IEnumerator getFacilityShopList(Home.cFacilityMedalStore medalStore)
		{
			if(checkServerDisabled()) { yield break; }
			cApiFacilityShopListGetRequest api=new cApiFacilityShopListGetRequest();

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFacilityShopListGetResponse res=(cApiFacilityShopListGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// The shop list is replaced whatever the response code.
			medalStore.ShopList=res.ShopList;	// リスト更新
		}
		
		/**
		 * メダル交換所の在庫を更新する。
		 * @param medalStore メダル交換所
		 */
		public IEnumerator updateItemStock(Home.cFacilityMedalStore medalStore, int id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiFacilityShopItemUpdateRequest api=new cApiFacilityShopItemUpdateRequest();
			api.ShopID = (uint)id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFacilityShopItemUpdateResponse res=(cApiFacilityShopItemUpdateResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			// Refreshing a medal store item list is charged in soul coins or skill coins as the
			// response's Param says. The difference from the server total is subtracted.
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 通貨を減らす
				if(res.Param.Currency == (int)Common.eItemShopCurrency.SoulCoin)
				{
                    int subSoulCoin = m_GameParamManager.Player.SoulCoin - (int)res.SoulCoin;
					this.subSoulCoin(subSoulCoin);
				}
				else if(res.Param.Currency == (int)Common.eItemShopCurrency.SkillCoin)
				{
                    int subSkillCoin = m_GameParamManager.Player.SkillCoin - (int)res.SkillCoin;
					this.subSkillCoin(subSkillCoin);
				}
				
				// メダル交換所の在庫をセットする
				medalStore.setStock(res.Items,0);
				// The stock is set with a present count of 0, and the request's update parameters
				// are stored.
				medalStore.setItemUpdateParam(res.Param);       // リクエストに渡されたものを更新
			}
		}

		/**
		 * メダル交換所のアイテムを取得する
		 */
		public IEnumerator getFacilityShopItem(Home.cFacilityMedalStore medalStore, int id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiFacilityShopItemGetRequest api=new cApiFacilityShopItemGetRequest();
			api.ShopID = (uint)id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFacilityShopItemGetResponse res=(cApiFacilityShopItemGetResponse)req.getResponseData();
			
			// メダル交換所の在庫をセットする
			medalStore.setStock(res.ItemList,0);
			// The stock and update parameters are applied before the code is read, whatever it is.
			medalStore.setUpdateParam(res);

			m_ResponseCode=(eApiResponseCode)res.code;
		}
		
		/**　メダル交換所のアイテムを購入　  */
		public IEnumerator buyFacilityShopItem(Home.cFacilityMedalStore medalStore,cFacilityShopItemParam param,int count)
		{
			if(checkServerDisabled()) { yield break; }
			cApiFacilityShopItemBuyRequest api=new cApiFacilityShopItemBuyRequest();
			api.item = param;
			api.count = count;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiFacilityShopItemBuyResponse res=(cApiFacilityShopItemBuyResponse)req.getResponseData();
			// After the items are added, the balance for the param's currency is brought to the
			// server's value. Money and medal, soul-coin and skill-coin purchases go through the
			// sub helpers, so the spend is logged. Gem purchases go through setGem.
			m_ResponseCode=(eApiResponseCode)res.code;
			m_KunoichiSkill = null;

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 道具追加・所有数更新
				yield return addItems(res.Items);

				if(param.Currency == (int)Common.eItemShopCurrency.Money)
				{
                    m_KunoichiSkill = res.Kunoichi;
                    int submoney = m_GameParamManager.Player.Money - (int)res.Money;
					subMoney(submoney);
				}
				else if(
                    param.Currency == (int)Common.eItemShopCurrency.GemPaid || 
                    param.Currency == (int)Common.eItemShopCurrency.GemSum)
				{
					// ジェムを減らす
                    var p = m_GameParamManager.Player;
                    p.setGem((int)res.Gem, (int)res.Gem_free);
				}
				else if(param.Currency == (int)Common.eItemShopCurrency.Medal)
				{
                    int medal = m_GameParamManager.Player.Medal - (int)res.Medal;
					subMedal(medal);
				}
				else if(param.Currency == (int)Common.eItemShopCurrency.SoulCoin)
				{
                    int soulCoin = m_GameParamManager.Player.SoulCoin - (int)res.SoulCoin;
					subSoulCoin(soulCoin);
				}
				else if(param.Currency == (int)Common.eItemShopCurrency.SkillCoin)
				{
                    int skillCoin = m_GameParamManager.Player.SkillCoin - (int)res.SkillCoin;
					subSkillCoin(skillCoin);
				}

				// メダル交換所の在庫をセットする
				medalStore.setStock(res.ItemList,res.PresentCount);
			}
		}


		/// <summary>
		/// 薬屋が作成できる回数を取得する
		/// </summary>
		/// <param name="phm">薬屋</param>
		public IEnumerator getMobileItemCreateCount(Samurai.App.Home.cFacilityPharmacy phm)
		{
			if(checkServerDisabled()) { yield break; }
			cApiMobileItemCreateCountRequest api=new cApiMobileItemCreateCountRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiMobileItemCreateCountResponse res=(cApiMobileItemCreateCountResponse)req.getResponseData();
			// The make count is set whatever the response code.
			phm.MakeCount=res.count;
			m_ResponseCode=(eApiResponseCode)res.code;
			
		}


		/// <summary>
		/// 常設施設：薬屋でアイテム作成を要求する
		/// </summary>
		/// <param name="phm">薬屋</param>
		/// <param name="id">作成するアイテム</param>
		public IEnumerator createMobileItem(Samurai.App.Home.cFacilityPharmacy phm,Common.eMobileItem id)
		{
			// Creates a mobile item. On OK, the recipe's materials come from local master data and
			// are consumed. One item is added, the pharmacy's cost for this ID is charged, and the
			// make count goes up.
			if(checkServerDisabled()) { yield break; }
			cApiMobileItemCreateRequest api=new cApiMobileItemCreateRequest();
			api.id=(uint)id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiMobileItemCreateResponse res=(cApiMobileItemCreateResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				var data = m_GameParamManager.getMobileItemData(id);
				data.Materials.consume();
				var item = new Common.cItem(Common.eItemCategory.Mobile, (uint)id);
				addItem(item);
				subMoney(phm.getCost(id));
				phm.addMakeCount();
			}
		}

		/**
		 * 温泉へ入れるコール
		 */
		public IEnumerator takeInSpa(Home.cFacilitySpa spa, Common.eSpa id, Common.cKunoichi kunoichi, Common.eSamurai samurai)
		{
			if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiSpaTakeInRequest api = new cApiSpaTakeInRequest();
			api.KunoichiId = (uint)kunoichi.ID;
			// The samurai enum value is sent as its unique ID.
			api.UniqueId = (uint)samurai;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSpaTakeInResponse res = (cApiSpaTakeInResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                var state = m_GameParamManager.Player.SpaState;
                state.Kunoichi = kunoichi;
                state.Samurai = samurai;
                // The bath start time comes from the server, not the local clock.
                state.StartAt = new Common.cTime(res.SpaAt);

                var pm = App.cGameManager.GetInstance().ParamManager;
                var sam = pm.getSamuraiData(samurai);
                // A local notification is scheduled for the bath length in minutes. Example:
                // getMinute 30 gives a TimeSpan of 00:30:00. The message format is filled with the
                // kunoichi's and samurai's names.
                var span = new System.TimeSpan(0, spa.getMinute(id), 0);
                cLocalNotification.sendSpa((fmt)=>{
                    return string.Format(fmt, kunoichi.Name, sam.Name);
                }, span);
			}
		}

		/**
		 * 温泉に入った者を出すコール
		 */
		public IEnumerator takeOutSpa(Home.cFacilitySpa spa, Common.cKunoichi kunoichi)
		{
			if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
			cApiSpaTakeOutRequest api = new cApiSpaTakeOutRequest();
			api.KunoichiId = (uint)kunoichi.ID;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSpaTakeOutResponse res = (cApiSpaTakeOutResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The server reports which samurai bathed and the intimacy experience gained, and
				// these are applied to the kunoichi. Then the spa state is cleared and the
				// scheduled notification is cancelled.
				kunoichi.UpdateIntimacy(
					(Common.eSamurai)res.UniqueId, (int)res.IntimateExp);
				m_GameParamManager.Player.SpaState.Clear();

                cLocalNotification.cancelSpa();
			}
		}

		/**
		 * フレンドの温泉入浴情報を取る
		 */
		public IEnumerator SpaFriend(Home.cFacilitySpa spa)
		{
            if (checkServerDisabled()) { yield break; }
            cApiSpaFriendsRequest api = new cApiSpaFriendsRequest();
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSpaFriendsResponse res = (cApiSpaFriendsResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// Both lists are replaced, not merged. They are index-aligned: entry i of each
				// describes the same friend.
				spa.m_FriendKunoichiList = new List<uint>();
				spa.m_FriendList = new List<uint>();
				for (int cnt = 0; cnt < res.FriendKunoichi.Length; cnt++)
				{
					spa.m_FriendKunoichiList.Add(res.FriendKunoichi[cnt].KunoichiId);
					spa.m_FriendList.Add(res.FriendKunoichi[cnt].FriendId);
				}
			}
		}

		/**
		 * ゲームミッションの達成を送る
		 */
		public IEnumerator sendGameMission(Common.eGameMission id)
		{
			if (checkServerDisabled()) { yield break; }
			cApiSendMissionRequest api = new cApiSendMissionRequest();
			// A single mission ID is wrapped in an array for the shared mission request.
			api.id = new uint[] { (uint)id };

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSendMissionResponse res = (cApiSendMissionResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
		}

		/// <summary>
		/// Reports one daily mission with its clear flag and progress count. Only the response code
		/// is kept.
		/// </summary>
		public IEnumerator sendDailyMission(Common.eDailyMission id, bool clear, int count)
		{
			if (checkServerDisabled()) { yield break; }
			cApiSendDailyMissionRequest api = new cApiSendDailyMissionRequest();
			api.id = (uint)id;
			api.clear = clear;
			api.count = count;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSendMissionResponse res = (cApiSendMissionResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
		}

		/// <summary>
		/// Reports event missions as given. The response type is shared with the other mission
		/// sends.
		/// </summary>
		public IEnumerator sendEventMission(cMissionParam[] missions)
		{
			if (checkServerDisabled()) { yield break; }
			cApiSendEventMissionRequest api = new cApiSendEventMissionRequest();
			api.missions = missions;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSendMissionResponse res = (cApiSendMissionResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
		}

		/**
		 * フレンドの髪を洗うあずき
		 */
		public IEnumerator SpaWash(Home.cFacilitySpa spa, uint friendId, uint kunoichiId, int level)
		{
			if (checkServerDisabled()) { yield break; }
			cApiSpaWashRequest api = new cApiSpaWashRequest();
			api.Kunoichi = kunoichiId;
			api.Friend = friendId;

			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiSpaWashResponse res = (cApiSpaWashResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // The friend's position in the aligned lists is found by ID. Both lists are
                // trimmed at that same index to keep them aligned, and player experience is
                // granted from the spa table for the given level. SpaAlreadyWashed changes nothing
                // locally.
                int index = spa.m_FriendList.IndexOf(friendId);
				if (index >= 0)
                {
                    int exp = m_GameParamManager.ExpTable.getPlayerSpaExp(level);
                    m_GameParamManager.Player.addExp(exp);
					spa.m_FriendKunoichiList.RemoveAt(index);
					spa.m_FriendList.RemoveAt(index);
                    cUtility.RequestLeaderboardExp(m_GameParamManager.Player.Exp);
                }
            }
            else if (m_ResponseCode == eApiResponseCode.SpaAlreadyWashed)
            {
            }
        }

		/**
		 * 設備アイテムを作成するコール
		 */
		public IEnumerator createEquipItem(Common.eEquipItem id)
		{
			if (checkServerDisabled()) { yield break; }
			cApiEquipItemCreateRequest api = new cApiEquipItemCreateRequest();
			api.id = (uint)id;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiEquipItemCreateResponse res = (cApiEquipItemCreateResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// On OK, materials listed in master data are consumed, one equip item is added,
				// and the cost comes from a constants expression. The EI_cost token is replaced by
				// the item's price and the result evaluated: an expression "EI_cost*2" with price
				// 150 would charge 300.
				var data=m_GameParamManager.getEquipItemData(id);
				data.Materials.consume();
				var item=new Common.cItem(Common.eItemCategory.Equip, (uint)id);
				addItem(item);
                var expression = m_GameParamManager.ConstantsEquipItemData.CreateCostExpression;
                expression = expression.Replace("EI_cost", ""+data.Price);
				subMoney( cMath.EvaluateInteger(expression) );
			}
		}

		/**
		 * 武器を修理するコール
		 * @param smith 鍛冶屋
		 * @param weapon_list 修理する武器一覧
		 */
		public IEnumerator repairWeapon(Home.cFacilitySmith smith,List<Common.cWeapon> weapon_list)
		{
			if(checkServerDisabled()) { yield break; }
			cApiWeaponRepairRequest api=new cApiWeaponRepairRequest();
			// One serial per weapon, in list order. The OK branch relies on that same order to
			// clear Break and charge each weapon's repair cost.
			api.weapon=new uint[weapon_list.Count];
			for(int i=0;i<api.weapon.Length;i++)
			{
				api.weapon[i]=weapon_list[i].Serial;
			}

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiWeaponRepairResponse res=(cApiWeaponRepairResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				for(int i=0;i<api.weapon.Length;i++)
				{
					weapon_list[i].Break=false;
					subMoney(smith.GetRepairCost(weapon_list[i]));
				}
			}
		}
		
		/**
		 * 武器を錬成するコール
		 * @param smith 鍛冶屋  
		 * @param weapon 基準武器
		 * @param list 錬成武器一覧
		 */
		public IEnumerator compositeWeapon(Home.cFacilitySmith smith,Common.cWeapon weapon,List<Common.cWeapon> list, bool cam_success, bool cam_discount)
		{
			if(checkServerDisabled()) { yield break; }
			cApiWeaponCompositeRequest api=new cApiWeaponCompositeRequest();
			// Material serials are sent with the base weapon and the two campaign flags. On OK the
			// base weapon is updated, Money is set absolutely, and each material is removed by
			// serial.
			uint[] materials = new uint[list.Count];
			for(int i=0;i<list.Count;i++)
			{
				materials[i]=list[i].Serial;
			}
			api.weapon = weapon.Serial;
			api.material = materials;
			api.campaign_success = cam_success;
			api.campaign_discount = cam_discount;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiWeaponCompositeResponse res=(cApiWeaponCompositeResponse)req.getResponseData();
            m_KunoichiSkill = null;
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                m_KunoichiSkill = res.kunoichi;
				weapon.update(res.param);
				Common.cPlayer player=m_GameParamManager.Player;
				player.Money=(int)res.money;
				for(int i=0;i<list.Count;i++)
				{
					// Removal is by serial, so the list's objects are not used beyond reading
					// their serials.
					player.removeWeaponSerial(list[i].Serial);
				}
				m_GameParamManager.Mission.SendAchivement(Common.eMissionType.WeaponCompose);
			}
			else if(m_ResponseCode==eApiResponseCode.CampaignSuccessIsGone)
			{
				UnityEngine.Debug.LogWarning("CampaignSuccessIsGone");
			}
			else if(m_ResponseCode==eApiResponseCode.CampaignDiscountIsGone)
			{
				UnityEngine.Debug.LogWarning("CampaignDiscountIsGone");
			}
		}

		
		/**
		 * 武器を進化するコール
		 * @param smith 鍛冶屋  
		 * @param weapon 武器
		 */
		public IEnumerator progressWeapon(Home.cFacilitySmith smith,Common.cWeapon weapon)
		{
			// Evolves a weapon. On OK, the smith's evolution cost is charged, then one of each
			// required progress item is consumed. The weapon is taken off its holder, updated from
			// the server, and re-equipped if checkEquip still allows it.
			if(checkServerDisabled()) { yield break; }
			cApiWeaponProgressRequest api=new cApiWeaponProgressRequest();
			api.weapon = weapon.Serial;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiWeaponProgressResponse res=(cApiWeaponProgressResponse)req.getResponseData();
                m_KunoichiSkill = null;
			m_ResponseCode=(eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
			{
				// 強化に必要なお金をひく
				subMoney(smith.GetEvolutionCost(weapon));

				Common.cPlayer player = m_GameParamManager.Player;

				// 強化に必要なアイテムをひく
				for (int i = 0; i < Common.cWeaponData.ProgressItemMax; i++)
				{
					var id = weapon.Data.getProgressItem(i);
					// A progress slot with ID 0 is empty. A required item the player no longer
					// holds is skipped silently.
					if ((int)id == 0) { continue; }
					var item = player.ItemList.find(id);
					if (item != null)
					{
						item.consume();
                        cMetaps.TrackSpendItem(item.Category.ToString(), item.ID.ToString(), 1);
					}
				}
				// 装備を外す処理
				var samurai=getEquipingSamurai(weapon);
				if(samurai!=null)
				{
					samurai.setWeapon(null);
				}
                // データ更新
				weapon.update(res.param);
				// 再び装備
				if(samurai!=null && weapon.checkEquip(samurai))
				{
					samurai.setWeapon(weapon);
				}
			}
		}

		/**
		 * 武器の穴を開けるコール
		 * @param smith 鍛冶屋  
		 * @param id 必要な情報のためのID
		 */
		public IEnumerator drillWeapon(Home.cFacilitySmith smith,uint id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiDrillWeaponCreateRequest api=new cApiDrillWeaponCreateRequest();
			api.ID = id;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiDrillWeaponCreateResponse res=(cApiDrillWeaponCreateResponse)req.getResponseData();
			m_KunoichiSkill = null;
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The drill entry is read before setDrillParam replaces the list, so the charges
				// below match the entry that was drilled. Its Cost is charged, then gem balances
				// are set from the server.
				cDrillParam dParam = smith.GetDrillParam(id);
                subMoney(dParam.Cost);

				Common.cPlayer player=m_GameParamManager.Player;
				player.setGem((int)res.GemPaid,(int)res.GemFree);

				// Each material entry is charged by category. Gem entries are only logged, because
				// setGem above already applied the server's gem balance.
				foreach(var item in dParam.MaterialItems)
				{
					// もしサムライ・武器素材なら、複数持ちなので、一つずつ消費する
					// どちらが使用されるかはサーバーに依存する、現状、リストの前から順番に消費していく
					if(item.Category == (int)Common.eItemCategory.Samurai)
					{
						var ss=player.findSamurais((Common.eSamurai)(int)item.ID);
						for(int i=0;i<item.Count;i++)
						{
							player.removeSamurai(ss[0]);
						}
					}
					else if(item.Category == (int)Common.eItemCategory.Weapon)
					{
						var ws=player.findWeapon((Common.eWeapon)item.ID);
						for(int i=0;i<item.Count;i++)
						{
							player.removeWeapon(ws);
						}
					}
					else if(item.Category == (int)Common.eItemCategory.Medal)
					{
						subMedal((int)item.Count);
					}
					else if(item.Category == (int)Common.eItemCategory.Gem)
					{
						cMetaps.TrackSpendItem(Common.eItemCategory.Gem.ToString(),"Gem:execDrill",(int)item.Count);
					}
					else if(item.Category == (int)Common.eItemCategory.Money)
					{
						subMoney((int)item.Count);
					}
                    else if (item.Category == (int)Common.eItemCategory.Point)
                    {
                        player.GachaPoint -= (int)item.Count;
                        cMetaps.TrackSpendItem(Common.eItemCategory.Point.ToString(), "Point:execDrill", (int)item.Count);
                    }
                    else
					{
						var haveItem = new Common.cItem((Common.eItemCategory)item.Category, item.ID, (int)item.Count);
						if(haveItem != null){
							removeItem(haveItem);
							cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),(int)item.Count);
						}
					}
				}

                // A drilled weapon not sent to the present box is added locally: non-material
                // weapons from the returned param, material weapons as a stack. A weapon ID
                // missing from master data ends the coroutine here, before setDrillParam runs.
                if (!res.is_presentbox)
                {
                    var wp = res.weapon_param;
                    var data = m_GameParamManager.getWeaponData((Common.eWeapon)wp.ID);
                    if (data == null)
                    {
                        yield break;
                    }

                    Common.cWeapon weapon;
                    if (!data.IsMaterial)
                    {
                        weapon = new Common.cWeapon(wp);
                    }
                    else
                    {
                        weapon = new Common.cWeapon(data, Common.cWeapon.MatrialSirialBase + wp.ID);
                    }
                    player.addWeapon(weapon, true);
                    smith.IsPresentBox = false;
                }
                else
                {
                    // The weapon went to the present box instead, so only the present counter goes
                    // up.
                    smith.IsPresentBox = true;
                    m_GameParamManager.Player.PresentCount++;
                }

                smith.setDrillParam(res.drill_param);
			}
		}

        /**
         * 武器の穴あけリストを更新するコール
         */
		public IEnumerator updateDrillParam(Home.cFacilitySmith smith)
		{
			if(checkServerDisabled()) { yield break; }
			cApiDrillWeaponGetRequest api=new cApiDrillWeaponGetRequest();
			
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			cApiDrillWeaponGetResponse res=(cApiDrillWeaponGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The drill list is replaced only on OK.
				smith.DrillParams=res.drillWeapons;
			}
		}
		
		/**
		 * 武器を売却するコール
		 * @param list 売却武器一覧
		 */
		public IEnumerator sellWeapon(List<Common.cWeapon> list)
		{
			if(checkServerDisabled()) { yield break; }
			cApiWeaponSellRequest api=new cApiWeaponSellRequest();
			// Serials are captured before the request and used again after it to remove the sold
			// weapons. Weapons already gone locally are skipped.
			uint[] serials=new uint[list.Count];
			for(int i=0;i<list.Count;i++)
			{
				serials[i]=list[i].Serial;
			}
			api.Serials=serials;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiWeaponSellResponse res=(cApiWeaponSellResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode = (eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                m_KunoichiSkill = res.kunoichi;
				// Example: local 1000, server 1600 gives addMoney(600), so MoneyIncome shows the
				// sale's proceeds.
				int addmoney=(int)res.money - m_GameParamManager.Player.Money;
				addMoney(addmoney);
				Common.cPlayer player=m_GameParamManager.Player;
				foreach(uint serial in serials)
				{
					Common.cWeapon weapon=player.findWeapon(serial);
					if (weapon!=null)
					{
						player.removeWeapon(weapon);
					}
				}
			}
		}
		
		/**
		 * サムライを売却するコール
		 * @param serials 売却サムライ一覧
		 * @param price 価格
		 */
		public IEnumerator sellSamurai(uint[] serials,int price)
		{
			if(checkServerDisabled()) { yield break; }
			cApiSamuraiSellRequest api=new cApiSamuraiSellRequest();
			api.Serials=serials;

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSamuraiSellResponse res=(cApiSamuraiSellResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode = (eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                m_KunoichiSkill = res.kunoichi;
				// Same difference pattern as sellWeapon, followed by removing each sold samurai
				// found by serial.
				int addmoney=(int)res.money - m_GameParamManager.Player.Money;
				addMoney(addmoney);
				Common.cPlayer player=m_GameParamManager.Player;
				for (int i=0;i<serials.Length;i++)
				{
					player.removeSamurai(player.findSamurai(serials[i]));
				}
            }
        }

        /**
         * サムライを分解するコール
         * @param action 成功時のアイテム出現演出
         */
        public IEnumerator disassemblySamurai(uint[] serials, Func<cApiSamuraiDisassemblyResponse, IEnumerator> action)
        {
            // Dismantles samurai. On OK, skill coins are brought to the server total and returned
            // items go through addItem, with their return value ignored. Present-box entries are
            // counted and the samurai are removed. The caller's action then runs and is awaited
            // for the reveal.
            if (checkServerDisabled()) { yield break; }
            var api = new cApiSamuraiDisassemblyRequest();
            api.Serials = serials;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiSamuraiDisassemblyResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                int skillCoin = (int)res.SkillCoin - m_GameParamManager.Player.SkillCoin;
                this.addSkillCoin(skillCoin);
                res.Items.ForEach(x => addItem(x));

                // Entries in Presents are only counted, not applied.
                m_GameParamManager.Player.PresentCount += res.Presents.Length;

                var player = m_GameParamManager.Player;
                serials.ForEach(x => player.removeSamurai(player.findSamurai(x)));

                yield return action(res);
            }
        }


		/// <summary>
		/// Starts a training course. On OK, the samurai records the course and the server's finish
		/// time, and the course's local cost for this samurai is charged.
		/// </summary>
		public IEnumerator startTraining(Home.cFacilityTraining training,Common.cSamurai samurai,Common.eTraining id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiTrainingStartRequest api=new cApiTrainingStartRequest();
			api.id=(uint)id;
			api.samurai=samurai.Serial;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiTrainingStartResponse res=(cApiTrainingStartResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				samurai.Training=id;
				samurai.TrainingTime=new Common.cTime(res.finish);
				subMoney(training.getCost(id,samurai));
			}
		}

		/// <summary>
		/// Ends training and refreshes the samurai. A bonus item with ID 0 means none. Otherwise
		/// the item is added and kept in Training.ItemBonus for display.
		/// </summary>
		public IEnumerator endTraining(Common.cSamurai samurai)
		{
			if(checkServerDisabled()) { yield break; }
			cApiTrainingEndRequest api=new cApiTrainingEndRequest();
			api.samurai=samurai.Serial;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiTrainingEndResponse res=(cApiTrainingEndResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				samurai.update(res.param);
				if(res.item.ID!=0)
				{
					Common.cItem item=new Common.cItem(res.item);
					addItem(item);
					m_GameParamManager.Training.ItemBonus=item;
				}
			}
		}

		/// <summary>
		/// Always sends a count of 1. On OK, every category except Mobile is consumed locally, and
		/// the use is logged in all cases.
		/// </summary>
		public IEnumerator useItem(Common.cItem item)
		{
			if(checkServerDisabled()) { yield break; }
			cItemParam param=new cItemParam();
			param.Category=(int)item.Category;
			param.ID=item.ID;
			param.Count=1;
			cApiItemUseRequest api=new cApiItemUseRequest();
			api.item=param;
			
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiItemUseResponse res=(cApiItemUseResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				if(item.Category!=Common.eItemCategory.Mobile)
				{
					item.consume();
				}
				cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),1);
			}
		}

		/// <summary>
		/// The multiplay server's answer to an item used in the field: on OK the item is spent as
		/// useItem spends it.
		/// </summary>
		public void MultiplayUseItemProcess(RpcClient.Define.ItemUseStatusCode code, Common.cItem item)
		{
			if(code==RpcClient.Define.ItemUseStatusCode.OK)
			{
				if(item.Category!=Common.eItemCategory.Mobile)
				{
					item.consume();
				}
				cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),1);
			}
		}

		/// <summary>
		/// On OK the casino time is taken from the local server clock through Time, not from the
		/// response.
		/// </summary>
		public IEnumerator syncCasinoSlotParam(Home.cFacilityCasino casino)
		{
			if(checkServerDisabled()) { yield break; }
			cApiCasinoSlotParamGetRequest api=new cApiCasinoSlotParamGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiCasinoSlotParamGetResponse res=(cApiCasinoSlotParamGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				casino.setTime(Time.IsoString);
			}
		}

		/// <summary>
		/// Makes no request; it only yields one frame.
		/// </summary>
		public IEnumerator upCasinoSlotDrum(Home.cFacilityCasino casino)
		{
			yield return null;
		}
		
		/// <summary>
		/// Money is reduced by the casino's local cost; the prize goes to the items and to the
		/// casino's result. An item ID of 0 means no prize.
		/// </summary>
		public IEnumerator playCasinoSlot(Home.cFacilityCasino casino)
		{
			if(checkServerDisabled()) { yield break; }
			cApiCasinoSlotPlayRequest api=new cApiCasinoSlotPlayRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiCasinoSlotPlayResponse res=(cApiCasinoSlotPlayResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				Common.cItem prize=null;
				// setResult receives an empty int array with the prize, which is null when the
				// item ID is 0.
				subMoney(casino.Cost);
				if(res.item.ID!=0)
				{
					prize=new Common.cItem(res.item);
					addItem(prize);
				}
				casino.setResult(new int[0],prize);
			}
		}


        /// <summary>
        /// The quest table is read before the server check. On OK every ID from StartID to EndID
        /// inclusive is flagged Unlock: 100 to 102 flags three quests.
        /// </summary>
        public IEnumerator unlockQuest(int StartID, int EndID)
        {
            var table = m_GameParamManager.QuestTable;
            if (checkServerDisabled()) { yield break; }
			cApiDebugQuestUnlockRequest api = new cApiDebugQuestUnlockRequest();
			api.start_id=StartID;
			api.end_id=EndID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiDebugQuestUnlockResponse res=(cApiDebugQuestUnlockResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				for(int id=StartID;id<=EndID;id++)
				{
                    table.setQuestFlag(id, Common.eQuestClearFlag.Unlock);
				}
			}
		}



        /**
         * クエストを受諾する年ほどにおける共通処理
         * @param data フィールド情報
         * @param uid クエスト企画固有識別子
         * @param itemlist アイテム配置のリスト
         * @param itemlist2 鍵付きアイテム配置のリスト
         * @param moneylist お金配置のリスト
         * @param boost ブーストアイテム
         */
        void setupQuest(Field.cFieldData data,uint uid,int []itemlist,int []itemlist2,int []moneylist,Common.eBoostItem boost)
		{
			// Prepares local field data for a started quest: the unique ID, treasure, locked
			// treasure and money lists, and a boost item if one is used. It also applies the No009
			// campaign parameter, the life decrease, the Played flag and the new-item reset, and
			// marks the kunoichi as in a quest.
			Common.cPlayer player = m_GameParamManager.Player;

            // 固有識別子保存
            data.QuestUniqueID = uid;

            // アイテム取得
            data.setTreasureList(itemlist);
            data.setLockedTreasureList(itemlist2);

            // お金取得
            data.setMoneyList(moneylist);

            // ブーストアイテム使用
            if(boost != Common.eBoostItem.None){
                // When any boost is requested, the item looked up is m_GameParamManager.BoostItem,
                // not the passed value. One is consumed if the player holds it.
                var item = player.ItemList.find(m_GameParamManager.BoostItem);
				if(item != null)
				{
                    item.consume();
                    cMetaps.TrackSpendItem(item.Category.ToString(),item.ID.ToString(),1);
                }
			}

			// キャンペーン情報設定
			{
				// When campaign No009 is open, its first parameter is stored as the money-up rate.
				var campaign=m_GameParamManager.ManagementData.getOpenCampaignData(Common.eCampaignType.No009);
				if(campaign!=null)
				{
					data.MoneyUpCampaign=campaign.getParam(0);
				}
			}

			// 残り回数設定
			data.LifeDecrease=data.QuestData.LifeDecrease;
			// The base comes from the quest data, plus a per-kunoichi revision from the quest
			// table. Example: base 3 with revise -1 gives 2.
			data.LifeDecrease+=m_GameParamManager.QuestTable.get(data.ID).getReviseLife(m_GameParamManager.Player.Kunoichi.ID);

            // クエストプレー回数記録
            var qt = m_GameParamManager.QuestTable;
            qt.setQuestFlag(data.ID, Common.eQuestClearFlag.Played);

            // アイテム取得NEW情報取得
            player.clearNewSerial();

            // プレー中設定
            m_GameParamManager.Player.Kunoichi.InQuest = true;
		}

        /**
         * クエスト準備処理
         * @param data フィールド情報
         * @param friend フレンドシリアル
         * @param apCampaignID AP消費キャンペーンが有効ならシリアル
         */
		public IEnumerator startQuest(Field.cFieldData data,uint friend, uint[] apCampaignID)
		{
            if (checkServerDisabled()) { yield break; }
            // During the first tutorial, deck 0 is always used, whatever the player chose.
            if (m_GameParamManager.TutorialTable.IsPlayingFirstTutorial)        // 初回チュートリアルの場合はデッキ固定
            {
                m_GameParamManager.Player.setCurrentDeck(0, false);
            }

			// Wave quests and map quests use different endpoints. Only map quests return a map,
			// locked treasure, and gate and chest flags.
			if(data.IsWave)
			{
				Common.cPlayer player = m_GameParamManager.Player;

				// １．ウェーブ形式の場合
				cApiQuestStartRequest api=new cApiQuestStartRequest();
                api.id = data.ID;
				api.difficulty=(int)data.Difficulty;
				api.deck=player.DeckNo;
				api.friend=friend;
				api.kunoichi=(uint)player.Kunoichi.ID;
				api.campaigns=apCampaignID;

				cNetworkRequest req=cNetworkManager.GetInstance().request(api);
				while(!req.isDone)
				{
					yield return null;
				}
				cApiQuestStartResponse res=(cApiQuestStartResponse)req.getResponseData();
				m_ResponseCode=(eApiResponseCode)res.code;
				// On OK, AP is set from the server, setupQuest runs with no locked treasure list,
				// and the deck is initialised for play.
				if(m_ResponseCode==eApiResponseCode.OK)
				{
					// サーバーから持ってきたAPの消費を反映
					player.setAp((int)res.Ap,res.ApAt);

                    // クエストデータを取る
                    setupQuest(data, res.uid, res.itemlist, null, res.moneylist, m_GameParamManager.BoostItem);

                    // デッキの初期化
					player.Deck.initializeParam(true);
				}
			}
			else
			{
				Common.cPlayer player = m_GameParamManager.Player;

				// ２．ウェーブ形式ではない場合
				cApiQuestStart2Request api=new cApiQuestStart2Request();
				api.id=data.ID;
				api.difficulty=(int)data.Difficulty;
				api.deck=player.DeckNo;
				api.friend=friend;
				api.kunoichi=(uint)player.Kunoichi.ID;
				api.campaigns=apCampaignID;

				cNetworkRequest req=cNetworkManager.GetInstance().request(api);
				while(!req.isDone)
				{
					yield return null;
				}

				cApiQuestStart2Response res=(cApiQuestStart2Response)req.getResponseData();
				m_ResponseCode=(eApiResponseCode)res.code;
				// The map is read with a fixed total of 4 waves before setupQuest. Then the
				// barrier and one-time chest flags are stored, and the deck is initialised.
				if(m_ResponseCode==eApiResponseCode.OK)
				{
					// サーバーから持ってきたAPの消費を反映
					player.setAp((int)res.Ap,res.ApAt);

					// 前のマップ情報を登録
					data.ReadMap(res.map,4); // ウェーブの合計を４と仮定

					// クエストデータを取る
                    setupQuest(data, res.uid, res.itemlist, res.itemlist2, res.moneylist, m_GameParamManager.BoostItem);

                    // バリアーフラグ取得
					data.BarrierFlag = res.gateflag;

                    // 一回きりの宝箱フラグ取得
                    data.UniqueTreasureFlag = res.chestflag;

					// デッキの初期化
					player.Deck.initializeParam(true);
				}
			}

		}

        /// <summary>
        /// Every param becomes a cItem in the result list for display, whether or not it is
        /// applied. Fetch-needed items go to the shared loopList. Rejected items other than Gem and
        /// Money go to addNoItem. addGem reports whether any gem appeared.
        /// </summary>
        private IEnumerator addRewards(List<Common.cItem> list, cItemParam[] itemlist, List<cItemParam> loopList, Action<bool> addGem)
        {
            var gem = false;
            foreach (cItemParam p in itemlist)
            {
                Common.cItem item=new Common.cItem(p);
                list.Add(item);
                if (item.Category == Common.eItemCategory.Gem)
                {
                    gem = true;
                }

                if (checkItem(p))
                {
                    loopList.Add(p);
                    continue;
                }

                // Gems and money are left for finishQuest: money is set from finalmoney, and gems
                // raise the present count once.
                if (!addItem(item))
                {
					// ジェムならプレゼントに送る
					if(item.Category != Common.eItemCategory.Gem
					   && item.Category != Common.eItemCategory.Money)
					{
                        yield return addNoItem(p);
					}
                }
            }

            addGem(gem);
        }

        /// <summary>
        /// Applies a quest end response locally: experience values, reward lists, batched fetches,
        /// the present count for gems, the quest clear reward, quest flags, final money,
        /// Chara-quest special commands, the clear achievement and the friend count. It is shared
        /// by the single-player and co-op endings.
        /// </summary>
        private IEnumerator finishQuest(Field.cFieldData data, uint playerExp, uint[] samuraiExp, int total_money, int finalmoney, cItemParam[] itemlist, cItemParam[] battleReward, cItemParam[] missionReward, cItemParam[] questReward, cItemParam[] battleBonus, cItemParam[] luckBonus, uint flag, uint friends)
        {
			Common.cPlayer player = m_GameParamManager.Player;

            data.RewardResult = new List<Common.cItem>();
            data.BattleBonusResult = new List<Common.cItem>();
            data.LuckBonusResult = new List<Common.cItem>();
            data.MissionRewardResult = new List<Common.cItem>();

			// お手玉ができるアイテムは後回しでよくなったので、文字列に格納するだけ
			bool addgem = false;

            // 終了結果をデータに適用
            data.PlayerExp = (int)playerExp;
            // Server experience values are copied one to one into int fields for the result
            // screen.
            data.SamuraiExp = new int[samuraiExp.Length];
            for (int i = 0; i < samuraiExp.Length; i++)
            {
                data.SamuraiExp[i] = (int)samuraiExp[i];
            }
            
			data.MoneyResult = total_money;
            // リワードアイテムの追加
            var loopList = new List<cItemParam>();
            // All five reward arrays share one loopList, so fetched items are requested once per
            // category in addNoItems after them.
            yield return addRewards(data.RewardResult, itemlist, loopList, (_x) => addgem |= _x);
            yield return addRewards(data.RewardResult, battleReward, loopList, (_x) => addgem |= _x);
            yield return addRewards(data.BattleBonusResult, battleBonus, loopList, (_x) => addgem |= _x);
            yield return addRewards(data.LuckBonusResult, luckBonus, loopList, (_x) => addgem |= _x);
            yield return addRewards(data.MissionRewardResult, missionReward, loopList, (_x) => addgem |= _x);

            if (loopList.Count > 0)
                yield return addNoItems(loopList);
            
			// ジェム用のプレゼントボックスの増加
			if(addgem)
			{
				m_GameParamManager.Player.PresentCount+=1;
			}

			// クエストクリア報酬アイテムの追加
			if(questReward.Length>0 && questReward[0].ID!=0 && questReward[0].Count>0)
			{
				Common.cItem item=new Common.cItem(questReward[0]);
				if(!addItem(item) && item.Category != Common.eItemCategory.Gem)
				{ // ジェムなら保留
					// A rejected non-gem reward runs through addNoItem via
					// cGameManager.StartCoroutine and is awaited.
					yield return App.cGameManager.StartCoroutine(addNoItem(questReward[0]));
				}
				data.QuestRewardResult=item;
			}
			else
			{
				data.QuestRewardResult=null;
			}

			// クリア・ミッションフラグ保存
			Common.cQuestTable table=m_GameParamManager.QuestTable;
            // Flags are written directly from the server value, replacing whatever was stored
            // locally.
            table.setQuestFlagDirect(data.ID, flag);

			// ゲーム終了後のプレイヤー情報更新
			player.Money = finalmoney;

			// 特定条件のゲームをプレイ済み判定
			if (table.get(data.ID).Genre == Common.eQuestGenre.Chara)
			{
				// Only Chara-genre quests make every samurai check its special command for this
				// quest ID.
				foreach (Common.cSamurai samurai in player.SamuraiList)
				{
                    samurai.checkSpecialCommand(data.ID);
				}
			}

			// フレンドの絆ここで発生
			for (int i = 0; i < Common.cDeck.SamuraiMax; i++)
			{
				var sam=player.Deck.getSamurai(i);
				if (sam == null)
				{
					continue;
				}
				if (sam.Friend)
				{
					// あきらめ
				}
			}
			// フィールド本体を読み込み
			var qt = m_GameParamManager.QuestTable;
			// Scenario field data is loaded around SendQuestClearAchivement and released right
			// after it.
			yield return qt.LoadSenariolFieldDataLists(data.ID);
			// クエストクリアのミッション判定を行います。
			m_GameParamManager.Mission.SendQuestClearAchivement(data.ID, data.Difficulty);
			// フィールド本体の解放
			qt.ReleaseSenarioFieldDataLists();

			// The friend count comes from the end response.
			player.FriendList.setCount((int)friends);

			yield break;
        }

        private IEnumerator finishPointQuest(Field.cFieldData data, cPointQuestBonusEntityParam[] BaseParam, cPointQuestBonusEntityParam[] BonusParam, cPointQuestBonusEntityParam[] LimitedBonusParam, cPointQuestBonusEntityParam[] PenaltyParam, cPointQuestBonusEntityParam[] ContinueParam, cPointQuestRewardParam[] RewardsInstant, cPointQuestRewardParam[] RewardsPresent, cPointQuestRewardParam[] RewardsNext, int total, int sub)
        {
            // Stores the point-quest breakdown and rewards on the field data, then applies the
            // instant rewards and counts the present rewards.
            data.PointQuestResultParam.Update(BaseParam, BonusParam, LimitedBonusParam, PenaltyParam, ContinueParam, RewardsPresent, RewardsInstant, RewardsNext, total, sub);

            // PointQuestポイント報酬の受取り
            foreach (var rewards in RewardsInstant)
            {
                // The gem check is on, so rejected gems are not added here.
                yield return addItems(rewards.Rewards, true); // NOTE: ジェムは保存しない
            }

            // PointQuest特別ボーナスは、プレゼントボックスへ 
            foreach (var rewards in RewardsPresent)
            {
                // Present rewards only raise the counter, by one per entry.
                m_GameParamManager.Player.PresentCount += rewards.Rewards.Length;
            }

            // PQの報酬の一部が、ミッションに関わるので、特別に処理
            data.checkMissionPointQuest();
        }
		/** クエスト終了時のHTTPリクエスト
		 * @param data クエスト情報
		 * ＠param result クエスト結果
		 * @param frined フレンドサムライのシリアル 
		 * @param dlcUpdateCallback DLC更新情報を渡していた時のコールバック
		 */
		public IEnumerator endQuest(Field.cFieldData data,Common.eResultStatus result,uint friend, Action<bool> dlcUpdateCallback)
		{
			if(checkServerDisabled()) { yield break; }

            // Luck is read from the regular deck before the deck is reset below.
            uint luck = (uint)m_GameParamManager.Player.Deck.getRegularSamuraiLucks();

			// くノ一がプレー中じゃなくなったことを設定
			m_GameParamManager.Player.Kunoichi.InQuest=false;

			// プレー中の情報をリセット
			m_GameParamManager.Player.Deck.clearFriendSamurai();
			m_GameParamManager.Player.Deck.initializeParam(false);

            // 攻撃回数リセット
            Common.cPlayer player=m_GameParamManager.Player;
			// The all-attack counter is reset to 100 for every quest end, before the request.
			player.AllAttackCount=100;
			if(data.IsWave)
			{ // ウェーブ形式の場合はこちら
                cApiQuestEndRequest api = new cApiQuestEndRequest();
				api.uid=data.QuestUniqueID;
				api.result=(uint)result;
				api.friend=friend;
				api.mission=data.MissionResult;
                api.itembox = data.getTreasureListState();
                api.moneybox = data.getMoneyListState();
				// A fresh nonce is taken and the signature field is set to 64 spaces. The request
				// is then serialized and the signature of that body replaces the spaces. What
				// Serialize writes for the field at that moment is what getSignature covers.
				api.nonce = cNetworkSecurity.getNonce();
				api.signature = string.Format("{0,64}",string.Empty);
                api.luck = luck;
                api.UsedItems = data.GetItemParams(); // 使用アイテム一覧。現状クライアントサイドで整理している。

                // Point-quest statistics are attached only when the field has point-quest data.
                if (data.PointQuest != null)
                {
                    var point = data.PointQuest.Point;
                    api.MaxDamages = point.DealWaveDamageMax;
                    api.WeakAttackCount = point.WeakAttackCount;
                    api.AllAttackCount = point.AllAttackCount;
                    api.AllAttackFinishCount = point.AllAttackFinishCount;
                    api.TotalLostHPAmount = point.ReceivedDamage;
                    api.WithdrawalUnitCount = point.KilledCount;
                    api.TotalTurn = point.TurnCount;
                }
                // 署名作成
                string pre_body=api.Serialize();
				api.signature=cNetworkSecurity.getSignature(pre_body);

                // オンラインの場合は、常に署名作成
                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }

                cApiQuestEndResponse res = (cApiQuestEndResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
                {
                    // The DLC update flag goes to the callback whenever the response is OK.
                    if (m_ResponseCode == eApiResponseCode.OK && dlcUpdateCallback!=null)
                    {
                        dlcUpdateCallback(res.dlc_update);
                    }
					// In wave quests, a Lose result gets no point-quest finish or reward
					// application even on OK.
					if (m_ResponseCode == eApiResponseCode.OK && result != Common.eResultStatus.Lose)
					{
                        if (data.PointQuestResultParam != null)
                        {
                            yield return finishPointQuest(data, res.PointBase, res.PointBonus, res.PointLimitedBonus, res.PointPenalty, res.PointContinue, res.PointQuestRewards, res.PointQuestPresentRewards, res.PointQuestNextRewards, res.TotalPoint, res.SubtotalPoint);
                        }
                        yield return finishQuest(data, res.result.PlayerExp, res.result.SamuraiExp, (int)res.result.Money, (int)res.money, res.result.ItemBox, res.result.BattleReward, res.result.MissionReward, res.result.QuestReward, res.result.BattleBonus, res.result.LuckBonus,res.flag,res.friends);
					}
				}
			}
			else
			{ // ウェーブ形式でない場合
				// Map quests also send the map, the locked and one-time chest states, and the gate
				// flags, signed the same way as the wave request.
				cApiQuestEnd2Request api=new cApiQuestEnd2Request();
				api.uid=data.QuestUniqueID;
				api.result=(uint)result;
				api.friend=friend;
				api.mission=data.MissionResult;
				api.map=data.GetMap();
                api.itembox = data.getTreasureListState();
                api.itembox2 = data.getLockedTreasureListState();
                api.itembox3 = data.getUniqueTreasureListState();
                api.moneybox = data.getMoneyListState();
				api.nonce = cNetworkSecurity.getNonce();
				api.signature = string.Format("{0,64}",string.Empty);
                api.gateflag = data.BarrierFlag;
                api.luck = luck;
                api.UsedItems = data.GetItemParams(); // 使用アイテム一覧。現状クライアントサイドで整理している。

                if (data.PointQuest != null)
                {
                    var point = data.PointQuest.Point;
                    api.MaxDamages = point.DealWaveDamageMax;
                    api.WeakAttackCount = point.WeakAttackCount;
                    api.AllAttackCount = point.AllAttackCount;
                    api.AllAttackFinishCount = point.AllAttackFinishCount;
                    api.TotalLostHPAmount = point.ReceivedDamage;
                    api.WithdrawalUnitCount = point.KilledCount;
                    api.TotalTurn = point.TurnCount;
                }

                string pre_body=api.Serialize();
                api.signature=cNetworkSecurity.getSignature(pre_body);

                cNetworkRequest req=cNetworkManager.GetInstance().request(api);
				while(!req.isDone)
				{
					yield return null;
				}

				cApiQuestEnd2Response res=(cApiQuestEnd2Response)req.getResponseData();
				m_ResponseCode=(eApiResponseCode)res.code;
				if(m_ResponseCode==eApiResponseCode.OK && dlcUpdateCallback!=null)
				{
					dlcUpdateCallback(res.dlc_update);
				}
                // A point-quest finish needs OK, a non-Lose result and point-quest result data.
                if (m_ResponseCode == eApiResponseCode.OK && result != Common.eResultStatus.Lose && data.PointQuestResultParam != null)
                {
                    yield return finishPointQuest(data, res.PointBase, res.PointBonus, res.PointLimitedBonus, res.PointPenalty, res.PointContinue, res.PointQuestRewards, res.PointQuestPresentRewards, res.PointQuestNextRewards, res.TotalPoint, res.SubtotalPoint);
                }
                // For map quests finishQuest runs on an OK response even when the quest was lost,
                // unlike the wave branch above.
                if (m_ResponseCode == eApiResponseCode.OK)
                {
                    yield return finishQuest(data, res.result.PlayerExp, res.result.SamuraiExp, (int)res.result.Money, (int)res.money, res.result.ItemBox, res.result.BattleReward, res.result.MissionReward, res.result.QuestReward, res.result.BattleBonus, res.result.LuckBonus, res.flag, res.friends);
                }
			}

			// 参加回数を記録
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                // An entry is counted only on Win, and only for quests whose entry limit at this
                // difficulty is above 0.
                if (result == Common.eResultStatus.Win)
                {
                    var info = m_GameParamManager.QuestTable.get(data.ID);
                    if (info != null && info.getEntryLimit(data.Difficulty) > 0)
                    {
                        info.addEntryCount(data.Difficulty);
                    }
                }
            }

            // クエスト終了時にアイテム注入量ログ発行
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // Every item used during the quest is logged once the end is accepted.
                var items = data.GetItems();
                foreach (var item in items)
                {
                    cMetaps.TrackSpendItem(item.Category.ToString(), item.ID.ToString(), item.Count);
                }
            }
        }

		/// <summary>
		/// The end of a co-op quest (multi/result, from the multiplay data): on a success its answer
		/// is applied as a quest's end is, for the result screen. Its Money is what the player holds.
		/// </summary>
		public IEnumerator endMultiQuest(Field.cFieldData data, bool success)
		{
			if(checkServerDisabled()) { yield break; }

			Common.cPlayer player=m_GameParamManager.Player;
			player.Kunoichi.InQuest=false;
			player.Deck.initializeParam(false);

			// The co-op result request is built by MultiplayFieldData from the success flag.
			cNetworkRequest req=cNetworkManager.GetInstance().request(m_GameParamManager.MultiplayFieldData.getResultRequest(success));
			while(!req.isDone)
			{
				yield return null;
			}

			cApiMultiResultResponse res=(cApiMultiResultResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK && success)
			{
				// MoneyResult is res.Money minus the current Money, taken before finishQuest sets
				// Money to res.Money. Example: 2000 held and 2600 returned gives 600. Quest flags
				// and the friend count come from local state.
				yield return finishQuest(data, (uint)res.PlayerExp, Array.ConvertAll(res.SamuraiExp, x => (uint)x), res.Money - player.Money, res.Money, res.Item, res.BattleReward, new cItemParam[0], new cItemParam[] { res.QuestReward }, new cItemParam[0], new cItemParam[0], m_GameParamManager.QuestTable.getQuestFlag(data.ID), (uint)player.FriendList.Count);
			}
		}

        /**
		 * クエスト途中参加制の際にクエスト次のマップへ移動する宣言のコール
         * @param prev 最初にプレイしていたクエスト情報
         * @param next 次の地点のクエスト情報
         */
        public IEnumerator jumpQuest(Field.cFieldData prev,Field.cFieldData next, Action<bool> dlcUpdateCallback)
		{
			// Moves to the next map of a multi-map quest. The previous map's state is signed and
			// sent, and its mission rewards are applied. Its clear flags are recorded, and the
			// next map is set up under the same unique ID without a boost, keeping the kunoichi
			// skill count.
			if(checkServerDisabled()) { yield break; }
			cApiQuestJumpRequest api=new cApiQuestJumpRequest();
			api.uid=prev.QuestUniqueID;
			api.mission=prev.MissionResult;
            api.itembox = prev.getTreasureListState();
            api.itembox2 = prev.getLockedTreasureListState();
            api.itembox3 = prev.getUniqueTreasureListState();
            api.moneybox = prev.getMoneyListState();
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			api.map=prev.GetMap();
			api.gateflag=prev.BarrierFlag;
			api.id=next.ID;
			string pre_body=api.Serialize();
			api.signature=cNetworkSecurity.getSignature(pre_body);
            cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiQuestJumpResponse res=(cApiQuestJumpResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				if(dlcUpdateCallback!=null)
				{
					dlcUpdateCallback(res.dlc_update);
				}
				// ミッション報酬リストの消化
				prev.MissionRewardResult=new List<Common.cItem>();
				foreach(cItemParam p in res.missionReward)
				{
					var item=new Common.cItem(p);
                    // A rejected gem raises the present count by one. Other rejected rewards go
                    // through addNoItem.
                    if (!addItem(item))
                    {
                        if (item.Category != Common.eItemCategory.Gem)
                        {
                            yield return App.cGameManager.StartCoroutine(addNoItem(p));
                        }
                        else
                        {
                            m_GameParamManager.Player.PresentCount++;
                        }
                    }
                    prev.MissionRewardResult.Add(item);
				}

				// ミッションクリアチェック
				var info=m_GameParamManager.QuestTable.get(prev.ID);
				// Each mission flagged in the previous map's result is recorded as cleared at that
				// difficulty.
				for(int i=0;i<Field.cQuestData.MissionCount;i++)
				{
					if(prev.MissionResult[i])
					{
						info.setMissionClear(prev.Difficulty,i);
					}
				}

				// マップ情報設定
				setupQuest(next,prev.QuestUniqueID, res.itemlist, res.itemlist2, res.moneylist, Common.eBoostItem.None);
				// The next map's gate and chest flags and its map data come from this response.
				// The map is read with the fixed 4-wave total.
				next.BarrierFlag=res.gateflag;
                next.UniqueTreasureFlag = res.chestflag;
				next.ReadMap(res.map,4); // ウェーブの合計を４と仮定

				// The skill count carries over so the next map continues from the same usage.
				next.KunoichiSkillCount = prev.KunoichiSkillCount;
			}
		}

		/** 一回きりのクエストを中断して、継続するためのコール
		 * @param data クエスト情報
		 */
		public IEnumerator continueQuest(Field.cFieldData data)
		{
			if(checkServerDisabled()) { yield break; }
			cApiQuestContinueRequest api=new cApiQuestContinueRequest();
			api.uid=data.QuestUniqueID;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiQuestContinueResponse res=(cApiQuestContinueResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The gem balance comes from the server. The configured ContinueQuest cost is used
				// only for the spend log.
				ushort cost=m_GameParamManager.ManagementData.getGemCost("ContinueQuest");
				Common.cPlayer player=m_GameParamManager.Player;
				player.setGem((int)res.GemPaid,(int)res.GemFree);
                cMetaps.TrackSpendItem(Common.eItemCategory.Gem.ToString(),"Gem:continueQuest",cost);
            }
		}

		/** クエスト説明書に必要なフラグ情報を取得する
		 */
		public IEnumerator getQuestFlag()
		{
			// Fetches every quest flag and hands them to the quest table. The overloads below
			// limit the fetch to an ID range or to an ID list.
			if(checkServerDisabled()) { yield break; }
			cApiQuestFlagGetRequest api=new cApiQuestFlagGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiQuestFlagGetResponse res=(cApiQuestFlagGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				Common.cQuestTable table=m_GameParamManager.QuestTable;
				table.updateQuestFlag(res.flag);
			}
		}

		/** クエスト説明書に必要なフラグ情報を指定ＩＤで取得する
         * @param start_id 開始ID
         * @param end_id 終了ID
         */
        public IEnumerator getQuestFlag(int start_id, int end_id)
		{
			if(checkServerDisabled()) { yield break; }
			cApiQuestFlagPartGetRequest api=new cApiQuestFlagPartGetRequest();
			api.start_id=start_id;
			api.end_id=end_id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiQuestFlagPartGetResponse res=(cApiQuestFlagPartGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				Common.cQuestTable table=m_GameParamManager.QuestTable;
				// The range is passed back to the table, so the flags are stored against start_id
				// through end_id.
				table.updateQuestFlag(res.flag,start_id,end_id);
			}
		}

        /** クエスト説明書に必要なフラグ情報を指定ＩＤで取得する
         * @param idlist ＩＤ列
         */
        public IEnumerator getQuestFlag(int []idlist)
        {
            if (checkServerDisabled()) { yield break; }
            cApiQuestFlagListGetRequest api = new cApiQuestFlagListGetRequest();
            api.id = idlist;
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            cApiQuestFlagListGetResponse res = (cApiQuestFlagListGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                Common.cQuestTable table = m_GameParamManager.QuestTable;
                // The ID list is passed back so each returned flag lands on the quest it was
                // requested for.
                table.updateQuestFlag(res.flag, idlist);
            }
        }

        /** クエストプレー状況読み込み
         * @param id クエストＩＤ
         */
        public IEnumerator getQuestPlayCount(int[] id)
        {
            if (checkServerDisabled()) { yield break; }
            cApiQuestPlayCountGetRequest api = new cApiQuestPlayCountGetRequest();
            api.id = id;
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            cApiQuestPlayCountGetResponse res = (cApiQuestPlayCountGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                Common.cQuestTable table = m_GameParamManager.QuestTable;
                // Counts are stored against the requested ID array in order. getQuestPlayCount2
                // does the same with the second endpoint.
                table.setPlayCount(id,res.count);
            }
        }
        /** クエストプレー状況読み込み２
         * @param id クエストＩＤ
         */
        public IEnumerator getQuestPlayCount2(int[] id)
        {
            if (checkServerDisabled()) { yield break; }
            cApiQuestPlayCountGet2Request api = new cApiQuestPlayCountGet2Request();
            api.id = id;
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            cApiQuestPlayCountGet2Response res = (cApiQuestPlayCountGet2Response)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                Common.cQuestTable table = m_GameParamManager.QuestTable;
                table.setPlayCount(id,res.count);
            }
        }

        /** 戦闘情報を開始するコール
		 * @param info 戦闘情報
		 * @param enemyindex 戦闘を開始する敵
		 */
        public IEnumerator startBattle(Battle.cBattleInfomation info, int enemyindex)
		{
			// The battle's unique ID from the server is stored on info; endBattle later sends it
			// back.
			if(checkServerDisabled()) { yield break; }
			cApiBattleStartRequest api=new cApiBattleStartRequest();
			api.enemy=enemyindex;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiBattleStartResponse res=(cApiBattleStartResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				info.UniqueID=res.uid;
			}
		}



        /** 戦闘終了コール
         * @param info 戦闘情報
         * @param result 成否
         * @param escape 逃げたかどうか
		 * @param bonus_ratio ボーナスコールの有無
         */
        public IEnumerator endBattle(Battle.cBattleInfomation info, bool result, bool escape = false, uint bonus_ratio = 0)
		{
            if (checkServerDisabled()) { yield break; }
            m_isProcessing_endBattle=true; // 戦闘終了HTTPリクエスト信号
			cApiBattleEndRequest api=new cApiBattleEndRequest();
			api.uid=info.UniqueID;
			// A win gives 1, an escape 3, and a loss 2. When result is true, escape is ignored:
			// result false with escape true gives 3.
			api.result=(result)? (uint)1 : ((escape)? (uint)3 : (uint)2);
			api.samurai_status=info.SamuraiResultList;
			api.enemy_status=info.EnemyResultList;
			api.bonus_ratio=bonus_ratio;

			// Signed like the quest end: nonce, 64-space placeholder, serialize, then replace the
			// placeholder with the signature.
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			string pre_body=api.Serialize();
			api.signature=cNetworkSecurity.getSignature(pre_body);

			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiBattleEndResponse res=(cApiBattleEndResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// Rewards are cleared first, so a response with no valid entries leaves Reward and
				// BonusReward null rather than empty.
				info.PlayerExp=0;
				info.SamuraiExp=0;
				info.Reward=null;
				info.BonusReward=null;
				int count=0;
				for(int i=0;i<res.reward.Length;i++)
				{
					// Entries with Category 0 or ID 0 are placeholders. The first pass counts the
					// rest and the second fills an array of exactly that size. Example: {cat 0},
					// {cat 3, ID 5}, {cat 3, ID 0} gives a one-element array.
					if(res.reward[i].Category==0 || res.reward[i].ID==0)
					{
						continue;
					}
					count++;
				}
				if(count>0)
				{
					Common.cItem []rewardItems=new Common.cItem[count];
					int slot=0;
					for(int i=0;i<res.reward.Length;i++)
					{
						if(res.reward[i].Category==0 || res.reward[i].ID==0)
						{
							continue;
						}
						rewardItems[slot]=new Common.cItem(res.reward[i]);
						slot++;
					}
					info.Reward=rewardItems;
				}
				// The bonus array is filtered by the same two-pass rule.
				count=0;
				for(int i=0;i<res.bonus.Length;i++)
				{
					if(res.bonus[i].Category==0 || res.bonus[i].ID==0)
					{
						continue;
					}
					count++;
				}
				if(count>0)
				{
					Common.cItem []bonusItems=new Common.cItem[count];
					int slot=0;
					for(int i=0;i<res.bonus.Length;i++)
					{
						if(res.bonus[i].Category==0 || res.bonus[i].ID==0)
						{
							continue;
						}
						bonusItems[slot]=new Common.cItem(res.bonus[i]);
						slot++;
					}
					info.BonusReward=bonusItems;
				}
				m_isProcessing_endBattle=false;// 戦闘終了HTTPリクエスト信号のキャンセル
			}
		}

		/** 直前に作成したサムライを返す
		 * @return 直前に作成したサムライ
		 */
		public Common.cSamurai getLastSamuraiComposited()
		{
			return m_LastSamurai;
		}


		/** プレイヤーのプロフィール設定
		 * @param player プレイヤー
		 * @param comment プレイヤーのコメント
		 */
		public IEnumerator changePlayerProfile(Common.cPlayer player,string comment)
		{
			if(checkServerDisabled()) { yield break; }
			if(!isDebugOffline)
			{
				// The escaped comment is sent to the server, while the player keeps the unescaped
				// text locally.
				string comment_escape=Common.Utility.EscapeString(comment);
				cApiPlayerSetProfileRequest api=new cApiPlayerSetProfileRequest();
				api.comment=comment_escape;
				cNetworkRequest req=cNetworkManager.GetInstance().request(api);
				while(!req.isDone)
				{
					yield return null;
				}
				cApiPlayerSetProfileResponse res=(cApiPlayerSetProfileResponse)req.getResponseData();
				m_ResponseCode=(eApiResponseCode)res.code;
			}
			else
			{
				UnityEngine.Debug.LogWarning("changePlayerProfile:offline mode!");
				m_ResponseCode=eApiResponseCode.OK;
			}

			if(m_ResponseCode==eApiResponseCode.OK)
			{
				player.Comment=comment;
			}
		}

		/** プレイヤーの名前設定
		 * @param player プレイヤー
		 * @param name プレイヤーの名前
		 */
		public IEnumerator changePlayerName(Common.cPlayer player, string name)
		{
			if(checkServerDisabled()) { yield break; }
			if(!isDebugOffline)
			{
				// The escaped name is sent. On OK the plain name is saved through cNetworkManager
				// and set on the player.
				string name_escape=Common.Utility.EscapeString(name);
				cApiPlayerSetNameRequest api=new cApiPlayerSetNameRequest();
				api.name=name_escape;
				cNetworkRequest req=cNetworkManager.GetInstance().request(api);
				while(!req.isDone)
				{
					yield return null;
				}
				cApiPlayerSetNameResponse res=(cApiPlayerSetNameResponse)req.getResponseData();
				m_ResponseCode=(eApiResponseCode)res.code;
			}
			else
			{
				UnityEngine.Debug.LogWarning("changePlayerName:offline mode!");
				m_ResponseCode=eApiResponseCode.OK;
			}
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				cNetworkManager.GetInstance().SavePlayerName(name);
				player.Name=name;
			}
		}

		/** 現在のガチャ情報獲得
		 */
		public IEnumerator getGachaParam()
		{
			// Cleared first, so a failed or skipped request leaves GachaParam null.
			m_GachaParam=null;
			if(checkServerDisabled()) { yield break; }
			cApiGachaParamRequest api=new cApiGachaParamRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiGachaParamResponse res=(cApiGachaParamResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				m_GachaParam=res.Param;
			}
		}

		public cGachaParam[] GachaParam // ガチャ情報
		{
			get {
				return m_GachaParam;
			}
		}
		
		public cItemParam[] GachaItems // １回アイテム
		{
			get {
				return m_GachaItems;
			}
		}
		
		public cItemParam[] GachaItemsSet // セット抽選
		{
			get {
				return m_GachaItemsSet;
			}
		}

		public cItemParam[] GachaItemsAdd // 追加配布
		{
			get {
				return m_GachaItemsAdd;
			}
		}

		/** ガチャ開始
		 * @param api ガチャ開始HTTPリクエスト情報
		 */
		public IEnumerator execGacha(cApiGachaPlayRequest api)
		{
			// The result arrays are cleared before the server check, so stale results never
			// outlive a new pull attempt.
			m_GachaItems=null;
			m_GachaItemsSet=null;
			m_GachaItemsAdd=null;
			if(checkServerDisabled()) { yield break; }
			Common.cPlayer player=m_GameParamManager.Player;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiGachaPlayResponse res=(cApiGachaPlayResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// Gem and point balances are taken as absolutes from the server.
				player.setGem((int)res.GemPaid,(int)res.GemFree);
				player.GachaPoint=(int)res.Point;
				cGachaButtonParam info=api.button;
				// The amount logged is BetNum times Count: 300 per pull for 10 pulls logs 3000.
				int betnum=(int)(info.BetNum * info.Count);
				switch(api.button.Bet)
				{
					case Common.eGachaBet.Gem:
						cMetaps.TrackSpendItem(Common.eItemCategory.Gem.ToString(),"Gem:execGacha",betnum);
						break;
					case Common.eGachaBet.Point:
						cMetaps.TrackSpendItem(Common.eItemCategory.Point.ToString(),"Point:execGacha",betnum);
						break;
					case Common.eGachaBet.Ticket:
					{
						var plist = player.ItemList.getCategoryList(Common.eItemCategory.Ticket);
						Common.cItem ticket=null;
						foreach(var itm in plist)
						{
							if(itm.ID==info.Ticket)
							{
								ticket=itm;
								break;
							}
						}
						if(ticket!=null)
						{
							cMetaps.TrackSpendItem(ticket.Category.ToString(),ticket.ID.ToString(),betnum);
							// The ticket stack matching the button's Ticket ID is reduced locally
							// by the same bet amount. If no matching stack exists, nothing is
							// deducted.
							ticket.Count=ticket.Count-betnum;
						}
					}
						break;
				}
				int gachas=0;
				m_GachaItems=res.Items;
				m_GachaItemsAdd=res.AddItems;
				m_GachaItemsSet=res.SetItems;

                // 結果を反映する
                applyGachaSamurais(res.samurais);
                applyGachaWeapons(res.weapons);
                if (m_GachaItems != null && m_GachaItems.Length > 0)
                {
                    yield return App.cGameManager.StartCoroutine(applyGachaItems(m_GachaItems));
                    gachas = m_GachaItems.Length;
                }
                // Additional items are not applied; each one raises the present count.
                if(m_GachaItemsAdd != null && m_GachaItemsAdd.Length > 0)
				{
					m_GameParamManager.Player.PresentCount+=m_GachaItemsAdd.Length;
				}
				if(m_GachaItemsSet!=null && m_GachaItemsSet.Length>0)
				{
                    yield return App.cGameManager.StartCoroutine(applyGachaItems(m_GachaItemsSet));
                    gachas+=m_GachaItemsSet.Length;
				}
			}
		}

        /// <summary>
        /// ガチャ結果のアイテムを取り込む
        /// </summary>
        private IEnumerator applyGachaItems(cItemParam[] list)
        {
            // Skips null entries and entries with ID 0. Samurai and weapon entries are added here
            // only when they are material stacks; others are skipped in this loop. Any other
            // category goes through addItem, then addNoItem when rejected.
            if (list == null)
            {
                yield break;
            }

            for(int i = 0; i < list.Length; i++)
            {
                var nItem = list[i];
                if (nItem == null)          { continue; }
                if (nItem.ID == 0)          { continue; }
                // アイテム処理
                switch ((Common.eItemCategory)nItem.Category)
                {
                    case Common.eItemCategory.Samurai:
                        {
                            var data = m_GameParamManager.getSamuraiData((Common.eSamurai)nItem.ID);
                            if (data == null)   { continue; }
                            // 素材サムライ
                            if (data.FeedType != Common.eSamuraiFeedType.Serial)
                            {
                                Common.cSamurai samurai = new Common.cSamurai(data, Common.cSamurai.MatrialSirialBase + (uint)data.ID);
                                samurai.IsNew = true;           // 取得NEWフラグON
                                samurai.Count = (int)nItem.Count;
                                m_GameParamManager.Player.addSamurai(samurai, true);
                            }
                        }
                        break;
                    case Common.eItemCategory.Weapon:
                        { 
                            var data = m_GameParamManager.getWeaponData((Common.eWeapon)nItem.ID);
                            if (data == null)               { continue; }
                            if (data.IsMaterial == true)    // 素材の場合は、もたらされた情報を利用
                            {
                                Common.cWeapon weapon = new Common.cWeapon(data, Common.cWeapon.MatrialSirialBase + (uint)data.ID);
                                weapon.IsNew = true;            // 取得NEWフラグON
                                weapon.Count = (int)nItem.Count;
                                m_GameParamManager.Player.addWeapon(weapon, true);
                            }
                        }
                        break;
                    default:
                        {
                            // 一般アイテム追加処理
                            var item = new Common.cItem(nItem);
                            if (!addItem(item))
                            {
                                yield return App.cGameManager.StartCoroutine(addNoItem(nItem));
                            }
                        }
                        break;
                }
            }
            yield break;
        }

        /// <summary>
        /// ガチャ結果のサムライを取り込む
        /// </summary>
        private void applyGachaSamurais(cSamuraiParam []samurais)
        {
            if (samurais == null) { return; }
            Common.cPlayer player = m_GameParamManager.Player;

            foreach (var nSam in samurais)
            {                
                // Each gacha samurai is built from its param with two false flags, marked new and
                // added.
                var samurai = new Common.cSamurai(nSam, false, false);
                samurai.IsNew = true;			// 取得NEWフラグON
                player.addSamurai(samurai, true);
            }
        }

        /// <summary>
        /// ガチャ結果の武器を取り込む
        /// </summary>
        private void applyGachaWeapons(cWeaponParam []weapons)
        {
            if (weapons == null) { return; }
            Common.cPlayer player = m_GameParamManager.Player;

            foreach (var nWep in weapons)
            {                
                var weapon = new Common.cWeapon(nWep);
                weapon.IsNew = true;			// 取得NEWフラグON
                player.addWeapon(weapon, true);
            }
        }

        /** 図鑑の獲得情報を登録
		 */
		public IEnumerator syncBook(Common.cBook book)
		{
			// Refreshes the book object from the server on OK.
			if(checkServerDisabled()) { yield break; }
			cApiBookGetRequest api=new cApiBookGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiBookGetResponse res=(cApiBookGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				book.update(res.book);
			}
		}

		/** サムライ図鑑の獲得情報を登録
		 */
		public IEnumerator syncSamuraiBook()
		{
			if(checkServerDisabled()) { yield break; }
			cApiBookSamuraiRequest api=new cApiBookSamuraiRequest();
			// Requests samurai got-flags with has_quest set and applies them to the static samurai
			// data.
			api.has_quest=true;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiBookSamuraiResponse res=(cApiBookSamuraiResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				Common.cSamuraiData.UpdateGotFlag(res.flags);
			}
		}

		/**
		 * ミッション報酬を受け取るHTTPリクエスト。
		 * このリクエストはミッションの報酬がなくなるので、OK次第、報
		 */
		public IEnumerator acceptanceMissionReward(uint missionId,Action<cItemParam[],cItemParam[],cItemParam[],cItemParam[]> okCallBack)
		{
			// Claims a mission reward. The reward and completion items are added, which may
			// overwrite m_ResponseCode with fetch codes. AP is set, the claim is recorded and the
			// active missions are replaced. Then the callback gets all four arrays, present ones
			// included, for the reveal.
			if(checkServerDisabled()) { yield break; }
			cApiMissionRewardGetRequest api=new cApiMissionRewardGetRequest();
			api.id=missionId;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiMissionRewardGetResponse res=(cApiMissionRewardGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				yield return addItems(res.rewardItems); // アイテム報酬

                yield return addItems(res.rewardCompleteItems); // 完了時アイテム報酬

                // Api使えばよくない？::それは多分一定値減少。
                var pla = m_GameParamManager.Player;
                pla.setAp((int)res.Ap, res.ApAt);

                // トロフィー受け取りを記録する
                m_GameParamManager.Mission.AcceptanceMissionUpdate(missionId);

                // ゲーム上の残っているミッションを更新する
                m_GameParamManager.Mission.SetActiveMission(res.MissionList);

				// コールバックにしたがって、ミッション受取り演出を行う
				okCallBack(res.rewardItems, res.presentItems,res.rewardCompleteItems,res.presentCompleteItems);
			}
		}

        /// <summary>
        /// Replaces the active mission list on OK.
        /// </summary>
        public IEnumerator GetMissionList()
        {
            if (checkServerDisabled()) { yield break; }
            cApiMissionListGetRequest api = new cApiMissionListGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            cApiMissionListGetResponse res = (cApiMissionListGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                m_GameParamManager.Mission.SetActiveMission(res.MissionList);
            }
        }

		/**
		 * クリアできるミッションすべてを送る
		 */
		public IEnumerator SendClearMission(uint[] id)
        {
			// Sends a batch of mission IDs. No local state changes on success.
			if(checkServerDisabled()) { yield break; }
			cApiSendMissionRequest api=new cApiSendMissionRequest();
			api.id = id;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiSendMissionResponse res=(cApiSendMissionResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// なし
			}
        }

		/**
		 * 現在の限定ショップをリクエスト
		 */
		public IEnumerator syncPurchaseShopItem(App.Common.cPrefabControllerCommonUIGemShop.PurchaseCampaign campaignData)
		{
			// On OK the purchase shop list is replaced, the special-bonus list is emptied, and the
			// banner and info URL are passed back through campaignData.
			if(checkServerDisabled()) { yield break; }
			var api = new cApiShopPurchaseParamRequest();
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopPurchaseParamResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 更新
				m_GameParamManager.ManagementData.updatePurchaseShopItem(res.ItemList);
                m_GameParamManager.ManagementData.SpecialBonusEnableList = new uint[0];

				campaignData.Banner = res.BannerName;
				campaignData.OfficialURL = res.OfficialInfoURL;
			}
		}

		/**
		 * ジェム交換所の情報をリクエスト
		 */
		public IEnumerator syncGemShopItem()
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiShopGemParamRequest();
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopGemParamResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 更新
				m_GameParamManager.ManagementData.updateGemShopItem(res.ItemList);
			}
		}

		/**
		 * 金交換所の情報をリクエスト
		 */
		public IEnumerator syncMoneyShopItem()
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiShopMoneyParamRequest();
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopMoneyParamResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 更新
				m_GameParamManager.ManagementData.updateMoneyShopItem(res.ItemList);
			}
		}

		/**
		 * ジェム交換所の購入リクエスト
		 */
		public IEnumerator buyGemShopItem(App.Common.cShopItemData data)
		{
			// The shop item's ID is cast to the gem shop enum for the request. On OK the whole
			// player is resynced, which overwrites ResponseCode, and the local remaining count
			// drops by one.
			if(checkServerDisabled()) { yield break; }

			// IDの名前が違うので変換
			var id = (Common.eGemShopItem)data.ID;

			var api = new cApiShopGemBuyRequest();
			api.ID = (uint)id;
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopGemBuyResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 数更新
				yield return App.cGameManager.StartCoroutine(syncPlayer());
				m_GameParamManager.ManagementData.decGemShopItemCount(id);
			}
		}

		/**
		 * 金交換所の購入リクエスト
		 */
		public IEnumerator buyMoneyShopItem(App.Common.cShopItemData data)
		{
			// Same flow as buyGemShopItem for the money shop, plus the kunoichi skill list read
			// after the resync.
			if(checkServerDisabled()) { yield break; }
			
			// IDの名前が違うので変換
			var id = (Common.eMoneyShopItem)data.ID;

			var api = new cApiShopMoneyBuyRequest();
			api.ID = (uint)id;
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopMoneyBuyResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// 数更新
				yield return App.cGameManager.StartCoroutine(syncPlayer());
				m_GameParamManager.ManagementData.decMoneyShopItemCount(id);
                m_KunoichiSkill = res.kunoichi;
			}
		}


		/**
		 * フリージェムをゴールドに交換
		 */
		public IEnumerator exchangeFreeGemToMoney(App.Common.cShopItemData data)
		{
			// On OK, free gems and money are both set as absolutes, and the gem shop item's
			// remaining count drops.
			if(checkServerDisabled()) { yield break; }
			
			// IDの名前が違うので変換
			var id = (Common.eGemShopItem)data.ID;

			var api = new cApiShopExchangeRequest();
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopExchangeResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                var p = m_GameParamManager.Player;
				p.FreeGem=(int)res.GemFree;
				p.Money=(int)res.money;

				m_GameParamManager.ManagementData.decGemShopItemCount(id);
			}
		}

		
		/**
		 * 枠拡張
		 */
		public IEnumerator extendSlot(App.Common.cShopItemData data)
		{
			// Maps the shop item to a slot category: SamuraiSlot to Samurai, WeaponSlot to Weapon,
			// anything else to None. On OK, gems and the matching slot count come from the server.
			if(checkServerDisabled()) { yield break; }

			// IDの名前が違うので変換
			var id = (Common.eGemShopItem)data.ID;
			var category = Common.eItemCategory.None;
			// 本来は2つのshopItemを受け取れるのが最適なんだけど、現状の動作をなるべく省力化
			switch(id)
			{
				case Common.eGemShopItem.SamuraiSlot:
					category = Common.eItemCategory.Samurai;
					break;
				case Common.eGemShopItem.WeaponSlot:
					category = Common.eItemCategory.Weapon;
                    break;
				default:
					break;
			}

			var api = new cApiShopExtendRequest();
			api.Category = (uint)category;
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiShopExtendResponse)req.getResponseData();
            m_KunoichiSkill = null;
            m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                var p = m_GameParamManager.Player;
				p.setGem((int)res.GemPaid,(int)res.GemFree);
				m_GameParamManager.ManagementData.decGemShopItemCount(id);

				switch(id)
				{
					case Common.eGemShopItem.SamuraiSlot:
						m_GameParamManager.Player.SamuraiSlotCount=(int)res.Slots;
						break;
					case Common.eGemShopItem.WeaponSlot:
						m_GameParamManager.Player.WeaponSlotCount=(int)res.Slots;
						break;
				}
			}
		}


		/** アイテムを個数指定して直接売る
         */
        public IEnumerator sellItem(Common.cItem item, int num)
        {
            // One param holds the item's category, ID and count. MoneyIncome is zeroed before the
            // code check, so a failed sale reports 0.
            if (checkServerDisabled()) { yield break; }
            var api = new cApiItemStockSellRequest();
			var list = new cItemParam[1];
			list[0] = new cItemParam();
			list[0].Category = (int)item.Category;
			list[0].ID = item.ID;
            list[0].Count = (uint)num;
            api.item = list;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiItemStockSellResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            m_KunoichiSkill = null;
            m_MoneyIncome = 0;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                m_KunoichiSkill = res.kunoichi;
                // Same difference pattern as the other sales. Removal uses the sent param, not the
                // caller's item instance.
                int addmoney = (int)res.money - m_GameParamManager.Player.Money;
                addMoney(addmoney);
                removeItem(list[0]);
            }
        }

		/** 素材系アイテムを魂交換へ変換
        */
        public IEnumerator soulChange(Common.cItem item, int num)
        {
			// Exchanges one item stack for soul coins, bringing the coin total to the server's and
			// removing the sent param.
			if (checkServerDisabled()) { yield break; }
			var api = new cApiSoulChangeRequest();
			
			var list = new cItemParam[1];
			list[0] = new cItemParam();
			list[0].Category = (int)item.Category;
			list[0].ID = item.ID;
			list[0].Count = (uint)num;
			api.SoulDatas = list;
			
			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			var res = (cApiSoulChangeResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
            m_SoulCoinIncome = 0;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                int soulCoin = (int)res.SoulCoin - m_GameParamManager.Player.SoulCoin;
                addSoulCoin(soulCoin);
				removeItem(list[0]);
			}
        }
		
		/** 素材系アイテムを魂交換へ変換
        */
        public IEnumerator soulChange(cItemParam[] items)
        {
            // Batch form of soulChange: every sent param is removed on OK.
            if (checkServerDisabled()) { yield break; }
            var api = new cApiSoulChangeRequest();
            api.SoulDatas = items;
            
            var req = cNetworkManager.GetInstance().request(api);
            while(!req.isDone)
            {
                yield return null;
            }
            var res = (cApiSoulChangeResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            m_SoulCoinIncome = 0;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                int soulCoin = (int)res.SoulCoin - m_GameParamManager.Player.SoulCoin;
                addSoulCoin(soulCoin);
                items.ForEach(x => removeItem(x));
            }
        }
		
		/** お金増加
        */
		public int MoneyIncome
		{
			get {
				return m_MoneyIncome;
			}
		}
		
		/** 玉鋼増加
        */
		public int SoulCoinIncome
        {
			get {
                return m_SoulCoinIncome;
			}
		}
		
		/** お金損失
        */
		public int MoneyExpenness
        {
			get {
                // The negative of the last addMoney amount. Example: a sale that added 600 reads
                // -600 here.
                return -m_MoneyIncome;
			}
		}
		
		/** プレゼントボックス情報を更新させる
		 */
		public IEnumerator getPresentBox(Common.cPresentBox box)
		{
			// A null box returns before the server check. On an error the box is updated with
			// null.
			if(box == null) {
				yield break;
			}
			if(checkServerDisabled()) { yield break; }
			cApiPresentBoxGetRequest api=new cApiPresentBoxGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiPresentBoxGetResponse res=(cApiPresentBoxGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The present count is reset to the number of entries the server returned.
				m_GameParamManager.Player.PresentCount=res.present.Length;
				box.update(res.present);
			}else{
				box.update(null);
			}
		}
		
		/** 取得したプレゼント情報をアイテム従所持情報へ格納
        */
		public IEnumerator getPresent(Common.cPresentBox box)
		{
			if(checkServerDisabled()) { yield break; }
			if(box == null) {
				yield break;
			}
			// The box's reserved IDs are sent as the claim list. A null list means nothing to
			// claim.
			var list = box.ReserveGUIDList;
			if(list == null) {
				yield break;
			}
			cApiPresentGetRequest api=new cApiPresentGetRequest();
			api.Rid = list;
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiPresentGetResponse res=(cApiPresentGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{ // アイテムを追加してボックス削除
                // Claimed presents go through addItems, so fetch-needed ones are requested before
                // the box is emptied.
                yield return addItems(res.present);
				box.receive();
				// The count drops by the number of presents returned. AP and money are then set
				// from the response.
				m_GameParamManager.Player.PresentCount-=res.present.Length;

                // プレイヤー情報もあるよ
                var pla = m_GameParamManager.Player;
                pla.setAp((int)res.Ap, res.ApAt);
                pla.Money = (int)res.money;
			}else{
				// ほんとはもう一回Get取れると良い
				box.clearReserve();
			}
		}

        /** チュートリアル進行状態取得
         */
        public IEnumerator getTutorialProcess()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiTutorialProcessGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiTutorialProcessGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                m_GameParamManager.TutorialTable.FirstProcess = (Common.cTutorialTable.eFirstProcess)res.process;
                m_GameParamManager.TutorialTable.FinishTime = new Common.cTime(res.updated_at);
            }
        }

        /** チュートリアル進行状態設定
         */
        public IEnumerator setTutorialProcess()
        {
            if (checkServerDisabled()) { yield break; }
            int process = (int)m_GameParamManager.TutorialTable.FirstProcess;
            bool finish = m_GameParamManager.TutorialTable.IsFinishFirstTutorial;

            // Process 0 is the initial state and is never sent.
            if (process == 0)
            {
                // 初期状態は送信しない
                yield break;
            }
            var api = new cApiTutorialProcessSetRequest();
            api.process = process;
            api.finish = finish;
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiTutorialProcessSetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                if (finish)
                {
                    // On a finished tutorial, FinishTime becomes a new cTime built from the
                    // current server clock.
                    m_GameParamManager.TutorialTable.FinishTime = new Common.cTime(this.Time);
                }
            }
        }
		
		/** くのいち技リスト取得
         */
		public uint[] KunoichiSkill
		{
			get {
				return m_KunoichiSkill;
			}
		}

        /** ローカル通知の設定
         */
        public IEnumerator setLocalNotification()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiLocalNotificationSetRequest();
            // Sends the full notification array from cLocalNotification. The getter below passes
            // the server's copy to cLocalNotification.send.
            api.Param = cLocalNotification.getArray();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiLocalNotificationSetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
        }

        /** ローカル通知の取得
         */
        public IEnumerator getLocalNotification()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiLocalNotificationGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiLocalNotificationGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                cLocalNotification.send(res.Param);
            }
        }

        /** オプションパラメータの取得
         */
        public IEnumerator getOptionParam()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiOptionParamGetRequest();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiOptionParamGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // Options are replaced from the server on OK. setOptionParam sends the current
                // local ones.
                m_GameParamManager.Option.Update(res.Param);
            }
        }

        /** オプションパラメータの設定
         */
        public IEnumerator setOptionParam()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiOptionParamSetRequest();
            api.Param = m_GameParamManager.Option.GetParam();
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiOptionParamSetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
        }
		
		/** オブツー情報の取得
         */
		public IEnumerator syncOfficialInfo()
		{
			if(checkServerDisabled()) { yield break; }
			cApiOfficialInfoSimpleRequest api=new cApiOfficialInfoSimpleRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiOfficialInfoSimpleResponse res=(cApiOfficialInfoSimpleResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
            // Reset first, so the newest-news ID stays 0 unless an OK response reports an ID above
            // 0.
            m_GameParamManager.InfomationNewestID = 0; // 最新ニュースがない場合はボタンを消したいので初期化しておく。
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                if (res.newestID > 0)
                {
                    m_GameParamManager.InfomationNewestID = res.newestID;
                }
            }
			// Info is marked synced even after a failed request, so checkSyncInfo stays true until
			// checkSyncTime clears it.
			m_SyncInfo=true;
		}

		/** キャンペーン情報の取得
         */
		public IEnumerator getCampaignInfomation()
        {
            if (checkServerDisabled()) { yield break; }
			cApiCampaignGetRequest api=new cApiCampaignGetRequest();
			cNetworkRequest req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			cApiCampaignGetResponse res=(cApiCampaignGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// キャンペーン情報を更新
				m_GameParamManager.ManagementData.UpdateCampaignInfomation(res.Param, Time);
                // イベントクエストの解放情報を更新
                m_GameParamManager.ManagementData.UpdateEventQuest(res.Param);
                // イベントクエストのキー開放情報を更新
                var qt = m_GameParamManager.QuestTable;
                // Both quest-table syncs are started without being awaited, so this coroutine may
                // end before they do.
                App.cGameManager.StartCoroutine(qt.syncKeyQuestData());
                App.cGameManager.StartCoroutine(qt.syncQuestFlag(Common.eQuestGenre.Event));
			}
		}
        
        /** エラーレポート送信
         */
        public IEnumerator sendErrorReport(string subject, string body)
        {
            // Sends one report and does not read the response code.
            if (checkServerDisabled()) { yield break; }
			var report = new cReportParam();
			report.subject = subject;
			report.body = body;
			var list = new cReportParam[1];
			list[0]=report;

			var api = new cApiErrorReportRequest();
            api.report = list;
            
            var req = cNetworkManager.GetInstance().request(api);
            while(!req.isDone)
            {
                yield return null;
            }
        }

		/**
		 * PVP情報の取得
		 */
		public IEnumerator bootPvP(Samurai.App.PVP.cPvPGenericInfo info)
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiPvpGetParameterRequest();

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			var res=(cApiPvpGetParameterResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				info.Convert(res);
				// IsCancel records whether the parameter fetch succeeded.
				info.IsCancel=false;
			}
			else
			{
				info.IsCancel=true;
			}
		}

		/**
		 * PVP Battle Request
		 */
		public IEnumerator battlePvP(Samurai.App.PVP.cPvPGenericInfo info,cPvpPlayerListParam param,bool victory, int attackPower, int defencePower, string log)
		{
			if(checkServerDisabled()) { yield break; }

			// Only the first samurai of the opponent entry goes into the encrypted payload, along
			// with the player's current PvP deck numbers, the powers and the log.
			var samurai=param.Samurai[0];
			var player=m_GameParamManager.Player;

			// 暗号化して送る、signatureはAPI上には入っていない。
			var api=new cApiPvpBattleRequest();
			api.EncryptedData=Security.cPVPEncrypt.Encrypt(
				                  param.ID,param.Level,param.Rank,
				                  samurai.ID,samurai.Level,samurai.Parts,
				                  victory,
				                  player.PvPAttackCurrentDeckNo,
				                  player.PvPDefenceCurrentDeckNo,
				                  attackPower,
				                  defencePower,
				                  log);

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			var res=(cApiPvpBattleResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				info.Convert(res);
			}
		}

		/**
		 * バトルポイント回復
		 */
		public IEnumerator BPRecovery(Samurai.App.PVP.cPvPBPRecoveryInfo info)
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiPvpBpRecoveryRequest();

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			var res=(cApiPvpBpRecoveryResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// On OK the recovery is marked successful, and BP and the gem balances come from
				// the server.
				info.Success=true;
				info.Bp=res.Bp;
				m_GameParamManager.Player.setGem((int)res.GemPaid,(int)res.GemFree);
			}
		}

		/** PVP リストの更新
		 */
		public IEnumerator PvPListUpdate(Samurai.App.PVP.cPvPGenericInfo info)
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiPvpListUpdateRequest();

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			var res=(cApiPvpListUpdateResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				info.OpponentPlayers=res.OpponentPlayers;
				info.Bp=res.Bp;
			}
		}

		/** PVP 戦歴
		 */
		public IEnumerator PvpRecordUpdate(Samurai.App.PVP.cPvPGenericInfo info)
		{
            if (checkServerDisabled()) { yield break; }
            var api = new cApiPvpRecordRequest();

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			var res=(cApiPvpRecordResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The record and maximum ranking are stored only on OK.
				info.MaxRanking=res.MaxRanking;
				info.Record=res.Record;
			}

		}

		/** PVP ランキング
		 */
		public IEnumerator PvpRankingUpdate(Samurai.App.PVP.cPvPGenericInfo info)
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiPvpRankingRequest();

			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}

			var res=(cApiPvpRankingResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				info.StandardRankings=res.Rankings;
			}
		}

		/** PVP ランキングの詳細
		 */
		public IEnumerator PvpRankingDetail(string player,Action<cApiPvpRankingDetailResponse> outAction)
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiPvpRankingDetailRequest();
			api.ID=player;
			
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			
			var res=(cApiPvpRankingDetailResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The detail response is handed to the caller only on OK.
				outAction(res);
			}
		}

		/**
		 * キークエストの開放
		 */
		public IEnumerator openKeyQuest(int story)
		{
			if(checkServerDisabled()) { yield break; }
			var api=new cApiKeyQuestOpenRequest();
			api.story=story;
			
			var req=cNetworkManager.GetInstance().request(api);
			while(!req.isDone)
			{
				yield return null;
			}
			
			var res=(cApiKeyQuestOpenResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// The key item the server names is found in the item list and its count is
				// reloaded from the response. The opened quest's end time is then recorded.
				var item=m_GameParamManager.Player.ItemList.find(Common.eItemCategory.Key,res.key);
				item.Count=res.count;   // 所持個数のみリロード

                // 開放したキークエストのデータをマスクする
                m_GameParamManager.QuestTable.openKeyQuestData(story,res.endtime);
			}
		}

        /**
		 * キークエストの更新
		 */
        public IEnumerator getKeyQuest()
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiKeyQuestGetRequest();

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }

            var res = (cApiKeyQuestGetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // 開放したキークエストのデータをアンマスクする
                m_GameParamManager.QuestTable.updateKeyQuestData(res.story, res.endtime);
            }
        }
		/** 難攻不落のパラメータを受け取る
		 */
		public IEnumerator getTowerParam()
		{
            if (checkServerDisabled()) { yield break; }
            var api = new cApiTowerParamRequest();
            
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
			
			var res = (cApiTowerParamResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
				var tower = m_GameParamManager.Tower;
				tower.Init(res.Params);
            }
		}

		/** 難攻不落の挑戦情報を得る
		 */
		public IEnumerator startTower()
		{
            if (checkServerDisabled()) { yield break; }
            var api = new cApiTowerStartRequest();
			// Sends the next enterable floor, the tower ID and the tower deck number.
			api.Floor = (uint)m_GameParamManager.Tower.EnterableFloor;
			api.TowerId = (uint)m_GameParamManager.Tower.ID;
			api.DeckNo = m_GameParamManager.Player.TowerCurrentDeckNo;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
			
			var res = (cApiTowerStartResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
				var tower = m_GameParamManager.Tower;
                // AP is set from the server, and the battle UID plus enemy damage and CP are
                // saved. Then member HP and MP and the tower deck are captured as the battle's
                // starting point.
                m_GameParamManager.Player.setAp((int)res.Ap, res.ApAt);
                tower.StartBattle(res.Uid);
				tower.SaveEnemyDamage(res.EnemyDamage);
				tower.SaveEnemyMP(res.EnemyCP);                
                m_GameParamManager.Player.TowerMember.LoadHPMP(); // 初期値の取得・戦闘開始地点
                m_GameParamManager.Player.setTowerDeck(); // 戦闘オプションもバックアップしておく。
            }
		}

		/** 難攻不落の挑戦を終了する
		 */
		public IEnumerator endTower(bool isWin)
		{
            if (checkServerDisabled()) { yield break; }
            m_isProcessing_endBattle=true; // 戦闘終了HTTPリクエスト信号
			var tower=m_GameParamManager.Tower;
			// Member HP and MP are saved before the request is built, so the lists sent below
			// reflect the state at the end of the battle.
			m_GameParamManager.Player.TowerMember.SaveHPMP();
            var api = new cApiTowerEndRequest();
			api.TowerId = (uint)tower.ID;
			api.Uid = tower.UID;
			api.Success = isWin;
			api.Nonce = cNetworkSecurity.getNonce();
			api.Signature = string.Format("{0,64}",string.Empty);
			// The wave is sent only on a loss; a win sends 0.
			api.Wave = (!isWin) ? tower.Wave : 0;

			api.SamuraiDead = tower.GetSamuraiDeadList();
			api.SamuraiDamage = tower.GetSamuraiDamageList();
			api.SamuraiCP = tower.GetSamuraiMPList();
			api.EnemyDamage = tower.EnemyDamage;
			api.EnemyCP = tower.EnemyMP;

			string pre_body=api.Serialize();
			api.Signature=cNetworkSecurity.getSignature(pre_body);
            
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
			
			var res = (cApiTowerEndResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
				tower.Rewards=res.Rewards;
				tower.PlayerExp=(int)res.PlayerExp;
				for(int i=0;i<res.SamuraiExp.Length;i++)
				{
					tower.SamuraiExp[i]=(int)res.SamuraiExp[i];
				}
				// Gem rewards only raise the present count. Others go through addItem, then
				// addNoItem when rejected.
				foreach(cItemParam p in res.Rewards)
				{
					var item=new Common.cItem(p);
					if(item.Category==Common.eItemCategory.Gem)
					{ // ジェムアイテムはお手玉に配置
						m_GameParamManager.Player.PresentCount+=1;
					}
                    else if (!addItem(item))
                    {
                        yield return App.cGameManager.StartCoroutine(addNoItem(p));
                    }
                }
				// A win clears the wave and sets Money absolutely from the server.
				if(isWin)
				{
					tower.ClearWave();
					m_GameParamManager.Player.Money=(int)res.money;
				}
            }
            m_isProcessing_endBattle = false;
        }

		/** 難攻不落メンバーを設定する
		 */
		public IEnumerator setTowerMember()
		{
            if (checkServerDisabled()) { yield break; }
            m_GameParamManager.Player.TowerMember.CureHPMP();
            // Members are cured first and empty slots get CP 0, then the member and CP lists are
            // sent.
            m_GameParamManager.Player.TowerMember.ClearNoMembersMP(); // サーバー側で不正なパラメータを保存しないためにCPは空のサムライを0にしておく。

			var api = new cApiTowerMemberSetRequest();
			api.Samurai=m_GameParamManager.Player.TowerMember.Members;
			api.CP=m_GameParamManager.Player.TowerMember.MembersMP;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }

			var res = (cApiTowerMemberSetResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK) // 成功しない場合なんて・・・
            {
                // On OK the member list is locked and the cure timer reset from the server time.
                m_GameParamManager.Player.TowerMember.Lock=true;
				m_GameParamManager.Tower.ResetRemainingTime(res.CureAt);
            }
		}

		/** 難攻不落のデッキ編成を設定する
		 */
		public IEnumerator setTowerDeck()
		{
			var decks=m_GameParamManager.Player.TowerMember;

            if (checkServerDisabled()) { yield break; }
			var api = new cApiTowerDeckSetRequest();
			// Every tower deck, up to DeckMax, is converted and sent in one request.
			api.Deck=new cDeckParam[Common.cTowerDeck.DeckMax];
			for(int i=0;i<Common.cTowerDeck.DeckMax;i++)
			{
				api.Deck[i]=decks.Deck[i].ToNetworkParam();
			}

			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			
			var res = (cApiTowerDeckSetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
		}

		/** 難攻不落のデッキ編成を取得する
		 */
		public IEnumerator getTowerDeck()
		{
			if(checkServerDisabled()) { yield break; }
			var api = new cApiTowerDeckGetRequest();
			
			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}

			var res = (cApiTowerDeckGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if(m_ResponseCode == eApiResponseCode.OK)
			{
				// Each returned deck is synced into the tower member slot with the same index.
				for(int i=0;i<res.Deck.Length;i++)
				{
					m_GameParamManager.Player.TowerMember.SyncDeck(i,res.Deck[i]);
				}
			}
		}

		/** 治療を要求する
		 */
        public IEnumerator cureTower(bool FreeFlag, Action<int> UseCallback)
		{
            if (checkServerDisabled()) { yield break; }
            var api = new cApiTowerCureRequest();
			api.TowerId=(uint)m_GameParamManager.Tower.ID;
			api.FreeFlag=FreeFlag;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
			
			var res = (cApiTowerCureResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            // On OK the gem balances are set, the members are cured and unlocked, and the timer is
            // reset. The callback receives the gems spent.
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                var player = m_GameParamManager.Player;
				player.setGem((int)res.GemPaid,(int)res.GemFree);
				player.TowerMember.CureHPMP();
                player.TowerMember.Lock = false;
				m_GameParamManager.Tower.ResetRemainingTime(res.CureAt);

				UseCallback((int)res.GemUsed);
            }
		}

		/** 難攻不落の挑戦を中断する
		 */
		public IEnumerator retireTower(int towerid)
		{
			if(checkServerDisabled()) { yield break; }
			// Signed like the other battle ends. The in-flight flag is cleared after the response
			// whatever the code.
			m_isProcessing_endBattle=true; // 戦闘終了HTTPリクエスト信号
			var api = new cApiTowerRetireRequest();
			api.TowerId = (uint)towerid;
			api.Nonce = cNetworkSecurity.getNonce();
			api.Signature = string.Format("{0,64}",string.Empty);
			
			string pre_body=api.Serialize();
			api.Signature=cNetworkSecurity.getSignature(pre_body);
            
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
			
			var res = (cApiTowerRetireResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			m_isProcessing_endBattle = false;
		}
        
        /** ウェーブ限定のクエスト情報を更新する
         */
        public IEnumerator updateEventQuest() {
			if(checkServerDisabled()) { yield break; }
			var api=new cApiEventQuestGetRequest();
			
			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiEventQuestGetResponse res=(cApiEventQuestGetResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				// On OK the event quest data is replaced.
				m_GameParamManager.ManagementData.UpdateEventQuest(res.Param);
			}
        }
        
        /** APチャージコール
        */
        public IEnumerator ChargeAp() {
			if(checkServerDisabled()) { yield break; }
			var api=new cApiPlayerChargeApRequest();
			
			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiPlayerChargeApResponse res=(cApiPlayerChargeApResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
				var player=m_GameParamManager.Player;
				// AP and gems are both set as absolutes from the server.
				player.setAp((int)res.Ap,res.ApAt);
				player.setGem((int)res.GemPaid,(int)res.GemFree);
			}
		}

        public IEnumerator AutoSell(List<cSellItemParam> items, Action<int> okCallBack)
        {
            if (checkServerDisabled()) { yield break; }
			var api=new cApiExchangeRequest();
			
			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiExchangeResponse res=(cApiExchangeResponse)req.getResponseData();
			m_ResponseCode=(eApiResponseCode)res.code;
			if(m_ResponseCode==eApiResponseCode.OK)
			{
                // The callback gets the money gained before Money is set, for example 1400 minus
                // 1000 gives 400. The server's sold items are appended to the caller's list, then
                // every entry in it is removed and logged.
                okCallBack((int)res.Money - m_GameParamManager.Player.Money);
                m_GameParamManager.Player.Money = (int)res.Money;

                items.AddRange(res.SellItems);

                foreach(var item in items)
                {
                    removeItem(item.Item);
                    cMetaps.TrackSpendItem(item.Item.Category.ToString(), item.Item.ID.ToString(), (int)item.Item.Count);
                }
			}
        }

        /** くノ一に武器を装備するコール
		 * @param kunoichi くノ一
		 * @param weapon 装備武器
		 */
        public IEnumerator kunoichiWeaponEquip(Common.cKunoichi kunoichi, Common.cWeapon weapon)
        {
            if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                // A null weapon is sent as the reserved serial to unequip.
                var api = new cApiKunoichiWeaponEquipRequest();
                api.kunoichi = (uint)kunoichi.ID;
                if (weapon != null)
                    api.weapon = weapon.Serial;
                else
                    api.weapon = RemoveWeaponEequipSerial;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }

                var res = (cApiKunoichiWeaponEquipResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("kunoichiWeaponEquip:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // On OK the previous weapon's Equip flag is cleared before the new one is set or
                // the slot emptied.
                var prebWeapon = kunoichi.Weapon;
                if (prebWeapon != null)
                {
                    prebWeapon.Equip = false;
                }

                if (weapon == null)
                {
                    // 何かしらの理由で、解除を空でやった場合のエラー対策
                    kunoichi.setWeapon(null);
                }
                else if (weapon.Serial == RemoveWeaponEequipSerial)
                {
                    // シリアル0は、解除用の処理のみ行う
                    kunoichi.setWeapon(null);
                }
                else
                {
                    // 武器を装備
                    kunoichi.setWeapon(weapon);
                }
            }
        }

        /** くノ一のスキンを設定するコール
         * @param kunoichi くノ一
         * @param skinItemID スキンアイテムのID
		 */
        public IEnumerator kunoichiSkinEquip(Common.cKunoichi kunoichi, Common.eKunoichiSkinItem skinItemID)
        {
            if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
            if (!isDebugOffline)
            {
                var api = new cApiKunoichiSkinEquipRequest();
                api.kunoichi = (uint)kunoichi.ID;
                api.skin = (uint)skinItemID;

                cNetworkRequest req = cNetworkManager.GetInstance().request(api);
                while (!req.isDone)
                {
                    yield return null;
                }

                var res = (cApiKunoichiSkinEquipResponse)req.getResponseData();
                m_ResponseCode = (eApiResponseCode)res.code;
            }
            else
            {
                UnityEngine.Debug.LogWarning("kunoichiWeaponEquip:offline mode!");
                m_ResponseCode = eApiResponseCode.OK;
            }

            // On OK the kunoichi's skin becomes the requested ID.
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                kunoichi.Skin = skinItemID;
            }
        }

        /** くノ一スキンのカタログを取得するコール
         * @param kunoichi くノ一
         * @param resultCallback スキンカタログをもって呼ばれるコールバック
         */
        public IEnumerator kunoichiSkinCatalog(Common.cKunoichi kunoichi, Action<cKunoichiSkinItemCatalogParam[]> resultCallback)
        {
           if (checkServerDisabled()) { yield break; }  // サーバ無効ならスキップ！
           cApiKunoichiSkinCatalogResponse res = null;
           if (!isDebugOffline)
           {
               var api = new cApiKunoichiSkinCatalogRequest();
               api.kunoichi = (uint)kunoichi.ID;

               cNetworkRequest req = cNetworkManager.GetInstance().request(api);
               while (!req.isDone)
               {
                   yield return null;
               }

               res = (cApiKunoichiSkinCatalogResponse)req.getResponseData();
               m_ResponseCode = (eApiResponseCode)res.code;
           }
           else
           {
               UnityEngine.Debug.LogWarning("kunoichiWeaponCatalog:offline mode!");
               m_ResponseCode = eApiResponseCode.OK;
               resultCallback(null);
           }

			// The catalog from the response is passed to the callback only on OK.
			if (m_ResponseCode == eApiResponseCode.OK)
			{
	           	resultCallback(res.catalog);
			}
        }
		/**
		 * 追い剥ぎ（クエストスキップ）
		 */
		public IEnumerator questSkip(int quest_id, Common.eQuestDifficulty difficulty, int ticket_count, Home.cSkipTicketResultParam result, uint[] apCampaignID)
		{
			// Skips a quest with tickets in a signed request. On OK, the matching skip ticket
			// stack drops by ticket_count and the results are converted. A clear achievement is
			// sent once per result entry, so 3 results send 3.
			if(checkServerDisabled()) { yield break; }
			var player = m_GameParamManager.Player;
			var questInfo = m_GameParamManager.QuestTable.get(quest_id);

			#region HTTP-request
			var api = new cApiQuestSkipRequest();
            api.id = quest_id;
			api.deck = m_GameParamManager.Player.DeckNo;
			api.difficulty = (int)difficulty;
			api.kunoichi = (uint)player.Kunoichi.ID;
			api.ticket = ticket_count;
			api.campaigns = apCampaignID;
			
			api.nonce = cNetworkSecurity.getNonce();
			api.signature = string.Format("{0,64}",string.Empty);
			
			string pre_body=api.Serialize();
			api.signature=cNetworkSecurity.getSignature(pre_body);
			
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            
			var res = (cApiQuestSkipResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
            #endregion
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				#region Body-impact
				{
					var plist = player.ItemList.getCategoryList(Common.eItemCategory.SkipTicket);
					Common.cItem ticket=null;
					foreach(var itm in plist)
					{
						// The ticket is matched on the quest's SkipTicket ID. No matching stack
						// means nothing is deducted.
						if(itm.ID==(uint)questInfo.SkipTicket)
						{
							ticket=itm;
							break;
						}
					}
					if(ticket!=null)
					{
						cMetaps.TrackSpendItem(ticket.Category.ToString(),ticket.ID.ToString(),ticket_count);
						ticket.Count=ticket.Count-ticket_count;
					}
				}
				#endregion
				#region Markdown
				result.Convert(res.results, res);
				#endregion
				#region Achievement
				var qt = m_GameParamManager.QuestTable;
				yield return qt.LoadSenariolFieldDataLists(quest_id);
				for (int i = 0; i < res.results.Length; i++)
				{
					m_GameParamManager.Mission.SendQuestClearAchivement(quest_id, difficulty);
				}
				qt.ReleaseSenarioFieldDataLists();
				#endregion
			}
		}
		/**
		 * スキップで獲得した追加アイテム
		 */
		public IEnumerator questSkip_AddItem(Home.cSkipTicketResultParam result)
		{
			// Gem rewards are skipped by addItems here because the gem check is on.
			yield return addItems(result.RewardAllItemParam.ToArray(), true);
			// Entries of category Gem are counted into PresentCount in addition to being passed to
			// addItems.
			int count = result.RewardAllItemParam.Count(x => x.Category == (int)Common.eItemCategory.Gem);
			m_GameParamManager.Player.PresentCount += count;
		}
		
		/**
		 * 選択チケットの選択リスト取得
		 */
		public IEnumerator chooseListGet(uint ticketId, List<cChooseParam> chooseItemList)
		{
			// The caller's list is cleared first, so it ends empty on failure. This method has no
			// server-disabled check.
			chooseItemList.Clear();
			cApiChooseListGetRequest api=new cApiChooseListGetRequest();
			api.TicketID=ticketId;
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			var res = (cApiChooseListGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				foreach(var item in res.ChooseItems){
					chooseItemList.Add(item);
				}
			}
		}

		/**
		 * 選択チケットの選び所
		 */
		public IEnumerator chooseGet(Common.cItem ticket, cChooseParam chooseParam, Action<cItemParam[]> callback)
		{
			// On OK one ticket is consumed if given, each chosen item is added or sent to
			// addNoItem, and the callback gets the items.
			cApiChooseGetRequest api=new cApiChooseGetRequest();
			api.slotID=(uint)chooseParam.slotID;
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			var res = (cApiChooseGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// update
				if (ticket != null)
					ticket.consume();
				// 追加
				foreach (var item in res.getItems)
				{
					if(!addItem(item))
					{
						yield return App.cGameManager.StartCoroutine(addNoItem(item));
					}
				}
				// 終わり
				callback(res.getItems);
			}
		}

        public IEnumerator equipRune(Common.cSamurai sam, Common.cRune rune, Common.eRuneSlot slot)
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiRuneEquipRequest();
            api.Samurai = sam.Serial;
            // A null rune is sent as serial 0 to clear the slot.
            api.Rune = rune != null ? rune.Serial : 0;
            api.Slot = (uint)slot;
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiRuneEquipResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
				// The same rune in the same slot on another samurai is cleared before it is set on
				// this one.
				var preSamurai= getEquipingSamurai(rune, slot);
				if(preSamurai!=null)
				{
					preSamurai.setRune(null, slot);
				}
                sam.setRune(rune, slot);

                // サムライのHP初期化
                sam.initializeHP();
            }
        }

        Common.cSamurai getEquipingSamurai(Common.cRune rune, Common.eRuneSlot slot)
        {
            // Only an equipped rune is searched for. The first samurai whose rune in that slot is
            // this rune is returned.
            if (rune == null || !rune.Equip)
            {
                return null;
            }

            var samurais = m_GameParamManager.Player.SamuraiList;
            return samurais.FirstOrDefault(x => x.getRune(slot) == rune);
        }

        /** ルーンお気に入り設定
         * @param rune ルーン
         * @param isFav お気に入りフラグ
         */
        public IEnumerator setRuneFavorite(Common.cRune rune, bool isFav)
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiRuneFavoriteRequest();
            api.Rune = rune.Serial;
            api.Favorite = isFav;

            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiRuneFavoriteResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // The favorite flag changes locally only on OK.
                rune.Favorite = isFav;
            }
        }

        /** ルーン売却
         * @param runes ルーンの一覧
         */
        public IEnumerator sellRune(Common.cRune[] runes)
        {
            if (checkServerDisabled()) { yield break; }
            var api = new cApiRuneSellRequest();
            // Serials are sent as ints. On OK Money becomes the server balance and each rune is
            // removed.
            api.Serials = runes.Select(x => (int)x.Serial).ToArray();
            
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }
            var res = (cApiRuneSellResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                var player = m_GameParamManager.Player;
                player.Money = (int)res.Money;
                foreach (var rune in runes)
                {
                    player.removeRune(rune);
                }
            }
        }

        /** サムライのスキルセットの設定
         * @param samurai サムライ
         */
        public IEnumerator setSamuraiSkill(Common.cSamurai samurai)
        {
            var api = new cApiSetSamuraiSkillRequest();
            api.Serial = samurai.Serial;
            // ※0スキルは0が格納される
            api.Skills = Enumerable.Range(0, 3).Select(i => (uint)samurai.getSamuraiSkill(i)).ToArray();
            
            cNetworkRequest req = cNetworkManager.GetInstance().request(api);
            while(!req.isDone)
            {
                yield return null;
            }

            var res = (cApiSetSamuraiSkillResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;

            // エラーは裏側で蹴って、動作的には続ける
        }
		
		/** プロダクト訴求用の情報を取得
		 * @param func プロダクト訴求情報を受け取るコールバック
		 */
		public IEnumerator GetProductAppealData(Action<cAppealParam[]> func)
		{
			cApiAppealInfoGetRequest api = new cApiAppealInfoGetRequest();
			
			cNetworkRequest req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}
			cApiAppealInfoGetResponse res = (cApiAppealInfoGetResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
				// The appeal list is passed to the callback only on OK.
				func(res.appealList);
			}
		}

		/** 出張所情報の取得
		 * @param id 取得するURLダウンロードアイテムID
		 */
		public IEnumerator getCommonInformation(uint id, Action<cCommonWebDetailParam[]> callback)
        {
            if (checkServerDisabled()) { yield break; }
            cApiCommonInformationRequest api = new cApiCommonInformationRequest();
			api.Id = id;
            var req = cNetworkManager.GetInstance().request(api);
            while (!req.isDone)
            {
                yield return null;
            }

            var res = (cApiCommonInformationResponse)req.getResponseData();
            m_ResponseCode = (eApiResponseCode)res.code;
            if (m_ResponseCode == eApiResponseCode.OK)
            {
                // The details are passed to the callback only on OK.
                callback(res.Details);
            }
        }

		/**　ポイントクエスト情報のダウンロードを受ける。
		 */
		public IEnumerator getPointQuestParam(int id, App.Common.cPointQuestParam param)
		{
			var api = new cApiPointQuestStageSelectRequest();
			api.ID = id;

			var req = cNetworkManager.GetInstance().request(api);
			while (!req.isDone)
			{
				yield return null;
			}

			var res = (cApiPointQuestStageSelectResponse)req.getResponseData();
			m_ResponseCode = (eApiResponseCode)res.code;
			if (m_ResponseCode == eApiResponseCode.OK)
			{
                // On OK the ID and the returned end time, rewards, info ID, points and bonus unit
                // list are written into the caller's param.
                param.ID = id;
                param.Update(res.EndAt, res.Rewards, res.InfoID, res.TotalPoint, null, res.BonusUnitList);
            }
		}
    }
}
