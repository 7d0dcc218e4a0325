/*
 * Drives a unit growth detail panel that switches between grade, skill, rune and simple layouts
 * and shows a samurai's weapon, six accessory slots, skills, command skills, rune slots and a
 * character-quest button. Create loads the child prefabs and atlases as pooled coroutines,
 * instantiates the panel, runs SetupSamuraiAndLoad and opens the grade layout. After that the
 * owner raises request flags (SetSamurai, ReqApply, ReqAccessory, RequestExit) that Update
 * services on a later frame, with Apply rebuilding the display. Input is read through checkButton,
 * and tab taps through Execute. Skill and command taps go to CommandPopupExecute, which creates
 * its popups on first use and closes the other two before opening one.
 */
namespace Samurai.App.Home
{
	using Samurai.App.Common;
	using Samurai.App.Generic;
	using Samurai.App.UICommon;
	using Samurai.UI;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	// アクセサリー＆ステータスプレハブコントローラ
	public class cPrefabControllerHomeUIUnitGrowthDetailAccessory : aPrefabController
	{
		// アクセサリ最大数
		private const int	AccMax = 6;

		/// <summary>
		/// Sizes of the normal skill, catalog skill and command icon arrays; they must match the
		/// ePress ranges SamuraiSkillNormal1..3, SamuraiSkillCatalog1..5 and CommandSkill1..5,
		/// because checkButton turns icon index i into a press by adding i to the first member of
		/// each range.
		/// </summary>
		private const int   SamuraiSkillNormalMax = 3;
		private const int   SamuraiSkillCatalogMax = 5;
		private const int   CommandSkillMax = 5;
		/// <summary>
		/// Results of checkButton. Each numbered range is contiguous so a slot index converts by
		/// offset: the third rune slot (i = 2) gives RuneItem1 + 2 = RuneItem3, and
		/// CommandPopupExecute subtracts the first member to get the index back. Reordering members
		/// would break both directions.
		/// </summary>
		public enum ePress
		{
			None = 0,
			GradeUpItem1,
			GradeUpItem2,
			GradeUpItem3,
			GradeUpItem4,
			GradeUpItem5,
			GradeUpItem6,
			PowerUp,
			Weapon,
			WeaponDetail,
			EquipAll,
			EquipAllAndGradeUp,
			GradeUp,
			GradeUpHelp,
			LeaderSkillDetail,
			SkillChange,
			SamuraiSkillNormal1,
			SamuraiSkillNormal2,
			SamuraiSkillNormal3,
			SamuraiSkillCatalog1,
			SamuraiSkillCatalog2,
			SamuraiSkillCatalog3,
			SamuraiSkillCatalog4,
			SamuraiSkillCatalog5,
			CommandSkill1,
			CommandSkill2,
			CommandSkill3,
			CommandSkill4,
			CommandSkill5,
			RuneItem1,
			RuneItem2,
			RuneItem3,
			RuneItem4,
			RuneItem5,
			RuneItem6,
			RuneHelp,
			RuneSet,
			CharaQuest,
			Max,
		}

		/// <summary>
		/// What a tap on the equip-all button reports, chosen by UpdateAllEquipButton; with None
		/// the switch in checkButton matches nothing and checking carries on with later controls.
		/// </summary>
		private enum GradeUpState
		{
			None = 0,
			EquipAll,
			EquipAllAndGradeUp,
			GradeUp,
		}

		/// <summary>
		/// Panel layouts. The integer values of the first four members (0..3) are compared with the
		/// m_ButtonText index in ChangeUI to pick lit or grey tab text, so their order matters.
		/// Simple is handled apart and is never stored in m_Type.
		/// </summary>
		private enum Type
		{
			Grade = 0,
			Strength,
			Skill,
			Rune,
			Simple,
		}

		/// <summary>
		/// Heights handed to the skill, command and learning-condition popups together with the
		/// tapped icon's transform; command icons are also drawn at CommandIconScale in SkillShow.
		/// </summary>
		const int SkillIconHeight = 60;
		const int CommandIconHeight = 84;
		const float CommandIconScale = 0.72f;

		/// <summary>
		/// Local Y of the weapon block: ChangeUI uses WeaponSimpleY for the simple layout and
		/// WeaponNormalY for every other layout.
		/// </summary>
		const int WeaponNormalY = 206;
		const int WeaponSimpleY = -242;

		/// <summary>
		/// Null when the parent scene is of another type, and then UpdateAllEquipButton returns at
		/// once.
		/// </summary>
		cSceneControllerHomeUnitGrowthDetail	m_GrowthDetailScene;

		GameObject		m_GradeBase;
		GameObject		m_SkillBase;
		GameObject		m_RuneBase;
		GameObject		m_WeaponBase;
		GameObject		m_SimpleBase;
		GameObject		m_Buttons;
		cMbUIControlButton	m_BtnGrade;
		cMbUIControlButton	m_BtnSkill;
		cMbUIControlButton	m_BtnRune;
		cMbUIControlButton	m_BtnPowerUp;
		// キャラクタークエスト開催中ボタン
		cMbUIControlButton  m_BtnCharaQuest;
		GameObject m_CharaQuestObj;

		UISprite	m_WeaponIcon;	// 武器種アイコン
		UILabel		m_WeaponLv;	// 武器レベル
		UILabel		m_WeaponLvMax;	// 武器レベルMAX
		UILabel		m_WeaponName;	// 武器名
		cMbUIControlButton	        m_WeaponButton;
		GameObject	m_WeaponNoEquip;// 武器装備してないときの表示
		UISprite	m_WeaponThumb;
		cMbUICommonRarity	        m_WeaponRarity;
		cMbUICommonSamuraiStatus	m_mbSamuraiStatus;	// ステータス&スキルプレハブマネージャー

		cMbUIFreeSlot   m_AccessorySlots;
		cMbUIControlButton  m_EquipAll;
		UISprite    m_EquipAllSprite;
		GameObject  m_EquipAllSpriteEffect;

		cMbUIControlButton     m_GradeHelpButton;

		UILabel     m_LeaderSkillName;
		cMbUIControlButton     m_BtnLeaderSkill;
		/// <summary>
		/// Anchors found in Awake under two-digit names such as "SamuraiSkillNormal01" to
		/// "SamuraiSkillNormal03"; Create parents each skill icon under the anchor with the same
		/// index.
		/// </summary>
		GameObject [] m_SamuraiSkillNormalParent = new GameObject [SamuraiSkillNormalMax];
		GameObject [] m_SamuraiSkillCatalogParent = new GameObject [SamuraiSkillCatalogMax];
		GameObject  m_SamuraiSkillNormal;
		GameObject  m_SamuraiSkillCatalog;
		cMbUIControlButton     m_SamuraiSkillChangeButton;
		cMbUICommonSamuraiCommandList    m_CommandSkillList;

		UILabel     m_SimpleGrade;

		/// <summary>
		/// Six rune slots looked up as "RuneItem1" to "RuneItem6"; checkButton, Apply and
		/// SetupSamuraiAndLoad index them without a null check, so every slot is expected in the
		/// prefab.
		/// </summary>
		cMbHomeGrowthDetailRuneItem [] m_RuneItem = new cMbHomeGrowthDetailRuneItem [6];
		cMbUIControlButton     m_RuneHelpButton;
		cMbUIControlButton     m_RuneSetButton;
		const int RuneSetBonusMax = 3;
		/// <summary>
		/// Rune set bonus badges; Apply shows badge i only when the samurai has more than i set
		/// bonuses.
		/// </summary>
		UISprite [] m_RuneSetBonus = new UISprite [RuneSetBonusMax];
		UIWidget [] m_RuneSetBonusIcon = new UIWidget [RuneSetBonusMax];

		/// <summary>
		/// Tab text sprites; index i pairs with the Type whose integer value is i.
		/// </summary>
		UISprite [] m_ButtonText = new UISprite [4];
		
