/*
 * Drives a menu prefab that serves both as the home screen's button layer and as a global overlay
 * menu. Create loads the prefab, the optional shinobi shop buttons and the stamina gauge. Awake
 * binds widgets by name, and SetUpForHomeMain or SetUpForGlobalMenu picks the layout. Each Update
 * pass polls input and does one of three things: records a scene name for the owner to read
 * through GetNextSceneName, opens one of five submenus over a back blocker, or starts a dialog
 * coroutine. Each dialog coroutine raises its execution flag beforehand and clears it when it
 * ends, and while any flag is raised DialogExecution blocks further input.
 */
namespace Samurai.App.HomeMain
{
	using Samurai.App.Common;
	using Samurai.App.Home;
	using Samurai.App.Home.MyPageStore;
	using Samurai.Network;
	using Samurai.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	//----------------------------------------------------------------------

	/// <summary>
	/// ホーム用ジェネリックメニューです。
	/// </summary>
	public class cPrefabControllerHomeMainUIGenericMenu : aPrefabController
	{
		/// <summary>
		/// Type of onExchangeCallback, which ExecuteAutoSell invokes at most once after a sale.
		/// </summary>
		public delegate void ExchangeCallBack();

		/// <summary>
		/// Values up to PlusGem equal the positions of their entries in m_ButtonList, so
		/// (int)eButton.Smith indexes the Smith entry and the literals 16, 17 and 18 in
		/// checkModuleRelease address Multi, PVP and Yomotu; None and Max have no entry.
		/// </summary>
		enum eButton
		{
			QuestMenu = 0,
			BattleMenu,
			SamuraiMenu,
			EquipMenu,
			TownMenu,

			Home,
			Menu,
			Mission,
			Option,
			Gacha,
			EventGacha,
			Shop,
			Present,
			StoryQuest,
			EventQuest,
			CharaQuest,
			Multi,
			PVP,
			Yomotu,
			UnitList,
			DeckEdit,
			EquipmentList,
			RuneList,
			Inventry,
			Kunoichi,
			Smith,
			Store,
			Market,
			Spa,
			MedalShop,
			MedalShop2,
			PlusMoney,
			PlusGem,

			None,
			Max,
		}

		/// <summary>
		/// Pairs a button kind with the prefab object name to look up and the scene string to jump
		/// to; a null scene means Update handles the button by its kind or does nothing.
		/// </summary>
		class cButtonItem
		{
			public eButton m_Type;
			public string m_ObjectName;
			public string m_SceneName;
			public cMbUIControlButton m_Controller;

			public cButtonItem(eButton type, string object_name, string scene_name)
			{
				m_Type = type;
				m_ObjectName = object_name;
				m_SceneName = scene_name;
			}

			/// <summary>
			/// Leaves m_Controller null when the indexer has no object under m_ObjectName.
			/// </summary>
			public void BindButton(cMbUIControlIndexer indexer)
			{
				var go = indexer.getGameObject(m_ObjectName);
				if (go != null)
				{
					m_Controller = go.GetComponent<cMbUIControlButton>();
				}
			}
		}

		/// <summary>
		/// Scene strings may carry query arguments, such as the three quest entries that differ
		/// only in Argument. Every entry with a null scene has its own branch in Update. A submenu
		/// button tapped while another submenu is open falls through to the generic branch, sets a
		/// null scene and changes nothing.
		/// </summary>
		private cButtonItem[] m_ButtonList = new cButtonItem[]
		{
			new cButtonItem(eButton.QuestMenu,  "Btn_QuestMenu",  null),
			new cButtonItem(eButton.BattleMenu, "Btn_BattleMenu", null),
			new cButtonItem(eButton.SamuraiMenu,"Btn_SamuraiMenu",null),
			new cButtonItem(eButton.EquipMenu,  "Btn_EquipMenu",  null),
			new cButtonItem(eButton.TownMenu,   "Btn_TownMenu",   null),

			new cButtonItem(eButton.Home,       "Btn_Home",       "HomeMain"),
			new cButtonItem(eButton.Menu,       "Btn_Menu",       null),
			new cButtonItem(eButton.Mission,    "Btn_Mission",    null),
			new cButtonItem(eButton.Option,     "Btn_Option",     null),
			new cButtonItem(eButton.Gacha,      "Btn_Gacha",      "HomeGacha"),
			new cButtonItem(eButton.EventGacha, "Btn_EventGacha", "HomeGacha"),
			new cButtonItem(eButton.Shop,       "Btn_Shop",       "HomeMyPageStore"),
			new cButtonItem(eButton.Present,    "Btn_Present",    "HomeGiftBox"),

			new cButtonItem(eButton.StoryQuest, "Btn_Story", "HomeQuestSelect?Argument=0&FromGlobalMenu=1"),
			new cButtonItem(eButton.EventQuest, "Btn_Event", "HomeQuestSelect?Argument=2&FromGlobalMenu=1"),
			new cButtonItem(eButton.CharaQuest, "Btn_Chara", "HomeQuestSelect?Argument=1&FromGlobalMenu=1"),
			new cButtonItem(eButton.Multi,      "Btn_Multi", "HomeMultiPlay"),
			new cButtonItem(eButton.PVP,        "Btn_PVP",   "PVPMain"),
			new cButtonItem(eButton.Yomotu,     "Btn_Yomotu","TowerMain"),

			new cButtonItem(eButton.UnitList,       "Btn_UnitList",       "HomeUnitGrowthDetail?FromGlobalMenu=1"),
			new cButtonItem(eButton.DeckEdit,       "Btn_DeckEdit",       "HomePartyOrganization"),
			new cButtonItem(eButton.EquipmentList,  "Btn_EquipmentList",  "HomeWeaponList"),
			new cButtonItem(eButton.RuneList,       "Btn_RuneList",       "HomeRuneList"),
			new cButtonItem(eButton.Inventry,       "Btn_Items",          "HomeInventry"),
			new cButtonItem(eButton.Kunoichi,       "Btn_Kunoichi",       null),

			new cButtonItem(eButton.Smith,  "Btn_Smith",  "HomeSmith"),
			new cButtonItem(eButton.Store,  "Btn_Store",  "HomeStore"),
			new cButtonItem(eButton.Market, "Btn_Market", "HomeMarket"),
			new cButtonItem(eButton.Spa,    "Btn_Spa",    "HomeSpa"),

			new cButtonItem(eButton.MedalShop,	"Btn_MedalShop",	"HomeMedalStore"),
			new cButtonItem(eButton.MedalShop2,	"Btn_MedalShop2",	"HomeMedalStore"),

			new cButtonItem(eButton.PlusMoney,  "PlusBtn_Money", null),
			new cButtonItem(eButton.PlusGem,    "PlusBtn_Gem",   null),
		};

		/// <summary>
		/// Set by a tapped button, a shinobi shop button or a dialog result, and read through
		/// GetNextSceneName.
		/// </summary>
		private string m_NextScene;
		/// <summary>
		/// One-shot flag; the PressKunoichiButton getter clears it on read.
		/// </summary>
		private bool m_PressKunoichiButton;

		private cMbUIControlIndexer m_Indexer;
		private cMbUIControlIndexer m_TopLeftIndexer;

