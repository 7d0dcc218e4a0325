/*
 * Runs the unit growth detail scene as a chain of coroutines. Load preloads the list assets,
 * builds the background and the detail base UI, and starts a cSamuraiDetailServer coroutine that
 * runs alongside the scene. Exec then runs one phase coroutine at a time (Init, List, Detail,
 * Equipment, Upgrade), each of which sets m_Phase for the next pass, until a phase sets Exit or
 * m_NextScene is filled. After that it tears the UI down and setupNextScene picks the destination.
 * A static cDetailProp outlives the controller instance and carries the target unit, a requested
 * phase and a unit to return to between scenes; ResetGrowthDetailParam or the global menu flag
 * marks it for clearing on the next Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.Home
{
	
	//==============================================================================
	//	武将詳細シーンコントローラー
	//==============================================================================
	public class cSceneControllerHomeUnitGrowthDetail : aSceneController
	{
		/// <summary>
		/// Scene state kept in the static m_LocalData. RequestEvolve and RequestUpgrade fill it
		/// before this scene opens, and executePhaseInit reads it to decide which phase starts.
		/// </summary>
		public class cDetailProp
		{
			/// <summary>
			/// When set, setupNextScene sends the player back to this scene name and then nulls it.
			/// Load fills it after a return from the capacity-limit dialog.
			/// </summary>
			public string CapacityLimitDialogCaller;
			public cSceneControllerHomeUnitGrowthDetail.ePhase m_PhaseDetail;
			public cSamurai m_Samurai;
			public cSamurai m_SamuraiOld;
			/// <summary>
			/// setupNextScene stores the current unit here before it leaves for a quest or another
			/// scene. CheckFromGrowthDetail and executePhaseInit later look the unit up again by
			/// its Serial.
			/// </summary>
			public cSamurai m_SamuraiForReturnFromQuest;
			public cSceneControllerHomeUnitGrowthDetail.eFusion m_Fusion;

			public cDetailProp()
			{
				this.m_PhaseDetail = cSceneControllerHomeUnitGrowthDetail.ePhase.None;
				this.m_Samurai = null;
				this.m_SamuraiOld = null;
				this.m_SamuraiForReturnFromQuest = null;
				this.m_Fusion = cSceneControllerHomeUnitGrowthDetail.eFusion.None;
			}

			public cSceneControllerHomeUnitGrowthDetail.ePhase PhaseRequest
			{
				get
				{
					return this.m_PhaseDetail;
				}
				set
				{
					this.m_PhaseDetail = value;
				}
			}

			public cSamurai TargetSamurai
			{
				get
				{
					return this.m_Samurai;
				}
				set
				{
					this.m_Samurai = value;
				}
			}

			public cSamurai OldSamurai
			{
				get
				{
					return this.m_SamuraiOld;
				}
				set
				{
					this.m_SamuraiOld = value;
				}
			}

			public cSceneControllerHomeUnitGrowthDetail.eFusion ReqFusion
			{
				get
				{
					return this.m_Fusion;
				}
				set
				{
					this.m_Fusion = value;
				}
			}

			public void RequestEvolve(cSamurai sam)
			{
				this.TargetSamurai = sam;
				// Keeps a separate copy of the unit as it was before the fusion. FusionResult only
				// reports ReqFusion while this copy is set.
				this.OldSamurai = new cSamurai(sam, false, false);
				this.ReqFusion = cSceneControllerHomeUnitGrowthDetail.eFusion.Evolve;
				// Evolve asks for the Detail phase, while RequestUpgrade asks for the Upgrade
				// phase.
				this.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Detail;
			}

			public void RequestUpgrade(cSamurai sam)
			{
				this.TargetSamurai = sam;
				this.OldSamurai = new cSamurai(sam, false, false);
				this.ReqFusion = cSceneControllerHomeUnitGrowthDetail.eFusion.Upgrade;
				this.PhaseRequest = cSceneControllerHomeUnitGrowthDetail.ePhase.Upgrade;
			}

			public cSceneControllerHomeUnitGrowthDetail.eFusion FusionResult
			{
				get
				{
					cSceneControllerHomeUnitGrowthDetail.eFusion mFusion = this.m_Fusion;
					// Reports None unless OldSamurai is set. For example, with m_Fusion set to
					// Upgrade but m_SamuraiOld null, this returns None.
					if (this.m_SamuraiOld != null)
					{
						return mFusion;
					}
					return cSceneControllerHomeUnitGrowthDetail.eFusion.None;
				}
			}

			/// <summary>
			/// PhaseRequest and CapacityLimitDialogCaller are not touched here, so a requested
			/// phase survives a reset.
			/// </summary>
			public void reset()
			{
				this.m_Samurai = null;
				this.m_SamuraiOld = null;
				this.m_SamuraiForReturnFromQuest = null;
				this.m_Fusion = cSceneControllerHomeUnitGrowthDetail.eFusion.None;
			}
		}
		
		/// <summary>
		/// Empty means stay in the scene. The Exec loop, the upgrade loop and CheckMenu each leave
		/// once this holds a name.
		/// </summary>
		private string m_NextScene = string.Empty;
		
		/// <summary>
		/// Static access to m_LocalData. Update creates it when it is null.
		/// </summary>
		public static cSceneControllerHomeUnitGrowthDetail.cDetailProp Prop
		{
			get
			{
				return cSceneControllerHomeUnitGrowthDetail.m_LocalData;
			}
			set
			{
				cSceneControllerHomeUnitGrowthDetail.m_LocalData = value;
			}
		}
		
		/// <summary>
		/// ロードプリセットクラス
		/// </summary>
		private class cPreloaderList : aAssetBundlePreloader
		{
			//--------------------------------------------------------------
			// 開始
			//--------------------------------------------------------------
			public override void StartLoad( cResourceManager rm )
			{
				// List-phase assets. Load waits for them before it creates the background and base
				// UI.
				this.StartLoadBinder( rm, "UI/Home", new string[]
				{
					"UIUnitList",
					"UIUnitSamuraiSell",
				});
				this.StartLoadBinder( rm, "UI/Common", new string[]
				{
					"UISortDialog",
					"UISortDialogItem",
				});
			}
		}
		
		/// <summary>
		/// ロードプリセットクラス
		/// </summary>
		private class cPreloaderDetail : aAssetBundlePreloader
		{
			//--------------------------------------------------------------
			// 開始
			//--------------------------------------------------------------
			public override void StartLoad( cResourceManager rm )
			{
				// Detail-phase assets. Exec starts this load without waiting, and
				// executePhaseDetail waits on IsLoading before it runs the growth detail view.
				this.StartLoadBinder( rm, "UI/Home", new string[]
				{
					"UIFusionMaterialSelect",
					"UIFusionUpgradeChangeBaseList",
					"UIFusionUpgradeConfirmDlg",
					"UIFusionItem",
					"UIUnitGrowthDetail",
					"UIUnitGrowthDetailProfile",
					"UIUnitGrowthDetailSkill",
					"UIUnitGrowthDetailStatus",
					"UIUnitGrowthDetailAccessory",
					"UIUnitCraftTreeDlg",
					"UIUnitAccessoryItem",
					"UIUnitGrowthDetailOver",
					"UIWeaponEffectDetailPopup",
					"UIUnitSkillDetailPopup",
					"UIUnitCommandDetailPopup",
				});
				this.StartLoadBinder( rm, "UI/Common", new string[]
				{
					"UIBackgroundSamurai",
					"SamuraiThumb",
					"ItemThumb",
					"UISkillIcon",
					"UIHexIcon",
					"UICommandSkillButton",
					"UIUnitDetailMaterialProfile",
				});
			}
		}
		
		//武将のフェーズの結果
		public enum ePhase
		{
			/// <summary>
			/// Exec dispatches on these values; Exit ends its loop.
			/// </summary>
			None,
			Init,
			List,
			Detail,
			Equipment,
			Upgrade,
			Exit,
		}
		
		// 結果
		public enum eResult
		{
			/// <summary>
			/// setupNextScene checks ToEvolveDemo and ToUpgradeDemo only after the next-scene and
			/// quest cases.
			/// </summary>
			None,
			Exit,
			ToEvolveDemo,
			ToUpgradeDemo,
			ToQuest,
			JumpScene,
		}
		
		//武将の進化に関する定義
		public enum eFusion
		{
			None,
			Upgrade,
			Evolve,
		}
		
		/// <summary>
		/// 強化フェーズ
		/// </summary>
		private enum eUpgradePhase
		{
			/// <summary>
			/// executePhaseUpgrade moves between MaterialSelect and ChangeBase until one of them
			/// sets Exit.
			/// </summary>
			MaterialSelect,
			ChangeBase,
			Exit,
		}
		
		/// <summary>
		/// The unit being shown. It is set by list selection, Init restore, prev/next stepping and
		/// base change, and re-fetched by serial after each detail pass.
		/// </summary>
		private cSamurai m_Samurai;
		
		private cSceneControllerHomeUnitGrowthDetail.cPreloaderList m_PreloaderList = new cSceneControllerHomeUnitGrowthDetail.cPreloaderList();
		private cSceneControllerHomeUnitGrowthDetail.cPreloaderDetail m_PreloaderDetail = new cSceneControllerHomeUnitGrowthDetail.cPreloaderDetail();
		private cSceneControllerHomeUnitGrowthDetail.ePhase m_Phase;
		private cSceneControllerHomeUnitGrowthDetail.eResult m_Result;
		/// <summary>
		/// Set in Load after a return from recovery. It is handed to m_Detail once, then cleared.
		/// </summary>
		private bool m_RequestQuestEntry;
		/// <summary>
		/// Quest chosen in the detail view. When nonzero, CheckMenu returns true and setupNextScene
		/// heads for that quest.
		/// </summary>
		private int m_QuestId;
		private bool m_FromCapacityLimitDialog;
		
		private cPrefabControllerCommonBackground		m_UIBackground = null;
		private cPrefabControllerHomeUIUnitGrowthDetailBase	m_DetailBase = null;
		private cPrefabControllerHomeUIUnitGrowthDetail	m_Detail = null;
		private cPrefabControllerHomeUIUnitList			m_List = null;
		private cPrefabControllerHomeUIUnitEquipmentSelect m_Equipment = null;
		private cPrefabControllerHomeUIFusionMaterialSelect m_FusionMain;
		private cPrefabControllerHomeUIFusionUpgradeChangeBaseList m_FusionBaseChange;
		
		private cSynthUtil m_SynthUtil;
		private cFusionUpgradeCalc m_UpgradeCalc;
		
		/// <summary>
		/// Created in Load with SyncSamurai as its callback, and stopped at the end of Exec.
		/// </summary>
		cSamuraiDetailServer m_Server;
		
		public static string SceneName
		{
			get
			{
				return "HomeUnitGrowthDetail";
			}
		}
		
		public cPrefabControllerHomeUIUnitGrowthDetailBase DetailBase { get { return m_DetailBase; } }
		
		public cPrefabControllerCommonBackground BackGround { get { return m_UIBackground; } }
		
		private static cSceneControllerHomeUnitGrowthDetail.cDetailProp m_LocalData = null;
		/// <summary>
		/// A pending clear. The next Load discards m_LocalData when this is set, and
		/// CheckFromGrowthDetail returns false while it is set.
		/// </summary>
		private static bool m_LocalDataClearReserve = false;
		
		/// <summary>
		/// Only CheckMenu sets this true, when the generic menu supplies a scene. setupNextScene
		/// then drops m_LocalData before switching scenes.
		/// </summary>
		private bool m_LocalDataClearFlag = false;
		
		//--------------------------------------------------------------
		// 静的データ初期化
		//--------------------------------------------------------------
		public static void InitializeStaticComponent()
		{
			m_LocalData = null;
			m_LocalDataClearReserve = false;
		}
		
		//--------------------------------------------------------------
		// クエストから武将詳細に戻るかどうか
		//--------------------------------------------------------------
		public static bool CheckFromGrowthDetail()
		{
			// True only when no clear is pending and a return-from-quest unit with a nonzero
			// Serial is stored.
			if ( m_LocalDataClearReserve ) return false;
			if ( m_LocalData == null ) return false;
			if ( m_LocalData.m_SamuraiForReturnFromQuest == null ) return false;
			return m_LocalData.m_SamuraiForReturnFromQuest.Serial != 0;
		}
		
		//--------------------------------------------------------------
		// 武将詳細パラメータのクリア予約
		//--------------------------------------------------------------
		public static void ResetGrowthDetailParam()
		{
			// Only marks the data. The clearing itself happens in the next Load.
			m_LocalDataClearReserve = true;
		}
		
		//--------------------------------------------------------------
		// 初期化
		//--------------------------------------------------------------
		public override void Awake()
		{	
			m_Detail = null;

			m_Phase = ePhase.Init;

			// Shared helper. Prev/next stepping and the upgrade calculator both rely on it, and
			// StartFragAdd is called on it each time the shown unit changes.
			m_SynthUtil = new cSynthUtil( cGameManager.GetInstance().ParamManager );
			m_UpgradeCalc = new cFusionUpgradeCalc( m_SynthUtil );

			base.Awake();
		}
		
		//--------------------------------------------------------------
		// 更新
		//--------------------------------------------------------------
		public override void Update()
		{
			// Makes sure Prop is non-null before any input handling or the base update runs.
			if ( Prop == null ) Prop = new cDetailProp();
			
			// Until ExecWait is true, the method returns early and even base.Update is skipped.
			if ( ExecWait == false )
			{
				return;
			}
			else if( m_DetailBase.BtnExit )
			{
				// The exit button is forwarded only to the list and equipment views; the other
				// phases react to their own exits.
				switch( m_Phase )
				{
					case ePhase.List:
						if ( m_List != null ) m_List.RequestExit();
						break;
					case ePhase.Equipment:
						if ( m_Equipment != null ) m_Equipment.RequestExit();
						break;
				}
			}
			else if (m_DetailBase.BtnMenu)
			{
				// The menu button is ignored during the Detail and Upgrade phases.
				if (m_Phase != ePhase.Detail && m_Phase != ePhase.Upgrade)
				{
					GenericUI.ShowGenericMenu();
				}
			}
			base.Update();
		}
		
		/// <summary>
		/// Handed to the material status view. It shows the menu and polls until CheckMenu finds a
		/// destination or the menu closes.
		/// </summary>
		public IEnumerator ExecuteGenericMenu()
		{
			GenericUI.ShowGenericMenu();
			while (true)
			{
				if (CheckMenu())
				{
					break;
				}
				if (!GenericUI.IsGenericMenuShow)
				{
					break;
				}
				yield return null;
			}
		}
		
		//--------------------------------------------------------------
		// ロード
		//--------------------------------------------------------------
		public override IEnumerator Load()
		{
			GenericUI.ShowLoading( true );
			
			// 塔の攻略済みフラグをチェックしては初期化
			if( GameManager.ParamManager.Tower.IsOpened ) cTower.CheckAndClearStatus();
			
			while( !LoadWait ) yield return null;			// ロード中は待機
			
			if (!cSceneControllerHomeMain.IsBgmPlaying)
			{
				// BGMスタート
				yield return cGameManager.StartCoroutine( cSceneControllerHomeMain.PlayHomeBgm( true ) );
			}
			
			// A value of 1 means the scene was entered from the global menu, which discards any
			// saved detail state.
			int fromGrobalMenu = SceneManager.GetValueInt("FromGlobalMenu", false);
			if (m_LocalData != null)
			{
				// グローバルメニューから来た時やクリア予約時は削除
				if ((fromGrobalMenu == 1) || m_LocalDataClearReserve)
				{
					m_LocalData = null;
				}
			}
			// The clear reservation is consumed whether or not there was data to drop.
			m_LocalDataClearReserve = false;
			
			if ( m_LocalData == null )
			{
				m_LocalData = new cDetailProp();
			}
			
			cQuestEntryResultParam resultParam = this.ParamManager.QuestEntryResult;
			int fromCapacityLimit;
			// A positive value marks a return from the capacity-limit dialog and is also the key
			// GetCallerSceneName uses to find the scene to go back to.
			fromCapacityLimit = SceneManager.GetValueInt("FromQapacityLimitDialog", false);
			m_FromCapacityLimitDialog = ( 0 < fromCapacityLimit ) ? true : false;
			// 開始フロー
			if( m_FromCapacityLimitDialog )
			{
				// 容量大ダイアログから戻って来た場合は、詳細画面を起動する
				m_LocalData.PhaseRequest = ePhase.Init;
				// Init is requested so that executePhaseInit decides the phase from the stored
				// units.
				m_LocalData.CapacityLimitDialogCaller = cPrefabControllerCommonUICapacityLimitDlg.GetCallerSceneName( fromCapacityLimit );
			}
			else if( resultParam.NeedRecovery && resultParam.CheckFromUnitDetail() )
			{
				//復活からクエストに戻ってきました
				//因果を切っておきます
				this.m_RequestQuestEntry = true;
				// Clearing NeedRecovery keeps a later Load from requesting quest entry again.
				resultParam.NeedRecovery = false;
			}
			
			// プリロード開始
			m_PreloaderList.StartLoad( this.ResourceManager );
			while( m_PreloaderList.IsLoading ) yield return null;
			
			// Background and base UI creation are pooled and stepped together by cCoroutine.Run
			// until both finish.
			ArrayList coroutineList = new ArrayList();
			
			// 背景生成
			m_UIBackground = new cPrefabControllerCommonBackground( this );
			cCoroutine.Pool( this.m_UIBackground.create(), coroutineList, false );
			
			// 詳細ベースUI生成
			m_DetailBase = new cPrefabControllerHomeUIUnitGrowthDetailBase( this );
			// Lets the base UI ask whether the list or detail view is currently showing a dialog.
			m_DetailBase.IsDetailDialogPhaseFunc = this.IsDetailDialogPhase;
			cCoroutine.Pool( m_DetailBase.Create(), coroutineList, false );
			
			while( cCoroutine.Run( coroutineList, 50 ) )
			{
				yield return null;
			}
			
			// ジェネリックメニュー
			if ( GenericUI.IsNotExistGenericMenu )
			{
				yield return cGameManager.StartCoroutine( GenericUI.LoadGenericMenu() );
			}
			
			// サーバ処理の開始
			m_Server = new cSamuraiDetailServer( SyncSamurai );
			// The server coroutine runs independently of Exec and pushes unit updates through
			// SyncSamurai.
			cGameManager.StartCoroutine( m_Server.Process( this ) );
			
			GenericUI.ShowLoading( false );
			
			LoadEnd();
		}
		
		//--------------------------------------------------------------
		// 実行
		//--------------------------------------------------------------
		public override IEnumerator Exec()
		{
			// Waits for the first show and for the background before the phase loop starts.
			while( IsFirstShowWait() )
			{
				yield return null;
			}
			
			while( !m_UIBackground.IsInitialize )
			{
				yield return null;
			}
			
			m_UIBackground.Show( 0.0f );
			m_Result = eResult.None;
			m_QuestId = 0;
			
			// Starts the detail asset load so it overlaps with the list and init phases.
			m_PreloaderDetail.StartLoad( this.ResourceManager );
			
			this.SetNextScene( string.Empty );
			// Each phase coroutine sets m_Phase itself. The loop also breaks as soon as any phase
			// or CheckMenu has set m_NextScene.
			while( m_Phase != ePhase.Exit )
			{
				switch( m_Phase )
				{
					case ePhase.Init:
						yield return cGameManager.StartCoroutine( this.executePhaseInit() );
						break;
					case ePhase.List:
						yield return cGameManager.StartCoroutine( this.executePhaseList() );
						break;
					case ePhase.Detail:
						yield return cGameManager.StartCoroutine( this.executePhaseDetail() );
						break;
					case ePhase.Equipment:
						yield return cGameManager.StartCoroutine( this.executePhaseEquipment() );
						break;
					case ePhase.Upgrade:
						yield return cGameManager.StartCoroutine( this.executePhaseUpgrade() );
						break;
				}
				
				if ( m_NextScene != string.Empty )
				{
					break;
				}
				yield return null;
			}
			
			// Teardown comes first: the server is stopped, both preloaders are released and the
			// detail view is destroyed before the next scene is chosen.
			m_UIBackground.Hide( 0.0f );
			m_Server.Stop();
			
			m_PreloaderDetail.Release();
			m_PreloaderList.Release();
			
			if ( m_Detail != null )
			{
				m_Detail.Destroy( true );
				m_Detail = null;
			}
			
			yield return this.setupNextScene();
		}
		
		/// <summary>
		/// Steps forward through the same filtered, sorted list that createShowSamuraiList builds.
		/// If the current serial is not in it, nothing changes and StartFragAdd is not called.
		/// </summary>
		private void SetSamuraiNext( bool isMaterial )
		{
			List<cSamurai> showList = createShowSamuraiList(isMaterial);
			
			for (int i = 0; i < showList.Count; i++)
			{
				if (showList[i].Serial == m_Samurai.Serial)
				{
					// The index wraps around, e.g. with 3 units and the current unit at index 2,
					// (2+1)%3 = 0.
					int ind = (i + 1)%showList.Count;
					m_Samurai = showList[ind];
					m_SynthUtil.StartFragAdd( m_Samurai );
					break;
				}
			}
		}
		
		private void SetSamuraiPrev( bool isMaterial )
		{
			List<cSamurai> showList = createShowSamuraiList(isMaterial);
			
			for (int i = 0; i < showList.Count; i++)
			{
				if (showList[i].Serial == m_Samurai.Serial)
				{
					// At index 0 this wraps to the last entry, e.g. Count 3 gives index 2.
					int ind = (i <= 0) ? showList.Count - 1 : i - 1;
					m_Samurai = showList[ind];
					m_SynthUtil.StartFragAdd( m_Samurai );
					break;
				}
			}
		}
		
		//--------------------------------------------------------------
		// 開始フェーズ実行
		//--------------------------------------------------------------
		private IEnumerator executePhaseInit()
		{
			// Waits for the base UI, shows it, then resolves the requested phase from m_LocalData.
			while( !m_DetailBase.IsInitialize )
			{
				yield return null;
			}
			
			m_DetailBase.Show( 0.0f );
			
			// List is the fallback unless the request resolves to Detail or Upgrade with a unit
			// that is still found.
			m_Phase = ePhase.List;
			
			// 開始時になにか処理をパスされていたら即処理
			if ( m_LocalData.PhaseRequest == ePhase.Upgrade && m_LocalData.m_Samurai != null )
			{
				// 強化はクエストから復帰しても発行しない...
			}
			else if ( m_LocalData.m_Samurai != null )
			{
				// A stored unit with any request other than Upgrade opens the detail view.
				m_LocalData.PhaseRequest = ePhase.Detail;
			}
			else if ( m_LocalData.m_SamuraiForReturnFromQuest != null )
			{
				// After the capacity-limit dialog the return unit is not looked up, so Detail
				// opens only if m_Samurai was already stored.
				if (!m_FromCapacityLimitDialog)
				{
					m_LocalData.m_Samurai = this.GameManager.ParamManager.Player.findSamurai( m_LocalData.m_SamuraiForReturnFromQuest.Serial );
				}
				if ( m_LocalData.m_Samurai != null )
				{
					m_LocalData.PhaseRequest = ePhase.Detail;
				}
			}
			
			// Init, None, List or Equipment leave m_Phase at List.
			ePhase nextPhase = m_LocalData.PhaseRequest;
			
			if( nextPhase == ePhase.Detail || nextPhase == ePhase.Upgrade )
			{
				m_Phase = nextPhase;
				if ( m_LocalData.m_Samurai != null )
				{
					// Re-fetches the unit by serial to pick up current player data, and clears the
					// stored reference so a later Init does not reuse it.
					m_Samurai = GameManager.ParamManager.Player.findSamurai( m_LocalData.m_Samurai.Serial );
					m_LocalData.m_Samurai = null;
				}
				if ( m_Samurai == null && m_LocalData.m_SamuraiForReturnFromQuest != null )
				{
					// Falls back to the return-from-quest unit and consumes it.
					m_Samurai = GameManager.ParamManager.Player.findSamurai( m_LocalData.m_SamuraiForReturnFromQuest.Serial );
					m_LocalData.m_SamuraiForReturnFromQuest = null;
				}
				
				// m_Samurai can still be null here if neither serial is found in the player's
				// list; the list phase is then shown instead.
				if ( m_Samurai == null )
				{
					m_Phase = ePhase.List;
				}
				else
				{
					m_SynthUtil.StartFragAdd( m_Samurai );
				}
			}
			
			cQuestTable qtable = this.GameManager.ParamManager.QuestTable;
			// Scenario quest flags are synced before the first phase runs.
			yield return cGameManager.StartCoroutine( qtable.syncQuestFlag( eQuestGenre.Scenario ) );
		}
		
		//--------------------------------------------------------------
		// リスト選択フェーズ実行
		//--------------------------------------------------------------
		private IEnumerator executePhaseList()
		{
			m_List = new cPrefabControllerHomeUIUnitList( this );
			// The base UI is attached to the list as a child for the duration of the list phase
			// and detached afterwards.
			m_List.AddChildPrefabController( m_DetailBase );
			yield return cGameManager.StartCoroutine( m_List.Execute() );
			
			m_Samurai = m_List.Samurai;
			
			m_List.RemoveChildPrefabController( this.m_DetailBase );
			
			// No selection means the player left the list, so the scene exits.
			if ( m_Samurai == null )
			{
				m_Phase = ePhase.Exit;
			}
			else
			{
				m_SynthUtil.StartFragAdd( m_Samurai );
				m_Phase = ePhase.Detail;
			}
			
			m_List.Destroy( true );
			m_List = null;
		}
		
		//--------------------------------------------------------------
		// 詳細フェーズ実行
		//--------------------------------------------------------------
		private IEnumerator executePhaseDetail()
		{
			// Units with a nonzero FeedType open in the common status view with their own fades;
			// all others open in the growth detail view.
			if ( m_Samurai.Data.FeedType != 0 )
			{
				// Records whether a fade was already up, so the base UI is faded back in only if
				// this method faded it out.
				bool fade = this.m_DetailBase.GenericUI.IsFadeShow();
				if (!fade)
				{
					m_DetailBase.GenericUI.FadeOut( 0.0f );
					while ( m_DetailBase.GenericUI.IsFadePlaying )
					{
						yield return null;
					}
				}
				
				m_DetailBase.Hide( 0.0f );
				
				cPrefabControllerCommonUIUnitStatusDetail detail = new cPrefabControllerCommonUIUnitStatusDetail( this, true );
				detail.ExecuteGenericMenuFunc = this.ExecuteGenericMenu;
				detail.ResultGenericMenuFunc = this.CheckMenu;
				
				yield return cGameManager.StartCoroutine( detail.Create( m_Samurai, Samurai.App.Common.Detail.eDetailMode.MaterialSamurai, null ) );
				while ( !detail.IsInitialize )
				{
					yield return null;
				}
				
				while ( !detail.IsSamuraiOK )
				{
					yield return null;
				}
				detail.Show( 0.0f );
				detail.GenericUI.FadeIn( 0.0f );
				yield return cGameManager.StartCoroutine( detail.Execute() );
				
				eDetailResult result = detail.Result;
				
				detail.GenericUI.FadeOut( 0.0f );
				while ( detail.GenericUI.IsFadePlaying )
				{
					yield return null;
				}
				
				detail.Hide( 0.0f );
				detail.Destroy( true );
				
				m_DetailBase.Show( 0.0f );
				if (!fade)
				{
					m_DetailBase.GenericUI.FadeIn( 0.0f );
				}
				// Prev/next stays in Detail and steps through the material list (isMaterial true);
				// any other result returns to the list.
				if ( result == eDetailResult.ChangeSamuraiPrev )
				{
					m_Phase = ePhase.Detail;
					this.SetSamuraiPrev( true );
					m_Samurai.IsNewSerial = false;
				}
				else if( result == eDetailResult.ChangeSamuraiNext )
				{
					m_Phase = ePhase.Detail;
					this.SetSamuraiNext( true );
					m_Samurai.IsNewSerial = false;
				}
				else
				{
					m_Phase = ePhase.List;
				}
			}
			else
			{
				// Saved so that setupNextScene can turn it into the return-from-quest unit.
				m_LocalData.m_Samurai = m_Samurai;
				
				// The growth detail view is created on the first pass and rebound on later passes;
				// Exec destroys it only at scene end.
				if( m_Detail == null )
				{
					m_Detail = new cPrefabControllerHomeUIUnitGrowthDetail( this );
					m_Detail.setDetailBase( m_DetailBase, m_DetailBase.Object.GetComponent<UIPanel>() );
					yield return cGameManager.StartCoroutine( m_Detail.Create( m_Samurai ) );
				}
				else
				{
					yield return cGameManager.StartCoroutine( m_Detail.SetupSamurai( m_Samurai ) );
				}
	
				// The detail assets must be loaded before the view executes.
				while ( m_PreloaderDetail.IsLoading )
				{
					yield return null;
				}
				
				if( m_RequestQuestEntry )
				{
					m_Detail.RequestQuestEntry = true;
					m_RequestQuestEntry = false;
				}
				
				yield return cGameManager.StartCoroutine( m_Detail.Execute() );
				
				// Returns to the list by default, replaced below when a phase is requested.
				m_Phase = ePhase.List;
				m_QuestId = m_Detail.QuestID;
				
				// With a phase request pending, prev/next steps through the non-material list; any
				// other result enters the requested phase, such as Upgrade.
				if ( m_LocalData.PhaseRequest != ePhase.None )
				{
					if ( m_Detail.Result == eDetailResult.ChangeSamuraiPrev )
					{
						m_Phase = ePhase.Detail;
						this.SetSamuraiPrev( false );
						m_Samurai.IsNewSerial = false;
					}
					else if ( m_Detail.Result == eDetailResult.ChangeSamuraiNext )
					{
						m_Phase = ePhase.Detail;
						this.SetSamuraiNext( false );
						m_Samurai.IsNewSerial = false;
					}
					else
					{
						m_Phase = m_LocalData.PhaseRequest;
					}
				}
			}
			
			// Re-fetched by serial after the pass, since the unit may have changed during the
			// detail view or the prev/next step.
			m_Samurai = this.ParamManager.Player.findSamurai( m_Samurai.Serial );
		}
		
		//--------------------------------------------------------------
		// 装備武器選択フェーズ実行
		//--------------------------------------------------------------
		private IEnumerator executePhaseEquipment()
		{
			m_Equipment = new cPrefabControllerHomeUIUnitEquipmentSelect( this );
			// The equipment view always returns to Detail for the same unit.
			yield return cGameManager.StartCoroutine( m_Equipment.Execute( m_Samurai ) );
			
			m_Phase = ePhase.Detail;
			
			m_Equipment.Destroy( true );
			m_Equipment = null;
		}
		
		/// <summary>
		/// 強化フェーズ実行
		/// </summary>
		/// <returns>フェーズ実行処理コルーチン</returns>
		private IEnumerator executePhaseUpgrade()
		{
			eUpgradePhase upgradePhase = eUpgradePhase.MaterialSelect;
			
			// A new calculator is made on each entry, with the current unit as the base.
			m_UpgradeCalc = new cFusionUpgradeCalc( m_SynthUtil );
			m_UpgradeCalc.BaseSamurai = m_Samurai;
			
			while ( m_DetailBase.GenericUI.IsFadePlaying )
			{
				yield return null;
			}
			
			bool doFusion = false;
			// The material candidates are fetched once and reused on every material-select pass.
			List<cSamurai> singleSamurais = this.ParamManager.Player.GetMaterialSubdivisionSamuraiList();
			while ( upgradePhase != eUpgradePhase.Exit )
			{
				switch ( upgradePhase )
				{
					case eUpgradePhase.MaterialSelect:
					{
						// 強化素材選択ダイアログのインスタンス生成
						cPrefabControllerHomeUIFusionMaterialSelect materialSelect =
							new cPrefabControllerHomeUIFusionMaterialSelect( this, m_UpgradeCalc );
						materialSelect.SetDetailBase( m_DetailBase );
						
						// ダイアログ生成開始
						yield return cGameManager.StartCoroutine( materialSelect.Create( m_UpgradeCalc.BaseSamurai, singleSamurais ) );
						while ( !materialSelect.IsInitialize )
						{
							yield return null;
						}
						
						// 処理開始
						yield return cGameManager.StartCoroutine( materialSelect.Execute() );
						
						// The checks run in a fixed order: run fusion, change base, follow a scene
						// jump, or go back.
						if ( materialSelect.DoFusion )
						{
							// 強化実行判定
							doFusion = true;
							upgradePhase = eUpgradePhase.Exit;
						}
						else if ( materialSelect.DoChangeBase )
						{
							// 強化ベース武将変更
							upgradePhase = eUpgradePhase.ChangeBase;
						}
						else if ( !string.IsNullOrEmpty( materialSelect.NextScene ) )
						{
							// 次シーンが指定されていた場合は、フェーズを抜けてシーン遷移処理に委ねる
							m_NextScene = materialSelect.NextScene;
							upgradePhase = eUpgradePhase.Exit;
						}
						else
						{
							// 強化戻る
							upgradePhase = eUpgradePhase.Exit;
						}
						
						// クリア
						materialSelect.Destroy( true );
						materialSelect = null;
						break;
					}
					case eUpgradePhase.ChangeBase:
					{
						cPrefabControllerHomeUIFusionUpgradeChangeBaseList changeBaseList = new cPrefabControllerHomeUIFusionUpgradeChangeBaseList( this );
						changeBaseList.SetDetailBase( this.m_DetailBase );
						yield return cGameManager.StartCoroutine( changeBaseList.Execute() );
						// A newly selected base replaces the shown unit and the stored target, and
						// the materials are rechecked and growth recalculated against it.
						if ( changeBaseList.SelectSamurai != null )
						{
							// 新しく武将が強化ベースに選択された場合は、それを反映
							cSamurai selectedSam = changeBaseList.SelectSamurai;
							m_Samurai = selectedSam;
							m_LocalData.TargetSamurai = selectedSam;
							m_UpgradeCalc.BaseSamurai = selectedSam;
							
							// 載せ直し
							m_UpgradeCalc.CheckMaterialList();
							m_UpgradeCalc.CalcGrowth();
						}
						else if ( !string.IsNullOrEmpty( changeBaseList.NextScene ) )
						{
							// 次シーンが指定されていた場合は、フェーズを抜けてシーン遷移処理に委ねる
							m_NextScene = changeBaseList.NextScene;
							upgradePhase = eUpgradePhase.Exit;
						}
						
						// Control always returns to material select; a scene jump set above is
						// caught by the m_NextScene check after the switch.
						upgradePhase = eUpgradePhase.MaterialSelect;
						
						// クリア
						changeBaseList.Destroy( true );
						changeBaseList = null;
						break;
					}
				}
				
				// Ends the upgrade loop as soon as either dialog has named a next scene.
				if ( m_NextScene != string.Empty )
				{
					upgradePhase = eUpgradePhase.Exit;
					break;
				}
			}
			
			// Fades out once if nothing has faded out yet, before the phase result is applied.
			if ( this.GenericUI.IsNotCalledFadeOut )
			{
				GenericUI.FadeOut( 0.0f );
				while ( GenericUI.IsFadePlaying )
				{
					yield return null;
				}
			}
			
			// On a calculator error the method returns before m_Phase is updated.
			if ( m_UpgradeCalc.Error )
			{
				// なんかエラーだった
				yield break;
			}
			
			// A fusion leads to the upgrade demo, a scene jump to JumpScene, and anything else
			// returns to Detail.
			if ( doFusion )
			{
				m_Phase = ePhase.Exit;
				m_Result = cSceneControllerHomeUnitGrowthDetail.eResult.ToUpgradeDemo;
			}
			else if ( m_NextScene != string.Empty )
			{
				// 次シーン遷移が指定されている場合は、フェーズを抜ける
				m_Phase = ePhase.Exit;
				m_Result = cSceneControllerHomeUnitGrowthDetail.eResult.JumpScene;
			}
			else
			{
				m_Phase = ePhase.Detail;
			}
		}
		
		public void ShowBaseButton( bool sw )
		{
			m_DetailBase.ShowBtn( sw );
		}
		
		public bool IsDetailDialogPhase()
		{
			// In Detail the growth detail view answers; otherwise the list answers if it exists,
			// else false.
			if ( m_Phase == ePhase.Detail && m_Detail != null )
			{
				return m_Detail.IsDialogPhase();
			}
			return ( m_List != null ) ? m_List.IsDialogPhase() : false;
		}
		
		public cSynthUtil SynthUtil { get { return m_SynthUtil; } }
		
		private IEnumerator SyncSamurai( cSamurai sam )
		{
			// Updates are forwarded only while the growth detail view is active.
			if ( m_Phase == ePhase.Detail && m_Detail != null )
			{
				m_Detail.SyncSamurai( sam );
			}
			yield return null;
		}
		
		public cSamuraiDetailServer DetailServer { get { return m_Server; } }
		
		public bool CheckMenu()
		{
			// The checks run in order: a chosen quest, a pending scene, then a menu selection,
			// which is stored with the clear flag set.
			if (m_QuestId != 0)
			{
				// クエストへ
				return true;
			}
			
			if (m_NextScene != string.Empty)
			{
				// 遷移
				return true;
			}
			
			string next = GenericUI.GetNextSceneName();
			if (next != string.Empty)
			{
				this.SetNextScene( next, true );
				return true;
			}
			return false;
		}
		
		private void SetNextScene( string next, bool flag = false )
		{
			m_NextScene = next;
			this.m_LocalDataClearFlag = flag;
		}

		/// <summary>
		/// Keeps only the units whose HasMatrial equals isMaterial, then sorts them with a
		/// different sort scene for material and non-material units.
		/// </summary>
		public static List<cSamurai> createShowSamuraiList( bool isMaterial )
		{
			cPlayer pl = cGameManager.GetInstance().ParamManager.Player;
			List<cSamurai> showList = new List<cSamurai>();
			foreach( cSamurai sam in pl.SamuraiList )
			{
				if (sam.HasMatrial == isMaterial)
				{
					showList.Add( sam );
				}
			}
			cSamuraiSortComparer.eSortScene sortType = isMaterial ? cSamuraiSortComparer.eSortScene.BaseSortTypeNoFeed : cSamuraiSortComparer.eSortScene.BaseSortTypeNoLevelMax;
			cSamuraiSortManager sortmanager = new cSamuraiSortManager( sortType );
			showList.Sort( sortmanager.Compare );
			return showList;
		}
		
		/// <summary>
		/// 終了時
		/// </summary>
		/// <returns>終了処理コルーチン</returns>
		private IEnumerator setupNextScene()
		{
			cQuestEntryResultParam resultParam = this.ParamManager.QuestEntryResult;
			// The first match wins: an explicit next scene, a quest with GotoQuest, a result next
			// scene, a quest select, then the demos, then the capacity-limit caller, and finally
			// HomeMain.
			if ( m_NextScene != string.Empty )
			{
				// 次に指定されたシーンへ遷移する
				if( m_LocalDataClearFlag )
				{
					m_LocalData = null;
				}
				SceneManager.NextScene( m_NextScene );
			}
			else if ( m_QuestId != 0 && resultParam.GotoQuest == true ) 
			{
				// Moves the current unit into the return-from-quest slot so that Init can reopen
				// it after the quest.
				cSamurai samurai = m_LocalData.m_Samurai;
				m_LocalData.reset();
				m_LocalData.m_Samurai = null;
				m_LocalData.m_SamuraiForReturnFromQuest = samurai;
				
				yield return cQuestEntryUtil.GotoField( resultParam.QuestID, resultParam.Difficulty, resultParam.Friend, resultParam.WaveMode );
				
				// Cleared after the field transition so the quest is not entered twice.
				resultParam.GotoQuest = false;
			}
			else if ( resultParam.NextScene != string.Empty )
			{
				cSamurai samurai = m_LocalData.m_Samurai;
				m_LocalData.reset();
				m_LocalData.m_Samurai = null;
				m_LocalData.m_SamuraiForReturnFromQuest = samurai;

				m_NextScene = resultParam.NextScene;
				// Consumed so a later visit does not jump again.
				resultParam.NextScene = string.Empty;

				SceneManager.NextScene( m_NextScene );
			}
			else if ( m_QuestId != 0 )
			{
				cSamurai samurai = m_LocalData.m_Samurai;
				m_LocalData.reset();
				m_LocalData.m_Samurai = null;
				m_LocalData.m_SamuraiForReturnFromQuest = samurai;
				
				// The same id fills both arguments, e.g. 12 gives questID=12&stageQuestID=12.
				m_NextScene = string.Format( "HomeQuestSelect?Argument=1&questID={0}&stageQuestID={1}", m_QuestId, m_QuestId );
				SceneManager.NextScene( m_NextScene );
			}
			else if ( m_Result == eResult.ToEvolveDemo )
			{
				this.requestFusionEvolveDemo();
			}
			else if ( m_Result == eResult.ToUpgradeDemo )
			{
				this.requestFusionUpgradeDemo();
			}
			else if( !string.IsNullOrEmpty( m_LocalData.CapacityLimitDialogCaller ) )
			{
				// 外部から武将容量大ダイアログで来た場合は、元のシーンに戻る
				m_LocalData.m_Samurai = null;
				// The target is cleared before returning to the caller scene.
				SceneManager.NextScene( m_LocalData.CapacityLimitDialogCaller );
				m_LocalData.CapacityLimitDialogCaller = null;
			}
			else
			{
				SceneManager.NextScene( "HomeMain" );
				// The scene is left for home, so all saved detail state is dropped.
				m_LocalData = null;
			}
		}
		
		/**
		 *	進化デモシーンへ進める
		 */
		private void requestFusionEvolveDemo()
		{
			// 使用素材。(positionは考慮しないとして...)
			eSamurai[] materials = this.m_Samurai.Data.RarityUpFeedId;
			// Drops None entries and offsets each id by MatrialSirialBase; the step at the pool
			// assignment subtracts it again, so the demo gets the same ids without the None
			// entries.
			uint[] materialSerials = materials.Where( v => v != eSamurai.None )
				.Select( v => (uint)v + cSamurai.MatrialSirialBase ).ToArray();
			
			// 更新用サーバー
			cGameServer server = this.ParamManager.GameServer;
			
			// 基本パラメータ
			GalnovoDemoDataPool.SamuraiRarityup_PreParam = this.m_Samurai;
			// The post-evolution unit is taken from the server's last composite result.
			GalnovoDemoDataPool.SamuraiRarityup_NewParam = server.getLastSamuraiComposited();
			GalnovoDemoDataPool.SamuraiRarityup_Materials = materialSerials
				.Select( v => (eSamurai)(v - cSamurai.MatrialSirialBase) )
				.ToArray();
			
			// 画面遷移
			SceneManager.NextDemoScene( "Evolution_unit", "Evolution_unit", "HomeUnitGrowthDetail" );
			
		}
		
		// 強化演出に進む。
		private void requestFusionUpgradeDemo()
		{
			// 離別/合成時にいろいろメンバが値を置換するので一時保存しておく
			cFusionUpgradeCalc sav = this.m_UpgradeCalc;
			
			// クノイチスキル
			bool hasKunoichi;
			// A missing or empty array, or a first id of 0, means no kunoichi skill effect in the
			// demo.
			uint[] idArr = this.ParamManager.GameServer.KunoichiSkill;
			if( idArr != null && 0 < idArr.Length )
			{
				hasKunoichi = !( idArr[0] == 0 );
			}
			else
			{
				hasKunoichi = false;
			}
			
			if( hasKunoichi )
			{
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = idArr;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.No003;
			}
			else
			{
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiIDArray = null;
				GalnovoDemoDataPool.SamuraiPowerup_KunoichiSkillID = eKunoichiSkill.None;
			}
			
			// The great-success flag is always false on this path.
			GalnovoDemoDataPool.SamuraiPowerup_GreatSuccess = false;
			
			// 基本パラメータ
			GalnovoDemoDataPool.SamuraiPowerup_PreParam = sav.SamuraiOld;
			// The demo compares the calculator's old snapshot with its current base unit.
			GalnovoDemoDataPool.SamuraiPowerup_NewParam = sav.BaseSamurai;
			
			// 限界試算チェック...
			GalnovoDemoDataPool.SamuraiPowerup_IsLevelMax = this.m_SynthUtil.checkUpgradeLimit( sav.BaseSamurai );
			
			// この時点で使用した素材を退避しておく
			int feedCount = 0;
			for( int i=0; i<sav.FeedData.Count; i++ )
			{
				if( sav.FeedData[i] != null && sav.FeedData[i].ID != 0 )
				{
					feedCount++;
				}
			}
			// The demo takes exactly 10 slots: extra feeds are dropped and short lists are padded
			// with None, e.g. 3 feeds fill slots 0 to 2 and slots 3 to 9 are None.
			int max = 10;
			GalnovoDemoDataPool.SamuraiPowerup_Materials = new eSamurai[ max ];
			for( int i=0; i<max; i++ )
			{
				// Null feed entries also become None.
				if( i < sav.FeedData.Count && sav.FeedData[i] != null )
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[i] = sav.FeedData[i].ID;
				}
				else
				{
					GalnovoDemoDataPool.SamuraiPowerup_Materials[i] = eSamurai.None;
				}
			}
			
			// 素材を使用していると次回、この武将を強化できなくなったりするので
			sav.ClearMaterials();
			
			// シーン遷移
			string demoScene = "Compose_unit";
			string demoCut = "Compose_unit01";
			string next = "HomeUnitGrowthDetail";
			// A unit at its growth limit comes back to Detail; otherwise Upgrade reopens with a
			// fresh snapshot. A null base falls back to the list.
			if( sav.BaseSamurai != null )
			{
				if ( sav.BaseSamurai.checkGrowthLimit() )
				{
					m_LocalData.TargetSamurai = sav.BaseSamurai;
					m_LocalData.PhaseRequest = ePhase.Detail;
				}
				else
				{
					m_LocalData.PhaseRequest = ePhase.Upgrade;
					m_LocalData.TargetSamurai = sav.BaseSamurai;
					m_LocalData.OldSamurai = new cSamurai( sav.BaseSamurai, false, false );
				}
			}
			else
			{
				m_LocalData.TargetSamurai = sav.BaseSamurai;
				m_LocalData.PhaseRequest = ePhase.List;
			}
			
			// The demo returns to this scene, where executePhaseInit reads the PhaseRequest set
			// above.
			SceneManager.NextDemoScene( demoScene, demoCut, next );
		}
	}
}