		/// <summary>
		/// m_SamuraiOld is the snapshot from SetSamuraiOld that ShowStatusChange passes as the
		/// comparison base for status differences.
		/// </summary>
		cSamurai		m_Samurai;
		cSamurai        m_SamuraiOld;
        cWeapon			m_Weapon;
		/// <summary>
		/// Rebuilt from the samurai's six slot ids in Create, setAccessoryParam and ReNewAtlas; the
		/// Accessory property hands out this same array, so callers see later rebuilds of its
		/// entries.
		/// </summary>
		cItem [] m_itm				= new cItem [AccMax];			// アクセサリアイテム
		GradeUpState    m_GradeUpState;

		cPrefabControllerHomeUIUnitAccessoryItem [] m_AccItem		= new cPrefabControllerHomeUIUnitAccessoryItem [AccMax];	// アクセサリアイテムプレハブ
		/// <summary>
		/// Pending atlas-load coroutines. Update advances them every frame, ExecOver is true once
		/// the list is empty, and ReleaseAtlas waits for it to drain first.
		/// </summary>
		ArrayList                                   m_LoadAtlasCoroutine = new ArrayList();

		cPrefabControllerCommonUICommandSkillButton [] m_SkillNormalIcon         = new cPrefabControllerCommonUICommandSkillButton [SamuraiSkillNormalMax];
		cPrefabControllerCommonUICommandSkillButton [] m_SkillCatalogIcon        = new cPrefabControllerCommonUICommandSkillButton [SamuraiSkillCatalogMax];
		cPrefabControllerCommonUICommandSkillButton [] m_CommandIcon             = new cPrefabControllerCommonUICommandSkillButton [CommandSkillMax];
		/// <summary>
		/// Filled by Apply with the learned commands from Command2 onward, packed so entry j is the
		/// j-th learned one; CommandPopupExecute reads it by the tapped command icon's index.
		/// </summary>
		cSamuraiCommand [] m_SamuraiCommand                     = new cSamuraiCommand [CommandSkillMax];

		cPrefabControllerHomeUIUnitCommandDetailPopup m_CommandPopup;
		cPrefabControllerHomeUIUnitSkillDetailPopup   m_SkillPopup;
		cPrefabControllerHomeUIUnitSkillLearningConditionDialog  m_NotLearnSkillDialog;
		/// <summary>
		/// Which popup this panel has opened; when a popup's checkEnableOpen refuses on a later
		/// tap, a set flag makes CommandPopupExecute close that popup.
		/// </summary>
		bool m_IsOpenCommand;
		bool m_IsOpenSkill;
		bool m_IsOpenNotLearnSkill;

		/// <summary>
		/// Tab taps are sampled in Update and acted on by Execute; the m_Rq flags are requests that
		/// Update carries out on a frame where the panel is initialized and not playing.
		/// </summary>
		bool						m_IsGrade;
		bool						m_IsSkill;
		bool						m_IsRune;
		bool						m_RqExit;
		bool                        m_RqApply;
		bool						m_RqAccessory;
		Type						m_Type;
		/// <summary>
		/// m_BackType is the layout to return to when simple or catalog mode ends; ChangeUI stores
		/// the previous m_Type there before switching, and an exit request stores the current one.
		/// </summary>
		Type						m_BackType;
		/// <summary>
		/// Set during a ReNewAtlas run; Update does not pool another run while it is set.
		/// </summary>
		bool						m_ReNew;
        /// <summary>
        /// Nullable so SetSimpleMode and SetCatalogMode can tell "never set" apart, yet both start
        /// as false, so the first call changes the layout only when its argument is true; other
        /// code reads .Value directly.
        /// </summary>
        bool?                       m_IsSimple = false;
		bool?						m_IsCatalog = false;
		bool						m_IsLineMessageEnable = true;

		public cPrefabControllerHomeUIUnitGrowthDetailAccessory( aSceneController parentScene ) : base( parentScene )
		{
			m_GrowthDetailScene = ParentScene as cSceneControllerHomeUnitGrowthDetail;
		}

        public int NeedZeny { get; private set; }

        public cItem[] NeedItems { get; private set; }

		/// <summary>
		/// Resolves every UI reference by name from the indexer component on this prefab, then
		/// starts the power-up button greyed out and calls ShowInit. Create triggers this through
		/// InstantiatePrefabUI, so the fields are filled before Create uses them.
		/// </summary>
		public override void Awake()
		{
			cMbUIControlIndexer mbuici = this.Object.GetComponent<cMbUIControlIndexer>();
			m_GradeBase = mbuici.getGameObject( "GradeBase" );
			m_SkillBase = mbuici.getGameObject( "SkillBase" );
			m_RuneBase = mbuici.getGameObject( "RuneBase" );
			m_WeaponBase = mbuici.getGameObject( "WeaponBase" );
			m_SimpleBase = mbuici.getGameObject( "SimpleBase" );
			m_Buttons = mbuici.getGameObject( "Buttons" );
			m_BtnGrade = mbuici.getComponent<cMbUIControlButton>( "BtnGrade" );
			m_BtnSkill = mbuici.getComponent<cMbUIControlButton>( "BtnSkill" );
			m_BtnRune = mbuici.getComponent<cMbUIControlButton>( "BtnRune" );
			m_BtnPowerUp = mbuici.getComponent<cMbUIControlButton>( "BtnPowerUp" );
			m_BtnCharaQuest = mbuici.getComponent<cMbUIControlButton>( "CharaQuestButton");
			m_CharaQuestObj = mbuici.getGameObject("CharaQuestButtonObj");

			m_mbSamuraiStatus = mbuici.getComponent<cMbUICommonSamuraiStatus>( "mbSamuraiStatus" );

			m_EquipAll = mbuici.getComponent<cMbUIControlButton>("EquipAll");
            m_EquipAllSprite = mbuici.getComponent<UISprite>("EquipAllSprite");
            m_EquipAllSpriteEffect = mbuici.getGameObject("EquipAllSpriteEffect");
            m_AccessorySlots = mbuici.getComponent<cMbUIFreeSlot>("AccessorySlot");

			m_GradeHelpButton = mbuici.getComponent<cMbUIControlButton>("GradeHelpButton");
			m_WeaponIcon = mbuici.getComponent<UISprite>("WeaponIcon");
			m_WeaponLv = mbuici.getComponent<UILabel>("WeaponLv");
			m_WeaponLvMax = mbuici.getComponent<UILabel>("WeaponLvMax");
			m_WeaponName = mbuici.getComponent<UILabel>("WeaponName");
			m_WeaponButton = mbuici.getComponent<cMbUIControlButton>("WeaponButton");
			m_WeaponNoEquip = mbuici.getGameObject( "WeaponNoEquip" );
			m_WeaponThumb = mbuici.getComponent<UISprite>("WeaponThumb");
			m_WeaponRarity = mbuici.getComponent<cMbUICommonRarity>("WeaponRarity");

            m_LeaderSkillName = mbuici.getComponent<UILabel>("LeaderSkillName");
			m_BtnLeaderSkill = mbuici.getComponent<cMbUIControlButton>("BtnLeaderSkill");
			for (int i = 0; i < m_SamuraiSkillNormalParent.Length; i++)
			{
				m_SamuraiSkillNormalParent[i] = mbuici.getGameObject( string.Format("SamuraiSkillNormal{0:00}", (i+1)));
			}
			for (int i = 0; i < m_SamuraiSkillCatalogParent.Length; i++)
			{
				m_SamuraiSkillCatalogParent[i] = mbuici.getGameObject( string.Format("SamuraiSkillCatalog{0:00}", (i+1)));
			}
			m_SamuraiSkillNormal = mbuici.getGameObject("SamuraiSkillNormal");
			m_SamuraiSkillCatalog = mbuici.getGameObject("SamuraiSkillCatalog");
			m_SamuraiSkillChangeButton = mbuici.getComponent<cMbUIControlButton>("SamuraiSkillChangeButton");
            m_CommandSkillList = mbuici.getComponent<cMbUICommonSamuraiCommandList>("CommandSkillList");

            m_SimpleGrade = mbuici.getComponent<UILabel>("SimpleGrade");

			for (int i = 0; i < m_RuneItem.Length; i++)
			{
				m_RuneItem[i] = mbuici.getComponent<cMbHomeGrowthDetailRuneItem>( string.Format("RuneItem{0}", (i+1)) );
			}
			m_RuneHelpButton = mbuici.getComponent<cMbUIControlButton>("RuneHelpButton");
			m_RuneSetButton = mbuici.getComponent<cMbUIControlButton>("RuneSetButton");
			for (int i = 0; i < m_RuneSetBonus.Length; i++)
			{
				m_RuneSetBonus[i] = mbuici.getComponent<UISprite>( string.Format("RuneSetBonus{0}", (i+1)) );
				m_RuneSetBonusIcon[i] = mbuici.getComponent<UIWidget>( string.Format("RuneSetBonusIcon{0}", (i+1)) );
			}
			for (int i = 0; i < m_ButtonText.Length; i++)
			{
				m_ButtonText[i] = mbuici.getComponent<UISprite>( string.Format("ButtonText{0}", (i+1)) );
			}
            // ButtonEnable(true) keeps this greyed too; only ButtonEnable(false) moves it to
            // Disable.
            m_BtnPowerUp.Mode = eBtnInputMode.Grayout;
			this.ShowInit();
		}
	
