/*
 * Shows a modal popup describing a weapon's special effect. The static ExecWeaponUniqueEffectPopUp
 * drives the whole sequence: Create, wait for initialization, Setup, execute, then Destroy. Create
 * builds samurai objects from the weapon's special and personal data, picks one display mode from
 * the special data, and loads only the icon prefabs that mode needs. It then instantiates the
 * popup and attaches the children under named anchors. Setup fills the thumbnail, the name and the
 * section for that mode, and sets the dialog height. execute shows the popup, polls for a back
 * press, hides it and releases the thumbnail atlas.
 */
using System.Collections;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// 武器の特殊効果を表示するポップアップ.
    /// </summary>
    public class cPrefabControllerCommonUIWeaponUniqueEffectPopup : aPrefabController
    {        
        /// <summary>
        /// Dialog height per mode: command and skill share the tallest layout, the weapon-effect
        /// layout is shorter, and None uses the shortest.
        /// </summary>
        private const int DIALOG_HEIGHT_COMMANDSKILL = 570;
        private const int DIALOG_HEIGHT_EFFECT = 452;
        private const int DIALOG_HEIGHT_NONE = 338;

        /// <summary>
        /// Chosen once in Create and read by the switches in both Create and Setup, so Setup must
        /// run on the same instance after Create.
        /// </summary>
        enum eMode
        {
            None,
            Command,
            Skill,
            WeaponEffect
        }
        /// <summary>
        /// Set in every branch of the mode selection in Create.
        /// </summary>
        eMode m_Mode;

        //----

        Samurai.UI.cMbUIControlButton m_BackFilterButton;
        UIWidget m_Dialog;
        GameObject m_SamuraiThumbParent;
        UILabel m_SamuraiName;
        cPrefabControllerCommonSamuraiThumb m_SamuraiThumb;
        Samurai.App.UICommon.cMbUICommonWeaponStatusSubParam m_SubParams;
        GameObject m_Main_Command;
        GameObject m_CommandParentBefore;
        GameObject m_CommandParentAfter;
        UILabel m_CommandName;
        UILabel m_CostTitle;
        UILabel m_Cost;
        UILabel m_Limit;
        UILabel m_CommandInfo;
        cPrefabControllerCommonUIHexIcon m_CommandIcon_Before;
        cPrefabControllerCommonUIHexIcon m_CommandIcon_After;
        GameObject m_Main_Skill;
        GameObject m_SkillParentBefore;
        GameObject m_SkillParentAfter;
        UILabel m_SkillName;
        UILabel m_SkillInfo;
        cPrefabControllerCommonUISkillIcon m_SkillIcon_Before;
        cPrefabControllerCommonUISkillIcon m_SkillIcon_After;
        GameObject m_Main_Effect;
        UISprite m_EffectIcon;
        UILabel m_EffectName;

        //----

        cWeaponSpecialData m_SpecialData;
        cWeaponPersonalData m_PersonalData;

        /// <summary>
        /// Each is built from the first entry of its data's Samurai array. Each stays null when
        /// that data is missing or its first entry is None.
        /// </summary>
        cSamurai m_SpecialSamurai = null;
        cSamurai m_PersonalSamurai = null;

        public cPrefabControllerCommonUIWeaponUniqueEffectPopup(aSceneController parentScene) : base(parentScene) { }

        //プロトタイプからインスタンスを生成する
        public IEnumerator Create(cWeapon weapon, eLayer layer)
        {
            // weapon.Data is read without a check; the static entry point rejects a null weapon
            // before reaching here.
            m_SpecialData = weapon.Data.SpecialData;
            m_PersonalData = weapon.Data.PersonalData;

            //--- サムライ作成
            if (m_SpecialData != null && m_SpecialData.Samurai[0] != eSamurai.None)
            {
                // Only the first entry of the Samurai array is used; any later entries are
                // ignored.
                cSamuraiData d = GameManager.ParamManager.getSamuraiData(m_SpecialData.Samurai[0]);
                m_SpecialSamurai = new cSamurai(d);
            }
            if (m_PersonalData != null && m_PersonalData.Samurai[0] != eSamurai.None)
            {
                cSamuraiData d = GameManager.ParamManager.getSamuraiData(m_PersonalData.Samurai[0]);
                m_PersonalSamurai = new cSamurai(d);
            }

            //Rootが生成されていなかったら生成する
            if (cUtility.GetRoot(layer, true) == null)
            {
                // The root for the target layer is created and awaited before any prefab is
                // instantiated into that layer.
                yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
            }

            cResourceManager rm = ParentScene.ResourceManager;

            m_SamuraiThumb = new cPrefabControllerCommonSamuraiThumb(ParentScene);
            // The thumbnail is created in every mode, including None. Setup always assigns it a
            // samurai, and execute always releases its atlas.
            yield return cGameManager.StartCoroutine(m_SamuraiThumb.create(layer, 1.0f));

            cAssetBundle ab;
            // Mode priority is CommandFront, then SkillFront, then Effect. For example, special
            // data that has both a command and a skill shows only the command. PersonalData never
            // affects the mode.
            if (m_SpecialData != null && m_SpecialData.CommandFront != eCommandAction.None)
            {
                m_Mode = eMode.Command;

                //技アイテム生成
                ab = rm.Load("UI/Common/UIHexIcon");
                while(ab.IsLoading)
                {
                    yield return null;
                }
                m_CommandIcon_Before = new cPrefabControllerCommonUIHexIcon(ParentScene);
                m_CommandIcon_After = new cPrefabControllerCommonUIHexIcon(ParentScene);
                // The same loaded bundle object is instantiated twice, once for the before icon
                // and once for the after icon.
                rm.InstantiatePrefabUI(ab.Object, m_CommandIcon_Before, layer, string.Empty);
                rm.InstantiatePrefabUI(ab.Object, m_CommandIcon_After, layer, string.Empty);
                ab.Unload(false);
            }
            else if (m_SpecialData != null && m_SpecialData.SkillFront != eSamuraiSkill.None)
            {
                m_Mode = eMode.Skill;

                //スキルアイテム生成
                ab = rm.Load("UI/Common/UISkillIcon");
                while (ab.IsLoading)
                {
                    yield return null;
                }
                m_SkillIcon_Before = new cPrefabControllerCommonUISkillIcon(ParentScene);
                m_SkillIcon_After = new cPrefabControllerCommonUISkillIcon(ParentScene);
                rm.InstantiatePrefabUI(ab.Object, m_SkillIcon_Before, layer, string.Empty);
                rm.InstantiatePrefabUI(ab.Object, m_SkillIcon_After, layer, string.Empty);
                ab.Unload(false);
            }
            else if (m_SpecialData != null && m_SpecialData.Effect != eWeaponEffect.None)
            {
                // Weapon-effect mode needs no extra prefab, because its sprite and label already
                // belong to the popup prefab.
                m_Mode = eMode.WeaponEffect;
            }
            else
            {
                m_Mode = eMode.None;
            }

            //----------------------------
            // 実体生成
            //----------------------------
            ab = rm.Load("UI/Common/UIWeaponUniqueEffectPopup");
            while (ab.IsLoading)
            {
                yield return null;
            }
            // SetParent below reads anchor fields that Awake binds, so it depends on those fields
            // being set once the popup has been instantiated.
            rm.InstantiatePrefabUI(ab.Object, this, layer, string.Empty);
            ab.Unload(false);

            //----------------------------
            // 子と親のつなぎ
            //----------------------------
            SetParent(m_SamuraiThumb, m_SamuraiThumbParent);

            // Only the icons created for the chosen mode are attached. In the None and
            // WeaponEffect modes, the icon fields stay null.
            switch (m_Mode)
            {
                case eMode.Command:
                    SetParent(m_CommandIcon_Before, m_CommandParentBefore);
                    SetParent(m_CommandIcon_After, m_CommandParentAfter);
                    break;
                case eMode.Skill:
                    SetParent(m_SkillIcon_Before, m_SkillParentBefore);
                    SetParent(m_SkillIcon_After, m_SkillParentAfter);
                    break;
                case eMode.None:
                    break;
                case eMode.WeaponEffect:
                    break;
            }

            // The "Grid" sub-parameter component may be absent from the prefab; the weapon's sub
            // parameters are then not shown.
            if (m_SubParams != null)
            {
                m_SubParams.SetWeapon(weapon);
            }
        }

        /// <summary>
        /// 子と親を紐づける
        /// </summary>
        /// <param name="target"></param>
        /// <param name="parent"></param>
        private void SetParent(aPrefabController target, GameObject parent)
        {
            // Registers the target as a child controller, moves its GameObject under the anchor,
            // and resets local position and scale. The child then sits at the anchor's origin at
            // unit scale, whatever transform it had after instantiation.
            AddChildPrefabController(target);
            CSTransform.SetParent(target.Object, parent, true);
            target.Object.transform.localPosition = Vector3.zero;
            target.Object.transform.localScale = Vector3.one;
        }
        
        /// <summary>
        /// 読み込みが終わってからセットアップ.
        /// </summary>
        /// <returns></returns>
        public IEnumerator Setup()
        {
            //---ここから、下のUIPrefabControllerが生成されて、値を入れられるようになったよ
            if (m_SpecialSamurai != null)
            {
                // The special samurai takes priority over the personal one for both the thumbnail
                // and the name label.
                m_SamuraiThumb.setSamurai(m_SpecialSamurai, eSamuraiThumbType.Simple);
                yield return cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());

                //NGWordはサムライの名前は対象外。
                m_SamuraiName.text = m_SpecialSamurai.Name;
            }
            else
            {
                // Reached when there is no special samurai; m_PersonalSamurai may also be null
                // here.
                m_SamuraiThumb.setSamurai(m_PersonalSamurai, eSamuraiThumbType.Simple);
                yield return cGameManager.StartCoroutine(m_SamuraiThumb.loadAtlas());

                //NGWordはサムライの名前は対象外。
                m_SamuraiName.text = m_PersonalSamurai != null ? m_PersonalSamurai.Name : string.Empty;
            }

            switch (m_Mode)
            {
                case eMode.Command:
                    CSTransform.SetSafeActive(m_Main_Command, true);
                    CSTransform.SetSafeActive(m_Main_Skill, false);
                    CSTransform.SetSafeActive(m_Main_Effect, false);

                    // Command and Skill both use the taller height, 570, compared with 452 for an
                    // effect and 338 for none.
                    m_Dialog.height = DIALOG_HEIGHT_COMMANDSKILL;

                    // The before icon is the special samurai's current command at
                    // CommandFrontIndex. The after icon is the weapon's CommandFront, so the two
                    // icons show what the weapon replaces.
                    cCommandActionData before_Command = GameManager.ParamManager.getCommandActionData(m_SpecialSamurai.getCommandAction(m_SpecialData.CommandFrontIndex, true));
                    // EnoughMP is set to true on both icons before setIconData.
                    m_CommandIcon_Before.EnoughMP = true;
                    m_CommandIcon_Before.setIconData(before_Command, null, false, false, false);
                    m_CommandIcon_Before.SetDepth(150);
                    cCommandActionData after_Command = GameManager.ParamManager.getCommandActionData(m_SpecialData.CommandFront);
                    m_CommandIcon_After.EnoughMP = true;
                    m_CommandIcon_After.setIconData(after_Command, null, false, false, false);
                    m_CommandIcon_After.SetDepth(150);
                    // dispChange(true) is called only on the after icon.
                    m_CommandIcon_After.dispChange(true);

                    // FlagHP chooses both the cost title and its format string. The Cost label
                    // then formats the command's MP value with that format.
                    m_CostTitle.text = after_Command.FlagHP ? Text.Get("CommandPopUpCostTitle_HP") : Text.Get("CommandPopUpCostTitle_CP");
                    string cost_format = after_Command.FlagHP ? Text.Get("CommandPopUpCost_HP") : Text.Get("CommandPopUpCost_CP");
                    m_Cost.text = string.Format(cost_format, after_Command.MP);
                    // The limit label is active only when UsageCount is above zero. Its text is
                    // still written when it is hidden, for example "0" formatted into the limit
                    // string.
                    CSTransform.SetSafeActive(m_Limit.gameObject, after_Command.UsageCount > 0);
                    m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), after_Command.UsageCount);

                    m_CommandName.text = after_Command.Name;

                    m_CommandInfo.text = after_Command.Flavor;
                    break;
                case eMode.Skill:
                    CSTransform.SetSafeActive(m_Main_Command, false);
                    CSTransform.SetSafeActive(m_Main_Skill, true);
                    CSTransform.SetSafeActive(m_Main_Effect, false);

                    m_Dialog.height = DIALOG_HEIGHT_COMMANDSKILL;

                    // Mirrors the command branch: the before icon is the samurai's skill at
                    // SkillFrontIndex, and the after icon is the weapon's SkillFront.
                    cSamuraiSkillData before_Skill = GameManager.ParamManager.getSamuraiSkillData(m_SpecialSamurai.getSamuraiSkillRetention(m_SpecialData.SkillFrontIndex, true));
                    m_SkillIcon_Before.setIcon(before_Skill);
                    m_SkillIcon_Before.SetDepth(150);
                    cSamuraiSkillData after_Skill = GameManager.ParamManager.getSamuraiSkillData(m_SpecialData.SkillFront);
                    m_SkillIcon_After.setIcon(after_Skill);
                    m_SkillIcon_After.SetDepth(150);

                    m_SkillName.text = after_Skill.Name;
                    m_SkillInfo.text = after_Skill.Flavor;
                    break;
                case eMode.WeaponEffect:
                    CSTransform.SetSafeActive(m_Main_Command, false);
                    CSTransform.SetSafeActive(m_Main_Skill, false);
                    CSTransform.SetSafeActive(m_Main_Effect, true);

                    m_Dialog.height = DIALOG_HEIGHT_EFFECT;

                    // The sprite name comes from a static mapping on the samurai thumbnail class,
                    // and the label comes from a separate text lookup for the same effect.
                    m_EffectIcon.spriteName = cPrefabControllerCommonSamuraiThumb.getWeaponEffect(m_SpecialData.Effect);
                    m_EffectName.text = Utility.getWeaponEffectText(m_SpecialData.Effect);
                    break;
                case eMode.None:
                    // No main section is active in None mode, so only the thumbnail, name and sub
                    // parameters are visible.
                    CSTransform.SetSafeActive(m_Main_Command, false);
                    CSTransform.SetSafeActive(m_Main_Skill, false);
                    CSTransform.SetSafeActive(m_Main_Effect, false);

                    m_Dialog.height = DIALOG_HEIGHT_NONE;
                    break;
            }
        }

        /// <summary>
        /// 実行
        /// </summary>
        /// <returns></returns>
        private IEnumerator execute()
        {
            // Plays se009 on open; se003 is played on close.
            Show(0.0f);
            SoundManager.PlaySE("se009");

            while (true)
            {
                //---ボタンのリリースをポーリングして調べる#
                if ((m_BackFilterButton.State == eBtnState.Release) || this.BackButton)
                {
                    break;
                }
                yield return null;
            }

            Hide(0.0f);
            SoundManager.PlaySE("se003");
            // Waits until the hide has stopped playing, then releases the atlas that Setup loaded.
            while (IsPlaying)
            {
                yield return null;
            }
            yield return cGameManager.StartCoroutine(m_SamuraiThumb.releaseAtlas());
        }

        //--------------------------------------- ライフサイクル

        public override void Awake()
        {
            Samurai.UI.cMbUIControlIndexer indexer = Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();

            m_BackFilterButton = indexer.getComponent<Samurai.UI.cMbUIControlButton>("BackFilterButton");
            m_Dialog = indexer.getComponent<UIWidget>("Dialog");
            m_SamuraiThumbParent = indexer.getGameObject("SamuraiThumbParent");
            m_SamuraiName = indexer.getComponent<UILabel>("SamuraiName");
            // The sub-parameter component is looked up under the name "Grid".
            m_SubParams = indexer.getComponent<Samurai.App.UICommon.cMbUICommonWeaponStatusSubParam>("Grid");
            m_Main_Command = indexer.getGameObject("Main_Command");
            m_CommandParentBefore = indexer.getGameObject("CommandParentBefore");
            m_CommandParentAfter = indexer.getGameObject("CommandParentAfter");
            m_CommandName = indexer.getComponent<UILabel>("CommandName");
            m_CostTitle = indexer.getComponent<UILabel>("CostTitle");
            m_Cost = indexer.getComponent<UILabel>("Cost");
            m_Limit = indexer.getComponent<UILabel>("Limit");
            m_CommandInfo = indexer.getComponent<UILabel>("CommandInfo");
            m_Main_Skill = indexer.getGameObject("Main_Skill");
            m_SkillParentBefore = indexer.getGameObject("SkillParentBefore");
            m_SkillParentAfter = indexer.getGameObject("SkillParentAfter");
            m_SkillName = indexer.getComponent<UILabel>("SkillName");
            m_SkillInfo = indexer.getComponent<UILabel>("SkillInfo");
            m_Main_Effect = indexer.getGameObject("Main_Effect");
            m_EffectIcon = indexer.getComponent<UISprite>("EffectIcon");
            m_EffectName = indexer.getComponent<UILabel>("EffectName");
            m_childHideOff = true;

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false) return;
            if (IsPlaying == true) return;
        }

        /// <summary>
        /// 武器特殊効果を表示する.
        /// </summary>
        /// <param name="weapon"></param>
        /// <param name="layer"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public static IEnumerator ExecWeaponUniqueEffectPopUp(cWeapon weapon, aSceneController parent, eLayer layer = eLayer.UI_Over)
        {
            // Returns without showing anything when the weapon is null.
            if (weapon == null) yield break;

            //特殊効果がひとつもなかったらポップアップを表示しない
            if (weapon.Data.SpecialData == null && weapon.Data.PersonalData == null) yield break;

            cPrefabControllerCommonUIWeaponUniqueEffectPopup ui = new cPrefabControllerCommonUIWeaponUniqueEffectPopup(parent);

            yield return cGameManager.StartCoroutine(ui.Create(weapon, layer));

            while (ui.IsInitialize == false) yield return null;

            yield return cGameManager.StartCoroutine(ui.Setup());

            yield return cGameManager.StartCoroutine(ui.execute());

            // Destroyed only after execute returns, which happens once the hide has finished and
            // the atlas is released.
            ui.Destroy(true);
            ui = null;
        }
    }
}
