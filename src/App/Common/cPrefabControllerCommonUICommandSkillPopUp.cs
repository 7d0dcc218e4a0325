/*
 * Shows a popup describing one of a samurai's commands, skills or combined commands, with an arrow
 * pointing at the tapped icon and the popup body placed by an offset. create builds two icon
 * buttons, then instantiates the popup prefab and parents both icons under the skill parent object
 * that Awake looked up. Callers then use set, setSkill or setMulti. Each of these hides the other
 * icon, toggles the cost, limit and level rows, moves an arrow and fills the name, text and
 * element from the parameter data. Update records each frame whether the cancel button was
 * released, and callers read that through Cancel.
 */
namespace Samurai.App.Common
{
    using System.Collections;
    using Samurai.UI;
    using UnityEngine;

    /// <summary>
    /// 合技/奥義ポップアップ.
    /// </summary>
    public class cPrefabControllerCommonUICommandSkillPopUp : aPrefabController
    {
        /// <summary>
        /// アイコンのDepth.
        /// </summary>
        private const int ICON_DEPTH = 300;

        /// <summary>
        /// アイコン差分X.
        /// </summary>
        private const int IconDiff = 106; 
        /// <summary>
        /// Arrow step per skill slot in setSkill: each skill index moves the arrow 64 units right
        /// of its default position.
        /// </summary>
        private const int IconDiff_Skill = 64;
        /// <summary>
        /// Arrow step per command slot used by set when it is called for the samurai detail screen;
        /// otherwise set uses IconDiff.
        /// </summary>
        private const int IconDiff_Detail = 106;

        /// <summary>
        /// Name label positions: the COMMAND pair is used while the cost, limit and level rows are
        /// shown, the SKILL pair while they are hidden, so the name takes the space the rows leave.
        /// </summary>
        private const float COMMAND_NAME_POS_X = -132.0f;
        private const float SKILL_NAME_POS_X = -164.0f;
        private const float COMMAND_NAME_POS_Y = 63.0f;
        private const float SKILL_NAME_POS_Y = 46.0f;

        /// <summary>
        /// Fixed placement for setMulti: X and Y place the popup body and ARROW_X and ARROW_Y place
        /// the multi arrow, each shifted by the icon position passed in.
        /// </summary>
        public static class cOffsetMulti
        {
            // 合技
            public const float X = +160.0f;
            public const float Y = +130.0f;

            public const float ARROW_X = -141.0f;
            public const float ARROW_Y = -101.0f;

        }

        /// <summary>
        /// 矢印.
        /// </summary>
        private GameObject m_Arrow;
        /// <summary>
        /// Arrow position read from the prefab in Awake; set and setSkill add their per-slot steps
        /// to it, so it must be captured before any call moves the arrow.
        /// </summary>
        private float m_DefaultArrowPos_x;
        private float m_DefaultArrowPos_y;

        /// <summary>
        /// 矢印 合技/奥義用.
        /// </summary>
        private GameObject m_Arrow_Multi;

        /// <summary>
        /// 名前.
        /// </summary>
        private UILabel m_Name;

        /// <summary>
        /// テキスト.
        /// </summary>
        private UILabel m_Text;

        /// <summary>
        /// 属性.
        /// </summary>
        private UISprite m_Element;

        /// <summary>
        /// オフセット.
        /// </summary>
        private GameObject m_Offset;

        /// <summary>
        /// Cancel button whose release state Update copies into m_Cancel.
        /// </summary>
        private cMbUIControlButton m_CancelButton;

        /// <summary>
        /// キャンセルが押されたか(true==押された).
        /// </summary>
        private bool m_Cancel;

        //------------------------------------------------
        // スキルアイコン.
        //------------------------------------------------

        /// <summary>
        /// スキルアイコン.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton m_SkillIcon;

        /// <summary>
        /// コマンドアイコン.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton m_CommandIcon;

        /// <summary>
        /// スキル親.
        /// </summary>
        private GameObject m_SkillParent;

        /// <summary>
        /// Cost row root; ActiveCommandInfos hides or shows it together with the limit and level
        /// rows.
        /// </summary>
        private GameObject m_CostRoot;

        /// <summary>
        /// Heading of the cost row, switched between CP and HP text in set.
        /// </summary>
        private UILabel m_CostTitle;

        private UILabel m_Cost;

        private GameObject m_LimitRoot;
        private UILabel m_Limit;

