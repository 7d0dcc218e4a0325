/*
 * Loads and holds the assets a quest field needs as one shared instance: the kunoichi model, each
 * deployed samurai's body and weapon, up to two enemy models with their weapons, the battle stage,
 * shadow and battle point, plus skill icon atlases in high-spec mode. `load` is a coroutine that
 * first unloads anything held. It then starts a worker thread that gathers the distinct enemy IDs,
 * pools the asset loads into `corList` and runs them in three batches. Finally it passes the enemy
 * IDs to the battle demo loading, which keeps running after `load` returns. Progress is exposed
 * through `m_loadProcessEnd` and `m_loadDemoPhase`, and listeners are told about changes through
 * `WantRepaint`. `reloadSamurai` and `reloadEnemyDemo` swap one deck slot or the enemy set in
 * place of a full reload.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Samurai.App.Field {
	using Battle;
	using Common;

	public class cFieldAssetCache {
		//=========================================================================
		//	クラス変数.
		//=========================================================================
		private static cFieldAssetCache					m_This					= null;
		//=========================================================================
		//	静的メソッド.
		//=========================================================================
		public static cFieldAssetCache get() {
			// Created lazily on the first call; later calls return the same object until `release`
			// clears it.
			if (m_This == null) {
				m_This = new cFieldAssetCache();
			}
			return m_This;
		}

		public static bool exists() {
			return (m_This != null);
		}

		/// <summary>
		/// Backing delegate for `WantRepaint`; `CallRepaint` invokes every subscriber in one call.
		/// </summary>
		private System.Action WantRepaintDelegate;
		public event System.Action WantRepaint {
			add 	{WantRepaintDelegate += value;}
			remove 	{WantRepaintDelegate -= value;}
		}

		public void CallRepaint() {
			// The delegate is null while nobody is subscribed, so it is checked before invoking.
			if (WantRepaintDelegate != null) {
				WantRepaintDelegate();
			}
		}

		/// <summary>
		/// Unloads everything before dropping the instance, so the next `get` starts from an empty
		/// cache.
		/// </summary>
		public static void release() {
			if (m_This != null) {
				m_This.unload();
				m_This = null;
			}
		}
		//=========================================================================
		//	コンストラクタ.
		//=========================================================================
		public cFieldAssetCache() {
			// The lists exist from construction, so the lookup methods return null instead of
			// throwing before any load.
			samuraiResource = new List<cSamuraiResource>();
			samuraiWeaponResource = new List<cWeaponResource>();
		}
		//=========================================================================
		//	定数・定義.
		//=========================================================================
		public enum eCache {
			/// <summary>
			/// Values index `m_AssetList`. `Enemy1`/`Enemy2` and `EnemyWeapon1`/`EnemyWeapon2` are
			/// adjacent so the party index 0 or 1 can be added to the first one. `Max` sizes the
			/// array.
			/// </summary>
			Kunoichi = 0,
			Enemy1,
			Enemy2,
			EnemyWeapon1,
			EnemyWeapon2,
			BattleStage,
			Shadow,
			BattlePoint0,
			Max,
		}
		//=========================================================================
		//	メンバ変数.
		//=========================================================================
		private cAssetBundle[]							m_AssetList				= null;

		/// <summary> 武者リソース. </summary>
		public List<cSamuraiResource>					samuraiResource			{get; private set;}
		/// <summary> 武者武器リソース. </summary>
		public List<cWeaponResource>					samuraiWeaponResource	{get; private set;}
		/// <summary> キャッシュ済み？ </summary>
		public bool										Cached					{get{return m_AssetList != null;}}

		/// <summary>
		/// `unload` sets this to null, so `load` and `reloadEnemyDemo` recreate it when it is
		/// missing.
		/// </summary>
		private cBattleDemoResource			m_BattleDemo					= new cBattleDemoResource();
		/// <summary>
		/// Returns null instead of throwing while no demo resource exists.
		/// </summary>
		public cBattleDemoDictionary		demo							{get{return (m_BattleDemo == null)?null:m_BattleDemo.demo;}}
		public cBattleDemoResource			BattleDemo						{get{return m_BattleDemo;}}
		/// <summary>
		/// Only `loadDemoSolo` advances this, and it never lowers the value until it is reset to
		/// `Start`.
		/// </summary>
		private cBattleDemoResource.eLoadSoloPhase	m_loadDemoPhase;
		public cBattleDemoResource.eLoadSoloPhase	loadDemoPhase			{get{return m_loadDemoPhase;}}

		// 共通UIアトラス
		private List<aCommonUI2DIcon>					m_commonUIAtlasList		= new List<aCommonUI2DIcon>();

		/// <summary> ロード処理（全体）が終った状態. </summary>
		private bool									m_loadProcessEnd		= false;
		public bool										loadProcessEnd			{get{return m_loadProcessEnd;}}
		/// <summary> ロード処理（デモ部分）が終った状態. </summary>
		public bool										loadDemoCommonEnd		{get{return (m_loadDemoPhase >= cBattleDemoResource.eLoadSoloPhase.CommonEnd);}}
		/// <summary> ロード処理（デモ部分）が終った状態. </summary>
		public bool										loadDemoMainSamuraiEnd	{get{
				// The threshold is the demo's samurai dictionary count plus 3, capped at the
				// integer value of `SamuraiLoadEnd4`. For example, a count of 2 gives min(5, cap).
				if (m_BattleDemo == null) {return false;}
				int samuraiPhase = m_BattleDemo.samuraiDictCount + 4 - 1;
				int phaseCap = (int)cBattleDemoResource.eLoadSoloPhase.SamuraiLoadEnd4;
				return ((int)m_loadDemoPhase >= Mathf.Min(samuraiPhase, phaseCap));
			}}
		/// <summary> ロード処理（デモ部分）が終った状態. </summary>
		public bool										loadDemoEnd				{get{return (m_loadDemoPhase == cBattleDemoResource.eLoadSoloPhase.Finish);}}
		//=========================================================================
		//	メソッド.
		//=========================================================================
		/// <summary> アセット取得. </summary>
		public cAssetBundle getAssetBundle(eCache id) {
			// Requires `load` to have created `m_AssetList`, which `Cached` reports. An empty slot
			// only logs a warning and returns null.
			if (m_AssetList[(int)id] == null) {
				Debug.LogWarning("no load! " + id);
			}
			cAssetBundle bundle = m_AssetList[(int)id];
			if (bundle != null) {
				// Each successful fetch adds a reference, so the caller takes on releasing it.
				bundle.AddReference();
			}
			return bundle;
		}
		/// <summary> 武者リソース取得. </summary>
		public cSamuraiResource getSamuraiResource(cSamurai samurai) {
			// Matches the resource's `DetermineName` against the samurai's `ActorPath`, the key
			// `load` registered it under. Returns the first match, or null when there is none.
			int index = samuraiResource.FindIndex(x => x.DetermineName == samurai.ActorPath);
			if (index >= 0) {
				return samuraiResource[index];
			}
			return null;
		}
		/// <summary> 武者武器リソース取得. </summary>
		public cWeaponResource getSamuraiWeaponResource(cSamurai samurai) {
			var pm					= cGameManager.GetInstance().ParamManager;
			// Uses `WeaponWithDefault`, as `load` does, so the path looked up is the same one the
			// weapon resource was stored under.
			cWeaponData weapon		= pm.getWeaponData(samurai.WeaponWithDefault);
			int index = samuraiWeaponResource.FindIndex(x => x.DetermineName == weapon.ActorPath);
			if (index >= 0) {
				return samuraiWeaponResource[index];
			}
			return null;
		}
		/// <summary> ロード. </summary>
		public IEnumerator load(cResourceManager ResourceManager, cFieldData fielddata) {
			var mng = cGameManager.GetInstance();
			// High-spec mode raises the number of samurai slots loaded from 4 to 7 and adds the
			// atlas batch.
			var highSpeckMode = mng.HighSpecMode;

			// フラグ初期化.
			m_loadProcessEnd			= false;

			// 展開済みのものを削除.
			unload();
			// `unload` above has nulled the demo resource, so a fresh one is created here.
			if (m_BattleDemo == null) {
				m_BattleDemo = new cBattleDemoResource();
			}

			// Cleared before the worker thread refills it, so IDs from an earlier field are never
			// handed on.
			m_battleDemoEnemyIds		= null;

			// バトルデモではないので、クエスト用のを生成＆ロード開始.
			m_AssetList = new cAssetBundle[(int)eCache.Max];
			// 武者配備番号と武者IDと武器IDがあるとき.
			var pm						= mng.ParamManager;
			var deck					= pm.Player.Deck;

			// Collects the pending coroutines. `cCoroutine.Run` steps them together and is polled
			// once per frame below.
			ArrayList					corList				= new ArrayList();

			// Runs off the main thread. It walks every member of every enemy party and keeps each
			// ID once, where `dupl` stays true only when the ID is not yet in `idlist`. For
			// example, parties [A,B] and [B,C] give [A,B,C]. Members are not filtered, so a `NULL`
			// ID also appears once.
			var battledemoThread = cThread.Start(()=>{
				if (fielddata != null) {
					ArrayList idlist = new ArrayList();
					for (int i = 0; i < cFieldData.EnemyMax; i++) {
						cEnemyParty party = fielddata.getEnemyPartyByID(i);
						if (party != null) {
							for (int j = 0; j < cEnemyParty.MemberMax; j++) {
								eEnemy enemyId = party.getEnemyID(j);
								var dupl = true;
								foreach (eEnemy id in idlist) {
									if (id == enemyId) {
										dupl = false;
										break;
									}
								}
								if (dupl) {
									idlist.Add(enemyId);
								}
							}
						}
					}
					m_battleDemoEnemyIds = new eEnemy[idlist.Count];
					for (int i = 0; i < m_battleDemoEnemyIds.Length; i++) {
						// The ArrayList holds the enums boxed, so each one is cast through int
						// back to `eEnemy`.
						m_battleDemoEnemyIds[i] = (eEnemy)(int)idlist[i];
					}
				}
			});

			// Pooled early, so the demo preprocessing starts as soon as the thread finishes
			// instead of after all loads.
			cCoroutine.Pool(battleDemoThreadEndWait(battledemoThread), corList);

			// くのいちをロード.
			cKunoichi kunoichi = pm.Player.Kunoichi;
			{
				string path = kunoichi.Data.ActorPathFromSkin(eKunoichiSkinUsed.InQuest, false);
				m_AssetList[(int)cFieldAssetCache.eCache.Kunoichi] = ResourceManager.Load(path, false);
			}
			// The bundle load has already started; this pooled coroutine only waits for it to
			// finish.
			cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)eCache.Kunoichi]), corList);

			// 武者データロード.
			int samuraiMax	= (highSpeckMode ? 7 : 4);
			// Empty deck slots are skipped, so fewer than `samuraiMax` resources may be created.
			for (int i = 0; i < samuraiMax; i++) {
				cSamurai load_samurai = deck.getSamurai(i);
				if (load_samurai == null) {
					continue;
				}
				int resNum = samuraiResource.Count;
				cSamuraiResource samRes = cSamuraiResource.NewOrAddRef<cSamuraiResource>(samuraiResource, load_samurai.ActorPath, i);
				// `NewOrAddRef` adds a list entry only for a path not yet present. A changed count
				// therefore means a new resource that needs loading. Slots sharing a path only add
				// a reference, so two slots with the same `ActorPath` cause one load.
				if (resNum != samuraiResource.Count) {
					cCoroutine.Pool(samRes.load(), corList);
				}
				cWeaponData weapon_data	= pm.getWeaponData(load_samurai.WeaponWithDefault);//default追加
				// Without weapon data the slot gets no weapon resource.
				if (weapon_data != null) {
					resNum = samuraiWeaponResource.Count;
					cWeaponResource wepRes = cWeaponResource.NewOrAddRef<cWeaponResource>(samuraiWeaponResource, weapon_data.ActorPath, i);
					if (resNum != samuraiWeaponResource.Count) {
						cCoroutine.Pool(wepRes.load(), corList);
					}
				}
			}
			// Steps the pooled coroutines, yielding a frame between calls, until `Run` returns
			// false. This batch must finish before the atlases are queued.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}

			if (highSpeckMode) {
				// 武将アトラス.
				for (int i = 0; i < cDeck.SamuraiMax; i++) {
					var samurai = deck.getSamurai(i);
					if (samurai != null) {
						for (int j = 0; j < cSamuraiData.SamuraiSkillMax; j++) {
							var skillID = samurai.getSamuraiSkill(j);
							if (skillID != eSamuraiSkill.NULL) {
								var skillData	 = pm.getSamuraiSkillData(skillID);
								var iconAtlas	 = new cCommonUISkillIcon();
								cCoroutine.Pool(iconAtlas.loadAtlas(skillData.Icon, false), corList);
								// Kept in the list so `unload` can release every icon atlas
								// created here.
								m_commonUIAtlasList.Add(iconAtlas);
							}
						}
						var leaderSkillID = samurai.getLeaderSkill();
						if (leaderSkillID != eLeaderSkill.NULL) {
							var skillData	 = pm.getLeaderSkillData(leaderSkillID);
							var iconAtlas	 = new cCommonUISkillIcon();
							cCoroutine.Pool(iconAtlas.loadAtlas(skillData.Icon, false), corList);
							m_commonUIAtlasList.Add(iconAtlas);
						}
						cCoroutine.Pool(samurai.loadAtlas(false), corList);
					}
				}
				var kunoichiE	 = pm.Player.Kunoichi;
				cCoroutine.Pool(kunoichiE.loadPursuitAtlas(eKunoichiSkinMode.WithEvent), corList);
			}

			// Second batch: the atlases queued above.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}

			if (fielddata != null) {
				// 敵をロード.
				for (int i = 0; i < 2; i++) {
					cEnemyParty party = fielddata.getEnemyPartyByID(i);
					if (party != null && party.getEnemyID(0) != eEnemy.NULL) {
						cEnemy enemy = party.createEnemy(0);
						string physicsPath = enemy.PrefabNamePath;
						m_AssetList[(int)cFieldAssetCache.eCache.Enemy1 + i] = ResourceManager.Load(physicsPath, false);
						cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.Enemy1 + i]), corList);

						if (enemy.Data.Figure == eEnemyFigure.USE_PLAYER && enemy.Data.Figure_weapon != eWeapon.NULL) {
							cWeaponData weapon_data		= pm.getWeaponData(enemy.Data.Figure_weapon);
							m_AssetList[(int)cFieldAssetCache.eCache.EnemyWeapon1 + i]	= ResourceManager.Load(weapon_data.ActorPath, false);
							cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.EnemyWeapon1 + i]), corList);
						}
					}
				}
				{
					// The stage is the one bundle loaded with the second argument set to true.
					string path = fielddata.GetBattleName();
					m_AssetList[(int)cFieldAssetCache.eCache.BattleStage] = ResourceManager.Load(path, true);
				}
				cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.BattleStage]), corList);
			}
			// 念のためシャドウとポイントもロード.
			m_AssetList[(int)cFieldAssetCache.eCache.Shadow] = ResourceManager.Load("Actor/Public/shadow/shadow", false);
			// Shadow and battle point are loaded even when `fielddata` is null.
			cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.Shadow]), corList);

			m_AssetList[(int)cFieldAssetCache.eCache.BattlePoint0] = ResourceManager.Load("BattlePoint/BattlePoint0a", false);
			cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.BattlePoint0]), corList);


			// Third batch: enemies, stage, shadow and battle point.
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}


			// `m_battleDemoEnemyIds` is read only after `Done`, once the worker thread has
			// finished writing it.
			while (!battledemoThread.Done) {
				yield return null;
			}
			if(battledemoThread.Error != null) {
				Debug.LogException(battledemoThread.Error);
			}
			// With field data, the demo loads in a separate coroutine that `load` does not wait
			// for. Without it, the demo phase is marked `Finish` at once.
			if (fielddata != null) {
				cGameManager.StartCoroutine(loadDemoSolo(m_battleDemoEnemyIds));
			} else {
				m_loadDemoPhase = cBattleDemoResource.eLoadSoloPhase.Finish;
				CallRepaint();
			}

			// 手数を減らすため不要になったアセットの解放
			cGameManager.UnloadUnusedAssets();

			CallRepaint();

			// Set while the demo may still be loading; callers needing the demo check
			// `loadDemoEnd` as well.
			m_loadProcessEnd = true;
		}

		/// <summary>
		/// Starts the demo preprocessing only when the thread ended without an error.
		/// `loadDemoSolo` waits for that preprocessing to end.
		/// </summary>
		private IEnumerator battleDemoThreadEndWait(cThread battledemoThread) {
			var mng = cGameManager.GetInstance();
			var pm = mng.ParamManager;
			while (!battledemoThread.Done) {
				yield return null;
			}
			if(battledemoThread.Error != null) {
				Debug.LogException(battledemoThread.Error);
			} else {
				cGameManager.StartCoroutine(m_BattleDemo.loadSoloPreprocess(pm, pm.Player, m_battleDemoEnemyIds));
			}
		}
		/// <summary>
		/// Written by the worker thread started in `load`.
		/// </summary>
		private eEnemy[] m_battleDemoEnemyIds		= null;
		public IEnumerator loadDemoSolo(eEnemy[] battleDemoEnemyIds) {
			// Resetting to `Start` makes all the demo progress properties read false again.
			m_loadDemoPhase = cBattleDemoResource.eLoadSoloPhase.Start;
			var mng = cGameManager.GetInstance();
			var pm = mng.ParamManager;
			while (!m_BattleDemo.loadSoloPreprocessEnd) {
				yield return null;
			}
			yield return m_BattleDemo.loadSolo(pm, pm.Player, battleDemoEnemyIds, false, (cBattleDemoResource.eLoadSoloPhase p)=>{
				// Keeps the phase from going backwards. If the phase is at 5 and a callback
				// reports 3, it stays 5. Each report triggers a repaint.
				m_loadDemoPhase = ((int)m_loadDemoPhase > (int)p) ? m_loadDemoPhase : p;
				CallRepaint();
			});
			m_loadDemoPhase = cBattleDemoResource.eLoadSoloPhase.Finish;
			CallRepaint();
		}

		/// <summary>
		/// Returns a two-slot array. Slot 0 holds the resource when this deck index already uses
		/// `path`; the index is detached from it for now. Slot 1 holds a resource that
		/// `NewOrAddRef` has just created and that must be loaded. When the index used a different
		/// path, its old resource is released instead.
		/// </summary>
		private	aSamuraiResourceBase[]	reloadSamuraiResource<T>(List<T> list, int samuraiDeckIndex, string path) where T : aSamuraiResourceBase, new() {
			var reloadInfo	= new aSamuraiResourceBase[2];
			T beResource	= aSamuraiResourceBase.Find<T>(list, path);
			T nowResource	= aSamuraiResourceBase.Find<T>(list, samuraiDeckIndex);
			if (nowResource != null && beResource != null && nowResource == beResource) {
				reloadInfo[0] = beResource;
				nowResource.RemoveDeck(samuraiDeckIndex);
			} else {
				aSamuraiResourceBase.Release<T>(list, samuraiDeckIndex);
			}
			T newResource	= aSamuraiResourceBase.NewOrAddRef<T>(list, path, samuraiDeckIndex);
			// A count of 1 means nothing else held the path, so it is new and still needs loading.
			if (newResource.ReferenceCount == 1) {
				reloadInfo[1] = newResource;
			}
			return reloadInfo;
		}
		private void releaseFindSamuraiResource<T>(List<T> list, int samuraiDeckIndex, aSamuraiResourceBase[] reloadInfo) where T : aSamuraiResourceBase, new() {
			// Runs only when the path was unchanged. It releases what this deck index holds, then
			// reattaches the index to the original resource with `AddDeck`.
			if (reloadInfo != null && reloadInfo[0] != null) {
				aSamuraiResourceBase.Release<T>(list, samuraiDeckIndex);
				reloadInfo[0].AddDeck(samuraiDeckIndex);
			}
		}
		/// <summary>
		/// Does nothing for an empty slot. Body and weapon are swapped and loaded, the bookkeeping
		/// is restored, and then the demo samurai for this slot is reloaded.
		/// </summary>
		public IEnumerator reloadSamurai(int samuraiDeckIndex) {
			var							corList				= new ArrayList();

			var mng					= cGameManager.GetInstance();
			var pm					= mng.ParamManager;
			var deck				= pm.Player.Deck;

			aSamuraiResourceBase[]		reloadInfo			= null;
			aSamuraiResourceBase[]		reloadWeaponInfo	= null;
			// 武者配備番号と武者IDと武器IDがあるとき
			cSamurai samurai = deck.getSamurai(samuraiDeckIndex);
			if (samurai == null) {
				yield break;
			}
			// 武者データロード
			reloadInfo	= this.reloadSamuraiResource<cSamuraiResource>(samuraiResource, samuraiDeckIndex, samurai.ActorPath);
			if (reloadInfo[1] != null) {
				cCoroutine.Pool(reloadInfo[1].load(), corList);
			}
			// 武者の武器データロード
			cWeaponData weapon_data	= pm.getWeaponData(samurai.WeaponWithDefault);//default追加
			// Without weapon data `reloadWeaponInfo` stays null, which
			// `releaseFindSamuraiResource` accepts.
			if (weapon_data == null) {} else {
				// 武者データロード
				reloadWeaponInfo	= this.reloadSamuraiResource<cWeaponResource>(samuraiWeaponResource, samuraiDeckIndex, weapon_data.ActorPath);
				if (reloadWeaponInfo[1] != null) {
					cCoroutine.Pool(reloadWeaponInfo[1].load(), corList);
				}
			}
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			// Runs only after the loads above have finished.
			this.releaseFindSamuraiResource<cSamuraiResource>(samuraiResource,       samuraiDeckIndex, reloadInfo);
			this.releaseFindSamuraiResource <cWeaponResource>(samuraiWeaponResource, samuraiDeckIndex, reloadWeaponInfo);
			// 演舞場
			yield return mng.Mb.StartCoroutine(m_BattleDemo.reloadSoloSamurai(pm.Player, samuraiDeckIndex));
			CallRepaint();
		}
		/// <summary>
		/// Expects `load` to have created `m_AssetList`, and dereferences `fielddata` without a
		/// null check. It replaces only the enemy bundles and the demo's enemy data.
		/// </summary>
		public IEnumerator reloadEnemyDemo(cResourceManager ResourceManager, cFieldData fielddata) {

			var mng						= cGameManager.GetInstance();
			var pm						= mng.ParamManager;

			// フラグ初期化.
			m_loadProcessEnd			= false;
			// A missing demo resource needs a full `loadSolo`; an existing one only needs its
			// enemies replaced.
			var demoNew = false;
			// バトルデモ初期化.
			if (m_BattleDemo != null) {
				m_BattleDemo.releaseEnemy();
			} else {
				m_BattleDemo = new cBattleDemoResource();
				demoNew = true;
			}

			if (m_AssetList != null) {
				for (int i = 0; i < 2; i++) {
					// Clears both enemy slots first, so a party missing from the new field leaves
					// its slot empty.
					unload((int)cFieldAssetCache.eCache.Enemy1 + i);
					unload((int)cFieldAssetCache.eCache.EnemyWeapon1 + i);
				}
			}

			// A local captured by the thread lambda; it is read only after `Done`.
			eEnemy[] battleDemoEnemyIds = null;

			// Same deduplication as in `load`, but the result goes into the local instead of
			// `m_battleDemoEnemyIds`.
			var battledemoThread = cThread.Start(()=>{
				ArrayList idlist = new ArrayList();
				for (int i = 0; i < cFieldData.EnemyMax; i++) {
					cEnemyParty party = fielddata.getEnemyPartyByID(i);
					if (party != null) {
						for (int j = 0; j < cEnemyParty.MemberMax; j++) {
							eEnemy enemyId = party.getEnemyID(j);
							var dupl = true;
							foreach (eEnemy id in idlist) {
								if (id == enemyId) {
									dupl = false;
									break;
								}
							}
							if (dupl) {
								idlist.Add(enemyId);
							}
						}
					}
				}
				battleDemoEnemyIds = new eEnemy[idlist.Count];
				for (int i = 0; i < battleDemoEnemyIds.Length; i++) {
					battleDemoEnemyIds[i] = (eEnemy)(int)idlist[i];
				}
			});

			ArrayList					corList				= new ArrayList();
			// 敵をロード.
			for (int i = 0; i < 2; i++) {
				cEnemyParty party = fielddata.getEnemyPartyByID(i);
				if (party != null && party.getEnemyID(0) != eEnemy.NULL) {
					cEnemy enemy = party.createEnemy(0);
					string physicsPath = enemy.PrefabNamePath;
					m_AssetList[(int)cFieldAssetCache.eCache.Enemy1 + i] = ResourceManager.Load(physicsPath, false);
					cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.Enemy1 + i]), corList);

					if (enemy.Data.Figure == eEnemyFigure.USE_PLAYER && enemy.Data.Figure_weapon != eWeapon.NULL) {
						cWeaponData weapon_data		= pm.getWeaponData(enemy.Data.Figure_weapon);
						m_AssetList[(int)cFieldAssetCache.eCache.EnemyWeapon1 + i]	= ResourceManager.Load(weapon_data.ActorPath, false);
						cCoroutine.Pool(cCoroutine.IsLoading(m_AssetList[(int)cFieldAssetCache.eCache.EnemyWeapon1 + i]), corList);
					}
				}
			}
			while (cCoroutine.Run(corList, 50)) {
				yield return null;
			}
			while (!battledemoThread.Done) {
				yield return null;
			}
			if(battledemoThread.Error != null) {
				Debug.LogException(battledemoThread.Error);
			}
			if (demoNew == true) {
				// Passes `true` where `loadDemoSolo` passes `false`, and reports no progress, so
				// `m_loadDemoPhase` is left unchanged here.
				yield return m_BattleDemo.loadSolo(pm, pm.Player, battleDemoEnemyIds, true);
			} else {
				yield return m_BattleDemo.reloadSoloEnemy(battleDemoEnemyIds);
			}

			// 手数を減らすため不要になったアセットの解放
			cGameManager.UnloadUnusedAssets();

			CallRepaint();
			// フラグ設定.
			m_loadProcessEnd =  true;
		}

		/// <summary>
		/// Releases in this order: bundles, the demo, the samurai and weapon resources, then the
		/// atlases. It returns early when `m_AssetList` is null, so the demo and resources are then
		/// left as they are.
		/// </summary>
		private void unload() {
			if (m_AssetList == null) return;

			// リソース開放.
			for (int i = 0; i < (int)eCache.Max; i++) {
				unload(i);
			}
			m_AssetList	= null;

			if (m_BattleDemo != null) {
				m_BattleDemo.release();
				m_BattleDemo = null;
			}

			// `Release` is called until the count reaches zero, which drops every reference
			// however many deck slots shared the resource.
			foreach (cSamuraiResource resource in samuraiResource) {
				while (resource.Release() > 0);
			}
			samuraiResource.Clear();

			foreach (cWeaponResource resource in samuraiWeaponResource) {
				while (resource.Release() > 0);
			}
			samuraiWeaponResource.Clear();

			var mng					= cGameManager.GetInstance();
			var highSpeckMode		= mng.HighSpecMode;
			// Mirrors the high-spec-only atlas loading in `load`.
			if (highSpeckMode) {
				var pm = mng.ParamManager;
				// 武者シルエットアトラス
				var deck				= pm.Player.Deck;
				for (int samuraiTypesIndex = 0; samuraiTypesIndex < cDeck.SamuraiMax; samuraiTypesIndex++) {
					var samurai		= deck.getSamurai(samuraiTypesIndex);
					if (samurai == null) {
						continue;
					}
					samurai.releaseAtlas();
				}
				// くのいちの戦国演舞アトラス
				var kunoichiB	 = pm.Player.Kunoichi;
				kunoichiB.releasePursuitAtlas();
			}
			// 共通UIアトラス
			foreach (aCommonUI2DIcon atlas in m_commonUIAtlasList) {
				atlas.releaseAtlas();
			}
			m_commonUIAtlasList.Clear();
			CallRepaint();

			// `load` sets this back to true only after all its batches finish.
			m_loadProcessEnd = false;
		}

		/// <summary>
		/// The caller must ensure `m_AssetList` is not null. This repaints per slot, so a full
		/// `unload` notifies `Max` + 1 times.
		/// </summary>
		private void unload(int index) {
			if (m_AssetList[index] != null) {
				m_AssetList[index].Unload(false);
				m_AssetList[index] = null;
			}

			CallRepaint();
		}
	}
}
