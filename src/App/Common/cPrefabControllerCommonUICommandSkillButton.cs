/*
 * A button that holds either a hex command icon or a skill icon under its IconParent node. Create
 * loads the icon and button prefabs for one button; createArray loads each prefab once and uses it
 * for every button in an array. The SetCommand and SetSkill methods fill the icon, enable or
 * disable the button, and hide IconParent for missing entries. They also copy the IconParent
 * widget depth to the icon before showing it. Command setters use m_CommandIcon and skill setters
 * use m_SkillIcon, so each needs a button created with the matching isCmd. The preloader starts
 * loading the same three bundles, chosen by flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.UI;

namespace Samurai.App.Common {

public class cPrefabControllerCommonUICommandSkillButton : aPrefabController {
	/// <summary>
	/// Default IconParent scale for command icons, used by Create and by createArray when no scale
	/// is given.
	/// </summary>
	const float COM_SCALE = 0.56f;

	Samurai.UI.cMbUIControlIndexer m_Indexer = null;
	Samurai.UI.cMbUIControlButton   m_Button = null;

	bool m_press = false;
	/// <summary>
	/// Assigned in Awake; every setter shows, hides, scales or reads depth through it.
	/// </summary>
	GameObject m_IconParent = null;

	cPrefabControllerCommonUISkillIcon m_SkillIcon = null;		//Skill用
	cPrefabControllerCommonUIHexIcon m_CommandIcon = null;	//Command用

	/// <summary>
	/// Stays -1 until the second SetCommandData overload stores a value.
	/// </summary>
	int m_DetailIndex = -1;

	//--------------------------------------
	public cPrefabControllerCommonUICommandSkillButton (aSceneController parentScene) : base(parentScene) {} //コンストラクタ

    //-[public メソッド]----------------------------------------
    //ボタンが押された？
    public bool Press {
        get { return m_press; }
    }
    //ローディング中？
    public bool IsLoading {
        // True while either attached icon is still loading; false when no icon is attached.
        get {
            if (m_SkillIcon != null && m_SkillIcon.IsLoading) return true;
            if (m_CommandIcon != null && m_CommandIcon.IsLoading) return true;
            return false;
        }
    }
    //アイコン親GameObject
    public GameObject IconParent {
        get { return m_IconParent; }
    }
    //SkillIcon
    public cPrefabControllerCommonUISkillIcon SkillIcon {
        set { m_SkillIcon = value; }
    }
    //CommandIcon
    public cPrefabControllerCommonUIHexIcon CommandIcon {
        set { m_CommandIcon = value; }
    }
    //詳細インデックス
    public int DetailIndex {
        get { return m_DetailIndex; }
    }

    //シーン作成
    public IEnumerator Create(bool isCmd, eLayer layer = eLayer.UI) {
        cResourceManager rm = ParentScene.ResourceManager;

        //--Icon生成
        cAssetBundle ab;
        // The icon is made first; IconParent exists only after the button prefab below is
        // instantiated.
        if (isCmd) { //Command
            ab = rm.Load("UI/Common/UIHexIcon");
            while (ab.IsLoading) yield return null;

            m_CommandIcon = new cPrefabControllerCommonUIHexIcon(ParentScene);
            rm.InstantiatePrefabUI(ab.Object, m_CommandIcon, layer);

            ab.Unload();
        } else { //Skill
            ab = rm.Load("UI/Common/UISkillIcon");
            while (ab.IsLoading) yield return null;

            m_SkillIcon = new cPrefabControllerCommonUISkillIcon(ParentScene);
            rm.InstantiatePrefabUI(ab.Object, m_SkillIcon, layer);

            ab.Unload();
        }

        //---アイコン表示ボタン
        ab = rm.Load("UI/Common/UICommandSkillButton");
        while (ab.IsLoading) yield return null;

        rm.InstantiatePrefabUI(ab.Object, this, layer);

        ab.Unload();

        //---アイコンとボタンを紐づけ
        if (isCmd) {
            // Only command icons are scaled; a skill icon keeps its prefab scale.
            SetIconScale(COM_SCALE);
            m_CommandIcon.setRootObject(m_IconParent, false, true);
            m_CommandIcon.Object.transform.localPosition = Vector3.zero;
        } else {
            m_SkillIcon.setRootObject(m_IconParent, false, true);
            m_SkillIcon.Object.transform.localPosition = Vector3.zero;
        }
    } //Create()

    public static IEnumerator createArray(aSceneController parentScene, cPrefabControllerCommonUICommandSkillButton[] array, bool isCmd, float scale = -1.0f, eLayer layer = eLayer.UI) {
        // A null or empty array returns before any bundle is loaded.
        if (array == null) yield break;
        if (array.Length == 0) yield break;

        cResourceManager rm = parentScene.ResourceManager;

        //---アイコン表示ボタン
        cAssetBundle ab = rm.Load("UI/Common/UICommandSkillButton");
        while (ab.IsLoading) yield return null;

        // Elements are replaced in place, so the caller's array holds the new buttons.
        for (int i = 0; i < array.Length; ++i) {
            array[i] = new cPrefabControllerCommonUICommandSkillButton(parentScene);
            rm.InstantiatePrefabUI(ab.Object, array[i], layer);
        }

        ab.Unload();

        //--Icon生成
        if (isCmd) { //Command
            ab = rm.Load("UI/Common/UIHexIcon");
            while (ab.IsLoading) yield return null;

            for (int i = 0; i < array.Length; ++i) {
                cPrefabControllerCommonUIHexIcon hex_icon = new cPrefabControllerCommonUIHexIcon(parentScene);
                rm.InstantiatePrefabUI(ab.Object, hex_icon, layer);

                // -1 means no scale was given. Example: the default gives 0.56, and passing 0.8
                // gives 0.8.
                float com_scale = (scale != -1.0f) ? scale : COM_SCALE;
                array[i].IconParent.transform.localScale = new Vector3(com_scale, com_scale, 1.0f);

                array[i].SetIconParent(hex_icon);
                array[i].CommandIcon = hex_icon;
            }

            ab.Unload();

        } else { //Skill
            ab = rm.Load("UI/Common/UISkillIcon");
            while (ab.IsLoading) yield return null;

            for (int i = 0; i < array.Length; ++i) {
                cPrefabControllerCommonUISkillIcon skill_icon = new cPrefabControllerCommonUISkillIcon(parentScene);
                rm.InstantiatePrefabUI(ab.Object, skill_icon, layer);

                array[i].SetIconParent(skill_icon);
                array[i].SkillIcon = skill_icon;
            }

            ab.Unload();
        }
    }

    //スケール設定
    public void SetIconScale(float scale) {
        // Returns without effect when called before Awake has set IconParent.
        if (m_IconParent == null) return;
        m_IconParent.transform.localScale = new Vector3(scale, scale, 1.0f);
    }
    //--Iconの親設定
    public void SetIconParent(aPrefabControllerCommonUIActor2DIcon icon) {
        // Places the icon at IconParent's origin and registers it as a child controller.
        icon.setRootObject(m_IconParent, false, true);
        icon.Object.transform.localPosition = Vector3.zero;

        AddChildPrefabController(icon);
    }
	//コマンドのデータ設定。　額縁データを設定。
	public void SetCommandData(cKunoichi kunoichi, int index, bool active_notLearn = false, bool for_home = false, bool is_quest = false, bool show_cost = true) {
		eKunoichiCommand command_id = kunoichi.Data.getCommand(index);

		//ボタンをチェックしID設定
		if (command_id == eKunoichiCommand.None) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}

		CSTransform.SetSafeActive(m_IconParent,true);
		m_Button.Mode = eBtnInputMode.Enable;
		cKunoichiCommandData data = GameManager.ParamManager.getKunoichiCommandData(command_id);
		cKunoichiData kunoichi_data = kunoichi.Data;
		//額縁データ設定
		m_CommandIcon.setIconData(data, kunoichi, is_quest, show_cost);
		if (for_home) {
			// Overrides the value that setIconData set, so it must come after that call.
			m_CommandIcon.EnoughMP = true;	//家画面時、コスト管理などNoneで固定
		}

		//習得判定
		if( kunoichi_data.getCommandLevel(index) > kunoichi.Grade ){
			if( active_notLearn == false ){
				m_Button.Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive(m_IconParent,false);
			}
			m_CommandIcon.setGray(true);
		}else{
			m_CommandIcon.setGray(false);
		}

		// The icon takes the IconParent widget's depth, so IconParent must carry a UIWidget.
		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_CommandIcon.SetDepth(depth);
		m_CommandIcon.Show(0.0f);
	}


	//コマンドのデータ設定。　武器色データを設定。
	public void SetCommandData(cSamurai samurai, cCommandActionData data, int com_index, int detail_index = -1, bool for_home = false, bool is_quest = false ,bool show_cost = true, bool noUpdateIcon=false, bool grayout = false) {
		// Stored before the null checks, so DetailIndex updates even when the method returns
		// early.
		m_DetailIndex = detail_index;

		if (samurai == null || data == null) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}
		if (data.ID == eCommandAction.None) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}

		m_Button.Mode = eBtnInputMode.Enable;
		CSTransform.SetSafeActive(m_IconParent,true);

		// Grayed-out commands never show their cost.
		m_CommandIcon.setIconData(data, samurai, is_quest, show_cost && !grayout, noUpdateIcon);
		if (for_home) {
			m_CommandIcon.EnoughMP = true;	//家画面時、コスト管理などNoneで固定
		}
		m_CommandIcon.setGray(grayout);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_CommandIcon.SetDepth(depth);
		m_CommandIcon.Show(0.0f);
	}

	public void SetCommandEmpty() {
		// Empty and Blank both disable the button but keep the icon visible; they differ only in
		// setEmpty versus setBlank.
		m_Button.Mode = eBtnInputMode.Disable;
		CSTransform.SetSafeActive(m_IconParent, true);

		m_CommandIcon.setEmpty();
		m_CommandIcon.setGray(false);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_CommandIcon.SetDepth(depth);
		m_CommandIcon.Show(0.0f);
	}

	public void SetCommandBlank() {
		m_Button.Mode = eBtnInputMode.Disable;
		CSTransform.SetSafeActive(m_IconParent, true);

		m_CommandIcon.setBlank();
		m_CommandIcon.setGray(false);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_CommandIcon.SetDepth(depth);
		m_CommandIcon.Show(0.0f);
	}

	public void SetSkillData(cKunoichi kunoichi, int index, bool active_notLearn = false, bool icon_gray = true ) {
		eKunoichiSkill skill_id = kunoichi.Data.getSkill( index);

		//ボタンをチェックしID設定
		if (skill_id == eKunoichiSkill.None) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}

		m_Button.Mode = eBtnInputMode.Enable;
		CSTransform.SetSafeActive(m_IconParent,true);
		cKunoichiSkillData data = GameManager.ParamManager.getKunoichiSkillData(skill_id);
		cKunoichiData kunoichi_data = kunoichi.Data;
		m_SkillIcon.setIcon(data);
		//スキルLv不足判定
		if( kunoichi_data.getSkillLevel(index) > kunoichi.Grade ){
			if( active_notLearn == false ){
				m_Button.Mode = eBtnInputMode.Disable;
				CSTransform.SetSafeActive(m_IconParent,false);
			}
			m_SkillIcon.setGray(true);
		}else{
			m_SkillIcon.setGray(false);
		}
		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_SkillIcon.SetDepth(depth);
		m_SkillIcon.Show(0.0f);
	}

	public void SetSkillData(cSamuraiSkillData skill, bool isLearn = true) {
		// The ID is compared as an int against the None value.
		if (skill.ID == (int)eSamuraiSkill.None) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}

		m_Button.Mode = eBtnInputMode.Enable;
		// An unlearned skill is grayed but stays pressable.
		m_SkillIcon.setGray(!isLearn);
		CSTransform.SetSafeActive(m_IconParent,true);

		m_SkillIcon.setIcon(skill);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_SkillIcon.SetDepth(depth);
		m_SkillIcon.Show(0.0f);
	}

	public void SetSkillData(cSamurai samurai, int index) {
		// Gray state is not set here, so any gray set by an earlier call remains.
		eSamuraiSkill skill_id = samurai.getSamuraiSkill(index);

		//ボタンをチェックしID設定
		if (skill_id == eSamuraiSkill.None) {
			m_Button.Mode = eBtnInputMode.Disable;
			CSTransform.SetSafeActive(m_IconParent,false);
			return;
		}

		m_Button.Mode = eBtnInputMode.Enable;
		CSTransform.SetSafeActive(m_IconParent,true);

		cSamuraiSkillData data = GameManager.ParamManager.getSamuraiSkillData(skill_id);
		m_SkillIcon.setIcon(data);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_SkillIcon.SetDepth(depth);
		m_SkillIcon.Show(0.0f);
	}

	public void SetSkillEmpty() {
		m_Button.Mode = eBtnInputMode.Disable;
		CSTransform.SetSafeActive(m_IconParent, true);

		m_SkillIcon.setEmpty();
		m_SkillIcon.setGray (false);

		UIWidget t_widget = m_IconParent.GetComponent<UIWidget>();
		int depth = t_widget.depth;
		m_SkillIcon.SetDepth(depth);
		m_SkillIcon.Show(0.0f);
	}

	//ボタン有効設定
	public eBtnInputMode ButtonMode {
		set { m_Button.Mode = value;}
	}

	//-[public override メソッド]----------------------------------------
	public override void Awake() {
		m_Indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
		m_Button = m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("Button");
		m_IconParent = m_Indexer.getGameObject("IconParent");

		ShowInit();
	}

	public override void Start() {
		InitializeEnd();
	}

	public override void Update() {
		if( IsInitialize == false )
			return;

		if( IsPlaying )
			return;

		// True only in the frame where the button reports Release.
		m_press = m_Button.State == eBtnState.Release;
	}

	public override void OnDestroy() {
		// Both icons are destroyed with the button, whichever of the two is attached.
		if( m_SkillIcon != null ) 		m_SkillIcon.Destroy(true);
		if( m_CommandIcon != null )		m_CommandIcon.Destroy(true);
	}

}

public class cCommandSkillButtonPreloader : aAssetBundlePreloader {
	/// <summary>
	/// Bit flags. Combined values such as CommandAndSkill pass the check for each flag they
	/// contain.
	/// </summary>
	public enum eMode { //ロード対象
		Skill		= 1 << 0,
		Command		= 1 << 1,
		CommandSkillButton = 1 << 2,

		//以下は参照用
		CommandAndSkill		= Command |Skill,
		All 				= Skill     |Command|CommandSkillButton,
	}

	eMode m_Mode;	//対象モード

	/// <summary>
	/// With no argument, all three bundles are loaded.
	/// </summary>
	public cCommandSkillButtonPreloader(eMode mode = eMode.All) {
		m_Mode = mode;
	}

	public override void StartLoad(cResourceManager rm) {
		if (checkFlag(eMode.CommandSkillButton))StartLoadAssetBundle(rm,"UI/Common/UICommandSkillButton");
		if (checkFlag(eMode.Skill))				StartLoadAssetBundle(rm,"UI/Common/UISkillIcon");
		if (checkFlag(eMode.Command))			StartLoadAssetBundle(rm,"UI/Common/UIHexIcon");
	}

	bool checkFlag(eMode flag) {
		// True when the mode shares any bit with flag. Example: CommandAndSkill passes both the
		// Skill and the Command checks.
		return (m_Mode & flag) != 0;
	}
}

}