        private GameObject m_LevelRoot;
        /// <summary>
        /// Gauge that set fills with the command's experience ratio.
        /// </summary>
        private cMbUIParallelogramSprite m_LevelGauge;
        private UILabel m_LevelMax;
        private UILabel m_Level;


        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUICommandSkillPopUp(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// キャンセルが押されたか(true==押された).
        /// </summary>
        public bool Cancel
        {
            get
            {
                return this.m_Cancel;
            }
        }

        /// <summary>
        /// コマンド情報の表示切替.
        /// </summary>
        /// <param name="is_active">コマンド情報の表示を含めるか</param>
        private void ActiveCommandInfos(bool is_active)
        {
            // Turning all three rows back on also undoes a row that an earlier set call hid for an
            // unlimited or combined command.
            CSTransform.SetSafeActive( m_CostRoot, is_active );
            CSTransform.SetSafeActive( m_LimitRoot, is_active );
            CSTransform.SetSafeActive( m_LevelRoot, is_active );

            this.m_Name.gameObject.transform.localPosition = is_active ? new Vector3(COMMAND_NAME_POS_X, COMMAND_NAME_POS_Y) : new Vector3(SKILL_NAME_POS_X, SKILL_NAME_POS_Y);
        }

        /// <summary>
        /// 作成.
        /// </summary>
        /// <param name="layer">レイヤー.</param>
        /// <returns>コルーチン.</returns>
        public IEnumerator create( eLayer layer = eLayer.UI )
        {
            // The skill icon passes false and the command icon passes true as Create's first
            // argument; the same button class serves both roles.
            this.m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_SkillIcon.Create(false, layer));

            this.m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton(this.ParentScene);
            yield return cGameManager.StartCoroutine(this.m_CommandIcon.Create(true, layer));

            var rm = this.ParentScene.ResourceManager;

            cAssetBundle ab = rm.Load("UI/Common/UICommandSkillPopUp");
            while (ab.IsLoading == true) yield return null;
            // SetSkillIconPos below reads m_SkillParent, which only Awake assigns, so the prefab
            // has to be instantiated before it runs.
            rm.InstantiatePrefabUI( ab.Object, this, layer );
            ab.Unload();

            //----------

            this.SetSkillIconPos(this.m_SkillIcon);
            this.SetSkillIconPos(this.m_CommandIcon);
        }

        /// <summary>
        /// Attaches an icon under the skill parent at its local origin and registers it as a child
        /// controller. Both icons share this spot, and each setter hides one icon and shows the
        /// other.
        /// </summary>
        private void SetSkillIconPos( cPrefabControllerCommonUICommandSkillButton icon ) {
            icon.setRootObject(this.m_SkillParent, false, true);
            icon.Object.transform.localPosition = Vector3.zero;
            this.AddChildPrefabController(icon);
        }


        /// <summary>
        /// Awake.
        /// </summary>
        public override void Awake()
        {
            // All controls are found by child name through the indexer, so renaming a child in the
            // prefab means changing the string here.
            var indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_Arrow = indexer.getGameObject( "Arrow" );
            this.m_Offset = indexer.getGameObject( "Offset" );
            this.m_Name = indexer.getGameObject( "Name" ).GetComponent<UILabel>();
            this.m_Text = indexer.getGameObject( "Text" ).GetComponent<UILabel>();
            this.m_Element = indexer.getGameObject( "Element" ).GetComponent<UISprite>();
            this.m_Arrow_Multi = indexer.getGameObject( "Arrow_Multi" );
            this.m_CancelButton = indexer.getComponent<cMbUIControlButton>("Cancel");
            this.m_SkillParent = indexer.getGameObject( "SkillParent" );

            // Saved once so that set and setSkill compute the arrow from the prefab's original
            // position rather than from wherever the last call left it.
            this.m_DefaultArrowPos_x = this.m_Arrow.transform.localPosition.x;
            this.m_DefaultArrowPos_y = this.m_Arrow.transform.localPosition.y;

            this.m_CostRoot = indexer.getGameObject( "CostRoot" );
            this.m_CostTitle = indexer.getComponent<UILabel>( "CostTitle" );
            this.m_Cost = indexer.getComponent<UILabel>( "Cost" );

            this.m_LimitRoot = indexer.getGameObject( "LimitRoot" );
            this.m_Limit = indexer.getComponent<UILabel>( "Limit" );

            this.m_LevelRoot = indexer.getGameObject( "LevelRoot" );
            this.m_LevelGauge = indexer.getComponent<cMbUIParallelogramSprite>( "LevelGauge" );
            this.m_LevelMax = indexer.getComponent<UILabel>( "LevelMax" );
            this.m_Level = indexer.getComponent<UILabel>( "Level" );


            //------------

            this.ShowInit();
        }

