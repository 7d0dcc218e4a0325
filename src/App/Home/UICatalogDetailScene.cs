/*
 * Builds the parts of a catalog detail screen: element selector buttons, a weapon stat panel, a
 * weapon or enemy profile panel, and a character status panel with skill and command popups. Each
 * controller's Create coroutine loads an asset bundle, waits for it, instantiates the prefab onto
 * a UI layer with itself as controller, unloads the bundle, then fills widgets that Awake looked
 * up by name through the object's cMbUIControlIndexer. Start only marks initialization finished.
 * The status panel defers filling its widgets: SetSamurai raises a flag, Update applies it once,
 * then each frame reads button states to open or close its two popups.
 */
namespace Samurai.App.Home
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	/// <summary>
	/// One selectable button per variation, showing an element icon, a selection marker and an
	/// optional grayed state.
	/// </summary>
	public class cPrefabControllerHomeUICatalogDetailElementSelector : aPrefabController
	{
		private int m_Page;

		private Samurai.UI.cMbUIControlButton m_Btn;

		private GameObject m_Select;

		private UISprite m_Icon;

		private bool m_Press;

		private bool m_IsSelect;

		/// <summary>
		/// Starts true and is cleared only by SetGray(true); IsPress checks it, so a grayed button
		/// never reports a press.
		/// </summary>
		private bool m_IsActive = true;

		public cPrefabControllerHomeUICatalogDetailElementSelector(aSceneController parentScene) : base(parentScene)
		{
		}

		override public void Awake()
		{
			// Create calls setElementIcon right after instantiating, which relies on m_Icon having
			// been found here.
			this.initObj();
			ShowInit();
		}

		void initObj()
		{
			Samurai.UI.cMbUIControlIndexer controller = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			this.m_Btn = controller.getComponent<Samurai.UI.cMbUIControlButton>("Btn");
			this.m_Icon = controller.getComponent<UISprite>("Icon");
			this.m_Select = controller.getGameObject("Select");
		}

		public void Create(cAssetBundle ab, App.Common.eElement element, bool active)
		{
			// With no bundle nothing is instantiated and the icon and active state are left
			// untouched.
			if (ab == null) return;
			
			this.ParentScene.ResourceManager.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over, string.Empty);
			setElementIcon(element);
			// CreateVariation passes the list's IsOpen result here, so locked variations start
			// inactive.
			SetSafeActive(active);
		}

		/// <summary>
		/// The caller sizes items; slot i is filled from variation i of list, so list must hold at
		/// least items.Length entries. One bundle load serves every instantiation and is unloaded
		/// only after the loop.
		/// </summary>
		public static IEnumerator CreateVariation(aSceneController parent
			, Common.Detail.eDetailMode mode
			, cPrefabControllerHomeUICatalogDetailElementSelector[] items
			, Samurai.App.Home.Catalog.cCatalogVariationList list
		)
		{
			cResourceManager rm = parent.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UICatalogDetailElementSelector" );
			while( ab.IsLoading ) yield return null;

			for (int i = 0; i < items.Length; ++i)
			{
				items[i] = new cPrefabControllerHomeUICatalogDetailElementSelector(parent);
				// Each slot gets a fresh controller whose icon comes from the variation's
				// cEnemyData element.
				items[i].Create(ab, list.get<Samurai.App.Common.cEnemyData>(i).Element, list.IsOpen(i));
			}

			ab.Unload();
		}
		
		override public void OnDestroy()
		{
		}

		void setElementIcon(App.Common.eElement el)
		{
			// An element with no case falls to default and keeps whatever sprite the prefab
			// already had.
			switch (el)
			{
				default: break;
				case App.Common.eElement.Fire:
					m_Icon.spriteName = "ck_pb_fire001";
					break;
				case App.Common.eElement.Light:
					m_Icon.spriteName = "ck_pb_light001";
					break;
				case App.Common.eElement.Dark:
					m_Icon.spriteName = "ck_pb_dark001";
					break;
				case App.Common.eElement.Thunder:
					m_Icon.spriteName = "ck_pb_thunder001";
					break;
				case App.Common.eElement.Wind:
					m_Icon.spriteName = "ck_pb_wind001";
					break;
				case App.Common.eElement.Water:
					m_Icon.spriteName = "ck_pb_water001";
					break;
				case App.Common.eElement.None:
					m_Icon.spriteName = "c_pb_unknown";
					break;
			}

			// Resizes the widget to the new sprite's native size, since the icons need not share
			// dimensions.
			m_Icon.MakePixelPerfect();
		}

		public void SetSelect(bool active)
		{
			CSTransform.SetSafeActive(this.m_Select, active);
		}

		/// <summary>
		/// True only on a frame when the button reports Release and SetGray has not grayed it.
		/// </summary>
		public bool IsPress { get { return this.m_IsActive && this.m_Btn.State == eBtnState.Release; } }

		/// <summary>
		/// Grayed buttons switch to TapBuzzer mode rather than being disabled, while IsPress stays
		/// false for them.
		/// </summary>
		public void SetGray(bool gray)
		{
			this.m_IsActive = !gray;
			if(gray){
				this.m_Btn.Mode = eBtnInputMode.TapBuzzer;
			} else {
				this.m_Btn.Mode = eBtnInputMode.Enable;
			} 
		}
			
		public override void Start( )
		{
			InitializeEnd();
		}

		public override void Update( )
		{
			// Update does nothing past these guards.
			if(!this.IsInitialize) return;
			if(this.IsPlaying) return;
		}
	}
	
	/// <summary>
	/// Panel listing one weapon's name, attack values, rarity, type, skill and up to eight non-zero
	/// extra stats.
	/// </summary>
	public class cPrefabControllerHomeUICatalogDetailKunoichiWeapon : aPrefabController
	{
		private List<Samurai.App.Common.cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem> m_InfoItems 
			= new List<Samurai.App.Common.cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem>();

		/// <summary>
		/// Number of stat rows, found as StatusInfo1 to StatusInfo8.
		/// </summary>
		private readonly int InfoCount = 8;
		private const int WeaponStarMax = 7;

		private global::Samurai.UI.cMbUIControlIndexer	m_Indexer;
		private Samurai.App.Common.cWeapon m_Weapon;
		private Samurai.App.UICommon.cMbUICommonRarity m_Rarity;
		private UILabel m_Lv;
		private UILabel m_WeaponName;
		private UILabel m_Atk;
		private UILabel m_Matk;
		private UILabel m_SkillName;
		private UISprite m_Gauge;
		private GameObject m_SkillDrilling;

		public cPrefabControllerHomeUICatalogDetailKunoichiWeapon(aSceneController parentScene) : base(parentScene)
		{
		}

		/// <summary>
		/// SetWeapon runs only after instantiation, because it writes into widgets that Awake found
		/// on the new object.
		/// </summary>
		public IEnumerator Create( Samurai.App.Common.cWeapon weapon )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UICatalogKunoichiWeaponDetail" );
			while( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload();

			SetWeapon( weapon );
		}

		override public void Awake()
		{
			m_Indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Rarity = m_Indexer.getComponent<Samurai.App.UICommon.cMbUICommonRarity>("Rarity");
			m_Lv = m_Indexer.getComponent<UILabel>("Lv");
			m_Atk = m_Indexer.getComponent<UILabel>("Atk");
			m_Matk = m_Indexer.getComponent<UILabel>("Matk");
			m_WeaponName = m_Indexer.getComponent<UILabel>("WeaponName");
			m_SkillName = m_Indexer.getComponent<UILabel>("SkillName");
			m_SkillDrilling = m_Indexer.getGameObject("SkillDrilling");
			// Names are 1-based, and m_InfoItems keeps them in display order, which SetWeapon
			// fills by index.
			for (int i = 1; i <= InfoCount; i++)
			{
				m_InfoItems.Add( m_Indexer.getComponent<Samurai.App.Common.cMbPrefabControllerCommonUIKunoichiEquipDialogInfoItem>("StatusInfo" + i) );
			}
			m_SkillName 		= m_Indexer.getComponent<UILabel>( "SkillName" );
			m_Gauge				= m_Indexer.getComponent<UISprite>( "Gauge" );
			
			ShowInit();
		}
		
		public override void Start( )
		{
			InitializeEnd();
		}

		public override void Update( )
		{
			if(!this.IsInitialize) return;
			if(this.IsPlaying) return;
		}

		public void SetWeapon( Samurai.App.Common.cWeapon weapon )
		{
			m_Weapon = weapon;
			m_WeaponName.text = weapon.Data.Name;
			// The format key follows the sign of the value: 50 picks the plus-percent text, -20
			// the minus one, 0 the plain status text; the value fills {0}.
			m_Atk.text = string.Format( Text.Get(GetPercentLocalizationKey(weapon.Atk_Permil)), weapon.Atk_Permil.ToString() );
			m_Matk.text = string.Format( Text.Get(GetPercentLocalizationKey(weapon.MAtk_Permil)), weapon.MAtk_Permil.ToString() );
			
			m_Lv.text = "1";

			//Chipをつけていないとき非表示.
			CSTransform.SetSafeActive(m_Gauge.gameObject, false);
			//スキル強化をつけていないとき非表示.
			CSTransform.SetSafeActive(m_SkillDrilling, false);

			// Twelve candidate stats in a fixed display order.
			List<Samurai.App.Common.KunoichiEquipStatusInfo> statusList = new List<Samurai.App.Common.KunoichiEquipStatusInfo>();
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusPSAtk" ) , Value = weapon.Sp_Atk_Permil });
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusHP" ) , Value = weapon.HP_Permil });
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusCP" ) , Value = weapon.MP_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusDef" ) , Value = weapon.Def_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusPSDef" ) , Value = weapon.Sp_Def_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusMSAtk" ) , Value = weapon.Sp_MAtk_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusMDef" ) , Value = weapon.MDef_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusMSDef" ) , Value = weapon.Sp_MDef_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusAgi" ) , Value = weapon.Agi_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusLuk" ) , Value = weapon.Luck_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusFaith" ) , Value = weapon.Faith_Permil});
			statusList.Add( new Common.KunoichiEquipStatusInfo(){ Name = Text.Get( "HomeCommonStatusHeal" ) , Value = weapon.Care_Permil});

			// Zero stats are dropped and the rest keep their order; if only HP and Luck are
			// non-zero they fill rows 0 and 1.
			statusList = statusList.Where( x => x.Value != 0 ).ToList();
			// Rows past the remaining stats get null, which SetLabel receives as empty; with more
			// than eight non-zero stats only the first eight appear.
			Enumerable.Range( 0, m_InfoItems.Count ).ForEach( i =>
			{
				m_InfoItems[i].SetLabel( statusList.Count > i ? statusList[i] : null );
			});

			//レア度
			m_Rarity.SetRarity(weapon.Rare, weapon.getRareMax());

			// The callbacks read m_Weapon, which was stored at the top of this method, so that
			// assignment must stay first.
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "WeaponTypeIcon",
				delegate( UISprite sprite )
				{
					sprite.spriteName = Samurai.App.Common.Utility.getWeaponTypeIconName( m_Weapon.Type );
				}
			);

			//スキルエフェクト.
			m_SkillName.text = Samurai.App.Common.Utility.getWeaponEffectText( m_Weapon.Effect );
			
			cUtility.searchIndexAndSetupComponent<UISprite>( m_Indexer, "SkillEffectIcon",
				delegate( UISprite icon )
				{
					icon.spriteName = Samurai.App.Common.cPrefabControllerCommonSamuraiThumb.getWeaponEffect( m_Weapon.Effect );
				}
			);
		}

		/// <summary>
		/// Maps a positive, negative or zero value to one of three localization keys.
		/// </summary>
		private string GetPercentLocalizationKey(float value)
		{
			if ( value > 0f )
			{
				return "CommonKunoichiDetailPlusPercent";
			}
			else if ( value < 0f )
			{
				return "CommonKunoichiDetailMinusPercent";
			}
			return "CommonKunoichiStatus";
		}
	}

	/// <summary>
	/// Profile panel that shows either a weapon's flavor text or an enemy's name, description,
	/// weapon type and element, depending on which Create overload is used.
	/// </summary>
	public class cPrefabControllerHomeUICatalogDetailProfile : aPrefabController
	{
		cEnemy m_Enemy;
		Samurai.App.Common.cWeapon m_Weapon;
		private UILabel m_Name;

		private UILabel m_Info;
		private UISprite m_Element;
		private UISprite m_WeaponType;

		public cPrefabControllerHomeUICatalogDetailProfile(aSceneController parentScene) : base(parentScene)
		{
		}
			
		/// <summary>
		/// The weapon variant uses its own prefab and moves DetailObj under DirCatalog with its
		/// transform reset before filling text.
		/// </summary>
		public IEnumerator Create( Samurai.App.Common.cWeapon weap )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UIWeaponDetailProfile" );
			while( ab.IsLoading ) yield return null;

			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload();

			var indexer = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>( );
			var detailObj = indexer.getGameObject( "DetailObj" );
			CSTransform.SetParentAndResetTransform( detailObj, indexer.getGameObject( "DirCatalog" ) );

			SetWeapon( weap );
		}
		
		/// <summary>
		/// The enemy variant loads a different prefab and fills all four widgets through SetEnemy.
		/// </summary>
		public IEnumerator Create( cEnemy enemy )
		{
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( "UI/Home/UICatalogDetailEnemyProfile" );
			while( ab.IsLoading ) yield return null;
			rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over );
			ab.Unload();
			SetEnemy(enemy);
		}

		public void SetWeapon( Samurai.App.Common.cWeapon weapon )
		{
			// Only the info label is set for weapons; name and icons stay as the prefab has them.
			m_Info.text = weapon.Data.Flavor;//自己紹介文
		}

		public void SetEnemy( cEnemy enemy )
		{
			int enemyID = ((int)enemy.ID);
			m_Name.text = enemy.Name;//敵名前
			// The ID is zero-padded to four digits, so ID 12 reads key
			// EnemyProfileExplanation0012.
			m_Info.text = Text.Get(string.Format("EnemyProfileExplanation{0:0000}", enemyID));//自己紹介文
			m_WeaponType.spriteName = Samurai.App.Common.Utility.getWeaponTypeIconName( enemy.WeaponType );
			m_Element.spriteName = Samurai.App.Common.Utility.getElementIconName( enemy.Element );
		}


		/// <summary>
		/// Finds the four widgets used by SetWeapon and SetEnemy.
		/// </summary>
		override public void Awake()
		{
			Samurai.UI.cMbUIControlIndexer controller = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_Info = controller.getComponent<UILabel>("IntroInfo");
			m_Name 				= controller.getComponent<UILabel>( "Name" );
			m_WeaponType 		= controller.getComponent<UISprite>( "WeaponType" );
			m_Element 		 	= controller.getComponent<UISprite>( "Element" );
			
			ShowInit();
		}
		
		public override void Start( )
		{
			InitializeEnd();
		}

		public override void Update( )
		{
			if(!this.IsInitialize) return;
			if(this.IsPlaying) return;
		}
	}


	/// <summary>
	/// 図鑑詳細画面の武将ステータス
	/// </summary>
	public class cPrefabControllerHomeUICatalogDetailSamuraiStatus : aPrefabController
	{
		/// <summary>
		/// The character has ComMax command slots; SetActionCommand reads slots 2 to 6, which is
		/// five entries and matches the ComUIMax icons.
		/// </summary>
		const int ComMax = 7;
		const int ComUIMax = 5;
		const int SkillMax = 3;           //表記する最大武将スキル数

		const int SKlPopUpPos_X = 25;     //スキルポップアップ位置X
		const int SKlPopUpPos_Y = 78;     //スキルポップアップ位置Y

		/// <summary>
		/// Per skill button; detail_index is -1 while the slot has no skill, and checkButton
		/// ignores such slots.
		/// </summary>
		private struct sCommand
		{
			public GameObject Object;
			public GameObject Icon;
			public Samurai.UI.cMbUIControlButton Button;
			public int detail_index;
			public Samurai.App.Common.cSamuraiCommand command;
		}

		private sCommand[] m_Skill;             //スキルボタン
		private GameObject[] m_ComBase = new GameObject[2];
		private Samurai.App.Common.cPrefabControllerCommonUICommandSkillButton[] m_CommandIcon = new App.Common.cPrefabControllerCommonUICommandSkillButton[ComUIMax];
		private Samurai.App.Common.cPrefabControllerCommonUISkillIcon[] m_SkillIcon = new App.Common.cPrefabControllerCommonUISkillIcon[SkillMax];


		private cGameParamManager m_PM;
		private Samurai.App.Common.cSamurai m_Samurai;

		/// <summary>
		/// Both indices are reset to -1 at the start of every checkButton, so they only hold a
		/// value for the frame a press is seen.
		/// </summary>
		private int m_CommandIndex;			//選ばれたコマンドアイコンのインデックス
		private int m_SkillIndex;			//選ばれた Skill アイコンのインデックス

		private UILabel m_LSName;		//リーダースキル
		private UILabel m_LSInfo;

		private UILabel m_Level;		//レベル
		private UILabel m_Rank;			//ランク
		private UILabel m_Grade;		//グレード
		private UILabel m_Cost;

		private UILabel m_Name;			//名前
		private UISprite m_Element;		//属性
		private UISprite m_Weapon;		//武器 
		private Samurai.App.UICommon.cMbUICommonRarity m_Rarity;	//レアリティ

		public UIDragScrollView m_Drag;			//ドラッガ

		private cPrefabControllerHomeUIUnitCommandDetailPopup m_ComPopup;	//コマンドアイコン用ポップアップ
		private cPrefabControllerHomeUIUnitSkillDetailPopup m_SSPopup;	//スキルアイコン用ポップアップ
		/// <summary>
		/// Number of non-empty skill slots found by the last Apply.
		/// </summary>
		private int m_SSCount;
		private cTapChecker m_TapChecker;
		/// <summary>
		/// Raised by a tap while a popup is open; popups are closed on the following UpdatePopUp
		/// pass.
		/// </summary>
		private bool m_CloseRequest;

		private GameObject	m_TypeIconParent;
		private Samurai.App.Common.cPrefabControllerCommonUISamuraiTypeIcon	m_TypeIcon;
		private App.Common.cSamuraiCommand[] m_SamuraiCommand;
		
		Samurai.App.UICommon.cMbUICommonSamuraiCommandList m_mbCommandList;

		/// <summary>
		/// Set by SetSamurai and consumed by Update, so widgets are filled once, after Create has
		/// built everything.
		/// </summary>
		private bool m_Apply;

		/// <summary>
		/// Arrays are allocated here so that Awake can fill m_Skill and Create can fill the icon
		/// arrays.
		/// </summary>
		public cPrefabControllerHomeUICatalogDetailSamuraiStatus(aSceneController parentScene) : base(parentScene)
		{
			m_SamuraiCommand = new App.Common.cSamuraiCommand[ComUIMax];	
			m_Skill = new sCommand[SkillMax];
			m_TapChecker = new cTapChecker();
		}

		public bool IsCommandIconLoading { get { return m_mbCommandList.IsLoading; } }

		override public void Awake()
		{
			m_PM = cGameManager.GetInstance().ParamManager;
			Samurai.UI.cMbUIControlIndexer controller = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
			m_LSName	= controller.getComponent<UILabel>( "LSkillName" );
			m_LSInfo	= controller.getComponent<UILabel>( "LSkillInfo" );

			// Finds Skill1 to Skill3 with their icon anchors; detail_index starts at -1 so no
			// skill button reacts until Apply assigns one.
			for (int i = 0; i < m_Skill.Length; i++)
			{
				m_Skill[i].Object = controller.getGameObject( "Skill" + (i+1) );
				m_Skill[i].Button = m_Skill[i].Object.GetComponent<Samurai.UI.cMbUIControlButton>();
				m_Skill[i].Icon = controller.getGameObject("Skill" + (i+1) + "_IconAnchor");
				m_Skill[i].command = null;
				m_Skill[i].detail_index = -1;
			}

			m_ComBase[0] = controller.getGameObject("ComBase4");
			m_ComBase[1] = controller.getGameObject("ComBase5");

			m_Level		= controller.getComponent<UILabel>( "Level" );
			m_Rank		= controller.getComponent<UILabel>( "Rank" );
			m_Grade		= controller.getComponent<UILabel>( "Grade" );
			m_Cost		= controller.getComponent<UILabel>( "Cost" );

			m_Drag		= controller.getComponent<UIDragScrollView>( "Window" );
			m_Element = controller.getComponent<UISprite>( "Element" );
			m_Weapon = controller.getComponent<UISprite>( "Weapon" );
			m_Name		= controller.getComponent<UILabel>( "Name" );
			m_Rarity 	= controller.getComponent<Samurai.App.UICommon.cMbUICommonRarity>( "Rarity" );

			m_mbCommandList = controller.getComponent<App.UICommon.cMbUICommonSamuraiCommandList>("mbCommandList");
			
			m_TypeIconParent = controller.getGameObject("TypeIconParent");

			ShowInit();
		}
		
		public override void Start( )
		{
			InitializeEnd();
		}

		public override void Update( )
		{
			if (!this.IsInitialize) return;
			if (this.IsPlaying) return;
			// While hidden no data is applied and no popup logic runs.
			if( IsHide ) return;
			
			if( m_Apply )
			{
				// Apply runs before checkButton so that detail_index values are current when
				// buttons are read.
				Apply();
			}
			checkButton();
			UpdatePopUp();
		}

		/// <summary>
		/// Command icons are checked first, so when a command and a skill press land in the same
		/// frame only the command is handled; the first match in each loop wins.
		/// </summary>
		private void checkButton()
		{
			m_CommandIndex = m_SkillIndex = (-1);
			//コマンドボタンが押されている.
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				//コマンドアイコンの処理
				if ( m_CommandIcon[i].Press && m_CommandIcon[i].DetailIndex != -1 )
				{//コマンドSEの再生はPushされたときUpdate 抜ける
					m_CommandIndex = i;
					return;
				}
			}
			//スキルボタンが押されている.
			for (int i = 0; i < m_Skill.Length; i++)
			{
				//スキルアイコンの処理
				if( m_Skill[i].Button.State == eBtnState.Release && m_Skill[i].detail_index != -1)
				{
					m_SkillIndex = i;
					Debug.Log("Press Skill");
					return;
				}
			}
		}
		
		/// <summary>
		/// Handles a command press, else a skill press, else tap-to-close while a popup is shown.
		/// Both press branches clear the close request and the tap checker, so the tap that opened
		/// a popup cannot close it.
		/// </summary>
		private void UpdatePopUp()
		{
			if (m_CommandIndex >= 0)
			{//コマンドアイテム選択中（リリース時）
				// When the command popup can open, the skill popup is closed so only one shows;
				// otherwise the command popup itself is closed.
				if(m_ComPopup.checkEnableOpen(m_CommandIndex))
				{
					if (m_SSPopup.IsShow)
					{//スキル情報ポップアップを表示していたら閉じる処理
						m_SSPopup.Close();
						Debug.Log("Close Skill 1");
					}
				}
				else
				{
					m_ComPopup.Close();
				}
				m_CloseRequest = false;
				m_TapChecker.Clear();
				m_CommandIndex = -1;
			}
			else if (m_SkillIndex >= 0)
			{//スキルアイテム選択中（リリース時）
				if (m_SSPopup.checkEnableOpen(m_SkillIndex))
				{
					if (m_ComPopup.IsShow)
					{//コマンド情報ポップアップを表示していたら閉じる処理
						m_ComPopup.Close();
					}
					// The skill popup gets the data for the pressed slot's skill ID, looked up
					// through the parameter manager.
					m_SSPopup.SetSkill(m_PM.getSamuraiSkillData(m_Samurai.getSamuraiSkill(m_SkillIndex)), m_SkillIndex, true);
					m_TapChecker.Clear();
					Debug.Log("Open Skill");
				}
				else
				{
					m_SSPopup.Close();
					Debug.Log("Close Skill 2");
				}
				m_CloseRequest = false;
				m_TapChecker.Clear();
				m_SkillIndex = -1;
			}
			else if (m_ComPopup.IsShow || m_SSPopup.IsShow)
			{//コマンドactionボタンまたはポップアップ中

				// A tap first only raises m_CloseRequest; the next pass closes whatever popup is
				// showing, unless a button press in between has cleared the request.
				m_TapChecker.Update();
				if (m_CloseRequest)
				{
					if(m_ComPopup.IsShow)
					{
						m_ComPopup.Close();
					}
					if(m_SSPopup.IsShow){
						m_SSPopup.Close();
						Debug.Log("Close Skill 3");
					}
					m_CloseRequest = false;
				}
				else if (m_TapChecker.Tap)
				{
					m_CloseRequest = true;
				}
			}
		}
		
		/// <summary>
		/// ReleaseObject destroys popups left from an earlier Create, and SetSamurai only flags the
		/// data for Update. Both binders keep their bundles loaded while the pieces below are built
		/// and are released after the panel prefab is instantiated.
		/// </summary>
		public IEnumerator Create( Samurai.App.Common.cSamurai sam )
		{
			ReleaseObject();
			SetSamurai( sam );

			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab =  null;
			cAssetBundleBinder commonBinder = ResourceManager.LoadBinder("UI/Common", new string[] { "UISkillIcon", "UIHexIcon", "UICommandSkillButton" });
			while (commonBinder.IsLoading) yield return null;
			cAssetBundleBinder homeBinder = ResourceManager.LoadBinder("UI/Home", new string[] { "UIUnitCommandDetailPopup", "UIUnitSkillDetailPopup", "UICatalogDetailSamuraiStatus" });
			while (homeBinder.IsLoading) yield return null;

			//コマンド
			m_ComPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(ParentScene);
			// Both popups are created before this panel's own prefab and are reparented under it
			// further down.
			yield return cGameManager.StartCoroutine(m_ComPopup.Create(eLayer.UI_Over));

			//スキル
			m_SSPopup = new cPrefabControllerHomeUIUnitSkillDetailPopup (ParentScene);
			yield return cGameManager.StartCoroutine (m_SSPopup.Create (eLayer.UI_Over));


			//スキルアイコン.
			ab = rm.Load("UI/Common/UISkillIcon");
			while (ab.IsLoading) yield return null;
			
			for (int i = 0; i < m_SkillIcon.Length; ++i)
			{
				m_SkillIcon[i] = new App.Common.cPrefabControllerCommonUISkillIcon(ParentScene);
				// Each skill icon is instantiated on the UI layer and later moved under its
				// button's anchor by SetSkillIconPos.
				rm.InstantiatePrefabUI(ab.Object, m_SkillIcon[i], eLayer.UI);
			}
			
			ab.Unload();//スキルアイコン.
			
			//コマンドアイコン.
			yield return cGameManager.StartCoroutine(
				Samurai.App.Common.cPrefabControllerCommonUICommandSkillButton.createArray(
					ParentScene,
					m_CommandIcon,
					true,
					-1f
				)
			);

			// The panel prefab is instantiated after the icons exist, and SetSkillIconPos needs
			// the m_Skill anchors that Awake finds on it.
			ab = rm.Load("UI/Home/UICatalogDetailSamuraiStatus");
			while (ab.IsLoading) yield return null;

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);

			ab.Unload();
			homeBinder.Release();
			commonBinder.Release();

			// The command popup sits at the panel origin and the skill popup at offset (25, 78)
			// relative to the panel.
			m_ComPopup.Object.transform.parent = this.Object.transform;
			m_ComPopup.Object.transform.localPosition = Vector3.zero;//CommandPopupの親からみた位置
			m_SSPopup.Object.transform.parent = this.Object.transform;
			m_SSPopup.Object.transform.localPosition = new Vector3(SKlPopUpPos_X, SKlPopUpPos_Y);//SkillPopupの親からみた位置

			//スキルアイコンの座標.
			for (int i = 0; i < m_SkillIcon.Length; ++i)
			{
				SetSkillIconPos(i);
			}

			m_TypeIcon = new App.Common.cPrefabControllerCommonUISamuraiTypeIcon(ParentScene);
			// The type icon is built under TypeIconParent; Apply later sets and shows it.
			yield return cGameManager.StartCoroutine(m_TypeIcon.Create(m_TypeIconParent));
			
			yield return null;
		}

		/// <summary>
		/// Parents the icon to its button's anchor at the local origin and draws it five depth
		/// units above the button's widget, so depth 10 gives 15; it is then registered as a child
		/// controller.
		/// </summary>
		private void SetSkillIconPos(int i)
		{
			m_SkillIcon[i].setRootObject(m_Skill[i].Icon);
			m_SkillIcon[i].Object.transform.localPosition = Vector3.zero;
			m_SkillIcon[i].SetDepth(
				m_Skill[i].Object.GetComponent<UIWidget>().depth + 5
			);
			this.AddChildPrefabController(m_SkillIcon[i]);
		}
		
		/// <summary>
		/// Nulling the fields after Destroy lets a second call, from Create or OnDestroy, skip
		/// popups already destroyed.
		/// </summary>
		private void ReleaseObject()
		{
			if (m_ComPopup != null)
			{
				m_ComPopup.Destroy();
				m_ComPopup = null;
			}

			if (m_SSPopup != null)
			{
				m_SSPopup.Destroy();
				m_SSPopup = null;
			}
		}
		
		override public void OnDestroy()
		{
			// Command icons are destroyed here individually; null slots are skipped.
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				if(m_CommandIcon[i] != null)
				{
					m_CommandIcon[i].Destroy();
				}
			}
			ReleaseObject();
		}

		public void SetSamurai(Samurai.App.Common.cSamurai sam)
		{
			m_Samurai = sam;
			m_Apply = true;
		}

		/// <summary>
		/// The flag is cleared before the null check, so a null character is not retried on every
		/// frame.
		/// </summary>
		private void Apply()
		{
			if( !m_Apply ) return;
			m_Apply = false;
			
			if (m_Samurai == null) return;

			// Labels are cleared first, so a leader skill with no data entry leaves them blank.
			m_LSName.text 	= null;
			m_LSInfo.text 	= null;
			App.Common.eLeaderSkill ls = m_Samurai.getLeaderSkill();
			if ( ls != App.Common.eLeaderSkill.Empty)
			{
				var ls_data = m_PM.getLeaderSkillData(ls);
				if(ls_data != null)
				{
					m_LSName.text 	= string.Format( Text.Get( "CommonSamuraiLeaderSkillFormat" ), ls_data.Name );
					m_LSInfo.text 	= ls_data.Flavor;
				}
			}
			else
			{
				//リーダースキルなしの場合
				m_LSName.text 	= Text.Get( "CommonSamuraiLeaderSkillFormatNone" );
				m_LSInfo.text 	= string.Empty;
			}

			//武将スキル
			m_SSCount = 0;
			// An empty slot hides its button; a filled slot shows it, sets its icon and gets
			// detail_index i, which makes checkButton respond to it.
			for (int i = 0; i < m_SkillIcon.Length; ++i)
			{
				var sid = m_Samurai.getSamuraiSkill(i);
				var skill = m_PM.getSamuraiSkillData(sid);
				
				if(sid == App.Common.eSamuraiSkill.Empty)
				{//スキルなし.
					CSTransform.SetSafeActive(m_Skill[i].Object, false);//スキルボタン
				}
				else
				{
					CSTransform.SetSafeActive(m_Skill[i].Object, true);
					
					m_SkillIcon[i].setIcon(skill);
					
					m_Skill[i].detail_index = i;
					m_SSCount++;
				}
			}
			
			//アクションコマンドをセット.
			SetActionCommand(m_Samurai);
			//センターコマンドと武将スキルをセット.
			//アクションコマンドとステータス点滅に影響するので後半でセット.
			for (int i = 0; i < m_CommandIcon.Length; ++i)
			{
				// The command icons are shown only after SetActionCommand has bound them and set
				// the command list's parameters.
				m_CommandIcon[i].Show(0f);
			}

			m_Level.text 	= m_Samurai.Level.ToString();
			m_Grade.text 	= m_Samurai.EquipCompCount.ToString();
			m_Rank.text 	= m_Samurai.SamuraiPartsLevel.ToString();
			m_Cost.text 	= m_Samurai.DeckCost.ToString();
			
			bool isElementActive = false;

			var m_SamuraiElement = m_Samurai.Element;

			// With element None the element sprite is hidden instead of set.
			if( m_SamuraiElement != App.Common.eElement.None )
			{
				m_Element.spriteName = Battle.cBattleUIUtility.GetChakraAnimation2( m_SamuraiElement );
				isElementActive = true;
			}

			CSTransform.SetSafeActive( m_Element.gameObject, isElementActive );
				
			m_Weapon.spriteName = Samurai.App.Common.Utility.getWeaponTypeIconName( m_Samurai.Data.WeaponType );
			m_Name.text			= m_Samurai.Name;
			// Rarity also takes the parts level, which is the value shown in the rank label.
			m_Rarity.SetRarity(m_Samurai.Rare, m_Samurai.getRareMax(), m_Samurai.SamuraiPartsLevel);

			m_TypeIcon.SetType(m_Samurai);
			m_TypeIcon.Show(0);
		}

		/// <summary>
		/// Binds each command icon to its slot in the command list, then passes the character to
		/// it. The loop reads slots 2 to 6: a LockOn action is skipped without moving counter; any
		/// other action moves counter, and when both getCommandAction calls agree the command is
		/// copied to m_SamuraiCommand[counter]. For example, LockOn in slot 2 and a matching action
		/// in slot 3 put Command[3] in entry 0.
		/// </summary>
		public void SetActionCommand(Samurai.App.Common.cSamurai samurai)
		{ 
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				m_mbCommandList.SetPrefabController(m_CommandIcon[i], i);
			}

			m_mbCommandList.SetParam(m_Samurai, false, true, false);

			int counter = 0;
			for ( int i_command = 2; i_command < ComMax; ++i_command)
			{
				int idx = counter;
				var act = m_Samurai.getCommandAction(i_command, true);
				if(act != Common.eCommandAction.LockOn)
				{
					bool apply = (act == m_Samurai.getCommandAction(i_command, false));
					if( apply ){
						m_SamuraiCommand[idx] = m_Samurai.Command[i_command];
						++counter;
					}else{
						++counter;
					}
				}

			}
		}
			
	}
}