		/// <summary>
		/// Tapping this blocker closes the whole menu; SetUpForHomeMain deactivates it.
		/// </summary>
		private cMbUIControlButton m_BlockerButton;
		private cMbUISimpleFade m_BlockerFade;
		private cMbUISimpleScaleAnim m_QuestMenuFade;
		private cMbUISimpleScaleAnim m_BattleMenuFade;
		private cMbUISimpleScaleAnim m_SamuraiMenuFade;
		private cMbUISimpleScaleAnim m_EquipMenuFade;
		private cMbUISimpleScaleAnim m_TownMenuFade;

		/// <summary>
		/// Backdrop behind an open submenu; tapping it closes only the submenu.
		/// </summary>
		private cMbUIControlButton m_BlockerButton_SubMenuBack;
		private cMbUISimpleFade m_BlockerFade_SubMenuBack;

		/// <summary>
		/// Kunoichi is set only by SetUpForKunoichiSelectShortCut; any value but None counts as an
		/// open submenu.
		/// </summary>
		private enum eShowSubMenuType { None, Kunoichi, Samurai, Equip, Quest, Battle, Facility, };
		private eShowSubMenuType m_ShowSubMenuType;

		public bool isSubMenuShow
		{
			get { return m_ShowSubMenuType != eShowSubMenuType.None; }
		}

		private UISprite m_CharaQuestBadge;
		private GameObject m_Comingsoon_Multi;
		private GameObject m_Comingsoon_Yomotu;
		private GameObject m_Comingsoon_PVP;

		private GameObject m_ShinobiShopRoot1;
		private GameObject m_ShinobiShopRoot2;
		private GameObject m_ShopButtons;
		private GameObject m_ShopRoot_Home;
		private GameObject m_ShopRoot_Generic;

		private GameObject m_TowerOpen;
		private GameObject m_TowerClose;
		private UILabel m_TowerLeft;
		/// <summary>
		/// Minute of the last tower label refresh; -1 makes the next UpdateTowerStatus refresh
		/// regardless of the clock.
		/// </summary>
		private int m_TowerUpdateMinute;
		/// <summary>
		/// The open tower found at the last Show, or null when none is open, the module is
		/// unreleased or the tower has expired.
		/// </summary>
		private cTowerListData.cData m_TowerData;

		private cMbUISimpleFade			m_MainButtonsRoot;

		//クエストボタンなどの左下のボタンGObj
		private GameObject m_LeftBottomObjects;
		private GameObject m_Btn_MenuObj;

		private bool			m_AutoSellExecution;
		private bool			m_OptionExecution;
		private bool			m_MissionExecution;
		private bool			m_KunoichiListExecution;
		private bool			m_BuyMoneyOrGemExecution;

		private cPrefabControllerHomeMainUIGenericOption	m_Option;
		private cPrefabControllerHomeMainUIGenericMission	m_Mission;
		private cPrefabControllerHomeUIKunoichiList			m_KunoichiList;
		private cPrefabControllerHomeMainUIShinobiShopButton m_ShinobiShopButton1;
		private cPrefabControllerHomeMainUIShinobiShopButton m_ShinobiShopButton2;

		private UISprite  m_PresentBadge;
		private UILabel   m_PresentCount;
		private UISprite  m_AcquisitionBadge;
		private UILabel   m_AcquisitionCount;
		private GameObject ShopCampaign;
		private UISprite  m_FriendBadge;
		private UILabel   m_FriendCount;
		private GameObject m_StaminaParent;

		private cPrefabControllerCommonUIStaminaGauge m_UIStaminaGauge;

		private GameObject m_NormalGacha;
		private GameObject m_EventGacha;
		private GameObject m_GachaBalloon;

		private UI2DSprite m_ImgEventGacha;
		private UI2DSprite m_ImgGachaBalloon;

		private UISprite m_QuestCampaign_Story;
		private UISprite m_QuestCampaign_Chara;

		/// <summary>
		/// True after SetUpForHomeMain and false after SetUpForGlobalMenu; it decides how the
		/// kunoichi list closes.
		/// </summary>
		private bool m_IsHomemain = false;
		/// <summary>
		/// Set when the menu was opened straight into one submenu, so Update hides the whole menu
		/// once that submenu closes.
		/// </summary>
		private bool m_isShortCutMode = false;

		private bool m_Lock = false;

		/// <summary>
		/// Set by RequestKunoichiListForHomeMain and consumed by the next Update pass that accepts
		/// input.
		/// </summary>
		private bool m_RqKunoichiListForHomeMain = false;

		public bool AutoSellExecution
		{
			get{ return m_AutoSellExecution;}
			set { m_AutoSellExecution = value; }
		}
		public bool OptionExecution
		{
			get{ return m_OptionExecution; }
			set { m_OptionExecution = value; }
		}
		public bool MissionExecution
		{
			get{ return m_MissionExecution; }
			set { m_MissionExecution = value; }
		}
		public bool KunoichiListExecution
		{
			get{ return m_KunoichiListExecution; }
		}
		public bool BuyMoneyOrGemExecution
		{
			get { return m_BuyMoneyOrGemExecution; }
		}

		/// <summary>
		/// True while any of the five dialog coroutines runs; Update then accepts no taps.
		/// </summary>
		public bool DialogExecution
		{
			get{ return (m_OptionExecution || m_KunoichiListExecution || m_MissionExecution || m_AutoSellExecution || m_BuyMoneyOrGemExecution); }
		}
		public bool Lock
		{
			get { return m_Lock; }
			set { m_Lock = value; }
		}

		public void RequestKunoichiListForHomeMain()
		{
			m_RqKunoichiListForHomeMain = true;
		}

		/// <summary>
		/// Cleared without being called whenever a submenu is closed, so it can only fire for an
		/// auto-sell started from the open town submenu.
		/// </summary>
		public ExchangeCallBack onExchangeCallback;

		public cPrefabControllerHomeMainUIGenericMenu(aSceneController parentScene)
			: base(parentScene)
		{
		}