        /// <summary>
        /// 設定.
        /// </summary>
        /// <param name="x">矢印の位置X.</param>
        /// <param name="y">矢印の位置Y.</param>
        public void setArrowOffset( float x, float y ) {
            // Places the arrow directly; the next set or setSkill call recomputes it from the
            // saved default.
            this.m_Arrow.transform.localPosition = new Vector3( x, y );
        }

        /// <summary>
        /// 設定.
        /// </summary>
        /// <param name="samurai">侍.</param>
        /// <param name="index">インデックス.</param>
        /// <param name="arrowIndex">矢印位置インデックス.</param>
        /// <param name="offset">表示位置.</param>
        /// <param name="for_home">自分の城で使う用ですか</param>
        /// <param name="for_samura_detail">侍詳細で呼ばれる用 位置を変えるため</param>
        public void set( cSamurai samurai, int index, int arrowIndex, Vector2 offset, bool for_home = false, bool for_samura_detail = false )
        {
            // True for the combined command slot; that case hides the level row further down.
            var isCommandMulti = (index == (int)eCommandAction.COMMAND_MULTI);

            this.m_SkillIcon.Hide();
            // Shows the cost, limit and level rows and moves the name to the command position
            // before anything is filled.
            this.ActiveCommandInfos(true);

            CSTransform.SetSafeActive(this.m_Arrow_Multi, false);
            CSTransform.SetSafeActive(this.m_Arrow, true);
            // Both constants are declared as 106, so for example arrowIndex 2 puts the arrow 212
            // units right of its default.
            int IconDiffX = for_samura_detail == false ? IconDiff : IconDiff_Detail;
            this.m_Arrow.transform.localPosition = new Vector3( this.m_DefaultArrowPos_x + (IconDiffX * arrowIndex), this.m_DefaultArrowPos_y );

            var cmdact = samurai.getCommandAction( index );
            var cmd = samurai.getCommand(index);
            // With no command in this slot the method stops after moving the arrow: the name, text
            // and rows keep what the previous call wrote, and the offset is not applied.
            if (cmdact == eCommandAction.NONE || cmd == null)
            {
                return;
            }

            var gpm = GameManager.ParamManager;

            var cdata = gpm.getCommandActionData(cmdact);

            this.m_Name.text = cdata.Name;
            this.m_Text.text = cdata.Flavor;

            CSTransform.SetSafeActive(m_Element.gameObject, true);
            this.m_Element.spriteName = Utility.getElementIconName( cdata.Element );

            // Commands flagged with FlagHP cost HP and all others cost CP; both the title and the
            // value text switch, while the number always comes from cdata.MP.
            var isUsingHP = cdata.FlagHP;
            this.m_CostTitle.text = (isUsingHP == false) ? Text.Get("CommandPopUpCostTitle_CP") : Text.Get("CommandPopUpCostTitle_HP");
            var cost = (isUsingHP == false) ? Text.Get("CommandPopUpCost_CP") : Text.Get("CommandPopUpCost_HP");
            this.m_Cost.text = string.Format(cost, cdata.MP);

            // A positive UsageCount is shown as a use limit. Zero or less hides the limit row for
            // this call only, since the next set turns it back on.
            if (cdata.UsageCount > 0)
            {
                this.m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), cdata.UsageCount);
            }
            else
            {
                CSTransform.SetSafeActive(m_LimitRoot, false);
            }

            this.m_Level.text = string.Format( Text.Get("CommandPopUpCommandLv"), cmd.Level );
            this.m_LevelMax.text = string.Format( Text.Get("CommandPopUpCommandLvMax"), cSamuraiCommand.LevelMax );
            // The gauge takes the command's ExpRatio directly.
            this.m_LevelGauge.power = cmd.ExpRatio;

            if (isCommandMulti)
            {
                // The combined command keeps its cost and limit rows but not the level row.
                CSTransform.SetSafeActive(m_LevelRoot, false);
            }

            // The command icon is filled from the same command data, and for_home is passed
            // through unchanged.
            this.m_CommandIcon.SetCommandData( samurai, cdata, index, -1, for_home, false, false, false, false);
            this.m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

            this.m_Offset.transform.localPosition = new Vector2( offset.x, offset.y );

