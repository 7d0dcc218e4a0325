/*
 * Loads and reloads the battle scene as coroutines. Load shows a wait or tips/download indicator
 * unless preloading and runs the setup steps. It then runs Load_Common and the loader for the
 * current mode, and waits on two completion flags before releasing the shadow and active bundles
 * and calling Load_End. Reload reuses the loaded scene: it resets flags and states, rebuilds
 * objects and reattaches each main-deck samurai actor to its battle point. Load_Common waits for
 * any pending field asset caches, loads bundles and prefabs together as one pooled coroutine
 * batch, then sets up battle point positions and lighting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{

		/// <summary> ロード </summary>
		public override IEnumerator Load()
		{
			// Captured once so that the show step and the matching hide step at the end pick the
			// same branch: ShowLoading when coming from FieldMain, tips and download otherwise.
			string prevSceneName = SceneManager.PreviousSceneName;

			m_GameParamManager	= cGameManager.GetInstance().ParamManager;
			m_Player			= m_GameParamManager.Player;
			
			// preload中以外はWaitアイコンとDLアイコンを表示
			if (!this.Preload)
			{
				if (prevSceneName == "FieldMain")
				{
					GenericUI.ShowLoading(true);
				}
				else
				{
					// Tips and download are only turned on when tips are not already showing, but
					// the hide branch below turns both off regardless.
					if (!GenericUI.IsTipsShow())
					{
						GenericUI.ShowTips(true);
						GenericUI.ShowDownload(true, 1f, true, 0.99f);
					}
				}
			}

			// m_lc only times this load; it is set to null once Load finishes.
			m_lc = new Samurai.SDebug.cLoadCheck(eTTY.Battle);
			m_lc.TimeLog("start Load");

			SetupSceneParam();
			SetupPrevMemberChangeSamuraiList();

			InitializeBattleFlags();
			InitializeBattleStates();
			InstantiateBattleObjects(false);
			// Load_Common has to finish first because it fills m_ShadowAB and m_ActiveAB and
			// computes the default battle point positions.
			yield return cGameManager.StartCoroutine(Load_Common());
			
			// A mode other than these three skips mode-specific loading and goes straight to the
			// waits below.
			switch (m_Mode)
			{
				case eMode.Solo:
					{
						yield return cGameManager.StartCoroutine(Load_Solo());
						break;
					}
				case eMode.Multi:
					{
						yield return cGameManager.StartCoroutine(Load_Multi());
						break;
					}
				case eMode.PVPStandard:
					{
						yield return cGameManager.StartCoroutine(Load_PVPStandard());
						break;
					}
			}

			// Polled one frame at a time. If isLoadBattleDemoCommonEnded is never set, Load never
			// completes and the indicators stay up.
			while(!isLoadBattleDemoCommonEnded)
			{
				yield return null;
			}
			
			// Both bundles were set by Load_Common. They are unloaded only after every mode loader
			// and the battle demo common wait have finished.
			m_ShadowAB.Unload(false);
			m_ActiveAB.Unload(false);

			while (!m_loadedThumbnail)
			{
				yield return null;
			}

			Load_End();
			
			m_lc.TimeLog("Load ended...");
			m_lc = null;

			// Waitアイコン、DLアイコンを非表示
			if (!this.Preload)
			{
				if (prevSceneName == "FieldMain")
				{
					GenericUI.ShowLoading(false);
				}
				else
				{
					GenericUI.ShowTips(false);
					GenericUI.ShowDownload(false, 1f, true, 0.99f);
				}
			}
		}

		/// <summary> リロード </summary>
		public override IEnumerator Reload()
		{
			// Unlike Load, Reload shows no loading indicators and runs no SetupSceneParam or
			// SetupPrevMemberChangeSamuraiList.
			m_lc = new Samurai.SDebug.cLoadCheck(eTTY.Battle);
			m_lc.TimeLog("start Reload");

							// Reload reuses the loaded scene. PVP has no mode-specific reload step;
							// Multi reads the encountered party again.
							m_UIMain.InitTurn();
							
							InitializeBattleFlags();
							InitializeBattleStates();
							// Passes true where Load passes false, so object instantiation can
							// take the reload path.
							InstantiateBattleObjects(true);
							InitializeReserveSamurai();

							yield return cGameManager.StartCoroutine(Reload_Common());
							
							switch (m_Mode)
							{
								case eMode.Solo:
									{
										yield return cGameManager.StartCoroutine(Reload_Solo());
										break;
									}
								case eMode.Multi:
									{
										yield return cGameManager.StartCoroutine(LoadFieldData());
										break;
									}
								case eMode.PVPStandard:
									{
										break;
									}
							}
							
							// Default player positions are reset before the loop so that each
							// actor is attached to a fresh position.
							m_BattlePoint.resetDefaultPositionPlayer();
							
							// サムライに対する処理
							for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
							{
								cSamurai samurai = ParamManager.Player.Deck.getSamurai(i);
								cMbActorControllerCommonSamurai actor = m_BattleDemo.Samurai[i];
								
								// Empty deck slots and slots without a built actor are skipped;
								// only the first DECK_MAX_MAIN slots are visited.
								if (samurai != null && actor != null)
								{
									AttachBattlePointSamuraiActor(actor, samurai, i);
								}
							}

			Reload_End();
			m_lc.TimeLog("Reload ended...");
			m_lc = null;
		}

		/// <summary> 共通ロード </summary>
		private IEnumerator Load_Common()
		{
			// Collects the coroutines started below so cCoroutine.Run can advance them together.
			ArrayList corList = new ArrayList();

			//■フィールドイン時処理待ち
			cFieldAssetCache cache = null;
			// The field caches are only waited on when the scene was not launched straight into
			// battle and a field cache exists.
			if((isLaunchBattleMainDirect == false) &&
				cFieldAssetCache.exists())
			{
				cache = cFieldAssetCache.get();
				// Waits only while the cache is marked Cached but its load process has not ended.
				// A cache that is not Cached lets the loop pass at once.
				while ( ( cache != null ) && ( cache.Cached && !cache.loadProcessEnd ) ) { yield return null; }
				
				// バトルメイン直接でなくHOME経由のキャッシュがあるなら、それを待つ
				if(cFieldAssetCacheFromHome.exists())
				{
					cFieldAssetCacheFromHome cacheHome = cFieldAssetCacheFromHome.get();
					
					while ( ( cacheHome != null ) && ( cacheHome.Cached && !cacheHome.loadEnd ) ) { yield return null; }
				}	
			}
			
			//■Waitとかの表示
			cCoroutine.Pool(cCoroutine.IsLoadWait(this), corList);
			
			//■各種親子構造
			if (cUtility.GetRoot(eLayer.UI_Over) == null){
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UI_Over), corList);
			}
			if (cUtility.GetRoot(eLayer.UIEffect3D) == null){
				cCoroutine.Pool(cUtility.CreateRoot(eLayer.UIEffect3D), corList);
			}

			//■各種リソースの読み込み(アセットバンドル)
			// Cacheがあるならそれを使う
			if(cache != null && cache.Cached)
			{
				// A cached shadow bundle is taken as-is and not pooled for loading. The active
				// bundle is always loaded fresh.
				m_ShadowAB = cache.getAssetBundle(cFieldAssetCache.eCache.Shadow);
			}
			else
			{
				m_ShadowAB = ResourceManager.Load("Actor/Public/shadow/shadow");
				cCoroutine.Pool(cCoroutine.IsLoading(m_ShadowAB), corList);
			}
	
			m_ActiveAB = ResourceManager.Load("Actor/Public/Active/Active");
			cCoroutine.Pool(cCoroutine.IsLoading(m_ActiveAB), corList);
			
			//■バトルポイント関連のプレハブ読み込み
			cCoroutine.Pool(LoadBattlePointPrefab(), corList);
			
			// Keeps yielding a frame for as long as Run reports pooled work still running.
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			if (m_Mode == eMode.Solo)
			{
				// In Solo the Samurai0 and Samurai2 node names under Player/ are swapped before
				// the default positions are computed, so the computed list reflects the swap.
				m_BattlePoint.swapBattlePointNodeName("Player/", "Samurai0", "Samurai2");
			}
			m_BattlePoint.calcDefaultPositionListPlayer();
			m_BattlePoint.SetAllDirectionalLightSetting(
				m_BattleEnvironment.QuestEnvironment.DirectionalLightColor, 
				m_BattleEnvironment.QuestEnvironment.DirectionalLightIntensity, 
				m_BattleEnvironment.QuestEnvironment.DirectionalLightAngleEuler
			);

			// Applied after the directional light settings above have been pushed to the battle
			// points.
			m_BattleEnvironment.QuestEnvironment.apply(null, true);
			m_lc.TimeLog("LoadCommon");
		}
	}
}
