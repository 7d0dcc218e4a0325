/*
 * A quest entry panel. SetQuest looks up the quest info and stores the difficulty, then Apply
 * fills the category and name texts, the AP cost and the play-limit display. When the quest cannot
 * be played, Apply locks the button and shows a filter. The button state is polled into a flag
 * that callers read through Press.
 */
#define USING_PREFAB_CHACHE

using UnityEngine;
using System;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
	public class cPrefabControllerHomeUIFacilityPharmacyStagePanel : aPrefabController
	{
		private cMbUIControlIndexer m_Indexer = null;
		private cMbUIControlButton m_Button = null ;
		private bool m_press = false ;

		private UILabel		m_LifeNum ;

		private int m_questID ;
		private int m_questStageID ;
		private cQuestInfomation m_QuestInfo ;
		private eQuestDifficulty m_Difficulty ;

		public cPrefabControllerHomeUIFacilityPharmacyStagePanel( aSceneController parentScene )
			: base ( parentScene )
		{
		}

		public int questID
		{
			get { return m_questID; }	
		}
		
		public int questStageID
		{
			get { return m_questStageID; }
		}

		/// <summary>
		/// 選択した難易度を取得
		/// </summary>
		public eQuestDifficulty Difficulty
		{
			get { return m_Difficulty; }
		}

		public void	SetQuest( int questID, eQuestDifficulty difficulty )
		{
			cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager ;
			cQuestTable table = gameParamManager.QuestTable ;
			
			m_QuestInfo = table.get( questID ) ;
			
			m_questStageID = questID ;
			// The given ID is kept as the stage ID, and the quest ID is found by stepping back
			// Stage-1 entries. Example: ID 105 with Stage 5 gives questID 101 and stage ID 105.
			m_questID = questID - m_QuestInfo.Stage + 1 ;

			m_Difficulty = difficulty ;
			this.Apply();
		}

		//------------------------------------------------------------------------------------------

		public void	Apply()
		{
			// Apply does nothing until SetQuest has stored quest info.
			if( m_QuestInfo == null )
			{
				return ;
			
			}

			cGameParamManager gameParamManager = cGameManager.GetInstance().ParamManager ;
			cQuestTable qt = gameParamManager.QuestTable ;

			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Category" ,
				(UILabel text)=>{
						// Scenario quests show the story number and story title through a
						// localized format; other genres show their genre text.
						if( this.m_QuestInfo.Genre == eQuestGenre.Scenario )
					{
						text.text = string.Format(Text.Get( "HomePharmacyItemGetQuest_StoryTitle" ), m_QuestInfo.Story, m_QuestInfo.StoryTitle ) ;
					}
					else
					{
						text.text = string.Format( m_QuestInfo.GenreText ) ;
					}
				}) ;

			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "Name" ,
				(UILabel text)=>{
						if( this.m_QuestInfo.Genre == eQuestGenre.Scenario )
					{
						// Only the scenario name includes the difficulty text. Other genres join
						// the part title and title, with newlines in the title turned into spaces.
						text.text = string.Format(Text.Get( "HomePharmacyItemGetQuest_Name2" ), m_QuestInfo.PartTitle, m_QuestInfo.Title, qt.getDifficultyText( this.m_Difficulty ) ) ;
					}
					else
					{
						text.text = string.Format( Text.Get( "HomePharmacyItemGetQuest_Name3" ), m_QuestInfo.PartTitle, m_QuestInfo.Title.Replace("\n"," ") ) ;
					}
				}) ;

			// The AP cost is for the chosen difficulty and goes into m_LifeNum, which Awake looks
			// up.
			int lifeNum = m_QuestInfo.getAP( m_Difficulty ) ;
			bool isPossible = m_QuestInfo.checkPlayable(
				m_Difficulty
				,true
				,eKunoichi.None
				) ;

			m_LifeNum.text = lifeNum.ToString() ;

			int count = m_QuestInfo.getEntryCount( m_Difficulty ) ;
			int limit = m_QuestInfo.getEntryLimit( m_Difficulty ) ;
			// A limit of zero or below means unlimited, so no count is shown.
			bool hasLimit = limit > 0 ;

			bool showDisableFilter = !isPossible ;
			bool showLimitCount = false ;
			bool limitOver = false ;
			bool showDisableLabel = !isPossible ;
			// Three cases follow. If the quest is playable and has a limit, the count shows in
			// black with no filter or disable label. If it is unplayable and count reaches the
			// limit, the count shows in red with the filter but without the disable label. If it
			// is unplayable below the limit, the filter and disable label show without a count.
			// Example: limit 3, count 3, unplayable gives the "QuestPlayCount" text in red.
			if( hasLimit )
			{
				if( isPossible )
				{
					showLimitCount = true ;
				}
				else if( count >= limit )
				{
					showLimitCount = true ;
					showDisableLabel = false ;
					limitOver = true ;
				}
			}
			
			cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "DisableLabel" ,
				(UILabel label)=>{
					CSTransform.SetSafeActive( label.cachedGameObject, showDisableLabel ) ;
			}) ;

			cUtility.searchIndexAndSetupComponent<UIWidget>( this.m_Indexer, "LimitContainer" ,
				(UIWidget widget)=>{
					CSTransform.SetSafeActive( widget.cachedGameObject, showLimitCount ) ;
			}) ;

			// LimitValue is written only when it is shown, so a hidden label keeps its earlier
			// text.
			if( showLimitCount )
			{
				cUtility.searchIndexAndSetupComponent<UILabel>( this.m_Indexer, "LimitValue" ,
					(UILabel label)=>{
						label.text = string.Format( Text.Get( "QuestPlayCount" ), count, limit ) ;
						label.color = limitOver ? Color.red : Color.black ;
				}) ;
			}

			// An unplayable quest puts the button in Lock mode.
			m_Button.Mode = isPossible ? eBtnInputMode.Normal : eBtnInputMode.Lock ;
			cUtility.searchIndexAndSetupComponent<UIWidget>( this.m_Indexer, "Filter" ,
				(UIWidget filter)=>{
					CSTransform.SetSafeActive( filter.gameObject, showDisableFilter ) ;
			}) ;
		}

		public bool Press()
		{
			return m_press ;
		}

		public override void Awake()
		{
			m_Indexer = this.Object.GetComponent< cMbUIControlIndexer >() ;

			m_Button = m_Indexer.getUIController< cMbUIControlButton >( "Button" ) ;
			m_LifeNum = m_Indexer.getComponent< UILabel >( "LifeNum" ) ;

			ShowInit() ;
		}

		public override void Start()
		{
			InitializeEnd() ;
		}

		//----------------------------------------
		
		public override void Update()
		{
			if( IsInitialize == false )
			{
				return ;
			}

			if( IsPlaying == true )
			{
				return ;
			}

			if( m_Button.State == eBtnState.Release )
			{
				// Set on Release and cleared on Prepare; Press reads the flag without clearing it.
				m_press = true ;
			}
			if( m_Button.State == eBtnState.Prepare )
			{
				m_press = false ;
			}
		}
	}
}