            this.m_CommandIcon.Show();
        }

        /// <summary>
        /// 設定.
        /// </summary>
        /// <param name="samurai">侍.</param>
        /// <param name="index">インデックス.</param>
        public void setSkill( cSamurai samurai, int index, Vector2 offset ) {
            // Mirrors set for samurai skills: the command icon is hidden, the cost, limit and
            // level rows are hidden, and the name moves to the skill position.
            this.m_CommandIcon.Hide();
            this.ActiveCommandInfos(false);

            CSTransform.SetSafeActive(this.m_Arrow_Multi, false);
            CSTransform.SetSafeActive(this.m_Arrow, true);
            // Skill slots use a smaller step: index 3 places the arrow 3 × 64 = 192 units right of
            // its default.
            this.m_Arrow.transform.localPosition = new Vector3( this.m_DefaultArrowPos_x + (IconDiff_Skill * index), this.m_DefaultArrowPos_y );

            var gpm = GameManager.ParamManager;

            var skill = samurai.getSamuraiSkill(index);
            // For an empty skill slot the method returns after moving the arrow, without filling
            // text or showing the skill icon.
            if( skill == eSamuraiSkill.NONE )
            {
                return;
            }

            var sdata = gpm.getSamuraiSkillData(skill);

            this.m_Name.text = sdata.Name;
            this.m_Text.text = sdata.Flavor;
            // Skills show no element icon.
            CSTransform.SetSafeActive(m_Element.gameObject, false);

            this.m_SkillIcon.SetSkillData(samurai, index);
            this.m_SkillIcon.ButtonMode = eBtnInputMode.NoInput;

            this.m_Offset.transform.localPosition = new Vector2( offset.x, offset.y );

            this.m_SkillIcon.Show();
        }

        /// <summary>
        /// 合技/奥義設定.
        /// </summary>
        /// <param name="samurai">侍.</param>
        /// <param name="index">インデックス.</param>
        /// <param name="icon_pos">アイコンの位置.</param>
        public void setMulti( cSamurai samurai, int index, Vector3 icon_pos ) {
            // For combined commands. Unlike set, all three info rows are hidden, and the separate
            // multi arrow is used instead of the normal one.
            this.m_SkillIcon.Hide();
            this.ActiveCommandInfos(false);

            CSTransform.SetSafeActive(this.m_Arrow, false);
            CSTransform.SetSafeActive(this.m_Arrow_Multi, true);

            // The arrow's x follows the icon while its y is fixed. An icon at x 50 puts the arrow
            // at -141 + 50 = -91, with y -101.
            this.m_Arrow_Multi.transform.localPosition = new Vector3(cOffsetMulti.ARROW_X + icon_pos.x, cOffsetMulti.ARROW_Y);
            
            var cmdact = samurai.getCommandAction( index );
            
            if (cmdact == eCommandAction.NONE)
            {
                return;
            }

            var gpm = GameManager.ParamManager;

            var cdata = gpm.getCommandActionData(cmdact);

            this.m_Name.text = cdata.Name;
            this.m_Text.text = cdata.Flavor;

            // Uses the FieldLvNum text and reads the level from samurai.Command[index] rather than
            // from getCommand.
            this.m_Level.text = string.Format( Text.Get("FieldLvNum"), samurai.Command[ index ].Level );

            CSTransform.SetSafeActive(this.m_Element.gameObject, true);
            this.m_Element.spriteName = Utility.getElementIconName( cdata.Element );
            
            // The body gets a fixed x of 160 and a y of 130 plus the icon's y; for example, icon y
            // -40 gives y 90.
            this.m_Offset.transform.localPosition = new Vector2(cOffsetMulti.X, cOffsetMulti.Y + icon_pos.y);

            this.m_CommandIcon.SetCommandData( samurai, cdata, index, -1, false/*for_home*/, false, false, false, false);
            this.m_CommandIcon.ButtonMode = eBtnInputMode.NoInput;

            this.m_CommandIcon.Show();
        }

        /// <summary>
        /// Start.
        /// </summary>
        public override void Start()
        {
            // Marks initialization complete, so Update starts reading the cancel button.
            this.InitializeEnd();
        }

        /// <summary>
        /// Update.
        /// </summary>
        public override void Update()
        {
            // Before initialization, or while IsPlaying is true, Update returns early and m_Cancel
            // keeps its previous value.
            if (this.IsInitialize == false) return;
            if (this.IsPlaying == true) return;

            // True only on frames where the button reports Release, so a caller has to poll Cancel
            // every frame to catch it.
            this.m_Cancel = this.m_CancelButton.State == eBtnState.Release;
        }
    }


}
