/*
 * Runs the home gacha screen: it builds its front panel, background, confirm dialog and its own
 * prefab, sorts gacha entries into Samurai, Weapon and Point tabs plus a ticket list, and shows a
 * rotating advert panel (CM) for the selected banner. Update turns button input into m_Phase, and
 * the ExecSequence coroutine acts on each phase: tab switches, banner selection, confirmation, gem
 * shop, detail pages, tickets. A draw sends a request to the game server, turns the results into
 * GalnovoDemoDataPool arrays and the parent scene's Result, then sets Exit so Execute fades out
 * and returns. Create must finish before Execute. When Execute runs again with a stored Result, it
 * shows that result first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Samurai.UI;
using Samurai.App.UICommon;
using UnityEngine;

namespace Samurai.App.Home
{
	//==============================================================================
	// コントローラ:ガチャ
	//==============================================================================
	public partial class cPrefabControllerHomeUIGacha : aPrefabController,iGachaInfoCallback
	{
		/// <summary>
		/// Steps of the screen's state machine; Update writes the requested phase and ExecSequence
		/// or ExecFirstSequence carries it out one step per frame.
		/// </summary>
		public enum ePhase
		{
			None,
			Init,
			Update,
			Exe,
			Menu,
			Exit,
			BannerSelect,
			Summon,
			Result,
			Gem,
			Detail,
			Ticket,
			Max
		}

		/// <summary>
		/// Named UI objects looked up in Awake; each value indexes m_tblname and m_Obj, so the
		/// order here must match m_tblname entry for entry.
		/// </summary>
		private enum eObj
		{
			None = 0,
			Menu,
			StoneCount,
			PointCount,
			CmSamurai,
			CmFig,
			CmFigShadow,
			CmNameTitle,
			CmNameTxt,
			CmElement,
			CmCircle,
			CmAppeal,
			AppealImage,
			Max,
		}

		private enum eTabType
		{
			Samurai,
			Weapon,
			Point,
		}
		
		/// <summary>
		/// Key of the data cache entry holding the comma-separated IDs of banners the player has
		/// already seen.
		/// </summary>
		private const string GACHA_BANNER_NEW_KEY_NAME = "01f8f64e7c7d5a744198640c9a1128de";
		private const int MaxTab = 3;
		/// <summary>
		/// Default cap returned by GetMultiplePlayCountOfGachaPoint.
		/// </summary>
		private const int MaxGachaPlay = 10;

		/// <summary>
		/// Always refers to one of the lists in m_GachaDatas, the active tab, so refilling that
		/// list also changes what this field sees.
		/// </summary>
		private List<Common.cGachaOperationData.cGachaListData> m_GachaListData;

		/// <summary>
		/// Names passed to the indexer in Awake, indexed by eObj; entry 0 is null because eObj.None
		/// is never looked up.
		/// </summary>
		private readonly string[] m_tblname = 
		{
			null,
			"Menu",					//MENU
			"StoneCount",			//石数
			"PointCount",			//ポイント数
			"CmSamurai",			//侍領域
			"CmFig",				//CM画像
			"CmFigShadow",			//CM影
			"CmNameTitle",			//CM名前タイトル
			"CmNameTxt",			//CM名前
			"CmElement",			//CM属性
			"CmCircle",				//CM名前の丸
			"CmAppeal",				//CMアピール
			"AppealImage",			//アピール画像
		};
		
		private cPrefabControllerHomeUIGachaFront m_Front;
		private cPrefabControllerEmpty m_Back;
		/// <summary>
		/// Indexed by eObj; slot 0 stays null, which Component relies on.
		/// </summary>
		private GameObject[] m_Obj = new GameObject[(int)eObj.Max];
		/// <summary>
		/// One row per eTabType in enum order; column 0 is the selected sprite and column 1 the
		/// unselected one.
		/// </summary>
		private readonly string[,] m_TabButtonSpriteName = 
		{
			{"tab_samurai_on", "tab_samurai_off"},
			{"tab_weapon_on", "tab_weapon_off"},
			{"tab_point_on", "tab_point_off"},
		};
		//　cm
		private cGameParamManager m_ParamManager;
		private Common.cUIEnvironment m_Environment;

		/// <summary>
		/// CM currently on screen; m_NextCm holds the one being loaded while PhaseSelect swaps
		/// them.
		/// </summary>
		private Common.cGachaOperationData.cGachaCM m_Cm;
		private Common.cGachaOperationData.cGachaCM m_NextCm;

		private float m_Rot = 0.0f;
		/// <summary>
		/// Fade step added or removed each Update, so a full fade between 0 and 1 takes 5 Update
		/// calls.
		/// </summary>
		private readonly float DFade = 0.2f;
		private float m_FadeValue;
		/// <summary>
		/// Fallback only; Awake replaces it with the prefab's CmFig sprite height.
		/// </summary>
		private int m_CmHeight = 512;
		
		private UIAtlas m_CmAtlas;
		/// <summary>
		/// Selected banner position; it can run past the list length, so readers take it modulo the
		/// count. -1 means no selection.
		/// </summary>
		private int m_ModeIndex = -1;
		/// <summary>
		/// Starts at -2 so it cannot equal m_ModeIndex's initial -1; set to -1 wherever the next
		/// PhaseSelect must run even for the same banner.
		/// </summary>
		private int m_ModeIndexOld = -2;
		/// <summary>
		/// Banner index fixed when Summon is confirmed and used by PhaseExecGacha; -1 when no draw
		/// is pending.
		/// </summary>
		private int m_ExecuteIndex = -1;
		/// <summary>
		/// Counts down to the next automatic CM change; m_TimerHalf fires halfway for the weapon
		/// status and appeal switch.
		/// </summary>
		private float m_Timer = CMTime;
		private float m_TimerHalf = CMTime * 0.5f;
		/// <summary>
		/// True after a CM change until SwitchWeaponStatus has run once for that CM.
		/// </summary>
		private bool m_Change = true;
		private bool m_FadeIn = false;
		private bool m_EnableChangeCM;

		private bool m_CmAppealImageEnable;
		private string m_CmAppealImageName;
		
		private cMbUICommonRarity m_Rarity;

		private ePhase m_Phase;
		/// <summary>
		/// Blocks button handling; set by a draw and cleared only at the start of Execute.
		/// </summary>
		private bool m_Lock;
		
		//　データ通信
		private bool m_ExecGacha;
		private Network.cItemParam[] m_resultsNormal;
		private Network.cItemParam[] m_resultsSet;
		private Network.cItemParam[] m_resultsBonus;
		private string m_DemoName;
		private string m_CutName;

		//　親シーン
		private cSceneControllerHomeGacha m_ParentScene;
		//　ダイアログ
		private cPrefabControllerHomeUIGachaDialog m_Dialog;
		//　背景のフェード用
		private UIWidget m_CmSamuraiFig;
		private UIWidget m_CmAppealFig;

		private Vector3 m_CmShadowPos;

		//　チュートリアル用
		private uint m_FirstTutorialSamurai = 0;
		/// <summary>
		/// Set when the chosen banner is no longer in service, telling the caller through ReEnter
		/// to rebuild the screen.
		/// </summary>
		private bool m_ReEnter = false;

		//　オブジェクト
		private GameObject m_TopRoot;
		private GameObject m_CntRoot;
		private GameObject m_BtmRoot;
		private GameObject m_TicketNotification;

		//　ボタン類
		private cMbUIControlButton m_TicketButton;
		private cMbUIControlButton m_GemButton;

		//　ラベル類
		private UILabel m_GemLabel;
		private UILabel m_PaidGemLabel;
		private UILabel m_PointLabel;

		//ガチャタブ
		private cMbUIControlButton[] m_TabButton = new cMbUIControlButton[(int)eTabType.Point + 1];
		private UISprite[] m_TabButtonSprite = new UISprite[(int)eTabType.Point + 1];
		private GameObject[] m_TabNew = new GameObject[(int)eTabType.Point + 1];
		private int m_TabButtonIndex = -1;

		private Battle.cMbActorControllerCommonSamurai m_SamuraiActor;
		private Battle.aMbActorControllerCommonWeapon m_WeaponActor;
		/// <summary>
		/// m_actorLoading is true while a load coroutine runs; m_actorReqRelease records a release
		/// asked for during that time.
		/// </summary>
		private bool m_actorLoading;
		private bool m_actorReqRelease;
		/// <summary>
		/// Camera of the Detail3D layer; enabled only while a samurai or weapon CM actor is loaded.
		/// </summary>
		private Camera m_ActorDetailCamera;
		
		//CM
		private Dictionary<eTabType, List<Common.cGachaOperationData.cGachaListData>> m_GachaDatas
			= new Dictionary<eTabType, List<Common.cGachaOperationData.cGachaListData>>()
			{
				{ eTabType.Samurai, new List<Common.cGachaOperationData.cGachaListData>() },
				{ eTabType.Weapon, new List<Common.cGachaOperationData.cGachaListData>() },
				{ eTabType.Point, new List<Common.cGachaOperationData.cGachaListData>() },
			};
		
		/// <summary>
		/// Ticket banners for which the player currently holds the matching ticket item.
		/// </summary>
		private List<Common.cGachaOperationData.cGachaListData> m_GachaTicketListData = new List<Common.cGachaOperationData.cGachaListData>();

		/// <summary>
		/// Set after a ticket draw that produced results, so that after the result screen the
		/// ticket list opens again.
		/// </summary>
		private bool m_IsStartTicket = false;

		/// <summary>
		/// Reused by PhaseSelect to pool the atlas and actor load coroutines so they run together.
		/// </summary>
		private ArrayList m_PhaseSelect_corList = new ArrayList();
		
		/// <summary>
		/// The camera sits at z 2.7 and setCameraParam turns it 180 degrees about Y, so it looks
		/// back toward the actors near the origin.
		/// </summary>
		private static readonly Vector3 ActorCameraPosition = new Vector3(0f, 0.5f, 2.7f);
		private static readonly Vector3 ActorCameraEulerAngle = new Vector3(0f, 180f, 0f);
		private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2f);
		private static readonly Vector3 SamuraiActorPosition = new Vector3(0.25f, 0f, 0f);
		private static readonly float ActorCameraFieldOfView = 45f;
		private static readonly float ActorCameraNearClip = 0.3f;
		private static readonly float ActorCameraFarClip = 400f;
		/// <summary>
		/// Seconds between automatic CM changes; also sets the actor spin rate in Update.
		/// </summary>
		private const float CMTime = 10f;														// CMの切り替わり時間

		// 武器用
		private static readonly float WeaponActorX = 0.25f;
		private static readonly float WeaponActorY1 = 0.6f;
		private static readonly float WeaponActorY2 = 0.45f;
		private static readonly float WeaponActorY3 = 0.3f;
		private static readonly float WeaponActorAngle = 210f;
		private static readonly float WeaponActorScale1 = 0.8f;
		private static readonly float WeaponActorScale2 = 1.2f;
		private static readonly float WeaponActorScale3 = 2f;
		private readonly int CmWeaponSize = 358;

		private int m_LastGem = -1;		// 始めての時は必ずセットされるように最小値をセット
		private int m_LastPoint = -1;	// 始めての時は必ずセットされるように最小値をセット

		//　初期化ここから
		public cPrefabControllerHomeUIGacha( aSceneController parentScene ) : base( parentScene )
        {     
		    // m_ParentScene must be a cSceneControllerHomeGacha; the cast throws for any other
		    // scene type.
		    m_ParamManager = cGameManager.GetInstance().ParamManager;
			//　現在は武器が封印されているので固定で
			m_Environment = m_ParamManager.UIEnvironmentTable.get( Common.eUIEnvironment.P06_Gacha_RareUnitGacha );
			   
			m_ParentScene = (cSceneControllerHomeGacha)parentScene;
        }

		/// <summary>
		/// Returns null for eObj.None, for objects the indexer did not find, and for objects
		/// without a T component, so callers such as checkButton can scan every eObj value.
		/// </summary>
		private T Component<T>( eObj obj ) where T : MonoBehaviour
		{
			if( obj == eObj.None )
				return (T)null;
			if( m_Obj[(int)obj] == null )
				return (T)null;
			T t = m_Obj[(int)obj].GetComponent<T>();
			return t;
		}
		
		private cMbUIControlButton GetButton( eObj obj )
		{
			return Component<cMbUIControlButton>( obj );
		}
		
	        private UISprite GetSprite( eObj obj )
	        {
		        return Component<UISprite>( obj );
	        }

		        private UILabel GetLabel( eObj obj )
	        {
		        return Component<UILabel>( obj );
	        }


		//--------------------------------------- トップメニュー

		//　awake override が出来るのでawakeを作成
		//　prefab でやるのはなんか怖い（GlobalAssetBundleLoadでタイミングが変わるから）
		public override void Awake()
		{
			// Resolves every named object, stores the CM widgets at alpha 0 so the first CM fades
			// in, and records the shadow's rest position, which updateFade scales.
			m_ParamManager = cGameManager.GetInstance().ParamManager;
			
			m_Phase = ePhase.Init;

			// 身近なUIスクリプトには、もうアクセスが可能なはず・・・
			cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

			//　オブジェクト設定
			for( int i = 1; i < (int)eObj.Max; i++ )
			{
				// Starts at 1 because m_tblname[0] is null.
				m_Obj[i] = indexer.getGameObject( m_tblname[i] );
			}
			
			//　CM
			m_CmHeight = GetSprite( eObj.CmFig ).height;
			
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai], true );
			m_CmSamuraiFig = m_Obj[(int)eObj.CmSamurai].GetComponent<UIWidget>();
			m_CmSamuraiFig.alpha = 0f;
			m_CmAppealFig = m_Obj[(int)eObj.CmAppeal].GetComponent<UIWidget>();
			m_CmAppealFig.alpha = 0f;
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmAppeal], false );
			m_CmShadowPos = m_Obj[(int)eObj.CmFigShadow].gameObject.transform.localPosition;

			//　レアリティ
			m_Rarity = indexer.getComponent<cMbUICommonRarity>( "Rarity" );
			
			//　ルートを保存
			m_TopRoot = indexer.getGameObject( "TopRoot" );
			m_CntRoot = indexer.getGameObject( "CntRoot" );
			m_BtmRoot = indexer.getGameObject( "BtmRoot" );
			
			//ガチャタブボタン
			for(int i = 0; i <= (int)eTabType.Point; i++)
			{
				m_TabButton[i] = indexer.getComponent<cMbUIControlButton>(string.Format("TabBtn{0:D2}", (i + 1)));
				m_TabButtonSprite[i] = indexer.getComponent<UISprite>( string.Format("TabBtnSprite{0:D2}", (i + 1)));
				m_TabNew[i] = indexer.getGameObject(string.Format("TabNew{0:D2}", (i + 1)));
				// The badge shows when any entry in that tab is still marked new.
				CSTransform.SetSafeActive(m_TabNew[i], m_GachaDatas[(eTabType)i].Any(v => v.IsNew));
			}
			initializeSelectTab();

			m_TicketButton = indexer.getComponent<cMbUIControlButton>("TicketGacha");
			m_GemButton = indexer.getComponent<cMbUIControlButton>("GemStore");
			
			bool isTutorial = IsTutorial();

			// During the first tutorial, the ticket and gem store buttons are hidden so the player
			// can only use the tutorial banner.
			if (isTutorial)
			{
				var ticketButton = indexer.getGameObject( "TicketGachaObj");
				CSTransform.SetSafeActive( ticketButton, false );
				CSTransform.SetSafeActive( m_GemButton.transform.parent.gameObject, false );
			}
			m_TicketNotification = indexer.getGameObject("TicketNotification");
			CSTransform.SetSafeActive(m_TicketNotification, m_GachaTicketListData.Count > 0);
			
			m_GemLabel = GetLabel(eObj.StoneCount);
			m_PointLabel = GetLabel(eObj.PointCount);
			
			//　表示
			ShowInit();
		}
		
		public override void Start()
		{
			InitializeEnd();
		}
		
		/// <summary>
		/// Runs only once initialization has ended and nothing is playing; it refreshes counters,
		/// reads input, spins the CM actor and drives the CM timers and fade.
		/// </summary>
		public override void Update()
		{
			if( IsInitialize == false )
				return;
			if( IsPlaying == true )
				return;

			UpdatePoint();
			
			//　ボタン入力チェック
			checkButton();
			
			//　左右ボタン
			m_Front.checkArrow( m_ModeIndex );

			//　CM 回転
			if( m_SamuraiActor != null )
			{
				// Degrees for this frame: at 60 fps deltaTime is about 0.0167, giving about 0.6
				// degrees, so one full turn takes CMTime, 10 seconds.
				m_Rot = Time.deltaTime / CMTime * 360f;
				if( m_Rot > 360f )
				{
					m_Rot -= 360f;
				}   
				m_SamuraiActor.gameObject.transform.Rotate( new Vector3( 0f, m_Rot, 0f ) );
			}
			else if( m_WeaponActor != null )
			{
				m_Rot = Time.deltaTime / CMTime * 360f;
				if( m_Rot > 360f )
				{
					m_Rot -= 360f;
				}   
				// Weapons spin about the world Y axis because LoadWeaponActor tilts them 210
				// degrees about Z.
				m_WeaponActor.gameObject.transform.Rotate( new Vector3( 0f, m_Rot, 0f ), Space.World );
			}

			if(m_EnableChangeCM)
			{
				//　時間の進行
				m_Timer -= Time.deltaTime;
				m_TimerHalf -= Time.deltaTime;

				//　一定時間毎にCMの切り替えを試みる
				if( m_Timer < 0f && m_Phase == ePhase.None )
				{
					m_Timer = CMTime;
					m_TimerHalf = CMTime * 0.5f;
					m_Change = true;
					changeCM();
				}

				//　武器ステータス切替
				if( m_TimerHalf < 0f )
				{
					m_TimerHalf = CMTime * 0.5f;
					SwitchWeaponStatus();

					//アピールが変わった瞬間にバナー切り替え
					if (m_CmAppealImageEnable)
					{
						m_Timer = CMTime;
						m_Change = true;
						changeCM();
						m_CmAppealImageEnable = false;
					}
				}
			}
			
			//　CM面の点滅
			updateFade();
		}

		/// <summary>
		/// Shows the weapon parameter list at most once per CM, because m_Change is only set back
		/// to true when a CM change starts.
		/// </summary>
		private void SwitchWeaponStatus()
		{
			if( m_Change == false )
				return;
			if( m_WeaponActor == null )
				return;
			if( m_Front.IsSwitchWeaponStatus == false )
				return;
			m_Front.ShowGachaWeaponParamList( true );
			m_Change = false;
		}

		//　ボタン入力チェック
		private void checkButton()
		{
			//中にはいる。。
			if (m_Lock == true)
				return;
			//　正常なボタン入力のみ処理
			if( m_Phase != ePhase.None )
				return;
			// While the common menu is open, its input must not also reach this screen.
			if( GenericUI.IsGenericMenuShow == true ) 
				return;
			//処理
			eObj eobj = eObj.None;
			
			// The first released button wins; a held button stops the scan, so no release is
			// reported until it is let go. Only Menu is acted on from this scan.
			for( eObj obj = eObj.None; obj < eObj.Max; obj++ )
			{
				cMbUIControlButton button = GetButton( obj );
				if( button == null )
					continue;
				if( button.isActiveAndEnabled == false )
					continue;
				if( button.State == eBtnState.Release )
				{
					eobj = obj;
					break;
				}
				else if( button.State == eBtnState.Hold  || button.State == eBtnState.HoldOn  )
				{
					break;
				}
			}
			
			// ここからボタン入力の分岐チェック

			//---- 残りのチェック
			if( eobj == eObj.Menu ) 
			{
				//　入力ロックして、NONEに移行させる
				m_Phase = ePhase.Menu;
				return;
			}

			// The front panel may change the phase for banner arrows, summon or detail; tab,
			// ticket and gem checks run after it and override it in that order.
			m_Phase = m_Front.checkButton( m_Phase, m_ModeIndex );

			int i;
			for (i = 0; i < m_TabButton.Length; i++)
			{
				if(m_TabButton[i].State == eBtnState.Release)
				{
					// Only remembered here; ExecSequence performs the tab switch on its next None
					// step.
					m_TabButtonIndex = i;
					break;
				}
			}
			
			if( m_TicketButton.State == eBtnState.Release )
			{
				m_Phase = ePhase.Ticket;
			}
			
			if( m_GemButton.State == eBtnState.Release )
			{
				m_Phase = ePhase.Gem;
			}
		}

		//　初回チュートリアル中かチェック
		private bool IsTutorial()
		{
			// Has side effects: it stores the tutorial samurai and, when that value is 0,
			// force-ends the first tutorial while still returning true for this call.
			bool isTutorial = false;
			Common.cTutorialTable tutorial = GameManager.ParamManager.TutorialTable;
			if( tutorial.IsPlayingFirstTutorial )
			{
				m_FirstTutorialSamurai = tutorial.getFirstTutorialSamurai();
				if( m_FirstTutorialSamurai == 0 )
					tutorial.finishFirstTutorialForce();
				isTutorial = true;
			}
			return isTutorial;
		}


		/// <summary>
		/// Builds the screen in a fixed order: the 3D layer and camera first, then the banner data
		/// that the front panel needs, then the front, background, dialog and this controller's own
		/// prefab. Only the front and background are registered as children.
		/// </summary>
		public IEnumerator Create()
		{
			bool isTutorial = IsTutorial();
			yield return cGameManager.StartCoroutine( InitializeLayer() );
			
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = null;
			
			//　データ取得
			getGachaInfo(isTutorial);

			//　前面を作成して設定
			m_Front = new cPrefabControllerHomeUIGachaFront( ParentScene, this );
			// The front receives the active tab list by reference, so later refills of that list
			// are seen by it.
			yield return cGameManager.StartCoroutine( m_Front.Create( m_GachaListData ) );


			//　背景を作成して設定
			m_Back = new cPrefabControllerEmpty( ParentScene );
			ab = rm.Load( @"UI/Home/UIGachaBG", false );
			while( ab.IsLoading ) 
				yield return null;
			rm.InstantiatePrefabUI( ab.Object, m_Back, eLayer.UI, string.Empty );
			// Unloading with false frees the bundle but keeps the instantiated objects.
			ab.Unload( false );

			//　ダイアログを作成して設定
			m_Dialog = new cPrefabControllerHomeUIGachaDialog( ParentScene );
			ab = rm.Load( @"UI/Home/UIGachaDialog", false );
			while( ab.IsLoading ) 
				yield return null;
			// The dialog goes on UI_Over so it draws above the UI layer used by the other panels.
			rm.InstantiatePrefabUI( ab.Object, m_Dialog, eLayer.UI_Over, string.Empty );
			ab.Unload( false );
			
			//　自分自身を作成
			ab = rm.Load( @"UI/Home/UIGacha", false );
			while( ab.IsLoading ) 
				yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
			ab.Unload( false );

			//　子コントローラー登録
			AddChildPrefabController( m_Front );
			AddChildPrefabController( m_Back );
			//　テキスト類はクリアする
			ClearCMText();
		}
		
		//　データを再取得してFrontを再生成する
		public IEnumerator reload()
		{
			// Saves seen banners, rebuilds the front from the current lists, refreshes tab badges
			// and the ticket notice, keeps the current tab when it still exists, hides the CM
			// actor and clears any pending demo names.
			bool isTutorial = IsTutorial();
			//　データ取得
			getGachaInfo(isTutorial);

			//　前面を再生成
			yield return m_Front.Recreate( m_GachaListData );

			for(int i = 0; i <= (int)eTabType.Point; i++)
			{
				CSTransform.SetSafeActive(m_TabNew[i], m_GachaDatas[(eTabType)i].Any(v => v.IsNew));
			}
			CSTransform.SetSafeActive(m_TicketNotification, m_GachaTicketListData.Count > 0);
			initializeSelectTab(true);
			//　CMを削除
			ShowActor( false );
				
			//　デモ用限をクリア
			m_DemoName = null;
			m_CutName = null;
		}
		
		/// <summary>
		/// The front's banners and the CM are released before the front, dialog and background are
		/// destroyed.
		/// </summary>
		public override void OnDestroy()
		{
			m_Front.ReleaseBanner();
			ReleaseCM();
			m_Dialog.Destroy( true );
			m_Back.Destroy( true );
			m_Front.Destroy( true );
			base.OnDestroy();
		}

		//　ガチャトップに移行
		public IEnumerator SetGachaTop()
		{
			// Waits until the front panel has initialized, then takes the banner index stored in
			// the parent scene, resetting it to 0 when it is past the end of the list, for example
			// 4 with 3 banners.
			while( m_Front.IsInitialize == false )
				yield return null;
			//　モードインデックス更新
			m_ModeIndex = m_ParentScene.Index;
			//　長さチェック
			if( m_ModeIndex >= m_GachaListData.Count )
			{
				m_ModeIndex = 0;
			}	
			//　背景
			m_Back.Show( 0.0f );
		}
		
		//　初期化情報
		public void SetFont( bool quick = false )
		{
			//　フロント
			m_Front.Show();
			
			//　バナー
			m_Front.ShowBanner();
			// quick is passed to SetBanner; setting m_ModeIndexOld to -1 afterwards makes the next
			// PhaseSelect load the CM even though setSelect just recorded this banner.
			m_Front.SetBanner( m_ModeIndex, quick );

			//　セレクト処理をする
			setSelect();
			m_ModeIndexOld = -1;
		}

		public IEnumerator FadeInPlay()
		{	
			GenericUI.FadeIn( 0.0f );
			while( GenericUI.IsFadePlaying )
				yield return null;
		}

		/// <summary>
		/// Main entry of the screen. It decides between the result branch and normal entry, runs
		/// either the tutorial or the normal sequence, fades out, hides all panels and stores the
		/// banner index in the parent scene for the next entry.
		/// </summary>
		public IEnumerator Execute()
		{
			//--- ロックを解除する
			m_Lock = false;
			// Input is unlocked here because a finished draw leaves m_Lock set.
			Common.cTutorialTable tutorial = GameManager.ParamManager.TutorialTable;
			//　初期化待ち
			while( IsInitialize == false )
				yield return null;

			PhaseInit();

			// Returning with a draw result: the UI roots and front stay hidden and only the
			// fade-in runs, so the result display can take over the screen.
			if( m_Phase == ePhase.Result )
			{
				//　前画面として動作させます
				Show();	
				yield return cGameManager.StartCoroutine( SetGachaTop() );

				//　UIを隠す
				m_Front.Hide( 0f );
				CSTransform.SetSafeActive( m_TopRoot, false );
				CSTransform.SetSafeActive( m_CntRoot, false );
				CSTransform.SetSafeActive( m_BtmRoot, false );
	
				//　フェードインを待つ
				yield return cGameManager.StartCoroutine( FadeInPlay() );
			}
			else
			{
				//　前画面として動作させます
				//　バナー等まで表示してしまう
				yield return cGameManager.StartCoroutine( SetGachaTop( ) );
				Show();	
				SetFont();
				//　フェードインを待つ
				yield return cGameManager.StartCoroutine( FadeInPlay() );
				// UpdateInit drops any old CM and loads the CM for the selected banner before the
				// loop starts.
				yield return cGameManager.StartCoroutine( UpdateInit() );
			}
			
			// CM cycling starts only after the first CM is in place.
			m_EnableChangeCM = true;
			if( tutorial.IsPlayingFirstTutorial )
			{
				GetButton( eObj.Menu ).Mode = eBtnInputMode.Disable;
				m_Front.DesableExitButton();
			
				yield return cGameManager.StartCoroutine( ExecFirstSequence() );
			}
			else
			{
				yield return cGameManager.StartCoroutine( ExecSequence() );
			}

			// Skipped when a fade is already showing, as after a ticket draw, which fades out
			// before calling the server.
			if ( ! GenericUI.IsFadeShow() )
			{
				GenericUI.FadeOut();
				
				while( GenericUI.IsFadePlaying )
				    yield return null;
			}

			//　非表示する
			m_Back.Hide();
			m_Front.Hide();
			m_Dialog.Hide();
			Hide( 0 );

			//　モードインデックス更新
			m_ParentScene.Index = m_ModeIndex;
		}
		
		//--------------------------------------------------------- 処理

		//　結果があるチェック
		bool resultOk()
		{
			// False only when all three result arrays are missing, empty or start with ID 0; one
			// usable array is enough to build the demo.
			if( (m_resultsNormal == null || m_resultsNormal.Length == 0 || m_resultsNormal[0].ID == 0)
			   && (m_resultsBonus == null || m_resultsBonus.Length == 0 || m_resultsBonus[0].ID == 0)
			   && (m_resultsSet == null || m_resultsSet.Length == 0 || m_resultsSet[0].ID == 0) )
				return false;
			return true;
		}

		//　通常進行
		public IEnumerator ExecSequence()
		{
			// Keeps the Result phase set by PhaseInit; otherwise it starts idle. The loop runs one
			// phase step and one frame per pass until Exit or a scene change from the menu.
			if (m_Phase != ePhase.Result)
				m_Phase = ePhase.None;
			
			while( m_Phase != ePhase.Exit ) 
			{
				//　シーン移動があったら終了
				if( m_ParentScene.CheckMenu() )
					break;

				//　進行テーブル
				switch( m_Phase )
				{
					//　じっこーーー処理
					case ePhase.None:
					{
						if (m_TabButtonIndex >= 0)
						{
							// A tab switch resets the CM state of every banner, frees the current
							// CM and rebuilds the front from the new tab's list before selecting
							// its first banner.
							Samurai.Sound.cSoundManager.GetInstance().PlaySE(ePermanentlySE.se014_TabButton, false);
							TabButtonUpdate(m_TabButtonIndex);
							ResetAllBannerCM();

							ReleaseCM();
							yield return cGameManager.StartCoroutine(m_Front.Recreate( m_GachaListData ));
							yield return null;
							m_TabButtonIndex = -1;
							SetFont(true);
							m_Phase = ePhase.BannerSelect;
						}
						break;
					}
					case ePhase.Result:
					{
						//　結果表示
						yield return cGameManager.StartCoroutine( PhaseResult() );
						// After a ticket draw's result, the ticket list opens again, but only
						// while ticket banners remain.
						if (m_IsStartTicket)
						{
							m_IsStartTicket = false;
							if (m_GachaTicketListData.Count <= 0)
								break;
							m_Phase = ePhase.Ticket;
						}

						break;
					}

					case ePhase.Update:
				    {
						//　　ソフト変更時等の更新
						yield return cGameManager.StartCoroutine( PhaseUpdate() );
						break;
					}
					//　バナーUI表示＆CM切り替えとか
					case ePhase.BannerSelect:
					{
						//　確定したら戻す
						m_Phase = ePhase.None;
						yield return cGameManager.StartCoroutine(PhaseSelect());
						break;
					}
					//　サモン（確認ダイアログ）
					case ePhase.Summon:
					{
						//　検索に備えて値を取得しておく
						if( m_GachaListData.Count == 0 )
							break;
						// Modulo keeps the index inside the list, for example mode index 7 with 3
						// banners gives 2.
						m_ExecuteIndex = m_ModeIndex % m_GachaListData.Count;
						if( m_GachaListData[m_ExecuteIndex].InService == false )
						{
							// A banner that has gone out of service ends the screen with ReEnter
							// set so the caller can rebuild it.
							GenericUI.ShowCloseDialog( Text.Get( "HomeGachaError" ), Text.Get( "HomeGachaErrorNoService" ) );
							while( GenericUI.IsShowDialog )
								yield return null;
							m_ReEnter = true;
							m_Phase = ePhase.Exit;
							break;
						}

						//　処理に続行
						Network.cGachaButtonParam info = m_Front.SelectSummonButton.GetPlayRequest().button;
					
						// A request that would draw nothing is ignored.
						if( info.GetNum * info.Count <= 0 )
							break;

						//　容量オーバーチェック
						var player = GameManager.ParamManager.Player;

						// A full samurai box blocks a banner that contains samurai, and a full
						// weapon box blocks one that contains weapons.
						bool is_samurai_capaOk = true;
						if (m_GachaListData[m_ExecuteIndex].HasSamurai) {
							is_samurai_capaOk = (player.FreeSamuraiSlotCount > 0);
						}
						bool is_weapon_capaOk = true;
						if (m_GachaListData[m_ExecuteIndex].HasWeapon) {
							is_weapon_capaOk = (player.FreeWeaponSlotCount > 0);
						}

						//--- 現在の最大容量を超えていたら
						if (!is_samurai_capaOk || !is_weapon_capaOk) {
							yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(!is_samurai_capaOk));
							m_Phase = ePhase.None;
							break;
						}								
						
						// Buying gems returns to the same confirmation, so the player can confirm
						// after topping up; any other answer leaves the loop.
						while( true )
						{
							//　ダイアログを出して確認してもらう
							yield return cGameManager.StartCoroutine( m_Dialog.ExecuteConfirm( info ) );
							//　課金支払いへ
							if( m_Dialog.Buy )
							{
								//　ジェム画面へ
								Common.cPrefabControllerCommonUIGemShop GemShop  = new Common.cPrefabControllerCommonUIGemShop( ParentScene );
								yield return cGameManager.StartCoroutine( GemShop.Run() );
							}
							else
							{
								break;
							}
						}
						
						//　交換
						if( m_Dialog.OK )
						{
							m_Phase = ePhase.Exe;
						}
						else
						{
							m_Phase = ePhase.None;
						}
						break;
					}
					//　演出実行
					case ePhase.Exe:
					{
						yield return cGameManager.StartCoroutine( PhaseExecGacha() );
						break;
					}
					case ePhase.Gem:
					{
						Common.cPrefabControllerCommonUIGemShop GemShop  = new Common.cPrefabControllerCommonUIGemShop( ParentScene );
						yield return cGameManager.StartCoroutine( GemShop.Run() );
						m_Phase = ePhase.None;
						break;
					}
					case ePhase.Detail:
					{
						m_Phase = ePhase.None;
						if (m_GachaListData.Count == 0)
							break;

						// Same modulo as Summon, so the detail page always matches the selected
						// banner.
						var data = m_GachaListData[m_ModeIndex % m_GachaListData.Count];

						//--- 詳細ページあり
						if ((data != null) && data.HasDetailContents) {
							Common.cPrefabControllerCommonWebDetailDialog dialog = new Common.cPrefabControllerCommonWebDetailDialog(ParentScene);
							yield return dialog.Create(data.Param.DetailList);
							yield return dialog.Execute();
							dialog.Destroy(true);
						}						
						break;
					}
					case ePhase.Menu:
					{	
						GenericUI.ShowGenericMenu();
						// Waits until the common menu reports it is shown, then returns to idle;
						// checkButton ignores input while that menu is open.
						while( GenericUI.IsGenericMenuShow == false )
							yield return null;
						m_Phase = ePhase.None;
						break;
					}

					case ePhase.Ticket:
					{
						yield return cGameManager.StartCoroutine(TicketExec());
						break;
					}
				}
				
				//　１フレ 待つよ
				yield return null;
			}
			
			//　破棄
			while( m_Front.CheckBannerLoading() )
			{
				yield return null;
			} 
		}
		
		/// <summary>
		/// Shows the box-full dialog for samurai or weapons and passes its chosen next scene to the
		/// parent. For the extension choice, it syncs the store and opens the purchase dialog for
		/// the matching slot item when one is found.
		/// </summary>
		private IEnumerator ExecCapacityLimitDlg(bool is_samurai)
		{
			//--- ダイアログへ遷移する
			Common.cPrefabControllerCommonUICapacityLimitDlg capacityLimitDlg = new Common.cPrefabControllerCommonUICapacityLimitDlg(ParentScene);
			yield return cGameManager.StartCoroutine(capacityLimitDlg.Create(eLayer.UI_Over));
			yield return cGameManager.StartCoroutine(capacityLimitDlg.execute(is_samurai));
			m_ParentScene.NextScene = capacityLimitDlg.NextScene;
			//--- 拡張処理の場合
			switch(capacityLimitDlg.Reaction) {
				case Common.cPrefabControllerCommonUICapacityLimitDlg.eReaction.Close:
				case Common.cPrefabControllerCommonUICapacityLimitDlg.eReaction.ToList:
				break;
				
				case Common.cPrefabControllerCommonUICapacityLimitDlg.eReaction.Extension:
				//---	マイページへの操作情報
				MyPageStore.cMyPageStoreUtil store_util = new MyPageStore.cMyPageStoreUtil();
				yield return cGameManager.StartCoroutine(store_util.Sync());
				Common.cShopItemData itemdata = is_samurai ? store_util.getSamuraiSlotItem() : store_util.getWeaponSlotItem();
				if (itemdata != null) {
					yield return cGameManager.StartCoroutine(cMyPageStoreDialog.Execute(ParentScene,itemdata,store_util,eLayer.UI_Over));
				}
				break;
			}			
		}
		
		//　初期化演出
		public IEnumerator ExecFirstSequence()
		{			
			// First tutorial flow. On the first entry it shows two tutorial steps and turns Summon
			// into a scripted demo without calling the server; when re-entered with a result, it
			// shows it, runs the next step and exits.
			int count = m_GachaListData.Count;
			
			if( count == 0 ) yield break;
			if( m_Phase != ePhase.Result )
			{
				yield return cGameManager.StartCoroutine(
					Common.cPrefabControllerCommonUITutorial.execute( ParentScene, Common.eFirstTutorial.No007 ));
				yield return cGameManager.StartCoroutine(
					Common.cPrefabControllerCommonUITutorial.execute( ParentScene, Common.eFirstTutorial.No008 ));
				
				// Toggled true before the scripted draw and back to false after its result has
				// been shown.
				ParamManager.QuestTable.ignoreSequence( true );
			}
			else
			{
				yield return cGameManager.StartCoroutine( PhaseResult() );
				yield return cGameManager.StartCoroutine( 
					Common.cPrefabControllerCommonUITutorial.execute( ParentScene, Common.eFirstTutorial.No009 ) );
			
				ParamManager.QuestTable.ignoreSequence( false );

				m_Phase = ePhase.Exit;
			}
				
			//　通常進行
			while( m_Phase != ePhase.Exit ) 
			{
				//　進行テーブル
				switch( m_Phase )
				{
					case ePhase.Update:
					    {
						//　　ソフト変更時等の更新
						yield return cGameManager.StartCoroutine( PhaseUpdate() );
						break;
					}
					//　モード1
					//　バナーUI表示＆CM切り替えとか
					case ePhase.BannerSelect:
					{
						//　確定したら戻す
						m_Phase = ePhase.None;
						yield return cGameManager.StartCoroutine(PhaseSelect());
						break;
					}

					//　サモン
					case ePhase.Summon:
					{		
						//--- デモパラメタを取得する
						makeFirstDemoParams();
						// makeFirstDemoParams also sets Exit; this line keeps the exit even when
						// it returns false.
						m_Phase = ePhase.Exit;
						break;
					}
				}
				//　１フレ 待つよ
				yield return null;
			}
			
			//　破棄
			while( m_Front.CheckBannerLoading() )
			{
				yield return null;
			} 
		}
		
		//　演出デモパラメタを設定する【通常用】
		private void makeDemoParams( Common.cGachaOperationData.cGachaListData param, bool single )
		{
			// Merges normal results, then set results, into one array; for example 10 normal and 1
			// set result give 11 entries with the set item at index 10. Bonus results stay
			// separate.
			int count = m_resultsNormal.Length + m_resultsSet.Length;
			Network.cItemParam[] is_results = new Network.cItemParam[count];
			
			//---    マージ処理
			for( int i = 0; i < m_resultsNormal.Length; ++i )
				is_results[i] = m_resultsNormal[i];
				
			for( int i = 0; i < m_resultsSet.Length; ++i )
				is_results[i + m_resultsNormal.Length] = m_resultsSet[i];
				
			//--- 素材のみの場合には
			//--- ObjetDB上の素材を設定しておく
			foreach( Network.cItemParam v in is_results ){
				// Material units get their Count replaced by the class's material serial base plus
				// their ID. This changes the server result objects in place, since the array holds
				// references.
				if( v.Category == (uint)Common.eItemCategory.Samurai ) {
					Common.cSamuraiData test_data = ParamManager.getSamuraiData( (Common.eSamurai)v.ID );
					if( test_data == null || test_data.FeedType == Common.eSamuraiFeedType.None )
						continue;
					v.Count = Common.cSamurai.MatrialSirialBase + (uint)test_data.ID;
				}else if( v.Category == (uint)Common.eItemCategory.Weapon ) {
					Common.cWeaponData test_data = ParamManager.getWeaponData( (Common.eWeapon)v.ID );
					if( test_data == null || ! test_data.IsMaterial )
						continue;
					v.Count = Common.cWeapon.MatrialSirialBase + (uint)test_data.ID;
				}
			}
			
			m_DemoName = param.GetDemoSceneName( single );
			m_CutName  = param.GetDemoCutName( single );

			// Samurai banners choose single or continuous demo categories; weapon banners fill
			// only the weapon arrays; every other banner type is treated as a free point draw.
			if( param.Type == Common.eGachaType.Samurai )
			{
				GalnovoDemoDataPool.Gacha_Category = (single 
					? GalnovoDemoDataPool.eGachaCategory.SamuraiSingle 
					: GalnovoDemoDataPool.eGachaCategory.SamuraiContinuity);
				
				GalnovoDemoDataPool.ItemGacha_Category = new Common.eItemCategory[count];
				GalnovoDemoDataPool.ItemGacha_ItemId  = new int[count];
				GalnovoDemoDataPool.ItemGacha_IsNew = new bool[count];
				GalnovoDemoDataPool.ItemGacha_Count = new int[count];
				
				for( int i = 0; i < count; ++i )
				{
					GalnovoDemoDataPool.ItemGacha_Category[i] = (Common.eItemCategory)is_results[i].Category;
					GalnovoDemoDataPool.ItemGacha_ItemId[i] = (int)is_results[i].ID;
					GalnovoDemoDataPool.ItemGacha_IsNew[i] = checkIsUnitNew( (Common.eItemCategory)is_results[i].Category, is_results[i].ID );
					GalnovoDemoDataPool.ItemGacha_Count[i] = (int)is_results[i].Count;
				}
			}
			else if( param.Type == Common.eGachaType.Weapon )
			{
				GalnovoDemoDataPool.weaponGacha_Category = new Common.eItemCategory[count]; 
				GalnovoDemoDataPool.weaponGacha_ItemId = new int[count];
				GalnovoDemoDataPool.weaponGacha_IsNew = new bool[count];
				
				for( int i = 0; i < count; ++i )
				{
					GalnovoDemoDataPool.weaponGacha_Category[i] = (Common.eItemCategory)is_results[i].Category;
					GalnovoDemoDataPool.weaponGacha_ItemId[i] = (int)is_results[i].ID;
					GalnovoDemoDataPool.weaponGacha_IsNew[i] = checkIsUnitNew( (Common.eItemCategory)is_results[i].Category, is_results[i].ID );
				}
			}
			else // Coin_Medal_Item_Point
			{
				GalnovoDemoDataPool.Gacha_Category = GalnovoDemoDataPool.eGachaCategory.FreePoint; 
				GalnovoDemoDataPool.ItemGacha_Category = new Common.eItemCategory[count]; 
				GalnovoDemoDataPool.ItemGacha_ItemId  = new int[count];
				GalnovoDemoDataPool.ItemGacha_IsNew = new bool[count];
				GalnovoDemoDataPool.ItemGacha_Count = new int[count];
				
				for( int i = 0; i < count; ++i )
				{
					GalnovoDemoDataPool.ItemGacha_Category[i] = (Common.eItemCategory)is_results[i].Category;
					GalnovoDemoDataPool.ItemGacha_ItemId[i] = (int)is_results[i].ID;
					GalnovoDemoDataPool.ItemGacha_IsNew[i] = checkIsUnitNew( (Common.eItemCategory)is_results[i].Category, is_results[i].ID );
					GalnovoDemoDataPool.ItemGacha_Count[i] = (int)is_results[i].Count;
				}
			}
			
			//　親シーンに結果を配る
			m_ParentScene.Result = new Network.cItemParam[count];
			// The parent gets new copies, so later edits to the server arrays do not reach it.
			for( int i = 0; i < count; ++i )
			{
				m_ParentScene.Result[i] = new Network.cItemParam();
				m_ParentScene.Result[i].Category = is_results[i].Category;
				m_ParentScene.Result[i].ID = is_results[i].ID;
				m_ParentScene.Result[i].Count = is_results[i].Count;
			}
			
			// ResultBonus is set to null when there is no bonus.
			if (m_resultsBonus.Length > 0)
			{
				count = m_resultsBonus.Length;
				m_ParentScene.ResultBonus = new Network.cItemParam[count];
				for( int i = 0; i < count; ++i )
				{
					m_ParentScene.ResultBonus[i] = new Network.cItemParam();
					m_ParentScene.ResultBonus[i].Category = m_resultsBonus[i].Category;
					m_ParentScene.ResultBonus[i].ID = m_resultsBonus[i].ID;
					m_ParentScene.ResultBonus[i].Count = m_resultsBonus[i].Count;
				}
			}
			else
			{
				m_ParentScene.ResultBonus = null;
			}
				
			//　処理終了
			m_Phase = ePhase.Exit;
			
			//　リソース解決要求
			if( GameManager.HighSpecMode )
				cGameManager.StartCoroutine( m_Dialog.ExecuteResultResource( m_ParentScene.Result ) );
		}

		//--- ボーナス判定時処理
		private bool checkIsUnitNew( Common.eItemCategory Category, uint ID )
		{
			// Reads IsNew from the unit tables; categories other than samurai and weapon never
			// count as new.
			if( Category == Common.eItemCategory.Samurai )
				return GameManager.ParamManager.getSamuraiData( (Common.eSamurai)ID ).IsNew;
			if( Category == Common.eItemCategory.Weapon )
				return GameManager.ParamManager.getWeaponData( (Common.eWeapon)ID ).IsNew;
			return false;
		}
		
		//　演出デモパラメタを設定する【最初用】
		private bool makeFirstDemoParams(){
			// Builds a one-samurai single demo for the tutorial banner, the first in the list.
			// Without the tutorial samurai in the player's roster it returns false and changes
			// nothing.
			uint firstTutorialSamurai = GameManager.ParamManager.TutorialTable.getFirstTutorialSamurai();
			Common.cSamurai samurai = GameManager.ParamManager.Player.findSamurai( firstTutorialSamurai );
			if( samurai == null )
				return false;

			//--- 設定
			Common.cGachaOperationData.cGachaListData param = m_GachaListData[0];
			int count = 1 ;
			GalnovoDemoDataPool.ItemGacha_Category = new Common.eItemCategory[count];
			GalnovoDemoDataPool.ItemGacha_ItemId  = new int[count];
			GalnovoDemoDataPool.ItemGacha_IsNew = new bool[count];
			
			GalnovoDemoDataPool.ItemGacha_Category[0] = Common.eItemCategory.Samurai;
			GalnovoDemoDataPool.ItemGacha_ItemId[0] = (int)samurai.ID;
			GalnovoDemoDataPool.ItemGacha_IsNew[0] = true;
			
			GalnovoDemoDataPool.Gacha_Category = GalnovoDemoDataPool.eGachaCategory.SamuraiSingle;
			
			m_DemoName = param.GetDemoSceneName( true );
			m_CutName  = param.GetDemoCutName( true );
				
			m_Phase = ePhase.Exit;
			
			//　親シーンに結果を配る
			m_ParentScene.Result = new Network.cItemParam[1];
			m_ParentScene.Result[0] = new Network.cItemParam();
			m_ParentScene.Result[0].Category = (int)Common.eItemCategory.Samurai;
			m_ParentScene.Result[0].ID = (uint)samurai.ID;
			// Count carries the same value used to look the samurai up above.
			m_ParentScene.Result[0].Count = firstTutorialSamurai;
			return true;
		}
		
		//　現在のBannerの初期化
		//　切替時はこちらが入ります
		//　暫定対応で全てCMはAtlas方式で切替をします
		public IEnumerator InitCM()
		{
			//　CMの切り替え
			ReleaseCM();

			yield return null;
		}
		
		void ResetCmAtlas()
		{
			// The detail camera is always switched off, even when there is no CM to release.
			m_ActorDetailCamera.enabled = false;
			if( m_Cm == null )
				return;
			if( m_CmAtlas == null )
				return;
			if( m_Cm.Samurai != null )
				m_Cm.Samurai.releaseAtlas();
			if (m_Cm.WeaponData != null)
				m_Cm.WeaponData.releaseAtlas();
			m_CmAtlas = null;
			m_Cm = null;
		}
		
		void ReleaseCM()
		{
			ReleaseActor();
			
			ResetCmAtlas();
			
			// Detaching the atlases and the appeal sprite stops the CM panel from drawing released
			// textures.
			var cm_fig = GetSprite( eObj.CmFig );
			var cm_fig_shadow = GetSprite( eObj.CmFigShadow );
			cm_fig.atlas = null;
			cm_fig_shadow.atlas = null;
			m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>().sprite2D = null;
			m_CmAppealImageEnable = false;
			m_CmAppealImageName = null;
		}
		
		//　バナー選択を行う際の演算
		IEnumerator PhaseSelect()
		{
			// Runs only when the selected banner differs from the last one handled, or
			// m_ModeIndexOld was set to -1. It fades the panel out, loads either the appeal image
			// or the banner's CM atlas and actor, fills the CM text, resets the CM timers and
			// fades back in.
			if( m_GachaListData.Count == 0 )
				yield break;
			int modeindex = m_ModeIndex % m_GachaListData.Count;
			if( modeindex == m_ModeIndexOld )
				yield break;
			
			//　古い情報をリセット
			if( m_ModeIndexOld >= 0 )
				ResetBannerCM( m_ModeIndexOld );

			//　処理は終了
			m_Phase = ePhase.None;

			//　選択を示す
			setSelect();

			//　この先はCM処理だけです
			if( m_ModeIndex == -1 )
				yield break;
			
			//--- アピール欄 の有無を確認する
			if( m_GachaListData[modeindex].AppealEnable && m_GachaListData[modeindex].Appeal != string.Empty) {
				
				//　画像を差し替える
				UI2DSprite spr = m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>( );
				//--- spriteが設定されていない あるいは
				//--- 表示予定のspriteがデフォルトのものと異なる
				if( spr.sprite2D == null ||
				    m_CmAppealImageName != m_GachaListData[modeindex].Appeal ) {
					m_CmAppealImageName = m_GachaListData[modeindex].Appeal;
					
					//　フェードアウトを待って、新しい奴に切り替える
					FadeOut();
					
					string filename = m_CmAppealImageName;
					// A name without an extension gets .png, for example "appeal01" becomes
					// "appeal01.png".
					if (System.IO.Path.GetExtension(filename) == string.Empty)
						filename = filename + ".png";
					cWebImage webimg = ParentScene.ResourceManager.LoadWebImage(filename);
					while(webimg.IsLoading) yield return null;
					
					//　フェードアウトを待つ
					while( IsFadeOut )
						yield return null;
					//　絵をセット
					spr.sprite2D = webimg.sprite;
					
					CSTransform.SetSafeActive( m_Obj[(int)eObj.CmAppeal],true );
					CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai],false );
					
					webimg.Release();
				}
				m_CmAppealImageEnable = true;
			}
			else {
				FadeOut();
				while (IsFadeOut)
					yield return null;
				
				CSTransform.SetSafeActive( m_Obj[(int)eObj.CmAppeal],false );
				m_Obj[(int)eObj.AppealImage].GetComponent<UI2DSprite>().sprite2D = null;
				m_CmAppealImageEnable = false;
			}
			
			//--- アピールする場合
			if (m_CmAppealImageEnable) {
				
				//　古い情報をリセット
				ResetCmAtlas();
				
				SetCircle( Common.eElement.None );
				SetSimpleInfo();
			}
			
			//--- アピールしない場合
			else {
				//　次への参照
				m_NextCm = m_GachaListData[modeindex].CmInfo;
				// m_NextCm is read before ChangeCM is called on the entry, so this pass shows the
				// CM the entry held when selected.
				m_GachaListData[modeindex].ChangeCM();

				//　古い情報をリセット
				if( m_NextCm != m_Cm )
				{
					//　フェードアウトを待って、新しい奴に切り替える
					FadeOut();
					while( IsFadeOut )
						yield return null;
					
					ResetCmAtlas();

					ArrayList corList = m_PhaseSelect_corList;
					corList.Clear();
					
					if( m_NextCm != null && m_NextCm.Samurai != null )
					{
						//　属性CM表示
						SetCircle( m_NextCm.Samurai.Element );

						//　アトラス読み込み
						cCoroutine.Pool( m_NextCm.Samurai.loadAtlas( false ), corList );
						//　CM読み込み
						cCoroutine.Pool( LoadSamuraiActor( m_NextCm.Samurai ), corList );

						// Both pooled coroutines run until each has finished.
						while( cCoroutine.Run( corList, 50 ) )
						{
							yield return null;
						}
						
						//　アトラスを保持
						m_CmAtlas = m_NextCm.Samurai.getAtlas();
						m_ActorDetailCamera.enabled = true;
						SetSamuraiInfo( m_NextCm );
					}
					else if( m_NextCm != null && m_NextCm.WeaponData != null )
					{
						//　属性CM表示
						SetCircle( m_NextCm.WeaponData.Element );
						
						//　アトラス読み込み
						cCoroutine.Pool( m_NextCm.WeaponData.loadAtlas( false ), corList );
						//　CM読み込み
						cCoroutine.Pool( LoadWeaponActor( m_NextCm.WeaponData ), corList );
						
						while( cCoroutine.Run( corList, 50 ) )
						{
							yield return null;
						}
						
						//　アトラスを保持
						m_CmAtlas = m_NextCm.WeaponData.getAtlas();
						m_ActorDetailCamera.enabled = true;
						SetWeaponInfo( m_NextCm );
					}
					else
					{
						SetCircle( Common.eElement.None );
						SetSimpleInfo();
					}
					
					m_Cm = m_NextCm;
					m_NextCm = null;
				}
			}
			
			// Covers the appeal path, where ResetCmAtlas cleared m_Cm, and a banner with no CM.
			if( m_Cm == null )
			{
				ClearCMText();
			}
			
			m_GachaListData[modeindex].UpdateAppealEnable();

			// A fresh selection restarts the full CM cycle, so the next automatic change is 10
			// seconds away.
			m_Timer = CMTime;
			m_TimerHalf = CMTime * 0.5f;
			m_Change = true;

			FadeIn();

			m_ModeIndexOld = modeindex;
			
			yield return null;
		}
		
		//　CM初期値の初期化
		IEnumerator UpdateInit()
		{
			//　最初のCMパネルを切り替え
			yield return cGameManager.StartCoroutine( InitCM() );
			
			//　バナー変更時強制変更
			yield return cGameManager.StartCoroutine( PhaseSelect() );
		}

		/// <summary>
		/// Labels are written only when a value changes, which avoids rebuilding text every frame.
		/// </summary>
		private void UpdatePoint()
		{
			var player = m_ParamManager.Player;

			if (m_LastGem != player.Gem)
			{
				m_LastGem = player.Gem;
				m_GemLabel.text = player.Gem.ToString();
			}

			if (m_LastPoint != player.GachaPoint)
			{
				m_LastPoint = player.GachaPoint;
				m_PointLabel.text = player.GachaPoint.ToString();
			}
		}
		
		//------------------------------------------------------ 初期化フェーズ
		
		//　初期化とか状態を振り分ける
		void PhaseInit()
		{
			// A stored parent Result means this entry follows a draw: show the result and stop
			// automatic CM changes, which would switch banners underneath it.
			if( m_ParentScene.Result != null )
			{
				m_Phase = ePhase.Result;
				m_Front.DesableBannerSelect = true;
			}
			else
			{
				m_Phase = ePhase.Update;
			}
		}
		
		//--- バナーのCMをリセットする
		void ResetBannerCM(int index){
			m_GachaListData[index].ResetCM();
		}
		
		/// <summary>
		/// Resets every banner in every tab, including tabs not shown, because a tab switch
		/// replaces the whole list.
		/// </summary>
		void ResetAllBannerCM()
		{
			foreach (var item in m_GachaDatas)
			{
				foreach (var v in item.Value)
				{
					v.ResetCM();
				}
			}
		}
		
		//------------------------------------------------------ 結果表示フェーズ

		bool CheckStar5( Network.cItemParam[] res )
		{
			// True when any samurai result has rarity Level5 or above; null input and non-samurai
			// items give false.
			if( res != null )
			{
				foreach( Network.cItemParam item in res )
				{
					if( item.Category == (uint)Common.eItemCategory.Samurai )
					{
						Common.cSamuraiData param = GameManager.ParamManager.getSamuraiData( (Common.eSamurai)item.ID );
						if( param.Rare >= Common.eRare.Level5 )
							return true;
					}
				}
			}
			return false;
		}
		
		//------------------------------------------------------ 実行フェーズ

		IEnumerator PhaseUpdate()
		{
			//　選択を示す（先にやるの忘れてた。。）
			setSelect();
			
			//　処理は終了
			m_Phase = ePhase.None;
			yield return null;
		}
		
		//　ガチャ実行
		IEnumerator PhaseExecGacha()
		{
			//--- 二重実行防止
			if( m_Lock == true ) yield break;
			// m_Lock stays set after this draw; only Execute clears it again.
			m_Lock = true;

			var request = m_Front.SelectSummonButton.GetPlayRequest();
			
			//--- ガチャ実行
			Samurai.Network.cGachaButtonParam info = request.button;

			// Total items requested, for example 1 draw of 10 gives 10; a total of 1 picks the
			// single demo below.
			uint count = info.GetNum*info.Count;
			if( m_ExecuteIndex < 0 || m_GachaListData.Count==0 ||  count == 0  )
				yield break;

			if( m_ExecGacha )
			{
				m_Phase = ePhase.None;
				yield break;
			}

			m_ExecGacha = true;
			
			//--- ガチャ実行
			Network.cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.execGacha( request ));
			m_resultsNormal = server.GachaItems;
			m_resultsSet = server.GachaItemsSet;
			m_resultsBonus = server.GachaItemsAdd;

			//--- 処理終了
			m_ExecGacha = false;
			// Update leads back to idle when there is no usable result; makeDemoParams changes it
			// to Exit when there is one.
			m_Phase = ePhase.Update;
			//　次へ
			yield return null;
			
			//　デモ用限をクリア
			m_DemoName = null;
			m_CutName = null;
			
			//　結果あるかチェック
			if( resultOk() )
			{
				// The banner is the one fixed at Summon time, even if m_ModeIndex changed during
				// the server call.
				makeDemoParams( m_GachaListData[m_ExecuteIndex], count == 1 );
			}
			//　管理情報をクリア
			m_ExecuteIndex = -1;
		}

		/// <summary>
		/// Same flow as PhaseExecGacha for a ticket banner: it checks box space first, fades out
		/// instantly before calling the server, and on a result builds the demo and sets
		/// m_IsStartTicket so the ticket list reopens after the result.
		/// </summary>
		IEnumerator PhaseTicketExecGacha(Common.cGachaOperationData.cGachaListData data, Network.cApiGachaPlayRequest api)
		{
			//　容量オーバーチェック
			var player = GameManager.ParamManager.Player;

			bool is_samurai_capaOk = true;
			if (data.HasSamurai) {
				is_samurai_capaOk = (player.FreeSamuraiSlotCount > 0);
			}
			bool is_weapon_capaOk = true;
			if (data.HasWeapon) {
				is_weapon_capaOk = (player.FreeWeaponSlotCount > 0);
			}

			//--- 現在の最大容量を超えていたら
			if (!is_samurai_capaOk || !is_weapon_capaOk) {
				yield return cGameManager.StartCoroutine(ExecCapacityLimitDlg(!is_samurai_capaOk));
				m_Phase = ePhase.None;
				yield break;
			}				
			
			//--- 二重実行防止
			if( m_Lock == true ) yield break;
			m_Lock = true;

			if( m_ExecGacha )
			{
				m_Phase = ePhase.None;
				yield break;
			}

			m_ExecGacha = true;

			//--- ガチャ実行
			GenericUI.FadeOut(0f);
			while (GenericUI.IsFadePlaying)
				yield return null;

			Network.cGameServer server = GameManager.ParamManager.GameServer;
			yield return cGameManager.StartCoroutine(server.execGacha( api ));
			
			m_resultsNormal = server.GachaItems;
			m_resultsSet = server.GachaItemsSet;
			m_resultsBonus = server.GachaItemsAdd;
			m_ExecGacha = false;
			m_Phase = ePhase.Update;
			yield return null;
			
			//　デモ用限をクリア
			m_DemoName = null;
			m_CutName = null;
			
			//　結果あるかチェック
			if( resultOk() )
			{
				//　決定前のガチャ情報をもう一度取得
				Network.cGachaButtonParam info = api.button;
			
				uint count =  info.GetNum*info.Count;

				makeDemoParams( data, count == 1 );

				m_IsStartTicket = true;
			}
		}

		//---------------------------------------

		//　選択情報を保存する
		//　ボタンの配置とかします
		void setSelect()
		{
			// Points the front panel's detail button and bet display at the selected banner; it
			// does nothing without a selection or banners.
			int count = m_GachaListData.Count;
			if( m_ModeIndex < 0 )
				return;
			if( count <= 0 )
				return;

			int modeindex = m_ModeIndex % count;
			if (m_GachaListData[modeindex] != null && 
			    m_GachaListData[modeindex].HasDetailContents) {
				//--- 詳細を有効に
				m_Front.SetDetailButton(eBtnInputMode.Enable);
			}
			else {
				//--- 詳細を無効に
				m_Front.SetDetailButton(eBtnInputMode.Disable);
			}
			
			Network.cGachaParam param = m_GachaListData[modeindex].Param;
			m_Front.SetBet( param, modeindex );
			m_Front.SetRecenter();
			
			// Recording the banner here means a later PhaseSelect for the same banner returns
			// early unless the old index is set to -1 again.
			m_ModeIndexOld = modeindex;
		}
		
		//　侍情報を表示する
		private void SetSamuraiInfo( Common.cGachaOperationData.cGachaCM cm )
		{
			// Fills the CM panel for a samurai: portrait size from the atlas, element icon, name,
			// rarity and the skill text on the front panel.
			Common.cSamurai samurai = cm.Samurai;
			if( samurai == null )
				return;
			
			Vector2 offset = Vector2.zero;
			UISprite fig = GetSprite( eObj.CmFig );
			UISprite fig_shadow = GetSprite( eObj.CmFigShadow );

			Common.eElement element = samurai.Element;

			//　人物画
			if( m_CmAtlas != null )
			{
				offset = samurai.Data.getAtlasSize( fig.spriteName );
				fig.atlas = m_CmAtlas;
				fig_shadow.atlas = m_CmAtlas;
				// Width keeps the atlas aspect ratio at the fixed height, for example a 256 by 512
				// image with height 512 gives width 256.
				fig.width = (int)(offset.x * m_CmHeight / offset.y);
				fig_shadow.width = (int)(offset.x * m_CmHeight / offset.y);
				fig.height = m_CmHeight;
				fig_shadow.height = m_CmHeight;
			}
			
			//　属性アイコン
			UISprite spr_elem = Component<UISprite>( eObj.CmElement );
			spr_elem.spriteName = Samurai.App.Common.Utility.getElementIconName( element );
			
			//　侍の名前
			GetLabel( eObj.CmNameTitle ).text = Text.Get( "HomeGachaCharaName" ); 
			GetLabel( eObj.CmNameTxt ).text =  samurai.Name;
			
			//　レアリティ
			m_Rarity.SetRarity( samurai.Rare, samurai.getRareMax(), samurai.SamuraiPartsLevel );
			
			//　３Dモデルが見えるようにする
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai], true );

			//　スキル説明表示
			bool isLeaderSkill = (cm.Opt2 == Common.eGachaCMOption2.LeaderSkill1 ||
				cm.Opt2 == Common.eGachaCMOption2.LeaderSkill2) ? true : false;
			
			m_Front.SetCommand( cm.Opt1CommandAction, samurai, cm.Opt1Text, cm.Opt2Text, cm.Opt2Name, isLeaderSkill );
		}
		
		//　武器情報を表示する
		private void SetWeaponInfo( Common.cGachaOperationData.cGachaCM cm )
		{
			// Like SetSamuraiInfo, but with a fixed 358 pixel height, a weapon type icon, and the
			// weapon status on the front panel.
			Common.cWeaponData weapon = cm.WeaponData;
			if( weapon == null )
				return;
			
			Vector2 offset = Vector2.zero;
			UISprite fig = GetSprite( eObj.CmFig );
			UISprite fig_shadow = GetSprite( eObj.CmFigShadow );
			
			fig.height = CmWeaponSize;
			fig_shadow.height = CmWeaponSize;
		
			//　武器画
			if( m_CmAtlas != null )
			{
				fig.atlas = m_CmAtlas;
				fig_shadow.atlas = m_CmAtlas;
				offset = weapon.getAtlasSize( fig.spriteName );
				// A zero height from the atlas would divide by zero, so the width is then left as
				// it was.
				if( offset.y > 0 )
				{
					fig.width = (int)(offset.x * CmWeaponSize / offset.y);
					fig_shadow.width = fig.width;
				}
			}
			
			//　武器種アイコン
			Common.eWeaponType type = weapon.Type;
			UISprite spr_elem = Component<UISprite>( eObj.CmElement );
			spr_elem.spriteName = Samurai.App.Common.Utility.getWeaponTypeIconName( type );
			
			//　武器の名前
			GetLabel( eObj.CmNameTxt ).text =  weapon.Name;
			GetLabel( eObj.CmNameTitle ).text = Text.Get( "HomeGachaWeaponName" ); 
			//　レアリティ
			m_Rarity.SetRarity( weapon.Rare, Common.cWeapon.GetRareMax(weapon), 0 );
			
			//　３Dモデルが見えるようにする
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai], true );
			
			//　武器ステータス表示
			m_Front.SetWeapon( weapon );
		}
		
		//　簡易情報を表示する
		private void SetSimpleInfo()
		{
			// Hides the 3D model area so only the front panel's simple text shows.
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai], false );
			m_Front.SetSimpleInfo();
		}
		
		//　ガチャ品物なし場合
		private void SetNoItem()
		{
			CSTransform.SetSafeActive( m_Obj[(int)eObj.CmSamurai], false );
			m_Front.SetNoItem();
		}

		//　テキストクリア
		private void ClearCMText()
		{
			// Rarity is reset to Level1 over Level1 so no stars from a previous CM remain.
			GetLabel( eObj.CmNameTxt ).text =  null;
			m_Rarity.SetRarity( Common.eRare.Level1, Common.eRare.Level1, 0 );
			m_Front.ClearCMText();
		}
		
		/// <summary>
		/// Rotation is reset before the 180 degree turn, so calling this again never adds to an
		/// earlier rotation.
		/// </summary>
		private void setCameraParam( Camera cam )
		{
			cam.transform.position = ActorCameraPosition;
			cam.transform.rotation = Quaternion.identity;
			cam.transform.Rotate( ActorCameraEulerAngle );
			cam.nearClipPlane = ActorCameraNearClip;
			cam.farClipPlane = ActorCameraFarClip;
			cam.gameObject.GetComponent<ThreeD.cMb3DAdjustVerticalAspect>().BaseFieldOfView = ActorCameraFieldOfView;
		}
		
		/// <summary>
		/// Camera settings are applied again on show, because other code can use the same Detail3D
		/// camera.
		/// </summary>
		public void ShowActor( bool flag )
		{
			if( m_SamuraiActor != null )
				CSTransform.SetSafeActive( m_SamuraiActor.gameObject, flag );
			if ( m_WeaponActor != null )
				CSTransform.SetSafeActive( m_WeaponActor.gameObject, flag );
			if (flag)
				setCameraParam(m_ActorDetailCamera);
		}

		/// <summary>
		/// Creates the Detail3D and UI_Over roots when missing, sets up the Detail3D camera but
		/// keeps it disabled until a CM actor loads, and adds a directional light limited to that
		/// layer once.
		/// </summary>
		IEnumerator InitializeLayer()
		{
			eLayer layer = eLayer.Detail3D;
			eLayer layerover = eLayer.UI_Over;
			if( cUtility.GetRoot( layer, true ) == null )
			{
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layer ) );
			}

			if( cUtility.GetRoot( layerover, true ) == null )
			{
				yield return cGameManager.StartCoroutine( cUtility.CreateRoot( layerover ) );
			}

			GameObject root = cUtility.GetRoot( layer, true );
			Camera cam = cUtility.GetRootCamera( layer, true );
			if( cam != null )
			{
				setCameraParam( cam );
				cam.enabled = false;
			}
			
			m_ActorDetailCamera = cam;
				
			Transform lightTransform = root.transform.Find( "light" );
			if( lightTransform == null )
			{
				GameObject lightObject = new GameObject("light");
				Light light = lightObject.AddComponent<Light>();
				lightObject.name = "light";
				CSTransform.SetParentNoChangeLocalTransform( lightObject, root, true );

				light.type = LightType.Directional;
				
				light.cullingMask = LayerMask.GetMask( new string[]{ layer.ToString() }) ;
				
				light.transform.position = ActorLightPosition;
				
				
				m_Environment.apply(light);
			}
		}
		
		/// <summary>
		/// Waits for any other actor load, releases the current actor, then loads the samurai on
		/// the Detail3D layer. A release requested during the load runs as soon as it ends.
		/// </summary>
		private IEnumerator LoadSamuraiActor( Common.cSamurai samurai )
		{
			//--- ロード中かをチェック
			while( m_actorLoading == true )
				yield return null;
			
			//--- いったんアンロード
			ReleaseActor();
			
			m_actorLoading = true;
			
			//　リソースローダー作成
			Battle.cSamuraiResourceLoader loader = new Battle.cSamuraiResourceLoader( ParentScene, eLayer.Detail3D ); 

			//　ファイルを読み込む
			float sc = ( samurai.Scale + 0.5f) * 0.5f;
			// Scale factor passed to the loader: with Scale 1.5, sc is 1.0 and the factor is about
			// 0.67; with Scale 0.5, sc is 0.5 and the factor is 1.0.
			yield return cGameManager.StartCoroutine( loader.Load( samurai, 0, null, sc/samurai.Scale ) );
			
			//　アクターを取得してローダーを解放
			Battle.cMbActorControllerCommonSamurai sam = loader.getLastLoadSamuraiActor();
			loader.Release();
			
			//　配置
			sam.gameObject.transform.position = SamuraiActorPosition;
			sam.setRimLightParam(m_Environment.RimColor, m_Environment.RimPower);
			sam.setOutlineParam(m_Environment.OutlineColor, m_Environment.OutlinePower);
			
			//--- いままだ フラグを戻す
			m_actorLoading = false;
					
			//--- 参照追加
			m_SamuraiActor = sam;
			
			//--- 可能ならば開放処理要求
			if( m_actorReqRelease )
				ReleaseActor();
		}
		
		/// <summary>
		/// Same locking as LoadSamuraiActor for a weapon model. In high spec mode the global bundle
		/// binder loads the weapon first when it lacks it; size and height then depend on the
		/// weapon type.
		/// </summary>
		public IEnumerator LoadWeaponActor( Common.cWeaponData weapon )
		{
			//--- ロード中かをチェック
			while( m_actorLoading == true )
				yield return null;
			
			//--- いったんアンロード
			ReleaseActor();
			
			m_actorLoading = true;
			
			//--- 読み込み
			string model_resource = weapon.ActorPath;
			cGlobalAssetBundleBinder gabb = cGameManager.GetInstance().GlobalAssetBundleBinder;
			if (gabb.HighSpecMode && !gabb.hasWeaponActor(weapon)) {
				yield return cGameManager.StartCoroutine(gabb.loadWeaponActor(weapon));
			}

			cAssetBundle ab = ParentScene.ResourceManager.Load( model_resource, false );

			while( ab.IsLoading == true )
				yield return null;
			
			// Default 0.8 scale at height 0.6; swords get 1.2 at 0.3, axes 0.8 at 0.3, guns 2.0 at
			// 0.45.
			float WeaponScale = WeaponActorScale1, WeaponY = WeaponActorY1;
			switch (weapon.Type) {
				case Common.eWeaponType.Sword:
					WeaponScale = WeaponActorScale2;
					WeaponY = WeaponActorY3;
					break;
				case Common.eWeaponType.Axe:
					WeaponY = WeaponActorY3;
					break;
				case Common.eWeaponType.Gun:
					WeaponScale = WeaponActorScale3;
					WeaponY = WeaponActorY2;
					break;
				default:
					break;
			}

			Battle.aMbActorControllerCommonWeapon wep = (Battle.aMbActorControllerCommonWeapon)ParentScene.ResourceManager.InstantiatePrefabActor( ab.Object, cResourceManager.eActorScene.Battle, null, weapon.ActorController, ParentScene, eLayer.Detail3D, string.Empty, WeaponScale);
			//--- インスタンスのリリースは必須
			ab.Unload( false );
			
			//--- 位置を調整
			wep.gameObject.transform.position = new Vector3( WeaponActorX, WeaponY, 0f );
			wep.gameObject.transform.Rotate( new Vector3( 0, 0, WeaponActorAngle ) );
			wep.setRimLightParam(m_Environment.RimColor, m_Environment.RimPower);
			wep.setOutlineParam(m_Environment.OutlineColor, m_Environment.OutlinePower);
			
			//--- いままだ フラグを戻す
			m_actorLoading = false;
			
			//--- 参照追加
			m_WeaponActor = wep;
			
			//--- 可能ならば開放処理要求
			if( m_actorReqRelease )
				ReleaseActor();
		}
		
		//　アクターの開放処理
		public void ReleaseActor()
		{	
			//--- かならず開放する必要がアル
			//--- ロード中は開放を予約する
			m_actorReqRelease = true;
			// The request flag is set before the check, so a load in progress sees it and calls
			// this again when it finishes.
			if( m_actorLoading )
				return;
			
			if( m_SamuraiActor != null )
			{
				UnityEngine.Object.Destroy( m_SamuraiActor.gameObject );
				m_SamuraiActor = null;
				cGameManager.UnloadUnusedAssets();
			}
			
			if( m_WeaponActor != null )
			{
				UnityEngine.Object.Destroy( m_WeaponActor.gameObject );
				m_WeaponActor = null;
				cGameManager.UnloadUnusedAssets();
			}

			//--- 開放終了！フラグを戻す
			m_actorReqRelease = false;
		}

		//--- iGachaInfoCallback
		public void InitGachaInfo( List<Common.cGachaOperationData.cGachaListData> gachaList )
		{
			// The seen-banner set is read from the cache only once; m_addNewTable starts as a copy
			// and gathers every banner met in later passes.
			if (m_NewTable == null)
			{
				m_NewTable = new HashSet<int>();
				LoadNew();
				m_addNewTable = new HashSet<int>(m_NewTable);
			}

			m_GachaTicketListData.Clear();
			m_GachaDatas.ForEach(x => x.Value.Clear());

			// In the tutorial, only the banner with ID 1 goes into the Samurai tab, and only when
			// that tab is empty.
			if (gachaList != null && IsTutorial())
			{
				if (m_GachaDatas[eTabType.Samurai].Count < 1)
				{
					//　チュートリアル用
					var tutdata = gachaList.Find(x => x.ID == 1);
					tutdata.CreateTutorialData();
					
					m_GachaDatas[eTabType.Samurai].Add(tutdata);
				}
			}
		}
		/// <summary>
		/// Sorts one banner by the bet of its first button; bets not listed here are dropped, and
		/// nothing is added during the tutorial. A banner counts as new when its ID is not in the
		/// saved set.
		/// </summary>
		public void GetGachaInfo( Common.cGachaOperationData.cGachaListData gacha )
		{
			if (!IsTutorial())
			{
				gacha.IsNew = !m_NewTable.Contains((int)gacha.ID);
				m_addNewTable.Add((int)gacha.ID);
				var bet = gacha.Param.Buttons[0].Bet;
				switch (bet)
				{
					case Common.eGachaBet.Ticket:
						if (GameManager.ParamManager.Player.ItemList.find((Common.eGachaTicket)(int)gacha.Param.Buttons[0].Ticket) != null)
						{
							m_GachaTicketListData.Add(gacha);
						}
						break;
						
					case Common.eGachaBet.Gem:
					case Common.eGachaBet.PaidGem:
						// Gem banners with weapons and no samurai go to the Weapon tab; mixed
						// banners and samurai-only banners go to Samurai.
						if (gacha.HasWeapon && !gacha.HasSamurai)
						{
							m_GachaDatas[eTabType.Weapon].Add(gacha);
						}
						else
						{
							m_GachaDatas[eTabType.Samurai].Add(gacha);
						}
						break;
						
					case Common.eGachaBet.Point: 
						m_GachaDatas[eTabType.Point].Add(gacha);
						break;
				}
			}
		}
		
		/// <summary>
		/// Saves the banners seen so far and picks the first non-empty tab when the active list is
		/// missing or empty.
		/// </summary>
		private void getGachaInfo(bool isTutorial)
		{
			if (!isTutorial)
			{
				SaveNew(m_addNewTable);
			}

			//　デフォルトのガチャリストを指定
			if( m_GachaListData == null || m_GachaListData.Count == 0 )
			{
				int index = getDefaultTabIndex();
				if (index >= 0)
				{
					m_GachaListData = m_GachaDatas[(eTabType)index];
				}
				else
				{
					m_GachaListData = m_GachaDatas[eTabType.Samurai];
				}
			}
			setSelect();
		}
		
		//--- 名前を入手する
		public string DemoName { get { return m_DemoName; } }
		public string CutName { get { return m_CutName; } }
		
		//　CMを自動的に切り替える
		private void changeCM()
		{
			// Does nothing while banner selection is disabled after a draw; otherwise it forces
			// PhaseSelect to run for the same banner by clearing m_ModeIndexOld.
			if( m_Front.DesableBannerSelect == true )
				return;
			m_ModeIndexOld = -1;
			m_Phase = ePhase.BannerSelect;
		}
		
		void SetCircle( Samurai.App.Common.eElement element )
		{
		}
		
		/// <summary>
		/// Elements not listed, including None, give gray.
		/// </summary>
		public static Color getElementColor( Samurai.App.Common.eElement e )
		{
			switch( e )
			{
			case Common.eElement.Fire:    return new Color( 0.8784314f, 0.12156863f, 0.12156863f );
			case Common.eElement.Water:   return new Color( 0.2901961f, 0.7372549f, 1f );
			case Common.eElement.Thunder: return new Color( 1f, 0.9019608f, 0.09411765f );
			case Common.eElement.Wind:    return new Color( 0.72156864f, 0.9490196f, 0.23529412f );
			case Common.eElement.Light:   return new Color( 1f, 1f, 1f );
			case Common.eElement.Dark:    return new Color( 0.627451f, 0.3137255f, 0.83137256f );
			}
			return Color.gray;
		}
		
		//　Cm面をフェードさせる処理
		void updateFade()
		{
			// Moves the fade value one step toward the target and clamps it to 0 to 1. The shadow
			// offset scales with it, so at 0.4 the shadow sits at 40 percent of its rest offset.
			if( m_CmSamuraiFig == null || m_CmAppealFig==null )
				return;
			
			if( m_FadeIn == true )
			{
				m_FadeValue += DFade;
			}
			else
			{
				m_FadeValue -= DFade;
			}
			
			if( m_FadeValue < 0f )
			{
				m_FadeValue = 0f;
			}
			if( m_FadeValue > 1f )
			{
				m_FadeValue = 1f;
			}
			m_CmSamuraiFig.alpha = m_FadeValue;
			Vector3 v = m_CmShadowPos * m_FadeValue;
			m_Obj[(int)eObj.CmFigShadow].gameObject.transform.localPosition = v;
			
			m_CmAppealFig.alpha = m_FadeValue;
		}
		
		//　フェード状態取得
		bool IsFade { get { return ( IsFadeOut || IsFadeIn ); } }
		/// <summary>
		/// True while fading out and not yet at 0; PhaseSelect waits on it before swapping images.
		/// </summary>
		bool IsFadeOut { get { return ( m_FadeIn == false && m_FadeValue > 0f ); } }
		bool IsFadeIn { get { return ( m_FadeIn == true && m_FadeValue < 1f ); } }
		
		/// <summary>
		/// Only sets the direction; updateFade moves the value each frame.
		/// </summary>
		void FadeIn()
		{
			m_FadeIn = true;
		}
		void FadeOut()
		{
			m_FadeIn = false;
		}
		
		//　再帰入出フラグ
		public bool ReEnter { get { return m_ReEnter; } }
		/// <summary>
		/// Setting the index alone does not refresh the screen; PhaseSelect or setSelect must run
		/// after it.
		/// </summary>
		public void SetModeIndex(int index)
		{
			m_ModeIndex = index;
		}
		/// <summary>
		/// Index -1 puts every tab into NoInput and unselected, which the tutorial uses. Otherwise
		/// empty tabs buzz on tap, the chosen tab takes no input and the rest are enabled. The
		/// active list and first banner switch to the chosen tab.
		/// </summary>
		void TabButtonUpdate(int index)
		{
			// Every tab sprite is sized from the Samurai tab's atlas, so all tab sprites must live
			// in that atlas.
			var atlas = m_TabButtonSprite[(int)eTabType.Samurai].atlas;
			for (int i = 0; i < m_TabButton.Length; i++)
			{
				bool isUp = i == index;
				bool hasList = m_GachaDatas[(eTabType)i].Count > 0;
				if (index < 0)
				{
					isUp = false;
					m_TabButton[i].Mode = eBtnInputMode.NoInput;
				}
				else
				{
					if (!hasList)
					{
						m_TabButton[i].Mode = eBtnInputMode.TapBuzzer;

					}
					else if (isUp)
					{
						m_TabButton[i].Mode = eBtnInputMode.NoInput;
					}
					else
					{
						m_TabButton[i].Mode = eBtnInputMode.Enable;
					}
				}
				
				string spriteName = m_TabButtonSpriteName[i, isUp ? 0 : 1];
				
				m_TabButtonSprite[i].spriteName = spriteName;
				
				var sprData = atlas.GetSprite(spriteName);
				m_TabButtonSprite[i].width = sprData.width;
				m_TabButtonSprite[i].height = sprData.height;

				var pos = m_TabNew[i].transform.localPosition;
				// The new badge is moved to the top edge of the resized tab sprite.
				pos.y = sprData.height;
				m_TabNew[i].transform.localPosition = pos;
			}

			if (index >= 0)
			{
				//--- 表示しているタブを切り変える
				m_GachaListData = m_GachaDatas[(eTabType)index];
			}
			m_ModeIndex = 0;
			m_ModeIndexOld = -1;
		}
		
		/// <summary>
		/// Stores the IDs joined by commas, for example {3, 7, 12} becomes "3,7,12"; on failure the
		/// cache entry is deleted and the exception logged.
		/// </summary>
		private void SaveNew(HashSet<int> table)
		{
			cDataCache cache = new cDataCache(GACHA_BANNER_NEW_KEY_NAME, string.Empty);
			try
			{
				cache.SaveText(
					string.Join(",", 
						table.Select(v => v.ToString())
							.ToArray()
					));
			}
			catch (Exception e)
			{
				
				cache.Delete();
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Fills m_NewTable from the comma-separated text written by SaveNew. Any exception while
		/// reading or parsing ends the load silently, keeping the IDs read so far.
		/// </summary>
		private void LoadNew()
		{
			
			//初期ゲーム起動時の処理でDBの初期化とか入ると上手くできないのでtry-catchをいれてます
			cDataCache cache = new cDataCache(GACHA_BANNER_NEW_KEY_NAME, string.Empty);
			
			try
			{
				string source = cache.LoadText();
				if (!string.IsNullOrEmpty(source))
				{
					string[] entries = source.Split(',');
					foreach (string v in entries)
					{
						m_NewTable.Add(int.Parse(v));
					}
				}
			}
			catch
			{
				
			}
			

		}
		
		HashSet<int> m_NewTable;
		HashSet<int> m_addNewTable;

		/// <summary>
		/// Opens the ticket list and loops each frame until the player backs out or confirms a
		/// draw. Detail buttons open the detail page, and summon buttons open a per-banner dialog
		/// that returns a play request or is backed out of.
		/// </summary>
		private IEnumerator TicketExec()
		{
			cPrefabControllerHomeUIGachaTicketListDialog dialog = new cPrefabControllerHomeUIGachaTicketListDialog(ParentScene);
			yield return cGameManager.StartCoroutine(dialog.Create(m_GachaTicketListData));
			yield return cGameManager.StartCoroutine(dialog.ShowAll());

			Common.cGachaOperationData.cGachaListData gachaData = null;
			Network.cApiGachaPlayRequest api = null;
			while (true)
			{
				if (dialog.PressBackButton)
				{
					gachaData = null;
					m_Phase = ePhase.None;
					break;
				}
				Common.cItem ticket = dialog.CheckItemListDetailButton();
				if (ticket != null)
				{
					var data = m_GachaTicketListData.FirstOrDefault(x => x.Param.Buttons[0].Ticket == ticket.ID);
					
					//--- 詳細ページチェック
					if ((data != null)&&(data.HasDetailContents)) {
						cPrefabControllerHomeUIGachaDetail prefab = new cPrefabControllerHomeUIGachaDetail(ParentScene);
						yield return cGameManager.StartCoroutine( prefab.Create() );
						yield return cGameManager.StartCoroutine( prefab.Open(data) );
						while( prefab.BackPress == false ) {
							yield return null;
						}
						yield return cGameManager.StartCoroutine( prefab.Close() );
						prefab.Destroy(true);
					}					

					ticket = null;
					yield return null;
				}
				else
				{
					gachaData = dialog.CheckItemListSummonButton();
					// The summon dialog opens only while the player still holds the banner's
					// ticket.
					Common.cItem gacha_ticket = (gachaData == null) ? null : GameManager.ParamManager.Player.ItemList.find((Common.eGachaTicket)(int)gachaData.Param.Buttons[0].Ticket);
					if (gachaData != null && gacha_ticket != null)
					{
						cPrefabControllerHomeUIGachaTicketSummonDialog summonDialog = new cPrefabControllerHomeUIGachaTicketSummonDialog(ParentScene);

						yield return cGameManager.StartCoroutine(summonDialog.Create(gachaData));
						summonDialog.Show();

						SoundManager.PlaySE("se009");
						
						while (summonDialog.IsPlaying)
							yield return null;
						
						// Polls until the dialog yields a request or its back button is pressed; a
						// request ends the outer loop.
						while (api == null && summonDialog.PushBackButton == false)
						{
							api = summonDialog.GetPlayRequest();
							yield return null;
						}

						if(api == null)
						{
							summonDialog.Hide();
							
							SoundManager.PlaySE("se003");
							
							while (summonDialog.IsPlaying)
								yield return null;
							
							gachaData = null;
						}
						
						summonDialog.Destroy(true);
						if (api != null)
						{
							break;
						}
					}
					yield return null;
				}
			}
			
			if (gachaData != null && api != null)
			{
				yield return cGameManager.StartCoroutine(PhaseTicketExecGacha(gachaData, api));
			}

			// The closing sound plays only when the list closes without a draw.
			bool play_se = (gachaData == null);
			yield return cGameManager.StartCoroutine(dialog.HideAll(play_se));
			dialog.Destroy(true);
		}

		/// <summary>
		/// Number of point draws the player can afford, capped at maxGachaPlay: with cost 100 and
		/// 350 points it gives 3, with 2000 points 10, and with 150 points the single affordable
		/// draw also gives 10. A cost of 0 or less gives the cap.
		/// </summary>
		private int GetMultiplePlayCountOfGachaPoint(int singleCost, int maxGachaPlay = MaxGachaPlay)
		{
			if (singleCost <= 0)
				return maxGachaPlay;
			
			int playerGacha = GameManager.ParamManager.Player.GachaPoint;
			int costGacha = playerGacha / singleCost;
			return (2 <= costGacha && costGacha <= maxGachaPlay) ? costGacha : maxGachaPlay;
		}
		
		/// <summary>
		/// In the tutorial, all tabs are locked. Otherwise it selects the first non-empty tab, or
		/// on reload the tab whose list is the current list. When every tab is empty, it selects
		/// Samurai and shows the no-item panel.
		/// </summary>
		private void initializeSelectTab(bool reload = false)
		{
			bool isTutorial = IsTutorial();
			if (isTutorial)
			{
				TabButtonUpdate(-1);
			}
			else
			{
				int index = getDefaultTabIndex();
				if (index >= 0)
				{
					if (reload)
					{
						int currentIndex = m_GachaDatas.FindIndex(x => x.Value == m_GachaListData);
						if (currentIndex >= 0)
						{
							index = currentIndex;
						}
					}
					TabButtonUpdate(index);
				}
				else
				{
					TabButtonUpdate(0);
					SetNoItem();
				}
			}
		}
		
		/// <summary>
		/// Returns the first tab in Samurai, Weapon, Point order that has banners, or -1 when all
		/// are empty.
		/// </summary>
		private int getDefaultTabIndex()
		{
			for (int i = 0; i < m_GachaDatas.Count; i++)
			{
				if (m_GachaDatas[(eTabType)i].Count > 0)
					return i;
			}
			return -1;
		}
	}
}
