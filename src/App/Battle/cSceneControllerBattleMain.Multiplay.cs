/*
 * Runs the multiplayer side of the battle scene: it applies commands received from the network
 * (enemy actions, players joining or leaving, target changes, continue, retreat, exit, idle
 * pauses) and sends the local player's own choices back through m_MultiplayController. Each slot
 * of m_MultiBattlePointStatus holds one participant, and slot 0 is treated as the local player.
 * Most received commands call BlockReception, then run a coroutine that reserves demo playback
 * through m_BattleDemoParallelChecker, changes state, and releases the reservation and calls
 * AcceptReception at the end. Input handlers store at most one reserved action per turn, guarded
 * by m_isReserveCommandMulti.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		/// <summary>
		/// Plays one enemy action received from the network on its own cBattleCalc built from
		/// m_BattleCalc. It reserves the demo checker first and calls ReleasePlay whichever branch
		/// runs. If a character in the demo is missing or dead, it only clears m_IsBlockReception.
		/// Otherwise it loads cut-ins and demo data, plays the demo, waits for it to end, then
		/// applies the feedback.
		/// </summary>
		private IEnumerator executePlayEnemyCommand_corroutine( cBattleRemote.cCommand command, string counter_demo = null, string return_demo = null )
		{
			cBattleCalc bc = new cBattleCalc( m_BattleCalc );
			int damage = 0;
			int hpcalc = 0;
			// Poison damage is the enemy's stored HP minus the HP the host reports after the
			// action. For example, HpCalc 120 and m_AfterHPExecutor 90 give damage 30, keep hpcalc
			// 120 for the display call, and store 90.
			if( command.m_Feedback.m_Poison )
			{
				// ダメージ計算
				damage = m_MultiBattlePointStatusEnemy[ bc.ActorIndex ].m_HpCalc - command.m_Feedback.m_AfterHPExecutor;
				hpcalc = m_MultiBattlePointStatusEnemy[ bc.ActorIndex ].m_HpCalc;
				m_MultiBattlePointStatusEnemy[ bc.ActorIndex ].m_HpCalc = command.m_Feedback.m_AfterHPExecutor;
			}

			//コマンド予約
			yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlay( bc ) );
			//デモに関わるキャラクターが存在しないかもしれない
			if( checkExistCharactersInDemo( bc ) )
			{
				//カットイン表示
				for( int i=0; i<command.m_Feedback.m_SkillSamurai.Length; i++ )
				{
					// Skill ids and skill samurai are read with the same index i as the player
					// slots, so the arrays must line up with m_MultiBattlePointStatus and be no
					// longer than it.
					if( command.m_Feedback.m_SkillID[i] != eSamuraiSkill.None )
					{
						yield return cGameManager.StartCoroutine( m_MultiBattlePointStatus[i].loadSkillCutInResource( command.m_Feedback.m_SkillID[i], command.m_Feedback.m_SkillSamurai[i] ) );
					}
				}

				cFieldAssetCache cache = cFieldAssetCache.get();
				cEnemy enemy = bc.Enemy[ bc.ActorIndex ];
				string demoName = m_BattleDemo.getBattleDemoDecisionNameMultiEnemy( (eEnemyAction)command.m_Int, enemy.Figure, enemy.WeaponType );
				yield return cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData( demoName ) );
				// Counter and return demos are preloaded only when the host flagged a counter. A
				// null counter_demo is skipped, and a null or empty return_demo is skipped.
				if( command.m_Feedback.m_Counter )
				{
					if( counter_demo != null )
					{
						yield return cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData( counter_demo ) );
					}
					if( return_demo != null && return_demo != string.Empty )
					{
						yield return cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData( return_demo ) );
					}
				}
					
				// Reception is reopened before the demo starts, so new commands can arrive while
				// this one is still animating.
				m_IsBlockReception = false;

				// Reads the enemy skill name from the shared m_BattleCalc, not from the local copy
				// bc.
				if( m_BattleCalc.EnemyActionData != null && m_BattleCalc.EnemyActionData.Name != string.Empty )
				{
					UIMain.showEnemySkillActivateMulti( m_BattleCalc.EnemyActionData.Name );
				}
				m_BattleDemo.battleDemoDecisionMultiEnemy( (eEnemyAction)command.m_Int, bc );

				// Polls once per frame until the demo reports it has finished. Feedback, poison
				// damage and status updates below wait for this.
				while( m_BattleDemo.battleDemoIsEnd() == false )
				{
					yield return null;
				}
				//マルチバトルのデモをするとき
				bc.actionFeedback();
				if( command.m_Feedback.m_Poison )
				{
					bc.calcAndShowPoisonDamageEnemyMulti( damage, hpcalc, bc.ActorIndex, false );
				}

				UpdateBattleStatus( false, bc, command);
				// Frees the cut-in resources loaded above, for the same slots that loaded them.
				for( int i=0; i<command.m_Feedback.m_SkillSamurai.Length; i++ )
				{
					if( command.m_Feedback.m_SkillID[i] != eSamuraiSkill.None )
					{
						m_MultiBattlePointStatus[i].releaseSkillCutInResource();
					}
				}
				// Asks the next update to redraw the attack range now that the action has
				// finished.
				m_isUpdateAttackRangeMulti = true;
			}
			else
			{
				m_IsBlockReception = false;
			}

			m_BattleDemoParallelChecker.ReleasePlay( bc );
		}

		/// <summary>
		/// Plays the skill cut-in held by the status object of the given player slot.
		/// </summary>
		public IEnumerator playSkillCutInMulti( int index )
		{
			cMultiBattlePointStatus status = m_MultiBattlePointStatus[ index ];
			yield return cGameManager.StartCoroutine( status.playSkillcutIn( index ) );
		}

		/// <summary>
		/// Blocks reception before starting the join coroutine. The coroutine is told to reserve
		/// all demos and to reopen reception when it finishes.
		/// </summary>
		private void executeAddKunoichi( cBattleRemote.cCommand command )
		{
			Debug.LogInfo( eTTY.Battle, string.Format( DBG_LOG_COMMAND_RECEIVED_HEADER + ": {1}, {2}", command.m_Command.ToString(), command.m_PlayerInfo.m_KunoichiID.ToString(), command.m_PlayerInfo.m_UserID.ToString() ) );
			BlockReception();
			cGameManager.StartCoroutine( executeAddKunoichi_coroutine( command.m_PlayerInfo, true, true ) );
		}

		/// <summary>
		/// Puts a joining player into the first free slot, builds that player's actor and order UI,
		/// and then shows the join cut-in. If the user id is already in a used slot, or every slot
		/// is taken, it calls AcceptReception and stops; it does this even when isAcceptReception
		/// is false.
		/// </summary>
		private IEnumerator executeAddKunoichi_coroutine( cBattleRemote.cCommand.cPlayerInfo info, bool isAcceptReception, bool showCutIn )
		{	
			int point = 0;
			for( int i=0;i<m_MultiBattlePointStatus.Length;i++ )
			{
				if( !m_MultiBattlePointStatus[i].m_IsUsed ) continue;
				if( m_MultiBattlePointStatus[i].m_UserID == info.m_UserID )
				{
					AcceptReception();
					yield break;
				}
			}
			bool exist = false;
			for( int i=0;i<m_MultiBattlePointStatus.Length;i++ )
			{
				if( !m_MultiBattlePointStatus[i].m_IsUsed )
				{
					point = i;
					exist = true;
					break;
				}
			}
			if( !exist ){
				AcceptReception();
				yield break;
			}

			if( isAcceptReception )
			{
				yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );
			}

			// Fills the slot before any loading, so HP, power and status are in place when setAura
			// and the UI read them below.
			m_MultiBattlePointStatus[ point ].m_IsUsed = true;
			m_MultiBattlePointStatus[ point ].m_UserID = info.m_UserID;
			m_MultiBattlePointStatus[ point ].m_Kunoichi = info.m_KunoichiID;
			m_MultiBattlePointStatus[ point ].m_HpDisp = info.m_HP;
			m_MultiBattlePointStatus[ point ].m_HpCalc = info.m_HP;
			m_MultiBattlePointStatus[ point ].m_HpMax = info.m_HPMax;
			m_MultiBattlePointStatus[ point ].m_IsDown = false;
			m_MultiBattlePointStatus[ point ].m_TotalPower = info.m_TotalPower;

			cKunoichi kunoichi = new cKunoichi( m_GameParamManager.getKunoichiData( info.m_KunoichiID ) );
			cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder( point );
			kunoichi.BattleStatusMulti = info.m_BattleStatus;
			m_MultiBattlePointStatus[ point ].m_Status = info.m_BattleStatus;
			order_item.SetKunoichi( kunoichi, info.m_HP, info.m_HPMax, m_MultiBattlePointStatus[ point ].m_Status );
			order_item.setKunoichiName( info.m_Name );
			order_item.Shade = false;
			// The chakra display is shown only for slot 0.
			if ( point == 0 )
			{
				order_item.showChakraMulti();
				order_item.updateChakraKunoichi();
			}

			//キャラクターを置く
			while( m_ShadowABMulti.IsLoading )
			{
				yield return null;
			}
			while( m_TargetABMulti.IsLoading )
			{
				yield return null;
			}
			
			ArrayList corList = new ArrayList();
			
			string node_name = m_BattleDemo.getSamuraiNodeName( point );
			cKunoichiData data = m_GameParamManager.getKunoichiData( info.m_KunoichiID );
			eWeapon weapon = eWeapon.None;

			cCoroutine.Pool( Load_KunoichiActorCommon( m_ShadowABMulti, m_TargetABMulti, null, info.m_KunoichiID, weapon, node_name, "Battle.cMbActorControllerCommonSamurai" ), corList, false );
			cCoroutine.Pool( m_UIMain.loadKunoichiThumbAtlas( data ), corList, false );

			// Steps both pooled loads, the actor and the thumbnail atlas, every frame until
			// cCoroutine.Run reports they are done. The 50 is passed as given.
			while( cCoroutine.Run( corList, 50 ) )
			{
				yield return null;
			}
			// If m_ActorKunoichiTemporary is not a cMbActorControllerCommonSamurai, null is stored
			// in the demo slot and the weapon setup is skipped.
			cMbActorControllerCommonSamurai actor_samurai = m_ActorKunoichiTemporary as cMbActorControllerCommonSamurai;
			
			// カットインのために一時的に武器を表示する
			if( actor_samurai != null )
			{
				actor_samurai.InterceptDemoName = "KunoichiInterceptHit001";
				actor_samurai.IndexBattleMain = point;
				actor_samurai.OnDemoShowWeaponR();
				actor_samurai.OnDemoShowWeaponL();
			}
			
			m_BattleDemo.Samurai[ point ] = actor_samurai;
			
			// Runs after the new actor is in m_BattleDemo.Samurai, so the aura can be attached to
			// it if it now has the highest power.
			setAura();	//オーラの設定.

			// 終了地点を設定
			m_BattlePoint.SetSamuraiEntireCameraPosition( m_BattleDemo.getSamuraiNodeIndex( point ), kunoichi.Scale, 0.0f );


			while( m_UIMain.isInitializedOrderItem() == false ) yield return null;
			while( m_UIMain.isExistKunoichiCutIn( point ) ) yield return null;
			// The order item is shown only after order items have finished setting up and no
			// cut-in is still running for this slot.
			order_item.SetSafeActive( true );
			order_item.Show( 0.0f );
			if( showCutIn )
			{
				yield return cGameManager.StartCoroutine( m_UIMain.AddKunoichiCutIn( point, kunoichi, order_item.Object.transform ) );
			}
			if( isAcceptReception )
			{
				AcceptReception();
				m_BattleDemoParallelChecker.ReleasePlayAll();
			}
		}
		/// <summary>
		/// Moves the aura effect to the used slot with the highest m_TotalPower. A later slot must
		/// have strictly greater power to win, so ties go to the first one. For example, used slots
		/// with powers 500 and 800 give index 1. If no used slot has power above 0, auraPoint stays
		/// 0.
		/// </summary>
		private void setAura()
		{
			int auraPoint = 0;
			int power = 0;
			for( int i = 0; i < m_MultiBattlePointStatus.Length; ++i ) 
			{
				if( !m_MultiBattlePointStatus[ i ].m_IsUsed ) continue;
				if( power < m_MultiBattlePointStatus[ i ].m_TotalPower ){
					auraPoint = i;
					power = m_MultiBattlePointStatus[ i ].m_TotalPower; 
				}
			}
			// Nothing changes when the winner is already the slot with the aura. This stops the
			// effect being destroyed and recreated every time a player joins or leaves.
			if( auraPoint == m_AuraIndex ) return;
			//消去
			if( 0 <= m_AuraIndex )
			{
				cMbActorControllerCommonSamurai actor = m_BattleDemo.Samurai[ m_AuraIndex ];
				if( actor != null ) actor.destroyAuraEffect();
			}
			//設置.
			if( 0 <= auraPoint )
			{
				cMbActorControllerCommonSamurai actor = m_BattleDemo.Samurai[ auraPoint ];
				if( actor != null ) actor.SetAuraEffect( true );	
			}
			m_AuraIndex = auraPoint;
		}

		/// <summary>
		/// Blocks reception and starts removing the player whose user id is in m_Int2.
		/// </summary>
		private void executeDeleteKunoichi( cBattleRemote.cCommand command )
		{
			Debug.LogInfo( eTTY.Battle, string.Format( DBG_LOG_COMMAND_RECEIVED_HEADER + ": {1}", command.m_Command.ToString(), command.m_Int2.ToString() ) );
			BlockReception();
			cGameManager.StartCoroutine( executeDeleteKunoichi_coroutine( command ) );
		}
		/// <summary>
		/// Removes the first used slot from index 1 onward that matches the user id, so slot 0 (the
		/// local player) is never removed here. With isBlock false, the caller is responsible for
		/// the reservation and for reception.
		/// </summary>
		private IEnumerator executeDeleteKunoichi_coroutine( cBattleRemote.cCommand command, bool isBlock = true )
		{
			if( isBlock )
			{
				yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );
			}
			for( int i=1;i<m_MultiBattlePointStatus.Length;i++ )
			{
				if( !m_MultiBattlePointStatus[i].m_IsUsed ) continue;
				if( m_MultiBattlePointStatus[i].m_UserID != command.m_Int2 ) continue;
				// 消える
				if( m_BattleDemo.Samurai[i] != null ) GameObject.Destroy( m_BattleDemo.Samurai[i].gameObject );
				m_BattleDemo.Samurai[i] = null;
				// 所有情報消す
				m_MultiBattlePointStatus[i].m_IsUsed = false;
				// Runs after m_IsUsed is cleared, so the leaving player is not counted when the
				// aura is chosen again.
				setAura();	//オーラの設定.
	
				while( m_UIMain.isExistKunoichiCutIn(i) ) yield return null;
				cPrefabControllerBattleUIOrderItem order_item = m_UIMain.GetSamuraiTeamOrder( i );
				order_item.Hide( 0.0f );
				// Passing a null kunoichi to AddKunoichiCutIn is how the leave cut-in is played
				// for this slot.
				yield return cGameManager.StartCoroutine( m_UIMain.AddKunoichiCutIn( i, null, order_item.Object.transform ) );
				
				break;
			}
			if( isBlock )
			{
				m_BattleDemoParallelChecker.ReleasePlayAll();
				AcceptReception();
			}
		}
		/// <summary>
		/// Only moves the target mark to index m_Int. It takes no demo reservation and does not
		/// block reception.
		/// </summary>
		private void executeChangeTarget( cBattleRemote.cCommand command )
		{
			Debug.Log( eTTY.Battle, string.Format( "MultiBattle : Received [{0}]: {1}", command.m_Command.ToString(), command.m_Int.ToString() ) );
			m_UIMain.changeIndexTargetMark( command.m_Int );
		}
		
		private void executeShowContinue( cBattleRemote.cCommand command )
		{
			Debug.LogInfo( eTTY.Battle, string.Format( DBG_LOG_COMMAND_RECEIVED_HEADER, command.m_Command.ToString() ) );
			cGameManager.StartCoroutine( executeShowContinue_coroutine() );
		}
		/// <summary>
		/// Handles the local player being knocked down. m_isShowContinueMulti lets only one run
		/// happen at a time; executeShowRetreat and executeExitBattle_coroutine check it, and it is
		/// cleared at the end.
		/// </summary>
		private IEnumerator executeShowContinue_coroutine()
		{
			// 連打ダイアログが終わるまでは次の処理に進まない
			if( m_isShowContinueMulti ){
				yield break;
			}
			m_isShowContinueMulti = true;
			// Reserving all and releasing at once waits for every running demo to finish before
			// the down sequence starts.
			yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );
			m_BattleDemoParallelChecker.ReleasePlayAll();

			// いぐにしょんのデータ表示をとじちゃう
			m_UIMain.requestCloseKunoichiDetailMulti();
			while( m_UIMain.isExistKunoichiDetailMulti() ) {
				yield return null;
			}
			
			// If the retreat dialog is open, it is closed, and the code waits until
			// executeShowRetreat_coroutine clears m_isShowEscapeMulti.
			if( m_isShowEscapeMulti )
			{
				yield return cGameManager.StartCoroutine( m_UIMain.CloseDialog() );
				while( m_isShowEscapeMulti ) yield return null;
			}
			m_MultiBattlePointStatus[0].m_Status.Clear();
			m_BattleDemo.resetDownSamurai( 0 );
			
			//退場してもらおう.
			m_BattleDemo.DownSamurai( 0 );
			
			int continueItemCount = 0;
			cGameManager gm = cGameManager.GetInstance();
			if( gm != null )
			{
			}
			// Takes the continue UI path only when continue items are available and the player has
			// not retired. Otherwise it sends GiveUp and sets the result to Lose. The demo
			// reservation made on that path is not released here.
			if( continueItemCount > 0 && m_RetireMulti == false )
			{
				yield return cGameManager.StartCoroutine( executeShowContinue_coroutineUI() );
			}
			else
			{
				//連打回復を拒否したことを送る
				sendContinueReturn( eUpdateContinueReturn.GiveUp );
				//キャラクターが退場してもらう
				yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );
				m_ResultStatus = eBattleResult.Lose;
			}
			m_BattleDemo.resetDownSamurai( 0 );
			
			// On a loss it logs out, leaves the multiplayer battle and keeps reception blocked.
			// Otherwise it revives the local player.
			if( m_ResultStatus == eBattleResult.Lose )
			{
				//ログアウトをする
				if( m_MultiplayController != null )
				{
					m_MultiplayController.logout();
				}

				ExitMultiBattle();
				BlockReception();
			}
			else
			{
				// キャラクターを待機にしてほしい
				m_BattleDemo.resetToIdle( 0 );
				
				// ステータスのHPを回復に行く
				m_MultiBattlePointStatus[0].m_HpCalc = m_MultiBattlePointStatus[0].m_HpMax;
				m_MultiBattlePointStatus[0].m_IsDown = false;
				// Passes the displayed HP minus the max HP. For example, displayed 0 and max 300
				// pass -300.
				int hpMax = m_MultiBattlePointStatus[0].m_HpDisp - m_MultiBattlePointStatus[0].m_HpMax;	
				updateUIHPKunoichiMulti( 0, hpMax );
				m_Player.Deck.addContinueMp();
				cPrefabControllerBattleUIOrderItem orderItem = m_UIMain.GetSamuraiTeamOrder( 0 );	//自分自信.
				orderItem.updateChakraKunoichi();
				// Clears any action the local player reserved before going down.
				cancelReservedCommand();
			}
			m_isShowContinueMulti = false;
		}

		private IEnumerator executeShowContinue_coroutineUI()
		{
			yield break;
		}
		
		/// <summary>
		/// Ignored while the continue sequence is running. After starting the dialog coroutine, the
		/// state becomes End if the battle is exiting, or MWaitReception if reception is open.
		/// Otherwise the state is left as it is.
		/// </summary>
		private void executeShowRetreat()
		{
			if( m_isShowContinueMulti ){
				return;
			}
			cGameManager.StartCoroutine( executeShowRetreat_coroutine() );
			if ( m_IsExitMultiBattle )
			{
				m_MainState = eMainState.End;
			}
			else
			if ( false == m_IsBlockReception )
			{
				m_MainState = eMainState.MWaitReception;
			}
		}
		/// <summary>
		/// m_isShowEscapeMulti stays true for the whole time the dialog is open. The continue and
		/// exit coroutines wait on it after calling CloseDialog.
		/// </summary>
		private IEnumerator executeShowRetreat_coroutine()
		{
			m_isShowEscapeMulti = true;
			while( m_UIMain.IsShowDialog() ) yield return null;
			// On yes, the escape is sent and the command and target UI and enemy status are
			// hidden. On no, only the flag is cleared.
			if( m_UIMain.CheckYesNoFlag() )
			{
				sendEscapeReturn( true );
				m_UIMain.ShowCommand( false, false );
				m_UIMain.HideTarget( m_BattleDemo );
				DisplayEnemyStatus( false );
			}
			m_isShowEscapeMulti = false;
		}

		/// <summary>
		/// Blocks reception and starts the exit coroutine. The result enum is carried in m_Int.
		/// </summary>
		private void executeExitBattle( cBattleRemote.cCommand command )
		{
			Debug.LogInfo( eTTY.Battle, string.Format( DBG_LOG_COMMAND_RECEIVED_HEADER + ": {1}", command.m_Command.ToString(), ((eBattleResult)command.m_Int).ToString() ) );
			BlockReception();
			cGameManager.StartCoroutine( executeExitBattle_coroutine( command ) );
		}
		/// <summary>
		/// Logs out at once, then waits for any continue sequence and for the wait(0.5f) helper
		/// before it reserves all demos. The result and rewards are applied only after the detail
		/// view and retreat dialog have closed.
		/// </summary>
		private IEnumerator executeExitBattle_coroutine( cBattleRemote.cCommand command )
		{
			//ログアウトをする.
			if( m_MultiplayController != null )
			{
				m_MultiplayController.logout();
			}
			
			//連打終了するまでは次の処理に進まない
			while( m_isShowContinueMulti ) yield return null;

			// 逃げるボタンを押した後に勝負が決着した時バグるので少し待つ
			while( wait( 0.5f ) ) yield return null;

			// キャラクターを待たせる
			yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );

			// いぐにしょんのデータ表示をとじちゃう
			m_UIMain.requestCloseKunoichiDetailMulti();
			while( m_UIMain.isExistKunoichiDetailMulti() ) {
				yield return null;
			}
			if( m_isShowEscapeMulti )
			{
				yield return cGameManager.StartCoroutine( m_UIMain.CloseDialog() );
				while( m_isShowEscapeMulti ) yield return null;
			}

			m_ResultStatus = ((eBattleResult)command.m_Int );
			// Rewards are calculated only when the host sent a reward list.
			if( command.m_RewardList != null )
			{
				m_BattleResult.CalcBattleRewardMulti( command.m_RewardList );
			}
			
			ExitMultiBattle();
			
			//キャラクター解放
			m_BattleDemoParallelChecker.ReleasePlayAll();
		}

		private void executeIdle( cBattleRemote.cCommand command )
		{
			Debug.LogInfo( eTTY.Battle, string.Format( DBG_LOG_COMMAND_RECEIVED_HEADER + ": {1}", command.m_Command.ToString(), ((eBattleResult)command.m_Int).ToString() ) );
			BlockReception();
			cGameManager.StartCoroutine( executeIdle_coroutine( command ) );
		}
		/// <summary>
		/// Pauses demos for the time the host sends in m_Float seconds, counted with frame delta
		/// time. For example, 1.5 at about 60 frames per second is roughly 90 frames. Reception
		/// reopens only afterwards.
		/// </summary>
		private IEnumerator executeIdle_coroutine( cBattleRemote.cCommand command )
		{
			yield return cGameManager.StartCoroutine( m_BattleDemoParallelChecker.ReservePlayAll() );
			
			//1フレーム後に予約解除.
			yield return null;
			
			// ホストから停止時間が送られてきたので、その時間を棒待ち
			float elapsed = 0.0f;
			while( elapsed < command.m_Float ){
				elapsed += Time.deltaTime;
				yield return null;
			}
			m_BattleDemoParallelChecker.ReleasePlayAll();
			AcceptReception();
		}
		
		/// <summary>
		/// Plays the win or lose demo for the given kunoichi. It blocks reception, loads the demo,
		/// plays the matching voice, and hides the weapons on actor slot 0, so that actor must
		/// exist.
		/// </summary>
		private IEnumerator playDemoEndBattleMulti_corroutine( bool win, eKunoichi kunoichi )
		{
			BlockReception();
			
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			//デモ読み込み.
			string demoName = m_BattleDemo.getBattleEndDemoMulti( win, kunoichi );
			yield return cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData(demoName) );
			
			if( win )
			{
				playKunoichiVoice( Constants.KUNOICHI_VOICE_WIN, eKunoichi.None );
			}
			else
			{
				playKunoichiVoice( Constants.KUNOICHI_VOICE_LOSE, eKunoichi.None );
			}
			
			//マルチバトルの勝負終了デモ演出.
			m_BattleDemo.Samurai[0].OnDemoHideWeaponL();
			m_BattleDemo.Samurai[0].OnDemoHideWeaponR();
			m_BattleDemo.battleEndDemoMulti( win, kunoichi, null );
			
			// 演出予約してたデータを解放
			cache.BattleDemo.release(false);
		}
		
		/// <summary>
		/// Same steps as the end demo, but for the escape demo of the given kunoichi.
		/// </summary>
		private IEnumerator playDemoEscapeMulti_corroutine( eKunoichi kunoichi )
		{
			BlockReception();
			
			cFieldAssetCache cache = cFieldAssetCache.get();
			
			//デモ読み込み.
			string demoName = m_BattleDemo.getBattleEscapeDemoNameMulti( kunoichi );
			yield return cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData( demoName ) );
			
			m_BattleDemo.battleEscapeDemoMulti( kunoichi, null );
			
			// 演出予約してたデータを解放
			cache.BattleDemo.release(false);
		}
		
		/// <summary>
		/// True only when no action is reserved and the center button was pressed. After
		/// reserveActionCommand, further presses are ignored until m_isReserveCommandMulti is
		/// cleared.
		/// </summary>
		private bool getCommandCenterPressedMulti()
		{
			return ( m_isReserveCommandMulti == false && m_UIMain.GetCommandCenterPressed() );
		}

		/// <summary>
		/// Routes the selected command to the handler for its range and returns the next main
		/// state. The current state is returned unless the escape dialog is opened, which gives
		/// MEscape.
		/// </summary>
		private eMainState	checkUIMainInputMulti( cCommandActionData command_action, cKunoichiCommandData kunoichi_command, int samurai )
		{
			eMainState next_state = m_MainState;
			if ( command_action != null )
			{
				//脱出.
				if ( command_action.ID == eCommandAction.No666 )
				{
					// 敵に向ける
					m_UIMain.isTargetEnemySide = true;	
					UIMain.UpdateTargetOne();
					int target = m_UIMain.GetTargetOne();
					if( target != -1 ){
						m_UIMain.TargetIndex = target;
						// ターゲットの記録
						MemorizeTargetIndex( target );
					}
				}
				else
				{
					cSamurai data = ParamManager.Player.Deck.getSamurai(samurai);
					// Myself is handled by the party-single handler, so it picks an ally target.
					// Ranges not listed here do nothing.
					switch ( command_action.Range )
					{
					case eAttackRange.EnemySingle:
						// 敵単体
						checkUIMainInputMulti_EnemySingle( command_action, samurai, data );
						break;
					case eAttackRange.EnemyAll:
						// 敵全体
						checkUIMainInputMulti_EnemyAll( command_action, samurai, data );
						break;
					case eAttackRange.PartySingle:
						// 味方単体
						checkUIMainInputMulti_PartySingle( command_action, samurai, data );
						break;
					case eAttackRange.PartyAll:
						// 味方全体
						checkUIMainInputMulti_PartyAll( command_action, samurai, data );
						break;
					case eAttackRange.Myself:
						// 自分
						checkUIMainInputMulti_PartySingle( command_action, samurai, data );
						break;
					}
				}
			}
			else if ( kunoichi_command != null )
			{
				if ( kunoichi_command.ID == eKunoichiCommand.No001 )
				{
					// 逃げる
					bool showDialog = getCommandCenterPressedMulti();
					
					if ( showDialog == true )
					{
						showDialogEscape();
						next_state = eMainState.MEscape;
					}
				}
				else if ( kunoichi_command.ID == eKunoichiCommand.Max )
				{
					// 放棄
					if ( getCommandCenterPressedMulti() == true )
					{
					}
				}
			}
			return next_state;
		}
		
		/// <summary>
		/// Sends a target change only when the resolved index differs from m_TargetIndex. When the
		/// UI reports no new pick (-1), the UI's last TargetIndex is used instead. m_TargetIndex
		/// then holds the last index applied.
		/// </summary>
		private void assignTargetMultiplay()
		{
			// ターゲットのデータを洗い替えてみる
			m_UIMain.UpdateTargetOne();
			
			// 選択結果を取得してみる
			int newTargetIndex = m_UIMain.GetTargetOne();
			
			// もし変更がなかったら、前回の選択結果を見る
			if ( newTargetIndex == -1 )
			{
				newTargetIndex = m_UIMain.TargetIndex;
			}
			
			// 対象が変わったら
			if( newTargetIndex != -1 && m_TargetIndex != newTargetIndex )
			{
				//通信
				if( m_MultiplayController != null )
				{
					m_MultiplayController.RequestMultiplayBattleAssignTarget( (byte)newTargetIndex );
					
				}
				//ターゲットマークを動かす
				m_UIMain.changeIndexTargetMarkReserve( newTargetIndex );
				m_TargetIndex = newTargetIndex;
				
			}
			
		}
		
		/// <summary>
		/// Waits for the item selection UI to finish. If an item was chosen, the use is sent, the
		/// item is mapped through its mobile item data to a command action, and that action is
		/// reserved. No choice leaves everything unchanged.
		/// </summary>
		private IEnumerator	checkUIMainInputMulti_UseMobileItem( int samurai_index )
		{
			yield return cGameManager.StartCoroutine( m_UIMain.UseMobileItemMulti() );
			
			cItem item = m_UIMain.ItemMulti;
			if( item != null )
			{
				//通信アイテム使用
				if( m_MultiplayController != null )
				{
					m_MultiplayController.RequestBattleItemUse( (int)item.Category, item.ID );
				}
				cMobileItemData mobile_item = cGameManager.GetInstance().ParamManager.getMobileItemData( (eMobileItem)item.ID );
				cCommandActionData command_action = cGameManager.GetInstance().ParamManager.getCommandActionData( mobile_item.getCommandAction() );
				reserveActionCommand( command_action, samurai_index );
			}
			
		}
		
		/// <summary>
		/// Updates the enemy target every frame. A request is sent and the action reserved only
		/// when the center button is pressed and a target exists. Ids are cast to ushort and the
		/// target index to byte for the request.
		/// </summary>
		private void checkUIMainInputMulti_EnemySingle( cCommandActionData command_action, int samurai_index, cSamurai samurai )
		{
			// 対象セレクト
			// 敵に向ける
			m_UIMain.isTargetEnemySide = true;	
			UIMain.UpdateTargetOne();
			int target = m_UIMain.GetTargetOne();
			if( target != -1 ){
				m_UIMain.TargetIndex = target;
				// ターゲットの記録
				MemorizeTargetIndex( target );
			}
				
			// 選択する
			if ( getCommandCenterPressedMulti() )
			{
				if( m_UIMain.TargetIndex != -1 )
				{
					//敵のステータスを保持しているので状況判定可能
					if( m_MultiplayController != null )
					{
						//ターゲット.
						m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandSimpleForEnemy( (ushort)command_action.ID, (byte)m_UIMain.TargetIndex
						                                                                             , (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill( 0 ) );
					}
					reserveActionCommand( command_action, samurai_index );
				}
			}
		}
		
		/// <summary>
		/// Needs no target: a press sends the whole-enemy request and reserves the action.
		/// </summary>
		private void checkUIMainInputMulti_EnemyAll( cCommandActionData command_action, int samurai_index, cSamurai samurai )
		{
			bool showDialog = getCommandCenterPressedMulti();
			
			if ( showDialog )
			{
				if( m_MultiplayController != null ) m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandOverallForEnemy( 
					(ushort)command_action.ID, (ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill( 0 ) );
				reserveActionCommand( command_action, samurai_index );
			}
		}
		
		/// <summary>
		/// m_UIMain.TargetIndex is used directly as an index into m_MultiBattlePointStatus, so it
		/// must be a valid slot. The request is sent only for a used slot, but the action is
		/// reserved even when the slot is empty.
		/// </summary>
		private void checkUIMainInputMulti_PartySingle( cCommandActionData command_action, int samurai_index, cSamurai samurai )
		{
			// 対象セレクト
			// 味方に向ける
			m_UIMain.isTargetEnemySide = false;
			UIMain.UpdateTargetOne();
			int target = m_UIMain.GetTargetOne();
			if( target != -1 ){
				m_UIMain.TargetIndex = target;
				// ターゲットの記録
				MemorizeTargetIndex( target );
			}

			// 選択したよ
			if ( getCommandCenterPressedMulti() )
			{
				if( m_UIMain.TargetIndex != -1 )
				{
					int userID = m_MultiBattlePointStatus[ m_UIMain.TargetIndex ].m_UserID;
					if( m_MultiBattlePointStatus[ m_UIMain.TargetIndex ].m_IsUsed )
					{
						if( m_MultiplayController != null )
						{
							m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandSimpleForAlly( (ushort)command_action.ID, userID
							                                                                            ,(ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill( 0 ) );
						}
					}
					// 選択してダイアログを閉じる
					reserveActionCommand( command_action, samurai_index );
				}
			}
		}
		
		/// <summary>
		/// Needs no target: a press sends the whole-party request and reserves the action.
		/// </summary>
		private void checkUIMainInputMulti_PartyAll( cCommandActionData command_action, int samurai_index, cSamurai samurai )
		{
			bool showDialog =  getCommandCenterPressedMulti();
			if( showDialog )
			{
				if( m_MultiplayController != null )
				{
					m_MultiplayController.RequestMultiplayBattleExecSamuraiCommandOverallForAlly( (ushort)command_action.ID
				                                                                                 ,(ushort)samurai.ID, (ushort)samurai.Weapon, (ushort)samurai.getSamuraiSkill( 0 ) );
				}
				reserveActionCommand( command_action, samurai_index );
			}
		}
		
		/// <summary>
		/// Stores the one reserved action for the local player and sets the lock used by
		/// getCommandCenterPressedMulti. It also resets slot 0's attack count, shows the next-step
		/// UI and hides the target marks.
		/// </summary>
		private void reserveActionCommand( cCommandActionData data, int index )
		{
			m_isReserveCommandMulti = true;	
			m_ReserveCommandDataMulti = data;
			m_ReserveCommandIndexMulti = index;
			m_MultiBattlePointStatus[0].m_AttackCnt = 0;
			m_UIMain.showMultiNext();
			m_UIMain.HideTarget( m_BattleDemo );
		}
		
		/// <summary>
		/// Has an effect only when no action is reserved: it hides the next-step UI and asks for
		/// the attack range to be redrawn.
		/// </summary>
		private void showUIMulti()
		{
			if ( !m_isReserveCommandMulti )
			{
				m_UIMain.hideMultiNext();
				// 攻撃範囲見たいので表示しなおし
				m_isUpdateAttackRangeMulti = true;
			}
		}
		
		/// <summary>
		/// Continue sends true. Any other status, such as GiveUp, sends false.
		/// </summary>
		private void sendContinueReturn( eUpdateContinueReturn status )
		{
			if( m_MultiplayController != null )
			{
				m_MultiplayController.RequestMultiplayBattleContinue( status == eUpdateContinueReturn.Continue ); 
			}
		}
		
		/// <summary>
		/// Records Escape=True in the scene parameters before sending the escape request. A false
		/// argument does nothing.
		/// </summary>
		private void sendEscapeReturn( bool is_escape )
		{
			if ( is_escape )
			{
				SetSceneParamater( "Escape", "True" );
				
				if( m_MultiplayController != null )
				{
					m_MultiplayController.RequestMultiplayBattleEscape(); 
				}
			}
		}
		
		/// <summary>
		/// Entries are stored as key=value text. The first entry whose text before its first '='
		/// equals the key is replaced; otherwise a new entry is added. For example,
		/// ["Escape=False"] with ("Escape","True") becomes ["Escape=True"].
		/// </summary>
		private void SetSceneParamater( string key, string value )
		{
			int index = m_SceneParamaters.FindIndex( x => x.Split( new char[]{'='} )[0] == key );
			if ( index != -1 )
			{
				m_SceneParamaters[index] = key + "=" + value;
			}
			else
			{
				m_SceneParamaters.Add( key + "=" + value );
			}
		}
		/// <summary>
		/// Starts the attack demo load for every slot that has a kunoichi. It checks only for null
		/// and m_Kunoichi; m_IsUsed is not checked.
		/// </summary>
		private void LoadOftenUsedDemoData()
		{
			foreach( cMultiBattlePointStatus status in m_MultiBattlePointStatus )
			{
				if( status == null )				continue;	// 参加してない
				if( status.m_Kunoichi == eKunoichi.None )	continue;	// くのいち指定なし
				LoadOftenUsedDemoData( m_BattleDemo.getAttackKunoichiNameMulti( status.m_Kunoichi ) );
			}
		}
		/// <summary>
		/// Starts the load without waiting for it, and only when no load was already requested for
		/// that name, so repeated calls do not load the same demo twice.
		/// </summary>
		private void LoadOftenUsedDemoData( string demoName )
		{
			cFieldAssetCache cache = cFieldAssetCache.get();
			if( cache.BattleDemo.isRequestedLoadDemoData( demoName ) == false )
			{
				Debug.Log( eTTY.Battle, string.Format( "({1}) LoadOftenUsedDemoData: {0}", demoName, Time.frameCount ) );
				cGameManager.StartCoroutine( cache.BattleDemo.loadDemoData( demoName ) );
			}
		}
		
		// デモに関わるキャラクターがいるかを確認する
		private bool checkExistCharactersInDemo( cBattleCalc bc )
		{
			if( bc == null ) return false;
			
			eAttackRange range = eAttackRange.None;
			// The range is taken from the first data present, in this order: command action,
			// kunoichi command, then enemy action. If none is present, the range stays None and
			// later falls to the default case, which returns false.
			if( bc.CommandActionData != null ) 
			{
				range = bc.CommandActionData.Range;
			}
			else if ( bc.KunoichiCommandData != null )
			{ 
				range = bc.KunoichiCommandData.Range;
			}
			else if ( bc.EnemyActionData != null )
			{
				range = bc.EnemyActionData.Range;
			}
			
			// For a samurai actor, EnemySingle needs a live enemy target, while PartySingle and
			// Myself need a live samurai target. Whole-side ranges check only the actor.
			if( bc.ActorSide == eActorSide.Samurai )
			{
				// いぐにしょんがいない
				if( m_BattleDemo.Samurai[ bc.ActorIndex ] == null )
				{
					return false;
				}
				if( m_BattleDemo.Samurai[ bc.ActorIndex ].IsDead )
				{
					return false;
				}
				switch ( range )
				{
				case eAttackRange.EnemySingle:
					// てきがいない
					if ( bc.Enemy[ bc.TargetIndex ] == null )
					{
						return false;
					}
					if ( bc.Enemy[ bc.TargetIndex ].IsDead )
					{
						return false;
					}
					break;
				case eAttackRange.PartySingle:
				case eAttackRange.Myself:
					// いぐにしょんがいない
					if( m_BattleDemo.Samurai[ bc.TargetIndex ] == null )
					{
						return false;
					}
					if( m_BattleDemo.Samurai[ bc.TargetIndex ].IsDead )
					{
						return false;
					}
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartyAll:
					break;
				default:
					return false;
				}
			}
			else if ( bc.ActorSide == eActorSide.Enemy )
			{
				// てきがいない
				if ( bc.Enemy[ bc.ActorIndex ] == null )
				{
					return false;
				}
				if ( bc.Enemy[ bc.ActorIndex ].IsDead )
				{
					return false;
				}
				switch ( range )
				{
				case eAttackRange.EnemySingle:
					// いぐにしょんがいない
					if( m_BattleDemo.Samurai[ bc.TargetIndex ] == null )
					{
						return false;
					}
					if( m_BattleDemo.Samurai[ bc.TargetIndex ].IsDead )
					{
						return false;
					}
					break;
				case eAttackRange.PartySingle:
				case eAttackRange.Myself:
					// てきがいない
					if ( bc.Enemy[ bc.TargetIndex ] == null )
					{
						return false;
					}
					if ( bc.Enemy[ bc.TargetIndex ].IsDead )
					{
						return false;
					}
					break;
				case eAttackRange.EnemyAll:
				case eAttackRange.PartyAll:
					break;
				default:
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Returns slot 0's status list itself, not a copy, so changes by the caller show up in the
		/// slot; executeShowContinue_coroutine clears this same list.
		/// </summary>
		public ArrayList getBattleStatusMyselfMulti()
		{
			return m_MultiBattlePointStatus[0].m_Status;
		}
	}
}
