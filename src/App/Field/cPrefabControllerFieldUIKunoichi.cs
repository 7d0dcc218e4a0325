/*
 * Runs a modal panel listing the deck kunoichi's commands and field skills, with a shared detail
 * popup for the last button pressed. create loads the icons, the detail popup and the panel
 * prefab, then waits for initialization before parenting the icons into their grids. execute fills
 * the buttons and loops once per frame until cancelled. Update is the input side: it records the
 * pressed command or skill index and the cancel flags, and execute reads those fields on its next
 * frame. Skill indices are shifted by HOME_SKILL_MAX, so skill button i stands for skill i + 3.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Field
{
	public class cPrefabControllerFieldUIKunoichi : aPrefabController
	{
		private const int FIELD_SKILL_MAX = 6;	// フィールド用スキル数
		/// <summary>
		/// Skill numbers below this are not shown here; SetSkill and Update shift the field skill
		/// buttons by this amount.
		/// </summary>
		private const int HOME_SKILL_MAX = 3;	// リアルパラメータ用スキル数。
		
		struct sCommand
		{
			public GameObject                 Object;      // オブジェクト
			public GameObject                 Icon;        // アイコンのプレハブ
			public cMbUIControlButton        Button;      // ボタン
			public int                          detail_index;
		};

		struct sSkill
		{
			public GameObject                 Object;      // オブジェクト
			public UISprite                   Sprite;
			public cMbUIControlButton        Button;      // ボタン
			public int                          detail_index;
		};

		UIGrid m_SkillGrid;
		UIGrid m_CommandGrid;
		cPrefabControllerCommonUICommandSkillButton[]	m_UICommandIcon;
		cPrefabControllerCommonUICommandSkillButton[]	m_UISkillIcon;
	
		cKunoichi	m_Kunoichi;
			
		// 表示用要素
		UILabel m_Name;
		UISprite m_ElementIcon;

		//MP
		UILabel m_CP;

		cMbUIControlButton m_CloseButton;
		cMbUIControlButton m_BackFilterButton;
		cMbUIControlButton m_PopUpCancelButton;
  		bool m_PressPopUpCancel = false;
		
		cPrefabControllerFieldUIKunoichiDetail m_Detail;
		
		/// <summary>
		/// Index of the command pressed this frame, or -1; Update rewrites it each time it gets
		/// past its guards.
		/// </summary>
		int m_CommandIndex;
		/// <summary>
		/// Skill index pressed this frame, already shifted by HOME_SKILL_MAX, or -1.
		/// </summary>
		int m_SkillIndex;
		
		bool m_Cancel = false;
		
		public cPrefabControllerFieldUIKunoichi( aSceneController parentScene ) : base( parentScene )
		{
            // The kunoichi is read once here, so button counts and labels follow the deck as it
            // was at construction.
            m_Kunoichi = GameManager.ParamManager.Player.Deck.Kunoichi;
		}
		
		public System.Collections.IEnumerator create()
		{
			// リソースマネージャを取得し、
			cResourceManager rm = ParentScene.ResourceManager;

			cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader( cCommandSkillButtonPreloader.eMode.All );
			preloader.StartLoad( rm );

			// 準備完了まで待ち合わせます.
			{
				while(true) {
					if(preloader.IsLoading == false){
						break;
					}
					yield return null;
				}
			}

			System.Collections.ArrayList corList = new System.Collections.ArrayList();
			
			int command_num = m_Kunoichi.getCommandNum();

			m_UICommandIcon = new cPrefabControllerCommonUICommandSkillButton[ command_num ];
			// Array sizes come from the kunoichi, so there is one button per command or field
			// skill. The creation coroutines go to cCoroutine.Pool with corList and are driven by
			// the cCoroutine.Run loop further down.
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( ParentScene, m_UICommandIcon, true, 0.65f, eLayer.UI ), corList );
			
			int field_skill_num = m_Kunoichi.getFieldSkillNum();

			m_UISkillIcon = new cPrefabControllerCommonUICommandSkillButton[ field_skill_num ];
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( ParentScene, m_UISkillIcon, false, -1.0f, eLayer.UI ), corList );
			
			m_Detail = new cPrefabControllerFieldUIKunoichiDetail( ParentScene );
			cCoroutine.Pool( m_Detail.create(), corList );

			// UIUsageCount ロード
			cAssetBundle ab = rm.Load("UI/Field/UIKunoichi", false);
        
			{
				while(true) {
					if(ab.IsLoading == false){
						break;
					}
					yield return null;
				}
			}
		
			// リソースマネージャを取得し、UIObjectのプレハブを生成します.
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
	
			ab.Unload(false);
			
			{
				while(true)
				{
					// Continues until cCoroutine.Run reports that the pooled coroutines for the
					// icons and the detail popup are done.
					if(cCoroutine.Run(corList, 50) == false)
					{
						break;
					}
					yield return null;
				}
			}

            preloader.Release();

			// 初期化終了まで待ち合わせます.
			{
				// The grids are fetched in Awake; waiting for IsInitialize keeps the loops below
				// from using them before then.
				while(true) {
					if(IsInitialize == true){
						break;
					}
					yield return null;
				}
			}
			
			for( int i = 0; i < m_UICommandIcon.Length; i++ )
			{
				AddChildPrefabController( m_UICommandIcon[i] );
				m_UICommandIcon[i].Object.transform.parent = m_CommandGrid.transform;
			}
			m_CommandGrid.enabled = true;

			for( int i = 0; i < m_UISkillIcon.Length; i++ )
			{
				AddChildPrefabController( m_UISkillIcon[i] );
				m_UISkillIcon[i].Object.transform.parent = m_SkillGrid.transform;
			}
			m_SkillGrid.enabled = true;
			
			// Places the detail popup's object under this panel's root object.
			m_Detail.setRootObject( Object, false, true );
		}
		
		public  System.Collections.IEnumerator execute()
		{
			// Last command and skill whose detail is shown, or -1; pressing the same button again
			// closes the popup.
			int currentcommand = -1;
			int currentskill = -1;
			
			//　コマンドデータ登録
			SetActionCommand();
			SetSkill();
			updateCommandPosition();
			
			Show();
			
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );

			yield return null;
			
			// Command icons are shown one frame after the panel itself.
			for(int i=0;i<m_UICommandIcon.Length;i++){
				m_UICommandIcon[i].Show();
			}
			
			
			
			while( true ){	
				yield return null;
				
				// Cancel comes from the close button, the back filter, the popup's own cancel
				// button, the back button or the popup cancel button.
				bool is_cancel = ( m_Cancel == true )
								|| ( BackButton == true )
								|| ( m_PressPopUpCancel == true );
				if( is_cancel == true )
				{
					// A cancel first closes an open popup and keeps the panel open; only a cancel
					// with no popup showing ends the loop.
					if( m_Detail.IsShow == true )
					{
						m_Detail.Hide();

				        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
				        m_PopUpCancelButton.Reset();

						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
						
						currentcommand = currentskill = -1;
					}
					else
					{
						break;
					}
				}

				// Commands are checked before skills, matching Update, which records at most one
				// press per frame.
				if( m_CommandIndex >= 0 )
				{
					if( currentcommand == m_CommandIndex )
					{
						m_Detail.Hide();

				        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
				        m_PopUpCancelButton.Reset();

						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );

						currentcommand = -1;
					}
					else
					{
						if( m_Detail.IsShow == false )
						{
							m_Detail.Show();

					        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, true);

							SoundManager.PlaySE( "se002" );
						}
						
						currentcommand = m_CommandIndex;
						currentskill = -1;
						
						// The popup is placed from the first command icon's position, and
						// setCommand adds the index step for the arrow.
						Vector3 command_pos = m_UICommandIcon[0].Object.transform.localPosition;
						m_Detail.setCommand( m_Kunoichi, m_CommandIndex, command_pos );
				
					}
				}
				else if( m_SkillIndex >= 0 )
				{
					if( currentskill == m_SkillIndex )
					{
						m_Detail.Hide();

				        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, false);
				        m_PopUpCancelButton.Reset();

						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );

						currentskill = -1;
					}
					else
					{
						if( m_Detail.IsShow == false )
						{
							m_Detail.Show();

					        CSTransform.SetSafeActive(m_PopUpCancelButton.gameObject, true);

							SoundManager.PlaySE( "se002" );
						}
						
						currentcommand = -1;
						currentskill = m_SkillIndex;

						if( m_SkillIndex >= 0 )
						{
							// Undoes the HOME_SKILL_MAX shift to get the button position: skill
							// index 5 gives detail_index 2, which getSkillButtonOffset maps to -75
							// and setSkill uses for the arrow x.
							int detail_index = m_SkillIndex - HOME_SKILL_MAX;
							int y = getSkillButtonOffset( detail_index );
							Vector3 skill_pos = m_UISkillIcon[0].Object.transform.localPosition;
							m_Detail.setSkill( m_Kunoichi, m_SkillIndex, y, detail_index, skill_pos );
						}
					}
				}
			}
			
			Hide();

			SoundManager.PlaySE( ePermanentlySE.se003_Cancel );

			//Hide対象以下の子コントローラまでが完全に下がりきるまで待つ
			while(IsPlaying == true) {
				yield return null;
			}
		}
		
		public override void Awake()
		{
			m_childHideOff = true;
			
         	cMbUIControlIndexer indexer = Object.GetComponent< cMbUIControlIndexer >();
         	
            m_Name = indexer.getComponent< UILabel >( "Name" );
            m_ElementIcon = indexer.getComponent< UISprite >( "ElementIcon" );
            m_CP = indexer.getComponent< UILabel >( "CP" );

            m_Name.text = m_Kunoichi.Name;

			string element_icon_name = Utility.getElementIconName( m_Kunoichi.Element );
            m_ElementIcon.spriteName = element_icon_name;

			m_CP.text = string.Format( Text.Get("FieldKunoichiDetailCP") , m_Kunoichi.MP, m_Kunoichi.MPMax );

            m_CloseButton = indexer.getComponent< cMbUIControlButton >( "CloseButton" );

            m_BackFilterButton = indexer.getComponent< cMbUIControlButton >( "BackFilter" );

            m_SkillGrid = indexer.getComponent< UIGrid >( "SkillGrid" );
            m_CommandGrid = indexer.getComponent< UIGrid >( "CommandGrid" );
            m_PopUpCancelButton = indexer.getComponent<cMbUIControlButton>("PopUpCancelButton");
			
			// 初期化完了を通知します.
			ShowInit();
		}	
		
		///@brief	コマンドデータ登録
		public void SetActionCommand()
		{
			for( int i = 0; i < m_UICommandIcon.Length; ++i )						
			{
				// Button i is bound to command i of the kunoichi.
				m_UICommandIcon[i].SetCommandData(m_Kunoichi,i,false,false,true,true);
			}
		}

		///@brief	奥義データ登録
		public void SetSkill()
		{
			// Field skill buttons start at skill index HOME_SKILL_MAX, so button 0 shows skill 3.
			int skill_index = HOME_SKILL_MAX;
			for( int i = 0; i < m_UISkillIcon.Length; ++i, ++skill_index )						
			{
				m_UISkillIcon[i].SetSkillData(m_Kunoichi, skill_index, false, true);
			}
		}
				
		private void updateCommandPosition()
		{
			for( int i = 0; i < m_UICommandIcon.Length; i++ )
			{
				float y = 0f;
				// Every command icon is set to the local origin.
				m_UICommandIcon[i].Object.transform.localPosition = new Vector3( y, 0.0f, 0.0f );
			}
		}

		public override void Start()
		{
			// 初期化終了
			InitializeEnd();
		}
		
		public override void Update()
		{	
			// 初期化が終わってなければなにもしません
			if(IsInitialize == false ){ return; }
			// 再生中もなにもしない
			if(IsPlaying == true ){ return; }
			
			// Cleared every frame. Only the first pressed command is recorded, or if none, the
			// first pressed skill, and the method then returns before reading the cancel buttons.
			m_CommandIndex = m_SkillIndex = -1;
			
			for( int i = 0; i < m_UICommandIcon.Length; i++ )
			{
				if( m_UICommandIcon[i] != null && m_UICommandIcon[i].Press == true )
				{
					m_CommandIndex = i;
					return;
				}
			}
			for( int i = 0; i < m_UISkillIcon.Length; i++ )
			{
				if( m_UISkillIcon[i] != null && m_UISkillIcon[i].Press == true )
				{
					m_SkillIndex = i + HOME_SKILL_MAX;
					return;
				}
			}
			
			// Buttons count as cancels when their state is Release; the popup's own cancel flag is
			// set in its Update.
			m_Cancel = ( m_CloseButton.State == eBtnState.Release ) || ( m_BackFilterButton.State == eBtnState.Release ) || m_Detail.Cancel;

			m_PressPopUpCancel = ( m_PopUpCancelButton.State == eBtnState.Release );
		}
		
		int getSkillButtonOffset( int index )
		{
			// Rows of three: indices 0 to 2 give -75, and indices 3 to 5 give -155.
			int offset =  (-75) - ( 80 * (index / 3) );

			return offset;
		}
	}
}
