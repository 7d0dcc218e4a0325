/*
 * Shows a samurai's detail popup: status, weapon, rank, type icon, three skill icons, five command
 * icons and the leader skill. Tapping a skill or command icon opens a smaller command/skill popup.
 * ExecSamuraiDetailPopUp sends material samurai to the item detail view. Otherwise it can refresh
 * MP for the chosen mode, then runs create, waits for initialization, runs execute and destroys
 * the controller. create preloads button assets, builds the small popup and both icon arrays as
 * pooled coroutines, then instantiates this prefab and attaches the skill icons. Each frame Update
 * stores icon presses and button taps into fields, and execute's loop reads those fields after
 * every yield.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.UICommon;
using Samurai.UI;
using Samurai.App.Home;
using Samurai.App.Generic;

namespace Samurai.App.Common {
	/// <summary>
	/// 侍コマンドタッチ時の詳細ポップアップ.
	/// </summary>
	public class cPrefabControllerCommonUIItemInfoPopupSamurai : aPrefabController {
		/// <summary>
		/// ポップアップ表示モード.
		/// </summary>
		protected enum SendPopupStatus {
			Skill,//スキル.
			Command,//コマンド.
		}

		/// <summary>
		/// In execute, a command DetailIndex below 2 is a top-row icon: the arrow index equals the
		/// DetailIndex and DialogOffset is used. From 2 upward, 2 is subtracted and
		/// DialogOffsetBottom is used.
		/// </summary>
		protected static readonly int COMMAND_ICON_LENGTH = 2;
		protected static readonly int COM_COLLABO_ARROW_INDEX = 3;

		/// <summary>
		/// Five command icons cover samurai command slots 2 to 6. Three skill icons cover skill
		/// slots 0 to 2.
		/// </summary>
		private const int ComMax = 5;
		private const int SkillMax = 3;
		/// <summary>
		/// A press on skill icon i stores 5 + i in m_OpenCommandNum.
		/// </summary>
		private const int SKILL_ARROW_INDEX = 5;
		/// <summary>
		/// Scale passed when the command icons are created. Skill icons are created with -1.
		/// </summary>
		private const float COM_SCALE = 0.72f;

		protected cSamuraiCommand[] m_SamuraiCommand;
		private cMbUICommonSamuraiCommandList m_mbCommandList;
		protected cSamurai m_Samurai;
		private UILabel m_LeaderSkillName;
		private GameObject m_m_LeaderSkillDetailButtonObj;
		private cMbUIControlButton m_LeaderSkillDetailButton;

		protected bool m_PressLeaderSkillDetail;

		protected cPrefabControllerCommonUICommandSkillPopUp m_UICommandSkillPopUp;

		//コマンドアイコン.
		private cPrefabControllerCommonUICommandSkillButton[] m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton[ SkillMax ];
		protected cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton[ ComMax ];
					//スキルアイコンの親オブジェクトリスト.
		private GameObject[] m_SkillParent = new GameObject[  SkillMax ];

		/// <summary>
		/// -1 means no icon was pressed this frame. Values 0 to 2 are skill slots and 2 to 6 are
		/// command slots (icon index + 2). m_sendMode tells the two ranges apart.
		/// </summary>
		protected int m_OpenCommandDetail = 0;
		/// <summary>
		/// DetailIndex of the pressed command icon, or 5 + i for a pressed skill icon.
		/// </summary>
		protected int m_OpenCommandNum;

		private cMbUIControlButton m_Button;
		protected bool m_PressButton = false;
		private GameObject m_StatusWindow;
		protected SendPopupStatus m_sendMode;

		protected cMbUIControlButton m_PopUpCancelButton;
		protected bool m_PressPopUpCancel = false;
		private bool m_UpdateState = false;

		private cMbUICommonSamuraiStatus m_SamuraiStatus;
		private cMbUIControlButton m_ResistButton;
		private bool m_isHome;
		private bool m_isQuest;
		//毎回取得するのも無駄ぽい.
		private UIPanel m_BackFilterCollider;
		private cPrefabControllerCommonUISamuraiTypeIcon m_TypeIcon;
		private GameObject m_TypeIconParent;
		private cMbCommonInfoPopupSamuraiWeapon m_WeaponStatus = null;
		private cMbUICommonStatusRank m_StatusRank;
		private GameObject m_StatusObj;

		protected eLayer m_Layer;

		/// <summary>
		/// コンストラクタ.
		/// HOME画面から呼ぶには、HomeMainに作成する.
		/// HOME画面から呼ぶには、該当Sceneの親クラスを指定する.
		/// </summary>
		public cPrefabControllerCommonUIItemInfoPopupSamurai( aSceneController parentScene ) : base( parentScene )
		{
			// One entry for each command icon.
			m_SamuraiCommand = new cSamuraiCommand[ ComMax ];
		}
		//耐性ボタン.
		public bool PressResist { get { return m_ResistButton.State == eBtnState.Release; } }

		/// <summary>
		/// 侍の通常コマンド技表示.
		/// </summary>
		public void SetActionCommand( cSamurai samurai )
		{
			// Binds each command icon to the command list by position, then passes the home and
			// quest flags before the samurai's parameters.
			for( int i = 0; i < m_CommandIcon.Length; i++ ){
				m_mbCommandList.SetPrefabController( m_CommandIcon[ i ], i );
			}
			m_mbCommandList.ForHome = m_isHome;
			m_mbCommandList.ForQuest = m_isQuest;
			m_mbCommandList.SetParam( m_Samurai );

			int index = 0;
			// Scans samurai command slots 2 through 6. A command is copied only when
			// getCommandAction(i, true) is not None and equals getCommandAction(i, false). index
			// advances for every action that is not None.
			for( int i = 2; i < ComMax + 2; i++ ){
				int cnt = index;
				eCommandAction action = m_Samurai.getCommandAction( i, true );

				if( false == ( eCommandAction.None == action ) ){
					bool change = action == m_Samurai.getCommandAction( i, false );
					if( true == change ){
						m_SamuraiCommand[ cnt ] = m_Samurai.Command[ i ];
						index++;
					}else{
						index++;
					}
				}
			}
		}

		/// <summary>
		/// 生成.
		/// </summary>
		public virtual IEnumerator create( bool is_home, bool is_quest, eLayer layer = eLayer.UI, bool dispStatus = false )
		{
			m_isHome = is_home;
			m_isQuest = is_quest;
			m_Layer = layer;

			cResourceManager manager = this.ParentScene.ResourceManager;

			// The preloader stays alive until the pooled icon creations finish, and is released
			// afterwards.
			cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader( cCommandSkillButtonPreloader.eMode.All );
			preloader.StartLoad( manager );

			while( preloader.IsLoading ){
				yield return null;
			}

			// The pooled coroutines in this list are advanced by cCoroutine.Run, with 50 passed as
			// its second argument, until it returns false.
			System.Collections.ArrayList list = new System.Collections.ArrayList();

			m_UICommandSkillPopUp = new cPrefabControllerCommonUICommandSkillPopUp( this.ParentScene );
			cCoroutine.Pool( m_UICommandSkillPopUp.create( eLayer.UI ), list, false );

			m_TypeIcon = new cPrefabControllerCommonUISamuraiTypeIcon( this.ParentScene );

			// Command icons use COM_SCALE and the requested layer. Skill icons pass -1.
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_CommandIcon, true, COM_SCALE, m_Layer ), list, false );
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_SkillIcon, false, -1, m_Layer ), list, false );

			while( cCoroutine.Run( list, 50 ) ){
				yield return null;
			}
			preloader.Release();
			cAssetBundle ab = manager.Load( "UI/Common/UIItemInfoPopupSamurai", false );

			while( true == ab.IsLoading ){
				yield return null;
			}
			manager.InstantiatePrefabUI( ab.Object, this, m_Layer );
			ab.Unload( false );

			// Attached under this prefab's object, which exists only after the instantiation
			// above.
			m_UICommandSkillPopUp.setRootObject( this.Object );
			// m_TypeIconParent and m_SkillParent are filled in Awake, so these steps must follow
			// instantiation.
			yield return m_TypeIcon.Create( m_TypeIconParent );

			for( int i = 0; i < m_SkillIcon.Length; i++ ){
				m_SkillIcon[ i ].setRootObject( m_SkillParent[ i ] );
				SetSkillIconPos( m_SkillIcon[ i ] );
			}
			// The status block is shown only when dispStatus is true.
			m_StatusObj.SetSafeActive( dispStatus );
		}

		/// <summary>
		/// 解放します.
		/// </summary>
		public override void OnDestroy()
		{
			this.releaseAtlas();
			m_WeaponStatus.Release();

			// Null command icons are skipped.
			for( int i = 0; i < m_CommandIcon.Length; i++ ){
				if( null != m_CommandIcon[ i ] ){
					m_CommandIcon[ i ].Destroy( true );
				}
			}
		}

		/// <summary>
		/// アイコンをポップアップの親配下にくっつける.
		/// </summary>
		private void SetSkillIconPos( cPrefabControllerCommonUICommandSkillButton icon )
		{
			icon.Object.transform.localPosition = Vector3.zero;
			this.AddChildPrefabController( icon );
		}

		/// <summary>
		/// 指定侍の情報を表示する.
		/// </summary>
		public IEnumerator execute( cSamurai samurai )
		{
			bool loop = true;

			// -1 means the small popup is closed. Any other value is the slot the popup is
			// showing.
			int currentcommand = -1;

			while( false == this.IsInitialize ){
				yield return null;
			}

			yield return cGameManager.StartCoroutine( openSamurai( samurai ) );

			yield return cGameManager.StartCoroutine( loadAtlas() );

			m_TypeIcon.SetType( samurai );
			
			m_OpenCommandDetail = currentcommand;
			this.Show();
			SoundManager.PlaySE( ePermanentlySE.se009_DialogOpen );

			//コマンドスキルの表示フラグが効かないのでフル再生成.
			yield return null;
			for( int i = 0; i < m_CommandIcon.Length; i++ ){
				m_CommandIcon[ i ].Show();
			}
			m_TypeIcon.Show();

			while( loop ){
				yield return null;

				// Pressing the icon that is already shown closes the small popup. Pressing a
				// different icon shows the popup if it is hidden and retargets it.
				if( 0 <= m_OpenCommandDetail ){
					if( currentcommand == m_OpenCommandDetail ){
						m_UICommandSkillPopUp.Hide();
						m_PopUpCancelButton.gameObject.SetSafeActive( false );
						m_PopUpCancelButton.Reset();
						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );

						currentcommand = -1;
					}else{
						if( false == m_UICommandSkillPopUp.IsShow ){
							m_UICommandSkillPopUp.Show();
							m_PopUpCancelButton.gameObject.SetSafeActive( true );
							SoundManager.PlaySE( "se002" );
						}
						currentcommand = m_OpenCommandDetail;

						switch( m_sendMode ){
						case SendPopupStatus.Skill:
						{
							// Skill details use DialogSkillOffset (-20, 168).
							Vector2 cPos = DialogSkillOffset;
							Vector2 offset = new Vector2( cPos.x, DialogSkillOffset.y );
							m_UICommandSkillPopUp.setSkill( m_Samurai, m_OpenCommandDetail, offset );
							break;
						}
						case SendPopupStatus.Command:
							// Example: DetailIndex 1 gives arrow 1 with offset (-6, 29).
							// DetailIndex 3 gives arrow 1 with offset (-6, -70).
							bool isTop = ( m_OpenCommandNum < COMMAND_ICON_LENGTH );
							Vector2 commandOffset = isTop ? DialogOffset : DialogOffsetBottom;
							int arrowIndex = isTop ? m_OpenCommandNum : ( m_OpenCommandNum - COMMAND_ICON_LENGTH );
							m_UICommandSkillPopUp.set( m_Samurai, m_OpenCommandDetail, arrowIndex, commandOffset, true, true );
							break;
						}
					}
				}else if( m_PressLeaderSkillDetail ){
					// The dialog runs nested, so the loop waits until it closes.
					yield return cPrefabControllerHomeUIUnitLeaderSkillDialog.Execute( m_Samurai, this.ParentScene );
				}else if( PressResist ){
					yield return cPrefabControllerCommonUIResistance.ExecuteResistancePopup( this.ParentScene, m_Samurai, m_Layer );
				}else if( m_PressButton || m_PressPopUpCancel || this.BackButton ){
					if( true == m_UICommandSkillPopUp.IsShow ){
						m_UICommandSkillPopUp.Hide();
						m_PopUpCancelButton.gameObject.SetSafeActive( false );
						m_PopUpCancelButton.Reset();
						SoundManager.PlaySE( ePermanentlySE.se003_Cancel );
						currentcommand = -1;
					}else if( false == m_PressPopUpCancel ){
						loop = false;
						break;
					}
				}
			}

			this.Hide();
			SoundManager.PlaySE( ePermanentlySE.se003_Cancel );

			while( true == this.IsPlaying ){
				yield return null;
			}

			// Clears the debug callback that openSamurai registered.
			GenericUI.ClearDebugTextCallback();
		}

		/// <summary>
		/// 侍をセットします.
		/// </summary>
		public IEnumerator openSamurai( cSamurai samurai )
		{
			m_Samurai = samurai;

			// leader is passed as true, so from this call updateParam always uses the effective
			// leader-skill format.
			yield return updateParam( true, !m_Samurai.Guest, m_Samurai.Friend );
			
			yield return cGameManager.StartCoroutine( loadAtlas() );

			GenericUI.ClearDebugTextCallback();
			GenericUI.SetDebugTextCallback( DebugCallback );
		}

		/// <summary>
		/// アトラス取得.
		/// </summary>
		public IEnumerator loadAtlas()
		{
			// Yields nothing and finishes at once. releaseAtlas below does the same.
			yield break;
		}

		/// <summary>
		/// 外部データを解放します.
		/// </summary>
		public IEnumerator releaseAtlas()
		{
			yield break;
		}

		/// <summary>
		/// Awake from cPrefabController.
		/// Use this for initialization.
		/// GetComponentを行う.
		/// Unity関数は、staticだとこっちが動かないので、メンバからの呼び出しが必要.
		/// </summary>
		public override void Awake()
		{
			m_childHideOff = true;

			cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			//スキルの親オブジェクト.
			for( int i = 0; i < SkillMax; i++ ){
				// Looks up Skill1Parent, Skill2Parent and Skill3Parent.
				m_SkillParent[ i ] = indexer.getGameObject( string.Format( "Skill{0}Parent", i + 1 ) );
			}
			m_LeaderSkillName = indexer.getGameObject( "LeaderSkill/Name" ).GetComponent<UILabel>();
			m_LeaderSkillDetailButton = indexer.getComponent<cMbUIControlButton>( "GrassButton" );
			m_m_LeaderSkillDetailButtonObj = indexer.getGameObject( "GrassButtonObj" );

			m_PopUpCancelButton = indexer.getComponent<cMbUIControlButton>( "PopUpCancelButton" );
			m_Button = indexer.getGameObject( "Front" ).GetComponent<cMbUIControlButton>();

			m_mbCommandList = indexer.getComponent<cMbUICommonSamuraiCommandList>( "mbCommandList" );
			m_SamuraiStatus = indexer.getComponent<cMbUICommonSamuraiStatus>( "mbSamuraiStatus" );

			m_BackFilterCollider = indexer.getGameObject( "BackFilterCollider" ).GetComponent<UIPanel>();
			m_TypeIconParent = indexer.getGameObject( "TypeIconParent" );
			m_WeaponStatus = indexer.getGameObject( "WeaponStatus" ).GetComponent<cMbCommonInfoPopupSamuraiWeapon>();
			m_StatusRank = indexer.getGameObject( "Rank" ).GetComponent<cMbUICommonStatusRank>();
			m_StatusObj = indexer.getGameObject( "Status" );

			m_ResistButton = indexer.getComponent<cMbUIControlButton>( "ResistButton" );

			ShowInit();
		}
		/// <summary>
		/// Offsets passed to the small popup in execute. DialogOffset is for top-row commands and
		/// DialogOffsetBottom is for the bottom row.
		/// </summary>
		protected static readonly Vector2 DialogOffset = new Vector2( -6, 29 );
		protected static readonly Vector2 DialogOffsetMid = new Vector2( -6, 40 );//レベル系が出ている時用.
		protected static readonly Vector2 DialogOffsetBottom = new Vector2( -6, -70 );
		protected static readonly Vector2 DialogSkillOffset = new Vector2( -20, 168 );
		/// <summary>
		/// 現在選択中の侍のデータでアイコンを更新.
		/// </summary>
		public IEnumerator updateParam( bool leader, bool friend = false, bool guest = false )
		{
			// Without a samurai, nothing is updated.
			if( m_Samurai == null ){
				yield break;
			}

			cGameParamManager pm = this.GameManager.ParamManager;

			m_SamuraiStatus.SetSamurai( m_Samurai, null, false );
			cWeapon wpn = m_Samurai.getWeapon();
			yield return m_WeaponStatus.SetWeapon( wpn, m_Samurai.WeaponType );

			int skill_count = 0;
			// Each skill slot is filled when getSamuraiSkill returns an ID other than Empty;
			// otherwise it is set to empty.
			for( int i = 0; i < m_SkillIcon.Length; i++ ){
				eSamuraiSkill id = m_Samurai.getSamuraiSkill( i );
				if( eSamuraiSkill.Empty != id ){
					skill_count++;
					m_SkillIcon[ i ].SetSkillData( m_Samurai, i );
				}else{
					m_SkillIcon[ i ].SetSkillEmpty();
				}
			}

			eLeaderSkill ls = m_Samurai.getLeaderSkill();
			cLeaderSkillData skill_data = pm.getLeaderSkillData( ls );
			// Shows the leader skill only when its ID is not Empty and parameter data exists.
			// Otherwise the name is cleared and the detail button is hidden.
			if( ls != eLeaderSkill.Empty && null != skill_data ){
				m_m_LeaderSkillDetailButtonObj.SetSafeActive( true );

				// The effect format is used when leader is true, or when friend and guest are both
				// true. Every other case uses the NoEffect format.
				if( leader || ( friend && guest ) ){
					m_LeaderSkillName.text = string.Format( Text.Get( "CommonSamuraiLeaderSkillFormat" ), skill_data.Name );
				}else if( guest ){
					m_LeaderSkillName.text = string.Format( Text.Get( "CommonSamuraiLeaderSkillFormatNoEffect" ), skill_data.Name );
				}else{
					m_LeaderSkillName.text = string.Format( Text.Get( "CommonSamuraiLeaderSkillFormatNoEffect" ), skill_data.Name );
				}
			}else{
				m_LeaderSkillName.text = string.Empty;
				m_m_LeaderSkillDetailButtonObj.SetSafeActive( false );
			}
			SetActionCommand( m_Samurai );
			m_StatusRank.Apply( m_Samurai );
		}

		/// <summary>
		/// Start from cPrefabController.
		/// Use this for initialization.
		/// </summary>
		public override void Start()
		{
			this.InitializeEnd();
		}

		/// <summary>
		/// Update from cPrefabController.
		/// Update is called once per frame
		/// prefabで何かを動かす場合の処理を書く.
		/// </summary>
		public override void Update()
		{
			if( this.IsInitialize == false ){
				return;
			}

			if( true == this.IsPlaying ){
				return;
			}

			// Reset every frame, so only a press made in this frame opens a detail.
			m_OpenCommandDetail = -1;

			// The skill loop runs after the command loop, so in a frame with both, a skill press
			// overrides a command press. Command icons whose DetailIndex is -1 are ignored.
			for( int i = 0; i < ComMax; i++ ){
				if( m_CommandIcon[ i ].Press && -1 != m_CommandIcon[ i ].DetailIndex ){
					m_sendMode = SendPopupStatus.Command;
					// Command icon i maps to samurai slot i + 2, matching SetActionCommand.
					m_OpenCommandDetail = i + 2;
					m_OpenCommandNum = m_CommandIcon[ i ].DetailIndex;
				}
			}

			for( int i = 0; i < SkillMax; i++ ){
				if( m_SkillIcon[ i ].Press ){
					m_sendMode = SendPopupStatus.Skill;
					m_OpenCommandDetail = i;
					m_OpenCommandNum = SKILL_ARROW_INDEX + i;
				}
			}

			m_PressButton = m_Button.SafeCheckTap();
			// The non-short-circuit | evaluates both sides. A cancel from the small popup counts
			// the same as a tap on the cancel button.
			m_PressPopUpCancel = m_PopUpCancelButton.SafeCheckTap() | m_UICommandSkillPopUp.Cancel;//解除ボタン.
			m_PressLeaderSkillDetail = m_LeaderSkillDetailButton.SafeCheckTap();
		}

		/// <summary>
		/// デバッグ表示.
		/// </summary>
		protected void DebugCallback( cPrefabControllerGenericUIDebug pc )
		{
			if( null == m_Samurai ){
				return;
			}
		}

		/// <summary>
		/// バックフィルターコライダの深度を設定します.
		/// </summary>
		public void SetBackFilterColliderDepth( int depth )
		{
			m_BackFilterCollider.depth = depth;
		}

		/// <summary>
		/// 侍詳細表示ポップアップ.
		/// </summary>
		public static IEnumerator ExecSamuraiDetailPopUp( cSamurai samurai, aSceneController parent, eLayer layer = eLayer.UI, bool is_home = true, bool is_quest = false, bool is_pvp = false, bool is_tower = false )
		{
			if( samurai == null ){
				yield break;
			}

			// Material samurai open the simple item detail, built as a Samurai-category item from
			// the samurai's ID.
			if( samurai.HasMatrial ){
				//マテリアルは詳細ポップアップを呼び出します.
				cItem sam_item = new cItem( eItemCategory.Samurai, ( uint )samurai.ID );
				yield return cPrefabControllerHomeUIItemDetail.ShowDetail( sam_item, parent, layer, cPrefabControllerHomeUIItemDetail.eMode.Simple, true );
			}else{
				// MP is refreshed only when is_home is true. Tower takes precedence over PvP, and
				// quest start is the fallback.
				if( is_home ){
					if( is_tower ){
						samurai.updateMPAtTowerStart();
					}else if( is_pvp ){
						samurai.updateMPAtPvPStart();
					}else{
						samurai.updateMPAtQuestStart();
					}

				}
				// The loading indicator stays up through create and the initialization wait.
				parent.GenericUI.ShowLoading( true );
				cPrefabControllerCommonUIItemInfoPopupSamurai ui = new cPrefabControllerCommonUIItemInfoPopupSamurai( parent );
				// dispStatus is left at its default false here, so the Status block stays hidden.
				yield return cGameManager.StartCoroutine( ui.create( is_home, is_quest, layer ) );
				while( false == ui.IsInitialize ){
					yield return null;
				}
				parent.GenericUI.ShowLoading( false );
				yield return cGameManager.StartCoroutine( ui.execute( samurai ) );
				ui.Destroy( true );
				ui = null;
			}
		}
	}
}
