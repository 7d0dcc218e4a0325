/*
 * Runs the casino screen as a phase machine. Load builds every UI controller in order. Exec waits
 * for all of them to initialize, syncs the casino data, then loops: it runs the coroutine for the
 * current eHomeCasinoPhase, and each phase method sets m_Phase to choose the next one. The fields
 * m_Prize, m_Select and m_NoCreate carry values from one phase method to the next. The Return
 * phase leaves for HomeMain, and the ReEntry phase reloads this same scene after a failed server
 * step.
 */
namespace Samurai.App.Home
{
	using i = Samurai.App.Home;
	///------------------------------------------------------------------------------------------------- 
	/// <summary>
	/// カジノシーンコントローラ
	/// </summary>
	///-------------------------------------------------------------------------------------------------
	public class cSceneControllerHomeCasino : aSceneController
	{

		// -1だったら何も選択されてない。（0から始まる整数で管理する）
		private int m_Select = -1;

        /// <summary>
        /// 現在のフェーズ
        /// </summary>
	    private eHomeCasinoPhase m_Phase;
        /// <summary>
        /// Assigned in Exec and synced before any phase runs. Every play, invest or drum-up call is
        /// followed by a read of its Result.
        /// </summary>
        private cFacilityCasino m_Casino;

		/// <summary>
		/// Written by ExecTop after a successful play and shown by ExecGameResult.
		/// </summary>
		private Samurai.App.Common.cItem m_Prize;
		/// <summary>
		/// Set true when a boost dialog closes, so the next ExecBoost skips the SetUp coroutine.
		/// ExecBoost clears it right after checking it.
		/// </summary>
		private bool m_NoCreate;
		private bool m_Success;
		
		/// <summary>
		/// Chosen by the Return or ReEntry phase and loaded once the fade-out and hiding finish.
		/// </summary>
		private string m_NextScene;

		#region プレハブコントローラ
		private cPrefabControllerHomeUIFacilityCasino m_UICasino;
		private cPrefabControllerHomeUIFacilityCasinoCommon m_UICommon;
		private cPrefabControllerHomeUIFacilityCasinoTop m_UITop;
		private cPrefabControllerHomeUIFacilityCasinoBoost m_UIBoost;
        private cPrefabControllerHomeUIFacilityCasinoLockDlg m_UIRankLockDlg;
		private cPrefabControllerHomeUIFacilityCasinoBoostResultDlg m_UIBoostResultDlg;
        private cPrefabControllerHomeUIFacilityCasinoPrizeDlg m_UIPrizeDlg;
        private cPrefabControllerHomeUITownInvestDlg m_UIInvestDialog;
		#endregion
		
		
		/// <summary>
		/// カジノメイン画面の実行
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecTop()
		{
			// The tutorial and notice run each time the Top phase starts. After them the buttons
			// are polled once per frame. The order of the checks sets the priority when several
			// buttons are pressed in the same frame: game, then invest, then boost, then return.
			m_UITop.Show(0.0f);
			m_UICommon.Show(0.0f);
			m_UITop.SetUp();
			
			//最初のチュートリアル表示
			yield return cGameManager.StartCoroutine(Common.cPrefabControllerCommonUITutorial.execute(this,Common.ePartTutorial.No006));
			
			//注意事項を確認する
			if(GameManager.Notice.Check())
				yield return cGameManager.StartCoroutine(GameManager.Notice.Execute());

			while(IsDestroy == false)
			{
				if(m_UITop.PressGame())
				{
					yield return cGameManager.StartCoroutine(m_Casino.play());
					// A false Result after play ends the session with a dialog and reloads the
					// scene through ReEntry, so no prize is read.
					m_Success = m_Casino.Result;
					if(m_Success == false)
					{
                        // 回数終了
                        GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeFacilityNewArrival2"), 3, false);
                        while(GenericUI.IsShowDialog)
                        {
                            yield return null;
                        }
                        m_Phase	= eHomeCasinoPhase.ReEntry;
                        break;
					}
					
					// The prize is read only after a successful play, and the money display is
					// refreshed to show what the play cost.
					m_Prize = m_Casino.getPrize();
					m_UICommon.UpdateShowMoney();
					m_Phase	= eHomeCasinoPhase.Game;

					// スロットリール処理は中でやってるのでカジノの景品ダイアログを出番まで隠すための処理
					m_UICasino.PlayWall(true);
					while(m_UICasino.IsPlayWall) yield return null;
					break;
				}
				else
				if(m_UITop.PressInvest())
				{
					m_Phase	= eHomeCasinoPhase.Invest;
					break;
				}
				else
				if(m_UITop.PressBoost())
				{
					m_Phase	= eHomeCasinoPhase.Boost;
					break;
				}
				else
				if(m_UICommon.PressReturn())
				{
					m_Phase	= eHomeCasinoPhase.Return;
					break;
				}				
				
				yield return null;
			}
			
			// The invest dialog is drawn over the top screen, so that screen stays visible for
			// Invest. Every other exit hides it.
			if(Samurai.App.Home.eHomeCasinoPhase.Invest != m_Phase)
			{
				m_UITop.Hide(0.0f);
				m_UICommon.Hide(0.0f);
			}
			
		}

