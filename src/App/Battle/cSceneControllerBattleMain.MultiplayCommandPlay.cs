/*
 * Plays battle commands received from the remote side of a multiplayer battle. Each executePlay
 * entry point does the same setup in order. It maps the sender and target IDs to local slot
 * indices and clears the statuses the action overrides. It then loads the action into the shared
 * m_BattleCalc and calls feedbackToBattleCalc to apply the received results before it starts a
 * demo coroutine. The coroutines wait on m_BattleDemoParallelChecker, play cut-ins and demos, and
 * then write the feedback statuses to the order UI and to the enemies. Slot 0 is the only slot
 * whose status is mirrored into m_Player and whose reserved command is settled or cancelled here.
 */
using Samurai.App.Field;

namespace Samurai.App.Battle {
public partial class cSceneControllerBattleMain : aSceneController {
		/// <summary>
		/// Feedbackの情報からBattleCalcにセットする
		/// </summary>
		/// <param name='command'>Command.</param>
		private void feedbackToBattleCalc(cBattleRemote.cCommand command, int target_id, int executor_id){
			// 対象
			Samurai.App.Common.eAttackRange range;
			bool playerDemo;
			Samurai.App.Common.eBattleStatus addStatus;
			int addStatusParam, addStatusTurn;
			string addStatusName;
			// The range and added status come from whichever action data m_BattleCalc holds.
			// Player command data is checked first, and playerDemo records which side acted.
			if (m_BattleCalc.CommandActionData != null){
				Samurai.App.Common.cCommandActionData cmd_action = m_BattleCalc.CommandActionData;
				range = cmd_action.Range;
				playerDemo = true;
				addStatus = cmd_action.AddStatus;
				addStatusParam = cmd_action.AddStatusParam;
				addStatusTurn = cmd_action.AddStatusTurn;
				addStatusName = cmd_action.Name;
			}else if (m_BattleCalc.EnemyActionData != null){
				Samurai.App.Common.cEnemyActionData enemy_action = m_BattleCalc.EnemyActionData;
				range = enemy_action.Range;
				playerDemo = false;
				addStatus = enemy_action.AddStatus;
				addStatusParam = enemy_action.AddStatusParam;
				addStatusTurn = enemy_action.AddStatusTurn;
				addStatusName = enemy_action.Name;
			}else{
				// With neither action data set there is nothing to apply, so BattleStatus and the
				// calc are left as they were.
				return;
			}
			#region addStatus周りの書き換え
			Samurai.App.Common.cBattleStatus addStatusData = null;
			// eBattleStatus.None means the action adds no status, so the list rebuilt below stays
			// empty.
			if (addStatus != Samurai.App.Common.eBattleStatus.None){
				addStatusData = new Samurai.App.Common.cBattleStatus(
					addStatus,
					addStatusParam,
					addStatusTurn,
					addStatusName);
			}
			
			// BattleStatus is cleared first so it holds only this action's status, at most one
			// entry, when calcStatusAction recomputes from it.
			m_BattleCalc.BattleStatus.Clear();
			if (addStatusData != null){
				m_BattleCalc.BattleStatus.Add(addStatusData);
			}
			m_BattleCalc.calcStatusAction();
			#endregion
			// The helper chosen depends on both range and side. A player action on an enemy range,
			// or an enemy action on a party or Myself range, writes results to enemies; the
			// crossed cases write to the party. Any other range applies no feedback.
			switch (range){
			case Samurai.App.Common.eAttackRange.EnemySingle:
			case Samurai.App.Common.eAttackRange.EnemyAll:
				if (playerDemo){
					feedbackToBattleCalcForEnemy(command, target_id, range);
					#region 毒付与処理
					// For player actions the poison damage is computed from the executor's HP
					// after the action and kept on the acting slot; the demo coroutines read it
					// back from m_PoisonDamage.
					if (command.m_Feedback.m_Poison){
				        m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor);
					}
					#endregion
				}else{
					feedbackToBattleCalcForPlayer(command, target_id, range, executor_id);
				}
				break;
			case Samurai.App.Common.eAttackRange.PartySingle:
			case Samurai.App.Common.eAttackRange.PartyAll:
			case Samurai.App.Common.eAttackRange.Myself:
				if (playerDemo){
					feedbackToBattleCalcForPlayer(command, target_id, range, executor_id);
					#region 毒付与処理
					if (command.m_Feedback.m_Poison){
				        m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor);
					}
					#endregion
				}else{
					feedbackToBattleCalcForEnemy(command, target_id, range);
				}
				break;
			}
		}			
		/// <summary>
		///   クナイチ攻撃を演出する
		/// </summary>
		/// <param name="command">Command.</param>
		private void executePlayKunoichiAttack(cBattleRemote.cCommand command){
			Debug.LogInfo(eTTY.Battle, string.Format("MultiBattle : Received [{0}]: {1} - {2}", command.m_Command.ToString(), ((Samurai.App.Common.eCommandAction)command.m_Int).ToString(),command.m_Feedback.ToString()));
			// m_Int2 carries the executor's client ID and m_Int3 the enemy ID. If either does not
			// map to a local index (a negative result), the command is dropped before any state
			// changes.
			int executor = getBattlePointStatusIndexFromClientID(command.m_Int2);
			if (executor < 0){
				return;
			}
			int target = getBattlePointStatusIndexForEnemy(command.m_Int3);
			if (target < 0){
				return;
			}
			// The attack clears the executor's Incapacitate and Ban_Physical statuses, and stands
			// a downed kunoichi back up, before the new action is loaded.
			clearBattleStatusPlayer(executor, Samurai.App.Common.eBattleStatus.Incapacitate);

			clearBattleStatusPlayer(executor, Samurai.App.Common.eBattleStatus.Ban_Physical);
			if (isDownKunoichiMulti(executor)) {
				setDownKunoichiMulti(executor, false);
				m_BattleDemo.resetDownSamurai(executor);
			}

			// The target mark is set to this target when slot 0 attacks the enemy already marked,
			// or when the marked enemy slot is empty.
			if ((executor == 0 && target == m_UIMain.TargetEnemyIndex) || m_BattleDemo.Enemy[m_UIMain.TargetEnemyIndex] == null){
				m_UIMain.changeIndexTargetMark(target);
			}
			// The shared m_BattleCalc is loaded with the fixed No666 action. feedbackToBattleCalc
			// reads CommandActionData, ActorIndex and TargetIndex, so these assignments must come
			// first.
			m_BattleCalc.ActorSide = eActorSide.Player;
			m_BattleCalc.CommandActionData = cGameManager.GetInstance().ParamManager.getCommandActionData(Samurai.App.Common.eCommandAction.No666);
			m_BattleCalc.ActorIndex = executor;
			m_BattleCalc.TargetIndex = target;
			#region チャクラ書き換え(クナイチ死亡以前から技が予約されていた場合)
			// For slot 0, the chakra owner is set to the ID of the player's current kunoichi.
			if (executor == 0){
				m_BattleCalc.ChakraKunoichiMulti = m_Player.Kunoichi.ID;
			}
			#endregion
			feedbackToBattleCalc(command, command.m_Int3, executor);
			// A negative TargetIndex after feedback means no target could be applied, so neither
			// the attack count nor the demo proceeds.
			if (m_BattleCalc.TargetIndex < 0){
				return;
			}
			// After a fourth attack by the same slot the reserved command is dropped and that
			// slot's count starts again.
			m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_AttackCnt++;
			// cancelReservedCommand zeroes slot 0's count itself, so the reset on the next line
			// matters when the acting slot is not 0.
			if (m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_AttackCnt > CANCEL_BOUND_RESERVEDCOMMAND) {
				cancelReservedCommand();
				m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_AttackCnt = 0;
			}
			// Reception is blocked before the coroutine starts; the coroutine clears
			// m_IsBlockReception once the demo data is loaded or the demo is cancelled.
			BlockReception();
			cGameManager.StartCoroutine(executePlayKunoichiAttack_coroutine(command, m_MultiBattlePointStatus[executor].m_Kunoichi));
		}


		System.Collections.IEnumerator executePlayKunoichiAttack_coroutine(cBattleRemote.cCommand command, Common.eKunoichi kunoichi, bool isMyCommand = false, bool isCountAction = true){
			// The coroutine works on its own cBattleCalc built from m_BattleCalc. Later commands
			// that reload m_BattleCalc therefore do not change the action this demo plays. The
			// same bc is reserved here and released at the end.
			cBattleCalc bc = new cBattleCalc(m_BattleCalc);
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(bc));
			// If the actors the demo needs are gone, the demo is skipped, a matching local
			// reservation is cancelled without cost, and reception reopens.
			if (checkExistCharactersInDemo(bc))
			{
				// 攻撃のデモを行う
				cFieldAssetCache cache = cFieldAssetCache.get();
				// The demo is chosen per kunoichi, not per action, because every kunoichi attack
				// uses the same No666 action.
				string demoName = m_BattleDemo.getAttackKunoichiNameMulti(kunoichi);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));
				// Reception reopens before the attack plays, so further commands can be received
				// while this demo runs.
				m_IsBlockReception = false;
				m_BattleDemo.attackKunoichiMulti(kunoichi, bc);
				while(!m_BattleDemo.battleDemoIsEnd()){
					yield return null;
				}
				// actionFeedback runs only after the demo has ended, so the results appear once
				// the animation finishes; poison and chakra display follow it.
				bc.actionFeedback();
				
				#region　毒ダメージのフィードバック
				if (command.m_Feedback.m_Poison){
					bc.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[bc.ActorIndex].m_PoisonDamage, bc.ActorIndex, false);
				}
				#endregion
				#region チャクラのフィードバック
				bc.ActionFeedbackShowChakraGet();
				#endregion
				// The executor status sent in the feedback replaces the local one and is pushed to
				// the order UI. For slot 0 it is also copied to the player's kunoichi.
				m_MultiBattlePointStatus[bc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder(bc.ActorIndex);
				order.SetKunoichiStatus(m_MultiBattlePointStatus[bc.ActorIndex].m_Status);
				if (bc.ActorIndex == 0){
					m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
				}
				// m_BattleStatus and m_Target are parallel lists indexed by i. An enemy whose ID
				// no longer maps to a slot, or whose slot in bc is null, keeps its current
				// statuses.
				for (int i=0; i < command.m_Feedback.m_BattleStatus.Count; i++){
					// 戦闘員と対応付けた敵の検索を行いつつ
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if (target_idx < 0){
						continue;
					}
					#region 死亡していない、もしくは画面内にいる場合
					if (bc.Enemy[target_idx] != null){
						bc.Enemy[target_idx].BattleStatus = command.m_Feedback.m_BattleStatus[i] as System.Collections.ArrayList;
					}
					#endregion
					
				}
				// isCountAction is false when this coroutine stands in for a Typical move while
				// the continue or escape prompt shows; the kunoichi command UI is then not
				// refreshed here.
				if(isCountAction){
					m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, false);
				}
				m_isUpdateAttackRangeMulti = true;
				// Only a command that matched the local reservation spends its cost through
				// resetReservedCommand.
				if (isMyCommand){
					resetReservedCommand();
				}
			}else{
				if (isMyCommand){
					cancelReservedCommand();
				}
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));
				m_IsBlockReception = false;
			}
			// The reservation taken at the top is returned in both branches.
			m_BattleDemoParallelChecker.ReleasePlay(bc);
		}
		/// <summary>
		///  アクティブな技リストの技を消化した時
		/// </summary>
		private void resetReservedCommand(){
			// Settles a reservation that was played. It charges the cost from the stored index and
			// data, refreshes slot 0's command and chakra display, and zeroes slot 0's attack
			// count.
			m_isReserveCommandMulti = false;
			UseCommandActionCost(m_ReserveCommandIndexMulti, m_ReserveCommandDataMulti);
			m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, false);
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder(0);
			order.updateChakraKunoichi();
			m_MultiBattlePointStatus[0].m_AttackCnt = 0;
		}
		/// <summary>
		/// Does the same as resetReservedCommand but charges no cost, and it also calls
		/// hideMultiNext. It is used when the reserved move was not played.
		/// </summary>
		private void cancelReservedCommand(){
			m_isReserveCommandMulti = false;
			m_UIMain.SetKunoichiCommandMulti(m_Player.Kunoichi, false);
			cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder(0);
			order.updateChakraKunoichi();
			m_UIMain.hideMultiNext();
			m_MultiBattlePointStatus[0].m_AttackCnt = 0;
		}


		/// <summary>
		///  侍一般技を演出する
		/// </summary>
		/// <param name="command"></param>
		private void executePlaySamuraiCommand(cBattleRemote.cCommand command){
			// m_Int is the command action ID. m_Int3 is the target, m_Int4 the samurai, m_Int5 the
			// weapon and m_Int6 the samurai skill read by the coroutines.
			Samurai.App.Common.eCommandAction commandAction = (Samurai.App.Common.eCommandAction)command.m_Int;
			Debug.LogInfo(eTTY.Battle, string.Format("MultiBattle : Received [{0}]: {1} {2}", command.m_Command.ToString(), ((Samurai.App.Common.eCommandAction)command.m_Int).ToString(), ((Samurai.App.Common.eSamurai)command.m_Int4).ToString()));
			int executor = getBattlePointStatusIndexFromClientID(command.m_Int2);
			if (executor < 0){
				return;
			}
			Common.cCommandActionData cmdActionData = cGameManager.GetInstance().ParamManager.getCommandActionData(commandAction);
			// Action No735 leaves the executor's statuses alone. Any other action clears
			// Incapacitate, and clears Ban_Physical or Ban_Magic only when the action adds that
			// same status.
			if (cmdActionData.ID != Samurai.App.Common.eCommandAction.No735){
				clearBattleStatusPlayer(executor, Samurai.App.Common.eBattleStatus.Incapacitate);
				switch(cmdActionData.AddStatus){
				case Samurai.App.Common.eBattleStatus.Ban_Physical:
					clearBattleStatusPlayer(executor, Samurai.App.Common.eBattleStatus.Ban_Physical);
					break;
				case Samurai.App.Common.eBattleStatus.Ban_Magic:
					clearBattleStatusPlayer(executor, Samurai.App.Common.eBattleStatus.Ban_Magic);
					break;
				}
			}
			if (isDownKunoichiMulti(executor)) {
				setDownKunoichiMulti(executor, false);
				m_BattleDemo.resetDownSamurai(executor);
			}

			m_BattleCalc.ActorSide = eActorSide.Player;
			m_BattleCalc.CommandActionData = cmdActionData;
			m_BattleCalc.ActorIndex = executor;
			#region クナイチターン開始前からの技データ予約確認
			// isMyCommand is true only when a reservation is pending, its ID equals the received
			// action ID, and the executor is slot 0. For example, a matching ID from slot 1 is
			// still treated as another player's command.
			bool isMyCommand = (m_isReserveCommandMulti && (int)m_ReserveCommandDataMulti.ID == command.m_Int
			                    && executor == 0);
			#endregion
			feedbackToBattleCalc(command, command.m_Int3, executor);
			// When the target fails, a matching reservation is cancelled without charging cost;
			// reception has not been blocked yet at this point.
			if (m_BattleCalc.TargetIndex < 0){
				if (isMyCommand){
					cancelReservedCommand();
				}
				// エラー発生
				return;
			}
			#region 毒付与処理
			if (command.m_Feedback.m_Poison){
		        m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].calcPoisonDamage(command.m_Feedback.m_AfterHPExecutor);
			}
			#endregion
			BlockReception();
			// The demo follows the action's icon. Physical2 plays the hard attack. Typical and
			// Typical2 play the special move, unless the continue or escape prompt is up; then the
			// plain kunoichi attack plays with isCountAction false. Every other icon plays the
			// default demo.
			switch (m_BattleCalc.CommandActionData.Icon){
			case Samurai.App.Common.eCommandActionIcon.Physical2:
				cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineHardAttack(command, m_MultiBattlePointStatus[executor].m_Kunoichi, isMyCommand));
				break;
			case Samurai.App.Common.eCommandActionIcon.Typical2:
			case Samurai.App.Common.eCommandActionIcon.Typical:
				if(!(m_isShowContinueMulti||m_isShowEscapeMulti))
					cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineOugi(command, m_MultiBattlePointStatus[executor].m_Kunoichi, isMyCommand));
				else
					cGameManager.StartCoroutine(executePlayKunoichiAttack_coroutine(command, m_MultiBattlePointStatus[executor].m_Kunoichi, isMyCommand, false));
				break;
			default:
				cGameManager.StartCoroutine(executePlaySamuraiCommand_coroutineDefault(command, isMyCommand));
				break;
			}
		}
		/// <summary>
		///  侍一般技の演出　ハードアタック
		/// </summary>
		/// <param name="command"></param>
		/// <param name="kunoichi">演出するクナイチ</param>
		/// <param name="isMyCommand">実行した技かどうか</param>
		System.Collections.IEnumerator executePlaySamuraiCommand_coroutineHardAttack(cBattleRemote.cCommand command, Common.eKunoichi kunoichi, bool isMyCommand = false){
			// Like the kunoichi attack coroutine, this one plays from its own cBattleCalc built
			// from m_BattleCalc.
			cBattleCalc bc = new cBattleCalc(m_BattleCalc);
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(bc));
			if (checkExistCharactersInDemo(bc))
			{
				// 関連データに従って、演出データを取得
				// 演出

				Samurai.App.Common.eSamuraiSkill skill = (Samurai.App.Common.eSamuraiSkill)command.m_Int6;
				Samurai.App.Common.eSamurai samurai = (Samurai.App.Common.eSamurai)command.m_Int4;
				// When m_Int6 names a skill, a skill cut-in plays first. Its resources are loaded,
				// played and released before the attack demo data loads.
				if (skill != Common.eSamuraiSkill.None){
					#region 侍技カットイン演出 & コマンド名演出
					int index = bc.ActorIndex;
					cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samurai));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn(index));
					status.releaseSkillCutInResource();
					#endregion
				}
				// 攻撃のデモを行う
				cFieldAssetCache cache = cFieldAssetCache.get();
				string demoName = m_BattleDemo.getAttackHardKunoichiNameMulti(kunoichi);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));

				//------ SE演出 ------
				Debug.Log(eTTY.Battle, "Play SE se486");
				SoundManager.PlaySE("Battle", "se486");
				//-------------------

				#region 侍コマンドカットイン演出 & コマンド名演出
				{
					int index = bc.ActorIndex;
					{
						cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
						// The command-name cut-in must finish before the attack demo starts on the
						// next line.
						yield return cGameManager.StartCoroutine(status.playSamuraiCommandCutIn(index, bc.CommandActionData.Name));
					}
				}
				#endregion
				m_BattleDemo.attackHardKunoichiMulti(kunoichi, bc);
				while (!m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}
				// finalizePlayDemoMulti runs after the demo ends and before the feedback is
				// applied; the loaded demo data is released at the end of this branch.
				finalizePlayDemoMulti();
				bc.actionFeedback();
				#region　毒ダメージのフィードバック
				if (command.m_Feedback.m_Poison){
					bc.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[bc.ActorIndex].m_PoisonDamage, bc.ActorIndex, false);
				}
				#endregion
				m_MultiBattlePointStatus[bc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder(bc.ActorIndex);
				order.SetKunoichiStatus(m_MultiBattlePointStatus[bc.ActorIndex].m_Status);
				if (bc.ActorIndex == 0){
					m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
				}
				for (int i=0; i < command.m_Feedback.m_BattleStatus.Count; i++){
					// 戦闘員と対応付けた敵の検索を行いつつ
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if (target_idx < 0){
						continue;
					}
					#region 死亡していない、もしくは画面内にいる場合
					if (bc.Enemy[target_idx] != null){
						bc.Enemy[target_idx].BattleStatus = command.m_Feedback.m_BattleStatus[i] as System.Collections.ArrayList;
					}
					#endregion
					
				}
				if (isMyCommand){
					resetReservedCommand();
				}
				m_isUpdateAttackRangeMulti = true;
				// The multiplayer UI is shown again only after the statuses are written, so it
				// shows the updated state.
				showUIMulti();

				cache.BattleDemo.release(true);
			}else{
				if (isMyCommand){
					cancelReservedCommand();
				}
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));
				m_IsBlockReception = false;
			}
			m_BattleDemoParallelChecker.ReleasePlay(bc);
		}
		/// <summary>
		///  侍一般技の演出　一般技
		/// </summary>
		/// <param name="command"></param>
		/// <param name="isMyCommand">自分が実行した演出かどうか</param>
		System.Collections.IEnumerator executePlaySamuraiCommand_coroutineDefault(cBattleRemote.cCommand command, bool isMyCommand = false){
			cBattleCalc bc = new cBattleCalc(m_BattleCalc);
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlay(bc));
			if (checkExistCharactersInDemo(bc))
			{
				// 関連データに従って、演出データを取得
				// 演出

				Samurai.App.Common.eSamuraiSkill skill = (Samurai.App.Common.eSamuraiSkill)command.m_Int6;
				Samurai.App.Common.eSamurai samurai = (Samurai.App.Common.eSamurai)command.m_Int4;
				if (skill != Common.eSamuraiSkill.None){
					#region 侍技カットイン演出 & コマンド名演出
					int index = bc.ActorIndex;
					cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samurai));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn(index));
					status.releaseSkillCutInResource();
					#endregion
				}
				// 攻撃のデモを行う
				cFieldAssetCache cache = cFieldAssetCache.get();
				Samurai.App.Common.eCommandAction action_id = ((Samurai.App.Common.eCommandAction)command.m_Int);
				// アクション名の変更を反映した文字列を入力
				string demoName = m_BattleDemo.getBattleDemoDecisionNameMultiPlayer(action_id);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));

				//------ SE演出 ------
				SoundManager.PlaySE("Battle", "se486");
				//-------------------

				#region 侍コマンドカットイン演出 & コマンド名演出
				{
					int index = bc.ActorIndex;
					{
						cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
						yield return cGameManager.StartCoroutine(status.playSamuraiCommandCutIn(index, bc.CommandActionData.Name));
					}
				}
				#endregion
				// The demo plays from bc, the cBattleCalc this coroutine reserved, not from the
				// shared m_BattleCalc.
				m_BattleDemo.battleDemoDecisionMultiPlayer((Samurai.App.Common.eCommandAction)command.m_Int, bc);
				while (!m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}
				finalizePlayDemoMulti();
				bc.actionFeedback();
				#region 毒ダメージのフィードバック
				if (command.m_Feedback.m_Poison){
					bc.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[bc.ActorIndex].m_PoisonDamage, bc.ActorIndex, false);
				}
				#endregion
				// UpdateBattleStatus writes the executor and enemy statuses from the feedback, in
				// place of the inline loop used by the hard attack and special move.
				UpdateBattleStatus(true, bc, command);
				if (isMyCommand){
					resetReservedCommand();
				}
				m_isUpdateAttackRangeMulti = true;
				showUIMulti();

				cache.BattleDemo.release(true);
			}else{
				if (isMyCommand){
					cancelReservedCommand();
				}
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));
				m_IsBlockReception = false;
			}
			m_BattleDemoParallelChecker.ReleasePlay(bc);
		}


		/// <summary>
		///  侍一般技の演出　奥義
		/// </summary>
		/// <param name="command"></param>
		/// <param name="kunoichi">演出するクナイチ</param>
		/// <param name="isMyCommand">自分が実行した演出かどうか</param>
		System.Collections.IEnumerator executePlaySamuraiCommand_coroutineOugi(cBattleRemote.cCommand command, Common.eKunoichi kunoichi, bool isMyCommand = false){

			// The special move reserves all playback instead of a single calc, and it reads the
			// shared m_BattleCalc directly throughout, including after each wait.
			yield return cGameManager.StartCoroutine(m_BattleDemoParallelChecker.ReservePlayAll());
			if (checkExistCharactersInDemo(m_BattleCalc))
			{
				#region 既存リソースの破棄
				cFieldAssetCache cache = cFieldAssetCache.get();
				// Cached demo data is released before the two demos for this move are loaded.
				cache.BattleDemo.release(true);
				#endregion
				int actor_index = m_BattleCalc.ActorIndex;

				// 演出の準備
				// 関連データに従って、演出データを取得
				// 演出
				Samurai.App.Common.eSamurai samurai_id = (Samurai.App.Common.eSamurai)command.m_Int4;
				Samurai.App.Common.eSamuraiSkill skill = (Samurai.App.Common.eSamuraiSkill)command.m_Int6;
				if (skill != Common.eSamuraiSkill.None){
					#region 侍技カットイン演出 & コマンド名演出
					int index = actor_index;
					cMultiBattlePointStatus status = m_MultiBattlePointStatus[index];
					yield return cGameManager.StartCoroutine(status.loadSkillCutInResource(skill, samurai_id));
					yield return cGameManager.StartCoroutine(status.playSkillcutIn(index));
					status.releaseSkillCutInResource();
					#endregion
				}
				#region 侍情報の作成
				// A temporary samurai built from m_Int4 supplies the model path, scale, element
				// and weapon type. It is released as the last step of this branch.
				m_MultiBattlePointStatus[actor_index].createSamuraiInstance(samurai_id);
				Samurai.App.Common.cSamurai actor_samurai = m_MultiBattlePointStatus[actor_index].m_Samurai;
				#endregion
				// 忍法の発動開始
				string demoName = m_BattleDemo.getKunoichiSpecialInstructionDemoStartNameMulti(kunoichi);
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));

				// 侍側の演出準備
				demoName = m_BattleDemo.getBattleDemoDecisionNameMultiPlayer((Samurai.App.Common.eCommandAction)command.m_Int); // 技演出
				yield return cGameManager.StartCoroutine(cache.BattleDemo.loadDemoData(demoName));
				// コマンドウィンドウはフェードアウトで消す
				m_UIMain.ShowCommand(false, false);
				// ターゲット表示を消す
				m_UIMain.HideTarget(m_BattleDemo);
				DisplayEnemyStatus(false);

				// クナイチ詳細画面のクローズ
				m_UIMain.requestCloseKunoichiDetailMulti();
				// Waits until the kunoichi detail window has closed before blocking reception and
				// starting the move.
				while(m_UIMain.isExistKunoichiDetailMulti()){
					yield return null;
				}

				BlockReception();

				// クナイチが怒涛の連続攻撃ならカットインを行わない
				bool isEnableCutIn = false;
				// Only Typical2 plays the kunoichi start demo and the samurai cut-in; Typical
				// fades the screen to black instead. isEnableCutIn records which path ran so the
				// fade can be undone later.
				if(m_BattleCalc.CommandActionData.Icon == Samurai.App.Common.eCommandActionIcon.Typical2){
					isEnableCutIn = true;

					// クナイチ側の演出開始 カットインのフラグ
					m_BattleCalc.CutIn = true;
					// アセットバンドルのプリロード
					yield return cGameManager.StartCoroutine(preloadCutInAssetBundles(m_BattleCalc));

					m_BattleDemo.KunoichiSpecialInstructionDemoStartMulti(kunoichi, null);
					while(!m_BattleDemo.battleDemoIsEnd()){
						yield return null;
					}
					m_SamuraiSpecialCutIn = true;
					// カットイン開始待ち
					while(!m_UIMain.IsCutIn){
						yield return null;
					}
					// カットイン終了待ち
					while(m_UIMain.IsCutIn){
						yield return null;
					}
					//------ アニメーション終了 ------
					m_BattleCalc.CutIn = false;
					m_SamuraiSpecialCutIn = false;
				}else{
					// 背景調整
					// 暗転開始
					GenericUI.SetFadeProperty(new UnityEngine.Color(0f, 0f, 0f, 0f), UnityEngine.Color.white, 0.1f);
					GenericUI.FadeOut(0f);
					// 暗転待ち
					while(GenericUI.IsFadePlaying){
						yield return null;
					}
				}
				// 侍モデルの作成
				cAssetBundle ab_samurai = null;
				// The samurai and weapon bundle loads start here and are waited on further down,
				// so they proceed while the kunoichi is hidden and moved.
				ab_samurai = ResourceManager.Load(actor_samurai.ActorPath);
				#region 武器情報の作成
				Samurai.App.Common.eWeapon weapon_id = (Samurai.App.Common.eWeapon)command.m_Int5;
				// The weapon from m_Int5 is replaced by the default for the samurai's weapon type
				// when the two types differ.
				weapon_id = getWeaponValidated(weapon_id, samurai_id);
				Samurai.App.Common.cWeaponData weapon_data = cGameManager.GetInstance().ParamManager.getWeaponData(weapon_id);
				string model_resource = weapon_data.ActorPath;
				#endregion
				cAssetBundle ab_weapon = null;
				ab_weapon = ResourceManager.Load(model_resource);

				// もともといたクナイチを非表示に
				cMbActorControllerCommonSamurai actor_kunoichi = m_BattleDemo.Samurai[actor_index];
				actor_kunoichi.Hide();
				// The hidden kunoichi is moved to the parent of its current parent, keeping its
				// local transform. After the demo it is attached back to the same node.
				CSTransform.SetParentNoChangeLocalTransform(actor_kunoichi.Object, CSTransform.GetParent(CSTransform.GetParent(actor_kunoichi.Object)), true);
				// Any earlier temporary samurai actor is destroyed before m_ActorSamuraiMulti is
				// replaced.
				DestroyActorSamuraiMulti();
				while(ab_samurai.IsLoading){
					yield return null;
				}
				m_ActorSamuraiMulti = (cMbActorControllerCommonSamurai)ResourceManager.InstantiatePrefabActor(
					ab_samurai.Object,
					cResourceManager.eActorScene.Battle,
					null,
					"Battle.cMbActorControllerCommonSamurai", 
					this,
					eLayer.Action3D,
					"SamuraiTmp",
					actor_samurai.Scale
				);
				m_ActorSamuraiMulti.LoadRelatedResource(eActorCommonSetting.Battle);
				while(m_ActorSamuraiMulti.IsLoading){
					yield return null;
				}
				m_ActorSamuraiMulti.Element = actor_samurai.Element;
				m_ActorSamuraiMulti.WeaponType = actor_samurai.WeaponType;

				Samurai.ThreeD.cMbBattlePointNode Node = m_BattlePoint.GetTargetNode(m_BattleDemo.getSamuraiNodeName(actor_index));
				Node.AttachActor(m_ActorSamuraiMulti);
				// The demo's samurai slot points at the temporary actor during the move and is set
				// back to the kunoichi after the demo ends.
				m_BattleDemo.Samurai[actor_index] = m_ActorSamuraiMulti;
				ab_samurai.Unload(false);

				while(ab_weapon.IsLoading){
					yield return null;
				}
				m_ActorSamuraiMulti.createWeapon(ab_weapon.Object, weapon_data, this, eLayer.Action3D);
				ab_weapon.Unload(false);

				// The fade-in is needed only on the fade path, since the cut-in path never faded
				// out.
				if(!isEnableCutIn){
					GenericUI.FadeIn(0f);
				}
				m_BattleDemo.battleDemoDecisionMultiPlayer((Samurai.App.Common.eCommandAction)command.m_Int, m_BattleCalc);
				while (!m_BattleDemo.battleDemoIsEnd())
				{
					yield return null;
				}
				// もともととの比較として最後にクナイチ表示に戻しておく
				m_BattleDemo.Samurai[actor_index] = actor_kunoichi;
				Node.AttachActor(actor_kunoichi);
				actor_kunoichi.Show();
				finalizePlayDemoMulti();
				m_BattleCalc.actionFeedback();
				#region 毒ダメージのフィードバック
				if (command.m_Feedback.m_Poison){
					m_BattleCalc.calcAndShowPoisonDamageKunoichi(m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_PoisonDamage, m_BattleCalc.ActorIndex, false);
				}
				#endregion
				// The statuses are written through m_BattleCalc here, because this coroutine has
				// no calc of its own.
				m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_Status = command.m_Feedback.m_ExecutorBattleStatus;
				cPrefabControllerBattleUIOrderItem order = m_UIMain.GetSamuraiTeamOrder(m_BattleCalc.ActorIndex);
				order.SetKunoichiStatus(m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_Status);
				if (m_BattleCalc.ActorIndex == 0){
					m_Player.Kunoichi.BattleStatusMulti = m_MultiBattlePointStatus[0].m_Status;
				}
				for (int i=0; i < command.m_Feedback.m_BattleStatus.Count; i++){
					// 戦闘員と対応付けた敵の検索を行いつつ
					int target_idx = getBattlePointStatusIndexForEnemy(command.m_Feedback.m_Target[i]);
					if (target_idx < 0){
						continue;
					}
					#region 死亡していない、もしくは画面内にいる場合
					if (m_BattleCalc.Enemy[target_idx] != null){
						m_BattleCalc.Enemy[target_idx].BattleStatus = command.m_Feedback.m_BattleStatus[i] as System.Collections.ArrayList;
					}
					#endregion
				}
				
				if (isMyCommand){
					resetReservedCommand();
				}
				showUIMulti();
				// Unlike the other coroutines, this one also brings back the command window it hid
				// before the move.
				m_UIMain.ShowCommand(true, true);
				m_isUpdateAttackRangeMulti = true;
				// 既に使ったアセットバンドルを開放しておく
				cache.BattleDemo.release(true);
				// The samurai instance is released last, after everything that read actor_samurai
				// has finished.
				m_MultiBattlePointStatus[actor_index].releaseSamuraiInstance();
			}else{
				if (isMyCommand){
					cancelReservedCommand();
				}
				Debug.Log(eTTY.Battle, string.Format("Command Canceled : {0}", command.m_Command.ToString()));
				m_IsBlockReception = false;
			}
			// ReleasePlayAll pairs with the ReservePlayAll at the top and runs in both branches.
			m_BattleDemoParallelChecker.ReleasePlayAll();
		}
		private Samurai.App.Common.eWeapon getWeaponValidated(Samurai.App.Common.eWeapon weapon, Samurai.App.Common.eSamurai samurai){
			Samurai.App.Common.cWeaponData weapon_data = cGameManager.GetInstance().ParamManager.getWeaponData(weapon);
			Samurai.App.Common.cSamuraiData samurai_data = cGameManager.GetInstance().ParamManager.getSamuraiData(samurai);
			// For example, a Bow samurai sent a weapon of another type gets Bow001, and a weapon
			// type not listed falls back to Sword001.
			if (samurai_data.WeaponType == weapon_data.Type){
				return weapon;
			}else{
				// 規定外の組み合わせの時は武器種別ごとの既定の武器を渡す
				switch (samurai_data.WeaponType){
				case Samurai.App.Common.eWeaponType.Sword:
					return Samurai.App.Common.eWeapon.Sword001;
				case Samurai.App.Common.eWeaponType.Axe:
					return Samurai.App.Common.eWeapon.Axe001;
				case Samurai.App.Common.eWeaponType.Spear:
					return Samurai.App.Common.eWeapon.Spear001;
				case Samurai.App.Common.eWeaponType.Bow:
					return Samurai.App.Common.eWeapon.Bow001;
				case Samurai.App.Common.eWeaponType.Gun:
					return Samurai.App.Common.eWeapon.Gun001;
				case Samurai.App.Common.eWeaponType.Staff:
					return Samurai.App.Common.eWeapon.Staff001;
				default:
					return Samurai.App.Common.eWeapon.Sword001;
				}
			}
		}
		/// <summary>
		///  敵の行動を演出する
		/// </summary>
		/// <param name="command"></param>
		private void executePlayEnemyCommand(cBattleRemote.cCommand command){
			Samurai.App.Common.eEnemyAction commandAction = (Samurai.App.Common.eEnemyAction)command.m_Int;
			Debug.LogInfo(eTTY.Battle, string.Format("MultiBattle : Received [{0}]: {1}", command.m_Command.ToString(), ((Samurai.App.Common.eEnemyAction)command.m_Int).ToString()));
			// For enemy commands, m_Int2 is the acting enemy's ID and m_Int3 the target; an enemy
			// ID that does not map to a slot drops the command.
			int executor = getBattlePointStatusIndexForEnemy(command.m_Int2);
			if (executor < 0){
				return;
			}
			Common.cEnemyActionData cmdActionData = cGameManager.GetInstance().ParamManager.getEnemyActionData(commandAction);
			// No552 skips status clearing, as No735 does for samurai commands.
			if(cmdActionData.ID != Samurai.App.Common.eEnemyAction.No552){
				clearBattleStatusEnemy(executor, Samurai.App.Common.eBattleStatus.Incapacitate);
				switch(cmdActionData.AddStatus){
				case Samurai.App.Common.eBattleStatus.Ban_Physical:
					clearBattleStatusEnemy(executor, Samurai.App.Common.eBattleStatus.Ban_Physical);
					break;
				case Samurai.App.Common.eBattleStatus.Ban_Magic:
					clearBattleStatusEnemy(executor, Samurai.App.Common.eBattleStatus.Ban_Magic);
					break;
				}
			}

			cEnemy cEnemy = m_BattleCalc.Enemy[executor];
			// The down flag is reset only when the enemy slot is occupied.
			if (cEnemy != null && cEnemy.Down) {
				cEnemy.Down = false;
				m_BattleDemo.resetDownEnemy(executor);
			}

			// ActorSide, EnemyActionData and ActorIndex are set before feedbackToBattleCalc reads
			// them.
			m_BattleCalc.ActorSide = eActorSide.Enemy;
			m_BattleCalc.EnemyActionData = cmdActionData;
			m_BattleCalc.ActorIndex = executor;
			feedbackToBattleCalc(command, command.m_Int3, executor);
			if (m_BattleCalc.TargetIndex < 0){
				// エラー発生
				return;
			}
			// 混乱演出
			bool bStatusConfuse = cEnemy != null && cEnemy.checkBattleStatusConfuse ();
			bool bStatusBanPhysical = cEnemy != null && cEnemy.checkBattleStatusBanPhysical ();
			bool bStatusBanMagic = cEnemy != null && cEnemy.checkBattleStatusBanMagic ();
			bool bStatusIncapacitate = cEnemy != null && cEnemy.checkBattleStatusIncapacitate ();
			if ( bStatusConfuse == true && bStatusBanPhysical == false && bStatusBanMagic == false && bStatusIncapacitate == false ) {
				m_BattleDemo.ConfusionEffectForEnemy( executor );
			}
			// カウンターの演出時と、元居たポジションへ戻る演出のために必要なデータを格納しておく
			string counterDemoName = null;
			string enemyReturnDemoName = null;
			// On a counter, the target samurai is marked as interrupting, and the intercept and
			// return demo names are captured now. They are captured while m_BattleCalc's
			// TargetIndex and ActorIndex still describe this command, and are then passed to the
			// coroutine.
			if (command.m_Feedback.m_Counter){
				m_BattleDemo.setSamuraiInterrupt(m_BattleCalc.TargetIndex);
				counterDemoName = m_BattleDemo.Samurai[m_BattleCalc.TargetIndex].InterceptDemoName;
				enemyReturnDemoName = m_BattleDemo.Enemy[m_BattleCalc.ActorIndex].ReturnDemoName;
			}
			BlockReception();
			cGameManager.StartCoroutine(executePlayEnemyCommand_corroutine(command, counterDemoName, enemyReturnDemoName));
		}
	}
}
