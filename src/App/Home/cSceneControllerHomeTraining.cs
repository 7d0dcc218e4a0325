/*
 * Runs the home training facility scene. Load builds ten UI view controllers one after another
 * while a loading indicator shows, and Exec waits until all of them are initialized. Exec then
 * runs checkTrainingOver, which calls leave for each samurai whose training is done, and starts at
 * the result screen if any succeeded, otherwise at the top menu. A loop runs one phase coroutine
 * at a time, and each phase reads input and sets m_Phase for the next pass. The phases share
 * m_train, m_Select, m_DetailSelect and m_NoCreate, which lets the next Status or CharaSelect pass
 * reuse its list instead of rebuilding it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.Common;

namespace Samurai.App.Home
{
	
	public class cSceneControllerHomeTraining : aSceneController
	{
		
	    public cSceneControllerHomeTraining()
	    {
	    }
	
	    ///////////////////フラグ系///////////////////////	
		eHomeTrainingPhase m_Phase;//フェイズ
		
		//処理データ
		cFacilityTraining 		m_Training;
	    /// <summary>
	    /// Samurai chosen on the character select screen, passed to enter() once the confirm dialog
	    /// gets Yes.
	    /// </summary>
	    List<cSamurai>			m_Select = new List<cSamurai>();
		cSamurai 				m_CancelSelect;
		/// <summary>
		/// Samurai picked by long press on the select screen, shown by ExecSamuraiDetail.
		/// </summary>
		cSamurai                m_DetailSelect;
		/// <summary>
		/// These four lists are filled together in checkTrainingOver, so index i in each refers to
		/// the same finished samurai: the samurai, its bonus item (possibly null), its exp before
		/// leave, and the course it was on.
		/// </summary>
		List<cSamurai> 			m_TrainingOver = new List<cSamurai>();
		List<cItem>    			m_TrainingBonus = new List<cItem>();
		List<int>      			m_TrainingOldExp = new List<int>();
		List<eTraining>			m_TrainingId = new List<eTraining>();
		/// <summary>
		/// Course picked on the top screen; eNone means no course has been pressed.
		/// </summary>
		eTraining 				m_train = eTraining.eNone;
		/// <summary>
		/// Set when returning to a Status or CharaSelect screen whose items still exist; that phase
		/// then skips CreateItem once and clears the flag.
		/// </summary>
		bool 					m_NoCreate = false;
		bool 					m_Success = false;
		/// <summary>
		/// True when at least one finished samurai came back with a non-null bonus item; this gates
		/// the GetBonus screen.
		/// </summary>
		bool 					m_HaveBonus = false;
		
        //次のシーンに渡すパラメータ.
		ushort 					m_nextQuestID = 0;
		int						m_nextStageQuestID = 0;
        /// <summary>
        /// A nonzero value makes Exec leave for HomeQuestSelect instead of the scene chosen by the
        /// phase loop.
        /// </summary>
        public ushort nextQuestID
        {
            get { return m_nextQuestID; }
            set { m_nextQuestID = value; }
        }
        public int nextStageQuestID
        {
            get { return m_nextStageQuestID; }
            set { m_nextStageQuestID = value; }
        }
		///////////////////コントローラ系///////////////////////
		//ビュー系.
		cPrefabControllerHomeUIFacilityTraining 				m_UITraining;
		cPrefabControllerHomeUIFacilityTrainingCommon			m_UICommon;
		cPrefabControllerHomeUIFacilityTrainingTop			 	m_UITop;
		cPrefabControllerHomeUIFacilityTrainingMascot			m_UIMascot;
		cPrefabControllerHomeUIFacilityTrainingStatus			m_UIStatus;
		cPrefabControllerHomeUIFacilityTrainingCharaSelect		m_UICharaSelect;
		cPrefabControllerHomeUIFacilityTrainingConfirmDlg		m_UIConfirmDlg;
		cPrefabControllerHomeUIFacilityTrainingCancelConfirmDlg	m_UICancelDlg;
		cPrefabControllerHomeUIFacilityTrainingResult			m_UIResutl;
		cPrefabControllerHomeUIFacilityTrainingResultGetBonus	m_UIGetBonus;

		//////////////////////////////////////////////
		// アウェイク.
		//////////////////////////////////////////////
		public override void Awake()
		{
			base.Awake();
		}
	
		//////////////////////////////////////////////
		//! 更新.
		//////////////////////////////////////////////
		public override void Update()
		{
			// Until ExecWait turns true, the base update is skipped.
			if( ExecWait == false )
			{
				return;
			}
			base.Update();
		}

		//////////////////////////////////////////////
		//! ロード.
		//////////////////////////////////////////////
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading( true );

			// Views are created only after the base class allows loading; each Create finishes
			// before the next view is built.
			while( LoadWait == false ){ yield return null; }
			
			m_UITraining = new cPrefabControllerHomeUIFacilityTraining( this );
			yield return cGameManager.StartCoroutine( m_UITraining.Create() );
			m_UICommon = new cPrefabControllerHomeUIFacilityTrainingCommon( this );
			yield return cGameManager.StartCoroutine(m_UICommon.Create());
			
			m_UITop = new cPrefabControllerHomeUIFacilityTrainingTop( this );
			yield return cGameManager.StartCoroutine(m_UITop.Create());
			
			m_UIMascot = new cPrefabControllerHomeUIFacilityTrainingMascot( this );
			yield return cGameManager.StartCoroutine(m_UIMascot.Create());
			
			m_UIStatus = new cPrefabControllerHomeUIFacilityTrainingStatus( this );
			yield return cGameManager.StartCoroutine(m_UIStatus.Create());
			
			m_UICharaSelect = new cPrefabControllerHomeUIFacilityTrainingCharaSelect( this );
			yield return cGameManager.StartCoroutine(m_UICharaSelect.Create());
			
			m_UIConfirmDlg = new cPrefabControllerHomeUIFacilityTrainingConfirmDlg( this );
			yield return cGameManager.StartCoroutine(m_UIConfirmDlg.Create());
			
			m_UICancelDlg = new cPrefabControllerHomeUIFacilityTrainingCancelConfirmDlg( this );
			yield return cGameManager.StartCoroutine(m_UICancelDlg.Create());
			
			m_UIResutl = new cPrefabControllerHomeUIFacilityTrainingResult( this );
			yield return cGameManager.StartCoroutine(m_UIResutl.Create());
			
			m_UIGetBonus = new cPrefabControllerHomeUIFacilityTrainingResultGetBonus( this );
			yield return cGameManager.StartCoroutine(m_UIGetBonus.Create());
			
			GenericUI.ShowLoading( false );

			LoadEnd();
		}

		//////////////////////////////////////////////
		//! 実行.
		//////////////////////////////////////////////
		public override IEnumerator Exec()
		{
			// BGM is loaded and started before the waits, so it plays while the views finish
			// initializing.
			yield return cGameManager.StartCoroutine( PlayBGM() );

			while( ExecWait == false ){ yield return null; }
			// Create can return before a view is ready, so every view's IsInitialize is polled
			// here.
			while( m_UITraining.IsInitialize == false ){ yield return null; }
			while( m_UICommon.IsInitialize == false ){ yield return null; }
			while( m_UITop.IsInitialize == false ){ yield return null; }
			while( m_UIMascot.IsInitialize == false ){ yield return null; }
			while( m_UIStatus.IsInitialize == false ){ yield return null; }
			while( m_UICharaSelect.IsInitialize == false ){ yield return null; }
			while( m_UIConfirmDlg.IsInitialize == false ){ yield return null; }
			while( m_UICancelDlg.IsInitialize == false ){ yield return null; }
			while( m_UIResutl.IsInitialize == false ){ yield return null; }
			while( m_UIGetBonus.IsInitialize == false ){ yield return null; }
			
			m_Training = GameManager.ParamManager.Training;
			
			string NextScene = string.Empty;
			
			yield return cGameManager.StartCoroutine(checkTrainingOver());//修行終了
			if( m_TrainingOver.Count > 0 )
			{
				// The result list is built before the scene fades in; ReturnAnim moves to Result
				// on the first loop pass.
				yield return cGameManager.StartCoroutine( m_UIResutl.CreateListObject( m_TrainingOver ) );
				m_UIResutl.SetOldExp( m_TrainingOldExp );
				m_UITraining.Show(0);
				m_Phase = eHomeTrainingPhase.ReturnAnim;
			}
			else
			{
				m_UITraining.Show(0);
				m_UICommon.Show(0);
				m_UITop.Show(0);
				m_UIMascot.Show(0);
				m_Phase = eHomeTrainingPhase.Top;
			}
			bool End = false;
			// IsFirstShowWait is overridden to return false, so this loop never waits.
			while( IsFirstShowWait() ){ yield return null; }
			
			GenericUI.FadeIn(0);
			// Each phase coroutine runs to completion and sets m_Phase, then the loop yields one
			// frame; Return breaks out with HomeMain as the target.
			while( IsDestroy == false )
			{
				switch( m_Phase )
				{
					case eHomeTrainingPhase.Top: 			yield return cGameManager.StartCoroutine( ExecTop() );			break;
					case eHomeTrainingPhase.Status: 		yield return cGameManager.StartCoroutine( ExecStatus() );		break;
					case eHomeTrainingPhase.CharaSelect:	yield return cGameManager.StartCoroutine( ExecCharaSelect() );	break;
					case eHomeTrainingPhase.SelectConfirm:	yield return cGameManager.StartCoroutine( ExecSelectConfirm() );break;
					case eHomeTrainingPhase.CancelConfirm:	yield return cGameManager.StartCoroutine( ExecCancelConfirm() );break;
					case eHomeTrainingPhase.SamuraiDetail:	yield return cGameManager.StartCoroutine( ExecSamuraiDetail() );break;
					case eHomeTrainingPhase.ReturnAnim:		m_Phase = eHomeTrainingPhase.Result;break;
					// After the result screen, the flow always moves to GetBonus, which goes back
					// to Top whether or not a bonus was shown.
					case eHomeTrainingPhase.Result:			yield return cGameManager.StartCoroutine( m_UIResutl.Execute() );m_Phase = eHomeTrainingPhase.GetBonus;break;
					case eHomeTrainingPhase.GetBonus:
						if( m_HaveBonus )
						{
							yield return cGameManager.StartCoroutine( m_UIGetBonus.CreateListObject( m_TrainingBonus, m_TrainingOver, m_TrainingId ) );
							yield return cGameManager.StartCoroutine( m_UIGetBonus.Execute() );
						}
						m_Phase = eHomeTrainingPhase.Top;
						break;
					case eHomeTrainingPhase.Return:
						NextScene = "HomeMain";
						End = true;
						break;
				}
				if( End ){ break; }
				yield return null;
			}
			
			// The fade must finish before the views are hidden, so the hide is not visible.
			GenericUI.FadeOut(0);

			while( GenericUI.IsFadePlaying )
			{
				yield return null;
			}
			m_UITraining.Hide(0);
			m_UICommon.Hide(0);
			m_UITop.Hide(0);
			m_UIMascot.Hide(0);
			m_UIStatus.Hide(0);
			m_UICharaSelect.Hide(0);
			m_UIConfirmDlg.Hide(0);			
			m_UICancelDlg.Hide(0);
			
			while( IsLastHideWait() ){ yield return null; }
			
			// A nonzero quest id takes precedence over NextScene; both ids are passed as strings,
			// and Argument is 0.
			if( m_nextQuestID != 0 )
			{
		        SceneManager.NextScene
		        (
		            "HomeQuestSelect",
		            cSceneParamaterKey.MakeParamater( "questID",		string.Empty + m_nextQuestID),
		            cSceneParamaterKey.MakeParamater( "stageQuestID",	string.Empty + m_nextStageQuestID),
					cSceneParamaterKey.MakeParamater( "Argument",		string.Empty + 0)
		        );
			}
			else
			{
		        SceneManager.NextScene
		        (
		            NextScene
		        );
			}
			
			// BGM is stopped and its cue sheet released only after the next scene has been
			// requested.
			yield return cGameManager.StartCoroutine( StopBGM() );
		}
		
		protected override bool IsFirstShowWait()
		{
			return false;
		}
		
		protected override bool IsLastHideWait()
		{
			return false;
		}


		private IEnumerator checkTrainingOver()
		{
			// All results are cleared first, so each run reports only the samurai released in that
			// run.
			m_HaveBonus = false;
			m_TrainingOver.Clear();
			m_TrainingBonus.Clear();
			m_TrainingOldExp.Clear();
			m_TrainingId.Clear();
			cPlayer pl = ParamManager.Player;
			foreach( var sam in pl.SamuraiList )
			{
				// Exp and course are read before leave, so the result screen can show the values
				// from before training ended.
				int old = sam.Exp;
				eTraining oldid = sam.Training;
				// Characters with no course assigned, or whose course time is not over yet, are
				// skipped, so only characters done with their training are passed to leave().
				if( !ParamManager.Training.check( sam ) ){ continue; }
				yield return cGameManager.StartCoroutine( ParamManager.Training.leave( sam ) );
				// A samurai is recorded only when leave reports success; failed ones appear in
				// none of the four lists.
				if( ParamManager.Training.Result )
				{
					m_TrainingOver.Add( sam );
					// A null bonus is still added so the four lists stay index-aligned; for
					// example, two finished samurai with bonuses [item, null] give m_HaveBonus
					// true.
					m_TrainingBonus.Add( ParamManager.Training.ItemBonus );
					m_TrainingOldExp.Add( old );
					m_TrainingId.Add( oldid );
					if( ParamManager.Training.ItemBonus != null )
					{
						m_HaveBonus = true;
					}
				}
			}
			yield return null;
		}
		
		public IEnumerator ExecTop()
		{
			m_UICommon.Show(0);
			m_UITop.Show(0);
			m_UIMascot.Show(0);
			
			m_UITop.SetUp();
			
			// Any pending notice is played before top-menu input is read.
			if( GameManager.Notice.Check() )
			{
				yield return cGameManager.StartCoroutine( GameManager.Notice.Execute() );
			}
			
			while( IsDestroy == false )
			{
				// The course press is checked before Return, so if both happen in the same frame,
				// the course wins.
				m_train = m_UITop.PressTrainingCourse();
				if( m_train != eTraining.eNone )
				{
					m_Phase = eHomeTrainingPhase.Status;
					break;
				}
				if( m_UICommon.PressReturn() )
				{
					m_Phase = eHomeTrainingPhase.Return;
					break;
				}
				yield return null;
			}
			m_UITop.Hide(0);
		}

		public IEnumerator ExecStatus()
		{
			m_UIStatus.Show(0);
			m_UIMascot.Show(0);
			
			// The status list for m_train is rebuilt unless the previous phase kept it; one frame
			// passes before show, info and reposition.
			if( m_NoCreate == false )
			{
				yield return cGameManager.StartCoroutine( m_UIStatus.CreateItem( m_train ) );
				yield return null;
				m_UIStatus.Show(0);
				m_UIStatus.SetInfo();
				m_UIStatus.RepositionItem();
			}
			m_NoCreate = false;
			
			// -1 from PressItem means no cell was tapped this frame.
			int select = -1;
			while( IsDestroy == false )
			{
				select = m_UIStatus.PressItem();
				if( select != -1 )
				{
					eHomeTrainingStatusMode mode = m_UIStatus.GetCellItemMode(select);
					// Taps on Contain or Lock cells are ignored and polling continues; any other
					// mode ends the loop, and Empty moves to CharaSelect.
					switch( mode )
					{
						case eHomeTrainingStatusMode.Empty:		m_Phase = eHomeTrainingPhase.CharaSelect;	break;
						case eHomeTrainingStatusMode.Contain:	break;
						case eHomeTrainingStatusMode.Lock:		break;
					}
					if( mode != eHomeTrainingStatusMode.Lock && mode != eHomeTrainingStatusMode.Contain ){ break; }
				}
				else
				{
					if( m_UICommon.PressReturn() )
					{
						m_Phase = eHomeTrainingPhase.Top;
						break;
					}
				}
				yield return null;
			}
			// The list is reset only when going back to Top, so picking a course again rebuilds
			// it.
			if( m_Phase == eHomeTrainingPhase.Top )
			{
				m_UIStatus.Init();
			}
			m_UIMascot.Hide(0);
			m_UIStatus.Hide(0);
		}
		
		public IEnumerator ExecCharaSelect()
		{
			m_UICharaSelect.Show(0);
            // Coming back from the detail screen or a No on the confirm dialog sets m_NoCreate,
            // which keeps the existing selection list.
            if (m_NoCreate == false)
            {
                yield return cGameManager.StartCoroutine(m_UICharaSelect.CreateItem(m_train));
                yield return null;

                m_UICharaSelect.Show(0);
                m_UICharaSelect.RepositionItem();
            }
			m_NoCreate = false;
			
			while( IsDestroy == false )
			{
				// The returned index is used directly on the player's SamuraiList, so the view's
				// index must match that list's order.
				int select = m_UICharaSelect.LongPressSamurai();
				if( select != -1 )
				{
					List<cSamurai> SamuraiList = GameManager.ParamManager.Player.SamuraiList;
					m_DetailSelect = SamuraiList[select];
					m_Phase = eHomeTrainingPhase.SamuraiDetail;
					break;
				}
				else if( m_UICharaSelect.PressSort() )
				{
					// The sort is changed and then the items are repositioned, so the new order
					// shows at once.
					m_UICharaSelect.ChangeSort();
					m_UICharaSelect.RepositionItem();
				}
				else if( m_UICharaSelect.PressDecide() )
				{
					m_Select = m_UICharaSelect.GetSelectSamurai();
					m_Phase = eHomeTrainingPhase.SelectConfirm;
					break;
				}
				else if( m_UICommon.PressReturn() )
				{
					m_Phase = eHomeTrainingPhase.Status;
					break;
				}
				yield return null;
			}
			// Going back to Status clears and hides this view and keeps the status list as it is;
			// the other exits leave the view shown for the next phase.
			if( m_Phase == eHomeTrainingPhase.Status )
			{
				m_NoCreate = true;
				m_UICharaSelect.Init();
				m_UICharaSelect.Hide(0);
				
			}
		}

		public IEnumerator ExecSelectConfirm()
		{
			m_UIConfirmDlg.Show(0);
			
			// The confirm dialog is rebuilt each time from the current selection and course.
			yield return cGameManager.StartCoroutine( m_UIConfirmDlg.CreateItem( m_Select, m_train ) );
			
			yield return null;
			m_UIConfirmDlg.Show(0);
			m_UIConfirmDlg.RepositionItem();
						
			while( IsDestroy == false )
			{
				if( m_UIConfirmDlg.PressYes() )
				{				
					// enter() registers the selected samurai on the course; on success the money
					// display is refreshed. Either answer path to Status continues from here.
					yield return cGameManager.StartCoroutine( m_Training.enter( m_train, m_Select ) );
					m_Success = m_Training.Result;
					if( m_Success )
					{
						m_UICommon.UpdateShowMoney();
					}
					m_Phase = eHomeTrainingPhase.Status;
					break;
				}
				else if (m_UIConfirmDlg.PressNo())
                {
                    m_Phase = eHomeTrainingPhase.CharaSelect;
                    break;
                }
                yield return null;
            }
            m_UIConfirmDlg.Init();
            m_UIConfirmDlg.Hide(0.0f);
            // After an entry attempt, the select view is cleared and the status view is reset;
            // m_NoCreate stays false, so ExecStatus rebuilds its list with the new entries.
            if (m_Phase == eHomeTrainingPhase.Status)
            {
                m_UICharaSelect.Init();
                m_UICharaSelect.Hide(0.0f);
                m_UIStatus.Show(0.0f);
                m_UIStatus.Init();
                m_UIStatus.Hide(0.0f);
            }
            // No returns to character select with its items and selection kept.
            if (m_Phase == eHomeTrainingPhase.CharaSelect)
            {
                m_NoCreate = true;
            }
		}

		IEnumerator ExecSamuraiDetail(){
			// The screen fades out and the training views are hidden before the shared detail
			// screen runs, which is called with BG true and no third argument.
			GenericUI.FadeOut(0.0f);		
			while(GenericUI.IsFadePlaying){
				yield return null;
			}
            m_UICharaSelect.Hide(0.0f);
            m_UITraining.Hide(0.0f);
            m_UICommon.Hide(0.0f);
            while (IsLastHideWait())
            {
                yield return null;
            }
			bool BG = true;
			yield return cGameManager.StartCoroutine(cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetail(m_DetailSelect,this,null,BG));		        			
			m_UICharaSelect.Show(0.0f);
            m_UITraining.Show(0.0f);
            m_UICommon.Show(0.0f);
			
			GenericUI.FadeIn(0.0f);		
			// The flow returns to character select without rebuilding it; the fade-in is not
			// awaited.
			m_NoCreate = true;
            m_Phase = eHomeTrainingPhase.CharaSelect;
		}

		/// <summary>
		/// Both answers return to Status: Yes lets the status list be rebuilt, while No keeps the
		/// existing one.
		/// </summary>
		public IEnumerator ExecCancelConfirm()
		{
			m_UICancelDlg.Show(0);
			while( IsDestroy == false )
			{
				if( m_UICancelDlg.PressYes() )
				{
					m_Phase = eHomeTrainingPhase.Status;
					break;
				}
				if( m_UICancelDlg.PressNo() )
				{
					m_Phase = eHomeTrainingPhase.Status;
					m_NoCreate = true;
					break;
				}
				yield return null;
			}
			m_UICancelDlg.Hide(0);
		}
		
		IEnumerator PlayBGM()
		{
			// The cue sheet must be loaded before PlayBGM; StopBGM releases the same sheet name.
			yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( "BGM_0008", false ) );
			SoundManager.PlayBGM( "BGM_0008", true, string.Empty, string.Empty );
		}
		
		IEnumerator StopBGM()
		{
			SoundManager.StopBGMReserved();
			SoundManager.ReleaseCueSheet( "BGM_0008" );
			yield break;
		}

		/// <summary>
		/// Stores both ids, and a nonzero questID makes Exec pass them to HomeQuestSelect.
		/// </summary>
		private void setNextQuestID( ushort questID, int stageQuestID )
		{
		    this.nextQuestID = questID;
		    this.nextStageQuestID = stageQuestID;
		}
	}

}
