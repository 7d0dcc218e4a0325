/*
 * Loads and reloads the battle scene's resources for solo, tower, PVP and multi battles. These
 * include the shared shadow and active-mark bundles, the field stage, the BGM, the demo settings,
 * the samurai, kunoichi and enemy actors, and the battle UI. Most loaders put sub-coroutines into
 * an ArrayList and drive them together with cCoroutine.Run, yielding one frame per pass. Steps
 * whose results later steps read, such as LoadFieldData filling m_BattleCalc.Enemy, are started
 * with cGameManager.StartCoroutine and awaited first. Actor loaders attach to nodes of
 * m_BattlePoint and take m_ShadowAB and m_ActiveAB from Reload_Common, and cFieldAssetCache
 * supplies bundles when it reports Cached. Load_End then passes the battle point, environment and
 * field to the camera, demo and UI, and fills the order items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.SDebug;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.ThreeD;

namespace Samurai.App.Battle
{
	/// <summary>
	/// バトルシーン画像を担当するmono
	/// </summary>
	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// 共通リソースリロード
		/// </summary>
		/// <returns>The common.</returns>
		private System.Collections.IEnumerator Reload_Common()
		{	
			// Coroutines pooled here run together; the while loop below yields one frame per pass
			// until cCoroutine.Run reports nothing left to advance.
			ArrayList corList = new ArrayList();

			cFieldAssetCache cache = cFieldAssetCache.get();
			// The load-wait check is pooled with the bundle loads, so this method does not finish
			// until that check is done too.
			cCoroutine.Pool( cCoroutine.IsLoadWait( this ), corList );

			// With a filled cache, the shadow bundle comes from it and needs no wait; otherwise it
			// is loaded and its loading check is pooled.
			if( cache != null && cache.Cached ) {
				m_ShadowAB = cache.getAssetBundle( cFieldAssetCache.eCache.Shadow );
			} else{
				m_ShadowAB = ResourceManager.Load( "Actor/Public/shadow/shadow" );
				cCoroutine.Pool( cCoroutine.IsLoading( m_ShadowAB ), corList );
			}

			// The active-mark bundle is always loaded from resources, never from the cache;
			// Reload_End unloads it while the shadow bundle stays.
			m_ActiveAB = ResourceManager.Load("Actor/Public/Active/Active");
			cCoroutine.Pool( cCoroutine.IsLoading( m_ActiveAB ), corList );

			while( cCoroutine.Run( corList, 50 ) )
				yield return null;
			
			// The quest environment is applied only after both bundles have finished loading.
			m_BattleEnvironment.QuestEnvironment.apply( null, true );

			m_lc.TimeLog("ReloadCommon");

			yield break;
		}

		/// <summary>
		/// ソロ対戦リソースロード
		/// </summary>
		/// <returns>The single.</returns>
		private System.Collections.IEnumerator Load_Solo()
		{	
			ArrayList corList = new ArrayList();

			// Tower battles take their floor and stage from tower data, normal solo battles from
			// the current field data.
			if (m_isTower)
				cCoroutine.Pool( Load_SoloTower(), corList );
			else
				cCoroutine.Pool( Load_SoloNormal(), corList );

			// The all-attack cut-in is initialized in the same pool, but only in high-spec mode
			// and outside the tower.
			if(GameManager.HighSpecMode && !m_isTower)
				cCoroutine.Pool( cPrefabControllerBattleUIAllAttackCutIn.Initialize(), corList );
			
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			// When not preloading, the cut-in preload is started but not awaited, so the start UI
			// can appear before it ends.
			if(!Preload)
				cGameManager.StartCoroutine(preloadAllAttackCutIn(true));

			// Runs after the pool because it reads m_Advantage and the wave counts that
			// LoadFieldData sets during the normal load.
			SetupBattleStartUI();

			yield break;
		}

		/// <summary>
		/// サムネイルのロード
		/// </summary>
		/// <returns>The single thumbnail.</returns>
		private System.Collections.IEnumerator Load_SoloThumbnail()
		{	
			// Other code can poll this flag, because the load paths start this coroutine without
			// waiting for it; it becomes true only after both atlases load.
			m_loadedThumbnail = false;
			ArrayList corList = new ArrayList();
			corList.Clear();
			// The deck and enemy atlases load in parallel; the enemy list must already be filled,
			// which is why the callers await the field or tower data before starting this.
			cCoroutine.Pool(m_UIMain.loadDeckSamuraiThumbAtlas(m_Player.Deck), corList);
			cCoroutine.Pool(m_UIMain.loadEnemyListThumbAtlas(m_BattleCalc.Enemy), corList);
			while(cCoroutine.Run( corList, 50))
				yield return null;

			m_loadedThumbnail = true;
			yield break;
		}

		/// <summary>
		/// ソロ対戦リソースリロード
		/// </summary>
		/// <returns>The single.</returns>
		private System.Collections.IEnumerator Reload_Solo()
		{	
			if (m_isTower)
			{
				;
			}
			else
			{
				// Only the normal solo reload is awaited here; in tower mode the method goes
				// straight to the member change.
				yield return cGameManager.StartCoroutine(Reload_SoloNormal());
			}

			// The member change and the cut-in preload are each awaited in order, so the start UI
			// is set up only after both finish.
			yield return cGameManager.StartCoroutine( Exec_MemberChange(false,false) );
			yield return cGameManager.StartCoroutine( preloadAllAttackCutIn( true ) );

			SetupBattleStartUI();

			yield break;
		}

		/// <summary>
		/// ソロ対戦リソースロード
		/// </summary>
		/// <returns>The single normal.</returns>
		private System.Collections.IEnumerator Load_SoloNormal()
		{	
			ArrayList corList = new ArrayList();

			cFieldAssetCache cache = cFieldAssetCache.get();
			
			// Awaited before anything else, because it fills m_BattleCalc.Enemy, which the
			// thumbnail and enemy-actor loads below read.
			yield return cGameManager.StartCoroutine( LoadFieldData() );
			// Started without pooling; it runs alongside this method and reports completion
			// through m_loadedThumbnail.
			cGameManager.StartCoroutine(Load_SoloThumbnail());

			cCoroutine.Pool( LoadAndPlayBGM( getBgmNameSolo() ),
							 corList );

			// A filled cache supplies the demo settings at once; otherwise a warning is logged and
			// the demo settings are loaded in the pool.
			if( cache != null && cache.Cached ) {
				m_BattleDemo.Demo = cache.demo;
			} else{
				Debug.LogWarning("cache no load!");
				cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_Entry(cache), corList );
			}
		
			string filename = getFieldBGName(); 
			// The stage, actors and UI all load at once; the actor loaders attach to m_BattlePoint
			// nodes, so the battle point prefab must already be instantiated.
			cCoroutine.Pool( LoadFieldBG( null, filename ), corList );
			cCoroutine.Pool( Load_SamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList );
			cCoroutine.Pool( Load_KunoichiActorSolo( m_ShadowAB, m_ActiveAB, cache ), corList );		
			// During a preload, enemy actors are not created here.
			if(!Preload) cCoroutine.Pool( Load_EnemyActorSolo( m_ShadowAB, cache ), corList );

			m_BattleResult.Initialize();

			// The UI is created for solo; Load_Multi passes (true, false) and Load_PVPStandard
			// passes (false, true).
			cCoroutine.Pool( m_UIMain.Create(false, false), corList );
			
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			m_lc.TimeLog("Load_SoloNormal");

			yield break;
		}

		/// <summary>
		/// ソロ対戦でサムライだけリロードする
		/// </summary>
		/// <returns>The single normal.</returns>
		private System.Collections.IEnumerator Reload_SoloNormal()
		{	
			ArrayList corList = new ArrayList();

			cFieldAssetCache cache = cFieldAssetCache.get();
			
			// Field data is reloaded first, which refills the enemy list used by the enemy actor
			// and thumbnail steps.
			yield return cGameManager.StartCoroutine( LoadFieldData() );

			cCoroutine.Pool( LoadAndPlayBGM( getBgmNameSolo() ),
							 corList );

			if( cache != null && cache.Cached ) {
				m_BattleDemo.Demo = cache.demo;
			} else{
				Debug.LogWarning("cache no load!");
				cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_Entry(cache), corList );
			}
		
			// Samurai are reloaded in place without pooling, unlike the full load, which creates
			// samurai and kunoichi actors.
			reloadSamurai();
			cCoroutine.Pool( Load_EnemyActorSolo( m_ShadowAB, cache ), corList );

			m_BattleResult.Initialize();

			// The action commands are reset so the reloaded battle starts with none queued.
			m_UIMain.ResetActionCommand();

			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			// サムネイル画像をロードする
			corList.Clear();
			// Only the enemy atlas is reloaded, after the enemy actors, because the deck atlas is
			// still valid.
			cCoroutine.Pool(m_UIMain.loadEnemyListThumbAtlas(m_BattleCalc.Enemy), corList);
			while(cCoroutine.Run( corList, 50))
				yield return null;

			// Logs under the same label as the full normal load.
			m_lc.TimeLog("Load_SoloNormal");
			yield break;
		}

		/// <summary>
		/// ソロで塔からの起動
		/// </summary>
		/// <returns>The single tower.</returns>
		private System.Collections.IEnumerator Load_SoloTower()
		{
			ArrayList corList = new ArrayList();
			
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			// Tower data is awaited first, because the thumbnail, demo and actor steps depend on
			// what it sets up.
			yield return cGameManager.StartCoroutine( LoadTowerData() );
			cGameManager.StartCoroutine(Load_SoloThumbnail());
			cCoroutine.Pool( LoadAndPlayBGM( getBgmNameSolo() ), corList );
			// In tower mode the tower-specific demo settings are always loaded, whether or not the
			// cache is filled.
			cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_EntryTower( cache ), corList );

			// フィールド背景モデルを探す
			cTower tower = ParamManager.Tower;
			// The floor the player can enter decides the stage model.
			cTowerData.cFloor floor_data = ParamManager.TowerData.getFloorInfo(tower.EnterableFloor);
			// The same argument fills both placeholders, padded to three digits; a BG value of 7
			// gives "Field/No007/F007_Battle".
			string filename = string.Format("Field/No{0:000}/F{0:000}_Battle", floor_data.BG);
			cCoroutine.Pool( LoadFieldBG( null, filename ), corList );

			cCoroutine.Pool( Load_SamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList );
			cCoroutine.Pool( Load_KunoichiActorSolo( m_ShadowAB, m_ActiveAB, cache ), corList );
			// Unlike the normal solo load, enemy actors are loaded here even when Preload is set.
			cCoroutine.Pool( Load_EnemyActorSolo( m_ShadowAB, cache ), corList );

			cCoroutine.Pool( m_UIMain.Create(false, false), corList );
			
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			m_lc.TimeLog("Load_SoloTower");
		}

		/// <summary>
		/// Loads a standard PVP battle. It awaits the PVP data, pools the BGM, demo settings, fixed
		/// stage, both sides' samurai and the UI, and then loads both deck thumbnail atlases.
		/// </summary>
		private System.Collections.IEnumerator Load_PVPStandard()
		{
			ArrayList corList = new ArrayList();
			cFieldAssetCache cache = cFieldAssetCache.get();

			// The PVP data is awaited first, because the decks read below come from m_PvpMain.
			yield return cGameManager.StartCoroutine( Load_Pvp( cache ) );

			cCoroutine.Pool( LoadAndPlayBGM( getBgmNamePVPStandard() ),
							 corList );

			if( cache != null && cache.Cached ) {
				m_BattleDemo.Demo = cache.demo;
			}
			else {
				// Without a filled cache, the PVP-specific demo settings are loaded.
				cCoroutine.Pool( LoadBattleDemoCommonSettingsPreLoad_EntryPvp( cache ), corList );
			}
		
			string filename = "Field/PVP/PVP_Battle_standard";
			cCoroutine.Pool( LoadFieldBG( null, filename ), corList );

			// The player's and the rival's samurai load in parallel with the stage and UI.
			cCoroutine.Pool( Load_PvpSamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList );
			cCoroutine.Pool( Load_PvpRivalSamuraiActor( m_ShadowAB, m_ActiveAB, cache ), corList );

			cCoroutine.Pool( m_UIMain.Create( false, true ), corList );
			
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			// Thumbnails load only after the main pool has finished, and m_loadedThumbnail is set
			// once both decks' atlases are done.
			corList.Clear();
			cCoroutine.Pool(m_UIMain.loadPVPDeckSamuraiThumbAtlas(m_PvpMain.PlayerDeck), corList);
			cCoroutine.Pool(m_UIMain.loadRivalDeckSamuraiThumbAtlas(m_PvpMain.RivalDeck), corList);
			while(cCoroutine.Run( corList, 50))
				yield return null;
			
			m_loadedThumbnail = true;
			m_lc.TimeLog("Load_PVPStandard");
			yield break;
		}

		/// <summary>
		/// マルチ対戦リソースロード
		/// </summary>
		/// <returns>The multi.</returns>
		private System.Collections.IEnumerator Load_Multi()
		{	
			// Only the field, BGM and UI are loaded here; enemy actors for multi battles load one
			// slot at a time through Load_EnemyActorMulti.
			ArrayList corList = new ArrayList();

			cFieldAssetCache cache = cFieldAssetCache.get();

			yield return cGameManager.StartCoroutine( LoadFieldData() );

			// The demo is taken from the cache whenever a cache exists, even if it is not filled;
			// otherwise a warning is logged.
			if( cache != null )
				m_BattleDemo.Demo = cache.demo;
			else
				Debug.LogWarning("cache no load!");
		
			string filename = getFieldBGName(); 
			cCoroutine.Pool( LoadFieldBG( null, filename ), corList );

			cCoroutine.Pool( LoadAndPlayBGM( getBgmNameMulti() ), corList );
		
			cCoroutine.Pool( m_UIMain.Create( true, false ), corList );//マルチ

			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			corList.Clear();
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			// No thumbnails are loaded in multi mode, so the flag is set directly.
			m_loadedThumbnail = true;
			m_lc.TimeLog("Load_Multi");
			yield break;
		}

		/// <summary>
		/// End ロード共通終了処理
		/// </summary>
		private void Load_End()
		{
			//カメラにバトルポイント設定
			m_BattleCamera.BattlePoint = m_BattlePoint;
			// The camera, demo and UI share the same battle point instance.
			m_BattleDemo.BattlePoint = m_BattlePoint;
			m_UIMain.BattlePoint = m_BattlePoint;

			//デモコントローラ環境設定
			m_BattleDemo.bindEnvironment(m_BattleEnvironment);

			// The field instantiated by LoadFieldBG is handed to the UI.
			m_UIMain.Field = m_BattleDemo.Field;

			//UI初期化
			if(m_Mode == eMode.Solo) 
			{
				// ソロの時にサムライの情報と敵の基本情報をUIにセットする
				for(int i=0; i<Constants.c_ActorMax; i++)
				{
					// OrderItem2 stays null for enemy slots, so the team-order HP/MP update below
					// happens only for samurai.
					cPrefabControllerBattleUIOrderItem OrderItem = null;
					cPrefabControllerBattleUIOrderItem OrderItem2 = null;
					// The index runs over the samurai slots first, then the enemy slots; i =
					// c_SamuraiMax + 1 maps to enemy index 1.
					if(i < Constants.c_SamuraiMax)// 味方
					{
						cSamurai Samurai = m_Player.Deck.getSamurai(i);
						// Empty deck slots are skipped entirely, including the HP/MP update.
						if(Samurai == null)
							continue;
						OrderItem = m_UIMain.GetSamuraiOrder(i);
						OrderItem.SetSamurai(Samurai);
						OrderItem.SetRole(i, Samurai);

						OrderItem2 = m_UIMain.GetSamuraiTeamOrder(i);
						OrderItem2.SetSamurai(Samurai);
						OrderItem2.SetRole(i, Samurai);
					}
					else// 敵
					{
						int index = i - Constants.c_SamuraiMax;
						cEnemy Enemy = m_BattleCalc.Enemy[index];
						if(Enemy == null)
							continue;
						OrderItem = m_UIMain.GetEnemyOrder(index);
						OrderItem.SetEnemy(Enemy, index);
					}

					OrderItem.UpdateHPMP(false);
					if(OrderItem2 != null)
						OrderItem2.UpdateHPMP(false);
				}
			}
			else if( m_Mode == eMode.PVPStandard )
			{
				// In PVP the order items are filled by SetOrderItemForPvp, and the PVP logic gets
				// the UI reference.
				SetOrderItemForPvp();
				m_PvpMain.UIMain = m_UIMain;
			}

			// デモ変数
			if (cFieldAssetCache.exists() ) {
				// If a field asset cache exists, its demo replaces whatever demo the load path
				// set.
				cFieldAssetCache cache = cFieldAssetCache.get();
				m_BattleDemo.Demo = cache.demo;
			}

			LoadEnd();
		}

		private void Reload_End()
		{
			m_ActiveAB.Unload(false);//アクティブマーク //シャドウやデモデバイスは一緒に持ってるからリロードしない
		}

		/// <summary>
		/// 位置取りのprefabの取得
		/// </summary>
		/// <returns>The battle point prefab.</returns>
		IEnumerator LoadBattlePointPrefab()
		{
			cAssetBundle ab = null;
			cFieldAssetCache cache = cFieldAssetCache.get();

			if( cache != null && cache.Cached ) {
				// The cached battle point bundle is used when filled; otherwise the path from
				// GetBattlePointPath is loaded and awaited frame by frame.
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.BattlePoint0 );
			} else {
				ab = ResourceManager.Load(GetBattlePointPath());
				while(ab.IsLoading)
					yield return null;
			}

			// The battle point is placed at the origin with no rotation; every actor loader later
			// looks up nodes in it.
			m_BattlePoint = ResourceManager.InstantiateBattlePoint( ab.Object, 
																	Vector3.zero, 
																	Quaternion.identity );
			ab.Unload( false );
		}

		//パフォーマンス
		IEnumerator LoadFieldBG(cFieldAssetCache cache = null, string filename = "Field/No024/F024_Battle")
		{
			// Records whether this call loaded the bundle itself, so only a bundle it loaded is
			// unloaded; a bundle taken from the cache is left alone.
			bool isLoadAB = false;
			cAssetBundle ab = null;
			if( cache != null && cache.Cached ) {
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.BattleStage );
			} else {
				ab = ResourceManager.Load( filename );
				while(ab.IsLoading)
					yield return null;

				isLoadAB = true;	
			}

			// The stage is placed slightly below the origin and stored on the demo, where Load_End
			// passes it to the UI.
			m_BattleDemo.Field = ResourceManager.InstantiateField(ab.Object,new Vector3(0,-0.01f,0), Quaternion.identity);
			if (isLoadAB)
				ab.Unload(false);
		}

		/// <summary>
		/// Returns the current field's battle stage name, or the fixed default path when no field
		/// data is set.
		/// </summary>
		string getFieldBGName() {
			//直接指定
			string filename = "Field/No024/F024_Battle";
			cFieldData field = m_GameParamManager.FieldData;
			string field_data = ((field!=null) ?(field.GetBattleName()) : (filename) );
			
			return field_data;
		}

		/// <summary>
		/// BGMをロードして演奏する
		/// </summary>
		/// <returns>The and play B.</returns>
		/// <param name="bgmName">BGM名</param>
		IEnumerator LoadAndPlayBGM( string bgmName ) {
			// During a preload, neither the BGM name is stored nor is anything played.
			if(!Preload) {
				m_BGMName = bgmName;
				// The cue sheet is awaited before playBgm, so playback starts only once it has
				// loaded.
				yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( bgmName, false ) );
				playBgm( false );
			}
		}
		
		/// <summary>
		/// ソロバトルのスタートUIを出す
		/// </summary>
		private void SetupBattleStartUI()
		{
			// Wave battles show the wave counter; other battles show the advantage and hide the
			// wave display.
			if( m_isWave ) {
				m_UIMain.UpdateWave (m_WaveCount, m_WaveEnemyCount);
				m_UIMain.Wave = true;
				m_UIMain.ShowWave (  );
			} else {
				m_UIMain.SetAdvantage( m_Advantage );
				m_UIMain.HideWave();
			}
		}

		//パフォーマンス
		private void AttachBattlePointSamuraiActor(cMbActorControllerCommonSamurai actor, cSamurai samurai, int i)
		{
			// Scale and float height feed both the actor's height and the camera position set for
			// this samurai's node.
			float scale = samurai.Scale;
			float uki = samurai.Uki;

			// The demo maps the deck index to a battle point node name, and the actor is attached
			// there.
			cMbBattlePointNode SamuraiNode = m_BattlePoint.GetTargetNode( m_BattleDemo.getSamuraiNodeName(i) );
			SamuraiNode.AttachActor( actor );

			actor.StartPosition = SamuraiNode.transform.position;
			actor.StartRotation = SamuraiNode.transform.rotation;
			actor.SetLocalHeight(uki);
			actor.AttachAppearanceComponent();
			actor.setRimLightParam( m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower );
			actor.setOutlineParam( m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower ); 
			actor.IndexBattleMain = i;

			// 戦闘不能なら死体にする
			if( samurai.IsDead )
				actor.Dead(false);

			// The actor is stored in the demo at the deck index, and the lookat dummy at the same
			// index.
			m_BattleDemo.Samurai[i] = actor;
			m_BattlePoint.SetSamuraiEntireCameraPosition( m_BattleDemo.getSamuraiNodeIndex(i), scale, uki );

			m_LookatDummyObject[i] = createLookatDummyObject(SamuraiNode, actor);
		}

		//パフォーマンス
		/// <summary>
		/// サムライ一人をロードする
		/// </summary>
		/// <returns>The samurai actor.</returns>
		/// <param name="indexDeck">Index deck.</param>
		/// <param name="indexDemo">Index demo.</param>
		/// <param name="shadow_ab">Shadow_ab.</param>
		/// <param name="target_ab">Target_ab.</param>
		/// <param name="cache">Cache.</param>
		IEnumerator Load_SamuraiActorUnit(int indexDeck, int indexDemo, cAssetBundle shadow_ab, 
		                                   cAssetBundle target_ab, cFieldAssetCache cache, cSamuraiResourceLoader samuraiLoader)
		{
			// No actor is created when there is no loader, no player, an empty deck slot, or a
			// friend samurai in tower mode.
			if(samuraiLoader == null)
				yield break;
			
			if(m_Player == null)
				yield break;
			cDeck Deck = m_Player.Deck;
			cSamurai Samurai = Deck.getSamurai( indexDeck );
			if(Samurai == null)
				yield break;
			if(m_isTower && Samurai.Friend)
				yield break;
			// Friend samurai use the deck's friend index as their cache index; the others use
			// their deck slot.
			int cache_index = (!Samurai.Friend) ? (indexDeck) : (Deck.getFriendSamuraiIndex());
			
			ArrayList corList = new ArrayList();
			// The loader is awaited, and its last loaded actor is read immediately after, because
			// the same loader is reused for every slot.
			cCoroutine.Pool( samuraiLoader.Load(Samurai, cache_index, cache, 1f) , corList);
			while(cCoroutine.Run( corList, 50 ))
				yield return null;
			
			cMbActorControllerCommonSamurai actor = samuraiLoader.getLastLoadSamuraiActor();
			// Shadow, active mark and select mark are added to every loaded samurai, whether it
			// stands on a node or waits in reserve.
			actor.createShadow(shadow_ab);
			actor.createActiveMark(target_ab);
			actor.InterceptDemoName = "SamuraiInterceptHit001";
			actor.createSelectMarkNode();
			// Deck slots 0 to 3 stand on the battle points; higher slots become reserve actors
			// kept in ReserveActorSamurai at index indexDemo - DECK_MAX_MAIN.
			if( indexDemo < Constants.DECK_MAX_MAIN )	{ //味方											
				AttachBattlePointSamuraiActor(actor, Samurai, indexDeck);
			} else {
				actor.IndexBattleMain = indexDemo;			//インデックスは7体目

				// サムライ出現用のモデルは描画レイヤーを変えておく(せめて弓矢の位置が決まるまでは隠しておく)
				CSTransform.ChangeLayerWithChildren( actor.Object, 0 );
				
				m_BattleDemo.ReserveActorSamurai[indexDemo-Constants.DECK_MAX_MAIN] = actor;										//ちょっと強引だけど配列作って保持やｎ
			}
			// The samurai's battle status is cleared and its getaway flag reset after the actor
			// exists.
			Samurai.ClearBattleStatus();
			Samurai.Getaway = false;
		}

		//パフォーマンス
		/// <summary>
		/// サムライアクターをロード
		/// </summary>
		/// <returns>The samurai actor.</returns>
	    IEnumerator Load_SamuraiActor(cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache )
		{
			// One loader serves every slot and is released only after all slots have loaded.
			cSamuraiResourceLoader samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);
			// High-spec mode also loads the reserve slots up to DECK_MAX; other devices load only
			// the main slots.
			int samurai_max = (!(cGameManager.GetInstance().HighSpecMode)) ? (Constants.DECK_MAX_MAIN) : (Constants.DECK_MAX);
			for (int i = 0; i< samurai_max ; i++)
			{
				// Slots load one after another, each awaited, with the deck index and the demo
				// index equal.
				yield return cGameManager.StartCoroutine( Load_SamuraiActorUnit(i, i, shadow_ab, target_ab, cache, samuraiLoader) );
			}
			samuraiLoader.Release();
			samuraiLoader = null;
		}

		/// <summary>
		/// くのいちアクター生成処理
		/// </summary>
		/// <returns>くのいちアクター</returns>
		private IEnumerator Load_KunoichiActorCommon(cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache, eKunoichi ID, eWeapon weapon, string node_name , string controller_name )
		{
			cKunoichiData data = m_GameParamManager.getKunoichiData( ID );
			float scale = data.Scale;
			eElement element = data.Element;

			// くのいち本体のデータを読み込む
			cAssetBundle ab_kunoichi = null;
			// A filled cache supplies the kunoichi bundle; otherwise the in-quest skin's actor
			// path is loaded and awaited.
			if(cache != null && cache.Cached)
			{
				ab_kunoichi = cache.getAssetBundle( cFieldAssetCache.eCache.Kunoichi );
			}
			else
			{
				ab_kunoichi = ResourceManager.Load( data.ActorPathFromSkin(eKunoichiSkinUsed.InQuest) );
				while(ab_kunoichi.IsLoading == true)
					yield return null;
			}

			cAssetBundle ab_animator = null;

			ArrayList corList = new ArrayList();
			aMbActorControllerCommonBattle actor = (aMbActorControllerCommonBattle)ResourceManager.InstantiatePrefabActor(  ab_kunoichi.Object, 
																														cResourceManager.eActorScene.Battle,
																														ab_animator==null?null:ab_animator.Object,
																														controller_name, 
																														this, 
																														eLayer.Action3D, 
																														"Kunoichi", 
																														scale);
			// アクター初回配置のため,3Dモデルを一旦非表示にする(Awakeで表示される)
			actor.Hide();
	
			// Related battle resources are requested and waited on before shadow, mark and node
			// setup.
			actor.LoadRelatedResource(eActorCommonSetting.Battle);
			cCoroutine.Pool(cCoroutine.IsLoading(actor), corList);
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			actor.Element = element;
			actor.createShadow(shadow_ab);
			actor.createActiveMark(target_ab);

			// The actor goes to the named battle point node and is shown there; its start position
			// and rotation come from that node.
			cMbBattlePointNode Node = m_BattlePoint.GetTargetNode( node_name );
			Node.AttachActor(actor);
			actor.Show();
			actor.StartPosition = Node.transform.position;
			actor.StartRotation = Node.transform.rotation;
			actor.AttachAppearanceComponent();
			actor.setRimLightParam( m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower );
			actor.setOutlineParam( m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower ); 

			// The kunoichi camera position uses the data scale with zero height.
			m_BattlePoint.SetKunoichiEntireCameraPosition( scale, 0 );

			// A coroutine cannot return a value, so the actor is left in this field; the caller
			// reads it after awaiting.
			m_ActorKunoichiTemporary = actor;
			// With no weapon equipped, a default weapon is chosen from the equip type, so
			// Kunoichi3 gives Kunoichi3001 and an unknown type gives Kunoichi1001; any other
			// weapon is kept as passed.
			switch(weapon)
			{
			case eWeapon.None:// 未装備なら標準の薙刀を
				switch(data.WeaponEquipType)
				{
				case eWeaponType.Kunoichi1:
					weapon = eWeapon.Kunoichi1001;
					break;
				case eWeaponType.Kunoichi2:
					weapon = eWeapon.Kunoichi2001;
					break;
				case eWeaponType.Kunoichi3:
					weapon = eWeapon.Kunoichi3001;
					break;
				case eWeaponType.Kunoichi4:
					weapon = eWeapon.Kunoichi4001;
					break;
				default:
					weapon = eWeapon.Kunoichi1001;	// 未定義のものが来たらとりあえずこれ
					break;
				}
				break;
			default:// ほかのくのいち専用武器なら、その種類に応じた薙刀を持たせる
				break;
			}

			// くのいちの武器(薙刀)
			cWeaponData weapon_data = ParamManager.getWeaponData( weapon );
			string model_resource = weapon_data.ActorPath;

			// 薙刀モデルデータを読み込む
			cAssetBundle ab_weapon = ResourceManager.Load( model_resource );
			// The weapon bundle is loaded fresh, awaited, used to create the weapon, and unloaded
			// right away.
			while(ab_weapon.IsLoading == true)
				yield return null;
			actor.createWeapon( ab_weapon.Object, weapon_data, this, eLayer.Action3D );
			ab_weapon.Unload(false);

			// デフォルトは非表示に
			actor.OnDemoHideWeaponR();
			actor.OnDemoHideWeaponL();

			ab_kunoichi.Unload( false );
			if(ab_animator != null)
				ab_animator.Unload( false );
		}

		/// <summary>
		/// ソロ時のくのいちアクターロード
		/// </summary>
		/// <returns>くのいちアクター</returns>
		private IEnumerator Load_KunoichiActorSolo( cAssetBundle shadow_ab, cAssetBundle target_ab, cFieldAssetCache cache )
		{
			string node_name = "Player/Kunoichi";

			if(m_Player != null) 
			{
				cKunoichi kunoichi = m_Player.Kunoichi;
				// The kunoichi skill is applied to battle before the actor loads.
				kunoichi.feedbackBattleKunoichiSkill();

				// An unequipped kunoichi passes None, which the common loader turns into a default
				// weapon.
				eWeapon weapon = kunoichi.Weapon==null ? eWeapon.None : kunoichi.Weapon.ID;

				yield return cGameManager.StartCoroutine( Load_KunoichiActorCommon( shadow_ab, 
					target_ab, 
					cache, 
					kunoichi.ID, 
					weapon, 
					node_name,
					"Battle.cMbActorControllerCommonKunoichi" ) ); 
			} else {
				// With no player, the default kunoichi No001 with no weapon is loaded.
				yield return cGameManager.StartCoroutine( Load_KunoichiActorCommon( shadow_ab, 
					target_ab, 
					cache, 
					eKunoichi.No001, 
					eWeapon.None, 
					node_name,
					"Battle.cMbActorControllerCommonKunoichi" ) );
			}

			// The cast leaves Kunoichi null if the stored actor is not a
			// cMbActorControllerCommonKunoichi.
			m_BattleDemo.Kunoichi = m_ActorKunoichiTemporary as cMbActorControllerCommonKunoichi;
		}

		/// <summary>
		/// アクターロード
		/// </summary>
		/// <returns>The enemy actor.</returns>
		private IEnumerator Load_EnemyActorCommon(cEnemyData enemy_data, int battle_point_idx, cAssetBundle shadow_ab, cFieldAssetCache cache )
		{
			float scale = 1.0f;
			// Samurai-type enemies always use the enemy samurai controller; other figures use
			// "Battle." plus the figure's class name, or this default when no figure data exists.
			string ActorControllerName = "Battle.cMbActorControllerCommonEnemy";
			cEnemyFigureData figure_data = ParamManager.getEnemyFigureData(enemy_data.Figure);

			if(enemy_data == null)
				yield break;
			scale = enemy_data.Scale;

			string ActorPath = enemy_data.PrefabNamePath;

			if(enemy_data.Figure != eEnemyFigure.Samurai)
			{
				if(figure_data != null)
				{
					ActorControllerName = string.Format("Battle.{0}", figure_data.ClassName);
				}
			}
			else // サムライ型は固定
			{
				ActorControllerName = "Battle.cMbActorControllerEnemySamurai";
			}

			scale *=1.0f;//scaleランダマイズに間違ってコード残っていたので、1.0fスケールで確定

			Debug.Log( eTTY.Battle, ActorPath );

			cAssetBundle ab = ResourceManager.Load( ActorPath );
			while(ab.IsLoading)
				yield return null;

			ArrayList corList = new ArrayList();
			// The instance is named by slot, so slot 2 gives "Enemy2".
			cMbActorControllerCommonEnemy actor = (cMbActorControllerCommonEnemy)ResourceManager.InstantiatePrefabActor(ab.Object, 
			                                                                                       cResourceManager.eActorScene.Battle, 
			                                                                                       null, 
			                                                                                       ActorControllerName, 
			                                                                                       this, 
			                                                                                       eLayer.Action3D, 
			                                                                                       "Enemy" + battle_point_idx, 
			                                                                                       scale);
			actor.setScale(scale);
			actor.LoadRelatedResource(eActorCommonSetting.Battle);
			cCoroutine.Pool(cCoroutine.IsLoading(actor), corList);
			while( cCoroutine.Run( corList, 50 ) )
				yield return null;

			actor.ReturnDemoName = figure_data.ReturnAction;
			actor.Element = enemy_data.Element;
			actor.createShadow(shadow_ab);

			// Slot 2 attaches to node "Enemy0/Samurai2", and the actor goes into the demo's enemy
			// array at the same index.
			cMbBattlePointNode Node = m_BattlePoint.GetTargetNode( "Enemy0/Samurai" + battle_point_idx);
			Node.AttachActor(actor);
			actor.StartPosition = Node.transform.position;
			actor.StartRotation = Node.transform.rotation;
			m_BattleDemo.Enemy[battle_point_idx] = actor;

			actor.setupEnemyWeapon();
			actor.AttachAppearanceComponent();
			actor.setRimLightParam( m_BattleEnvironment.QuestEnvironment.RimColor, m_BattleEnvironment.QuestEnvironment.RimPower );
			actor.setOutlineParam( m_BattleEnvironment.QuestEnvironment.OutlineColor, m_BattleEnvironment.QuestEnvironment.OutlinePower ); 

			// The neck lookat component is added only if the prefab does not already have one.
			if (actor.gameObject.GetComponent<cMbNeckLookat>() ==null)
				actor.gameObject.AddComponent<cMbNeckLookat>();
			actor.IndexBattleMain = battle_point_idx;
			actor.createSelectMarkNode();
			// The enemy bundle is unloaded before the weapon load reuses the ab variable.
			ab.Unload(false);

			// Only samurai-type enemies with an equipped weapon get a weapon model.
			if( enemy_data.Figure == eEnemyFigure.Samurai )//サムライ型なら武器もロード
			{
				eWeapon equip_weapon = enemy_data.Figure_weapon;
				if( equip_weapon != eWeapon.None )
				{
					cWeaponData weapon_data = GameManager.ParamManager.getWeaponData( equip_weapon );
					string model_resource = weapon_data.ActorPath;

					ab = ResourceManager.Load( model_resource );
					while(ab.IsLoading == true)
						yield return null;
					actor.createWeapon( ab.Object, weapon_data, this, eLayer.Action3D );
					ab.Unload(false);
				}
				
			}
		}

		/// <summary>
		/// ソロバトルで敵アクターをロードする
		/// </summary>
		/// <returns>The enemy actor solo.</returns>
		private IEnumerator Load_EnemyActorSolo(cAssetBundle shadow_ab, cFieldAssetCache cache )
		{
			// Every enemy slot is checked; empty slots are skipped, and the others load one at a
			// time.
			for(int battle_point_idx=0; battle_point_idx < Constants.ENEMY_MAX; battle_point_idx++)
			{
				if(m_BattleCalc.Enemy[battle_point_idx]==null)
				{
					continue;
				}

				yield return cGameManager.StartCoroutine( Load_EnemyActorCommon(m_BattleCalc.Enemy[battle_point_idx].Data, battle_point_idx, shadow_ab, null ) ); 
			}

			//鎖で繋げる
			yield return cGameManager.StartCoroutine( BindKusariEnemy() );
		}

		/// <summary>
		/// マルチバトルで敵アクターをロードする
		/// </summary>
		/// <returns>The enemy actor multi.</returns>
		private IEnumerator Load_EnemyActorMulti(int battle_point_idx, cAssetBundle shadow_ab )
		{
			// An empty slot creates no actor.
			if(m_BattleCalc.Enemy[battle_point_idx] == null)
			{
				yield break;
			}

			yield return cGameManager.StartCoroutine( Load_EnemyActorCommon(m_BattleCalc.Enemy[battle_point_idx].Data, battle_point_idx, shadow_ab, null ) ); 
		}

		/// <summary>
		/// フィールドロード
		/// </summary>
		/// <returns>The field.</returns>
		IEnumerator LoadFieldData()
		{
			// Without field data, no enemies or flags are set and the method only yields one
			// frame.
			m_FieldData = m_GameParamManager.FieldData;

			if(m_FieldData != null)
			{
				// The first-encounter flag is true only if the field had not been encountered
				// before, and the field is then marked as encountered.
				m_isFirstEncount = ! m_FieldData.BattleInfo.m_isEncount;
				m_FieldData.BattleInfo.m_isEncount = true;
				m_EnemyParty = m_FieldData.getEncountEnemyParty();

				if(m_EnemyParty!=null)
				{
					Debug.LogInfo(eTTY.Battle, string.Format("Enemy0:{0} Enemy1:{1} Enemy2:{2} Advantage:{3}", m_EnemyParty.getEnemyID(0),m_EnemyParty.getEnemyID(1),m_EnemyParty.getEnemyID(2), m_EnemyParty.Advantage));
					// くのいちスキルの敵のエネルギー吸収量の補正値をあらかじめ求めておく
					float level_rate = 1.0f;
					cKunoichi kunoichi = m_Player.Kunoichi;
					if(kunoichi != null) {
						level_rate = kunoichi.getKunoichiSkillEnergyDrainLevelRate();
					}

					for(int i=0; i < cEnemyParty.MemberMax; ++i)
					{	
						// 補正値を加えて敵を生成
						cEnemy Enemy = m_EnemyParty.createEnemy(i, level_rate);
						// Slots where createEnemy returns null leave the existing entry in
						// m_BattleCalc.Enemy unchanged.
						if(Enemy != null)
						{
							m_BattleCalc.Enemy[i] = Enemy;
							Enemy.reserveUpdateBuffValue();
							Debug.LogInfo(eTTY.Battle, string.Format("Enemy[{0}] ID:{1} Name:{2} Figure:{3} Level:{4}", i, Enemy.ID, Enemy.Name, Enemy.Figure, Enemy.Level));
						}
					}

					m_BossFlag = m_EnemyParty.BossFlag;
					m_RandomEncountFlag = m_FieldData.isRandomEncountEnemy();
					cQuestInfomation questInfo = m_GameParamManager.QuestTable.get(m_FieldData.ID);
					// Each BGM name falls back to DEFAULT_SOLO_BGM when the quest has no entry.
					m_BossBGMName = ((questInfo==null) ? DEFAULT_SOLO_BGM : questInfo.BossBGMName);
					m_SymbolBGMName = ((questInfo==null) ? DEFAULT_SOLO_BGM : questInfo.SymbolBGMName);
					m_ZakoBGMName = ((questInfo==null) ? DEFAULT_SOLO_BGM : questInfo.ZakoBGMName);

					// 将来時来る可能性がある機能ではあるが逃走は使えなくする
					m_Escapeable = ((GameManager.ParamManager.TutorialTable.IsPlayingFirstTutorial==false) ? (!m_BossFlag) : (false));

					eQuestDifficulty difficulty = m_FieldData.Difficulty;

					if( questInfo != null )
					{
						// If the quest has 5 wave enemies and the field has 3 left, m_WaveCount
						// becomes 5 - 3 + 1 = 3.
						m_WaveEnemyCount = questInfo.getWaveEnemyCount(difficulty);
						m_WaveCount  = m_WaveEnemyCount - m_FieldData.WaveEnemyCount + 1;
					}

					m_BattleResult.SetEnemyRewardList(m_EnemyParty);
					
					m_BattleCalc.setAdvantage(m_EnemyParty.Advantage);
					m_Advantage	= m_EnemyParty.Advantage;
				}
				
				// The point-quest value is set whenever field data exists, even without an enemy
				// party.
				m_BattleCalc.PointQuest = m_FieldData.PointQuest;

			}
			
			yield return null;
		}
	}
}
