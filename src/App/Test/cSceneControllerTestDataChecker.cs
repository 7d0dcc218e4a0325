/*
 * Runs a batch check over game data. Exec first loads a battle point and the kunoichi marker UI.
 * It then walks each published kunoichi (IDs 0 to 9), each samurai with a nonzero SortNo (IDs 0 to
 * 999) and each weapon with a nonzero SortNo (IDs 0 to 2000). For each entry it loads the atlases
 * and actor prefabs, shows them on fixed UI sprites, then releases them and frees memory.
 * LoadActorCommon loads one actor into a slot of m_ActorController, attaches it to the matching
 * battle point node and logs the memory it added. LogCallBackHandler counts warnings, errors and
 * exceptions, quitting on the latter two; at the end the counts are logged and the app quits.
 */
using Samurai.App.Common;
using Samurai.App.Home;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Test
{
	/// <summary>
	/// デバッグアプリ用コントローラー
	/// </summary>
	public class cSceneControllerTestDataChecker : cSceneControllerTestWeaponTest
	{
		public static bool ConsoleMode = false;

		/// <summary>
		/// Sprites looked up under UI Root in Exec; each pass points them at the current entry's
		/// atlases so the loaded images appear on screen.
		/// </summary>
		private UISprite m_mainAtlasSprite;
		private UISprite m_thumbAtlasSprite;
		private UISprite m_markAtlasSprite;
		private UISprite m_markAddAtlasSprite;
		private UISprite m_markBlurAtlasSprite;
		private UISprite m_spaAtlasSprite;
		/// <summary>
		/// Anchor widget whose position the kunoichi marker is moved to after each kunoichi's
		/// loads.
		/// </summary>
		private UIWidget m_miniKunoichiPoint;
		private cPrefabControllerHomeUIQuestMarker m_KunoichiMarker;

		/// <summary>
		/// Tallied by LogCallBackHandler; the error and exception counts are logged when Exec
		/// finishes.
		/// </summary>
		private int m_warningCount;
		private int m_errorCount;
		private int m_exceptionCount;

		/// <summary>
		/// 読み込み
		/// </summary>
		public override IEnumerator Load()
		{
			// Nothing is loaded here; all data loading happens in Exec.
			while (!LoadWait)
			{
				yield return null;
			}

			LoadEnd();
		}

		/// <summary>
		/// Loads the bundle at string.Format(fmt, param) and instantiates it with the given
		/// controller name into m_ActorController[index]. It waits for the actor's related
		/// resources, then attaches it to node "Player/Samurai" + index; for example, index 3 uses
		/// "Player/Samurai3". If the bundle has no object, it is unloaded and the slot is not
		/// assigned. Callers pool several of these and run them together, each on its own slot.
		/// </summary>
		public IEnumerator LoadActorCommon(int index, string controller_name, cResourceManager.eActorScene actorScene, string fmt, params object[] param)
		{
			// A forced collection followed by idle frames settles memory before the baseline
			// reading is taken.
			cGameManager.GCCollect(true);
			int count = 0;
			// count is compared before it is incremented, so the test passes for 0 through 9:
			// exactly ten frames are yielded.
			while (10 > count++)
			{
				yield return null;
			}

			uint preTotalMemSize = Debug.getUsedMemorySize();
			cAssetBundle ab = ResourceManager.Load(string.Format(fmt, param), false);
			while (ab.IsLoading)
			{
				yield return null;
			}
			
			if (ab.Object == null)
			{
				ab.Unload(false);
				yield break;
			}

			m_ActorController[index] = ResourceManager.InstantiatePrefabActor(ab.Object, actorScene, null, controller_name, this, eLayer.Action3D);
			// Battle actors load only the common settings; field and home actors load only the
			// weapon ones.
			m_ActorController[index].LoadRelatedResource(actorScene == cResourceManager.eActorScene.Battle ? eActorCommonSetting.OnlyCommon : eActorCommonSetting.OnlyWeapon);
			while (m_ActorController[index].IsLoading)
			{
				yield return null;
			}

			// The battle point must already have been instantiated by Exec, since the node is
			// looked up on it.
			Samurai.ThreeD.cMbBattlePointNode node = m_BattlePointInstance.GetTargetNode("Player/Samurai" + index);
			node.AttachActor(m_ActorController[index]);

			ab.Unload(false);
			ab = null;
			// Collect and wait ten frames again, so the second reading reflects only what the
			// actor keeps alive.
			cGameManager.GCCollect(true);
			count = 0;
			while (10 > count++)
			{
				yield return null;
			}

			Debug.Log("now, before, sabun = " + Debug.getUsedMemorySize() + ", " +  preTotalMemSize + ", " + ( Debug.getUsedMemorySize() - preTotalMemSize ) );

			// Both readings are widened to ulong before subtracting, so a drop in memory wraps and
			// turns negative when cast to long, giving size 0. Example: now 100, before 150 gives
			// -50 as long, so size is 0; now 150, before 100 gives 50.
			uint size = ( (long)((ulong)Debug.getUsedMemorySize() - (ulong)preTotalMemSize) <= 0 ? 0 : Debug.getUsedMemorySize() - preTotalMemSize );
			// The second argument casts the uint difference to int, which in the default unchecked
			// context turns the 100/150 case into -50.
			m_memLog = Samurai.SDebug.cMemoryUsedChecker.Dump(size, (int)( Debug.getUsedMemorySize() - preTotalMemSize ) );
		}

		/// <summary>
		/// 実行
		/// </summary>
		public override IEnumerator Exec()
		{
			while (!ExecWait)
			{
				yield return null;
			}

			while (IsFirstShowWait())
			{
				yield return null;
			}
			
			GenericUI.FadeIn(0.0f);

			// Registration completes before the log handler is attached and before any data is
			// loaded.
			yield return cGameManager.StartCoroutine(GameManager.initializeRegister());

			m_KunoichiMarker = new cPrefabControllerHomeUIQuestMarker(this);
			// From here on, every message reaching Unity's log goes through LogCallBackHandler.
			Application.logMessageReceived += LogCallBackHandler;

			// バトルポイント読み込み
			{
				// The battle point is loaded first because LoadActorCommon attaches every actor to
				// one of its nodes.
				cAssetBundle ab = ResourceManager.Load("BattlePoint/BattlePoint0" , false);
				while (ab.IsLoading)
				{
					yield return null;
				}

				m_BattlePointInstance = ResourceManager.InstantiateBattlePoint(ab.Object , Vector3.zero , Quaternion.identity);
				ab.Unload(false);
			}

			// 各画像の読み込み
			m_mainAtlasSprite = GameObject.Find("UI Root/MainAtlas").GetComponent<UISprite>();
			m_thumbAtlasSprite = GameObject.Find("UI Root/ThumbAtlas").GetComponent<UISprite>();
			m_markAtlasSprite = GameObject.Find("UI Root/MarkAtlas").GetComponent<UISprite>();
			m_markAddAtlasSprite = GameObject.Find("UI Root/MarkAddAtlas").GetComponent<UISprite>();
			m_markBlurAtlasSprite = GameObject.Find("UI Root/MarkBlurAtlas").GetComponent<UISprite>();
			m_spaAtlasSprite = GameObject.Find("UI Root/SpaAtlas").GetComponent<UISprite>();
			m_miniKunoichiPoint = GameObject.Find("UI Root/MiniKunoichi").GetComponent<UIWidget>();

			cAssetBundle.DlcErrorFromResourceRoad = true;

			// くのいち選択UIの読み込み
			yield return cGameManager.StartCoroutine(m_KunoichiMarker.create(eKunoichi.No001));
			m_KunoichiMarker.Position = m_miniKunoichiPoint.transform.position;
			yield return null;	// 1fは待ってあげないとポジションを適用してくれない。
			m_KunoichiMarker.Show(0.0f);

			// The outer loop runs at most once: after the weapon pass it yields one frame and
			// breaks.
			while (!IsDestroy)
			{
				for (int i = 0; i < 10; i++)
				{
					// IDs 0 to 9 are tried in order; IDs with no data or not yet published are
					// skipped.
					cKunoichiData kunoichi = ParamManager.getKunoichiData((eKunoichi)i);
					if (kunoichi == null)
					{
						continue;
					}
					if (!kunoichi.IsPublished)
					{
						continue;
					}

					// All six atlas loads and the marker change are pooled into one list and
					// advanced together until cCoroutine.Run returns false.
					ArrayList corList = new ArrayList();
					cCoroutine.Pool(kunoichi.loadAtlas(eKunoichiSkinMode.NoUsed, false), corList);
					cCoroutine.Pool(kunoichi.loadThumbAtlas(false), corList);
					cCoroutine.Pool(kunoichi.loadMarkAddAtlas(false), corList);
					cCoroutine.Pool(kunoichi.loadMarkAtlas(false), corList);
					cCoroutine.Pool(kunoichi.loadMarkBlurAtlas(false), corList);
					cCoroutine.Pool(kunoichi.loadSpaAtlas(false), corList);
					cCoroutine.Pool(m_KunoichiMarker.change((eKunoichi)i), corList);

					while (cCoroutine.Run(corList, 50))
					{
						yield return null;
					}
					// One more frame before the marker is repositioned and shown for this
					// kunoichi.
					yield return null;
					
					m_KunoichiMarker.Object.transform.position = m_miniKunoichiPoint.transform.position;
					m_KunoichiMarker.Show(0.0f);

					////////////////////////////////////////////////////////////
					m_mainAtlasSprite.atlas = kunoichi.getAtlas();
					m_mainAtlasSprite.spriteName = "all";

					m_thumbAtlasSprite.atlas = kunoichi.getThumbAtlas();
					m_thumbAtlasSprite.spriteName = "thumbnail";
					Vector2 size = kunoichi.getThumbAtlasSize("thumbnail");
					m_thumbAtlasSprite.width = (int)size.x;
					m_thumbAtlasSprite.height = (int)size.y;

					m_markAtlasSprite.atlas = kunoichi.getMarkAtlas();
					m_markAtlasSprite.spriteName = "mark";
					size = kunoichi.getMarkAtlasSize("mark");
					m_markAtlasSprite.width = (int)size.x;
					m_markAtlasSprite.height = (int)size.y;

					m_markAddAtlasSprite.atlas = kunoichi.getMarkAddAtlas();
					m_markAddAtlasSprite.spriteName = "mark";
					// The add and blur sprites reuse the size read for the "mark" sprite rather
					// than reading their own.
					m_markAddAtlasSprite.width = (int)size.x;
					m_markAddAtlasSprite.height = (int)size.y;

					m_markBlurAtlasSprite.atlas = kunoichi.getMarkBlurAtlas();
					m_markBlurAtlasSprite.spriteName = "mark_blur";
					m_markBlurAtlasSprite.width = (int)size.x;
					m_markBlurAtlasSprite.height = (int)size.y;

					m_spaAtlasSprite.atlas = kunoichi.getSpaAtlas();
					// The sprite name carries the ID as three digits, e.g. i = 7 gives
					// tw_tegata_007; its size is then read under that same name.
					m_spaAtlasSprite.spriteName = string.Format("tw_tegata_{0:000}", i);
					size = kunoichi.getSpaAtlasSize(m_spaAtlasSprite.spriteName);
					m_spaAtlasSprite.width = (int)size.x;
					m_spaAtlasSprite.height = (int)size.y;

					// アクターを使ったらくのいちは終了
					////////////////////////////////////////////////////////////

					cCoroutine.Pool(LoadActorCommon(0, "Battle.cMbActorControllerCommonKunoichi", cResourceManager.eActorScene.Battle, kunoichi.ActorPath), corList);
					cCoroutine.Pool(LoadActorCommon(1, "Field.cMbFieldActor", cResourceManager.eActorScene.Field, kunoichi.ActorPath), corList);
					cCoroutine.Pool(LoadActorCommon(2, "Home.cMbActorControllerHomeKunoichi", cResourceManager.eActorScene.Home, kunoichi.ActorPath), corList);
					cCoroutine.Pool(LoadActorCommon(3, "Home.cMbActorControllerOnsenKunoichi", cResourceManager.eActorScene.Home, kunoichi.ActorSpaPath), corList);

					// Runs the four actor loads pooled on the reused, already drained corList.
					// Slots 0 to 3 get the Battle, Field, Home and Onsen controllers.
					while (cCoroutine.Run(corList, 50))
					{
						yield return null;
					}

					// 会話セリフも再生してみる
					Sound.cSoundManager.GetInstance().PlayVoice("kunoichi_kyara_0003");
					// The voice plays while all four actors stay on screen for three seconds.
					yield return new WaitForSeconds(3.0f);

					// All four actors are destroyed before the atlases are released and unused
					// memory is unloaded.
					GameObject.DestroyImmediate(m_ActorController[0].gameObject);
					GameObject.DestroyImmediate(m_ActorController[1].gameObject);
					GameObject.DestroyImmediate(m_ActorController[2].gameObject);
					GameObject.DestroyImmediate(m_ActorController[3].gameObject);

					kunoichi.releaseAtlas();
					kunoichi.releaseThumbAtlas();
					kunoichi.releaseMarkAddAtlas();
					kunoichi.releaseMarkAtlas();
					kunoichi.releaseMarkBlurAtlas();
					kunoichi.releaseSpaAtlas();

					cMbMemoryWarningReciever.UnusedUnloadMemory();

					Debug.Log("eKunoichi." + kunoichi.ID + " OK!");
				}

				// After the kunoichi pass, the marker and the mark and spa sprite components are
				// destroyed. Only the main and thumbnail sprites are used by the samurai and
				// weapon passes.
				m_KunoichiMarker.Destroy(true);
				m_KunoichiMarker = null;
				GameObject.Destroy(m_markAtlasSprite);
				m_markAtlasSprite = null;
				GameObject.Destroy(m_markAddAtlasSprite);
				m_markAddAtlasSprite = null;
				GameObject.Destroy(m_markBlurAtlasSprite);
				m_markBlurAtlasSprite = null;
				GameObject.Destroy(m_spaAtlasSprite);
				m_spaAtlasSprite = null;

				// Samurai IDs 0 to 999; entries with no data or a SortNo of 0 are skipped.
				for (int i = 0 ; i < 1000 ; i++)
				{
					cSamuraiData samurai = ParamManager.getSamuraiData((eSamurai)i);
					if (samurai == null)
					{
						continue;
					}
					if (samurai.SortNo == 0)
					{
						continue;
					}

					ArrayList corList = new ArrayList();
					cCoroutine.Pool(samurai.loadAtlas(false), corList);
					cCoroutine.Pool(samurai.loadThumbAtlas(false), corList);

					while (cCoroutine.Run(corList, 50))
					{
						yield return null;
					}

					m_mainAtlasSprite.atlas = samurai.getAtlas();
					m_mainAtlasSprite.spriteName = "all";

					m_thumbAtlasSprite.atlas = samurai.getThumbAtlas();
					m_thumbAtlasSprite.spriteName = "thumbnail";

					// Only IDs up to 900 load actors into slots 0 and 1; ID 901, for example, just
					// waits 0.1 seconds before its atlases are released.
					if(i <= 900)
					{
						// アクターを使ったら武将は終了
						////////////////////////////////////////////////////////////

						corList = new ArrayList();

						cCoroutine.Pool(LoadActorCommon(0, "Battle.cMbActorControllerCommonSamurai", cResourceManager.eActorScene.Battle, samurai.ActorPath), corList);
						cCoroutine.Pool(LoadActorCommon(1, "Home.cMbActorControllerHomeTown", cResourceManager.eActorScene.Home, samurai.ActorPath), corList);

						while (cCoroutine.Run(corList, 50))
						{
							yield return null;
						}

						// 会話セリフも再生してみる
						Sound.cSoundManager.GetInstance().PlayVoice(string.Empty, false, string.Empty, string.Empty);
						yield return new WaitForSeconds(0.1f);

						GameObject.DestroyImmediate(m_ActorController[0].gameObject);
						GameObject.DestroyImmediate(m_ActorController[1].gameObject);
					}
					else
					{
						yield return new WaitForSeconds(0.1f);
					}

					samurai.releaseAtlas();
					samurai.releaseThumbAtlas();

					// Collect, run finalizers, collect again, then unload unused Unity assets, so
					// each entry's resources are freed before the next entry loads.
					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					System.GC.Collect();
					Resources.UnloadUnusedAssets();
					Debug.Log("eSamurai." + samurai.ID + " OK!");
				}

				// Weapon IDs 0 to 2000 inclusive, skipped by the same rules as samurai.
				for (int i = 0; i < 2001; i++)
				{
					cWeaponData weapon = ParamManager.getWeaponData((eWeapon)i);
					if (weapon == null)
					{
						continue;
					}
					if (weapon.SortNo == 0)
					{
						continue;
					}

					ArrayList corList = new ArrayList();
					cCoroutine.Pool(weapon.loadAtlas(false), corList);
					cCoroutine.Pool(weapon.loadThumbAtlas(false), corList);

					while (cCoroutine.Run(corList, 50))
					{
						yield return null;
					}

					m_mainAtlasSprite.atlas = weapon.getAtlas();
					m_mainAtlasSprite.spriteName = "all";

					m_thumbAtlasSprite.atlas = weapon.getThumbAtlas();
					m_thumbAtlasSprite.spriteName = "thumbnail";
					
					// アクターを使ったら武器は終了
					////////////////////////////////////////////////////////////
					
					string controller_name = null;
					// Each listed weapon type gets its own battle controller; any other type falls
					// back to the sword controller through default.
					switch (weapon.Type)
					{
						case eWeaponType.Sword: default: controller_name = "Battle.cMbActorControllerCommonWeaponSword"; break;
						case eWeaponType.Axe: controller_name = "Battle.cMbActorControllerCommonWeaponAxe"; break;
						case eWeaponType.Spear: controller_name = "Battle.cMbActorControllerCommonWeaponSpear"; break;
						case eWeaponType.Bow: controller_name = "Battle.cMbActorControllerCommonWeaponBow"; break;
						case eWeaponType.Gun: controller_name = "Battle.cMbActorControllerCommonWeaponGun"; break;
						case eWeaponType.Staff: controller_name = "Battle.cMbActorControllerCommonWeaponStaff"; break;
					}

					if (controller_name != null)
					{
						corList = new ArrayList();

						cCoroutine.Pool(LoadActorCommon(0, controller_name, cResourceManager.eActorScene.Battle, weapon.ActorPath), corList);
						// Slot 1 gets the field weapon actor alongside the battle actor in slot 0.
						cCoroutine.Pool(LoadActorCommon(1, "Field.cMbFieldActorWeapon", cResourceManager.eActorScene.Field, weapon.ActorPath), corList);

						while (cCoroutine.Run(corList, 50))
						{
							yield return null;
						}

						GameObject.DestroyImmediate(m_ActorController[0].gameObject);
						GameObject.DestroyImmediate(m_ActorController[1].gameObject);
					}

					weapon.releaseAtlas();
					weapon.releaseThumbAtlas();

					System.GC.Collect();
					System.GC.WaitForPendingFinalizers();
					System.GC.Collect();
					Resources.UnloadUnusedAssets();
					Debug.Log("eWeapon."+weapon.ID+"(" + (int)weapon.ID + ") OK!");
				}
				
				yield return null;

				break;
			}

			// Reached after the single pass or once the scene is destroyed; the memory checker is
			// turned off before the summary is logged and the app quits.
			SDebug.cMemoryUsedChecker.MemoryCheckerEnabled = false;
			
			Debug.Log("DLC Data Test Complete");
			Debug.Log("error count : " + m_errorCount);
			Debug.Log("exception count : " + m_exceptionCount);

			Application.Quit();
		}

		/// <summary>
		/// Called for each message Unity logs once Exec registers it. Warnings are only counted. An
		/// error or exception is counted and also asks the app to quit, so one failure ends the
		/// run.
		/// </summary>
		public void LogCallBackHandler(string condition, string stackTrace, LogType type)
		{
			// dlcデータがありませんでしたで引っかかるのを防ぐため。
			if(type == LogType.Log)
			{
				return;
			}

			// warning
			if(type == LogType.Warning)
			{
				m_warningCount++;
			}

			// error
			if(type == LogType.Error)
			{
				m_errorCount++;
				Application.Quit();
			}

			// exception
			if(type == LogType.Exception)
			{
				m_exceptionCount++;
				Application.Quit();
			}
		}
	}
}