		//===================================================
		/// <summary>
		/// 初期化します。
		/// </summary>
		public override void Awake()
		{
			// The nested TopLeft indexer holds the header widgets: friend badge, stamina parent
			// and the name, level and money labels.
			m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
			m_TopLeftIndexer = m_Indexer.getComponent<cMbUIControlIndexer>("TopLeft");

			foreach (var item in m_ButtonList)
			{
				item.BindButton(m_Indexer);
			}

			m_BlockerButton = m_Indexer.getComponent<cMbUIControlButton>("BlockerButton_back");
			m_BlockerFade = m_Indexer.getComponent<cMbUISimpleFade>("Blocker_back");
			m_QuestMenuFade = m_Indexer.getComponent<cMbUISimpleScaleAnim>("QuestMenuRoot");
			m_BattleMenuFade = m_Indexer.getComponent<cMbUISimpleScaleAnim>("BattleMenuRoot");
			m_SamuraiMenuFade = m_Indexer.getComponent<cMbUISimpleScaleAnim>("SamuraiMenuRoot");
			m_EquipMenuFade = m_Indexer.getComponent<cMbUISimpleScaleAnim>("EquipMenuRoot");
			m_TownMenuFade = m_Indexer.getComponent<cMbUISimpleScaleAnim>("TownMenuRoot");

			m_BlockerButton_SubMenuBack = m_Indexer.getComponent<cMbUIControlButton>("BlockerButton_submenuback");
			m_BlockerFade_SubMenuBack = m_Indexer.getComponent<cMbUISimpleFade>("Blocker_submenuback");

			m_CharaQuestBadge = m_Indexer.getComponent<UISprite>("CharaQuestBadge");
			m_Comingsoon_Multi = m_Indexer.getGameObject("Comingsoon_Multi");
			m_Comingsoon_Yomotu = m_Indexer.getGameObject("Comingsoon_Yomotu");
			m_Comingsoon_PVP = m_Indexer.getGameObject("Comingsoon_PVP");
			m_TowerOpen = m_Indexer.getGameObject("TowerOpen");
			m_TowerClose = m_Indexer.getGameObject("TowerClose");
			m_TowerLeft = m_Indexer.getComponent<UILabel>("TowerLeft");

			m_LeftBottomObjects = m_Indexer.getGameObject("LeftBottomObjects");
			m_Btn_MenuObj = m_Indexer.getGameObject("Btn_MenuObj");

			m_MainButtonsRoot = m_Indexer.getComponent<cMbUISimpleFade>("MainButtons");

			m_PresentBadge = m_Indexer.getComponent<UISprite>("PresentBadge");
			m_PresentCount = m_Indexer.getComponent<UILabel>("PresentCount");
			m_AcquisitionBadge = m_Indexer.getComponent<UISprite>("AcquisitionBadge");
			m_AcquisitionCount = m_Indexer.getComponent<UILabel>("AcquisitionCount");
			this.ShopCampaign = m_Indexer.getGameObject("ShopCampaign");
			m_ShinobiShopRoot1 = m_Indexer.getGameObject("ShinobiShopRoot");
			m_ShinobiShopRoot2 = m_Indexer.getGameObject("ShinobiShopRoot2");
			m_ShopButtons = m_Indexer.getGameObject("ShopButtons");
			m_ShopRoot_Home = m_Indexer.getGameObject("ShopButtonsParent_Home");
			m_ShopRoot_Generic = m_Indexer.getGameObject("ShopButtonsParent_Generic");

			m_FriendBadge = m_TopLeftIndexer.getComponent<UISprite>("FriendBadge");
			m_FriendCount = m_TopLeftIndexer.getComponent<UILabel>("FriendCount");
			m_StaminaParent = m_TopLeftIndexer.getGameObject("StaminaParent");

			m_NormalGacha = m_Indexer.getGameObject("Obj_NormalGacha");
			m_EventGacha = m_Indexer.getGameObject("Obj_EventGacha");
			m_GachaBalloon = m_Indexer.getGameObject("Obj_GachaBalloon");

			m_ImgEventGacha = m_Indexer.getComponent<UI2DSprite>("Img_EventGacha");
			m_ImgGachaBalloon = m_Indexer.getComponent<UI2DSprite>("Img_GachaBalloon");

			m_QuestCampaign_Story = m_Indexer.getComponent<UISprite>("QuestCampaign_Story");
			m_QuestCampaign_Chara = m_Indexer.getComponent<UISprite>("QuestCampaign_Chara");
			
			// Run once here so the facility locks and campaign icons are correct before the first
			// Show.
			SetEnableFacilities();
			UpdateShopCampaign();
			UpdateQuestCampaign();

			this.ShowInit();
		}

		/// <summary>
		/// Called on every Show. For each gated module, a released module gets a tappable button
		/// (Tap) and a hidden coming-soon overlay, while an unreleased one gets TapBuzzer and the
		/// overlay. Both tower indicators are hidden first; only a released tower with an open
		/// entry at server time leaves the Yomotu button tappable.
		/// </summary>
		private void checkModuleRelease()
		{
			var md = ParamManager.ManagementData;
			var r_01 = 	md.checkModuleRelease(eModuleRelease.No001);
			m_ButtonList[16].m_Controller.Mode = r_01 ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;
			CSTransform.SetSafeActive(m_Comingsoon_Multi, !r_01);

			var r_02 = 	md.checkModuleRelease(eModuleRelease.No002);
			CSTransform.SetSafeActive(m_Comingsoon_Yomotu, !r_02);
			CSTransform.SetSafeActive(m_TowerOpen, false);
			CSTransform.SetSafeActive(m_TowerClose, false);

			var r_03 = 	md.checkModuleRelease(eModuleRelease.No003);
			m_ButtonList[17].m_Controller.Mode = r_03 ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;
			CSTransform.SetSafeActive(m_Comingsoon_PVP, !r_03);

			// 塔構造体の初期化.
			m_TowerData = null;
			// -1 guarantees UpdateTowerStatus redraws the remaining time the next time the battle
			// submenu is open, whatever minute it is.
			m_TowerUpdateMinute = -1;
			if (r_02)
			{
				m_TowerData = ParamManager.TowerListData.getOpenedTower(ParamManager.GameServer.Time);
				m_ButtonList[18].m_Controller.Mode = m_TowerData != null ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;
				CSTransform.SetSafeActive(m_TowerClose, m_TowerData == null);
				this.UpdateTowerStatus();
			}
			else
			{
				// 塔未開放の場合は他サーバパラメータチェックをスキップしてこちらのみの開放チェック.
				m_ButtonList[18].m_Controller.Mode = eBtnInputMode.TapBuzzer;
			}
		}

		public override void Start()
		{
			this.InitializeEnd();
		}

		//----------------------------------------------------------

