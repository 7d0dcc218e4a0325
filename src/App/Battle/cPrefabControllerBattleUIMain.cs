/*
 * Builds and runs the battle screen's interface for solo, multiplayer and PVP fights, giving the
 * battle scene one object to call for commands, targeting, damage numbers, cut-ins, dialogs and
 * result screens. Create must run to completion first. It loads the asset bundles and builds
 * either a cBattleUISoloLoader (solo and multi) or a cBattleUIPvpLoader, and nearly every private
 * accessor then reads its sub-UI through one of those loaders. Long sequences are coroutines that
 * build a prefab controller, wait for it to report initialized or finished, then hide and destroy
 * it. Several methods test whether such a controller reference is non-null to tell whether that
 * sequence is under way. OnDestroy releases whatever is still held.
 */
using UnityEngine;
using System.Collections;
using Samurai.App.ActorSettings;
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.App.PVP;
using Samurai.SDebug;
using Samurai.Sound;
using Samurai.ThreeD;
using Samurai.UI;

namespace Samurai.App.Battle
{
	/// <summary>
	/// Overrides the aPrefabController lifecycle methods Awake, Start, Update and OnDestroy;
	/// Object, IsInitialize, IsPlaying, ParentScene and the manager shortcuts used throughout come
	/// from that base.
	/// </summary>
	public class cPrefabControllerBattleUIMain : aPrefabController
	{
		public cPrefabControllerBattleUIMain( aSceneController parentScene ) : base( parentScene )
		{
			// m_Generic is the shared line-message and modal dialog controller; ShowMessage and
			// the dialog coroutines call it directly, while only IsShowDialog and CloseDialog
			// check it for null first.
			m_Generic		= parentScene.GenericUI;
		}

		/* ---- インスタンス取得 ---------------------------------------------------- */
		private cPrefabControllerBattleUINumber Number { get { return m_Loader.Number; } }
		/// <summary>
		/// UIDamage, Number and TouchFullscreen read through m_Loader, so they exist in every mode
		/// once Create has chosen a loader.
		/// </summary>
		private cPrefabControllerBattleUIDamage UIDamage { get { return m_Loader.Damage; } }
		private cPrefabControllerBattleUITouchFullscreen TouchFullscreen { get { return m_Loader.TouchFullscreen; } }
		/// <summary>
		/// Accessors from here to CommandInfo, Command3 and TargetAllEnemy dereference m_SoloLoader
		/// without a check, so they may only be used in solo or multi battles; the guarded ones
		/// further down return null in PVP instead.
		/// </summary>
		private cPrefabControllerBattleUITeamOrder TeamOrder { get { return m_SoloLoader.TeamOrder; } }
		private cPrefabControllerBattleUITeamOrderEnemy TeamOrderEnemy { get { return m_SoloLoader.TeamOrderEnemy; } }
		private cPrefabControllerBattleUIEnemyStatus[] EnemyStatus { get { return m_SoloLoader.EnemyStatus; } }
		private cPrefabControllerBattleUITargetOne[] UITargetOne { get { return m_SoloLoader.TargetOne; } }
		private cPrefabControllerBattleUIOrderItem[] SamuraiItem { get { return m_SoloLoader.SamuraiItem; } }
		private cPrefabControllerBattleUIEnemySkillActivate EnemySkillActivate { get { return m_SoloLoader.EnemySkillActivate; } }
		private cPrefabControllerBattleUICommandInfo CommandInfo { get { return m_SoloLoader.CommandInfo; } }		// スキル解説
		private cPrefabControllerBattleUICommandMenu3 Command3 { get { return m_SoloLoader.Command3; } }		// コマンドメニュー
		private cPrefabControllerBattleUITargetAllEnemy TargetAllEnemy { get { return m_SoloLoader.TargetAllEnemy; } }	// 敵全員対象
		/// <summary>
		/// Picks the PVP loader's free camera panel when a PVP loader exists, otherwise the solo
		/// loader's, so it is valid in every mode after Create.
		/// </summary>
		private cMbUIControlButton TouchObject { get { return (m_PvpLoader == null ? m_SoloLoader.TouchObject : m_PvpLoader.TouchObject); } }	// フリーカメラ操作パネル
		private cPrefabControllerBattleUIStart UIStart	{ get { return ( m_SoloLoader == null ? null : m_SoloLoader.UIStart ); } }	// ターン開始時	[NULL: PVPは未生成のため]
		private cPrefabControllerBattleUIOrderCursor OrderCursor { get { return ( m_SoloLoader == null ? null : m_SoloLoader.OrderCursor ); } }	// 順番のハイライト	[NULL: PVPは未生成のため]
		private cPrefabControllerBattleUIMainOrderMenu  OrderMenu { get { return ( m_SoloLoader == null ? null : m_SoloLoader.OrderMenu ); } }	// 敵順
		private cPrefabControllerBattleUIControlPanel ControlPanel { get { return ( m_SoloLoader == null ? null : m_SoloLoader.ControlPanel ); } }
		private cPrefabControllerBattleUIWave WaveAnnounce { get { return ( m_SoloLoader == null ? null : m_SoloLoader.WaveAnnounce ); } }	// 波の数
		/// <summary>
		/// Created in Create, which then waits for IsLoading to clear before finishing; OnDestroy
		/// releases it and sets it back to null.
		/// </summary>
		public cPrefabControllerBattleUIFilter uiFilter { get; private set; }					// 画面フイルター
		private cPrefabControllerBattleUIPvpMain UIPvp { get { return m_PvpLoader.UIPvp; } }		// PVP用
	
		/// <summary>
		/// Only multiplayer battles create a chat manager, so this is null in solo and PVP battles.
		/// </summary>
		public cChatManager ChatManager	{ get { return m_ChatManager; } }

		/* ---- 内容取得 ------------------------------------------------------------ */
		// デバッグモード
		public bool DebugDown				{ get { return false; } }
		/// <summary>
		/// Every debug getter in this group returns the constant false, so any caller that reads
		/// them always gets the non-debug behaviour.
		/// </summary>
		public bool DebugPursuit100			{ get { return false; } }
		public bool DebugSkill100			{ get { return false; } }
		public bool DebugCostFree			{ get { return false; } }
		public bool DebugInfinitySamurai	{ get { return false; } }
		public bool DebugInfinityEnemy		{ get { return false; } }
		public bool DebugSkill5				{ get { return false; } }
		public bool DebugCollabo			{ get { return false; } }
		public bool DebugMortalSamurai		{ get { return false; } }	// 侍が死ぬフラグをオフ
		public bool DebugMortalEnemy		{ get { return false; } }	// 敵が死ぬフラグをオフ
		public bool DebugIntimacyMax		{ get { return false; } }	// 絆を最大に設置する
		public bool DebugReserveSamurai		{ get { return false; } }	// 編成外の侍を四人目に設定する

		// 敵の表示制御
		public bool Wave							{ get{ return m_Wave; } set{ m_Wave = true; } }
		/// <summary>
		/// True only while showSamuraiStatusDetail is running; isShowableSamuraiThumbnail uses it
		/// to refuse a second detail view.
		/// </summary>
		public bool isShowingSamuraiStatusDetail	{ get{ return m_isShowingSamuraiStatusDetail; } }
		public bool isShowingEnemyStatusDetail		{ get{ return m_isShowingEnemyStatusDetail; } }
		public bool KunoichiCommandEnable			{ get{ return m_KunoichiCommandEnable; } set{ m_KunoichiCommandEnable = value; } }
		/// <summary>
		/// Turning member change on also clears m_MemberChangeExecuted, so a result from an earlier
		/// window cannot be read as the result of the next one; turning it off leaves the last
		/// result in place.
		/// </summary>
		public bool MemberChangeEnable				{ 
			get{ return m_MemberChangeEnable; } 
			set{
				m_MemberChangeEnable = value;

				if( m_MemberChangeEnable == true )
				{
					m_MemberChangeExecuted = false;
				}
			}
		}
		public bool MemberChangeExecuted			{get{ return m_MemberChangeExecuted; } set{ m_MemberChangeExecuted = value; } }
		public bool isTargetEnemySide				{get{ return m_isTargetEnemySide; } set{ m_isTargetEnemySide = value; } }
		/// <summary>
		/// Changed only through changeIndexTargetMarkCommon, which ignores indices outside 0 to
		/// EnemyStatus.Length - 1, so it stays a valid EnemyStatus index.
		/// </summary>
		public int TargetEnemyIndex					{get{ return m_TargetEnemyIndex;} }
		/// <summary>
		/// Holds the item picked in the last UseMobileItemMulti run; that coroutine resets it to
		/// null when it starts, so null means nothing was picked this time.
		/// </summary>
		public cItem ItemMulti						{get{ return m_ItemMulti;} }
		/// <summary>
		/// Index into UITargetOne of the marker whose sprite is lit; TargetOne, UpdateTargetOne and
		/// the Inc/Dec methods keep it in step with the highlight.
		/// </summary>
		public int TargetIndex						{get{ return m_TargetIndex;} set{ m_TargetIndex = value; } }

		public bool isPreloadAllAttackCutIn			{get{ return m_isPreloadAllAttackCutIn;} }
		/// <summary>
		/// Reads ControlPanel without a null check, so it is only valid in solo and multi battles.
		/// </summary>
		public bool isFFMode						{get{ return ControlPanel.isFFMode; } }

		/* ---- メンバ変数 ---------------------------------------------------------- */
		private bool m_isShowTargetAll = false;
		/// <summary>
		/// Tween group ids passed to m_tween.Play; Awake plays the hide group so the main buttons
		/// start out hidden.
		/// </summary>
		private const int TWEEN_GROUP_MAINBUTTON_SHOW = 200;
		private const int TWEEN_GROUP_MAINBUTTON_HIDE = 201;
		/// <summary>
		/// These names are both requested from the battle bundle in Create and looked up again with
		/// GetObjectFromName, so the two uses must stay the same string.
		/// </summary>
		private const string AllAttackCutInFadeName = "seni_whiteout";
		private const string TechniqueCutInName = "technique_CutIn";

		/// <summary>
		/// Skill icon template taken from the common bundle; the PVP loader, the enemy skill
		/// cut-ins and PreloadSamuraiCutIn all instantiate icons from it.
		/// </summary>
		private UnityEngine.Object m_UISkillIconBaseObject = null;

		/// <summary>
		/// Exists only while showEnemyStatusDetail is running; that coroutine returns at once when
		/// it is already set, so only one enemy detail window opens at a time.
		/// </summary>
		private cPrefabControllerBattleUIEnemyDetail			m_EnemyDetail					= null;
		private cBattleUISoloLoader								m_SoloLoader					= null;
		private cBattleUIPvpLoader								m_PvpLoader						= null;
		/// <summary>
		/// Aliases whichever concrete loader Create built; after Create exactly one of m_SoloLoader
		/// and m_PvpLoader is non-null, because multi takes priority over PVP and both other paths
		/// build the solo loader.
		/// </summary>
		private aBattleUIBaseLoader								m_Loader						= null;

		private Samurai.App.Common.cChatManager					m_ChatManager	= null;

		/// <summary>
		/// Each *Src object is an inactive template instantiated once in Create; the cut-in
		/// controllers are rebuilt from these templates with CreateFromObject before each play and
		/// destroyed afterwards, while the templates themselves stay.
		/// </summary>
		private UnityEngine.GameObject								m_SpecialInstructionCutInSrc	= null;
		private cPrefabControllerBattleUISpecialInstructionCutIn	m_SpecialInstructionCutIn		= null;		// 必殺技カットイン
		private UnityEngine.GameObject								m_AllAttackCutInFadeSrc			= null;
		private cPrefabControllerBattleUIAllAttackCutInFade			m_AllAttackCutInFade			= null;		// 背景カットイン
		private UnityEngine.GameObject								m_TechniqueCutInSrc				= null;
		private cPrefabControllerBattleUITechniqueCutIn				m_TechniqueCutIn				= null;		// スキルカットイン

		/// <summary>
		/// One skill cut-in slot per samurai; m_CutIn4Ref counts the SamuraiCutIn calls currently
		/// using a slot, so overlapping calls on the same slot share one cut-in and only the last
		/// to finish destroys it.
		/// </summary>
		private cPrefabControllerBattleUISkillCutIn[]				m_CutIn4 = new cPrefabControllerBattleUISkillCutIn[cBattleUIUtility.SamuraiMax];	// スキルカットイン用
		private int[]												m_CutIn4Ref = new int[cBattleUIUtility.SamuraiMax];
		private Samurai.App.Common.cPrefabControllerCommonUISkillIcon[]	m_SkillIcon = new Samurai.App.Common.cPrefabControllerCommonUISkillIcon[cBattleUIUtility.SamuraiMax];
		/// <summary>
		/// A command cut-in slot is filled only while SamuraiCommandCutIn is running for it;
		/// IsCutIn reports true while any slot is filled.
		/// </summary>
		private cPrefabControllerBattlecommand_CutIn[]				m_CutIn5 = new cPrefabControllerBattlecommand_CutIn[cBattleUIUtility.SamuraiMax];	// コマンドカットイン用

		/// <summary>
		/// Kunoichi swap cut-ins per slot, filled by PreloadAddKunoichiCutIn and cleared by
		/// AddKunoichiCutIn once the animation has finished.
		/// </summary>
		private cPrefabControllerBattleUINewCommer[]				m_NewCommer = new cPrefabControllerBattleUINewCommer[ cBattleUIUtility.SamuraiMax ];	// くのいち入れ替える用

		/// <summary>
		/// Always created in Create, whatever the mode, so ShowCommand, SetKunoichiMode and
		/// ShowChangeButton use it without a null check.
		/// </summary>
		private Samurai.App.Common.cPrefabControllerCommonUIMemberChange m_MemberChange = null;			// メンバー変更UI
		private bool					m_MemberChangeExecuted	= false;					// 公開用：メンバー変更終了チェック

		/// <summary>
		/// None means no tutorial is pending; checkTutorialExist stores a lookup result here and
		/// Tutorial sets it back to None after playing it.
		/// </summary>
		private Samurai.App.Common.eFirstTutorial					m_TutorialID = Samurai.App.Common.eFirstTutorial.None;	// チュートリアル情報
		/// <summary>
		/// Particle sets from the battle bundle; the kunoichi set is loaded only in plain solo
		/// battles, and CreateUIParticleFromPosition falls back to it when a name is missing from
		/// m_UIParticles.
		/// </summary>
		private cSoCommonSettings									m_UIParticles;
		private cSoCommonSettings									m_UIParticlesKunoichi;
		private cPrefabControllerBattleUIOnemore					m_Onemore		= null;

		/// <summary>
		/// Fixed pool of enemy skill cut-ins created and hidden in Create; playSkillCutInEnemy
		/// reuses them by index and OnDestroy destroys them.
		/// </summary>
		private cPrefabControllerBattleUISkillCutInEnemy[]		m_SkillCutInEnemy = new cPrefabControllerBattleUISkillCutInEnemy[cBattleUIUtility.SkillCutInEnemyMax];

		private cMbUIInOutAnimationTween		m_tween;			// 全体をスライドさせるためのTweenアニメ
		/// <summary>
		/// Cameras saved by SamuraiSpecialCutInBack so that SamuraiSpecialCutIn can pass them to
		/// InitFixedCameraClearFlags again and then drop them.
		/// </summary>
		private Camera[]						m_CameraArray = null;
		/// <summary>
		/// True while SamuraiSpecialCutInBack is building the background, so callers can wait
		/// before starting the special cut-in.
		/// </summary>
		private bool							m_waitSamuraiSpecialCutInBack = false;
		/// <summary>
		/// Created with the object, driven every frame from Update, given its damage UI and loader
		/// in Create, and destroyed in OnDestroy.
		/// </summary>
		private cBattleEffectFactory m_BattleEffectFactory = new cBattleEffectFactory();
		private cMbBattlePoint					m_BattlePoint;

		public bool waitSamuraiSpecialCutInBack	{get{ return m_waitSamuraiSpecialCutInBack; }}
		// フィールド参照
		private cMbFieldSettings		m_Field;
		public cMbFieldSettings Field	{ set{ m_Field = value; } }

		// 戦場位置取得管理
		public cMbBattlePoint BattlePoint
		{
			// WorldToScreen and every method that places damage numbers or effects read
			// m_BattlePoint.ActiveCamera, so this must be assigned before any of them is called.
			get{ return m_BattlePoint; }

			set
			{
				// The setter dereferences the new value, so it must not be set to null.
				m_BattlePoint = value;
				m_BattlePoint.FreeCameraTouchButton = TouchObject;	// ここでセットしているのは、イベントバトルの終了後にフリーカメラ操作が再開されない不具合対策
			}
		}


		// アイテムの使用フラグ
		private bool						m_UseMobileItemFlag	= false;	// 使用したかどうかのフラグ
		/// <summary>
		/// Set by UseMobileItemMulti for the caller to apply; the solo path applies the item itself
		/// and leaves this untouched.
		/// </summary>
		private cItem						m_ItemMulti			= null;		// マルチ使用したアイテム

		private bool m_isShowingSamuraiStatusDetail	= false;
		private bool m_isShowingEnemyStatusDetail	= false;

		/// <summary>
		/// Thumbnail caches: a non-null slot means this controller loaded that atlas and must
		/// release it; each release method calls releaseThumbAtlas and then clears the slot. The
		/// kunoichi array is indexed by kunoichi ID.
		/// </summary>
		private Samurai.App.Common.cKunoichiData[]	m_thumbKunoichiData = new Samurai.App.Common.cKunoichiData[ Samurai.App.Common.cKunoichiData.Count ];	// サムネイル参照
		private Samurai.App.Common.cSamuraiData[]	m_thumbSamuraiData = new Samurai.App.Common.cSamuraiData[ cDeck.SamuraiMax ];	// サムネイル参照
		private Samurai.App.Common.cSamuraiData[]	m_thumbRivalSamuraiData = new Samurai.App.Common.cSamuraiData[ 7 ];	// サムネイル参照
		private Samurai.App.Common.cEnemyData[]		m_thumbEnemyData = new Samurai.App.Common.cEnemyData[ cBattleUIUtility.EnemyMax ];	// サムネイル参照