		public override void Start()
		{
			// Sets IsInitialize, which gates Update's request handling and checkButton.
			this.InitializeEnd();
		}
	
		/// <summary>
		/// Atlas loads advance even before initialization; everything else waits until the panel is
		/// initialized and not playing. Then an exit request closes popups and records the layout,
		/// an accessory request schedules ReNewAtlas and forces an Apply, tab taps are sampled for
		/// Execute, and any pending Apply runs last in the frame.
		/// </summary>
		public override void Update()
		{
			// 非同期処理が走っていたら進める
			if( m_LoadAtlasCoroutine.Count > 0 )
			{
				cCoroutine.Run( m_LoadAtlasCoroutine, 50 );
			}

			if( !IsInitialize ) return;
			if (this.IsPlaying)
			{
				return;
			}

            if (m_RqExit)
            {
                this.ClosePopup();
                m_BackType = m_Type;
                m_RqExit = false;
            }
            if (m_RqAccessory)
            {
                m_RqAccessory = false;
                // A run already in progress (m_ReNew set) is not doubled; Apply is requested
                // either way.
                if (!m_ReNew)
                {
                    cCoroutine.Pool( this.ReNewAtlas(true), m_LoadAtlasCoroutine );
                    cCoroutine.Run( m_LoadAtlasCoroutine, 50 );
                }
                m_RqApply = true;
            }
			// Only sampled here; Execute acts on them, so the owner calls it after Update in the
			// same frame for the tap to count.
			m_IsGrade = m_BtnGrade.SafeCheckTap();
			m_IsSkill = m_BtnSkill.SafeCheckTap();
			m_IsRune = m_BtnRune.SafeCheckTap();

            if (m_RqApply)
            {
                this.Apply();
            }
		}

        /// <summary>
        /// Switches at most one layout per call, with Grade ahead of Skill ahead of Rune.
        /// </summary>
        public void Execute()
        {
            if (m_IsGrade)
            {
                this.ChangeUI(Type.Grade);
            }
            else if (m_IsSkill)
            {
                this.ChangeUI(Type.Skill);
            }
            else if (m_IsRune)
            {
                this.ChangeUI(Type.Rune);
            }
        }

        /// <summary>
        /// Returns the first pressed control in a fixed order: power-up, chara quest, weapon,
        /// equip-all, grade help, accessories, leader skill, skill change, skill, catalog and
        /// command icons, rune slots, rune help, rune set. In simple mode a weapon tap or hold
        /// gives WeaponDetail only with a weapon equipped; otherwise a tap gives Weapon and a hold
        /// gives WeaponDetail with a weapon or Weapon without one. Before Start it returns None.
        /// </summary>
        public ePress checkButton()
        {
            if (!this.IsInitialize) return ePress.None;

            if (m_BtnPowerUp.SafeCheckTap()) return ePress.PowerUp;
            if (m_BtnCharaQuest.SafeCheckTap()) return ePress.CharaQuest;
            if (m_WeaponButton.SafeCheckTap() && m_IsSimple.Value)
            {
                if(m_Weapon != null)
                {
                    return ePress.WeaponDetail;
                }
            }
            else if (m_WeaponButton.SafeCheckTap() && !m_IsSimple.Value)
            {
                return ePress.Weapon;
            }
            if (m_WeaponButton.SafeCheckHold() && m_IsSimple.Value)
            {
                if (m_Weapon != null)
                {
                    return ePress.WeaponDetail;
                }
            }
            else if (m_WeaponButton.SafeCheckHold() && !m_IsSimple.Value)
            {
                if (m_Weapon != null)
                {
                    return ePress.WeaponDetail;
                }
                else
                {
                    return ePress.Weapon;
                }
            }
            if (m_EquipAll.SafeCheckTap())
            {
                switch (m_GradeUpState)
                {
                    case GradeUpState.EquipAll:
                        return ePress.EquipAll;
                    case GradeUpState.EquipAllAndGradeUp:
                        return ePress.EquipAllAndGradeUp;
                    case GradeUpState.GradeUp:
                        return ePress.GradeUp;
                }
            }
            if (m_GradeHelpButton.SafeCheckTap()) return ePress.GradeUpHelp;
            // Unfilled accessory slots are skipped; slot 0 maps to GradeUpItem1 and slot 5 to
            // GradeUpItem6.
            for (int i = 0; i < m_AccItem.Length; i++)
            {
                if ( m_AccItem[i] == null )
                {
                    continue;
                }
                if( m_AccItem[ i ].Press )
                {
                    return (ePress)((int)ePress.GradeUpItem1 + i);
                }
            }
            if (m_BtnLeaderSkill.SafeCheckTap()) return ePress.LeaderSkillDetail;
            if (m_SamuraiSkillChangeButton.SafeCheckTap()) return ePress.SkillChange;
            // These loops index every icon and rune slot directly, relying on Create having filled
            // the icon arrays.
            for (int i = 0; i < m_SkillNormalIcon.Length; i++)
            {
                if (m_SkillNormalIcon[i].Press) return (ePress)((int)ePress.SamuraiSkillNormal1 + i);
            }
            for (int i = 0; i < m_SkillCatalogIcon.Length; i++)
            {
                if (m_SkillCatalogIcon[i].Press) return (ePress)((int)ePress.SamuraiSkillCatalog1 + i);
            }
            for (int i = 0; i < m_CommandIcon.Length; i++)
            {
                if (m_CommandIcon[i].Press) return (ePress)((int)ePress.CommandSkill1 + i);
            }
            for (int i = 0; i < m_RuneItem.Length; i++)
            {
                if (m_RuneItem[i].Press) return (ePress)((int)ePress.RuneItem1 + i);
            }
            if (m_RuneHelpButton.SafeCheckTap()) return ePress.RuneHelp;
            if (m_RuneSetButton.SafeCheckTap()) return ePress.RuneSet;
            return ePress.None;
        }