		public override void Update()
		{
			// Nothing is polled until InitializeEnd has run from Start.
			if(this.IsInitialize == false)
			{
				return;
			}
			// A sub-menu that runs (option, kunoichi list, ...) keeps the scene it picked while the home screen is current.
			if(this.IsPlaying == true || DialogExecution && this.ParentScene.SceneManager.CurrentSceneName == "HomeMain")
			{
				// Because && binds tighter than ||, this returns while playing, or while a dialog
				// runs on the home scene; in other scenes a running dialog lets the pass continue,
				// but the later DialogExecution check still blocks input.
				return;
			}

			// Both values live only until the next pass that reaches this point, so the owner must
			// read them before then.
			m_NextScene = null;
			m_PressKunoichiButton = false;

			// The else-if chain handles one kind of input per frame, in priority order: shortcut
			// close, requested kunoichi list, menu blocker, submenu blocker, back button, then the
			// button table. The campaign and tower refreshes at the end also run only under this
			// condition.
			if(this.IsShow == true && DialogExecution == false && !Lock)
			{
				if (m_isShortCutMode && !isSubMenuShow)
				{
					// In shortcut mode the menu exists only for its one submenu, so closing that
					// submenu closes everything.
					this.Hide(0.0f);
				}
				else if (m_RqKunoichiListForHomeMain)
				{
					// The flag is consumed before starting, and the backdrop shown here is hidden
					// again by ExecuteKunoichiList when m_IsHomemain is set.
					m_RqKunoichiListForHomeMain = false;

					m_KunoichiListExecution = true;
					m_BlockerFade_SubMenuBack.Show();
					cGameManager.StartCoroutine(ExecuteKunoichiList());
				}
				else if(m_BlockerButton.SafeCheckTap() == true)
				{
					this.Hide(0.0f);
				}
				else if(m_BlockerButton_SubMenuBack.SafeCheckTap() == true)
				{
					this.HideGenericMenuSubMenu();
					m_BlockerButton_SubMenuBack.Reset();
				}
				else if (this.BackButton)
				{
					// The home screen has no menu to back out of, so the back key is swallowed
					// there.
					if(this.ParentScene.SceneManager.CurrentSceneName == "HomeMain")
					{
						//ホームのメインで戻るがおされても無視する
						return ;
					}

					if (this.isSubMenuShow)
					{
						HideGenericMenuSubMenu();
					}
					else
					{
						this.Hide(0.0f);
					}
				}
				else
				{
					// The first tapped button wins and the loop breaks; option, mission, auto-sell
					// and purchase flags are checked again per tap.
					foreach (var item in m_ButtonList)
					{
						if (item.m_Controller.SafeCheckTap() == true && !m_OptionExecution && !m_MissionExecution && !m_AutoSellExecution && !m_BuyMoneyOrGemExecution)
						{
							if (item.m_Type == eButton.Menu)
							{
								this.Hide(0.0f);
								break;
							}
							else if (item.m_Type == eButton.Option)
							{
								m_OptionExecution = true;
								cGameManager.StartCoroutine(ExecuteOption());
							}
							else if (item.m_Type == eButton.Mission)
							{
								m_MissionExecution = true;
								cGameManager.StartCoroutine(ExecuteMission());
							}
							else if (item.m_Type == eButton.QuestMenu && !isSubMenuShow)
							{
								SetQuestBadgeCount();
								m_QuestMenuFade.Show();
								m_BlockerFade_SubMenuBack.Show();
								SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
								m_ShowSubMenuType = eShowSubMenuType.Quest;
							}
							else if (item.m_Type == eButton.BattleMenu && !isSubMenuShow)
							{
								m_BattleMenuFade.Show();
								m_BlockerFade_SubMenuBack.Show();
								SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
								m_ShowSubMenuType = eShowSubMenuType.Battle;
							}
							else if (item.m_Type == eButton.SamuraiMenu && !isSubMenuShow)
							{
								m_SamuraiMenuFade.Show();
								m_BlockerFade_SubMenuBack.Show();
								SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
								m_ShowSubMenuType = eShowSubMenuType.Samurai;
							}
							else if (item.m_Type == eButton.EquipMenu && !isSubMenuShow)
							{
								m_EquipMenuFade.Show();
								m_BlockerFade_SubMenuBack.Show();
								SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
								m_ShowSubMenuType = eShowSubMenuType.Equip;
							}
							else if (item.m_Type == eButton.TownMenu && !isSubMenuShow)
							{
								this.SetEnableFacilities();
								m_TownMenuFade.Show();
								m_BlockerFade_SubMenuBack.Show();
								SoundManager.PlaySE(ePermanentlySE.se009_DialogOpen, false);
								m_ShowSubMenuType = eShowSubMenuType.Facility;

								// Opening the town submenu also starts the auto-sell flow, whose
								// flag blocks input until it finishes.
								m_AutoSellExecution = true;
								cGameManager.StartCoroutine(ExecuteAutoSell());

							}
							else if (item.m_Type == eButton.Kunoichi)
							{
								// ホーム画面専用 けのいちボタン.
								m_PressKunoichiButton = true;
								// The kunoichi flag is raised at once so the pass cannot accept
								// the same tap twice while the list loads.
								item.m_Controller.Reset();
								m_KunoichiListExecution = true;
								//ホームメインである
								//①ＩＮノーリアクションで押して
                                //②入力禁止をかけて
                                //③ホームのＢＧのボタンを押して
                                //④同じボタンを押して処理を通過してしまう

                                //入力禁止をかけることでこの場とサブメニューを押せないようにする
								if (m_IsHomemain)
								{
									// bgIgnore keeps the submenu backdrop up behind the list;
									// ExecuteKunoichiList hides it itself on the home screen,
									// while in the global menu it hides the whole menu instead.
									HideGenericMenuSubMenu(true);
									cGameManager.StartCoroutine(ExecuteKunoichiList());
								}
								else
								{
									HideGenericMenuSubMenu();
									m_MainButtonsRoot.Hide();
									cGameManager.StartCoroutine(ExecuteKunoichiList());
								}
							}
							else if (item.m_Type == eButton.UnitList)
							{
								// ユニット強化はサムライ一覧だけ表示
								GameManager.ParamManager.UnitSelectType = cPrefabControllerHomeUIUnitList.eSelectType.Samurai;
								// The unit scene is entered with the select type limited to
								// samurai before the scene name is recorded.
								m_NextScene = item.m_SceneName;
							}
							else if (item.m_Type == eButton.PlusMoney)
							{
								m_BuyMoneyOrGemExecution = true;
								cGameManager.StartCoroutine(ExecuteBuyMoney());
							}
							else if (item.m_Type == eButton.PlusGem)
							{
								m_BuyMoneyOrGemExecution = true;
								cGameManager.StartCoroutine(ExecuteBuyGem());
							}
							else
							{
								m_NextScene = item.m_SceneName;
							}

							// Scene-changing taps hide the menu at once and reset remembered UI
							// state so the next scene starts fresh.
							if (m_NextScene != null)
							{
								this.Hide(0.0f);
								OnChangeSceneFromGenericMenu();
								item.m_Controller.Reset();
							}
							break;
						}
					}

					if (m_ShinobiShopButton1 != null && m_ShinobiShopButton2 != null)
					{
						// The two buttons exist only when the No021 campaign was open at Create;
						// either press leads to the medal store.
						if (m_ShinobiShopButton1.Press || m_ShinobiShopButton2.Press)
						{
							m_NextScene = "HomeMedalStore";
							this.Hide(0.0f);
							OnChangeSceneFromGenericMenu();
						}
					}
				}

				// ショップキャンペーンの更新.
				this.UpdateShopCampaign();

				// クエストキャンペーンの更新.
				this.UpdateQuestCampaign();

				//塔の残り時間更新
				this.UpdateTowerStatus();
			}
		}

