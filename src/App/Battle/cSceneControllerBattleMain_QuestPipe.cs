/*
 * Runs the battle's two long-lived coroutine loops and the handlers they dispatch to.
 * Exec_Pipeline01 checks a chain of boolean request fields in a fixed order. It runs the first one
 * that is set to completion, usually clears it, and restarts the scan, so earlier checks take
 * priority over later ones. When nothing is set it waits one frame. Exec_Pipeline02 plays the
 * effect buffer when playEffectBufferAll raises m_playEffectBufferAll; start and retry flags make
 * a request that arrives during playback trigger one more pass. Both loops stop once
 * m_isDestroyDummy is true, and the remaining methods carry out cut-ins, cooperation moves, member
 * changes and actor reloading.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
	public partial class cSceneControllerBattleMain : aSceneController
	{
		private IEnumerator Exec_Pipeline01()
		{
			const eTTY DebugOutputTarget = eTTY.Battle;
			while (!m_isDestroyDummy)
			{
				// Reset on every pass, so a break below only happens when the handler run in this
				// pass set the flag.
				m_isBreakExecMainLoop = false;

				if (m_RePreLoadAllAttack)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:総攻撃再先読み");
					yield return cGameManager.StartCoroutine(Exec_RePreloadAllAttackCutIn());
					m_RePreLoadAllAttack = false;
					// Each handled request continues back to the top, so higher-priority requests
					// are always checked again before lower ones.
					continue;
				}

				if (m_PreloadCutInAssetBundles) {
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:サムライカットイン先読み");
					yield return cGameManager.StartCoroutine(preloadCutInAssetBundles());
					m_PreloadCutInAssetBundles = false;
					continue;
				}

				if (activeShowSamuraiSkillData())
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:サムライスキルカットイン");
					yield return cGameManager.StartCoroutine(Exec_SamuraiSkillCutin());
					// No flag is cleared here. This branch runs again on each pass for as long as
					// activeShowSamuraiSkillData returns true.
					continue;
				}

				if (m_ShowDialogKunoichiPursuit)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:クノイチ追撃確認ダイアログ表示");
					yield return cGameManager.StartCoroutine(Exec_KunoichiPursuit());
					m_ShowDialogKunoichiPursuit = false;
					continue;
				}

				if (m_PreloadKunoichiPursuit)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:クノイチ追撃UIプリロード");
					yield return cGameManager.StartCoroutine(preloadPursuit());
					m_PreloadKunoichiPursuit = false;
					continue;
				}

				if (m_ShowDialogAllAttack)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:総攻撃確認ダイアログ表示");
					yield return cGameManager.StartCoroutine(Exec_AllAttack());
					m_ShowDialogAllAttack = false;
					continue;
				}

				if (m_AllAttackCutIn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:総攻撃カットイン構築");
					cKunoichi kunoichi = m_Player.Kunoichi;
					int lead;
					// lead is an out index into the deck, used to pick the lead actor from
					// BattleDemo.Samurai for the cut-in.
					ArrayList samuraiList = m_Player.Deck.getSamuraiListEnableAllAttack(out lead);
					yield return cGameManager.StartCoroutine(m_UIMain.AllAttackCutIn(kunoichi,samuraiList,BattleDemo.Samurai[lead]));
					m_AllAttackCutIn = false;
					continue;

				}

				if (m_KunoichiPursuitCutIn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:クノイチ追撃カットイン");
					yield return cGameManager.StartCoroutine(m_UIMain.Pursuance());
					m_KunoichiPursuitCutIn = false;
					continue;
				}

				// Both conditions are required. While m_BattleCalc.CutIn is false the request
				// stays set and the checks below still run.
				if (m_BattleCalc.CutIn && m_SamuraiSpecialCutIn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:サムライの奥義カットイン");
					yield return cGameManager.StartCoroutine(Exec_SamuraiSpecialCutin());
					m_SamuraiSpecialCutIn = false;
					continue;
				}

				if (m_CooperationState)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:協調行動実行中");
					yield return cGameManager.StartCoroutine(Exec_Cooperation());
					m_CooperationState = false;
					continue;
				}

				if (m_CooperationStateBeforeEnd)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:Wave終了時前協調行動実行中");
					yield return cGameManager.StartCoroutine(Exec_CooperationBeforeEnd());
					m_CooperationStateBeforeEnd = false;
					continue;
				}

				if (m_CooperationStateTurnStart)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:ターン開始時協調行動実行中");
					yield return cGameManager.StartCoroutine(Exec_CooperationTurnStart());
					m_CooperationStateTurnStart = false;
					continue;
				}

				if (m_PreShowDirection)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:アクション演出前演出");
					yield return cGameManager.StartCoroutine(Exec_PreShowDirection());
					m_PreShowDirection = false;
					continue;
				}

				if (m_PvpCommandCutIn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:PVPコマンドカットイン");
					yield return cGameManager.StartCoroutine(m_UIMain.SamuraiCommandCutInPvp(m_BattleCalc.CommandActionData,m_BattleCalc.ActorSide == eActorSide.Enemy));
					m_PvpCommandCutIn = false;
					continue;
				}

				if (m_PvpSkillCutIn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:PVPスキルカットイン");
					yield return cGameManager.StartCoroutine(Exec_PVPSkillCutin());
					m_PvpSkillCutIn = false;
					continue;
				}

				if (m_loadSamuraiContinueEffect)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:コンティニューエフェクト");
					// Started without yield, so the flag is cleared and the loop goes on while the
					// effect loads alongside it.
					cGameManager.StartCoroutine(loadSamuraiContinueEffect());
					m_loadSamuraiContinueEffect = false;
					continue;
				}

				if (m_ShowTutorial)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:チュートリアル表示");
					yield return cGameManager.StartCoroutine(m_UIMain.Tutorial());
					m_ShowTutorial = false;
					continue;
				}

				if (m_CheckMenu)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:メニュー");
					yield return cGameManager.StartCoroutine(Exec_Menu());
					// Breaking leaves the while loop and ends Pipeline01 for good, with
					// m_CheckMenu left set. Exec_Menu sets the break flag when m_isDestroyDummy
					// became true during CheckParty.
					if (m_isBreakExecMainLoop) { break; }
					m_CheckMenu = false;
					continue;
				}

				if(m_CheckEnemy)
				{
					// Ends the pipeline the same way if m_isBreakExecMainLoop was set while the
					// enemy detail was shown.
					yield return cGameManager.StartCoroutine(m_UIMain.showEnemyStatusDetail());
					if (m_isBreakExecMainLoop) { break; }
					m_CheckEnemy = false;
					continue;
				}

				if (m_CheckTurn)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:Turn");
					yield return cGameManager.StartCoroutine(CheckTrun());
					m_CheckTurn = false;
					continue;
				}

				if (m_ShowKunoichiStatusDetail)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:クノイチ詳細");
					yield return cGameManager.StartCoroutine(m_UIMain.showKunoichiStatusDetail(m_IndexShowStatusDetail));
					m_ShowKunoichiStatusDetail = false;
					continue;
				}

				if (m_ShowMemberChangeWindow)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:メンバー入れ替え画面");
					m_UIMain.ShowCommand(false, false);
					yield return cGameManager.StartCoroutine(m_UIMain.ExecMemberChangeWindow());
					// The deck is only changed if the window reports a change was made. In that
					// case further changes are disabled and a re-preload of the all-attack cut-in
					// is queued, because the lineup it was built from changed.
					if (m_UIMain.MemberChangeExecuted)
					{
						yield return cGameManager.StartCoroutine(Exec_MemberChange(true, true));
						this.MemberChangeEnable = false;
						m_RePreLoadAllAttack = true;	// 総攻撃先読み再先読み予約
						m_UIMain.HideTarget(m_BattleDemo);
						m_BattlePoint.hideTargetAll();
					}

					m_UIMain.ShowCommand(true, true);
					m_ShowMemberChangeWindow = false;
					continue;
				}

				if (m_DeadMemberChange)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:サムライ死亡時");
					// The enumerator is yielded directly instead of via StartCoroutine; Unity runs
					// it as a nested coroutine and resumes here when it ends.
					yield return Exec_DeadMemberChange();
					m_DeadMemberChange = false;
					continue;
				}

				if (m_ShowSamuraiStatusDetail)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:サムライ詳細");
					yield return cGameManager.StartCoroutine(m_UIMain.showSamuraiStatusDetail(m_IndexShowStatusDetail));
					m_ShowSamuraiStatusDetail = false;
					continue;
				}

				if (m_UseMobileItem)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:アイテム使用");
					yield return cGameManager.StartCoroutine(m_UIMain.UseMobileItem());
					m_UseMobileItem = false;
					continue;
				}

				if (m_LoseDemoFlag)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:負け演出");
					yield return cGameManager.StartCoroutine(Exec_LoseDemo());
					m_LoseDemoFlag = false;
					continue;
				}

				if (m_ShowPVPJudgement)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline01:PVP勝敗表示");
					bool timeOver = m_PvpMain.checkTimeOver();
					// Not yielded, so the judgement display runs on its own while the pipeline
					// keeps polling.
					cGameManager.StartCoroutine(m_UIMain.ShowPVPJudgement(m_PvpMain.DstInfo.Victory ,timeOver));
					m_ShowPVPJudgement = false;
					continue;
				}

				if (m_ShowAllAttackFinishCutIn)
				{
					yield return cGameManager.StartCoroutine(m_UIMain.showAllAttackFinishCutIn());
					m_ShowAllAttackFinishCutIn = false;
					continue;
				}
				
				// No request is pending, so the loop waits one frame before checking again.
				yield return null;
			}
		}

		private IEnumerator Exec_Pipeline02()
		{
			const eTTY DebugOutputTarget = eTTY.Battle;
			while (!m_isDestroyDummy)
			{
				if (m_playEffectBufferAll)
				{
					Debug.Log(DebugOutputTarget,"Exec_Pipeline02:エフェクトバッファ吐き出し");

					// m_playEffectBufferAllStart tells playEffectBufferAll that playback is under
					// way. Retry is cleared so that only a request made during this pass counts.
					m_playEffectBufferAllStart = true;
					m_playEffectBufferAllRetry = false;

					yield return cGameManager.StartCoroutine(m_BattleCalc.playEffectBufferAllCoroutine());

					m_playEffectBufferAllStart = false;
					// If playEffectBufferAll set retry during playback, m_playEffectBufferAll
					// stays true and the buffer is played again on the next pass.
					if(!m_playEffectBufferAllRetry)
					{
						m_playEffectBufferAll = false;
					}
				}
				else
				{
					yield return null;
				}
			}
		}

		/// <summary>
		/// メニューメイン処理
		/// </summary>
		/// <returns>The menu.</returns>
		private IEnumerator Exec_Menu()
		{
			// If the scene was destroyed while CheckParty ran, the break flag makes Pipeline01
			// exit rather than keep polling.
			yield return cGameManager.StartCoroutine(CheckParty());
			if (m_isDestroyDummy)
			{
				m_isBreakExecMainLoop = true;
				yield break;
			}
		}

		/// <summary> サムライスキルカットインメイン処理 </summary>
		private IEnumerator Exec_SamuraiSkillCutin()
		{
			yield return null;
		}

		/// <summary> サムライの奥義カットメイン処理 </summary>
		private IEnumerator Exec_SamuraiSpecialCutin()
		{
			Samurai.App.Common.cSamurai samurai = null;
			// マルチ
			if(m_Mode == eMode.Multi){
				// In Multi the actor comes from the multi battle point status for ActorIndex; in
				// the other modes it comes from the player's deck at that index.
				samurai = m_MultiBattlePointStatus[m_BattleCalc.ActorIndex].m_Samurai;
			}else{
				samurai = m_Player.Deck.getSamurai(m_BattleCalc.ActorIndex);
			}
			if(samurai != null){
				string name = m_BattleCalc.CommandActionData.Name;
				bool typical = false;
				// typical is true only for the Typical2 command icon and is passed on to the
				// cut-in.
				if(m_BattleCalc.CommandActionData.Icon == eCommandActionIcon.Typical2){
					typical = true;
				}
				Debug.Log(eTTY.Battle, "SamuraiSpecialCutIn: "+samurai.Data.Name+","+name+","+typical);
				setKunoichiCutInParam();
				yield return cGameManager.StartCoroutine(m_UIMain.SamuraiSpecialCutIn(samurai, name, typical));
				// The player side is shown again only after the cut-in finishes; nothing happens
				// when no samurai is found.
				showPlayerSideAll();
			}
		}

		/// <summary> サムライスキルのカットイン </summary>
		private IEnumerator Exec_PVPSkillCutin()
		{
			yield return null;
		}

		/// <summary> 負け演出メイン処理 </summary>
		private IEnumerator Exec_LoseDemo()
		{
			var coroutineList = new ArrayList();
			// The lose demo receives the negation of m_Retire and runs alongside the game-over
			// preload until both finish.
			cCoroutine.Pool(loseDemo(!m_Retire), coroutineList);
			cCoroutine.Pool(m_UIMain.PreloadGameOver(), coroutineList);
			while (cCoroutine.Run(coroutineList, 50))
			{
				yield return null;
			}
		}

		/// <summary> リソース解放メイン処理 </summary>
		/// <param name="isKeep"></param>
		/// <returns></returns>
		private IEnumerator Exec_ReleaseResources(bool isKeep=false)
		{
			// Resources are only released once IsLastHideWait stops returning true.
			while(IsLastHideWait() == true)
			{
				yield return null;
			}
			
			// チャットの再接続終了待ち
			if ((m_Mode == eMode.Multi) && (m_UIMain.ChatManager != null))
			{
				// Only Multi with a chat manager waits for the chat to finish before the BGM and
				// caches are released.
				yield return cGameManager.StartCoroutine(m_UIMain.ChatManager.ExecFinish());
			}

			//■BGMの解放
			if (m_BGMName != null)
			{
				SoundManager.ReleaseCueSheet(m_BGMName);
			}
			
			//■フィールドアセットキャッシュ、共通リソースの削除
			// タワーならタワーのリソースを消す
			if(m_isTower == true)
			{
				// The tower preload is released only for tower battles and only when a field asset
				// cache exists.
				Samurai.App.Field.cFieldAssetCache cache = Samurai.App.Field.cFieldAssetCache.get();
				if(cache != null)
				{
					RleaseBattleDemoCommonSettingsPreLoad_EntryTower(cache);
				}
			}
			
			//■敵サムライのサムネイル用アトラスの長期キャッシュを停止
			m_UIMain.releaseEnemyThumbAtlas();

			// off() is skipped when no quest environment is set.
			if (m_BattleEnvironment.QuestEnvironment != null)
			{
				m_BattleEnvironment.QuestEnvironment.off();
			}
		}

		/// <summary> 協調行動 </summary>
		private IEnumerator Exec_Cooperation()
		{
			cKunoichi kunoichi = ParamManager.Player.Kunoichi;

			// 協調攻撃A
			if (m_BattleCalc.CooperationA)
			{
				cSamurai samurai_target = ParamManager.Player.Deck.getSamurai(m_BattleCalc.CooperationATarget);
				// The announcement is formatted with the kunoichi name and the target samurai's
				// name from the deck.
				string message = string.Format(Text.Get("BattleMainCooperationAAnnounce"),kunoichi.Name, samurai_target.Name);
				m_UIMain.ShowMessage(message);
				m_BattleDemo.CooperationRushOver(kunoichi.ID, m_BattleCalc.CooperationATarget);
				// Feedback into the battle calculation is applied only after the rush demo has
				// ended. A, C and the barrier each run in that order when their flags are set.
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
				m_BattleCalc.feedbackCooperationA();
			}

			// 協調攻撃C
			if (m_BattleCalc.CooperationC)
			{
				cSamurai samurai_target = ParamManager.Player.Deck.getSamurai(m_BattleCalc.CooperationCTarget);
				string message = string.Format(Text.Get("BattleMainCooperationCAnnounce"),kunoichi.Name, samurai_target.Name);
				m_UIMain.ShowMessage(message);
				m_BattleDemo.CooperationRushOver(kunoichi.ID, m_BattleCalc.CooperationCTarget);
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
				m_BattleCalc.feedbackCooperationC();
			}

			// 協調バリア
			if (m_BattleCalc.CooperationBarrier)
			{
				cSamurai samurai = ParamManager.Player.Deck.getSamurai(m_BattleCalc.ActorIndex);
				// The text key is built from the barrier type's name, so each barrier type needs
				// its own BattleMainCooperation...Announce entry.
				string message_key = string.Format("BattleMainCooperation{0}Announce", m_BattleCalc.CooperationBarrierType.ToString());
				string message = string.Format(Text.Get(message_key),samurai.Name);
				m_UIMain.ShowMessage(message);
				m_BattleDemo.CooperationBarrierSamurai(kunoichi.ID, m_BattleCalc.ActorIndex);
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
				m_BattleCalc.feedbackCooperationBarrier();
				// The barrier step also waits for the effect buffer to finish playing, which A and
				// C do not.
				while (BattleCalc.isPlayingEffectBuffer()) { yield return null; }
			}
		}

		/// <summary> アクション演出前演出 </summary>
		private IEnumerator Exec_PreShowDirection()
		{
			// Only the D protect move has a pre-action effect; otherwise this ends without
			// waiting.
			if (m_BattleCalc.CooperationD)
			{
				m_BattleDemo.CooperationProtectSamurai(ParamManager.Player.Kunoichi.ID, m_BattleCalc.CooperationDTarget);
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
			}
		}

		/// <summary> 回復/CP回復予約</summary>
		private IEnumerator	Exec_CooperationBeforeEnd()
		{
			// Either HP or CP cooperation triggers the one shared cure demo and announcement.
			if (m_BattleCalc.CooperationHP || m_BattleCalc.CooperationCP)
			{
				cKunoichi kunoichi = ParamManager.Player.Kunoichi;
				string message = string.Format(Text.Get("BattleMainCooperationCureAnnounce"),kunoichi.Name);
				m_UIMain.ShowMessage(message);
				m_BattleDemo.CooperationCureSamurai(kunoichi.ID);
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
				m_BattleCalc.feedbackCooperationBeforeEnd();
				while (BattleCalc.isPlayingEffectBuffer()) { yield return null; }
			}
		}

		/// <summary> 各種バフ </summary>
		private IEnumerator	Exec_CooperationTurnStart()
		{
			// Runs the buff demo, applies its feedback, then waits for buffered effects to finish.
			if (m_BattleCalc.CooperationBuff)
			{
				cKunoichi kunoichi = ParamManager.Player.Kunoichi;
				string message = string.Format(Text.Get("BattleMainCooperationBuffAnnounce"),kunoichi.Name);
				m_UIMain.ShowMessage(message);
				m_BattleDemo.CooperationBuffSamurai(kunoichi.ID);
				while (!m_BattleDemo.battleDemoIsEnd()) { yield return null; }
				m_BattleCalc.feedbackCooperationTurnStart();
				while (BattleCalc.isPlayingEffectBuffer()) { yield return null; }
			}
		}

		/// <summary> 総攻撃  </summary>
		private IEnumerator Exec_AllAttack()
		{
			// 奥義カットイン / 遠景用アセットバンドルの先読みを開始
			yield return preloadAllAttackCutIn();
			
			// オートモードでない場合
			if(m_UIMain.isAutoMode == false)
			{
				// ロード中の場合は待つ
				while(m_isMovingLoad == true)
				{
					// With the dialog shown, it waits for any in-progress load before asking.
					yield return null;
				}
				
				// ダイアログ表示
				yield return m_UIMain.AllAttackConfirmDialog();
				
				// No の場合
				if(m_UIMain.getResultAllAttackConfirmDialog() == false)
				{
					// Declining destroys the prepared all-attack cut-in.
					yield return m_UIMain.DestroyAllAttackCutIn();
				}
				else
				{
					// After a yes the preload is started again with false and not awaited. In auto
					// mode the dialog result is forced to yes and the same call is made.
					cGameManager.StartCoroutine(preloadAllAttackCutIn(false));
				}
			}
			else
			{
				m_UIMain.setResultAllAttackConfirmDialog(true);
				
				// ダイアログを表示せず、
				cGameManager.StartCoroutine(preloadAllAttackCutIn(false));
			}
		}

		/// <summary> クノイチ追撃 </summary>
		private IEnumerator Exec_KunoichiPursuit()
		{
			// The pursuit UI is preloaded first so the dialog and cut-in are ready.
			yield return cGameManager.StartCoroutine(preloadPursuit());

			if(m_UIMain.isAutoMode == false)
			{
				yield return cGameManager.StartCoroutine(m_UIMain.KunoichiPursuitConfirmDialog(BattleDemo.Kunoichi));

				// Declining destroys the pursuit cut-in; in auto mode the result is set to yes
				// without a dialog.
				if(!m_UIMain.getResultKunoichiPursuitConfirmDialog())
				{
					// 専用処理
					m_UIMain.DestroyKunoichiPursuitCutIn();
				}
			}
			else
			{
				//ダイアログを表示せず 追撃OK
				m_UIMain.setResultKunoichiPursuitConfirmDialog(true);
			}
		}

		/// <summary> 総攻撃カットイン再先読み </summary>
		private IEnumerator Exec_RePreloadAllAttackCutIn()
		{
			// The old cut-in is destroyed before preloading again so that the rebuilt one follows
			// the current lineup.
			yield return cGameManager.StartCoroutine(m_UIMain.DestroyAllAttackCutIn());
			yield return cGameManager.StartCoroutine(preloadAllAttackCutIn());
		}

		/// <summary> サムライ死亡時 </summary>
		public IEnumerator Exec_DeadMemberChange()
		{
			// Member changes need the battle demo actors, so this waits until they are loaded.
			while (!isLoadBattleDemoEnded)
			{
				yield return null;
			}

			// A value of zero or more is the slot to replace; a negative value means no
			// replacement is needed and nothing below runs.
			int dead_samurai = checkReserveSamuraiAdvent();
			if (dead_samurai >= 0)
			{
				m_ExecuteDeadMemberChange = true;
				// A fixed pause, repeated each frame while wait(0.5f) returns true, before the
				// first swap.
				while (wait(0.5f)) { yield return null; }
				while (dead_samurai >= 0)
				{
					// This snapshot is only refreshed after the loop at
					// SetupPrevMemberChangeSamuraiList, so every pass compares against the lineup
					// from before any replacement.
					cSamurai[] prevSamurai = m_prevMemberChangeSamuraiList;
					int index_reserve	= m_Player.Deck.getReservedSamuraiIndex();
					int index_away		= dead_samurai;

					if (index_reserve >= 0 && index_away >= 0)
					{
						int index_join = 0;

						index_join = index_reserve;

						if ((m_BattleDemo.Samurai[index_away] != null))
						{
							m_Player.Deck.swapReservedSamurai(index_away, index_reserve);

							// 通常スペックモード
							if (cGameManager.GetInstance().HighSpecMode == false)
							{
								// In normal spec mode the dead actor is destroyed here, which is
								// why the reload below passes removeActor false.
								GameObject.Destroy(m_BattleDemo.Samurai[index_away].Object);

								cSamurai[] nowSamurai = new cSamurai[Constants.DECK_MAX];
								for (int i = 0; i < Constants.DECK_MAX; i++)
								{
									nowSamurai[i] = ParamManager.Player.Deck.getSamurai(i);
								}

								yield return Exec_ReloadSamuraiActor(prevSamurai, nowSamurai, false);
							}

							swapSamuraiActor(index_join, index_away, false, true);
						}
					}

					// Called for the dead slot whether or not a swap took place, before the next
					// slot is looked up.
					BattleCalc.performedActor(dead_samurai);
					
					// The loop repeats until checkReserveSamuraiAdvent returns a negative index.
					dead_samurai = checkReserveSamuraiAdvent();
				}

				SetupPrevMemberChangeSamuraiList();
			}
		}

		/// <summary> メンバー入れ替え </summary>
		/// <param name="effect"></param>
		/// <param name="updateDeck"></param>
		public IEnumerator Exec_MemberChange(bool effect, bool updateDeck)
		{
			while (!isLoadBattleDemoEnded)
			{
				yield return null;
			}
					
			// prevSamurai refers to the same array as m_prevMemberChangeSamuraiList, so the swaps
			// at the end of this method change that field too.
			cSamurai[] prevSamurai = m_prevMemberChangeSamuraiList;
			cSamurai[] resultSamurai = m_UIMain.getMemberChangeResult();

			if (effect)
			{
				for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
				{
					// Only main slots whose samurai changed get the warp-back effect and are
					// hidden.
					if (prevSamurai[i] != resultSamurai[i])
					{
						m_BattleDemo.Samurai[i].DisplayWarpBackEffect();
						m_BattleDemo.Samurai[i].Hide();
					}
				}
			}
					
			bool changeCurrentActor = false;
			if (updateDeck)
			{
				ParamManager.Player.Deck.swapSamurai(resultSamurai);
				// swapActorTurnArray returns whether the actor whose turn it is was affected; it
				// is used below to restart that turn.
				changeCurrentActor = m_BattleCalc.swapActorTurnArray(prevSamurai, resultSamurai);
			}
			else
			{
				// When the deck is not updated, the result is read back from the deck for all
				// DECK_MAX slots so it covers the reserve slots as well.
				resultSamurai = new cSamurai[Constants.DECK_MAX];
				for (int i = 0; i < Constants.DECK_MAX; i++)
				{
					resultSamurai[i] = ParamManager.Player.Deck.getSamurai(i);
				}
			}
			
			float load_time = 0.0f;
			// 通常スペックモード
			if (cGameManager.GetInstance().HighSpecMode == false)
			{
				if (effect)
				{
					m_UIMain.ShowCommand(false, false);
				}

				// Time.fixedTime is sampled around the reload to measure how long it took.
				load_time = Time.fixedTime;
				yield return cGameManager.StartCoroutine(Exec_ReloadSamuraiActor(prevSamurai, resultSamurai));
				load_time = Time.fixedTime - load_time;
			}
			if (effect)
			{
				m_UIMain.ShowCommand(false, false);
				
				// Pads the change to at least half a second. A 0.2 s reload waits a further 0.3 s;
				// in high-spec mode load_time stays 0, so the full 0.5 s is waited.
				if (load_time < 0.5f)
				{
					yield return new WaitForSeconds(0.5f - load_time);
				}

				m_CommandSelectState = eCommandSelectState.None;
				
				if (changeCurrentActor)
				{
					// Steps the turn back and restarts the action so that the swapped-in samurai
					// acts in place of the one that left.
					m_BattleCalc.decActorTurn();
					m_ActionState = eActionState.Start;
				}
			}

			// For each slot whose samurai differs, the later slot holding that samurai in prev is
			// found, and the actors and prev entries are swapped. For example, prev A,B,C,D and
			// result C,B,A,D: at slot 0, C is found at slot 2, both are swapped, prev becomes
			// C,B,A,D and slot 2 then matches.
			for (int i = 0; i < resultSamurai.Length; i++)
			{
				if (prevSamurai[i] == resultSamurai[i])
				{
					continue;
				}
				
				int away=-1;
				
				away = i + 1;

				while (away < Constants.DECK_MAX)
				{
					if (prevSamurai[away] == resultSamurai[i])
					{
						this.swapSamuraiActor(away, i, false, effect);

						if (cGameManager.GetInstance().HighSpecMode == true)
						{
							// In high-spec mode reserve actors stay alive, so their array (offset
							// by DECK_MAX_MAIN) is swapped to match the slots.
							if (i >= Constants.DECK_MAX_MAIN)
							{
								cMbActorControllerCommonSamurai tmpSamurai = m_BattleDemo.ReserveActorSamurai[away - Constants.DECK_MAX_MAIN];
								m_BattleDemo.ReserveActorSamurai[away - Constants.DECK_MAX_MAIN] = m_BattleDemo.ReserveActorSamurai[i - Constants.DECK_MAX_MAIN];
								m_BattleDemo.ReserveActorSamurai[i - Constants.DECK_MAX_MAIN] = tmpSamurai;
							}
						}

						cSamurai tmp = prevSamurai[away];
						prevSamurai[away] = prevSamurai[i];
						prevSamurai[i] = tmp;
						break;
					}
					away++;
				}
			}
		}

		/// <summary> サムライアクターの再読み込み </summary>
		/// <param name="prev"></param>
		/// <param name="now"></param>
		/// <returns></returns>
		public IEnumerator Exec_ReloadSamuraiActor(cSamurai[] prev, cSamurai[] now, bool removeActor = true)
		{
			// A loading indicator covers the whole reload and is turned off at the end.
			GenericUI.ShowLoading(true);
			var cache = Samurai.App.Field.cFieldAssetCache.get();
			var samuraiLoader = new cSamuraiResourceLoader(this, eLayer.Action3D);
			var corList = new ArrayList();
			cAssetBundle shadow_ab = null;
			cAssetBundle active_ab = null;
			// As in Load_Common, a cached shadow bundle is reused while the active bundle is
			// always loaded again.
			if (cache != null && cache.Cached)
			{
				shadow_ab = cache.getAssetBundle(Samurai.App.Field.cFieldAssetCache.eCache.Shadow);
			}
			else
			{
				shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow");
				cCoroutine.Pool(cCoroutine.IsLoading(shadow_ab), corList);
			}
			active_ab = ResourceManager.Load("Actor/Public/Active/Active");
			cCoroutine.Pool(cCoroutine.IsLoading(active_ab), corList);
			while (cCoroutine.Run(corList, 50))
			{
				yield return null;
			}

			//既存のアクターの破棄
			if (removeActor)
			{
				// Destroys and clears each main-slot actor whose previous samurai now sits in a
				// reserve slot.
				for (int i = 0; i < Constants.DECK_MAX_MAIN; i++)
				{
					for (int ii = Constants.DECK_MAX_MAIN; ii < Constants.DECK_MAX; ii++)
					{
						if (prev[i] == now[ii])
						{
							GameObject.Destroy(m_BattleDemo.Samurai[i].Object);

							m_BattleDemo.Samurai[i] = null;
							break;
						}
					}
				}
			}

			// For each reserve samurai that has moved into main slot ii, the cache entry for that
			// slot is reloaded if a cache exists, and the actor is built for slot ii from reserve
			// index i.
			for (int i = Constants.DECK_MAX_MAIN; i < Constants.DECK_MAX; i++)
			{
				for (int ii = 0; ii < Constants.DECK_MAX_MAIN; ii++)
				{
					if (prev[i] == now[ii])
					{
						if (cache != null) { yield return cGameManager.StartCoroutine(cache.reloadSamurai(ii)); }
						yield return cGameManager.StartCoroutine(this.Load_SamuraiActorUnit(ii, i, shadow_ab, active_ab, cache, samuraiLoader));
						break;
					}
				}
			}
			// Both bundles are unloaded once every actor unit has loaded.
			shadow_ab.Unload (false);
			active_ab.Unload (false);
			GenericUI.ShowLoading(false);
		}

		/// <summary> エフェクトバッファ吐き出し </summary>
		public void playEffectBufferAll()
		{
			// While the battle demo is skipping, no request is made.
			if (m_BattleDemo.isSkipping()) { return; }

			m_playEffectBufferAll = true;

			// If the buffer is already playing, it is marked to play again. Otherwise, a request
			// that arrives while Pipeline02 is in its drain pass sets retry, so the pipeline keeps
			// m_playEffectBufferAll raised and plays once more.
			if(m_BattleCalc.BattleEffectBuffer.isPlaying)
			{
				m_BattleCalc.BattleEffectBuffer.isWaitPlaying = true;
			}
			else
			{
				if(m_playEffectBufferAllStart)
				{
					m_playEffectBufferAllRetry = true;
				}
			}
		}
	}
}