		/// <summary>
		/// スロットの開始
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecGame()
		{
			// The prize dialog follows in the GameResult phase.
			m_Phase	= eHomeCasinoPhase.GameResult;
			yield return null;

            // 景品ダイアログはカジノのセットアップが終わってからにする
		}

		/// <summary>
		/// プレイ結果の実行
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecGameResult()
		{
			// The dialog shows the prize stored by ExecTop. Closing it calls PlayWall(false), the
			// reverse of the PlayWall(true) call in ExecTop, and waits for that to end before
			// returning to Top.
			m_UIPrizeDlg.Show(0.0f);
			m_UIPrizeDlg.SetUp(m_Prize);
			while(IsDestroy == false)
			{
				if(m_UIPrizeDlg.PressClose())
				{
					m_Phase	= eHomeCasinoPhase.Top;

					// カジノの揺れ待ち
					m_UICasino.PlayWall(false);
					while(m_UICasino.IsPlayWall)
					{
						yield return null;
					}
					break;
				}
				
				yield return null;
			}
			m_UIPrizeDlg.Hide(0.0f);
		}

		/// <summary>
		/// カジノ投資操作
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecInvest()
		{
			m_UIInvestDialog.Show(0.0f);
			m_UIInvestDialog.Setup(m_Casino);
			while(IsDestroy == false)
			{
				if(m_UIInvestDialog.PressYes)
				{
					/// リセットチェック
					if(ResetCheck())
					{
						// When ResetCheck says the saved time has passed, the scene reloads with a
						// notice instead of investing.
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"),Text.Get("HomeCasinoResetDlgText"), 3, false);
						while(GenericUI.IsShowDialog)
						{
							yield return null;
						}
						m_Phase	= eHomeCasinoPhase.ReEntry;
						break;
					}

					// The order matters. The cost comes from the current level, invest spends it,
					// and the money display is refreshed. Then sync reloads the casino state so
					// the Top screen shows the new level.
					int cost = m_Casino.getNextLevelAmount();
					yield return cGameManager.StartCoroutine(m_Casino.invest(cost));
					m_UICommon.UpdateShowMoney();
					yield return cGameManager.StartCoroutine(m_Casino.sync());
					
					m_Phase	= eHomeCasinoPhase.Top;
					break;
				}
				else
				if(m_UIInvestDialog.PressNo)
				{
					m_Phase	= eHomeCasinoPhase.Top;
					break;
				}
				
				yield return null;
				
			}
			m_UIInvestDialog.Hide(0.0f);
		}

		/// <summary>
		/// カジノブースト操作
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecBoost()
		{
			m_UICommon.Show(0.0f);
			m_UIBoost.Show(0.0f);
			// SetUp is skipped when this phase is re-entered from the rank-lock or result dialog,
			// so the drum view keeps its state.
			if(m_NoCreate == false)
			{
                yield return cGameManager.StartCoroutine( m_UIBoost.SetUp() );
                yield return null;
                m_UIBoost.Show(0.0f);
            }
			m_NoCreate	= false;

			while(IsDestroy == false)
			{
				// PressDrumButton returns -1 when no drum was pressed. A boost press in the same
				// frame is handled first and ignores the drum selection.
				m_Select = m_UIBoost.PressDrumButton();
				if(m_UIBoost.PressBoost())
				{
					yield return cGameManager.StartCoroutine( m_Casino.executeDrumUp() );
					m_Success = m_Casino.Result;
					if(m_Success == false)
					{
						// リセット
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeCasinoResetDlgText"),  3, false);
						while(GenericUI.IsShowDialog)
						{
							yield return null;
						}
						m_Phase	= eHomeCasinoPhase.ReEntry;
						break;
					}
					m_UIBoost.ApplyDrumUp();
					m_UICommon.UpdateShowMoney();
					m_Phase = eHomeCasinoPhase.BoostResult;
					break;
				}
				else
				if(m_Select != -1)
				{
					// For example, with DrumLimit 2, selecting index 3 opens the rank-lock dialog,
					// while selecting index 2 changes the drum.
					if(m_Select > m_Casino.DrumLimit)
					{
						m_Phase = eHomeCasinoPhase.BoostRankLock;
						break;
					}
					m_UIBoost.ChangeDrum(m_Select);
				}
				else
				if(m_UICommon.PressReturn())
				{
					m_Phase = eHomeCasinoPhase.Top;
					break;
				}
				
				yield return null;
				
			}
			// The boost screen is reset and hidden only when leaving for Top or ReEntry. For
			// BoostRankLock and BoostResult it stays visible under the dialog.
			if(
				(eHomeCasinoPhase.Top == m_Phase) ||
				(eHomeCasinoPhase.ReEntry == m_Phase)
			)
			{
				m_UIBoost.Init();
				m_UIBoost.Hide(0.0f);
			}
		}