		public IEnumerator ExecuteAutoSell()
		{
			// The one-frame wait lets the tapping frame finish before loading starts; the same
			// pattern opens every Execute coroutine.
			yield return null;
			GenericUI.ShowLoading(true);

			var sellDialog = new cPrefabControllerHomeMainUIGenericAutoSell(ParentScene);
			yield return cGameManager.StartCoroutine(sellDialog.Create());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(sellDialog.Execute());

			// Fires only when the dialog reports a sale, then drops the callback so it cannot fire
			// twice.
			if (onExchangeCallback != null && sellDialog.WasAutoSell)
			{
				onExchangeCallback();
				onExchangeCallback = null;
			}

			sellDialog.OnDestroy();
			sellDialog = null;

			UpdateParam();

			// Cleared last, so input stays blocked until the header has been refreshed.
			m_AutoSellExecution = false;
		}
		public IEnumerator ExecuteOption()
		{
			yield return null;
			GenericUI.ShowLoading(true);

			m_Option = new cPrefabControllerHomeMainUIGenericOption(this.ParentScene);
			yield return cGameManager.StartCoroutine(m_Option.Create());
			GenericUI.ShowLoading(false);
			yield return cGameManager.StartCoroutine(m_Option.execute());

			// The option dialog may pick a page to jump to; null and empty both mean stay.
			m_NextScene = m_Option.NextScene;

			m_Option.OnDestroy();
			m_Option.Destroy(true);
			m_Option = null;

			this.UpdateAcquisionCount();

			if (m_NextScene != null && m_NextScene != string.Empty)
			{
				//そのページにジャンプさせる
				OnChangeSceneFromGenericMenu();
				this.Hide(0.0f);
			}

			m_OptionExecution = false;
		}
		public IEnumerator ExecuteMission()
		{
			yield return null;
			GenericUI.ShowLoading(true);

			// The lambda refreshes the header whenever the mission dialog invokes it while still
			// open.
			m_Mission = new cPrefabControllerHomeMainUIGenericMission(this.ParentScene, () =>
			{
				UpdateParam();
			});
			yield return cGameManager.StartCoroutine(m_Mission.create());
			GenericUI.ShowLoading(false);

			yield return cGameManager.StartCoroutine(m_Mission.execute());

			m_NextScene = m_Mission.NextScene;

			m_Mission.OnDestroy();
			m_Mission.Destroy(true);
			m_Mission = null;

			this.UpdateAcquisionCount();
			// Unlike ExecuteOption, only null counts as no jump here.
			if (m_NextScene != null)
			{
				OnChangeSceneFromGenericMenu();
				this.Hide(0.0f);
			}

			m_MissionExecution = false;
		}
		public IEnumerator ExecuteKunoichiList()
		{
			//処理中に迷惑ボタンが連打されていたら無視する
			if (m_KunoichiList != null)
			{
				// A second start while a list already exists is dropped, leaving the running list
				// to clear the flag.
				yield break;
			}

			yield return null;
			GenericUI.ShowLoading(true);

			m_KunoichiList = new cPrefabControllerHomeUIKunoichiList(this.ParentScene, true);
			yield return cGameManager.StartCoroutine(m_KunoichiList.CreateAll_ForGenericMenu());
			GenericUI.ShowLoading(false);

			// リストの処理.
			yield return cGameManager.StartCoroutine(m_KunoichiList.Execute());
			// ok漏れのバグ修正対応
			if(m_KunoichiList.NextScene != string.Empty)
			{
				// An empty NextScene leaves any earlier scene choice in place.
				m_NextScene = m_KunoichiList.NextScene;
			}


			cGameServer gameServer = GameManager.ParamManager.GameServer;
			// 濃いのチェンジが押されていて、かつ、前回と同じ濃いのが選択された訳ではないならば通信する.
			cKunoichi kuno = m_KunoichiList.PressKunoichi();
			// The server is called only when a kunoichi was picked and differs from the current
			// one; the local player is updated first.
			bool changed = kuno!=null && kuno.ID != ParamManager.Player.Kunoichi.ID;
			if(changed == true)
			{
				ParamManager.Player.Kunoichi = kuno;
				yield return cGameManager.StartCoroutine( gameServer.setKunoichi(kuno.ID) );
			}

			//ホームメインならば
			if(m_IsHomemain == true)
			{
				//個別に非表示にする
				m_BlockerFade_SubMenuBack.Hide();
			}
			else
			{
				//グローバルならばごそっと非表示
				this.Hide(0.0f);
			}
			// The list is destroyed only after its hide animation ends, so it never vanishes
			// mid-animation.
			while(m_KunoichiList.IsPlayingHideAnimation == true)
			{
				yield return null;
			}

			m_KunoichiList.Destroy(true);
			m_KunoichiList = null;

			// ホームメインのけのいち表示を更新するのに必要
			cSceneControllerHomeMain homeScene = ParentScene.SceneManager.CurrentSceneController as cSceneControllerHomeMain;
			// The home scene redraws its kunoichi only if it is the current scene controller and
			// the information menu object exists on the UI_Over layer.
			GameObject information = cUtility.FindGameObject( eLayer.UI_Over, "UIInfomationMenu");
			if(homeScene != null && information != null)
			{
				yield return cGameManager.StartCoroutine( homeScene.UpdateKunoichiActor() );
			}
			
			m_KunoichiListExecution = false;
		}

		//スチーム版なら課金バナーが表示されたりするから、同じバナーだけど
		//役割ごとにHomeMainで分けることにした
		public IEnumerator ExecuteBuyMoney()
		{
			yield return null;
			GenericUI.ShowLoading(true);

			// The store is synced before asking for the money item; a null item skips the purchase
			// dialog.
			cMyPageStoreUtil store_util = new cMyPageStoreUtil();
			yield return cGameManager.StartCoroutine( store_util.Sync() );
			cShopItemData itemdata = store_util.getMoneyAddItem();
			GenericUI.ShowLoading(false);

			if( itemdata != null )
			{
				yield return cGameManager.StartCoroutine(
						cMyPageStoreDialog.Execute(ParentScene,itemdata,store_util,eLayer.Generic) );
			}

			// Only the two currency labels are redrawn, not the full header that UpdateParam sets.
			m_BuyMoneyOrGemExecution = false;
			var player = ParamManager.Player;
			cUtility.searchIndexAndSetupComponent<UILabel>( m_TopLeftIndexer, "MoneyA",
				(cmp) => { cmp.text = player.Money.ToString();}
			 );
			cUtility.searchIndexAndSetupComponent<UILabel>( m_TopLeftIndexer, "MoneyB",
				(cmp) => { cmp.text = player.Gem.ToString();}
			 );
		}

		public IEnumerator ExecuteBuyGem()
		{
			yield return null;

			cPrefabControllerCommonUIGemShop GemShop = new cPrefabControllerCommonUIGemShop(ParentScene);
			yield return cGameManager.StartCoroutine(GemShop.Run());

			// A gem purchase can change only the gem count, so only that label is redrawn.
			m_BuyMoneyOrGemExecution = false;
			var player = ParamManager.Player;
			cUtility.searchIndexAndSetupComponent<UILabel>(m_TopLeftIndexer, "MoneyB",
				(cmp) => { cmp.text = player.Gem.ToString(); }
			 );
		}

