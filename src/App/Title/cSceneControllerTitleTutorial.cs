/*
 * Runs the title tutorial step. Load prepares the first-tutorial table and, if that tutorial is
 * not finished, brings server time and player data up to date before advancing the tutorial's
 * progress. Exec then branches on the table's current stage: Quest1 enters the quest flow, and
 * every other stage leaves the tutorial for the login bonus or home scene. m_Table is assigned
 * only in Load and read in Exec, so Exec depends on Load having run first.
 */
using System.Collections;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.Sound;
using Samurai.Network;

namespace Samurai.App.Title
{
	public class cSceneControllerTitleTutorial : aSceneController
	{
		private cTutorialTable m_Table;
		
		public override void Awake()
		{
			base.Awake();
		}

		public override void Update()
		{
			// Until ExecWait is true, the base per-frame update is skipped entirely.
			if(!this.ExecWait)
				return;
			base.Update();
		}
		public override IEnumerator Load()
		{
			while (!LoadWait) {
				yield return null;
			}
			
			m_Table = GameManager.ParamManager.TutorialTable;
			
			GenericUI.ShowLoading(true);
			// The loading indicator opened above stays visible across this init, any server syncs
			// and updateFirstProcess, and is closed just before LoadEnd.
			yield return cGameManager.StartCoroutine(m_Table.initFirstProcess());			
			if(!m_Table.IsFinishFirstTutorial)
			{
				cGameServer server = GameManager.ParamManager.GameServer;
				// Time and player data are fetched only when the server reports them out of sync,
				// and time is synced before the player.
				if(!server.checkSyncTime())
				{
					yield return cGameManager.StartCoroutine(server.syncTime());
				}
				
				if(!server.checkSyncPlayer())
				{
					yield return cGameManager.StartCoroutine(server.syncPlayer());
				}					
				
				// When getFirstTutorialSamurai returns 0, the quest sequence is cleared and the
				// tutorial is force-finished before updateFirstProcess runs, so that call sees the
				// finished state.
				if(m_Table.getFirstTutorialSamurai() == 0)
				{
					GameManager.ParamManager.clearQuestSequence();
					m_Table.finishFirstTutorialForce();
				}
				
				yield return cGameManager.StartCoroutine(m_Table.updateFirstProcess());
			}
					
			GenericUI.ShowLoading(false);
			LoadEnd();
		}
		
		public override IEnumerator Exec()
		{
			//メインスレッド制御の待ち
			while (!ExecWait) {
				yield return null;
			}
			
			//表示の準備完了の待ち
			while (this.IsFirstShowWait()) {
				yield return null;
			}
						
			//非表示への移行 待ち
			while (this.IsLastHideWait()) {
				yield return null;
			}
			
			cGameParamManager pm = GameManager.ParamManager;
			
			// While the first tutorial is playing, the Kunoichi starts the next step at full life.
			if(m_Table.IsPlayingFirstTutorial)
				pm.Player.Kunoichi.Life = pm.Player.Kunoichi.LifeMax;
			
			switch(m_Table.FirstProcess)
			{
			case cTutorialTable.eFirstProcess.Quest1:
				// Quest1 fixes the field to 5 and starts its quest sequence; the title BGM is
				// stopped and released only if it was loaded.
				pm.FieldID = 5;
				pm.setQuestSequence(pm.FieldID, true);
				pm.changeQuestSequence();
				//タイトル音楽を停止する
				if (cSceneControllerTitleMain.IsBgmLoaded()) {
					cSceneControllerTitleMain.StopBgm();
					yield return cGameManager.StartCoroutine(cSceneControllerTitleMain.ReleaseBgm());
				}
				break;
			default:
				pm.clearQuestSequence();
				
				cDlcDownloader tutorialDownloader =
					cDlcDownloader.Get(cDlcDownloader.eType.TutorialNow);
				// Abort is only requested, so the scene change waits until the downloader reports
				// abortSafety.
				if (tutorialDownloader != null) {
					tutorialDownloader.abort = true;
					while (!tutorialDownloader.abortSafety) {
						yield return null;
					}
				}

				//ログインボーナスがあるなら、シーン差し替え
				string NextScene;
				if(cNetworkManager.GetInstance().checkLoginBonus())
				{
					NextScene = "TitleLoginBonus";
				}
				else
				{
					NextScene = "HomeMain";
					//タイトル音楽を停止する
					if (cSceneControllerTitleMain.IsBgmLoaded()) {
						cSceneControllerTitleMain.StopBgm();
						yield return cGameManager.StartCoroutine(cSceneControllerTitleMain.ReleaseBgm());
					}				
				}
				// Scene change is the last step of Exec for every non-Quest1 stage.
				SceneManager.NextScene(NextScene);
				break;
			}
		}
		
		
		protected override bool IsFirstShowWait()
		{
			return false;
		}

		protected override bool IsLastHideWait()
		{
			return false;
		}		
	}
}