		/// <summary>
		/// カジノブース未開放表示
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecBoostRankLock()
		{
			m_UIRankLockDlg.Show(0.0f);
			// The dialog is set up with the locked drum index that ExecBoost stored in m_Select.
			m_UIRankLockDlg.SetUp(m_Select);
			while(IsDestroy == false)
			{
				if(m_UIRankLockDlg.PressClose())
				{
					m_Phase = eHomeCasinoPhase.Boost;
					break;
				}
				yield return null;
			}
			m_UIRankLockDlg.Hide(0.0f);
			
			m_NoCreate = true;
		}

		/// <summary>
		/// カジノブースト結果表示
		/// </summary>
		/// <returns></returns>
		public System.Collections.IEnumerator ExecBoostResult()
		{
			m_UIBoostResultDlg.Show(0.0f);
			m_UIBoostResultDlg.SetUp();
			while(IsDestroy == false)
			{
				if(m_UIBoostResultDlg.PressClose())
				{
					m_Phase = eHomeCasinoPhase.Boost;
					break;
				}
				else
				if(m_UIBoostResultDlg.PressOneMore())
				{
					// One more runs another drum-up without going back through the boost screen.
					// On success the phase stays BoostResult, so this method runs again and sets
					// the dialog up anew.
					yield return cGameManager.StartCoroutine( m_Casino.executeDrumUp() );
					m_Success = m_Casino.Result;
					if(m_Success == false)
					{
						// リセット
						GenericUI.ShowCommonDialog(Text.Get("HomeInfo"), Text.Get("HomeCasinoResetDlgText"),  3, false);
						while(GenericUI.IsShowDialog)
						{
							yield return null;
						}
						m_Phase	= eHomeCasinoPhase.ReEntry;
						break;
					}

					m_UIBoost.ApplyDrumUp();
					m_UICommon.UpdateShowMoney();

					m_Phase = eHomeCasinoPhase.BoostResult;
					break;
				}
				
				yield return null;
			}
			m_UIBoostResultDlg.Hide(0.0f);
			
			// Every exit from this dialog sets the flag, ReEntry included. On a reload the new
			// scene instance starts with its own field, which is false.
			m_NoCreate = true;
		}
		
		#region 内部処理

		/// <summary>
		/// リセットの確認
		/// </summary>
		/// <returns>リセットすべきならtrure。そうでないならfalse</returns>
		bool ResetCheck()
		{
			//時間の確認
			Samurai.App.Common.cTime SaveTime = m_Casino.getTime;
			Samurai.App.Common.cTime NowTime = new Samurai.App.Common.cTime();
			// Returns true when compare, given the saved casino time, yields zero or a negative
			// value. In that case the caller forces a reload instead of investing.
			if (NowTime.compare(SaveTime) <= 0)
			{
				return true;
			}

			return false;

		}
		
		#endregion

		override public void Awake()
		{
			base.Awake();
		}
		
		override public void Update()
		{
			// Per-frame work in the base class is held back until the scene is allowed to execute.
			if(!ExecWait) return;
			base.Update();
		}

		override public System.Collections.IEnumerator Load()
		{
			GenericUI.ShowLoading(true);
			
			while(LoadWait == false)
			{
				yield return null;
			}

			//-----------
			// カジノ
			//-----------
			m_UICasino = new cPrefabControllerHomeUIFacilityCasino(this);
			// The controllers are created one after another, each awaited in turn, and LoadEnd is
			// called only after the last one.
			yield return cGameManager.StartCoroutine(m_UICasino.Create());

			m_UICommon = new cPrefabControllerHomeUIFacilityCasinoCommon(this);
			yield return cGameManager.StartCoroutine(m_UICommon.Create());

			m_UITop = new cPrefabControllerHomeUIFacilityCasinoTop(this);
			yield return cGameManager.StartCoroutine(m_UITop.Create());

			m_UIBoost = new cPrefabControllerHomeUIFacilityCasinoBoost(this);
			yield return cGameManager.StartCoroutine(m_UIBoost.Create());

			m_UIRankLockDlg = new cPrefabControllerHomeUIFacilityCasinoLockDlg(this);
			yield return cGameManager.StartCoroutine(m_UIRankLockDlg.Create());

			m_UIBoostResultDlg = new cPrefabControllerHomeUIFacilityCasinoBoostResultDlg(this);
			yield return cGameManager.StartCoroutine(m_UIBoostResultDlg.Create());

			m_UIPrizeDlg = new cPrefabControllerHomeUIFacilityCasinoPrizeDlg(this);
			yield return cGameManager.StartCoroutine(m_UIPrizeDlg.Create());

			m_UIInvestDialog = new cPrefabControllerHomeUITownInvestDlg(this);
			yield return cGameManager.StartCoroutine(m_UIInvestDialog.Create());

			GenericUI.ShowLoading(false);
			
			LoadEnd();
		}

