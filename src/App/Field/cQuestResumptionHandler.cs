/*
 * Decides whether a quest saved in local storage is resumed or abandoned. QuestResumptionProcess
 * reads the saved quest ID and battle state and, when the saved battle was not lost, asks the
 * player with a yes/no dialog. Resuming only syncs server time and player data. Declining, or a
 * save that can't be used, runs CancelResumption, which reports any pending battle and the quest
 * to the server as lost, then resets the field ID and the local save. The outcome and the wave
 * flag reach the caller through resumptionCallback at the end.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;
using Samurai.App.Generic;

namespace Samurai.App.Field
{
	public class cQuestResumptionHandler
	{
		protected cFieldData m_Data;
		private bool m_resumption;

		public cQuestResumptionHandler()
		{
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			if (pm.FieldData == null)
			{
				pm.loadFieldData(0);
			}
			m_Data = pm.FieldData;
		}

		/// <summary>
		/// 再開クエストがあるかどうか
		/// </summary>
		public bool IsOngoing
		{
			get
			{
				return cFieldData.ExistsLocalStrage();
			}
		}

		/// <summary>
		/// 突入してないクエストをアンロード
		/// </summary>
		private void UnloadFieldData()
		{
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			pm.FieldID = 0;
		}

		/// <summary>
		/// Returns true only when the saved quest ID is above 0 and the save marks an encounter. In
		/// every other case it deletes both local saves and returns false.
		/// </summary>
		private bool LoadFieldData(out bool isWave)
		{
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			bool isEncount = false;
			pm.FieldID = cFieldData.LoadQuestIDLocalStrage(out isEncount, out isWave);
			if(pm.FieldID > 0)
			{
				if (isEncount)
				{
					return true;
				}
			
			}
			cFieldData.DeleteLocalStrage(true);
			cContinuousFieldData.DeleteLocalStrage();
			return false;
		}



		/// <summary>
		/// Only a saved quest whose local data fails to load reaches breakCallback, with true. When
		/// there is no saved quest, the local saves are cleared and the callback is not called.
		/// </summary>
		public virtual IEnumerator Process(bool cancel,System.Action<bool> breakCallback)
		{
			if (this.IsOngoing)
			{
				if (m_Data.LoadLocalStrage(false, false) == null)
				{
					cFieldData.DeleteLocalStrage(true);
					cContinuousFieldData.DeleteLocalStrage();
					breakCallback(true);
					yield break;
				}
			}
			else
			{
				cFieldData.DeleteLocalStrage(true);
				cContinuousFieldData.DeleteLocalStrage();
			}
		}


		/// <summary>
		/// クエスト離脱
		/// </summary>
		public static IEnumerator QuestBrokenDialog()
		{
			cGameManager gm = cGameManager.GetInstance();
			gm.GenericUI.ShowCloseDialog(Text.Get("HttpErrorCode_CommonDialogTitle"), Text.Get("HttpErrorCode_QuestRessumptionFailed"));
			while (gm.GenericUI.IsShowDialog)
			{
				yield return null;
			}
			cFieldData.DeleteLocalStrage(true);
			cContinuousFieldData.DeleteLocalStrage();
		}

		/// <summary>
		/// 再開キャンセル
		/// </summary>
		private static IEnumerator CancelResumption(cQuestResumptionHandler resumptionHandler)
		{
			cGameManager gm = cGameManager.GetInstance();
			cGameParamManager pm = gm.ParamManager;
			bool DlcUpdate = false;


			if (resumptionHandler.IsOngoing)
			{
				// FieldID was set from local storage by LoadFieldData, so this reloads the saved
				// quest's field data.
				yield return pm.loadFieldData(pm.FieldID);
				if (pm.FieldData != null)
				{
					cGameServer server = pm.GameServer;
					if (!server.checkSyncTime())
					{
						yield return server.syncTime();
					}
					if (!server.checkSyncPlayer())
					{
						yield return server.syncPlayer();
					}

					// キャンセル対象のクエストでエラー処理を行う
					cFieldLocalSaveData localData = pm.FieldData.LoadLocalStrage(false, false);
					// An encountered battle is closed on the server first. This covers a battle
					// interrupted midway, and also one saved just as it began, which has a
					// non-zero unique ID and also has its mobile item count cleared.
					if (null != localData && localData.Encount)
					{
						// バトル中断の場合は放棄扱い
						if (localData.BattleContinue)
						{
							yield return server.endBattle(localData.BattleInformation, false, false, 0);
						}
						else if (localData.BattleInformation.UniqueID != 0)
						{
							// バトル発生時にセーブして中断して、その後DEVICE READYのチェックで再開処理が入った場合
							yield return server.endBattle(localData.BattleInformation, false, false, 0);
							pm.FieldData.ClearMobileItemCount();
						}
					}
					// The quest always ends as Lose. The callback records whether a DLC update is
					// needed, and that flag is checked after the local cleanup.
					yield return server.endQuest(pm.FieldData, eResultStatus.Lose,0, (x)=> {DlcUpdate = x; });

					// クエストキャンセル時には共闘クノ個性を戻しておく
					yield return server.syncKunoichi(pm.Player.Kunoichi);
				}
			}
			resumptionHandler.UnloadFieldData();
			cFieldData.DeleteLocalStrage(true);
			// When a DLC version change was reported, an error dialog is shown and the game aborts
			// instead of returning normally.
			if (DlcUpdate)
			{
				cApiErrorHandler errorhandler = new cApiErrorHandler(cApiErrorHandler.eErrorCode.DLCVersion, false);
				yield return errorhandler.ErrorDialog();
				cGameManager.Abort(null);
				yield break;
			}
		}

		/// <summary>
		/// クエスト再開処理
		/// </summary>
		public static IEnumerator QuestResumptionProcess(System.Action<bool,bool> resumptionCallback)
		{
			bool questResumption = false;
			bool isWave = false;

			cGameManager gm = cGameManager.GetInstance();
			cQuestResumptionHandler resumptionHandler = new cQuestResumptionHandler();
			if (resumptionHandler.IsOngoing)
			{
				questResumption = resumptionHandler.LoadFieldData(out isWave);
				cGameParamManager pm = gm.ParamManager;
				yield return pm.loadFieldData(pm.FieldID);
				// クエスト情報が壊れているためキャンセル
				if (pm.FieldData != null)
				{
					cFieldLocalSaveData fileldData = pm.FieldData.LoadLocalStrage(false, true);
					eBattleResult result = fileldData != null ? fileldData.BattleResult : eBattleResult.Lose;
					if (fileldData == null)
					{
						questResumption = false;
					}
					else if (questResumption)
					{
						// A non-wave save is offered for resumption unless its result is Lose. A
						// wave save is offered only when the result is neither Lose nor Escape, so
						// an Escape result is offered in a normal quest but cancelled in a wave.
						if (
							(!fileldData.IsWave && result != eBattleResult.Lose) ||
							(fileldData.IsWave && result != eBattleResult.Lose && result != eBattleResult.Escape)
							)
						{
							// The player's answer overwrites questResumption inside the callback,
							// so the loop below must wait for the dialog to close before the flag
							// is read.
							gm.GenericUI.ShowYesNoDialog(Text.Get("MultiErrorCode_ReauthTitle"), Text.Get("MultiErrorCode_Reauth"),
								(bool ok) => {
									questResumption = ok;
								},
								1
							);
							// ダイアログが表示され終わるまで待つ
							while (gm.GenericUI.IsShowDialog)
							{
								yield return null;
							}
						}
						else
						{
							questResumption = false;
						}
					}
				}
				else
				{
					questResumption = false;
				}
			}

			if (questResumption)
			{
				cGameServer server = gm.ParamManager.GameServer;
				// オフライン対応　続けから始める場合でも時間と他プレイヤの情報は必要
				if (!server.checkSyncTime())
				{
					yield return server.syncTime();
				}
				if (!server.checkSyncPlayer())
				{
					yield return server.syncPlayer();
				}
			}
			else
			{
				yield return CancelResumption(resumptionHandler);
			}
			resumptionHandler = null;
			resumptionCallback(questResumption, isWave);
		}
	}
}