		public IEnumerator Create()
		{
			//================================
			cCampaignData data = ParamManager.ManagementData.getOpenCampaignData( eCampaignType.No021 );
			// With the No021 campaign open, its first parameter configures one shop button, and
			// the second is a duplicate of it; without it both stay null, which Update, Show and
			// OnDestroy check.
			if( data != null )
			{
				int no = data.getParam(0);
				m_ShinobiShopButton1 = new cPrefabControllerHomeMainUIShinobiShopButton(ParentScene);
				yield return cGameManager.StartCoroutine(m_ShinobiShopButton1.Create(no,eLayer.Generic));
				m_ShinobiShopButton2 = m_ShinobiShopButton1.Duplicate(eLayer.Generic);
			}


			m_UIStaminaGauge = new global::Samurai.App.Common.cPrefabControllerCommonUIStaminaGauge(this.ParentScene);
			yield return cGameManager.StartCoroutine( m_UIStaminaGauge.Create(true, false, eLayer.Generic) );

			cResourceManager resourceManager = ParentScene.ResourceManager;

			cAssetBundle handle	= resourceManager.Load( "UI/HomeMain/UIGenericMenu", false );
			// The asset bundle is polled once per frame until it finishes loading.
			while( handle.IsLoading == true )
			{
				yield return null;
			}

			//Create
			ResourceManager.InstantiatePrefabUI( handle.Object, this, eLayer.Generic, string.Empty );

			//release
			handle.Unload( false );

			// Reparenting must follow instantiation, because the shop roots are found by the
			// widget lookups in Awake.
			if( data != null )
			{
				m_ShinobiShopButton1.Object.transform.parent = m_ShinobiShopRoot1.transform;
				m_ShinobiShopButton2.Object.transform.parent = m_ShinobiShopRoot2.transform;

				m_ShinobiShopButton1.Object.transform.localPosition = m_ShinobiShopButton2.Object.transform.localPosition = Vector3.zero;
				m_ShinobiShopButton2.Object.transform.localScale = Vector3.one;
				m_ShinobiShopButton1.Show(0.0f);
				m_ShinobiShopButton2.Show(0.0f);
			}

			//==============================
			this.AddChildPrefabController(m_UIStaminaGauge);

			// The gauge is placed under the header's stamina parent at zero offset and unit scale,
			// so it takes its layout from that anchor.
			Transform t = m_UIStaminaGauge.Object.transform;

			t.parent = m_StaminaParent.transform;
			t.localPosition = Vector3.zero;
			t.localScale = Vector3.one;
		}

		public String GetNextSceneName()
		{
			// Never returns null; an empty string means no pending scene.
			if(m_NextScene != null)
			{
				return m_NextScene;
			}

			return string.Empty;
		}

		public bool PressKunoichiButton
		{
			get
			{
				// Reading the property consumes the press, so a second read in the same frame
				// returns false.
				bool p = m_PressKunoichiButton;
				m_PressKunoichiButton = false;
				return p;
			}
		}

		public void SetUpForHomeMain()
		{
			// The home layout drops the menu blocker and menu button, moves the shop buttons to
			// the home anchor and hides the bottom-left group.
			m_IsHomemain = true;

			CSTransform.SetSafeActive(m_BlockerButton.gameObject, false);
			CSTransform.SetSafeActive(m_Btn_MenuObj, false);

			//ショップボタンの表示を書き換え
			CSTransform.SetParentAndResetTransform(m_ShopButtons, m_ShopRoot_Home, true);

			CSTransform.SetSafeActive(m_LeftBottomObjects, false);

			setShortCutMode(false);

			UpdateGachaStatus();
		}
		public void SetUpForGlobalMenu()
		{
			// Reverses each change of SetUpForHomeMain and moves the shop buttons to the generic
			// anchor.
			m_IsHomemain = false;
			CSTransform.SetSafeActive(m_BlockerButton.gameObject, true);
			CSTransform.SetSafeActive(m_Btn_MenuObj, true);

			//ショップボタンの表示を書き換え
			CSTransform.SetParentAndResetTransform(m_ShopButtons, m_ShopRoot_Generic, true);

			CSTransform.SetSafeActive(m_LeftBottomObjects, true);

			setShortCutMode(false);

			UpdateGachaStatus();
		}

		public void SetUpForFacilityTopShortCut()
		{
			// Shortcut mode is switched on last because SetUpForGlobalMenu switches it off; the
			// town submenu is then open without its button being tapped.
			SetUpForGlobalMenu();

			SetEnableFacilities();

			m_TownMenuFade.Show();
			m_BlockerFade_SubMenuBack.Show();
			m_ShowSubMenuType = eShowSubMenuType.Facility;

			setShortCutMode(true);
		}
		public void SetUpForKunoichiSelectShortCut()
		{
			SetUpForGlobalMenu();
			// Marking a submenu as open keeps Update from closing the shortcut menu before the
			// list appears; the list later hides the whole menu, which resets this.
			m_ShowSubMenuType = eShowSubMenuType.Kunoichi;
			cGameManager.StartCoroutine(ExecuteKunoichiList());
			m_KunoichiListExecution = true;

			setShortCutMode(true);
		}

		/// <summary>
		/// In shortcut mode the main button row is hidden, leaving only the submenu on screen.
		/// </summary>
		void setShortCutMode(bool isShortCut)
		{
			m_isShortCutMode = isShortCut;
			if (isShortCut)
			{
				m_MainButtonsRoot.HideForce();
			}
			else
			{
				m_MainButtonsRoot.ShowForce();
			}
		}

		//サブメニューを閉じる
		public void HideGenericMenuSubMenu(bool bgIgnore = false)
		{
			// Dropping the callback here means an exchange callback cannot outlive the submenu it
			// was meant for.
			onExchangeCallback = null;
			m_QuestMenuFade.Hide();
			m_BattleMenuFade.Hide();
			m_SamuraiMenuFade.Hide();
			m_EquipMenuFade.Hide();
			m_TownMenuFade.Hide();
			m_ShowSubMenuType = eShowSubMenuType.None;

			// bgIgnore keeps the submenu backdrop visible, as the home screen kunoichi flow needs.
			if (!bgIgnore)
			{
				m_BlockerFade_SubMenuBack.Hide();
			}
		}
		//Kunoichi再度追加したら不具合でたので対策
		public void HideForceGenericMenuSubMenu()
		{
			// Same as HideGenericMenuSubMenu but with the forced variants and always including the
			// backdrop; Hide calls it.
			onExchangeCallback = null;
			m_QuestMenuFade.HideForce();
			m_BattleMenuFade.HideForce();
			m_SamuraiMenuFade.HideForce();
			m_EquipMenuFade.HideForce();
			m_TownMenuFade.HideForce();
			m_ShowSubMenuType = eShowSubMenuType.None;
			m_BlockerFade_SubMenuBack.HideForce();
		}

		public void SetEnableFacilities()
		{
			// Each facility opens when its open level is at most the player level, e.g. open level
			// 10 and player level 9 shows the lock, labels it with 10 and sets the button to
			// TapBuzzer.
			int lv = GameManager.ParamManager.Smith.OpenLevel;
			int plLevel = GameManager.ParamManager.Player.Level;

			bool isOpen = (lv <= plLevel);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("SmithLock"), !isOpen);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "SmithUnlockLv", (label) => { label.text = String.Format(Text.Get("FacilityUnlockLv"), lv); });
			m_ButtonList[(int)eButton.Smith].m_Controller.Mode = isOpen ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;