		/// <summary>
		/// Loads everything the panel needs in one pass: waits for the command skill button
		/// preloader, builds m_itm from the six equip slots, then pools the accessory prefabs, the
		/// weapon thumbnail atlas, the three icon arrays and the panel prefab so they load side by
		/// side. Once all finish it instantiates the panel, places the children, runs
		/// SetupSamuraiAndLoad, opens the grade layout and releases the preloader.
		/// </summary>
		public IEnumerator Create( cSamurai sam )
		{
			cResourceManager rm = ParentScene.ResourceManager;

			this.m_Samurai = sam;
            this.m_Weapon = m_Samurai.getWeapon();

            cCommandSkillButtonPreloader preloader = new cCommandSkillButtonPreloader(cCommandSkillButtonPreloader.eMode.All);
            preloader.StartLoad(rm);
			while(preloader.IsLoading) yield return null;	// コマンドスキルボタンの読み込み


            ArrayList corList = new ArrayList();


			// アクセサリ
			for (int i = 0; i < AccMax; i++)
			{
				// Each slot id becomes an equip-category item, and CreateArray builds one
				// accessory prefab per entry of m_itm.
				eEquipItem	id = m_Samurai.getEquipItem( i, false );
				this.m_itm[i] = new cItem( eItemCategory.Equip, (uint)id );
			}
			cCoroutine.Pool( cPrefabControllerHomeUIUnitAccessoryItem.CreateArray( this.ParentScene, m_AccItem, m_itm ), corList );

			// 武器
			if( null != m_Weapon )
			{
				cCoroutine.Pool( m_Weapon.Data.loadThumbAtlas() , corList );
			}

			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_SkillNormalIcon, false ), corList );
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_SkillCatalogIcon, false ), corList );
			cCoroutine.Pool( cPrefabControllerCommonUICommandSkillButton.createArray( this.ParentScene, m_CommandIcon, true ), corList );

			// Pooled with the other loads so the panel is instantiated only after every child
			// exists; the bundle is unloaded right after instantiation.
			var ab = rm.Load("UI/Home/UIUnitGrowthDetailAccessory", false);
			cCoroutine.Pool(cCoroutine.IsLoading(ab), corList);

			// 待ち
			while( cCoroutine.Run( corList, 50 ) )
			{
				yield return null;
			}

			rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
			ab.Unload();

			// ステータス描画
			m_mbSamuraiStatus.SetSamurai( m_Samurai, null, false );

			// アクセサリアイテム
			if( null != m_AccItem )
			{
			    for (int i = 0; i < AccMax; i++)
			    {
					// Each accessory prefab object is renamed to its slot index ("0" to "5")
					// before it is placed in the free-slot container.
					m_AccItem[i].Object.transform.name = i.ToString();
					m_AccItem[i].setToSlot( m_AccessorySlots );
			        m_AccItem[i].SetSamurai(m_Samurai);
			        AddChildPrefabController(m_AccItem[i]);
			    }
			}

			if( null != m_Weapon )
			{
				m_WeaponThumb.atlas = m_Weapon.Data.getThumbAtlas();
			}

			// スキル
			for (int i = 0; i < m_SkillNormalIcon.Length; i++)
			{
				cPrefabControllerCommonUICommandSkillButton icon = m_SkillNormalIcon[i];
				// Reset to the local origin before being parented to its anchor so every icon sits
				// on its anchor.
				icon.Object.transform.localPosition = Vector3.zero;
				AddChildPrefabController(icon);
				icon.setRootObject(m_SamuraiSkillNormalParent[i], false, true);
			}
			for (int i = 0; i < m_SkillCatalogIcon.Length; i++)
			{
				cPrefabControllerCommonUICommandSkillButton icon = m_SkillCatalogIcon[i];
				icon.Object.transform.localPosition = Vector3.zero;
				AddChildPrefabController(icon);
				icon.setRootObject(m_SamuraiSkillCatalogParent[i], false, true);
				
			}
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				// Command icons are handed to the command list component by position instead of
				// being anchored here.
				m_CommandSkillList.SetPrefabController(m_CommandIcon[i], i);
			}

            // ここでセットアップ
			yield return SetupSamuraiAndLoad( sam );

			this.ChangeUI( Type.Grade );

			preloader.Release();

            // プレハブの情報として使用するため、強制的に更新（一瞬みえてしまうから）
            m_RqApply = true;
		}

		// ボタンが3段階で有効無効をさせる
		public void ButtonEnable( bool enable )
		{
			m_RuneHelpButton.Mode = enable ? eBtnInputMode.Enable : eBtnInputMode.Disable;
			m_RuneSetButton.Mode = enable ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
			if (enable)
			{
				m_BtnGrade.Mode = m_Type != Type.Grade ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
				m_BtnSkill.Mode = m_Type != Type.Skill ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
				m_BtnRune.Mode = m_Type != Type.Rune ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
                m_BtnPowerUp.Mode = eBtnInputMode.Grayout;
			}
			else 
			{
				m_BtnGrade.Mode = m_Type != Type.Grade ? eBtnInputMode.Disable : eBtnInputMode.Grayout;
				m_BtnSkill.Mode = m_Type != Type.Skill ? eBtnInputMode.Disable : eBtnInputMode.Grayout;
				m_BtnRune.Mode = m_Type != Type.Rune ? eBtnInputMode.Disable : eBtnInputMode.Grayout;
                m_BtnPowerUp.Mode = eBtnInputMode.Disable;
			}
		}

		// プレハブが侍が変更されたら呼び出す処理
		public IEnumerator SetupSamuraiAndLoad( cSamurai sam, cRune rune = null )
		{
			yield return this.ReleaseAtlas();
			this.ReleaseWeapon();

			m_Samurai = sam;
			m_Weapon = m_Samurai.getWeapon();


			this.setAccessoryParam();       // ボタン、グレーの関係があるから、情報のセットアップにはしっておいてほしい
            this.Apply();

			ArrayList coroutineList = new ArrayList();
			if ( m_Weapon != null )
			{
				cCoroutine.Pool( this.m_Weapon.Data.loadThumbAtlas(), coroutineList );
			}
			cCoroutine.Pool( this.LoadAccessoryAtlas(), coroutineList );

			bool effect = rune != null;
			if (rune != null)
			{
				effect = !m_RuneItem.Any(x => x.IsPlayEffect(this.m_Samurai, rune));
			}
			for (int i = 0; i < m_RuneItem.Length; i++)
			{
				cCoroutine.Pool( m_RuneItem[i].SetEquip(m_Samurai, i, effect), coroutineList );
			}

			while(cCoroutine.Run( coroutineList, 50 ))
			{
				yield return null;
			}

			if (rune != null)
			{
				for (int i = 0; i < m_RuneItem.Length; i++)
				{
					m_RuneItem[i].PlayEffect(this.m_Samurai, rune);
				}
			}

			if( null != m_Weapon )
			{
				m_WeaponThumb.atlas = m_Weapon.Data.getThumbAtlas();
			}
		}

		// つまり、ただ非同期とかしないで表示させたいときの
		// が、基本的にはsetupSamuraiとかと同じような内容になる
		public void SetupSamurai(cSamurai sam)
		{
			m_Samurai = sam;
			m_Weapon = m_Samurai.getWeapon();

			this.setAccessoryParam();       // ボタン、グレーの関係があるから、情況のセットアップにはしっておいてほしい
            this.Apply();

			if ( m_Weapon != null )
			{
				m_WeaponThumb.atlas = m_Weapon.Data.getThumbAtlas();
			}
		}

        // シンプルか　に整理しました
        public void SetSimpleMode(bool isSimple)
        {
            m_WeaponButton.Mode = isSimple ? eBtnInputMode.Disable : eBtnInputMode.Enable;
            CSTransform.SetSafeActive(m_SamuraiSkillChangeButton.transform.parent.gameObject, !isSimple);
			CSTransform.SetSafeActive(m_SamuraiSkillNormal, true);
			CSTransform.SetSafeActive(m_SamuraiSkillCatalog, false);
			CSTransform.SetSafeActive(m_Buttons, !isSimple);
            if (!m_IsSimple.HasValue || m_IsSimple.Value != isSimple)
            {
                if (isSimple)
                {
                    this.ChangeUI(Type.Simple);
                }
                else
                {
                    this.ChangeUI(m_BackType);
                }
            }
            m_IsSimple = isSimple;
        }

		// カタログモードにセット
		public void SetCatalogMode(bool isCatalog)
		{
			CSTransform.SetSafeActive(m_SamuraiSkillNormal, !isCatalog);
			CSTransform.SetSafeActive(m_SamuraiSkillCatalog, isCatalog);
			CSTransform.SetSafeActive(m_Buttons, !isCatalog);
			if (!m_IsCatalog.HasValue || m_IsCatalog.Value != isCatalog)
			{
				if (isCatalog)
				{
					this.ChangeUI(Type.Skill);
				}
				else
				{
					this.ChangeUI(m_BackType);
				}
			}
			m_IsCatalog = isCatalog;
		}

		// アクセサリのアトラスの開放
		public IEnumerator ReleaseAtlas()
		{
			//開放する前に読み込みが終わってないといけない。
			while(m_LoadAtlasCoroutine.Count > 0)
			{
				yield return null;
			}

			ArrayList coroutineList = new ArrayList();

			if( m_AccItem != null )
			{
				for( int i = 0; i < AccMax; i++ )
				{
					if( null != m_AccItem[i] )
					{
						cCoroutine.Pool( m_AccItem[i].ReleaseAtlas(), coroutineList );
					}
				}
			}
			while(cCoroutine.Run( coroutineList, 50 ))
			{
				yield return null;
			}
		}

        /// <summary>
        /// Rebuilds m_itm from the samurai's current equipment and gives each accessory prefab its
        /// new item. With nowait true each item's load is started on its own through cGameManager
        /// and this coroutine finishes at once; with false the loads are pooled and awaited.
        /// Without accessory prefabs it stops before setting m_ReNew.
        /// </summary>
        public IEnumerator ReNewAtlas(bool nowait = true)
        {
			if (m_AccItem == null)
            {
                yield break;
            }
			m_ReNew = true;

            // 侍が指定されていなかったら終了
            if (m_Samurai == null)
            {
				yield break;
			}

			for (int i = 0; i < AccMax; i++)
			{
				m_itm[i] = null;
				eEquipItem id = m_Samurai.getEquipItem( i, false );
				m_itm[i] = new cItem( eItemCategory.Equip, (uint)id );
			}

            ArrayList coroutineList = new ArrayList();
	
	        for (int i = 0; i < AccMax; i++)
	        {
				if ( m_AccItem[i] == null )
				{
					continue;
				}
				if( nowait )
				{
                    cGameManager.StartCoroutine(m_AccItem[i].SetItemAndLoadAtlas(m_itm[i]));
				}
				else
				{
                    cCoroutine.Pool(m_AccItem[i].SetItemAndLoadAtlas(m_itm[i]), coroutineList);
				}
			}

            while (cCoroutine.Run(coroutineList, 50))
            {
                yield return null;
            }

			m_ReNew = false;
        }

		// アクセサリーのパラメタをセットアップする
		// Awake済んで、Samuraiも表示する状態になったら呼び出す、DisplayはActive前提
		// ボタンのグレーアウトやらなんやら
		private void setAccessoryParam()
		{
			if (m_AccItem != null)
			{
				for( int i = 0; i < AccMax; i++ )
				{
					eEquipItem id = m_Samurai.getEquipItem(i, false);

					// アクセサリのアイテムの情報、座標の初期化
					m_itm[i] = new cItem( eItemCategory.Equip, (uint)id );
					m_AccItem[i].SetSamurai(m_Samurai);
					m_AccItem[i].SetItem(m_itm[i]);
				}
			}
		}

		// アクセサリーのアイテムにどのアイテムを配置したか知らせます
		public void RequestApplyAccessoryItem()
		{
			foreach (cPrefabControllerHomeUIUnitAccessoryItem item in m_AccItem)
			{
				item.RequestApply();
			}
		}

		// アクセサリのアトラス処理
		public IEnumerator LoadAccessoryAtlas()
		{
			ArrayList coroutineList = new ArrayList();

			// アクセサリー
			for( int  i = 0; i < AccMax; i++ )
			{
				if (m_AccItem[i] == null)
				{
					continue;
				}
				cCoroutine.Pool( m_AccItem[i].LoadAtlas(), coroutineList );
			}
			
			// 待ち
			while(cCoroutine.Run( coroutineList, 50 ))
			{
				yield return null;
			}
		}

		// 武器処理終了
		private void ReleaseWeapon()
		{
			if( null != m_Weapon )
			{
				m_WeaponThumb.atlas = null;
				m_Weapon.Data.releaseThumbAtlas();
			}
		}

        /// <summary>
        /// Only the weapon thumbnail atlas is released here.
        /// </summary>
        public override void OnDestroy()
		{
			ReleaseWeapon();
			
		}

		// プレハブの終了処理
		public void RequestExit()
		{
			m_RqExit = true;
		}

		/// <summary>
		/// Stores the samurai only; m_Weapon keeps its current value, and Apply plus the accessory
		/// rebuild run on the next Update.
		/// </summary>
		public void SetSamurai(Samurai.App.Common.cSamurai sam)
		{
			this.m_Samurai = sam;
			this.m_RqApply = true;
			this.m_RqAccessory = true;
		}

		/// <summary>
		/// A copy is taken, so later changes to sam do not affect the comparison; null clears the
		/// snapshot and ShowStatusChange then passes null as the old samurai.
		/// </summary>
		public void SetSamuraiOld(cSamurai sam)
		{
			m_SamuraiOld = null;
			if (sam == null)
			{
				return;
			}
			this.m_SamuraiOld = new cSamurai(sam, false, false);
		}

		public void ReqApply()
		{
			m_RqApply = true;
		}

		public void ReqAccessory()
		{
			m_RqAccessory = true;
		}

		/// <summary>
		/// Redraws the whole panel from m_Samurai and does nothing without one: weapon block (blank
		/// texts when none is equipped), status, accessory grey states, equip-all button, optional
		/// status diff, leader skill, samurai skills, chara quest button, command list, rune slots
		/// and set bonuses, simple grade text and skill icons. m_RqApply is cleared last.
		/// </summary>
		public void Apply( bool show_diff = false )
		{
			if( this.m_Samurai == null )
			{
				return;
			}
			m_WeaponIcon.spriteName =Utility.getWeaponTypeIconName( this.m_Samurai.WeaponType );

			CSTransform.SetSafeActive( m_WeaponNoEquip, this.m_Weapon == null );
			CSTransform.SetSafeActive( m_WeaponRarity.gameObject, this.m_Weapon != null );
			if( null != this.m_Weapon )
			{
				m_WeaponLv.text = m_Weapon.Level.ToString ();
				m_WeaponLvMax.text = string.Format( "/{0}", m_Weapon.LevelMax );
				m_WeaponName.text = m_Weapon.Data.Name;

				m_WeaponRarity.SetRarity( m_Weapon.Rare, m_Weapon.getRareMax() );
			}
			else
			{
				m_WeaponLv.text = Text.Get( "CommonEquipSlot_LvBlank" );
				m_WeaponLvMax.text = string.Empty;
				m_WeaponName.text = Text.Get( "CommonEquipSlot_LvBlank" );
			}

			m_mbSamuraiStatus.SetSamurai( m_Samurai, null, false );
			// アクセサリー

			CSTransform.SetSafeActive( this.Object, true );

			for( int i = 0; i < AccMax; i++ )
			{
				// A slot is greyed when getEquipItem(i, true) reports None; only accessory items
				// already shown are redrawn.
				bool isGray = m_Samurai.getEquipItem(i, true) == eEquipItem.None;
				m_AccItem[i].setGray(isGray);
                if (m_AccItem[i].IsShow)
                {
                    m_AccItem[i].Show(0);
                }
			}

			this.UpdateAllEquipButton();

			if (show_diff)
            {
                ShowStatusChange();
			}

			// Starts from the "none" text with a disabled button; both change only when leader
			// skill data is found.
			m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
			m_BtnLeaderSkill.Mode = eBtnInputMode.Disable;
            if (m_Samurai.getLeaderSkill() != eLeaderSkill.None)
            {
                cLeaderSkillData data = ParamManager.getLeaderSkillData(m_Samurai.getLeaderSkill());
                if (data != null)
                {
					m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), data.Name);
					m_BtnLeaderSkill.Mode = eBtnInputMode.Enable;
				}
            }


			this.UpdateSamuraiSkill(m_SkillNormalIcon, false);
			this.UpdateSamuraiSkill(m_SkillCatalogIcon, true);
			// The skill change button is enabled only when retention slot 0 holds a skill.
			m_SamuraiSkillChangeButton.Mode = m_Samurai.getSamuraiSkillRetention(0, false) == eSamuraiSkill.None ? eBtnInputMode.Disable : eBtnInputMode.Enable;

			this.UpdateCharaQuestButton();

			this.m_CommandSkillList.SetParam(m_Samurai, false, true, true);
			// Packs learned commands: if Command2 and Command2 + 2 have actions and Command2 + 1
			// does not, entries 0 and 1 receive them, so entry j need not match slot Command2 + j.
			int j = 0;
			for (int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
			{
				if (m_Samurai.getCommandAction(i, true) != eCommandAction.None)
				{
					m_SamuraiCommand[j++] = m_Samurai.Command[i];
				}
			}

			for (int i = 0; i < m_RuneItem.Length; i++)
			{
				m_RuneItem[i].Set(m_Samurai, i);
			}
			// Badge i uses "set" plus the bonus's SetNeedCount, e.g. SetNeedCount 4 gives "set4",
			// and is tinted with the effect type's colour.
			cRuneSetData[] listBonus = m_Samurai.getRuneSetData();
			for (int i = 0; i < m_RuneSetBonus.Length; i++)
			{
				var item = m_RuneSetBonus[i];
				CSTransform.SetSafeActive(item.gameObject, i < listBonus.Length);
				if (i < listBonus.Length)
				{
					item.spriteName = string.Format("set{0}", listBonus[i].SetNeedCount);
					m_RuneSetBonusIcon[i].color = GetRuneSetColor(listBonus[i].EffectID);
				}
			}
			m_RuneHelpButton.Mode = eBtnInputMode.Enable;

			// The simple layout shows EquipCompCount as the grade.
			m_SimpleGrade.text = m_Samurai.EquipCompCount.ToString();
			this.SkillShow();

			m_RqApply = false;
        }

		/// <summary>
		/// Picks the equip-all button state and the cost it shows; skipped in simple mode or
		/// without the growth scene. If grading up is possible now, the state is GradeUp and
		/// NeedZeny is the grade cost. Otherwise canEquipAll reports the zeny and items to fill the
		/// slots; if that succeeds while the grade count is below its max and money covers the
		/// grade cost, the state is EquipAllAndGradeUp with both costs summed. Example: equip 1000,
		/// grade 500, money 2000 gives NeedZeny 1500.
		/// </summary>
		public void UpdateAllEquipButton()
		{
			if (m_IsSimple.Value || m_GrowthDetailScene == null)
			{
				return;
			}

            m_GradeUpState = GradeUpState.None;
            m_EquipAll.Mode = eBtnInputMode.Enable;
            if (m_GrowthDetailScene.SynthUtil.canGradeUp(m_Samurai))
            {
                m_EquipAllSprite.spriteName = "btn_all_equip02";
                m_GradeUpState = GradeUpState.GradeUp;
                NeedItems = null;
                NeedZeny = ParamManager.ConstantsSamuraiLevelupData.getEquipCompCost(m_Samurai.EquipCompCount);
            }
            else
            {
				m_EquipAllSprite.spriteName = "btn_all_equip01";
				int needzeny;
                cItem[] needitems;
				bool checkall = cSynthUtil.canEquipAll(slot => m_Samurai.getEquipItem(slot, false), slot => m_Samurai.getEquipItem(slot, true) != eEquipItem.None, out needzeny, out needitems);
				NeedZeny = needzeny;
                NeedItems = needitems;
                if (checkall)
                {
                    int foodcost = ParamManager.ConstantsSamuraiLevelupData.getEquipCompCost(m_Samurai.EquipCompCount);
					bool checkcompcount = (m_Samurai.EquipCompCount < m_Samurai.EquipCompCountMax) && (foodcost <= ParamManager.Player.Money);
					if (checkcompcount)
                    {
                        m_EquipAllSprite.spriteName = "btn_all_equip02";
                        m_GradeUpState = GradeUpState.EquipAllAndGradeUp;
                        NeedZeny += foodcost;
                    }
					else
					{
						m_GradeUpState = GradeUpState.EquipAll;
					}
				}
				else
				{
					// Filling the slots is not possible: the button is disabled and the state
					// stays None, which also hides the effect below.
					m_EquipAll.Mode = eBtnInputMode.Disable;
				}
			}

			CSTransform.SetSafeActive(m_EquipAllSpriteEffect, m_GradeUpState != GradeUpState.None);
		}

		public cItem[] Accessory
		{
			get { return this.m_itm; }
		}

		/// <summary>
		/// True only when the samurai is at max level, every learned command from Command2 onward
		/// is at max level, the Additive values are all at max and luck is at max; false without a
		/// samurai.
		/// </summary>
		private bool checkLimit()
		{
			if (m_Samurai == null) return false;
			if (!m_Samurai.isLevelMax) return false;
			for (int i = cSamurai.Command2; i < cSamurai.SAMURAI_COMMAND_MAX; i++)
			{
				cSamuraiCommand command = m_Samurai.getCommand(i);
				if (command == null) continue;
				if (command.Action == eCommandAction.None) continue;
				if (!command.isLevelMax)
				{
					return false;
				}
			}
			if (!m_Samurai.Additive.checkAllMax()) return false;
			if (!m_Samurai.isSamurailuckMax()) return false;
			return true;
		}

		public bool ExecOver
		{
			get { return m_LoadAtlasCoroutine.Count == 0; }
		}

		// エフェクトを再生
		public void PlayItemEffect(int index)
		{
			m_AccItem[index].PlayEffect();
		}

        public void ShowStatusChange()
        {
			// Compares the current samurai with the snapshot from SetSamuraiOld.
			m_mbSamuraiStatus.SetSamurai(m_Samurai, m_SamuraiOld);
			m_mbSamuraiStatus.ShowStatusChange();
		}

        public void ClearStatusChange()
        {
			m_mbSamuraiStatus.HideStatusChange();
		}

		/// <summary>
		/// Simple shows the skill, simple and weapon blocks, hides grade and rune, moves the weapon
		/// block to WeaponSimpleY, and leaves m_Type and the tabs alone. Any other type records the
		/// previous layout in m_BackType, greys its own tab and shows only its block, with the
		/// weapon block only in Grade. Both paths close popups and request an Apply.
		/// </summary>
		private void ChangeUI(Type type)
		{
			Vector3 pos = m_WeaponBase.transform.localPosition;
			if (type == Type.Simple)
			{
                pos.y = WeaponSimpleY;
                m_GradeBase.SetSafeActive(false);
				m_SkillBase.SetSafeActive(true);
				m_RuneBase.SetSafeActive(false);
				m_SimpleBase.SetSafeActive(true);
				m_WeaponBase.SetSafeActive(true);
            }
			else
			{
				pos.y = WeaponNormalY;
				m_BackType = m_Type;
				m_Type = type;
                m_BtnGrade.Mode = type != Type.Grade ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
                m_BtnSkill.Mode = type != Type.Skill ? eBtnInputMode.Enable : eBtnInputMode.Grayout;
                m_BtnRune.Mode = type != Type.Rune ? eBtnInputMode.Enable : eBtnInputMode.Grayout;

                m_GradeBase.SetSafeActive(type == Type.Grade);
                m_SkillBase.SetSafeActive(type == Type.Skill);
                m_RuneBase.SetSafeActive(type == Type.Rune);
                m_WeaponBase.SetSafeActive(type == Type.Grade);
                m_SimpleBase.SetSafeActive(false);

                for (int i = 0; i < m_ButtonText.Length; i++)
                {
                    // Lit text for the current tab and the "g" variant for the rest: for Skill
                    // (2), i = 2 gives "txt_btn03" and the others give "txt_btn01g", "txt_btn02g"
                    // and "txt_btn04g".
                    m_ButtonText[i].spriteName = string.Format("txt_btn0{0}{1}", (i+1), (int)type == i ? string.Empty : "g");
                    m_ButtonText[i].MakePixelPerfect();
                }
			}
			m_WeaponBase.transform.localPosition = pos;
			ClosePopup();
			m_RqApply = true;
		}

		/// <summary>
		/// Catalog icons read the retained skill list and normal icons the equipped skills; an
		/// empty catalog slot is hidden, while an empty normal slot stays visible as an empty
		/// placeholder.
		/// </summary>
		private void UpdateSamuraiSkill(cPrefabControllerCommonUICommandSkillButton [] skills, bool catalog)
		{
			for (int i = 0; i < skills.Length; i++)
			{
				eSamuraiSkill skill = catalog ? m_Samurai.getSamuraiSkillRetention(i, true) : m_Samurai.getSamuraiSkill(i);
				cSamuraiSkillData data = ParamManager.getSamuraiSkillData(skill);
				skills[i].SetSkillData(data, true);
				if (skill == eSamuraiSkill.None)
				{
					if (catalog)
					{
						skills[i].SafeHide(0);
					}
					else
					{
						skills[i].SetSkillEmpty();
					}
				}
			}
		}

		/// <summary>
		/// Every icon is shown at once; command icons get CommandIconScale first.
		/// </summary>
		private void SkillShow()
		{
			for (int i = 0; i < m_SkillNormalIcon.Length; i++)
			{
				m_SkillNormalIcon[i].Show( 0f );
			}
			for (int i = 0; i < m_SkillCatalogIcon.Length; i++)
			{
				m_SkillCatalogIcon[i].Show( 0f );
			}
			for (int i = 0; i < m_CommandIcon.Length; i++)
			{
				m_CommandIcon[i].SetIconScale(CommandIconScale);
				m_CommandIcon[i].Show( 0f );
			}
		}

		/// <summary>
		/// Maps the tapped icon to a samurai skill or command and its index, then opens the
		/// matching popup. Each of the three popups is created on first use and awaited until
		/// initialized; opening one closes the other two without sound, and a refused open closes
		/// that popup if it was shown. Other presses end the coroutine at once.
		/// </summary>
		public IEnumerator CommandPopupExecute(ePress press)
		{
			eSamuraiSkill skill = eSamuraiSkill.None;
			cSamuraiCommand commandSkill = null;
			cPrefabControllerCommonUICommandSkillButton skillButton = null;
			int index = 0;

			switch (press)
			{
				case ePress.SamuraiSkillNormal1:
				case ePress.SamuraiSkillNormal2:
				case ePress.SamuraiSkillNormal3:
					// Press to icon index, e.g. SamuraiSkillNormal2 - SamuraiSkillNormal1 = 1;
					// index is then replaced by the skill's position in the retention list for the
					// popup and the learning-condition lookup.
					index = press - ePress.SamuraiSkillNormal1;
					skill = m_Samurai.getSamuraiSkill(index);
					skillButton = m_SkillNormalIcon[index];
					index = m_Samurai.getSamuraiSkillRetentionIndex(skill);
					break;
				case ePress.SamuraiSkillCatalog1:
				case ePress.SamuraiSkillCatalog2:
				case ePress.SamuraiSkillCatalog3:
				case ePress.SamuraiSkillCatalog4:
				case ePress.SamuraiSkillCatalog5:
					index = press - ePress.SamuraiSkillCatalog1;
					skill = m_Samurai.getSamuraiSkillRetention(index, true);
					skillButton = m_SkillCatalogIcon[index];
					break;
				case ePress.CommandSkill1:
				case ePress.CommandSkill2:
				case ePress.CommandSkill3:
				case ePress.CommandSkill4:
				case ePress.CommandSkill5:
					index = press - ePress.CommandSkill1;
					commandSkill = m_SamuraiCommand[index];
					break;
				default:
					yield break;
			}

			cSkillLearnConditionData learn = null;
			// Every resolved samurai skill opens the skill popup, and learn is cleared afterwards,
			// so the learning-condition dialog is reached only from the command branch.
			if (skill != eSamuraiSkill.None)
			{
				learn = GetSkillLearnCondition(eBattleSkillType.SamuraiSkill, index);
				if (learn == null || skill != eSamuraiSkill.None)
				{
					// SkillPopupがなかったら作成する
					if (m_SkillPopup == null)
					{
						m_SkillPopup = new cPrefabControllerHomeUIUnitSkillDetailPopup(this.ParentScene);
						yield return m_SkillPopup.Create(eLayer.UI_Over);
						while (!m_SkillPopup.IsInitialize)
						{
							yield return null;
						}
					}

					if (m_SkillPopup.checkEnableOpen(index))
					{
						SoundManager.PlaySE("se002");

						CloseCommandPopup(false);
						CloseNotLearnSkillPopup(false);
						m_SkillPopup.SetSkill(ParamManager.getSamuraiSkillData(skill), index, skillButton.Object.transform, SkillIconHeight);
						m_IsOpenSkill = true;
					}
					else if (m_IsOpenSkill)
					{
						CloseSkillPopup(false);
					}
					learn = null;
				}
			}
			else if (commandSkill != null)
			{
				learn = GetSkillLearnCondition(eBattleSkillType.CommandSkill, index);
				// Command icon i corresponds to command slot i + 2; the popup opens when the slot
				// has no learning condition or already has an action.
				eCommandAction action = m_Samurai.getCommandAction(index + 2, false);
				if (learn == null || action != eCommandAction.None)
				{
					// CommandPopupがなかったら作成する
					if (m_CommandPopup == null)
					{
						m_CommandPopup = new cPrefabControllerHomeUIUnitCommandDetailPopup(this.ParentScene);
						yield return m_CommandPopup.Create(eLayer.UI_Over);
						while (!m_CommandPopup.IsInitialize)
						{
							yield return null;
						}
					}

					if (m_CommandPopup.checkEnableOpen(index))
					{
						SoundManager.PlaySE("se002");

						CloseSkillPopup(false);
						CloseNotLearnSkillPopup(false);
						cCommandActionData data = ParamManager.getCommandActionData(action);
						m_CommandPopup.SetCommand(m_Samurai, data, m_CommandIcon[index].DetailIndex, index, m_IsCatalog.Value, m_CommandIcon[index].Object.transform, CommandIconHeight);
						m_IsOpenCommand = true;
					}
					else if (m_IsOpenCommand)
					{
						CloseCommandPopup(false);
					}
					learn = null;
				}
			}
			// Reached for a command slot that has a learning condition and no action; the dialog
			// then reads the slot's action with the true flag for its display data.
			if (learn != null)
			{
				// NotLearnSkillDialogがなかったら作成する
				if (m_NotLearnSkillDialog == null)
				{
					m_NotLearnSkillDialog = new cPrefabControllerHomeUIUnitSkillLearningConditionDialog(this.ParentScene);
					yield return m_NotLearnSkillDialog.Create(eLayer.UI_Over);
					while (!m_NotLearnSkillDialog.IsInitialize)
					{
						yield return null;
					}
				}

				if (m_NotLearnSkillDialog.checkEnableOpen(index))
				{
					SoundManager.PlaySE("se002");

					CloseSkillPopup(false);
					CloseCommandPopup(false);
					m_IsOpenNotLearnSkill = true;
					if (learn.BattleSkillType == eBattleSkillType.CommandSkill)
					{
						eCommandAction action = m_Samurai.getCommandAction(index + 2, true);
						cCommandActionData data = ParamManager.getCommandActionData(action);
						m_NotLearnSkillDialog.SetCommandSkill(m_Samurai, data, m_CommandIcon[index].DetailIndex, index, learn.ID, m_CommandIcon[index].Object.transform, CommandIconHeight);
					}
					else
					{
						m_NotLearnSkillDialog.SetSamuraiSkill(m_Samurai, ParamManager.getSamuraiSkillData(skill), index, learn.ID, skillButton.Object.transform, SkillIconHeight);
					}
				}
				else if (m_IsOpenNotLearnSkill)
				{
					CloseNotLearnSkillPopup(false);
				}
			}
		}

		/// <summary>
		/// Closes all three popups, playing the close sound for each one that was shown.
		/// </summary>
		public void ClosePopup()
		{
			CloseCommandPopup(true);
			CloseSkillPopup(true);
			CloseNotLearnSkillPopup(true);
		}
		/// <summary>
		/// The open flag is cleared even when the popup was never created or is already hidden.
		/// </summary>
		private void CloseCommandPopup(bool se = false)
		{
			if (m_CommandPopup != null && m_CommandPopup.IsShow)
			{
				if (se) SoundManager.PlaySE("se003");
				m_CommandPopup.Close();
			}
			m_IsOpenCommand = false;
		}
		private void CloseSkillPopup(bool se = false)
		{
			if (m_SkillPopup != null && m_SkillPopup.IsShow)
			{
				if (se) SoundManager.PlaySE("se003");
				m_SkillPopup.Close();
			}
			m_IsOpenSkill = false;
		}
		private void CloseNotLearnSkillPopup(bool se = false)
		{
			if (m_NotLearnSkillDialog != null && m_NotLearnSkillDialog.IsShow)
			{
				if (se) SoundManager.PlaySE("se003");
				m_NotLearnSkillDialog.Close();
			}
			m_IsOpenNotLearnSkill = false;
		}

		/// <summary>
		/// Returns the first entry whose skill type and slot both match, or null when the samurai
		/// has no learning-condition data enabled or nothing matches.
		/// </summary>
		private cSkillLearnConditionData GetSkillLearnCondition(eBattleSkillType type, int index)
		{
			if (!m_Samurai.IsEnableSkillLearnConditionData()) return null;
			var datalist = m_Samurai.GetSkillLearnConditionData();
			foreach (var data in datalist)
			{
				if (type == data.BattleSkillType && data.Slot == index)
				{
					return data;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Falls back to white for an unknown effect id; the three-component Color constructor sets
		/// alpha to 1.
		/// </summary>
		private Color GetRuneSetColor(int id)
		{
			var effenctData = ParamManager.getRuneEffectTypeData().FirstOrDefault(x => x.ID == id);
			if (effenctData == null) return Color.white;
			return new Color(effenctData.Red, effenctData.Green, effenctData.Blue);
		}

		/// <summary>
		/// Below rarity 4 the quests of the max-rarity version are checked. A quest id of 0 means
		/// none. In order: a special quest that is neither playable nor cleared shows a disabled
		/// button with its unlock text; likewise a collab quest, whose text names the player's
		/// kunoichi; else a playable special or collab quest shows an enabled button; else the
		/// button is hidden. Example: special id 0 and a playable collab quest gives an enabled
		/// button.
		/// </summary>
		private void UpdateCharaQuestButton()
		{
			var samurai = m_Samurai;
			// 表示中のキャラクターの特別クエスト開放条件をチェック
			// ★3以下の場合は、★4の特別クエスト開放条件をチェック
			if ((int)samurai.Rare < 4)
			{
				var rarmaxSam = cSamurai.GetRareMaxSamuraiData(samurai.Data);
				if (rarmaxSam != null)
				{
					samurai = new cSamurai(rarmaxSam);
				}
			}
			int specialid = samurai.Data.SpecialCommandQuest;
			int collaboid = samurai.Data.ColloboCommandQuest;
			// まだ必殺クエストが無い場合もある
			cQuestInfomation specialquestcondition = specialid == 0 ? null : ParamManager.QuestTable.get(specialid);
			cQuestInfomation collaboquestcondition = collaboid == 0 ? null : ParamManager.QuestTable.get(collaboid);

			bool show_btn = false;
			bool is_open = false;
			string open_condition = null;

			if(specialquestcondition != null && !specialquestcondition.checkPlayable(eQuestDifficulty.Normal) && !specialquestcondition.checkQuestClear())
			{
				string param = Text.Get("KunoichiIntimacyLevel" + cSamuraiQuestData.QuestKunoichiLevel);
				show_btn = true;
				is_open = false;
				open_condition = string.Format(Text.Get("HomeGrowthDetail_CharaQuestOpen_Special"), param);
			}
			else if (collaboquestcondition != null && !collaboquestcondition.checkPlayable(eQuestDifficulty.Normal) && !collaboquestcondition.checkQuestClear())
			{
				eKunoichi kunoichi = samurai.Data.QuestData.CollaboQuestKunoichi;
				cKunoichi kunoichiData = ParamManager.Player.findKunoichi(kunoichi); // 解放条件はプレイヤーのくのいち
				string kunoichiName = kunoichiData == null ? string.Empty : kunoichiData.Name;
				string intimacyLevel = Text.Get("KunoichiIntimacyLevel" + cSamuraiQuestData.CollaboQuestKunoichiLevel);
				show_btn = true;
				is_open = false;
				// Without that kunoichi on the player side no unlock text is built, so tapping the
				// disabled button shows nothing.
				open_condition = kunoichiData == null ? null : string.Format(Text.Get("HomeGrowthDetail_CharaQuestOpen_Collabo"), kunoichiName, intimacyLevel);
			}
			// どちらか
			else if ((specialquestcondition != null && specialquestcondition.checkPlayable(eQuestDifficulty.Normal)) ||
				     (collaboquestcondition != null && collaboquestcondition.checkPlayable(eQuestDifficulty.Normal)))
			{
				show_btn = true;
				is_open = true;
				open_condition = null;
			}
			else
			{
				show_btn = false;
				is_open = false;
				open_condition = null;
			}

			// The tap handler is replaced on every refresh, so only the current unlock text is
			// shown when the disabled button is tapped.
			setCharaQuestButtonEnable(show_btn, is_open);
			if (open_condition != null)
				m_BtnCharaQuest.OnTapBuzzer = x =>
				{
					if (m_IsLineMessageEnable)
					{
						GenericUI.ShowLineMessage( open_condition,1.5f, eLineMessagePosition.Center);
					}
				};
			else
				m_BtnCharaQuest.OnTapBuzzer = null;
		}

		// キャラクター条件チェック 必殺・共闘共通
		private bool checkCharaQuestCondition(int questID)
		{
			// True when the quest is cleared or currently opened.
			cQuestInfomation quest = ParamManager.QuestTable.get(questID);
			// クリア条件 Or 開催中が達成されていなかったらボタンを非表示にする
			if (!quest.checkQuestClear() && !quest.isOpened)
			{
				return false;
			}

			return true;
		}

		private void setCharaQuestButtonEnable(bool show, bool open)
		{
			// スキル、コマンドモード以外で表示
			CSTransform.SetSafeActive(m_CharaQuestObj, m_IsSimple.Value || m_IsCatalog.Value ? false : show);
			m_BtnCharaQuest.Mode = open ? eBtnInputMode.Enable : eBtnInputMode.Disable;
		}
	}
}
