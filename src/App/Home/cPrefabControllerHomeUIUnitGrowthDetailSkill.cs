/*
 * Drives a home-screen panel that shows a samurai's rank and grade-up bonus rows, four samurai
 * skill buttons and a rank 20 command button, and opens detail popups when those buttons are
 * pressed. Create loads the button assets and the panel prefab, then sets m_RqApply. Once the
 * panel is initialized, Update runs Apply, which fills the buttons and bonus rows from m_Samurai.
 * Update's checkButton records the latest press in m_PressButton, and the Execute coroutine,
 * started through RequestStart, consumes it to open the command popup, the skill popup or the
 * learning-condition dialog. A tap that hits no button closes all three one pass later.
 */
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIUnitGrowthDetailSkill : aPrefabController
	{
        /// <summary>
        /// BonusGradeUpSkill plus 2 gives GradeUpItemMax = 6, one per grade-up row Apply fills
        /// (grades 3, 5, 7, 9, 11 and a second grade 11 row).
        /// </summary>
        private const int BonusGradeUpSkill = 4;
        /// <summary>
        /// Five rank bonus rows, looked up in Awake as RankItem1 to RankItem5 and filled in Apply.
        /// </summary>
        private const int RankItemMax = 5;
        private const int GradeUpItemMax = BonusGradeUpSkill + 2;

        private cMbHomeGrowthDetailBonusRankItem[] m_RankItem = new cMbHomeGrowthDetailBonusRankItem[RankItemMax];
        private cMbHomeGrowthDetailBonusGradeUpItem[] m_GradeUpItem = new cMbHomeGrowthDetailBonusGradeUpItem[GradeUpItemMax];

        private cPrefabControllerCommonUICommandSkillButton m_Rank20CommandSkillIcon = null;
        /// <summary>
        /// Indexed by SamuraiSkillIcon; position i shows the skill that getSamuraiSkillRetention
        /// returns for slot i + 1.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton[] m_SamuraiSkillIcon = new cPrefabControllerCommonUICommandSkillButton[4];

        /// <summary>
        /// Positions in m_SamuraiSkillIcon; the skill slot used with getSamuraiSkillRetention and
        /// the slot-based learning-condition lookup is the position plus one, e.g. Grade9 = 1 maps
        /// to slot 2.
        /// </summary>
        private enum SamuraiSkillIcon
        {
            Grade5 = 0,
            Grade9,
            Grade11,
            Rank20,
        }
        private cGameParamManager m_PM = null;
		private Samurai.App.Common.cSamurai m_Samurai = null;

		/// <summary>
		/// Ends the Execute loop after its current pass; set by RequestExit or when the parent
		/// growth-detail scene reports an open menu.
		/// </summary>
		private bool m_RqExit = false;
		/// <summary>
		/// Defers Apply to Update, so it only runs once IsInitialize is true and IsPlaying is
		/// false.
		/// </summary>
		private bool m_RqApply = false;

		/// <summary>
		/// Passed to every popup together with the pressed button's transform.
		/// </summary>
		private const int SkillIconHeight = 60;

        private int m_CommandIndex = 0;
		/// <summary>
		/// IDs given to ParamManager.getSkillLearnConditionData for the rank 20 command button and
		/// the rank 20 samurai skill button, whose conditions are not looked up by slot.
		/// </summary>
		private const int LearnRank20CommandSkillId = 6;
		private const int LearnRank20CommandSamuraiId = 7;
        private int m_SkillIndex = 0;

        private cTapChecker m_TapChecker = null;

		/// <summary>
		/// Set when Execute sees a tap; the popups are closed on the following pass unless a button
		/// press is handled first, which clears it.
		/// </summary>
		private bool m_CloseRequest = false;

		private cPrefabControllerHomeUIUnitCommandDetailPopup m_CommandPopup = null;
		private cPrefabControllerHomeUIUnitSkillDetailPopup m_SkillPopup = null;
		private cPrefabControllerHomeUIUnitSkillLearningConditionDialog m_NotLearnSkillDialog = null;

		/// <summary>
		/// When true, Execute skips the check on the parent scene's menu.
		/// </summary>
		private bool m_IsEasy = false;
		
		public cPrefabControllerHomeUIUnitGrowthDetailSkill( aSceneController parentScene, bool isEasy = false ) : base( parentScene ) 
		{
			m_IsEasy = isEasy;
			m_TapChecker = new cTapChecker();
		}

		public override void Awake()
		{
			m_PM = cGameManager.GetInstance().ParamManager;
			cMbUIControlIndexer mbIndexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// Child names are built from the 1-based position, so index 0 reads RankItem1 and
			// GradeItem1.
			for(int i=0;i<m_RankItem.Length;i++)  m_RankItem[i]  = mbIndexer.getComponent<cMbHomeGrowthDetailBonusRankItem>(string.Format("RankItem{0}",i+1));
			for(int i=0;i<m_GradeUpItem.Length;i++)  m_GradeUpItem[i] = mbIndexer.getComponent<cMbHomeGrowthDetailBonusGradeUpItem>(string.Format("GradeItem{0}",i+1));
            
			// Both labels use the same text format, filled with the grade 3 and grade 7 bonus
			// values.
			mbIndexer.getComponent<UILabel>("Gradeup3BonusCp").text = string.Format(Text.Get("PowerUpBonusGrade1"),ParamManager.ConstantsSamuraiLevelupData.GradeUp3BonusCp);
			mbIndexer.getComponent<UILabel>("Gradeup7BonusCp").text = string.Format(Text.Get("PowerUpBonusGrade1"),ParamManager.ConstantsSamuraiLevelupData.GradeUp7BonusCp);

			ShowInit();
		}

		public override void Start()
		{
			this.InitializeEnd();	
		}


		public override void Update()
		{
			// Nothing is applied or polled until initialization finishes, nor while IsPlaying is
			// true.
			if( !this.IsInitialize )
			{
				return; 
			}

            if (this.IsPlaying)
			{
				return;
			}

			// Apply runs before checkButton, so a pending samurai change is shown in the same
			// frame a press is read.
			if( m_RqApply ) 
			{
				m_RqApply = false;
				Apply();
			}
			checkButton();
		}
        private cPrefabControllerCommonUICommandSkillButton m_PressButton;
        private int m_PressIndex;
        /// <summary>
        /// Only records a press; m_PressButton stays set until Execute handles it and resets it to
        /// null. A pressed samurai skill button overrides the command button because the loop runs
        /// second, and the first pressed one in array order is kept.
        /// </summary>
        private void checkButton()
        {
            if (m_Rank20CommandSkillIcon.Press)
            {
                m_PressButton = m_Rank20CommandSkillIcon;
                // Index 0 marks the command button; samurai skill buttons use j + 1, their 1-based
                // skill slot.
                m_PressIndex = 0;
            }
            for (int j = 0; j < m_SamuraiSkillIcon.Length; j++)
            {
                if (m_SamuraiSkillIcon[j].Press)
                {
                    m_PressButton = m_SamuraiSkillIcon[j];
                    m_PressIndex = j + 1;
                    break;
                }
            }


        }
		
		/// <summary>
		/// Waits for the preloader to finish loading all button assets before creating the buttons,
		/// then creates both button sets and loads the panel bundle as one pooled batch.
		/// </summary>
		public IEnumerator Create( cSamurai sam, eLayer itemlayer )
		{
			this.m_Samurai = sam;
			cResourceManager rm = this.ParentScene.ResourceManager;

            cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.All);	// 全部ダウンロード
			preloader.StartLoad(rm);
			while( preloader.IsLoading )
			{
				yield return null;
			}

			ArrayList corList = new ArrayList();

			m_Rank20CommandSkillIcon = new cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
			cCoroutine.Pool(m_Rank20CommandSkillIcon.Create( true, itemlayer ), corList, false);

			cCoroutine.Pool(cPrefabControllerCommonUICommandSkillButton.createArray(this.ParentScene, m_SamuraiSkillIcon, false, -1.0f, itemlayer), corList, false);

			cAssetBundle ab = null;

			ab = rm.Load ("UI/Home/UIUnitGrowthDetailSkill", false );
			cCoroutine.Pool( cCoroutine.IsLoading( ab, false ), corList, false );

			// Steps all pooled coroutines once per frame until cCoroutine.Run reports the batch
			// finished.
			while( cCoroutine.Run( corList, 50 ) ) 
			{ 
				yield return null;
			}
			
			// The prefab is instantiated only after the bundle and both button sets are ready;
			// afterwards the bundle is unloaded with false and the preloader released.
			rm.InstantiatePrefabUI (ab.Object, this, itemlayer, string.Empty);
			
			ab.Unload (false);

            preloader.Release();

			// The data is shown on Update's next eligible pass, not here.
			m_RqApply = true;
		}

		/// <summary>
		/// Same effect as SetSamurai: the new samurai appears once Update next runs Apply.
		/// </summary>
		public void SetupSamurai( cSamurai sam)
		{
            m_Samurai = sam;
			m_RqApply = true;
		}

		private void ReleaseObject()
		{
			// The popups are created lazily in Execute, so any of them may still be null.
			if( m_CommandPopup != null ) m_CommandPopup.Destroy(true);
			if( m_SkillPopup != null ) m_SkillPopup.Destroy(true);
			if( m_NotLearnSkillDialog != null ) m_NotLearnSkillDialog.Destroy(true);
		}

		public override void OnDestroy ()
		{
			ReleaseObject();
		}

		
		private bool m_IsExec = false;

		/// <summary>
		/// Each pass updates the tap checker, handles at most one recorded press and yields one
		/// frame. Popups are created on first use, and the coroutine waits for their initialization
		/// before calling into them.
		/// </summary>
		public IEnumerator Execute( )
		{
			m_IsExec = true;
			this.m_RqExit = false;

			while( this.IsInitialize == false ) 
			{
				yield return null;
			}
			
			foreach (cPrefabControllerCommonUICommandSkillButton icon in m_SamuraiSkillIcon)
			{
                icon.Show(0.0f);
            }
			m_Rank20CommandSkillIcon.Show(0.0f);
			Show(0.0f);
			// The command button is active only with a rank 20 command action; the rank 20 samurai
			// skill button is active with a rank 20 samurai skill or whenever the command button
			// is hidden. So with neither, the empty samurai button stays visible; with only a
			// command action, it is hidden.
			CSTransform.SetSafeActive( m_Rank20CommandSkillIcon.Object,( m_Samurai.Data.Rank20CommandAction != eCommandAction.None ));
			CSTransform.SetSafeActive(m_SamuraiSkillIcon[(int)SamuraiSkillIcon.Rank20].Object,
			(m_Samurai.Data.Rank20SamuraiSkill != eSamuraiSkill.None|| !m_Rank20CommandSkillIcon.Object.activeSelf));
			
			while( this.m_RqExit == false )
			{
				// スキル詳細メニューが開いていたら戻る
				if( !m_IsEasy )
				{
					cSceneControllerHomeUnitGrowthDetail GrowthParent = this.ParentScene as cSceneControllerHomeUnitGrowthDetail;
					if( GrowthParent != null && GrowthParent.CheckMenu() )
					{
						m_RqExit = true;
					}
				}
                m_TapChecker.Update();
                eSamuraiSkill samurai_skill = eSamuraiSkill.None;

                if (m_PressButton != null)
                {
                    bool isCommand = false;
                    cSkillLearnConditionData learn = null;
                    if (m_PressButton == m_Rank20CommandSkillIcon)
                    {
                        isCommand = true;
                        learn = GetSkillLearnConditionId(eBattleSkillType.SamuraiSkill, LearnRank20CommandSkillId);
                        var command_skill = eCommandAction.None;
                        // Below SamuraiSkillPowerUpRank the command counts as unavailable, so when
                        // a learning condition exists the press goes to the condition dialog
                        // instead.
                        if (m_Samurai.SamuraiPartsLevel >= cSamurai.SamuraiSkillPowerUpRank)
                        {
                            command_skill = m_Samurai.Data.Rank20CommandAction;
                        }
                        // Clearing learn at the end of this branch keeps the condition dialog from
                        // also opening.
                        if (learn == null || command_skill != eCommandAction.None)
                        {
                            if (m_CommandPopup == null)
                            {
                                m_CommandPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(this.ParentScene);
                                yield return m_CommandPopup.Create(eLayer.UI_Over);
                                while (!m_CommandPopup.IsInitialize)
                                {
                                    yield return null;
                                }
                            }

                            // When checkEnableOpen returns false and the command popup was marked
                            // open, the press closes it instead of opening.
                            if (m_CommandPopup.checkEnableOpen(0))
                            {
                                SoundManager.PlaySE("se002");
                                CloseSkillPopup();
                                CloseNotLearnSkillPopup();
                                cCommandActionData data = m_PM.getCommandActionData(command_skill);
                                m_CommandPopup.SetCommand(m_Samurai, data, 3, 0, true, m_PressButton.Object.transform, SkillIconHeight);
                                m_IsOpenCommand = true;
                            }
                            else if (m_IsOpenCommand)
                            {
                                CloseCommandPopup();
                            }

                            learn = null;
                        }

                    }
                    else
                    {
                        // skill is what the skill popup displays; samurai_skill decides between
                        // the popup and the condition dialog.
                        eSamuraiSkill skill = m_Samurai.getSamuraiSkillRetention(m_PressIndex, true);

                        if (m_PressButton == m_SamuraiSkillIcon[(int)SamuraiSkillIcon.Rank20])
                        {
                            learn = GetSkillLearnConditionId(eBattleSkillType.SamuraiSkill, LearnRank20CommandSamuraiId);
                            if (m_Samurai.SamuraiPartsLevel >= cSamurai.SamuraiSkillPowerUpRank)
                            {
                                samurai_skill = m_Samurai.Data.Rank20SamuraiSkill;
                            }
                        }
                        else
                        {
                            // Finds the condition by skill type and 1-based slot, e.g. the Grade9
                            // button looks up slot 2.
                            learn = GetSkillLearnCondition(eBattleSkillType.SamuraiSkill, m_PressIndex);//スキルラーニング条件取得
                            samurai_skill = m_Samurai.getSamuraiSkillRetention(m_PressIndex, false);
                        }
                        
                        if (learn == null || samurai_skill != eSamuraiSkill.None)
                        {

                            if (m_SkillPopup == null)
                            {
                                m_SkillPopup = new cPrefabControllerHomeUIUnitSkillDetailPopup(this.ParentScene);
                                yield return m_SkillPopup.Create(eLayer.UI_Over);
                                while (!m_SkillPopup.IsInitialize)
                                {
                                    yield return null;
                                }
                            }

                            // As with the command popup, a refused open closes the skill popup if
                            // this panel had opened it.
                            if (m_SkillPopup.checkEnableOpen(m_PressIndex))
                            {
                                SoundManager.PlaySE("se002");
                                CloseCommandPopup();

                                CloseNotLearnSkillPopup();
								m_SkillPopup.SetSkill(ParamManager.getSamuraiSkillData(skill), m_PressIndex, m_PressButton.Object.transform, SkillIconHeight);
                                m_IsOpenSkill = true;
                            }
                            else if (m_IsOpenSkill)
                            {
                                CloseSkillPopup();
                            }
                            learn = null;
						}
						else
						{
							// For the dialog, the skill shown ignores the rank check, e.g. a rank
							// 20 skill below SamuraiSkillPowerUpRank still appears together with
							// its condition.
							if (m_PressButton == m_SamuraiSkillIcon[(int)SamuraiSkillIcon.Rank20])
							{
								samurai_skill = m_Samurai.Data.Rank20SamuraiSkill;
							}
							else
							{
								samurai_skill = m_Samurai.getSamuraiSkillRetention(m_PressIndex, true);
							}
						}
					}

					// Reached only when a learning condition exists and the pressed skill or
					// command is unavailable.
					if (learn != null)
					{
						if (m_NotLearnSkillDialog == null)
						{
							m_NotLearnSkillDialog = new cPrefabControllerHomeUIUnitSkillLearningConditionDialog(this.ParentScene);
							yield return m_NotLearnSkillDialog.Create(eLayer.UI_Over);
							while (!m_NotLearnSkillDialog.IsInitialize)
							{
								yield return null;
							}
						}

						if (m_NotLearnSkillDialog.checkEnableOpen(m_PressIndex))
						{
							SoundManager.PlaySE("se002");
							CloseSkillPopup();
							CloseCommandPopup();
							m_IsOpenNotLearnSkill = true;

							if (isCommand)
							{

								// A command press always shows the samurai's rank 20 command
								// action in the dialog.
								cCommandActionData data = m_PM.getCommandActionData(m_Samurai.Data.Rank20CommandAction);
								m_NotLearnSkillDialog.SetCommandSkill(m_Samurai, data, -1, m_PressIndex, learn.ID, m_PressButton.Object.transform, SkillIconHeight, true);
							}
							else
							{
								m_NotLearnSkillDialog.SetSamuraiSkill(m_Samurai, ParamManager.getSamuraiSkillData(samurai_skill), m_PressIndex, learn.ID, m_PressButton.Object.transform, SkillIconHeight);
							}
						}
						else if (m_IsOpenNotLearnSkill)
						{
							CloseNotLearnSkillPopup();
						}
					}
					// Clearing the press, the tap checker and m_CloseRequest together keeps the
					// tap that pressed the button from closing the popup just opened.
					m_PressButton = null;
					m_TapChecker.Clear();
					m_CloseRequest = false;
				}
                else if (m_CloseRequest)
                {
                    ClosePopup();
                    m_TapChecker.Clear();
                    m_CloseRequest = false;
                }
                else if (m_TapChecker.Tap)
                {
                    m_CloseRequest = true;
                }

                yield return null;
			}
			
			// Lets RequestStart launch Execute again.
			m_IsExec = false;
		}
		
		/// <summary>
		/// Track which popup this panel opened, so a press whose open is refused can close it.
		/// </summary>
		bool m_IsOpenCommand = false;
		bool m_IsOpenSkill = false;
		bool m_IsOpenNotLearnSkill = false;

		/// <summary>
		/// The flag is cleared even when the popup does not exist or is hidden; the close sound
		/// plays only when asked and the popup is showing.
		/// </summary>
		private void CloseCommandPopup(bool se = false)
		{
			if( m_CommandPopup != null )
			{
				if( m_CommandPopup.IsShow )
				{
					if( se ) SoundManager.PlaySE("se003");
					m_CommandPopup.Close();
				}
			}
			m_IsOpenCommand = false;
		}

		private void CloseSkillPopup(bool se = false)
		{
			if( m_SkillPopup != null)
			{
				if( m_SkillPopup.IsShow )
				{
					if( se ) SoundManager.PlaySE("se003");
					m_SkillPopup.Close();
				}
			}
			m_IsOpenSkill = false;
		}

		private void CloseNotLearnSkillPopup(bool se = false)
		{
			if( m_NotLearnSkillDialog != null)
			{
				if( m_NotLearnSkillDialog.IsShow )
				{
					if( se ) SoundManager.PlaySE("se003");
					m_NotLearnSkillDialog.Close();
				}
			}
			m_IsOpenNotLearnSkill = false;
		}

		/// <summary>
		/// Passes true so each popup that is actually showing plays the close sound.
		/// </summary>
		public void ClosePopup()
		{
			CloseCommandPopup(true);
			CloseSkillPopup(true);
			CloseNotLearnSkillPopup(true);
		}
		
		public void RequestExit()
		{
			m_RqExit = true;
		}
		
		public void SetSamurai( cSamurai sam)
		{
			this.m_Samurai = sam;
			m_RqApply = true;
		}
		
		private void Apply()
		{
			// Leaves every button and row unchanged while no samurai is set.
			if( m_Samurai == null ) return;

			for (int i = 0; i < m_SamuraiSkillIcon.Length; ++i)
			{
				eSamuraiSkill skill = m_Samurai.getSamuraiSkillRetention(i + 1, true);

				if ( skill == eSamuraiSkill.None)
				{
					m_SamuraiSkillIcon[i].SetSkillEmpty();
				}
				else
				{
					// A slot with a retained skill is shown enabled only when the lookups with
					// true and false return the same skill; without one it is emptied.
					bool enable = ( m_Samurai.getSamuraiSkillRetention(i + 1, false) == skill );				

					m_SamuraiSkillIcon[i].SetSkillData( m_PM.getSamuraiSkillData(skill), enable);
				}
			}

			// iotherIcon is the button shown in the SamuraiSkillPowerUpRank bonus row: the command
			// button when a rank 20 command exists, else the rank 20 samurai skill button, emptied
			// and shown when there is neither.
			cPrefabControllerCommonUICommandSkillButton iotherIcon = null;
			if( m_Samurai.Data.Rank20CommandAction != eCommandAction.None)
			{
                // The command button is locked while the samurai's parts level is below
                // SamuraiSkillPowerUpRank.
                bool isLocked = m_Samurai.SamuraiPartsLevel < cSamurai.SamuraiSkillPowerUpRank;
            	cCommandActionData data = m_PM.getCommandActionData(m_Samurai.Data.Rank20CommandAction);
                m_Rank20CommandSkillIcon.SetCommandData(m_Samurai, data, 0, -1, false, false, false, false, isLocked );
				
				iotherIcon = m_Rank20CommandSkillIcon;
			}
			else if( m_Samurai.Data.Rank20SamuraiSkill != eSamuraiSkill.None)
			{
				iotherIcon = m_SamuraiSkillIcon[(int) SamuraiSkillIcon.Rank20];
			}
			else
			{
				iotherIcon = m_SamuraiSkillIcon[(int) SamuraiSkillIcon.Rank20];
				iotherIcon.SetSkillEmpty();
				iotherIcon.Show(0.0f);
			}
			
			// Each rank row is given its rank threshold from cSamurai; only the
			// SamuraiSkillPowerUpRank row gets a button.
			m_RankItem[0].Apply( m_Samurai, cSamurai.FirstRuneOpen1, null );
			m_RankItem[1].Apply( m_Samurai, cSamurai.IntimacyLimitOpen, null );
			m_RankItem[2].Apply( m_Samurai, cSamurai.FirstRuneOpen2, null );
			m_RankItem[3].Apply( m_Samurai, cSamurai.SamuraiSkillPowerUpRank, iotherIcon );
			m_RankItem[4].Apply( m_Samurai, cSamurai.FirstRuneOpen3, null );

			
			// Gradeup Item
			m_GradeUpItem[0].Apply( m_Samurai, 3, false, null );
			// Only grades 5, 9 and 11 carry a skill button, matching the Grade5, Grade9 and
			// Grade11 positions.
			m_GradeUpItem[1].Apply( m_Samurai, 5, false, m_SamuraiSkillIcon[(int) SamuraiSkillIcon.Grade5] );
			m_GradeUpItem[2].Apply( m_Samurai, 7, false, null );
			m_GradeUpItem[3].Apply( m_Samurai, 9, false, m_SamuraiSkillIcon[(int) SamuraiSkillIcon.Grade9] );
			m_GradeUpItem[4].Apply( m_Samurai, 11, false, m_SamuraiSkillIcon[(int) SamuraiSkillIcon.Grade11] );
			// The last row repeats grade 11 with the flag set to true and no button.
			m_GradeUpItem[5].Apply( m_Samurai, 11, true, null );
		}


		public void RequestStart()
		{
			// Ignored while Execute is already running, so only one loop consumes presses.
			if( m_IsExec ) return;
			cGameManager.StartCoroutine( this.Execute() );
		}

        // スキル習得条件の検索
        private cSkillLearnConditionData GetSkillLearnCondition(eBattleSkillType type, int index)
        {
            // Returns the first condition whose battle skill type and slot both match, or null
            // when the samurai's condition data is not enabled or nothing matches; null lets
            // Execute open a detail popup instead of the dialog.
            if (!m_Samurai.IsEnableSkillLearnConditionData()) return null;
            cSkillLearnConditionData[] datas = m_Samurai.GetSkillLearnConditionData();
            foreach (var data in datas)
            {
                if (type == data.BattleSkillType && data.Slot == index)
                {
                    return data;
                }
            }
            return null;
        }
        private cSkillLearnConditionData GetSkillLearnConditionId(eBattleSkillType type, int id)
        {
            // Fetches a fixed condition by ID, but only once the samurai's condition data is
            // enabled; otherwise null.
            if (!m_Samurai.IsEnableSkillLearnConditionData()) return null;
            return ParamManager.getSkillLearnConditionData(id);
        }
    }
}