			lv = GameManager.ParamManager.Market.OpenLevel;
			isOpen = (lv <= plLevel);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("MarketLock"), !isOpen);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "MarketUnlockLv", (label) => { label.text = String.Format(Text.Get("FacilityUnlockLv"), lv); });
			m_ButtonList[(int)eButton.Market].m_Controller.Mode = isOpen ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;
			
			lv = GameManager.ParamManager.Store.OpenLevel;
			isOpen = (lv <= plLevel);
			CSTransform.SetSafeActive(m_Indexer.getGameObject("StoreLock"), !isOpen);
			cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "StoreUnlockLv", (label) => { label.text = String.Format(Text.Get("FacilityUnlockLv"), lv); });
			m_ButtonList[(int)eButton.Store].m_Controller.Mode = isOpen ? eBtnInputMode.Tap : eBtnInputMode.TapBuzzer;
		}

		//===================================================
		/// <summary>
		/// 破棄します。
		/// </summary>
		public override void OnDestroy()
		{
			// Releases the dialogs and shop buttons this controller created; an option dialog is
			// destroyed by ExecuteOption itself.
			if (m_Mission != null)
			{
				m_Mission.Destroy(true);
				m_Mission = null;
			}
			if (m_KunoichiList != null)
			{
				m_KunoichiList.Destroy(true);
				m_KunoichiList = null;
			}

			if (m_ShinobiShopButton1 != null && m_ShinobiShopButton2 != null)
			{
				m_ShinobiShopButton1.Destroy(true);
				m_ShinobiShopButton2.Destroy(true);
				m_ShinobiShopButton1 = m_ShinobiShopButton2 = null;
			}
		}

		public override void Show(float delay = 0.0f)
		{
			// Module and tower states are re-read on every Show, so releases since the last Show
			// take effect.
			checkModuleRelease();

			base.Show(delay);
			m_BlockerFade.Show();

			UpdatePresentCount();
			UpdateAcquisionCount();
			this.UpdateParam();

			//シノビショップは通常のホームにしか表示されない
			if (m_ShinobiShopButton1 != null)
			{
				// Only the first shop button is toggled by scene; it appears only on the plain
				// home screen.
				if (ParentScene.SceneManager.CurrentSceneName == "HomeMain")
				{
					m_ShinobiShopButton1.Show(0.0f);
				}
				else
				{
					m_ShinobiShopButton1.Hide(0.0f);
				}
			}
		}

		public override void Hide(float delay = 0.0f)
		{
			base.Hide(delay);
			m_BlockerFade.Hide();

			// Closing the menu also force-closes any submenu, which resets m_ShowSubMenuType to
			// None.
			HideForceGenericMenuSubMenu();
		}

		public void OnChangeSceneFromGenericMenu()
		{
			// Clears remembered scroll offsets and resets state kept by several scenes, so scenes
			// entered from the menu open fresh.
			GameManager.ParamManager.UIRemembrance.ClearScrollOffsetAll();
			cSceneControllerHomeUnitGrowthDetail.ResetGrowthDetailParam();
			cSceneControllerHomeSmith.ResetSmithParam();
			cSceneControllerHomeWeaponList.OnGenericMenuSceneChange();
			ParamManager.QuestEntryResult.Reset();
		}

		private void SetQuestBadgeCount()
		{
			// キャラクエストの未クリアステージの数を数える
			List<cQuestInfomation> charaQuests = GameManager.ParamManager.QuestTable.listCharaAll();
			// Counts distinct stories, not stages: three playable uncleared stages spread over two
			// stories give 2.
			int badgeCount
				= charaQuests
					.Where(x => x.checkPlayable(eQuestDifficulty.Normal, false, eKunoichi.None) == true && x.checkQuestClear() == false)
					.Select(x => x.Story)
					.Distinct()
					.Count();

			// 表示切替
			if (badgeCount <= 0)
			{
				CSTransform.SetSafeActive(m_CharaQuestBadge.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_CharaQuestBadge.gameObject, true);
				cUtility.searchIndexAndSetupComponent<UILabel>(
					m_Indexer, "CharaQuestBadgeCount",
					(label) => { label.text = badgeCount.ToString(); }
				);
				// Counts below 10 use badge02 and counts of 10 or more use badge03; the same rule
				// applies to the other badges.
				m_CharaQuestBadge.spriteName = (badgeCount < 10 ? "st_badge02" : "st_badge03");
				m_CharaQuestBadge.MakePixelPerfect();
			}
		}

		private void UpdatePresentCount()
		{
			// A count of 0 hides the badge.
			int presentCount = GameManager.ParamManager.Player.PresentCount;
			if (presentCount == 0)
			{
				CSTransform.SetSafeActive(m_PresentBadge.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_PresentBadge.gameObject, true);
				m_PresentCount.text = presentCount.ToString();
				m_PresentBadge.spriteName = (presentCount < 10 ? "st_badge02" : "st_badge03");
				m_PresentBadge.MakePixelPerfect();
			}
		}
		private void UpdateShopCampaign()
		{
			// The campaign marker is optional in the prefab, so a missing object is skipped.
			if(this.ShopCampaign == null)
			{
				return;
			}
			CSTransform.SetSafeActive(this.ShopCampaign, ParamManager.IsOpenGemBuyCampain());
		}

		private void UpdateAcquisionCount()
		{
			cMission mission = GameManager.ParamManager.Mission;
			// The badge shows the sum of claimable rewards over the daily, event and game
			// categories.
			int missionCount = mission.GetCanAcquisitionCount(eMissionCategory.Daily);
			missionCount += mission.GetCanAcquisitionCount(eMissionCategory.Event);
			missionCount += mission.GetCanAcquisitionCount(eMissionCategory.Game);

			if (missionCount == 0)
			{
				CSTransform.SetSafeActive(m_AcquisitionBadge.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_AcquisitionBadge.gameObject, true);
				m_AcquisitionBadge.spriteName = (missionCount < 10 ? "st_badge02" : "st_badge03");
				m_AcquisitionBadge.MakePixelPerfect();
				m_AcquisitionCount.text = missionCount.ToString();
			}
		}

		private void UpdateTowerStatus()
		{
			// Runs only while the battle submenu is open and a tower is known.
			if (m_ShowSubMenuType != eShowSubMenuType.Battle || m_TowerData == null)
			{
				return;
			}

			cTime now = ParamManager.GameServer.Time;
			// Limits redraws to one per change of the minute value.
			if (now.Minute == m_TowerUpdateMinute)
			{
				return;
			}
			m_TowerUpdateMinute = now.Minute;

			cTime end = m_TowerData.End;
			TimeSpan ss = end.Time - now.Time;
			// Once the end time is reached the button buzzes, the closed marker shows and the
			// tower is dropped, so later calls return early.
			if (ss.Ticks <= 0)
			{
				m_ButtonList[(int)eButton.Yomotu].m_Controller.Mode = eBtnInputMode.TapBuzzer;
				CSTransform.SetSafeActive(m_TowerClose, true);
				CSTransform.SetSafeActive(m_TowerOpen, false);
				m_TowerData = null;
			}
			else if (ss.Days >= 100)
			{
				CSTransform.SetSafeActive(m_TowerOpen, false);
			}
			else if (ss.Days > 0)
			{
				CSTransform.SetSafeActive(m_TowerOpen, true);
				m_TowerLeft.text = String.Format(Text.Get("TowerEntryLabel3"), ss.Days);
			}
			else if (ss.Hours > 0)
			{
				CSTransform.SetSafeActive(m_TowerOpen, true);
				m_TowerLeft.text = String.Format(Text.Get("TowerEntryLabel4"), ss.Hours);
			}
			else
			{
				// Under an hour the label shows minutes with a floor of 1, e.g. 30 seconds left
				// gives Minutes 0 and shows 1; 2 days 5 hours shows 2 through the days label.
				int minutes = ss.Minutes <= 0 ? 1 : ss.Minutes;
				CSTransform.SetSafeActive(m_TowerOpen, true);
				m_TowerLeft.text = String.Format(Text.Get("TowerEntryLabel5"), minutes);
			}
		}

		//ガチャが変わったときに呼ばれる
		public void UpdateGachaStatus()
		{
			// An image name switches to the event gacha button; a download starts only when the
			// shown sprite is missing or has another name.
			if (!string.IsNullOrEmpty(ParamManager.GetGachaButtonImage()))
			{
				if (m_ImgEventGacha.sprite2D == null || m_ImgEventGacha.sprite2D.name != ParamManager.GetGachaButtonImage())
				{
					CSTransform.SetSafeActive(m_NormalGacha, false);
					CSTransform.SetSafeActive(m_EventGacha, true);
					// The old sprite is cleared before the download, so a stale image is not shown
					// meanwhile.
					m_ImgEventGacha.sprite2D = null;
					cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(m_ImgEventGacha, ParamManager.GetGachaButtonImage(), false));
				}
			}
			else
			{
				CSTransform.SetSafeActive(m_NormalGacha, true);
				CSTransform.SetSafeActive(m_EventGacha, false);
			}

			if (!string.IsNullOrEmpty(ParamManager.GetGachaBalloonImage()))
			{
				if (m_ImgGachaBalloon.sprite2D == null || m_ImgGachaBalloon.sprite2D.name != ParamManager.GetGachaBalloonImage())
				{
					CSTransform.SetSafeActive(m_GachaBalloon, true);
					m_ImgGachaBalloon.sprite2D = null;
					cGameManager.StartCoroutine(cOfficialInfomation.DownLoadWebImage(m_ImgGachaBalloon, ParamManager.GetGachaBalloonImage(), false));
				}
			}
			else
			{
				// With no balloon image name the balloon is hidden.
				CSTransform.SetSafeActive(m_GachaBalloon, false);
			}

		}

		public bool KunoichiListIsPlayingHideAnimation()
		{
			// False when no list exists.
			return m_KunoichiList != null && m_KunoichiList.IsPlayingHideAnimation;
		}

		public void UpdateParam()
		{
			// Refreshes every header label, the experience gauge and the friend request badge from
			// the player data.
			cPlayer player = ParamManager.Player;

			cUtility.searchIndexAndSetupComponent<UILabel>(m_TopLeftIndexer, "Name", 
				(cmp) => { cmp.text = player.Name; }
			 );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_TopLeftIndexer, "Level", 
				(cmp) => { cmp.text = player.Level.ToString(); }
			 );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_TopLeftIndexer, "MoneyA", 
				(cmp) => { cmp.text = player.Money.ToString();}
			 );
			cUtility.searchIndexAndSetupComponent<UILabel>(m_TopLeftIndexer, "MoneyB", 
				(cmp) => { cmp.text = player.Gem.ToString();}
			 );

			cUtility.searchIndexAndSetupComponent<cMbUIParallelogramSprite>(m_TopLeftIndexer, "ExpGauge", 
				(cmp) => { cmp.power = player.ExpRatio; }
			 );

			// やや特殊
			int friendCount = player.FriendList.RequestedCount;

			// A count of 0 friend requests hides the badge.
			if (friendCount == 0)
			{
				CSTransform.SetSafeActive(m_FriendBadge.gameObject, false);
			}
			else
			{
				CSTransform.SetSafeActive(m_FriendBadge.gameObject, true);
				m_FriendBadge.spriteName = (friendCount < 10 ? "st_badge02" : "st_badge03");
				m_FriendBadge.MakePixelPerfect();
				m_FriendCount.text = friendCount.ToString();
			}
		}

		// クエストキャンペーンを適用する
		public void UpdateQuestCampaign()
		{
			// Bit 1 marks half AP cost and bit 2 marks raised intimacy, so a value of 3 means
			// both.
			int storyFlag = 0;		// ストーリーのキャンペーンフラグ (0:なし 1:AP回数半分 2:親密度上昇(小) 3:AP回数半分&親密度上昇(小))
			int charaFlag = 0;		// キャラクエのキャンペーンフラグ (0:なし 1:AP回数半分 2:親密度上昇(小) 3:AP回数半分&親密度上昇(小))

			// キャンペーンデータを取得
			cManagementData manage = cGameManager.GetInstance().ParamManager.ManagementData;

			// ---------------------------------
			// ストーリー/キャラクエストのキャンペーンを取得
			// ---------------------------------
			// 支援団_ストーリー/キャラクエスト PowerSavingExtra AP回数1/2消費
			cCampaignData[] psExCampaign = manage.getOpenCampaignDataAll(eCampaignType.No023);
			// Only campaigns whose second parameter is the scenario or chara genre set a bit;
			// other genres and null entries are skipped.
			foreach(cCampaignData psExData in psExCampaign)
			{
				if(psExData == null){
					continue;
				}

				eQuestGenre psExGenre = (eQuestGenre)psExData.getParam(1);

				// クエストジャンルがストーリーならstoryFlagに || 演算で適用し、クエストジャンルがキャラクエならcharaFlagにフラグ適用
				if(psExGenre == eQuestGenre.Scenario)
				{
					storyFlag |= 1;		// 0b0001
				}
				else if(psExGenre == eQuestGenre.Chara)
				{
					charaFlag |= 1;		// 0b0001
				}
			}

			// 支援団_ストーリー/キャラクエスト Intimacy 親密度上昇
			cCampaignData[] intiExCampaign = manage.getOpenCampaignDataAll(eCampaignType.No024);
			foreach(cCampaignData intiExData in intiExCampaign)
			{
				if(intiExData == null){
					continue;
				}

				eQuestGenre intiExGenre = (eQuestGenre)intiExData.getParam(1);

				// クエストジャンルがストーリーならstoryFlagに || 演算で適用し、クエストジャンルがキャラクエならcharaFlagにフラグ適用
				if(intiExGenre == eQuestGenre.Scenario)
				{
					// For example, one No023 and one No024 campaign for Scenario give storyFlag 1
					// | 2 = 3.
					storyFlag |= (1 << 1);		// 0b0010
				}
				else if(intiExGenre == eQuestGenre.Chara)
				{
					charaFlag |= (1 << 1);		// 0b0010
				}
			}
			// ---------------------------------

			// ストアリー/キャラクエストのキャンペーンフラグを表示する
			Action<UISprite, int> applyCampaignFlag = (component, flag) => {
				// Maps each flag value to an icon name; 0 or any value outside 1 to 3 gives an
				// empty name and hides the icon.
				string spriteName = ((Func<int, string>)((fl) => {
					switch(fl)
					{
						case 1:
							return "ic_campaign_ap";		// AP回数半分
						case 2:
							return "ic_campaign_intimacy";	// 親密度上昇
						case 3:
							return "ic_campaign_ap_intimacy";	// AP回数半分&親密度上昇
					}
					return string.Empty;
				}))(flag);

				if(!string.IsNullOrEmpty(spriteName))
				{
					component.spriteName = spriteName;
					CSTransform.SetSafeActive(component.cachedGameObject, true);
					component.MakePixelPerfect();
				}
				else
				{
					CSTransform.SetSafeActive(component.cachedGameObject, false);
				}
			};
			// Applies the story and chara flags to their own icons separately.
			applyCampaignFlag(m_QuestCampaign_Story, storyFlag);
			applyCampaignFlag(m_QuestCampaign_Chara, charaFlag);
		}

	}

}