		// 敵をタッチしてターゲットが切り替わる
		private bool	m_isTargetEnemySide = false;	// 敵にすべきかどうか
		/// <summary>
		/// Index of the enemy that carries the multiplayer target mark; it starts at 0, which
		/// changeMultiplayMode uses for the first mark.
		/// </summary>
		private int		m_TargetEnemyIndex = 0;			// 現在敵対象のIndex

		private int m_TargetIndex = 0;		// 指示対象

		private Samurai.App.Generic.cSceneControllerGenericMain m_Generic;		// 汎用モーダルダイアログ
		private cMbCriAtomSource	m_Jingle = null;	// 勝敗ジングル

		/// <summary>
		/// Last index passed to SetOrderCursor; showTurnMenu hands it to OrderMenu.Setup so the
		/// menu opens at the current actor.
		/// </summary>
		private int m_OrderIndex = 0;			// 敵順のインデックス

		/// <summary>
		/// Turn returns early when asked for the number already stored, so the turn effect, sound
		/// and voice play once per new turn.
		/// </summary>
		private int m_TurnNumber;
		private bool m_isPvp		= false;
		/// <summary>
		/// Last Yes/No answer, written by the SetYesNoFlag callback that ShowYesNoDialog registers;
		/// it keeps that value until another dialog answers, and only Awake resets it.
		/// </summary>
		private bool m_YesNoFlag	= false;	// Yes/Noダイアログでの回答
		/// <summary>
		/// changeMultiplayMode sets both flags to false, so multiplayer battles start with kunoichi
		/// commands and member change disabled.
		/// </summary>
		private bool m_KunoichiCommandEnable	= true;	// スキル発動可能フラグ
		private bool m_MemberChangeEnable		= true;	// メンバー変更可能フラグ

		/// <summary>
		/// False until setSamuraiItemTouchEnable turns it on; while false,
		/// isShowableSamuraiThumbnail returns false.
		/// </summary>
		private bool m_EnableSamuraiStatus	= false;

		/// <summary>
		/// Loaded by the first PreloadSamuraiCutIn call, marked Permanently so later cut-ins reuse
		/// it, and released in OnDestroy.
		/// </summary>
		private cAssetBundleBinder	m_cutinBinder = null;
		/// <summary>
		/// In PVP battles this refers to m_PvpLoader.UIStart; ShowBattleStart shows it in place of
		/// the solo UIStart.
		/// </summary>
		private cPrefabControllerEmpty			m_UIStart_Pvp	= null;	// ダミー
		/// <summary>
		/// Number of PVP skill cut-ins in progress; raised before and lowered after each
		/// SamuraiSkillCutInPvp, so isPlayingSamuraiSkillCutInPvp is true while any is running.
		/// </summary>
		private int m_SkillCutInCounterPvp = 0;
		private bool m_Wave = false;

		/// <summary>
		/// Each of these screens is non-null only between its creation and its release, and several
		/// methods check for null to tell whether the screen is up.
		/// </summary>
		private Samurai.App.PVP.cPrefabControllerPVPUIPvPJudgment		m_PvpJudgement;
		private cPrefabControllerBattleUIFinish							m_Finish			= null;
		private cPrefabControllerBattleUIAllAttackFinish				m_AllAttackFinish	= null;
		private cPrefabControllerFieldUIQuestFailure					m_GameOver			= null;
		private cPrefabControllerBattleUIPursuance						m_Pursuance			= null;
		private cPrefabControllerCommonUISpecialCutInBack				m_CutInBack			= null;

		private cPrefabControllerBattleUITurn							m_Turn;
		private cPrefabControllerCommonUIUseMobileItem					m_UseMobileItem;

		private cPrefabControllerBattleUIAllAttackCutIn					m_AllAttackCutIn;
		private bool													m_isPreloadAllAttackCutIn	= false;

		private cPrefabControllerBattleUIEnemyStatusTarget m_EnemyStatusTarget = null;
		/// <summary>
		/// Built only in multiplayer battles, both from the same prefab; changeToStandby turns the
		/// second one into the reserve kunoichi variant.
		/// </summary>
		private cPrefabControllerBattleUIMainMultiNext m_MultiNext;			// 次の操作へ進む
		private cPrefabControllerBattleUIMainMultiNext m_MultiStandby;		// 控えのくのいち用

		/* ---- 初期化 -------------------------------------------------------------- */
		public override void Awake()
		{
			// m_tween comes from the controlled object itself; playing the hide group here means
			// the main buttons begin hidden before anything is shown.
			m_tween = Object.GetComponent<cMbUIInOutAnimationTween>();
			m_YesNoFlag = false;
			ShowInit();
			m_tween.Play( TWEEN_GROUP_MAINBUTTON_HIDE, null, false, true );
		}

		/* ---- 破棄 ---------------------------------------------------------------- */
		public override void OnDestroy()
		{
			// Thumbnails and particles are released first; each owned sub-controller is destroyed
			// only when present and then set to null, so nothing is destroyed twice.
			ReleaseParticleResource();
			releaseThumbAtlas();

			if( m_Onemore != null )
			{
				m_Onemore.Destroy( true );
				m_Onemore = null;
			}

			if( m_MemberChange != null )
			{
				m_MemberChange.Destroy( true );
				m_MemberChange = null;
			}

			if( m_EnemyDetail != null )
			{
				m_EnemyDetail.Destroy( true );
				m_EnemyDetail = null;
			}

			for( int i = 0; i < cBattleUIUtility.SkillCutInEnemyMax; i++ )
			{
				if( m_SkillCutInEnemy[i] != null )
				{
					m_SkillCutInEnemy[i].Destroy( true );
					m_SkillCutInEnemy[i] = null;
				}
			}

			m_isShowTargetAll = false;

			if( m_MultiNext != null )
			{
				m_MultiNext.Destroy( true );
				m_MultiNext = null;
			}

			if( m_MultiStandby != null )
			{
				m_MultiStandby.Destroy( true );
				m_MultiStandby = null;
			}

			if( m_EnemyStatusTarget != null )
			{
				m_EnemyStatusTarget.Destroy( true );
				m_EnemyStatusTarget = null;
			}

			if( m_UIStart_Pvp != null )
			{
				m_UIStart_Pvp.Destroy( true );
				m_UIStart_Pvp = null;
			}

			if( m_Loader != null )
			{
				m_Loader.Destroy();
				m_Loader = null;
			}

			// The effect factory is not set to null after Destroy, so Update keeps calling it.
			m_BattleEffectFactory.Destroy();

			if( m_cutinBinder != null )
			{
				m_cutinBinder.Release();
				m_cutinBinder = null;
			}

			if( uiFilter != null )
			{
				uiFilter.Release();
				uiFilter = null;
			}

			// Done last because it also stops a jingle that Finish or ShowGameOver kept alive.
			ReleaseGameOverResource();
		}

		public override void Start()
		{
			// InitializeEnd marks the controller as initialized; Update does nothing until
			// IsInitialize is true.
			InitializeEnd();
		}

		/* ---- 更新 ---------------------------------------------------------------- */
		public override void Update()
		{
			// Only the effect factory needs per-frame work here; everything else is driven by the
			// battle scene's coroutines.
			if( IsInitialize == false )
			{
				return;
			}

			if( m_BattleEffectFactory != null )
			{
				m_BattleEffectFactory.Update();
			}

			if( IsPlaying == true )
			{
				return;
			}
		}

		/* ---- スキルカットイン開始処理 -------------------------------------------- */
		private static string PreOugiCutInName
		{
			get
			{
				// Formats the current player kunoichi ID as three digits; for ID 7 this gives
				// "pre_ougi_007". Create uses it both to request and to look up the asset, so the
				// ID must not change between those two calls.
				return string.Format( "pre_ougi_{0:000}", ( int )( cGameManager.GetInstance().ParamManager.Player.Kunoichi.ID ) );
			}
		}