		override public System.Collections.IEnumerator Exec()
		{
			//Wait待機
			while(ExecWait == false)
				yield return null;

			// Phase methods call Show and SetUp on these controllers, so the phase loop waits
			// until each one reports that it is initialized.
			while(m_UICasino.IsInitialize == false)
				yield return null;
			while(m_UICommon.IsInitialize == false)
				yield return null;
			while(m_UITop.IsInitialize == false)
				yield return null;
			while(m_UIBoost.IsInitialize == false)
				yield return null;
			while(m_UIRankLockDlg.IsInitialize == false)
				yield return null;
			while(m_UIBoostResultDlg.IsInitialize == false)
				yield return null;
			while(m_UIPrizeDlg.IsInitialize == false)
				yield return null;
			while(m_UIInvestDialog.IsInitialize == false)
				yield return null;

			// カジノ情報の同期
			m_Casino = GameManager.ParamManager.Casino;
			// Data is synced before the first phase, so ExecTop and the later phases read current
			// casino state.
			yield return cGameManager.StartCoroutine(m_Casino.sync());

			m_NextScene = "";

			m_UICasino.Show(0.0f);
			m_UICommon.Show(0.0f);
			m_UITop.Show(0.0f);

			m_Phase = eHomeCasinoPhase.Top;
			bool end = false;

			while(IsFirstShowWait())
				yield return null;

			GenericUI.FadeIn(0.0f);

			// Each phase coroutine runs to completion before m_Phase is checked again. One frame
			// is yielded between phases.
			while(IsDestroy == false)
			{
				switch(m_Phase)
				{
				case eHomeCasinoPhase.Top:
					yield return cGameManager.StartCoroutine(ExecTop());
					break;
				case eHomeCasinoPhase.Game:
					yield return cGameManager.StartCoroutine(ExecGame());
					break;
				case eHomeCasinoPhase.GameResult:
					yield return cGameManager.StartCoroutine(ExecGameResult());
					break;
				case eHomeCasinoPhase.Invest:
					yield return cGameManager.StartCoroutine(ExecInvest());
					break;
				case eHomeCasinoPhase.Boost:
					yield return cGameManager.StartCoroutine(ExecBoost());
					break;
				case eHomeCasinoPhase.BoostRankLock:
					yield return cGameManager.StartCoroutine(ExecBoostRankLock());
					break;
				case eHomeCasinoPhase.BoostResult:
					yield return cGameManager.StartCoroutine(ExecBoostResult());
					break;
				case eHomeCasinoPhase.Return:
					m_NextScene = "HomeMain";
					end = true;
					break;
				case eHomeCasinoPhase.ReEntry:
					// Reloading this same scene starts again from Load with a fresh sync. This is
					// how failed plays, investments and drum-ups recover.
					m_NextScene = "HomeCasino";
					end = true;
					break;
				}

				if(end) break;

				yield return null;
			}

			// Every controller is hidden after the fade-out, whichever phase the loop ended in.
			GenericUI.FadeOut(0.0f);
			while(GenericUI.IsFadePlaying)
				yield return null;

			m_UICasino.Hide(0.0f);
			m_UICommon.Hide(0.0f);
			m_UITop.Hide(0.0f);
			m_UIBoost.Hide(0.0f);
			m_UIRankLockDlg.Hide(0.0f);
			m_UIBoostResultDlg.Hide(0.0f);
			m_UIPrizeDlg.Hide(0.0f);
			m_UIInvestDialog.Hide(0.0f);

			while(IsLastHideWait())
				yield return null;

			SceneManager.NextScene(m_NextScene);
		}

		override protected bool IsFirstShowWait()
		{
			return(false);
		}
		
		override protected bool IsLastHideWait()
		{
			return(false);
		}

	}//end class
}//end namespace