		/* ---- 戦場UI生成 ---------------------------------------------------------- */
		public System.Collections.IEnumerator Create( bool	is_multi, bool is_pvp = false )
		{
			// The list is reused for two requests: it is cleared after the common request so
			// common asset names are not asked for again from the battle bundle.
			System.Collections.Generic.List<string> BinderList = new System.Collections.Generic.List<string>();
			string kunoichiABName = string.Empty;

			SDebug.cLoadCheck lc = new SDebug.cLoadCheck( eTTY.Battle );
			lc.TimeLog( "ui create start" );
			m_isPvp = is_pvp;

			cResourceManager rm = ParentScene.ResourceManager;

			BinderList.Add( "UISkillIcon" );
			BinderList.Add( "UIHexIcon" );
			cAssetBundleBinder commonBinder = rm.LoadBinder( "UI/Common", BinderList.ToArray() );
			BinderList.Clear();

			// Multi is checked before PVP, so a call with both flags set builds the multi set;
			// only plain solo battles add the kunoichi bundle.
			if( is_multi )
			{
				BinderList.Add( "UISoloMain" );
				BinderList.Add( "UIEnemyStatusTarget" );
				BinderList.Add( "UIMainMultiNext" );
			}
			else if( is_pvp )
			{
				BinderList.Add( "UIPvpMain" );
			}
			else
			{
				BinderList.Add( "UISoloMain" );

				// 必殺技
				kunoichiABName = string.Format( "BattleKunoichi{0:000}", ( int )( ParamManager.Player.Kunoichi.ID ) );
				BinderList.Add( kunoichiABName );
			}
			BinderList.Add( "UIOnemore" );
			BinderList.Add( "UISkillCutInEnemy" );
			BinderList.Add( "UIOrderItem" );
			BinderList.Add( "Battle001" );

			BinderList.Add( PreOugiCutInName );
			BinderList.Add( AllAttackCutInFadeName );
			BinderList.Add( TechniqueCutInName );
			BinderList.Add( "UIFilter" );

			cAssetBundleBinder battleBinder = rm.LoadBinder( "UI/Battle", BinderList.ToArray() );

			// Both binder requests were issued before the first wait, so the coroutine resumes
			// only when both are loaded.
			while( battleBinder.IsLoading )	{ yield return null; }
			while( commonBinder.IsLoading )	{ yield return null; }

			lc.TimeLog( "ui load binder" );

			// UIを生成
			cAssetBundle common_ab = commonBinder.assetBundle;
			// Both bundles are referenced before any object is taken from them; they are unloaded
			// with Unload(false) once the particle sets have been initialized.
			common_ab.AddReference();
			cAssetBundle battle_ab = battleBinder.assetBundle;
			battle_ab.AddReference();


			m_UISkillIconBaseObject = common_ab.GetObjectFromName( "UISkillIcon" );

			// Multi battles use the solo loader too, which is why the solo-only accessors work in
			// multiplayer; only the PVP loader is handed the skill icon template.
			if( is_multi )
			{
				m_SoloLoader = new cBattleUISoloLoader( ParentScene, battle_ab.GetObjectFromName( "UISoloMain" ) );
				m_Loader = m_SoloLoader;
			}
			else if( is_pvp == true )
			{
				m_PvpLoader = new cBattleUIPvpLoader( ParentScene, battle_ab.GetObjectFromName( "UIPvpMain" ), m_UISkillIconBaseObject );
				m_Loader = m_PvpLoader;
			}
			else
			{
				m_SoloLoader = new cBattleUISoloLoader( ParentScene, battle_ab.GetObjectFromName( "UISoloMain" ) );
				m_Loader = m_SoloLoader;
			}

			// The loader gets the order item and hex icon templates before createPrefab(this)
			// builds its sub-UIs.
			m_Loader.createGameObjectUIOrderItem( battle_ab.GetObjectFromName( "UIOrderItem" ) );


			// The member change window is created and awaited for every mode before the loader's
			// prefabs are built.
			m_MemberChange = new cPrefabControllerCommonUIMemberChange( ParentScene );
			yield return cGameManager.StartCoroutine( m_MemberChange.Create() );

			m_Loader.createGameObjectUIHexIcon( common_ab.GetObjectFromName( "UIHexIcon" ) );
			m_Loader.createPrefab( this );

			m_Onemore = new cPrefabControllerBattleUIOnemore( ParentScene );
			rm.InstantiatePrefabUI( battle_ab.GetObjectFromName( "UIOnemore" ), m_Onemore, eLayer.UI, string.Empty );
			// Shown with zero duration straight away; in solo battles it is parented under Object
			// further down.
			m_Onemore.Show( 0.0f );

			// Each enemy skill cut-in gets its own icon from the template and starts hidden until
			// playSkillCutInEnemy plays it.
			for( int i = 0; i < cBattleUIUtility.SkillCutInEnemyMax; i++ )
			{
				m_SkillCutInEnemy[i] = new cPrefabControllerBattleUISkillCutInEnemy( ParentScene );
				rm.InstantiatePrefabUI( battle_ab.GetObjectFromName( "UISkillCutInEnemy" ), m_SkillCutInEnemy[i], eLayer.UI, string.Empty );
				m_SkillCutInEnemy[i].initSkillIcon( m_UISkillIconBaseObject );
				m_SkillCutInEnemy[i].Hide( 0.0f );
			}

			if( is_multi == true )
			{
				// ターゲットマーク
				m_EnemyStatusTarget = new cPrefabControllerBattleUIEnemyStatusTarget( ParentScene );
				rm.InstantiatePrefabUI( battle_ab.GetObjectFromName( "UIEnemyStatusTarget" ), m_EnemyStatusTarget, eLayer.UI, string.Empty );

				// 次の操作へ進む
				m_MultiNext = new cPrefabControllerBattleUIMainMultiNext( ParentScene );
				rm.InstantiatePrefabUI( battle_ab.GetObjectFromName( "UIMainMultiNext" ), m_MultiNext, eLayer.UI, string.Empty );
				m_MultiNext.Hide( 0.0f );

				// 控えのくのいち用
				m_MultiStandby = new cPrefabControllerBattleUIMainMultiNext( ParentScene );
				rm.InstantiatePrefabUI( battle_ab.GetObjectFromName( "UIMainMultiNext" ), m_MultiStandby, eLayer.UI, string.Empty );
				m_MultiStandby.changeToStandby();
				m_MultiStandby.Hide( 0.0f );
			}

			// m_isPvp was just set from is_pvp, and in PVP m_PvpLoader is the loader built above.
			if( m_isPvp == true )
			{
				m_UIStart_Pvp = m_PvpLoader.UIStart;
			}

			// レイヤー設定
			rm.AttachPrefabUI( m_Loader.getGameObjectUIMain(), this, eLayer.UI );	// UI

			// Loading starts here; Create waits for IsLoading to clear near its end.
			uiFilter = new cPrefabControllerBattleUIFilter();

			// Each template is instantiated once, parented under Object with its local transform
			// kept, and left inactive until a cut-in is built from it.
			m_SpecialInstructionCutInSrc = UnityEngine.Object.Instantiate( battle_ab.GetObjectFromName( PreOugiCutInName ) ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( m_SpecialInstructionCutInSrc, Object, true );
			m_SpecialInstructionCutInSrc.SetActive( false );

			m_AllAttackCutInFadeSrc = UnityEngine.Object.Instantiate( battle_ab.GetObjectFromName( AllAttackCutInFadeName ) ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( m_AllAttackCutInFadeSrc, Object, true );
			m_AllAttackCutInFadeSrc.SetActive( false );

			m_TechniqueCutInSrc = UnityEngine.Object.Instantiate( battle_ab.GetObjectFromName( TechniqueCutInName ) ) as GameObject;
			CSTransform.SetParentNoChangeLocalTransform( m_TechniqueCutInSrc, Object, true );
			m_TechniqueCutInSrc.SetActive( false );

			lc.TimeLog( "ui main" );

			// Initialization is awaited before the bundles are unloaded below.
			m_UIParticles = battle_ab.GetObjectFromName( "Battle001" ) as cSoCommonSettings;
			yield return m_UIParticles.Initialize();
			if( kunoichiABName != string.Empty )
			{
				m_UIParticlesKunoichi = battle_ab.GetObjectFromName( kunoichiABName ) as cSoCommonSettings;
				yield return m_UIParticlesKunoichi.Initialize();
			}

			common_ab.Unload( false );
			battle_ab.Unload( false );

			lc.TimeLog( "ui particle" );

			// The factory needs the damage UI and the loader before any BattleEffect call.
			m_BattleEffectFactory.Damage = UIDamage;
			m_BattleEffectFactory.Loader = m_Loader;

			// ダメージ関連の初期化
			TouchFullscreen.Show( 0.0f );
			SetEnabledTouchFullscreen( false );

			// 全員共通

			// 数字
			Number.setRootObject( Object, false, ( Number.Object.layer != Object.layer ) );
			// ダメージ
			UIDamage.setRootObject( Object, false, ( UIDamage.Object.layer != Object.layer ) );
			// The third setRootObject argument is true only when the child's layer differs from
			// Object's layer; UIDamage is given the same Number instance.
			UIDamage.NumberObject = Number;
			m_BattleEffectFactory.SetRootObject( Object );
			// 全画面タッチ受付
			TouchFullscreen.setRootObject( Object, false, ( TouchFullscreen.Object.layer != Object.layer ) );

			// m_isPvp equals is_pvp here, so the inner check always passes inside this branch.
			if( is_pvp )
			{
				if( m_isPvp )
				{
					// The PVP main UI is created on the UI_Over layer before its preload is
					// started.
					yield return cGameManager.StartCoroutine( UIPvp.Create( eLayer.UI_Over ) );

					// 準備中 バトルロード情報作成. プリロード開始.
					UIPvp.StartPreload();
				}

				// PVP
				UIPvp.setRootObject( Object, false, ( UIPvp.Object.layer != Object.layer ) );

				m_UIStart_Pvp.setRootObject( Object, false, ( m_UIStart_Pvp.Object.layer != Object.layer ) );
			}
			else
			{
				// Non-PVP branch: every accessor used below reads m_SoloLoader, which this branch
				// is guaranteed to have.
				EnemySkillActivate.Hide( 0.0f );

				// 敵
				for( int i = 0; i < cBattleUIUtility.EnemyMax; i++ )
				{
					EnemyStatus[i].setRootObject( Object, false, ( EnemyStatus[i].Object.layer != Object.layer ) );
				}

				// 自分たち
				for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
				{
					// Each HUD order item sits in the slot position TeamOrder gives for the same
					// index and uses TeamOrder's fast and slow HP blink tweens.
					SamuraiItem[i].setRootObject( TeamOrder.Root, false, ( SamuraiItem[i].Object.layer != TeamOrder.Root.layer ) );	// MainUI.layerにすると侍アイコンの選択不具合
					SamuraiItem[i].SetHPBlinkTween( TeamOrder.HPGaugeBlinkTween_Fast, TeamOrder.HPGaugeBlinkTween_Slow );	// キュートンによるHP警告の設定
					SamuraiItem[i].SetPosition( TeamOrder.GetOrderPosition( i ).transform.localPosition );				// キュートンによるHP警告の位置
				}

				// 敵スキルカットインの位置を設定する
				for( int i = 0; i < cBattleUIUtility.SkillCutInEnemyMax; i++ )
				{
					// Enemy cut-in i is parented to TeamOrderEnemy's enemy position i, so that
					// panel must supply SkillCutInEnemyMax positions.
					m_SkillCutInEnemy[i].setParent( TeamOrderEnemy.GetEnemyPosition( i ) );
				}

				// The cursor is deactivated while it is re-parented and activated again
				// afterwards; it starts on the first samurai item.
				OrderCursor.SetSafeActive( false );
				OrderCursor.setRootObject( SamuraiItem[0].Object, false, ( OrderCursor.Object.layer != SamuraiItem[0].Object.layer ) );
				OrderCursor.SetSafeActive( true );

				// 単体
				for( int i = 0; i < cBattleUIUtility.EnemyMax; i++ )
				{
					UITargetOne[i].setRootObject( Object, false, ( UITargetOne[i].Object.layer != Object.layer ) );
				}
		
				// ボタン類
				
				UIStart.setRootObject( Object, false, ( UIStart.Object.layer != Object.layer ) );
				// Buttons and panels are parented under Object only after they exist in the solo
				// loader.
				EnemySkillActivate.setRootObject( Object, false, ( EnemySkillActivate.Object.layer != Object.layer ) );
				ControlPanel.setRootObject( Object, false, ( ControlPanel.Object.layer != Object.layer ) );
				CommandInfo.setRootObject( Object, false, ( CommandInfo.Object.layer != Object.layer ) );
				WaveAnnounce.setRootObject( Object, false, ( WaveAnnounce.Object.layer != Object.layer ) );
				Command3.setRootObject( Object, false, ( Command3.Object.layer != Object.layer ) );	// コマンドメニュー

				// 繰り返し選択に使用する
				TargetAllEnemy.setRootObject( Object, false, ( TargetAllEnemy.Object.layer != Object.layer ) );

				// Plain solo only: Command3 gets the player's kunoichi and starts outside kunoichi
				// mode, and the enemy order menu is built from the loader and the EnemyStatus
				// array.
				if( is_multi == false )
				{
					Command3.setKunoichi( ParamManager.Player.Kunoichi );
					Command3.KunoichiMode	= false;

					// 敵順
					OrderMenu.Create( m_SoloLoader, EnemyStatus );
					OrderMenu.setRootObject( Object, false, ( OrderMenu.Object.layer != Object.layer ) );
					// 下連撃
					m_Onemore.setRootObject( Object, false, ( m_Onemore.Object.layer != Object.layer ) );
				}
			}

			// Multiplayer mode disables kunoichi commands and member change and places the target
			// mark before the chat manager is set up.
			if( is_multi == true )
			{
				changeMultiplayMode();
				m_ChatManager = new cChatManager();
				yield return cGameManager.StartCoroutine( m_ChatManager.SetUp( ParentScene, true ) );
			}

			while( uiFilter.IsLoading )
			{
				yield return null;
			}
	
			// The binders are released only after every object has been taken from their bundles.
			commonBinder.Release();commonBinder = null;
			battleBinder.Release();battleBinder = null;

			// Called last, after every template lookup through the loader is done.
			m_Loader.clearObject();

			lc.TimeLog( "ui create end" );
		}

		/* ---- カメラ位置から数値を計算 -------------------------------------------- */
		public Vector3 WorldToScreen( Vector3 pos )
		{
			// Maps the world point through the active battle camera and rescales pixels to a 1136
			// by 640 space centred on 0. With Screen.width 2272 and a pixel x of 1704, x becomes
			// 1136 * (0.75 - 0.5) = 284; the screen centre maps to 0 and the edges to ±568 and
			// ±320. z keeps the camera depth, which getDamageScale uses.
			Camera	cam = m_BattlePoint.ActiveCamera.camera;
			Vector3	ret = cam.WorldToScreenPoint( pos );
			ret.x = 1136.0f * ( (ret.x/ Screen.width) - 0.5f );
			ret.y =  640.0f * ( (ret.y/Screen.height) - 0.5f );
			return ret;
		}

		public Vector3 WorldToScreen2( Vector3 pos )
		{
			// Returns raw pixel coordinates from the same camera without the rescaling
			// WorldToScreen applies.
			Camera	cam = m_BattlePoint.ActiveCamera.camera;
			Vector3	ret = cam.WorldToScreenPoint( pos );
			return ret;
		}

		/* ==== コマンド ==================================================================== */

		/* ---- 選択された行動結果を保存 -------------------------------------------- */
		public void SetActionCommand( Samurai.App.Common.cSamurai samurai)
		{
			Command3.SetActionCommand( samurai );
		}

		public void SetActionCommand( Samurai.App.Common.cKunoichi kunoichi, bool escape, bool tower )
		{
			// The kunoichi command is told whether the leader samurai is still alive; the deck
			// must have a leader, because its IsDead is read without a null check.
			Samurai.App.Common.cSamurai samurai = ParamManager.Player.Deck.getLeaderSamurai();
			Command3.SetKunoichiCommand( kunoichi, escape, ( samurai.IsDead == false ), tower );
		}

		public void SetKunoichiCommand( Samurai.App.Common.cKunoichi kunoichi, bool escape, bool tower )
		{
			// くノ一
			SetActionCommand( kunoichi, escape, tower );
		}

		public void SetKunoichiCommandMulti( Samurai.App.Common.cKunoichi kunoichi, bool isReset = true )
		{
			// Both branches amount to SetActionCommandMulti(kunoichi, true, isReset); the standby
			// panel is then attached to the command menu.
			if( isReset == true )
			{
				Command3.SetActionCommandMulti( kunoichi, true, true );
			}
			else
			{
				Command3.SetActionCommandMulti( kunoichi, true, false );
			}

			Command3.setMultiStandbyObject( m_MultiStandby );
		}

		/* ---- 行動結果を取得 ------------------------------------------------------ */
		public Samurai.App.Common.cCommandActionData GetActionCommand(Samurai.App.Common.cSamurai samurai)
		{
			// Returns whatever Command3 currently holds, the same result as
			// GetActionCommandDirect.
			return Command3.GetActionCommand();
		}

		/* ---- 行動結果を取得 ------------------------------------------------------ */
		public Samurai.App.Common.cCommandActionData GetActionCommandDirect()
		{
			return Command3.GetActionCommand();
		}

		/* ---- 行動結果を取得 ------------------------------------------------------ */
		public int GetSelectedIndex()
		{
			return Command3.GetSelectedIndex();
		}

		/* ---- 行動結果を設定 ------------------------------------------------------ */
		public void SetCommand3SelectedIndex( int index )
		{
			Command3.SetSelectedIndex( index );
		}

		/* ---- 現在の侍IDを取得 ------------------------------------------------------ */
		public int GetSamuraiIndexDirect()
		{
			return Command3.GetSamuraiIndexDirect();
		}

		/* ---- 侍行動の表示可能かチェック -------------------------------------------- */
		public bool isEnableActionCommandDirect()
		{
			return Command3.isEnableActionCommandDirect();
		}

		/* ---- 行動結果を取得 ------------------------------------------------------ */
		public Samurai.App.Common.cKunoichiCommandData GetKunoichiCommand()
		{
			return Command3.GetKunoichiCommand();
		}

		public bool GetKunoichiCommandEnable()
		{
			// Gives the same value as isEnableActionCommandDirect.
			return Command3.isEnableActionCommandDirect();
		}

		/* ---- 汎用プッシュボタン確認 ---------------------------------------------- */
		public bool GetCommandCenterPressed()
		{
			// A press counts only while the command is enabled; when it is not,
			// Command3.GetAnyCommandPressed is not called.
			return ( GetKunoichiCommandEnable() && Command3.GetAnyCommandPressed() );
		}

		/* ---- 敵ステータスを取得 -------------------------------------------------- */
		public cPrefabControllerBattleUIEnemyStatus GetEnemyStatus( int index )
		{
			// Returns null in PVP and for any index outside 0 to EnemyMax - 1.
			if( m_SoloLoader == null ) { return null; }

			if( index >= 0 && index < cBattleUIUtility.EnemyMax )
			{
				return EnemyStatus[index];
			}
			else
			{
				return null;
			}
		}

		/* ---- 各ボタンを制御 ------------------------------------------------------ */
		public bool AutoButtonPress			{get{ return ControlPanel.isAutoButtonPressed(); } }
		/// <summary>
		/// The ControlPanel getters have no null check, so they are only valid in solo and multi
		/// battles.
		/// </summary>
		public bool isAutoMode				{get{ return ControlPanel.isAutoMode; } }
		public cSceneControllerBattleMain.eAutoCommandMode AutoCommandMode	{get{ return ControlPanel.AutoCommandMode; } }

		/* ---- TurnButton/EnemyButton/MenuButtonの制御 ------------------------------ */
		public void ShowAutoButton( bool flag )
		{
			// Enables or disables the menu, turn and enemy buttons together; ShowButtons makes the
			// same three calls, while ShowAutoButtonOnly touches only the auto mode button.
			ControlPanel.EnableMenuButton( flag );
			ControlPanel.EnableTurnButton( flag );
			ControlPanel.EnableEnemyButton( flag );
		}

		public void ShowAutoButtonOnly( bool flag )
		{
			ControlPanel.EnableAutoModeButton( flag );
		}


		public void ShowControlPanel( bool flag )
		{
			if( flag == true )
			{
				ControlPanel.Show( 0.0f );
			}
			else
			{
				ControlPanel.Hide( 0.0f );
			}
		}

		public void ShowButtons( bool flag )
		{
			ControlPanel.EnableMenuButton( flag );
			ControlPanel.EnableTurnButton( flag );
			ControlPanel.EnableEnemyButton( flag );
		}

		public bool MenuButtonPress		{ get { return ControlPanel.isMenuButtonPressed(); } }
		public bool EnemyButtonPress	{ get { return ControlPanel.isEnemyButtonPressed(); } }
		public bool TurnButtonPress		{ get { return ControlPanel.isTurnButtonPressed(); } }
		public bool FFButtonPress		{ get { return ControlPanel.isFFButtonPressed(); } }

	
		public bool ChangeButtonPress			{ get { return Command3.isSwitchButtonPressed(); } }

		/* ==== メッセージ ================================================================== */
		public void ShowMessage( string text )
		{
			// The line message appears at the top of the screen for 4 seconds.
			m_Generic.ShowLineMessage( text, 4.0f, Generic.eLineMessagePosition.Top );
		}

		public void HideMessage()
		{
			m_Generic.HideLineMessage();
		}

		/* ---- ダイアログ表示 ------------------------------------------------------ */
		public System.Collections.IEnumerator ShowCommonDialog( string title, string text, int lines = 1 )
		{
			// The first loop retries each frame until the generic UI accepts the dialog; the
			// second then waits until the player closes it.
			while( m_Generic.ShowCommonDialog( title, text, lines, false ) == false )
			{
				yield return null;
			}

			while( m_Generic.IsShowDialog == true )
			{
				yield return null;
			}
		}

		public System.Collections.IEnumerator ShowYesNoDialog( string title, string text, int lines = 1 )
		{
			// The player's answer arrives through the SetYesNoFlag callback, so CheckYesNoFlag
			// should be read after this coroutine ends.
			while ( m_Generic.ShowYesNoDialog( title, text, SetYesNoFlag, lines ) == false )
			{
				yield return null;
			}

			while ( m_Generic.IsShowDialog == true )
			{
				yield return null;
			}
		}


		public bool IsShowDialog()
		{
			if( m_Generic == null )
			{
				return false;
			}

			return m_Generic.IsShowDialog;
		}

		public System.Collections.IEnumerator CloseDialog()
		{
			// Asks the generic UI to close its Yes/No dialog and waits until none is shown; with
			// no generic UI it ends at once.
			if( m_Generic != null )
			{
				m_Generic.CloseYesNoDialog();

				while( m_Generic.IsShowDialog )
				{
					yield return null;
				}
			}
		}

		// Yes/Noで選択して閉じた時
		public void SetYesNoFlag( bool flag )
		{
			m_YesNoFlag = flag;
		}

		public bool CheckYesNoFlag()
		{
			return m_YesNoFlag;
		}

		/* ==== 単体ターゲット ============================================================== */
		/* ---- 単体選択 ------------------------------------------------------------ */
		public void TargetOne( int index, GameObject node, GameObject mark, bool enemy, bool weak )
		{
			// Indices outside the enemy range are ignored. Each call positions and shows one
			// marker, and its sprite is lit only when the index equals m_TargetIndex, so calling
			// this for every enemy leaves one highlight.
			if( index >= 0 && index < cBattleUIUtility.EnemyMax )
			{
				cPrefabControllerBattleUITargetOne	mark_target = UITargetOne[index];
				mark_target.Target	= node;
				mark_target.Marker	= mark;
				mark_target.SetEnemy( enemy );
				mark_target.SetWeak( weak );
				mark_target.UpdatePosition();
				mark_target.Show( 0.0f );
				mark_target.enableSprite = ( index == m_TargetIndex );
			}
		}

		/* ---- 単体選択 ------------------------------------------------------------ */
		public int GetTargetOne()
		{
			// Returns the lowest index whose marker is both shown and pressed, or -1 when none is.
			for( int i = 0; i < cBattleUIUtility.EnemyMax; i++ )
			{
				if( UITargetOne[i].IsShow && UITargetOne[i].Press )
				{
					return i;
				}
			}

			return -1;
		}

		/* ---- ターゲット表示をカーソル処理 ---------------------------------------- */
		public void UpdateTargetOne()
		{
			// When a shown marker is pressed, only that marker's sprite is lit and m_TargetIndex
			// is left as it was. With nothing pressed and nothing lit, the first shown marker is
			// lit and becomes the target; with markers 1 and 3 shown and none lit, marker 1 is lit
			// and m_TargetIndex becomes 1.
			int	press = -1;
			int	on = -1;
			int	mark = -1;
			for( int i = 0; i < cBattleUIUtility.EnemyMax; i++ )
			{
				if( UITargetOne[i].IsShow )
				{
					if( UITargetOne[i].Press )
					{
						press = i;
						break;
					}
					if( on == -1 )
					{
						on = i;
					}
					if( UITargetOne[i].enableSprite )
					{
						mark = i;
					}
				}
			}
			if( press == -1 )
			{
				if( on != -1 && mark == -1 )
				{
					UITargetOne[on].enableSprite = true;
					m_TargetIndex = on;
				}
			}
			else
			{
				for( int i = 0; i < cBattleUIUtility.EnemyMax; i++ )
				{
					UITargetOne[i].enableSprite = ( i == press );
				}
			}
		}

		/// <summary>
		/// Inverse of TransOneIndex2Target: returns the position of target in the table, so target
		/// 0 gives 2 and target 3 gives 0. A target not found in the table is returned unchanged,
		/// and off the enemy side the index passes through.
		/// </summary>
		private int TransTarget2OneIndex( int target )
		{
			if( m_isTargetEnemySide == true )
			{ // 敵ターゲットの処理時は、3[+]、1[-]、0[左下]、2[右下]、4[右上] に Index を変更する
				int[]	changetarget = new int[]{ 3, 1, 0, 2, 4 };

				for( int c = 0; c < changetarget.Length; c++ )
				{
					if( changetarget[c] == target )
					{
						return c;
					}
				}
				return target;
			}
			else
			{
				return target;
			}
		}

		/// <summary>
		/// On the enemy side index must lie within the five-entry table, since it is used to index
		/// the array directly.
		/// </summary>
		private int TransOneIndex2Target( int index )
		{
			if( m_isTargetEnemySide == true )
			{ // 敵ターゲットの処理時は、3[+]、1[-]、0[左下]、2[右下]、4[右上] に Index を変更する
				int[]	changetarget = new int[]{ 3, 1, 0, 2, 4 };

				return changetarget[index];
			}
			else
			{
				return index;
			}
		}
		/* ---- 対象を一つ前に進める ------------------------------------------------ */

		public void IncTargetIndex()
		{
			// Steps forward through the reordered sequence to the next shown marker and moves the
			// highlight there. On the enemy side with m_TargetIndex 0, the position is 2, so
			// position 3 (target 2) is tried first; at the end of the sequence nothing changes.
			int	index = TransTarget2OneIndex( m_TargetIndex );
		
			for( int i = ( index + 1 ); i < cBattleUIUtility.EnemyMax; i++ )
			{
				int	newtarget = TransOneIndex2Target( i );

				if( UITargetOne[newtarget].IsShow )
				{
					UITargetOne[m_TargetIndex].enableSprite = false;
					UITargetOne[newtarget].enableSprite = true;
					m_TargetIndex = newtarget;
					break;
				}
			}
		}

		/* ---- 対象を一つ仮に戻す -------------------------------------------------- */
		public void DecTargetIndex()
		{
			// Mirror of IncTargetIndex, stepping backwards; at position 0 nothing changes.
			int	index = TransTarget2OneIndex( m_TargetIndex );
		
			for( int i = ( index - 1 ); i >= 0; i-- )
			{
				int	newtarget = TransOneIndex2Target( i );
			
				if( UITargetOne[newtarget].IsShow )
				{
					UITargetOne[m_TargetIndex].enableSprite = false;
					UITargetOne[newtarget].enableSprite = true;
					m_TargetIndex = newtarget;
					break;
				}
			}
		}

		/* ==== 全体ターゲット ============================================================== */
		/* ---- 全体選択 ------------------------------------------------------------ */
		public void TargetAll( int x, int y, bool enemy, cBattleDemo battleDemo )
		{
			// Shows the target marks of every samurai when enemy is false and of every enemy when
			// it is true, hiding the other side; actors without a mark object are skipped.
			m_isShowTargetAll = true;

			foreach( var actor in battleDemo.Samurai )
			{
				if( actor == null )
				{
					continue;
				}

				GameObject	node = actor.getTargetMark();

				if( node == null )
				{
					continue;
				}

				CSTransform.SetSafeActive( node, !enemy );
			}

			foreach( var actor in battleDemo.Enemy )
			{
				if( actor == null )
				{
					continue;
				}

				GameObject	node = actor.getTargetMark();

				if( node == null )
				{
					continue;
				}

				CSTransform.SetSafeActive( node, enemy );
			}
		}


		public void TargetAll( cBattleDemo battleDemo, bool[] activeTargetSamurai, bool[] activeTargetEnemy )
		{
			// Each actor's mark follows its own entry in the flag arrays, so activeTargetSamurai
			// needs c_SamuraiMax entries and activeTargetEnemy needs c_EnemyMax.
			m_isShowTargetAll = true;

			for( int index = 0; index < Constants.c_SamuraiMax; index++ )
			{
				cMbActorControllerCommonSamurai actor = battleDemo.Samurai[ index ];

				if( actor == null )
				{
					continue;
				}

				GameObject	node = actor.getTargetMark();

				if( node == null )
				{
					continue;
				}

				CSTransform.SetSafeActive( node, activeTargetSamurai[ index ] );
			}

			for( int index = 0; index < Constants.c_EnemyMax; index ++ )
			{
				var actor = battleDemo.Enemy[index];

				if( actor == null )
				{
					continue;
				}

				GameObject	node = actor.getTargetMark();

				if( node == null )
				{
					continue;
				}

				CSTransform.SetSafeActive( node, activeTargetEnemy[index] );
			}
		}


		// 敵全員表示
		public void showTargetAllEnemy()
		{
			// Opens the all-enemy target button and hides the own-side one; both button states are
			// reset so a press from an earlier view is not read.
			m_isShowTargetAll = true;
			TargetAllEnemy.Show( 0.0f );		// 敵全員
			TeamOrder.hideTargetAll();	// 自分全員
			TargetAllEnemy.ResetButtonStatus();
			TeamOrder.ResetTargetAllButtonStatus();
		}

		// 自分全員表示
		public void showTargetAllPlayer()
		{
			// Opens the own-side all-target view and hides the enemy one, resetting both buttons
			// in the same way.
			m_isShowTargetAll = true;
			TargetAllEnemy.Hide( 0.0f );		// 敵全員非表示
			TeamOrder.showTargetAll();	// 自分全員表示
			TargetAllEnemy.ResetButtonStatus();
			TeamOrder.ResetTargetAllButtonStatus();
		}

		public void hideTargetAll()
		{
			// Clearing m_isShowTargetAll makes GetTargetAll return false until a target-all view
			// is opened again.
			m_isShowTargetAll = false;
			TargetAllEnemy.Hide( 0.0f );
			TeamOrder.hideTargetAll();
			TargetAllEnemy.ResetButtonStatus();
			TeamOrder.ResetTargetAllButtonStatus();
		}

		public bool GetTargetAll()
		{
			if( m_isShowTargetAll == false )
			{// シーンクラスを想定しないクラスからの通信が多くて、不要な処理が走りすぎていたので出力をコントロールする変数を追加
				return false;
			}

			return ( TeamOrder.isTargetAllPressed() || TargetAllEnemy.isPressed() );
		}

		public void disableTarget()
		{
			// Hides each shown single-target marker and resets every marker's button state; null
			// slots are skipped and m_TargetIndex is not changed.
			for( int i = 0; i < cBattleUIUtility.EnemyMax; i ++ )
			{
				if( UITargetOne[i] == null )
				{
					continue;
				}

				if( UITargetOne[i].IsShow )
				{
					UITargetOne[i].Hide( 0.0f );
				}
				UITargetOne[i].ResetButtonStatus();
			}
		}

		/* ---- ターゲット情報を非表示 ---------------------------------------------- */
		public void HideTarget( cBattleDemo battleDemo )
		{
			// Clears single and all-target UI, then turns off every actor's target mark object.
			disableTarget();

			TargetAllEnemy.Hide( 0.0f );
			TeamOrder.hideTargetAll();

			foreach( var actor in battleDemo.Samurai )
			{
				if( actor == null ) { continue; }
				GameObject	node = actor.getTargetMark();

				// エフェクトタイプをスキップ
				if( node == null ) { continue; }

				CSTransform.SetSafeActive( node, false );
			}

			foreach( var actor in battleDemo.Enemy )
			{
				if( actor == null ) { continue; }
				GameObject	node = actor.getTargetMark();

				// エフェクトタイプをスキップ
				if( node == null ) { continue; }

				CSTransform.SetSafeActive( node, false );
			}
		}

		// ダメージのスケール情報を調整する
		public float getDamageScale( float d )
		{
			// Scales damage numbers down as depth grows: scale = 10.8 / d, clamped to 0.6 to 1.0.
			// At d = 10.8 it is 1.0, at d = 18 it is 0.6, at d = 5 it would be 2.16 but is clamped
			// to 1.0, and d = 0 gives 1.0.
			float scale = 1f;
			if( d != 0 )
			{
				scale = Mathf.Clamp( ( 1.0f/d ) * 10.8f, 0.6f, 1.0f );
			}
			else
			{
				scale = 1f;
			}

			return scale;
		}

		/* ==== ダメージ (主にスキルなどの効果によるダメージ) =============================== */
		/* ---- ダメージ表示 -------------------------------------------------------- */
		public void Damage(
			GameObject	node,
			eDamageType type,
			int damage = 0, int AttackSeriesCount = 0 )
		{
			// A null node puts the number at the screen origin; the position goes through
			// FixScreenPosition and its depth sets the scale.
			Vector3	vv
				= ( node != null ? WorldToScreen( node.transform.position ) : Vector3.zero );

			vv = cBattleUIUtility.FixScreenPosition( vv );

			float scale = getDamageScale( vv.z );	

			float randX = 0.0f;
			float randY = 0.0f;
			int AttackFinish = 0;
			// For multi-hit attacks the figure is jittered by up to ±50 in x and placed 70 to 170
			// up in y, and AttackFinish carries the hit count; a Total figure is not jittered and
			// gets the count plus one. With 3 hits a normal figure gets 3 and a Total figure gets
			// 4; single hits pass 0.
			if( AttackSeriesCount > 1 )
			{// 連撃回数が 1 を超えているとき
				if( type != eDamageType.Total )
				{
					randX = UnityEngine.Random.Range( -50f, 50f );
					randY = UnityEngine.Random.Range( -50f, 50f ) + 120f;
					AttackFinish = AttackSeriesCount;
				}
				else
				{
					AttackFinish = AttackSeriesCount + 1;
				}
			}

			UIDamage.Play(
				vv.x + randX,
				vv.y + randY,
				type, damage, 0.0f, scale, AttackFinish );

		}

		/* ==== デバフエフェクト ============================================================ */
		/* ---- 状態異常 ------------------------------------------------------------ */
		public void BattleEffect( GameObject node, Samurai.App.Common.cBattleStatus status, string kind, bool isenemy, float delay, int additional_depth )
		{
			// Places a status effect at the node's screen position through the same mapping Damage
			// uses, with null giving the origin.
			Vector3	vv = ( node != null ? WorldToScreen( node.transform.position ) : Vector3.zero );

			vv = cBattleUIUtility.FixScreenPosition( vv );

			m_BattleEffectFactory.Create( vv.x, vv.y, status, kind, isenemy, delay, additional_depth );
		}

		public void BattleEffectInstantDeath( GameObject node )
		{
			Vector3	vv = ( node != null ? WorldToScreen( node.transform.position ) : Vector3.zero );
			vv = cBattleUIUtility.FixScreenPosition( vv );
			m_BattleEffectFactory.CreateInstantDeath( vv.x, vv.y );
		}



		/* ---- フィニッシュ画面の生成 ---------------------------------------------- */
		public System.Collections.IEnumerator Finish_PreCreate( bool win )
		{
			// Lets the finish screen be built ahead of time so Finish can skip creation.
			m_Finish = new cPrefabControllerBattleUIFinish( ParentScene, win );
			yield return cGameManager.StartCoroutine( m_Finish.Create() );
			while( m_Finish.IsInitialize == false ) { yield return null; }
		}


		public IEnumerator Finish( bool win )
		{
			// On a loss the team panel is hidden first; the finish screen is created here only
			// when Finish_PreCreate did not already build it.
			if( win == false )
			{
				TeamOrder.Hide( 0.0f );
			}


			// 戦場UIオブジェクトが無い場合生成する
			if( m_Finish == null )
			{
				m_Finish = new cPrefabControllerBattleUIFinish( ParentScene, win );
				yield return cGameManager.StartCoroutine( m_Finish.Create() );
				while( m_Finish.IsInitialize == false ) { yield return null; }
			}

			m_Jingle = null;
			if( win == true )
			{
				m_Jingle = ParentScene.SoundManager.PlaySE( "JIN_0015", false );
			}
			else
			{
				ParentScene.SoundManager.PlaySE( "PermanentlySE", "dim_bgm_on", false );
				m_Jingle = ParentScene.SoundManager.PlaySE( "JIN_0016", false );
			}

			// ジングルが流れ終わっても有効になるように
			if( m_Jingle != null ) { m_Jingle.AutoDestroy = false; }

			// The jingle keeps AutoDestroy off so m_Jingle stays valid for StopJingle; on a win
			// the particle is placed at the finish screen's particle point with z forced to 0.
			if( win == true )
			{
				Vector3	pos = m_Finish.ParticlePosition;

				pos.z= 0.0f;

				CreateUIParticleFromNGUI( "UE_Win", pos );
			}

			m_Finish.Show( 0.0f );

			// Ends once the finish screen reports a press; the screen stays up until
			// ReleaseFinishResource or Finish() removes it.
			while( m_Finish.Press == false )
			{
				yield return null;
			}
		}

		// ゲームオーバー画面読み込み
		public System.Collections.IEnumerator PreloadGameOver()
		{
			// Safe to call more than once; an existing game over screen is kept.
			if( m_GameOver != null )
			{
				yield break;
			}

			m_GameOver = new cPrefabControllerFieldUIQuestFailure( ParentScene );
			yield return cGameManager.StartCoroutine( m_GameOver.create() );
			while( m_GameOver.IsInitialize == false ) { yield return null; }
		}

		public System.Collections.IEnumerator ShowGameOver()
		{
			// 戦場UIオブジェクトが無い場合生成する
			if( m_GameOver == null )
			{
				yield return cGameManager.StartCoroutine( PreloadGameOver() );
			}

			// Loads the screen when it was not preloaded, restarts its animation from the start,
			// plays the jingle and waits until the screen reports Finished.
			while( m_GameOver.IsInitialize == false ) { yield return null; }

			m_GameOver.Show( 0.0f );
			Animation	anim = m_GameOver.Object.GetComponent<Animation>();
			anim.Stop();
			anim.Play( "UIQuestFailure_battle" );

			// ゲームオーバージングル再生
			m_Jingle = ParentScene.SoundManager.PlaySE( "JIN_0027", false );

			// ジングルが流れ終わっても有効になるように
			if( m_Jingle != null ) { m_Jingle.AutoDestroy = false; }

			ParentScene.SoundManager.PlaySE( "PermanentlySE", "dim_bgm_off", false );

			while( m_GameOver.Finished == false )
			{
				yield return null;
			}
		}

		public void ReleaseGameOverResource()
		{
			// Does nothing when no game over screen exists, so the jingle is stopped here only if
			// that screen was built.
			if( m_GameOver == null )
			{
				return;
			}

			m_GameOver.DestroyReserved( true );
			m_GameOver = null;
			StopJingle();
		}

		/* ---- 音声停止 ------------------------------------------------------------ */
		void StopJingle()
		{
			// AutoDestroy is turned back on before stopping, undoing what Finish and ShowGameOver
			// set.
			if( m_Jingle != null )
			{
				m_Jingle.AutoDestroy = true;
				m_Jingle.StopImmediate();
				m_Jingle = null;
			}
		}

		/* ---- 音声停止 ------------------------------------------------------------ */
		public void ReleaseFinishResource()
		{
			// Hides and destroys the finish screen and stops its jingle; a second call finds null
			// and does nothing.
			if( m_Finish == null )
			{
				return;
			}

			m_Finish.Hide( 0.0f );
			m_Finish.Destroy( true );
			m_Finish = null;
			StopJingle();
		}

		public void ReleaseParticleResource()
		{
			// Each set is uninitialized only when present, so calling this after release does
			// nothing.
			if( m_UIParticles != null )
			{
				m_UIParticles.Uninitialize();
				m_UIParticles = null;
			}
			if( m_UIParticlesKunoichi != null )
			{
				m_UIParticlesKunoichi.Uninitialize();
				m_UIParticlesKunoichi = null;
			}
		}

		public System.Collections.IEnumerator Finish()
		{
			// After dropping the finish screen it fades from transparent to black over 0.3
			// seconds, waits, and restores the default fade settings.
			ReleaseFinishResource();

			// フェードイン
			GenericUI.SetFadeProperty( new Color( 0.0f, 0.0f, 0.0f, 0.0f ), Color.black, 0.3f );
			GenericUI.FadeOut();
			while ( GenericUI.IsFadePlaying == true ) { yield return null; }

			GenericUI.SetFadeDefaultProperty();
		}

		/* ==== ターン数管理 ================================================================ */
		public void InitTurn()
		{
			// Resets the stored turn to 0 and shows turn 1 directly on whichever panels exist, so
			// a later Turn(1) call is not skipped as a repeat.
			m_TurnNumber = 0;
			if( m_SoloLoader != null )
			{
				if( m_SoloLoader.ControlPanel != null )
				{
					m_SoloLoader.ControlPanel.SetTurn( 1 );
				}
			}
			if( OrderMenu != null )
			{
				OrderMenu.SetTurn( 1 );
			}
		}

		public void Turn( int number, bool kunoichi = true )
		{
			// Repeats of the current number are ignored. Turn 1 only updates the displays; from
			// turn 2 the panel effect, sound and optional voice play.
			if( m_TurnNumber == number )
			{
				return;
			}

			m_TurnNumber = number;

			if( OrderMenu != null )
			{
				OrderMenu.SetTurn( number );
			}

			ControlPanel.SetTurn( number );
			if( 2 <= number )
			{// 2ターン目から演出
				ControlPanel.playTurn();
				SoundManager.PlaySE( "se164", false );

				// くの一のボイス class cSceneControllerBattleMain
				cSceneControllerBattleMain	scene = this.ParentScene as cSceneControllerBattleMain;
				if( scene != null )
				{
					// The voice index is capped at 10 and offset by 8: turn 3 gives cue
					// "kunoichi_battle_0011", while turns 10 and 12 both give
					// "kunoichi_battle_0018".
					int	index = ( number < 10 ? number : 10 );

					if( kunoichi == true )
					{
						string	cueTurnName = string.Format( "kunoichi_battle_{0:D4}", index + 8 );

						scene.playKunoichiVoice( cueTurnName, Common.eKunoichi.None );
					}
				}
			}
		}

		// ターン表示がはじまったかどうか
		public bool TurnCheck
		{
			get
			{
				return ControlPanel.TurnCheck();
			}
		}


		public bool checkTutorialExist( bool isWave, int WaveCount )
		{
			// The lookup only runs while nothing is pending; once a tutorial is found, later calls
			// with other wave values return true until Tutorial clears it. Missing field data
			// leaves it None and the result false.
			if( m_TutorialID == eFirstTutorial.None )
			{
				cFieldData	fdata = cGameManager.GetInstance().ParamManager.FieldData;
				if( fdata != null )
				{
					m_TutorialID = GameManager.ParamManager.TutorialTable.checkFirstTutorlaOfBattle( fdata.ID, isWave, WaveCount );
				}
			}

			return ( !( m_TutorialID == eFirstTutorial.None ) );
		}

		/* ==== チュートリアル表示 ========================================================== */
		public System.Collections.IEnumerator Tutorial()
		{
			// Plays the pending tutorial once and clears it, so TutorialCheck turns false
			// afterwards.
			if( m_TutorialID != eFirstTutorial.None )
			{
				yield return cGameManager.StartCoroutine( cPrefabControllerCommonUITutorial.execute( ParentScene, m_TutorialID ) );
				m_TutorialID = eFirstTutorial.None;
			}
		}

		// チュートリアル表示がはじまったかどうか
		public bool TutorialCheck
		{
			get
			{
				return ( !( m_TutorialID == eFirstTutorial.None ) );
			}
		}

		/// <summary>
		/// Static so other scenes can use it: builds its own weapon break panel, shows it with a
		/// dialog sound, waits for a press, hides it, waits for the animation, releases its atlas
		/// and destroys it. A null samurai ends at once.
		/// </summary>
		public static System.Collections.IEnumerator WeaponBreakStatic( cSamurai samurai, aSceneController ParentScene, eLayer layer = eLayer.UI )
		{
			if( samurai == null )
			{
				yield break;
			}

			cPrefabControllerBattleUIWeaponBreak WeaponBreak = new cPrefabControllerBattleUIWeaponBreak( ParentScene );

			yield return cGameManager.StartCoroutine( WeaponBreak.Create( samurai, layer ) );
			while( WeaponBreak.IsInitialize == false ) { yield return null; }

			WeaponBreak.Show( 0.0f );

			cSoundManager.GetInstance().PlaySE( ePermanentlySE.se009_DialogOpen, false );

			while( WeaponBreak.Press == false )
			{
				yield return null;
			}

			WeaponBreak.Hide( 0.0f );
			while( WeaponBreak.IsPlaying == true ) { yield return null; }

			yield return cGameManager.StartCoroutine( WeaponBreak.ReleaseAtlas() );

			WeaponBreak.Destroy( true );
			WeaponBreak = null;
		}

		/* ==== スキルカットイン生成 ======================================================== */
		public System.Collections.IEnumerator PreloadSamuraiCutIn( int index, cSamurai samurai, cSamuraiSkillData data, Transform parentTransform )
		{
			// The cut-in binder is loaded once and kept; each call creates a fresh cut-in and
			// skill icon for the slot and waits until the cut-in is initialized.
			if( m_cutinBinder == null )
			{
				m_cutinBinder = ResourceManager.LoadBinder( "UI/Battle", cPrefabControllerBattleUISkillCutIn.GetLoadAsset() );
				m_cutinBinder.Permanently = true;
				while( m_cutinBinder.IsLoading ) { yield return null; }
			}

			m_CutIn4[index] = new cPrefabControllerBattleUISkillCutIn( ParentScene, samurai, data.Name, parentTransform );
			yield return cGameManager.StartCoroutine( m_CutIn4[index].Create() );
			while( m_CutIn4[ index ].IsInitialize == false ) { yield return null; }
			cResourceManager	rm = ParentScene.ResourceManager;
			m_SkillIcon[ index ] = new cPrefabControllerCommonUISkillIcon( ParentScene );
			rm.InstantiatePrefabUI( m_UISkillIconBaseObject, m_SkillIcon[ index ], eLayer.UI, string.Empty );
		}

		// 生成と破棄まで
		public System.Collections.IEnumerator SamuraiCutIn( int index, cSamurai samurai, cSamuraiSkillData data, Transform parentTransform )
		{
			// The count rises before any wait so overlapping calls see it. Two overlapping calls
			// on slot 1 go 1 (creates), 2 (reuses), then 1 after the first ends (kept) and 0 after
			// the second (destroyed).
			m_CutIn4Ref[ index ] ++;

			if( m_CutIn4[ index ] == null )
			{
				yield return cGameManager.StartCoroutine( PreloadSamuraiCutIn( index, samurai, data, parentTransform ) );
			}


			yield return null;
			// The shared icon gets the skill data and depth 150 before the cut-in, named and
			// coloured by the samurai's element, is shown.
			m_CutIn4[ index ].SetSkillIcon( m_SkillIcon[ index ] );
			m_SkillIcon[ index ].setIcon( data );
			m_SkillIcon[ index ].SetDepth(  150 );
			m_CutIn4[ index ].setName( data.Name );
			m_CutIn4[ index ].setColor( samurai.Element );
			m_CutIn4[ index ].Show( 0.0f );
			while( m_CutIn4[ index ].IsShow_ == true )
			{
				yield return null;
			}
			yield return null;

			m_CutIn4Ref[ index ] --;

			// リソースの開放はテクスチャのリソース管理より前でないと驚くことに落ちてしまうので気をつける
			if( m_CutIn4Ref[ index ] <= 0 )
			{
				m_CutIn4[ index ].Destroy( true );
				m_CutIn4[ index ] = null;
			}
		}

		public bool isShowCutIn4( int index )
		{
			// A slot with no cut-in reports false.
			if( m_CutIn4[ index ] == null )
			{
				return false;
			}

			return m_CutIn4[ index ].IsShow;
		}

		private bool checkFinishSamuraiCutIn()
		{
			// Returns true when no existing slot is still showing, which is what
			// WaitFinishSamuraiCutIn waits for.
			for( int index = 0; index < m_CutIn4.Length; ++index )
			{
				if( m_CutIn4[ index ] == null )
				{
					continue;
				}

				if( m_CutIn4[ index ].IsShow_ )
				{
					return false;
				}
			}

			return true;
		}

		// コマンドが飛ぶ画面
		public System.Collections.IEnumerator SamuraiCommandCutIn( int index, string text, Transform parentTransform )
		{
			// Created and destroyed within one call; the slot is cleared when the command cut-in
			// stops showing.
			m_CutIn5[ index ] = new cPrefabControllerBattlecommand_CutIn( ParentScene, text, parentTransform );
			yield return cGameManager.StartCoroutine( m_CutIn5[ index ].Create() );

			m_CutIn5[ index ].Show( 0.0f );
			while( m_CutIn5[ index ].IsShow == true )
			{
				yield return null;
			}

			m_CutIn5[ index ].Destroy( true );
			m_CutIn5[ index ] = null;
		}

		// くの一入れ替える	nullで削除
		public System.Collections.IEnumerator PreloadAddKunoichiCutIn( int index, cKunoichi kunoichi, Transform parentTransform )
		{
			// kunoichi may be null, which builds the version that empties the slot.
			m_NewCommer[ index ] = new cPrefabControllerBattleUINewCommer( ParentScene, kunoichi, parentTransform );
			yield return cGameManager.StartCoroutine( m_NewCommer[ index ].Create() );

			while( m_NewCommer[ index ].IsInitialize == false ) { yield return null; }
		}

		/* ---- 敵スキルのカットイン生成 -------------------------------------------- */
		public void playSkillCutInEnemy( int index, eEnemySkill skill, cEnemy enemy)
		{
			// Indices outside the pool are ignored.
			if( index < 0 || cBattleUIUtility.SkillCutInEnemyMax <= index )
			{
				return;
			}
			m_SkillCutInEnemy[ index ].setInformation( skill, enemy );
			m_SkillCutInEnemy[ index ].play();
		}

		public bool isExistKunoichiCutIn( int index )
		{
			return ( m_NewCommer[ index ] != null );
		}

		public System.Collections.IEnumerator AddKunoichiCutIn( int index, cKunoichi kunoichi, Transform parentTransform ) {
			// Reuses a preloaded cut-in when one exists; the sound depends on whether a kunoichi
			// arrives or the slot is emptied.
			if( m_NewCommer[ index ] == null )
			{
				yield return cGameManager.StartCoroutine( PreloadAddKunoichiCutIn( index, kunoichi, parentTransform ) );
			}

			m_NewCommer[ index ].Show( 0.0f );

			if( kunoichi == null )
			{
				SoundManager.PlaySE( "Battle", "se435", false );
			}
			else
			{
				SoundManager.PlaySE( "Battle", "se434", false );
			}

			while( m_NewCommer[ index ].IsShow_ == true )
			{
				yield return null;
			}
			m_NewCommer[ index ].Destroy( true );
			m_NewCommer[ index ] = null;

			// 空にしたイベントのアイコンをその場で削除しておく
			if( kunoichi == null )
			{
				SamuraiItem[index].empty = true;
				SamuraiItem[index].SetSafeActive( false );
			}
		}

		private bool checkFinishAddKunoichiCutIn()
		{
			// Unlike the samurai check, this tests IsPlaying rather than IsShow_.
			for( int index = 0; index < m_NewCommer.Length; ++index )
			{
				if( m_NewCommer[ index ] == null )
				{
					continue;
				}

				if( m_NewCommer[ index ].IsPlaying )
				{
					return false;
				}
			}

			return true;
		}

		/* ---- スキルカットイン完了監視 -------------------------------------------- */
		public System.Collections.IEnumerator WaitFinishSamuraiCutIn()
		{
			while( checkFinishSamuraiCutIn() == false ) { yield return null; }
		}

		// 侍必殺背景生成
		public System.Collections.IEnumerator SamuraiSpecialCutInBack( cSamurai samurai )
		{
			// The flag stays true until the background is built and shown. This hides the team
			// panel and the field, makes sure the UI_Under root exists, saves all cameras for
			// SamuraiSpecialCutIn and parents the background under that root; m_Field must have
			// been set through Field.
			m_waitSamuraiSpecialCutInBack = true;

			if( TeamOrder.IsShow == true )
			{
				TeamOrder.Hide( 0.0f );
			}

			m_CutInBack = new cPrefabControllerCommonUISpecialCutInBack( ParentScene );
			yield return cGameManager.StartCoroutine( m_CutInBack.Create( samurai ) );
			while( m_CutInBack.IsInitialize == false ) { yield return null; }

			eLayer	layer = eLayer.UI_Under;
			if( cUtility.GetRoot( layer, true ) == null )
			{
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}

			// フィールド非表示
			CSTransform.SetSafeActive( m_Field.gameObject, false );

			// カメラ設定
			m_CameraArray = cUtility.GetCameraAll();

			cUtility.InitFixedCameraClearFlags( m_CameraArray );

			GameObject	root = cUtility.GetRoot( layer, true );
			CSTransform.SetParentNoChangeLocalTransform( m_CutInBack.Object, root, true );
			m_CutInBack.Show( 0.0f );

			m_waitSamuraiSpecialCutInBack = false;
		}

		// 侍入必殺技
		public System.Collections.IEnumerator PreloadSamuraiSpecialCutIn( cSamurai samurai, string text, bool typical )
		{
			// 必殺技
			m_SpecialInstructionCutIn = new cPrefabControllerBattleUISpecialInstructionCutIn( ParentScene );
			// All three controllers are rebuilt from their templates; only the technique cut-in's
			// creation is awaited directly, and the three IsInitialize loops then wait for the
			// rest.
			m_SpecialInstructionCutIn.CreateFromObject( m_SpecialInstructionCutInSrc ) ;

			// 技
			m_TechniqueCutIn = new cPrefabControllerBattleUITechniqueCutIn( ParentScene );
			yield return cGameManager.StartCoroutine( m_TechniqueCutIn.CreateFromObject( m_TechniqueCutInSrc, samurai, text ) );

			// 背景フェード
			m_AllAttackCutInFade = new cPrefabControllerBattleUIAllAttackCutInFade( ParentScene );
			m_AllAttackCutInFade.CreateFromObject( m_AllAttackCutInFadeSrc ) ;

			while( m_SpecialInstructionCutIn.IsInitialize == false ) { yield return null; }
			while( m_TechniqueCutIn.IsInitialize == false ) { yield return null; }
			while( m_AllAttackCutInFade.IsInitialize == false ) { yield return null; }
		}

		/* ---- 侍入必殺技 ---------------------------------------------------------- */
		public System.Collections.IEnumerator SamuraiSpecialCutIn( cSamurai samurai, string text, bool typical )
		{
			// Requires PreloadSamuraiSpecialCutIn to have run, since the three controllers are
			// used without null checks; they play strictly one after another, each waiting for
			// IsFinished.
			TeamOrder.Hide( 0.0f );

			m_SpecialInstructionCutIn.Show( 0.0f );
			while( m_SpecialInstructionCutIn.IsFinished == false ) { yield return null; }

			m_TechniqueCutIn.Show( 0.0f );
			while( m_TechniqueCutIn.IsFinished == false ) { yield return null; }

			m_AllAttackCutInFade.Show( 0.0f );
			while( m_AllAttackCutInFade.IsFinished == false ) { yield return null; }

			// When a background exists it is allowed to finish, then destroyed together with the
			// UI_Under root; the saved cameras are passed back and the field is reactivated.
			if( m_CutInBack != null )
			{
				while( m_CutInBack.IsFinished == false )
				{
					yield return null;
				}

				m_CutInBack.Hide( 0.0f );
				m_CutInBack.Destroy( true );
				GameObject	go = cUtility.GetRoot( eLayer.UI_Under, true );
				if( go != null )
				{
					UnityEngine.Object.DestroyImmediate( go );
				}

				// カメラ復帰

				if( m_CameraArray != null )
				{
					// 全カメラの背景描画を元に戻す
					cUtility.InitFixedCameraClearFlags( m_CameraArray );
					m_CameraArray = null;
				}

				// フィールド表示
				CSTransform.SetSafeActive( m_Field.gameObject, true );

				m_CutInBack = null;
			}

			// 背景フェード
			GenericUI.SetFadeDefaultProperty();
			GenericUI.SetFadeDuration( 0.0f );
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying == true ) { yield return null; }

			// 必殺技
			m_SpecialInstructionCutIn.Hide( 0.0f );
			m_SpecialInstructionCutIn.Destroy( true );
			m_SpecialInstructionCutIn = null;

			// 技
			m_TechniqueCutIn.Hide( 0.0f );
			m_TechniqueCutIn.Destroy( true );
			m_TechniqueCutIn = null;

			// 背景フェード
			m_AllAttackCutInFade.Hide( 0.0f );
			m_AllAttackCutInFade.Destroy( true );
			m_AllAttackCutInFade = null;
		}

		public System.Collections.IEnumerator PrePreloadAllAttackCutIn( System.Collections.ArrayList array, cMbActorControllerCommonSamurai actor )
		{
			// Does nothing when the all-attack cut-in already exists, or when array is null or has
			// fewer than two entries.
			if( m_AllAttackCutIn != null )
			{
				yield break;
			}
			if( array == null )
			{
				yield break;
			}
			if( array.Count <= 1 )
			{
				yield break;
			}
			m_AllAttackCutIn = new cPrefabControllerBattleUIAllAttackCutIn( ParentScene);
			yield return cGameManager.StartCoroutine( m_AllAttackCutIn.Create( array, actor ) );
		}

		// 必殺技プリロード
		public System.Collections.IEnumerator PreloadAllAttackCutIn( cKunoichi kunoichi, System.Collections.ArrayList array, cMbActorControllerCommonSamurai actor )
		{
			// 複数スキルを使用出来る条件が他の要素も含まれている可能性があるので判別用に kunoichi を参照はそのまま
			if( m_SpecialInstructionCutIn != null )
			{
				// Returns at once when a special instruction cut-in already exists, so a repeated
				// call does nothing; it also skips a null kunoichi and arrays with fewer than two
				// entries.
				yield break;
			}
			if( kunoichi == null )
			{
				yield break;
			}
			if( array == null )
			{
				yield break;
			}
			if( array.Count <= 1 )
			{
				yield break;
			}

			// The flag covers the whole preload, so DestroyAllAttackCutIn waits instead of
			// destroying objects still being built.
			m_isPreloadAllAttackCutIn = true;

			// 必殺技
			m_SpecialInstructionCutIn = new cPrefabControllerBattleUISpecialInstructionCutIn( ParentScene );
			m_SpecialInstructionCutIn.CreateFromObject( m_SpecialInstructionCutInSrc );

			// Reuses the cut-in built by PrePreloadAllAttackCutIn when present; its atlas is
			// loaded in either case.
			if( m_AllAttackCutIn == null )
			{
				m_AllAttackCutIn = new cPrefabControllerBattleUIAllAttackCutIn( ParentScene );
				yield return cGameManager.StartCoroutine( m_AllAttackCutIn.Create( array, actor ) );
			}
			yield return cGameManager.StartCoroutine( m_AllAttackCutIn.loadAtlas() );

			// 背景フェード
			m_AllAttackCutInFade = new cPrefabControllerBattleUIAllAttackCutInFade( ParentScene );
			m_AllAttackCutInFade.CreateFromObject( m_AllAttackCutInFadeSrc ) ;

			while( m_SpecialInstructionCutIn.IsInitialize == false ) { yield return null; }
			while( m_AllAttackCutIn.IsInitialize == false ) { yield return null; }
			while( m_AllAttackCutInFade.IsInitialize == false ) { yield return null; }

			m_isPreloadAllAttackCutIn = false;
		}

		public System.Collections.IEnumerator AllAttackConfirmDialog()
		{
			// With no all-attack cut-in the dialog is skipped, and getResultAllAttackConfirmDialog
			// then returns false.
			if( m_AllAttackCutIn == null )
			{
				yield break;
			}

			HideAutoMsg();
			yield return cGameManager.StartCoroutine( m_AllAttackCutIn.openDialog() );
		}

		public bool getResultAllAttackConfirmDialog()
		{
			return m_AllAttackCutIn != null ? m_AllAttackCutIn.DialogResult : false;
		}

		public void setResultAllAttackConfirmDialog( bool result)
		{
			if( m_AllAttackCutIn != null )
			{
				m_AllAttackCutIn.DialogResult = result;
			}
		}

		// 必殺技発動
		public System.Collections.IEnumerator AllAttackCutIn( cKunoichi kunoichi, System.Collections.ArrayList array, cMbActorControllerCommonSamurai actor )
		{
			// Preloads when nothing was prepared, then plays instruction, all-attack and fade in
			// order, fades out instantly and destroys them all.
			if( m_SpecialInstructionCutIn == null )
			{
				yield return cGameManager.StartCoroutine( PreloadAllAttackCutIn( kunoichi, array, actor ) );
			}

			m_SpecialInstructionCutIn.Show( 0.0f );
			while( m_SpecialInstructionCutIn.IsFinished == false ) { yield return null; }
			m_AllAttackCutIn.playCutIn();
			while( m_AllAttackCutIn.IsFinished == false ) { yield return null; }

			m_AllAttackCutInFade.Show( 0.0f );
			while( m_AllAttackCutInFade.IsFinished == false ) { yield return null; }

			// 背景フェード
			GenericUI.SetFadeDuration( 0.0f );
			GenericUI.FadeOut();
			while( GenericUI.IsFadePlaying == true ) { yield return null; }

			yield return cGameManager.StartCoroutine( DestroyAllAttackCutIn() );
		}

		public System.Collections.IEnumerator PreloadPursuance()
		{
			// Must run before KunoichiPursuitConfirmDialog and Pursuance, which use m_Pursuance.
			m_Pursuance = new cPrefabControllerBattleUIPursuance( ParentScene );
			yield return cGameManager.StartCoroutine( m_Pursuance.Create( ParamManager.Player.Kunoichi ) );
			while( m_Pursuance.IsInitialize == false ) { yield return null; }
		}

		public System.Collections.IEnumerator DestroyAllAttackCutIn()
		{
			// Waits for any atlas load and any running preload to end, so nothing is destroyed
			// while it is still being built; each piece is then removed only if present.
			while( m_AllAttackCutIn != null && m_AllAttackCutIn.LoadingAtlas == true )
			{
				yield return null;
			}
			while( m_isPreloadAllAttackCutIn == true )
			{
				yield return null;
			}

			if( m_AllAttackCutIn != null )
			{
				m_AllAttackCutIn.Hide( 0.0f );
				m_AllAttackCutIn.Destroy( true );
				m_AllAttackCutIn = null;
			}
			if( m_SpecialInstructionCutIn != null )
			{
				m_SpecialInstructionCutIn.Hide( 0.0f );
				m_SpecialInstructionCutIn.Destroy( true );
				m_SpecialInstructionCutIn = null;
			}
			if( m_AllAttackCutInFade != null )
			{
				m_AllAttackCutInFade.Hide( 0.0f );
				m_AllAttackCutInFade.Destroy( true );
				m_AllAttackCutInFade = null;
			}
		}

		// 下連撃の確認ダイアログ
		public System.Collections.IEnumerator KunoichiPursuitConfirmDialog( cMbActorControllerCommonKunoichi actor )
		{
			// Without a preloaded pursuit cut-in the dialog is skipped and the result getter
			// returns false.
			if( m_Pursuance == null )
			{
				yield break;
			}

			HideAutoMsg();
			yield return cGameManager.StartCoroutine( m_Pursuance.openDialog( actor ) );
		}

		public bool getResultKunoichiPursuitConfirmDialog()
		{
			return ( m_Pursuance != null ? m_Pursuance.DialogResult : false );
		}

		public void setResultKunoichiPursuitConfirmDialog( bool result)
		{
			if( m_Pursuance != null )
			{
				m_Pursuance.DialogResult = result;
			}
		}

		public System.Collections.IEnumerator Pursuance()
		{
			// Plays the preloaded pursuit cut-in, waits for it to finish, then destroys it.
			m_Pursuance.playCutIn();
			while( m_Pursuance.IsFinished == false ) { yield return null; }

			DestroyKunoichiPursuitCutIn();
		}

		public void DestroyKunoichiPursuitCutIn()
		{
			// Uses m_Pursuance without a null check, so PreloadPursuance must have run.
			m_Pursuance.Hide( 0.0f );
			m_Pursuance.Destroy( true );
			m_Pursuance = null;
		}

		public bool IsCutIn
		{
			get
			{
				// Counts the special instruction cut-in and any samurai skill or command slot;
				// kunoichi swap, all-attack and pursuit cut-ins are not counted.
				if( m_SpecialInstructionCutIn != null ) { return true; }

				for( int index = 0; index < m_CutIn4.Length; ++index )
				{
					if( m_CutIn4[index] != null ) { return true; }
				}

				for( int index = 0; index < m_CutIn5.Length; ++index )
				{
					if( m_CutIn5[index] != null ) { return true; }
				}

				return false;
			}
		}

		/* ---- モバイルアイテム表示 ------------------------------------------------ */
		public System.Collections.IEnumerator UseMobileItem()
		{
			// Only one item window at a time. The HUD items are raised to depth 650 so the window
			// does not cover them, and afterwards all are set back to the depth item 0 had.
			if( m_UseMobileItem != null )	{ yield break; }

			// 他の要素に隠れないように深度を調整する cMbUIObjectSettings の depth と pageDepth
			int		pre_depth = SamuraiItem[ 0 ].depth;
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				if( SamuraiItem[ i ] == null )
				{
					continue;
				}

				SamuraiItem[ i ].setDepth( 650 );
			}
			m_UseMobileItem = new cPrefabControllerCommonUIUseMobileItem( ParentScene, false );
			m_UseMobileItem.SetSituationBattle();
			yield return cGameManager.StartCoroutine( m_UseMobileItem.Create() );

			while( m_UseMobileItem.IsInitialize == false )	{ yield return null; }

			// 操作禁止
			OrderCursor.SetSafeActive( false );

			m_UseMobileItem.Show( 0.0f );
			while( m_UseMobileItem.IsEnd == false )
			{
				// モバイルアイテム　使用したら
				if( m_UseMobileItem.Item != null && m_UseMobileItem.Consumed == false )
				{
					cItem	iData = m_UseMobileItem.Item;
					if( iData != null )
					{
						cFieldData	fdata = cGameManager.GetInstance().ParamManager.FieldData;

						if( fdata != null )
						{
							fdata.UseMobileItem( iData );
						}

						m_UseMobileItem.Consumed = true;
						
						yield return null;
				
						SoundManager.PlaySE( "PermanentlySE", "se032", false );	// アイテム取得SE
						UpdateUnitParam();
					}

					// くのいちボイス
					cSceneControllerBattleMain	BattleMain = this.ParentScene as cSceneControllerBattleMain;
					if( BattleMain != null )
					{
						BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_USEITEM, eKunoichi.None );
					}
				}

				// Copied each frame so GetUseMobileItemFlag can report use after the window
				// closes.
				m_UseMobileItemFlag = m_UseMobileItem.Used;

				yield return null;
			}	// Item

			// Using an item ends kunoichi mode.
			if( m_UseMobileItemFlag == true )
			{// アイテムを使用した
				// くのいちモードを解除する
				SetKunoichiMode( false );
			}


			// モバイルアイテム 閉じる
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				if( SamuraiItem[ i ] == null )
				{
					continue;
				}

				SamuraiItem[ i ].setDepth( pre_depth );
			}
			m_UseMobileItem.Hide( 0.0f );

			while( m_UseMobileItem.IsPlaying == true )	{ yield return null; }

			yield return cGameManager.StartCoroutine( m_UseMobileItem.releasAtlas() );
			OrderCursor.SetSafeActive( true );

			m_UseMobileItem.Destroy( true );
			m_UseMobileItem = null;
			yield return null;
		}

		/* ---- モバイルアイテム表示 ------------------------------------------------ */
		public System.Collections.IEnumerator UseMobileItemMulti()
		{
			// Hides the command menu but keeps the control panel; the picked item is not applied
			// here but stored in m_ItemMulti for the caller.
			if( m_UseMobileItem != null )	{ yield break; }

			// 他の要素に隠れないように深度を調整する cMbUIObjectSettings の depth と pageDepth
			ShowCommand( false, true );

			int		pre_depth = SamuraiItem[ 0 ].depth;
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				SamuraiItem[ i ].setDepth( 650 );
			}

			m_ItemMulti = null;
			m_UseMobileItem = new cPrefabControllerCommonUIUseMobileItem( ParentScene, true );
			m_UseMobileItem.SetSituationBattle();
			yield return cGameManager.StartCoroutine( m_UseMobileItem.Create() );

			while( m_UseMobileItem.IsInitialize == false )	{ yield return null; }

			m_UseMobileItem.Show( 0.0f );
			while( m_UseMobileItem.IsEnd == false )
			{
				// モバイルアイテム　使用したら
				if( m_UseMobileItem.Item != null && m_UseMobileItem.Consumed == false )
				{
					m_ItemMulti	= m_UseMobileItem.Item;
					if( m_ItemMulti != null )
					{
						m_UseMobileItem.Consumed = true;
						
						yield return null;
				
						SoundManager.PlaySE( "PermanentlySE", "se032", false );	// アイテム取得SE
						UpdateUnitParam();
					}
				}

				m_UseMobileItemFlag = m_UseMobileItem.Used;

				yield return null;
			}	// Item

			// モバイルアイテム 閉じる
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				SamuraiItem[ i ].setDepth( pre_depth );
			}
			m_UseMobileItem.Hide( 0.0f );

			while( m_UseMobileItem.IsPlaying == true )	{ yield return null; }

			yield return cGameManager.StartCoroutine( m_UseMobileItem.releasAtlas() );

			ShowCommand( true, true );

			m_UseMobileItem.Destroy( true );
			m_UseMobileItem = null;
			yield return null;
		}

		// アイテム判別用
		public bool IsUseMobileItem()
		{
			return m_UseMobileItem != null;
		}

		public bool GetUseMobileItemFlag()
		{
			// Read-and-clear: each use is reported once, and the next call returns false.
			if( m_UseMobileItemFlag == true )
			{
				m_UseMobileItemFlag = false;
				return true;
			}
			return false;
		}

		/* ---- アクティブマーク表示 ------------------------------------------------ */
		public void ShowActiveMark( bool disp )
		{
			// A samurai mark is shown only for the actor whose index equals BattleCalc.ActorIndex
			// and only outside kunoichi mode; with ActorIndex 2 and disp true, only samurai 2's
			// mark shows. The kunoichi mark follows kunoichi mode and is not touched when kunoichi
			// commands are disabled.
			aMbActorControllerCommonBattle	actor;
			cSceneControllerBattleMain scene = this.ParentScene as cSceneControllerBattleMain;

			if( scene != null )
			{
				for( int i = 0; i < scene.BattleDemo.Samurai.Length; i ++ )
				{
					actor = scene.BattleDemo.Samurai[i];

					if( actor == null )
					{
						continue;
					}

					GameObject target = actor.getActiveMark();

					if( target == null )	{ continue; }

					CSTransform.SetSafeActive( target,
						disp
						&& !Command3.KunoichiMode
						&& i == scene.BattleCalc.ActorIndex );
				}

				actor = scene.BattleDemo.Kunoichi;

				if( actor != null && KunoichiCommandEnable == true )
				{
					GameObject	target = actor.getActiveMark();

					if( target != null )
					{
						CSTransform.SetSafeActive( target,
							disp
							&& Command3.KunoichiMode );
					}
				}
			}
		}

		/* ---- コマンド表示 -------------------------------------------------------- */
		public void ShowCommand( bool disp, bool dispTurn = true )
		{
			// Does nothing in PVP.
			if( m_SoloLoader == null )
			{
				return;
			}

			ShowActiveMark( disp );

			// Showing the menu also refreshes the skill description, clears the auto-battle
			// message and makes sure the team panel is up.
			if( disp == true )
			{
				Command3.setSwitchEnable( m_KunoichiCommandEnable );

				if( Command3.IsShow == false )
				{
					Command3.Show( 0.0f );
				}

				showSkillInfo();

				// 自動戦闘のメッセージが表示されていた場合非表示とする
				ControlPanel.HideAutoMsg();

				if( TeamOrder.IsShow == false )
				{
					TeamOrder.Show( 0.0f );
				}
			}
			else
			{
				if( Command3.IsHide == false )
				{
					Command3.Hide( 0.0f );
				}

				hideSkillInfo();
			}

			// The member change button appears only when member change is enabled and the menu is
			// not in kunoichi mode; every other case hides it.
			if( disp == true )
			{
				if( m_MemberChangeEnable == true && Command3.KunoichiMode == false )
				{
					if( m_MemberChange.IsShow == false ) { m_MemberChange.Show( 0.0f ); }
				}
				else
				{
					if( m_MemberChange.IsShow ) { m_MemberChange.Hide( 0.0f ); }
				}
			}
			else
			{
				if( m_MemberChange.IsShow ) { m_MemberChange.Hide( 0.0f ); }
			}

			// dispTurn separately controls the control panel and, when wave display is on, the
			// wave counter.
			if( dispTurn == true )
			{
				if( ControlPanel.IsShow == false )
				{
					ControlPanel.Show( 0.0f );
				}

				if( m_Wave == true )
				{
					ShowWave();
				}
			}
			else
			{
				if( ControlPanel.IsHide == false )
				{
					ControlPanel.Hide( 0.0f );
				}

				if( m_Wave == true )
				{
					HideWave();
				}
			}
		}

		/* ---- コマンド表示 -------------------------------------------------------- */
		public void ShowCommandOnlyEtc( bool disp, bool dispTurn = true )
		{
			// Lighter variant: active marks are always cleared, showing only brings up the team
			// panel, and hiding only hides the command menu.
			if( m_SoloLoader == null )
			{
				return;
			}

			ShowActiveMark( false );

			if( disp == true )
			{
				if( TeamOrder.IsShow == false )
				{
					TeamOrder.Show( 0.0f );
				}
			}
			else
			{
				if( Command3.IsHide == false )
				{
					Command3.Hide( 0.0f );
				}
			}

			if( dispTurn == true )
			{
				if( ControlPanel.IsShow == false )
				{
					ControlPanel.Show( 0.0f );
				}

				if( m_Wave == true )
				{
					ShowWave();
				}
			}
			else
			{
				if( ControlPanel.IsHide == false )
				{
					ControlPanel.Hide( 0.0f );
				}

				if( m_Wave == true )
				{
					HideWave();
				}
			}
		}

		// 通常の自分側のみ表示非表示処理を実施
		public void ShowTeamOrder( bool flag = true )
		{
			// Show and Hide are called only when the panel is in the other state.
			if( flag == true )
			{
				if( TeamOrder.IsShow == false )
				{
					TeamOrder.Show( 0.0f );
				}
			}
			else
			{
				if( TeamOrder.IsShow == true )
				{
					TeamOrder.Hide( 0.0f );
				}
			}
		}

		// 通常の相手側のみ表示非表示処理を実施
		public void ShowTeamOrderEnemy( bool flag = true )
		{
			if( flag == true )
			{
				if( TeamOrderEnemy.IsShow == false )
				{
					TeamOrderEnemy.Show( 0.0f );
				}
			}
			else
			{
				if( TeamOrderEnemy.IsShow == true )
				{
					TeamOrderEnemy.Hide( 0.0f );
				}
			}
		}

		/* ---- オートモードを設定 -------------------------------------------------- */
		public void SetAutoMode( bool disp )
		{
			// setAutoMode is called only when the requested state differs from the current one.
			if( ControlPanel == null )
			{
				return;
			}

			if( ControlPanel.isAutoMode != disp )
			{
				ControlPanel.setAutoMode( disp );
			}
		}

		public void SetCommandMode( cSceneControllerBattleMain.eAutoCommandMode com_mode )
		{
			// Like the other ControlPanel setters, this is ignored when no control panel exists,
			// as in PVP.
			if( ControlPanel == null ) return;
			ControlPanel.setCommandMode( com_mode );
		}

		public void SetFFMode( bool disp )
		{
			if( ControlPanel == null )
			{
				return;
			}

			// オートのデフォルトで早送り処理の値変更判断出来てないので常時メッセージ表示とする
			ControlPanel.setFFMode( disp );
		}

		public void SetTimeLimit()
		{
		}

		/* ---- 相手の行動順のUIを返す ---------------------------------------------- */
		public cPrefabControllerBattleUIOrderItem GetEnemyOrder( int index )
		{
			// Returns null when there is no order menu or the index is outside the enemy range.
			if( OrderMenu == null || OrderMenu.OrderItem == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.EnemyMax )
			{
				// OrderItem holds 4 samurai followed by 5 enemies, so enemy n is found at n + SamuraiMax.
				return OrderMenu.OrderItem[index + cBattleUIUtility.SamuraiMax];
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// Applies the same samurai-count offset to StatusItem, whose layout must match OrderItem.
		/// </summary>
		public cPrefabControllerBattleUIStatusItem GetEnemyStatusItem( int index )
		{
			if( OrderMenu == null || OrderMenu.OrderItem == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.EnemyMax )
			{
				return OrderMenu.StatusItem[index + cBattleUIUtility.SamuraiMax];
			}
			else
			{
				return null;
			}
		}

		/* ---- 侍の画面上UIを返す -------------------------------------------------- */
		public cPrefabControllerBattleUIOrderItem GetSamuraiTeamOrder( int index )
		{
			// Returns the bottom HUD item, as opposed to GetSamuraiOrder, which returns the entry
			// in the order menu.
			if( m_SoloLoader == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.SamuraiMax )
			{
				return SamuraiItem[index];
			}
			else
			{
				return null;
			}
		}

		/* ---- 侍の行動順のUIを返す ------------------------------------------------ */
		public cPrefabControllerBattleUIOrderItem GetSamuraiOrder( int index )
		{
			if( OrderMenu == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.SamuraiMax )
			{
				return OrderMenu.OrderItem[index];
			}
			else
			{
				return null;
			}
		}

		/* ---- 侍の行動順のUIを返す ------------------------------------------------ */
		public cPrefabControllerBattleUIOrderItem GetSamuraiOrderPvp( int index )
		{
			// Indices below PvpSamuraiMax map to the player's items; indices from PvpSamuraiMax up
			// to 8 map to the enemy's items shifted down by PvpSamuraiMax; anything else gives
			// null.
			if( m_PvpLoader == null )
			{
				return null;
			}

			if( index < 0 )
			{
				return null;
			}
			else if( index < cBattleUIUtility.PvpSamuraiMax )
			{
				return UIPvp.SamuraiItemPlayer[ index ];
			}
			else if( index < 9 )
			{
				return UIPvp.SamuraiItemEnemy[ index - cBattleUIUtility.PvpSamuraiMax ];
			}
			else
			{
				return null;
			}
		}

		/* ---- 侍のステータスUIを返す ---------------------------------------------- */
		public cPrefabControllerBattleUIStatusItem GetSamuraiStatusItem( int index )
		{
			if( OrderMenu == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.SamuraiMax )
			{
				return OrderMenu.StatusItem[index];
			}
			else
			{
				return null;
			}
		}

		/* ---- 侍の表示位置を返す -------------------------------------------- */
		public GameObject GetSamuraiAnchorSimple( int index )
		{
			if( m_SoloLoader == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.SamuraiMax )
			{
				return TeamOrder.GetOrderSimplePosition( index );
			}
			else
			{
				return null;
			}
		}

		/* ---- 行動順の番号を設定 -------------------------------------------------- */
		public void SetActorOrder( int index, int order, bool down = false )
		{
			// Sets the order-menu entry for any of CharaMax actors and mirrors it to the HUD item
			// for samurai indices; enemy indices have no HUD item. Without an order menu nothing
			// is changed, not even the HUD item.
			cPrefabControllerBattleUIOrderItem	item = GetActorOrder( index );
			if( item == null )
			{
				return;
			}

			item.Order = order;
			item.Down = down;

			item = GetSamuraiTeamOrder( index );
			if( item != null )
			{
				item.Order = order;
				item.Down = down;
			}
		}

		/* ---- 行動順をクリア ------------------------------------------------------ */
		public void ResetActorOrder()
		{
			// Order -1 clears every actor's order number and down marker.
			for( int i = 0; i < cBattleUIUtility.CharaMax; i ++ )
			{
				SetActorOrder( i, -1, false );
			}
		}

		// HP/MPの表示更新
		public void UpdateMPHP()
		{
			for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
			{
				cPrefabControllerBattleUIOrderItem	item = GetSamuraiTeamOrder( i );
				if( item != null )
				{
					item.updateChakra();
				}
			}
		}

		/* ---- 行動順の侍UI参照取得 ------------------------------------------------------ */
		public cPrefabControllerBattleUIOrderItem GetActorOrder( int index )
		{
			if( OrderMenu == null )
			{
				return null;
			}

			if( 0 <= index && index < cBattleUIUtility.CharaMax )
			{
				return OrderMenu.OrderItem[index];
			}
			else
			{
				return null;
			}
		}

		/* ---- 行動順のカーソルを調整 ---------------------------------------------- */

		public void SetOrderCursor( int index, bool escape_failed_flag = false )
		{
			// Moves the cursor onto the living samurai whose Order equals index, or leaves it
			// where it is when none matches. Items with Order below index are shaded, or all items
			// when the escape failed, and dead ones are never shaded; with index 2, living items
			// with orders 0 and 1 are shaded.
			m_OrderIndex = index;

			for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
			{
				int	order = SamuraiItem[i].Order;
				if( order == index && SamuraiItem[i].Dead == false )
				{
					OrderCursor.SetSafeActive( false );
					OrderCursor.setRootObject( SamuraiItem[i].Object, false,  true );
					OrderCursor.SetSafeActive( true );
					break;
				}
			}

			// 先制攻撃情報はそのままにして、暗転だけ取る
			for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
			{
				if( SamuraiItem[i].Order < index || escape_failed_flag == true )
				{
					if( SamuraiItem[i].Dead == false )
					{// すでに死んでいる場合暗転させない
						SamuraiItem[i].Shade = true;
					}
				}
			}
			
			// orderMenuは　侍4, 敵5 計9
			if (OrderMenu != null)
			{
				for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
				{
					if (OrderMenu.OrderItem[i].Order < index || escape_failed_flag == true)
                    {
						if( OrderMenu.OrderItem[i].Dead == false )
						{// すでに死んでいる場合暗転させない
							OrderMenu.OrderItem[i].Shade = true;
						}
                    }
				}
			}
		}

		/// <summary>
		/// first_samurai must be a valid HUD index. Every living item is unshaded, leaving dead
		/// ones shaded.
		/// </summary>
		public void ResetOrderCursor( int first_samurai = 0 )
		{
			// カーソル位置を初期位置にせっと
			OrderCursor.SetSafeActive( false );
			OrderCursor.setRootObject( SamuraiItem[ first_samurai ].Object, false,  true );
			OrderCursor.SetSafeActive( true );

			// 侍 暗転情報初期化
			for( int i = 0; i < cBattleUIUtility.SamuraiMax; i++ )
			{
				if( SamuraiItem[ i ].Dead == false )
				{
					SamuraiItem[ i ].Shade = false;
				}
			}
			// OrderMenuは　侍4, 敵5 計9
			if( OrderMenu!= null )
			{
				for (int i = 0; i < cBattleUIUtility.CharaMax; i++)
                {
					if( OrderMenu.OrderItem[i].Dead == false )
					{
	                   OrderMenu.OrderItem[i].Shade = false;
					}
				}
			}
		}

		/* ---- 行動順のカーソル表示のオン/オフ ------------------------------------- */
		public void ShowOrderCursor( bool disp )
		{
			if( disp == true )
			{
				OrderCursor.Show( 0.0f );
			}
			else
			{
				OrderCursor.Hide( 0.0f );
			}
		}

		public bool isInitializedOrderItem()
		{
			// Null and empty slots are skipped, so only occupied slots must be initialized.
			foreach( var orderItem in SamuraiItem )
			{
				if( orderItem == null ) continue;
				if( orderItem.empty ) continue;
				if( !orderItem.IsInitialize ) return false;
			}
			return true;
		}

		public void ShowOrderItem( bool disp )
		{
			// Empty slots are hidden whatever disp is.
			foreach( var orderItem in SamuraiItem )
			{
				if( orderItem == null ) continue;
				orderItem.SetSafeActive( disp && !orderItem.empty );
			}
		}

		public void SetBtnModeOrderItem( bool enable )
		{
			if ( SamuraiItem == null ) return;
			// The input mode is written only when it changes.
			for( int i = 0; i < SamuraiItem.Length; i++ ) {
				if( SamuraiItem[ i ] != null ) {
					eBtnInputMode newMode = ( enable ? eBtnInputMode.Enable : eBtnInputMode.Disable );

					if( SamuraiItem[ i ].ButtonInputMode != newMode )
					{
						SamuraiItem[ i ].ButtonInputMode = newMode;
					}
				}
			}
		}

		/* ---- エフェクト生成 ------------------------------------------------------ */
		public cMbParticleController CreateUIParticleFromPosition( string name, float x, float y )
		{
			// Looks the particle up in the common set first and then in the kunoichi set, which
			// exists only in plain solo battles; either way m_UIParticles instantiates it on the
			// UIEffect3D root camera.
			Camera				camera		= cUtility.GetRootCamera( eLayer.UIEffect3D, true );

			cReservedParticle	rsv = m_UIParticles.GetParticle( name );
			if( rsv == null )
			{
				rsv = m_UIParticlesKunoichi.GetParticle( name );
			}
			return m_UIParticles.InstantiateReservedParticleUI( rsv, name, x, y, camera, false );
		}

		public cMbParticleController CreateUIParticleFromWorld( string name, Vector3 worldPosition )
		{
			// Created at the origin and then moved to the mapped screen position with z set to -1.
			Vector3	screenPosition = WorldToScreen( worldPosition );
			screenPosition.z = -1.0f;

			cMbParticleController	ret = CreateUIParticleFromPosition( name, 0.0f, 0.0f );
			ret.transform.localPosition = screenPosition;
			return ret;
		}

		public cMbParticleController CreateUIParticleFromNGUI( string name, Vector3 position )
		{
			// Sets a world-space position, for points that are already in UI space such as the
			// finish screen's particle point.
			cMbParticleController	ret = CreateUIParticleFromPosition( name, 0.0f, 0.0f );
			ret.transform.position = position;
			return ret;
		}

		public void DestroyParticle( cMbParticleController Particle )
		{
			if( Particle != null )
			{
				// Stops looping emitters and sets a zero destroy countdown; null is ignored.
				Particle.StopLoopAll();
				Particle.SetDestroyTimeCount( 0f );
			}
		}

		/* ---- マルチプレイ用の処理に変更 ------------------------------------------ */
		public void changeMultiplayMode()
		{
			// Disables kunoichi commands and member change and, when the target mark exists,
			// attaches it to the current target enemy.
			m_KunoichiCommandEnable = false;
			m_MemberChangeEnable = false;

			if( m_EnemyStatusTarget != null )
			{
				EnemyStatus[ m_TargetEnemyIndex ].attachTargetMark( m_EnemyStatusTarget );
				m_EnemyStatusTarget.playChangeTargetDecide();
			}
		}

		/// <summary>
		/// Indices outside EnemyStatus are ignored and leave the target as it was.
		/// </summary>
		private void changeIndexTargetMarkCommon( int index )
		{
			if( 0 <= index && index < EnemyStatus.Length )
			{
				m_TargetEnemyIndex = index;

				if( m_EnemyStatusTarget != null )
				{
					EnemyStatus[ m_TargetEnemyIndex ].attachTargetMark( m_EnemyStatusTarget );
				}
			}
		}

		public void changeIndexTargetMark( int index )
		{
			// Calls m_EnemyStatusTarget without a null check, so this and the reserve variant are
			// for multiplayer battles only.
			changeIndexTargetMarkCommon( index );
			m_EnemyStatusTarget.playChangeTargetDecide();
		}

		public void changeIndexTargetMarkReserve( int index )
		{
			changeIndexTargetMarkCommon( index );
			m_EnemyStatusTarget.playChangeTargetReserve();
		}

		public void ShowBattleStart()
		{
			// PVP battles show the PVP start panel; every other battle shows the solo UIStart.
			if( m_isPvp == true )
			{
				m_UIStart_Pvp.Show( 0.0f );
			}
			else
			{
				UIStart.Show( 0.0f );
			}
		}

		public bool isShowableSamuraiThumbnail()
		{
			// Thumbnails open only when no detail view is running and touches have been enabled.
			if( m_isShowingSamuraiStatusDetail == true )
			{
				return false;
			}

			if( m_EnableSamuraiStatus == false )
			{
				return false;
			}

			return true;
		}

		public int checkTouchSamuraiThumbnail()
		{
			// Returns the lowest pressed slot, or -1 when none is pressed or there are no items.
			if( SamuraiItem == null )
			{
				return -1;
			}

			for( int index = 0; index < SamuraiItem.Length; index ++ )
			{
				if( SamuraiItem[ index ] == null )
				{
					continue;
				}

				if( SamuraiItem[ index ].Press == false )
				{
					continue;
				}

				return index;
			}

			return -1;
		}

		public System.Collections.IEnumerator showSamuraiStatusDetail( int index )
		{
			// Saves each item's depth and shade, raises the chosen slot with
			// getDepthEnableChecked, unshades all, waits for the status window to finish, destroys
			// it and restores the saved values.
			m_isShowingSamuraiStatusDetail = true;

			cPrefabControllerBattleUISamuraiStatus uiStatus = new cPrefabControllerBattleUISamuraiStatus( ParentScene );
			yield return cGameManager.StartCoroutine( uiStatus.create( false, true, eLayer.UI, true ) );
			while( uiStatus.IsInitialize == false ) { yield return null; }

			// バトル表示物を一時的に切り替え
			bool[]	preShade = new bool[ SamuraiItem.Length ];
			int[]	preDepth = new int[ SamuraiItem.Length ];
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				if( SamuraiItem[ i ] == null )
				{
					continue;
				}

				preDepth[ i ] = SamuraiItem[ i ].depth;
				preShade[ i ] = SamuraiItem[ i ].Shade;

				SamuraiItem[ i ].setDepth( cPrefabControllerBattleUISamuraiStatus.getDepthEnableChecked( i == index ) );
				SamuraiItem[ i ].Shade = false;
			}

			// モーダル開くまたは処理中止するまで待機
			yield return cGameManager.StartCoroutine( uiStatus.execute( SamuraiItem, index ) );
		
			uiStatus.Destroy( true );
			uiStatus = null;

			m_isShowingSamuraiStatusDetail = false;

			// バトル表示物を一時的に切り替え 元に戻す
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				if( SamuraiItem[ i ] == null )
				{
					continue;
				}

				SamuraiItem[ i ].setDepth( preDepth[ i ] );
				SamuraiItem[ i ].Shade = preShade[ i] ;
			}
		}

		public System.Collections.IEnumerator showKunoichiStatusDetail( int index )
		{
			yield break;
		}

		public System.Collections.IEnumerator showEnemyStatusDetail()
		{
			// order decides the slot each enemy takes in the detail list; a running detail window
			// makes this return at once.
			int[]	order = { 2, 1, 3, 0, 4 };

			if( m_EnemyDetail != null ) { yield break; }

			m_isShowingEnemyStatusDetail = true;

			// 敵情報を取得する
			cSceneControllerBattleMain	BattleMain = this.ParentScene as cSceneControllerBattleMain;

			int				count = BattleMain.BattleCalc.Enemy.Length;
			cEnemy[]		list = new cEnemy[ order.Length ];
			for( int i = 0; i < count; i++ )
			{
				// Enemy i goes to slot order[i]: enemy 0 to slot 2, 1 to 1, 2 to 3, 3 to 0, 4 to
				// 4. FindAll then drops empty slots in order, so three enemies fill slots 1, 2 and
				// 3 and come out as enemy 1, enemy 0, enemy 2.
				list[ order[ i ] ] = BattleMain.BattleCalc.Enemy[ i ];
			}

			cEnemy[]		enemies = System.Array.FindAll( list, e => ( e != null ) );

			m_EnemyDetail = new cPrefabControllerBattleUIEnemyDetail( ParentScene );
			yield return m_EnemyDetail.Create( enemies, eLayer.UI );

			// モーダル開くまたは処理中止するまで待機
			yield return m_EnemyDetail.execute();

			m_EnemyDetail.Destroy( true );
			m_EnemyDetail = null;

			m_isShowingEnemyStatusDetail = false;
		}

		/* ---- スキル発動時の表示 -------------------------------------------------- */
		public void showEnemySkillActivate( string skillName )
		{
			// An empty name, or no activation panel as in PVP, shows nothing.
			if( skillName == string.Empty )
			{
				return;
			}

			if( EnemySkillActivate == null )
			{
				return;
			}

			EnemySkillActivate.play( skillName );
		}

		/* ---- スキル発動時の表示マルチ -------------------------------------------- */
		public void showEnemySkillActivateMulti( string skillName )
		{
			showEnemySkillActivate( skillName );
		}

		/* ---- ユニットパラメータを更新 -------------------------------------------- */
		public void UpdateUnitParam( int index = -1, cSamurai samurai = null ) 
		{
			// With the default index -1 no slot matches, so each item only refreshes its
			// parameters. With an index, the order-menu entry is found by the HUD item's current
			// samurai before the HUD item is changed, because after SetSamurai that reference
			// would no longer match.
			for( int i = 0; i < SamuraiItem.Length; i++ )
			{
				if( SamuraiItem[ i ] == null || SamuraiItem[ i ].Samurai == null )
				{
					continue;
				}

				if( index == i )
				{
					int	sIndex = OrderMenu.OrderItem.FindIndex(x => x.Samurai == SamuraiItem[ i ].Samurai );
	
					if( sIndex >= 0 )
					{
						OrderMenu.OrderItem[sIndex].SetSamurai( samurai );
					}

					SamuraiItem[ i ].SetSamurai( samurai );
				}

				SamuraiItem[ i ].UpdateParam( false, false );
			}
		}

		public bool isKunoichiMode()
		{
			return Command3.KunoichiMode;
		}
		// くのいちモードを切り替える
		public void SetKunoichiMode( bool iskunoichi )
		{
			// The member change button is hidden on every switch; ShowCommand or ShowChangeButton
			// decides later whether it returns.
			Command3.KunoichiMode = iskunoichi;
			m_MemberChange.Hide( 0.0f );
		}

		// くのいちスキップ有無
		public void SetKunoichiCommandSkipMode( bool isSkipMode )
		{
			Command3.SkipMode = isSkipMode;
		}
		public bool isKunoichiCommandSkipButtonPressed()
		{
			return Command3.isSkipButtonPressed();
		}

		/* ---- スキル解説の表示を切り替える ---------------------------------------- */
		public void showSkillInfo()
		{
			// The description is shown only for a command with a non-empty name; otherwise it is
			// hidden.
			Samurai.App.Common.cCommandActionData	com = GetActionCommandDirect();
			if( com != null && com.Name != string.Empty )
			{
				CommandInfo.setCommandInformation( com );
				
				if( CommandInfo.IsShow == false )
				{
					CommandInfo.Show( 0.0f );
				}
			}
			else
			{
				if( CommandInfo.IsHide == false )
				{
					CommandInfo.Hide( 0.0f );
				}
			}
		}

		public void showKunoichiCommandInfo()
		{
			Samurai.App.Common.cKunoichiCommandData	com = GetKunoichiCommand();
			// Item commands are excluded, so choosing an item hides the description.
			if( com != null && com.Name != string.Empty && com.Icon != eCommandActionIcon.Item )
			{
				CommandInfo.setCommandInformation( com );
			
				if( CommandInfo.IsShow == false )
				{
					CommandInfo.Show( 0.0f );
				}
			}
			else
			{
				if( CommandInfo.IsHide == false )
				{
					CommandInfo.Hide( 0.0f );
				}
			}
		}

		public void hideSkillInfo()
		{
			if( CommandInfo.IsHide == false )
			{
				CommandInfo.Hide( 0.0f );
			}
		}

		/* ---- チェンジボタンを表示する -------------------------------------------- */
		public void ShowChangeButton( bool disp )
		{
			// When enabled, the member change button follows kunoichi mode; when disabled it is
			// always hidden.
			Command3.setSwitchEnable( disp );
			if( disp == true )
			{
				if( Command3.KunoichiMode == true )
				{
					m_MemberChange.Hide( 0.0f );
				}
				else
				{
					m_MemberChange.Show( 0.0f );
				}
			}
			else
			{
				m_MemberChange.Hide( 0.0f );
			}
		}

		/* ---- 戦の数の設定 -------------------------------------------------------- */
		public void UpdateWave( int num1, int num2 )
		{
			// Each panel is updated only if it exists, so this is safe in PVP.
			if( UIStart != null ) { UIStart.SetWave( num1 ); }
			if( WaveAnnounce != null ) { WaveAnnounce.SetWave( num1, num2 ); }
		}

		// 戦数表示
		public void ShowWave()
		{
			WaveAnnounce.Show( 0.0f );
		}

		/* ---- 戦の数を非表示にする ------------------------------------------------ */
		public void HideWave()
		{
			WaveAnnounce.Hide( 0.0f );
		}

		public void SetAdvantage( Samurai.App.Common.cEnemyParty.eAdvantage advantage )
		{
			if( UIStart != null) { UIStart.SetAdvantage( advantage ); }
		}


		// 敵順カットイン
		public System.Collections.IEnumerator showTurnMenu()
		{
			// Opens the order menu at the last index given to SetOrderCursor and waits for it;
			// without an order menu it ends at once.
			if( OrderMenu != null )
			{
				OrderMenu.Show( 0.0f );
				OrderMenu.Setup(m_OrderIndex);
				yield return cGameManager.StartCoroutine( OrderMenu.Exec() );
			}
		}


		// 次に進む
		public void showMultiNext()
		{
			// The command menu is handed the next-step panel before it is shown.
			Command3.setMultiNextObject( m_MultiNext );
			m_MultiNext.Show( 0.0f );
		}

		public void hideMultiNext()
		{
			m_MultiNext.Hide( 0.0f );
		}


		//##################################		マルチ用の表示制限を外す場所 Start		##################################
		public void setSamuraiItemTouchEnable( bool flag = true )
		{
			m_EnableSamuraiStatus = flag;
		}

		public void requestCloseKunoichiDetailMulti()
		{
		}

		public bool isExistKunoichiDetailMulti()
		{
			return false;
		}

		//##################################		マルチ用の表示制限を外す場所 End		##################################

		public void SetEnabledTouchFullscreen( bool flag )
		{
			// Turning the panel off also clears any stored press, so an old touch is not read
			// later.
			if( TouchFullscreen != null )
			{
				TouchFullscreen.SetSafeActive( flag );

				if( flag == false )
				{
					TouchFullscreen.PressClear();
				}
			}
		}

		public bool IsTouchFullscreen
		{
			get
			{
				return TouchFullscreen != null && TouchFullscreen.Press;
			}
		}

		/* ==== PVP専用UI ==================================================================== */
		/* ---- PVP用UI表示 ------------------------------------------------------------ */
		public void ShowPVP()
		{
			// Returns early if already shown; otherwise shows the PVP UI and each order item that
			// has a samurai, hiding the empty ones.
			if( UIPvp.IsShow )
			{
				return;
			}

			UIPvp.Show( 0f );	// 画面遷移中に表示されてしまう不具合を制御する

			for( int index = 0; index < Constants.c_PvpActorMax; index++ )
			{
				cPrefabControllerBattleUIOrderItem	orderItem = null;

				orderItem = GetSamuraiOrderPvp( index );

				if( orderItem != null )
				{
					if( orderItem.Samurai != null )
					{
						orderItem.Show( 0f );
					}
					else
					{
						orderItem.Hide( 0f );
					}
				}
			}
		}

		public void HidePVP()
		{
			if( UIPvp.IsHide )
			{
				return;
			}

			UIPvp.Hide( 0f );
		}

		// 侍コマンドカットイン
		public System.Collections.IEnumerator SamuraiCommandCutInPvp( cCommandActionData data, bool is_enemy )
		{
			yield return cGameManager.StartCoroutine( UIPvp.SamuraiCommandCutIn( data, is_enemy ) );
		}

		public System.Collections.IEnumerator SamuraiSkillCutInPvp( int index, cSamuraiSkillData data, bool is_enemy, eElement element, bool isSimple )
		{
			// The counter lets isPlayingSamuraiSkillCutInPvp report overlapping cut-ins until the
			// last one ends.
			m_SkillCutInCounterPvp ++;

			yield return cGameManager.StartCoroutine( UIPvp.SamuraiSkillCutIn( index, data, is_enemy, element, isSimple ) );

			m_SkillCutInCounterPvp --;
		}

		public bool isPlayingSamuraiSkillCutInPvp()
		{
			return m_SkillCutInCounterPvp > 0;
		}

		public void resetOrderItem( int i )
		{
			// Refreshes both the HUD item and the order-menu item for slot i; the reserve samurai
			// gets role -1, and both items start alive and unshaded. Both items and the status
			// item must exist, so this is for solo battles with an order menu.
			cSamurai	samurai = ParamManager.Player.Deck.getSamurai( i );
			cPrefabControllerBattleUIOrderItem[] orders = new cPrefabControllerBattleUIOrderItem[]
			{
				GetSamuraiTeamOrder( i ),
				GetSamuraiOrder( i ),
			};
			bool isReservedSamurai = samurai == ParamManager.Player.Deck.getReservedSamurai();
			foreach( var orderItem in orders )
			{
				orderItem.SetSamurai( samurai );
				orderItem.SetRole( isReservedSamurai ? -1 : i, samurai );

				orderItem.Dead = false;
				orderItem.Shade = false;
				orderItem.DisplayBattleStatus();
			}
			{
				cPrefabControllerBattleUIStatusItem prefab = GetSamuraiStatusItem( i );
				prefab.SetBattleStatusList( samurai.BattleStatus );
			}
		}


		// 侍/敵 情報更新
		public void updateOrderItemPvp()
		{
			// Refreshes each PVP actor's parameters and copies the samurai's death state onto its
			// item.
			for( int index = 0; index < Constants.c_PvpActorMax; index++ )
			{
				cPrefabControllerBattleUIOrderItem	orderItem = null;

				orderItem = GetSamuraiOrderPvp( index );

				if( orderItem != null )
				{
					if( orderItem.Samurai != null )
					{
						orderItem.UpdateParam( false, false );
						orderItem.Dead = orderItem.Samurai.IsDead;
					}
				}
			}
		}

		// 指定位置のみ暗転
		public void ShadeOrderItemPvp( int index )
		{
			// Dead actors are never shaded.
			cPrefabControllerBattleUIOrderItem	orderItem = null;

			orderItem = GetSamuraiOrderPvp( index );

			if( orderItem != null )
			{
				if( orderItem.Samurai != null )
				{
					if( orderItem.Samurai.IsDead == false )
					{
						orderItem.Shade = true;
					}
				}
			}
		}

		// 暗転情報をクリア
		public void ClearShadeOrderItemPvp()
		{
			for( int index = 0; index < Constants.c_PvpActorMax; index++ )
			{
				cPrefabControllerBattleUIOrderItem	orderItem = null;

				orderItem = GetSamuraiOrderPvp( index );

				if( orderItem != null )
				{
					if( orderItem.Samurai != null )
					{
						orderItem.Shade = false;
					}
				}
			}
		}

		// 早送りモード取得
		public bool FastForwardModePvp()
		{
			if( UIPvp != null )
			{
				return UIPvp.FastForwardMode;
			}

			return false;
		}

		// 判定表示
		public System.Collections.IEnumerator ShowPVPJudgement( bool winFlag, bool timeOver )
		{
			m_PvpJudgement = new Samurai.App.PVP.cPrefabControllerPVPUIPvPJudgment( ParentScene );
			yield return cGameManager.StartCoroutine( m_PvpJudgement.Create() );
			while( !m_PvpJudgement.IsInitialize ) { yield return null; }

			m_PvpJudgement.Show( 0f );
			m_PvpJudgement.SetWinOrLose( winFlag, timeOver );

			if( timeOver == true )
			{
				cSoundManager.GetInstance().PlaySE( "se1059", false );
			}

			while( !m_PvpJudgement.Press )	{ yield return null; }

			m_PvpJudgement.Hide( 0f );

			m_PvpJudgement.Destroy( true );
			m_PvpJudgement = null;
		}

		// 判定中か
		public bool IsPlayingPvpJudgement()
		{
			if( m_PvpJudgement != null )
			{
				return true;
			}

			return false;
		}

		public void ProgressTurn( int turn, int turn_max )
		{
			UIPvp.ProgressTurn( turn, turn_max, true );
		}

		public bool IsCommandIdle()
		{
			return Command3.IsPlaying;
		}

		public System.Collections.IEnumerator loadKunoichiThumbAtlas( cKunoichiData data )
		{
			// Keyed by kunoichi ID; an ID already loaded is not loaded again.
			if( m_thumbKunoichiData[ (int)data.ID ] == null )
			{
				m_thumbKunoichiData[ (int)( data.ID ) ] = data;
				yield return data.loadThumbAtlas( false );
			}
		}

		public void releaseKunoichiThumbAtlas()
		{
			for( int i = 0; i < m_thumbKunoichiData.Length; i++ )
			{
				if( m_thumbKunoichiData[ i ] != null )
				{
					m_thumbKunoichiData[ i ].releaseThumbAtlas();
					m_thumbKunoichiData[ i ] = null;
				}
			}
		}

		public System.Collections.IEnumerator loadDeckSamuraiThumbAtlas( Samurai.App.Common.cDeck deck )
		{
			// Pools one loader per deck samurai and drives them all through cCoroutine.Run each
			// frame until it reports they are done.
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			for( int i = 0; i < cDeck.SamuraiMax; i++ )
			{
				cSamurai	samurai = deck.getSamurai( i );

				if( samurai == null )
				{
					continue;
				}

				cCoroutine.Pool( loadSamuraiThumbAtlas( samurai.Data, i ), corList, false );
			}
			
			while( cCoroutine.Run( corList, 50 ) == true )
			{
				yield return null;
			}
		}

		public System.Collections.IEnumerator loadPVPDeckSamuraiThumbAtlas( cPvpDeck deck )
		{
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			for( int i = 0; i < 7; i ++ )
			{
				cSamurai	samurai = deck.getSamurai( i );

				if( samurai == null )
				{
					continue;
				}

				cCoroutine.Pool( loadSamuraiThumbAtlas( samurai.Data, i ), corList, false );
			}

			while( cCoroutine.Run( corList, 50 ) == true )
			{
				yield return null;
			}
		}

		/// <summary>
		/// Returns null instead of a loader when the slot is already filled, so the first data
		/// loaded into a slot keeps its atlas.
		/// </summary>
		private System.Collections.IEnumerator loadSamuraiThumbAtlas( cSamuraiData data, int index )
		{
			if( m_thumbSamuraiData[ index ] == null )
			{
				m_thumbSamuraiData[ index ] = data;
				return data.loadThumbAtlas( false );
			}

			return null;
		}

		public void releaseSamuraiThumbAtlas()
		{
			for( int i = 0; i < m_thumbSamuraiData.Length; i++ )
			{
				if( m_thumbSamuraiData[i] != null )
				{
					m_thumbSamuraiData[i].releaseThumbAtlas();
					m_thumbSamuraiData[i] = null;
				}
			}
		}

		public System.Collections.IEnumerator loadRivalDeckSamuraiThumbAtlas( cPvpDeck deck )
		{
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			for( int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; i ++ )
			{
				cSamurai	samurai = deck.getSamurai( i );

				if( samurai == null )
				{
					continue;
				}

				cCoroutine.Pool( loadRivalSamuraiThumbAtlas( samurai.Data, i ), corList, false );
			}

			while( cCoroutine.Run( corList, 50 ) == true )
			{
				yield return null;
			}
		}

		private System.Collections.IEnumerator loadRivalSamuraiThumbAtlas( cSamuraiData data, int index )
		{
			if( m_thumbRivalSamuraiData[index] == null )
			{
				m_thumbRivalSamuraiData[index] = data;
				return data.loadThumbAtlas( false );
			}

			return null;
		}

		public void releaseRivalSamuraiThumbAtlas()
		{
			for( int index = 0; index < m_thumbRivalSamuraiData.Length; ++index )
			{
				if( m_thumbRivalSamuraiData[index] != null )
				{
					m_thumbRivalSamuraiData[index].releaseThumbAtlas();
					m_thumbRivalSamuraiData[index] = null;
				}
			}
		}

		public System.Collections.IEnumerator loadEnemyListThumbAtlas( cEnemy[] list )
		{
			System.Collections.ArrayList	corList = new System.Collections.ArrayList();
			for( int i = 0; i < list.Length; i ++ )
			{
				cEnemy	enemy = list[ i ];

				if( enemy == null )
				{
					continue;
				}

				cCoroutine.Pool( loadEnemyThumbAtlas( enemy.Data, i ), corList, false );
			}

			while( cCoroutine.Run( corList, 50 ) == true )
			{
				yield return null;
			}
		}

		private System.Collections.IEnumerator loadEnemyThumbAtlas( Samurai.App.Common.cEnemyData data, int index )
		{
			// A slot holding different data releases the old atlas before loading the new one; the
			// same data is not loaded again.
			if( m_thumbEnemyData[ index ] == null || m_thumbEnemyData[ index ] != data )
			{
				if( m_thumbEnemyData[ index ] != null )
				{
					m_thumbEnemyData[ index ].releaseThumbAtlas();
				}

				m_thumbEnemyData[ index ] = data;
				return data.loadThumbAtlas();
			}

			return null;
		}

		public void releaseEnemyThumbAtlas()
		{
			for( int index = 0; index < m_thumbEnemyData.Length; index ++ )
			{
				if( m_thumbEnemyData[ index ] != null )
				{
					m_thumbEnemyData[ index ].releaseThumbAtlas();
					m_thumbEnemyData[ index ] = null;
				}
			}
		}

		/// <summary>
		/// Releases all four thumbnail caches; OnDestroy calls this.
		/// </summary>
		private void releaseThumbAtlas()
		{
			releaseKunoichiThumbAtlas();
			releaseSamuraiThumbAtlas();
			releaseRivalSamuraiThumbAtlas();
			releaseEnemyThumbAtlas();
		}

		public void ResetActionCommand()
		{
			Command3.ResetActionCommand();
		}

		public void HideAutoMsg()
		{
			if( ControlPanel != null )
			{
				ControlPanel.HideAutoMsg();
			}
		}

		public bool isShowCommand()
		{
			return Command3 != null && Command3.IsShow;
		}

		public bool isHideCommand()
		{
			return Command3 != null && Command3.IsHide;
		}

		public void ParticipateReserveSamurai( int i )
		{
			// The old item is copied before resetOrderItem changes it, so the tween can animate
			// from the old look to the new one.
			cPrefabControllerBattleUIOrderItem	orderItem = GetSamuraiTeamOrder( i );

			// 元の情報をアニメを実行しながら残す
			GameObject	fromItem
				= UnityEngine.GameObject.Instantiate<GameObject>( orderItem.Object );
			CSTransform.SetParentNoChangeLocalTransform( fromItem, CSTransform.GetParent( orderItem.Object ), true );

			// 情報を更新する
			this.resetOrderItem( i );

			orderItem.PlayTweenParticipateReserve( fromItem );
		}


		public void ShowOneMore( eActorSide side )
		{
			if( side == eActorSide.Player )
			{
				m_Onemore.PlayOneMorePlayer();
			}
			else
			{
				m_Onemore.PlayOneMoreEnemy();
			}
		}

		public cSamurai[] getPreloadSamurai()
		{
			// Returns an empty array rather than null when no all-attack cut-in exists.
			if( m_AllAttackCutIn == null )
			{
				return new cSamurai[ 0 ];
			}

			return m_AllAttackCutIn.getPreloadSamurai();
		}

		public bool isDisplayableEnemyStatus()
		{
			// True while damage numbers or effects are still animating, except in the battle
			// calculation's Simple effect mode, which always gives false.
			bool	waitAnimation = UIDamage.isDisplayDamage() || m_BattleEffectFactory.isDisplayEffect();

			cSceneControllerBattleMain	scene = this.ParentScene as cSceneControllerBattleMain;
			if( scene != null && scene.BattleCalc != null && scene.BattleCalc.BattleEffectBuffer != null && scene.BattleCalc.BattleEffectBuffer.Mode == cBattleEffectBuffer.eMode.Simple )
			{
				waitAnimation = false;
			}

			return waitAnimation;
		}

		// ダメージアニメーションの表示中か
		public bool isDisplayDamage()
		{
			return UIDamage.isDisplayDamage();
		}

		public bool isInitializeMemberChange()
		{
			return m_MemberChange.IsInitialize;
		}

		public bool isPressMemberChange()
		{
			return m_MemberChange.Press;
		}

		/* ==== メンバー変更 ================================================================ */
		public System.Collections.IEnumerator ExecMemberChangeWindow()
		{
			// The result arrives through the callback, so MemberChangeExecuted holds the outcome
			// once this coroutine ends.
			MemberChangeExecuted = false;

			yield return cGameManager.StartCoroutine(
				m_MemberChange.Change(
					(bool result) =>
					{
						MemberChangeExecuted = result;
					},
					true, true ) );
		}

		public cSamurai[] getMemberChangeResult()
		{
			return m_MemberChange.SamuraiResult;
		}

		public System.Collections.IEnumerator CreateAllAttackFinishCutIn()
		{
			// Any earlier finish cut-in is destroyed first; m_AllAttackFinish is set only after
			// Create returns, so checkAllAttackFinishCutInLoading stays true while loading.
			DestroyAllAttackFinish();	// 強制的に破棄しておく

			cPrefabControllerBattleUIAllAttackFinish prefab =
				new cPrefabControllerBattleUIAllAttackFinish( ParentScene );
			yield return prefab.Create( false );
			m_AllAttackFinish = prefab;
		}

		public bool checkAllAttackFinishCutInLoading()
		{
			return m_AllAttackFinish == null;
		}

		public System.Collections.IEnumerator showAllAttackFinishCutIn()
		{
			// Waits for CreateAllAttackFinishCutIn to assign and initialize the cut-in before
			// playing its particle, jingle, sound and voice.
			while( m_AllAttackFinish == null ) { yield return null; }
			while( !m_AllAttackFinish.IsInitialize ) { yield return null; }

			CreateUIParticleFromNGUI( "AllAttackFinish", Vector3.zero );

			m_Jingle = ParentScene.SoundManager.PlaySE( "JIN_0015", false );

			// ジングルが流れ終わっても有効になるように
			if( m_Jingle != null ) { m_Jingle.AutoDestroy = false; }

			ParentScene.SoundManager.PlaySE( "se572", false );

			// くのいちのボイス class cSceneControllerBattleMain
			cSceneControllerBattleMain	BattleMain = this.ParentScene as cSceneControllerBattleMain;
			if( BattleMain != null )
			{
				BattleMain.playKunoichiVoice( Constants.KUNOICHI_VOICE_FINISH, eKunoichi.None );
			}

			m_AllAttackFinish.Show( 0.0f );
		}

		public void DestroyAllAttackFinish()
		{
			// Safe to call repeatedly; it does nothing once the reference is null.
			if( m_AllAttackFinish != null )
			{
				m_AllAttackFinish.Hide( 0.0f );
				m_AllAttackFinish.Destroy( true );
				m_AllAttackFinish = null;
			}
		}
	}
}
