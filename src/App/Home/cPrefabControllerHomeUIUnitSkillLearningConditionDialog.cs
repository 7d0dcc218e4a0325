/*
 * Shows a pop-up describing either a command skill or a samurai skill, placed next to the icon
 * that was tapped. Create must run first: it builds two skill-button controllers, one per skill
 * kind, then loads and instantiates the dialog prefab. Awake binds the labels and sprites through
 * the control indexer. Callers pass the selected data to SetCommandSkill or SetSamuraiSkill, which
 * store it, call Apply to position and fill the dialog, and then Show it. Passing the same data
 * again calls Close instead, so tapping the same icon toggles the dialog.
 */
using Samurai.App.Battle;
using Samurai.App.Common;
using Samurai.UI;
using System;
using System.Collections;
using UnityEngine;

namespace Samurai.App.Home
{
    /// <summary>
    /// 武具詳細：アイコンタップ時のスキル習得好条件ダイアログ
    /// </summary>
    public class cPrefabControllerHomeUIUnitSkillLearningConditionDialog : aPrefabController
    {
        /// <summary>
        /// Local Y of the arrow relative to the dialog. Apply uses -125 when the dialog is moved
        /// above the icon and +125 when it is moved below, so the arrow sits on the edge facing the
        /// icon.
        /// </summary>
        private const float ArrowPosY = 125f;

        /// <summary>
        /// Holders for the two skill buttons. Apply activates only the holder that matches the
        /// skill kind being shown.
        /// </summary>
        private GameObject m_CommandIconParent;
        private GameObject m_SkillIconParent;

        /// <summary>
        /// Created in Create and destroyed in ReleaseObject. Apply reparents them under their
        /// holders and centres them there.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton m_CommandIcon;
        private cPrefabControllerCommonUICommandSkillButton m_SkillIcon;

        /// <summary>
        /// Compared by reference in SetCommandSkill and SetSamuraiSkill to detect a second tap on
        /// the same skill. Close sets both back to null so the next tap reopens the dialog.
        /// </summary>
        private cCommandActionData m_CommandData;
        private cSamuraiSkillData m_SkillData;

        /// <summary>
        /// Set by SetCommandSkill only. Apply reads level and EXP from its Command list.
        /// </summary>
        private cSamurai m_Samurai;

        // ダイアログ本体
        private UILabel m_Name;         // 個別技名
        private UILabel m_CmdName;      // 個別技名(リッチテキスト対応)
        private UILabel m_SkillName;    // 固有技名(リッチテキスト対応)
        private UILabel m_Condition;    // 習得条件
        private UILabel m_Info;         // 説明
        private UISprite m_ElementIcon; // エレメントアイコン
        private UISprite m_Arrow;       // 矢印
        private UIWidget m_Window;      // window
        private UILabel m_CostTitle;    // コスト項目
        private UILabel m_Cost;         // コスト
        private GameObject m_LimitRoot; // 使用条件
        private UILabel m_Limit;        // 制限回数
        private GameObject m_LevelRoot; // Lv
        private cMbUIParallelogramSprite m_LevelGauge;   // Lvゲージ
        private UILabel m_LevelMax;     // 最大値
        private UILabel m_Level;        // 現在値


        // 連打防止
        private int m_CommandDataIndex;
        /// <summary>
        /// Set to the command index plus 2 and used to index m_Samurai.Command. For example, an
        /// index of 0 reads Command[2].
        /// </summary>
        private int m_CommandActionIndex;
        private int m_SkillActionIndex;
        /// <summary>
        /// Passed to the command button and compared in checkEnableOpen.
        /// </summary>
        private int m_ArrowIndex;

        private bool m_IsCommand;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="parentScene"></param>
        public cPrefabControllerHomeUIUnitSkillLearningConditionDialog(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public override void Awake()
        {
            // Every name looked up below is a child registered on this indexer in the dialog
            // prefab.
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            // 各種コンポーネントを取得
            m_Condition = indexer.getComponent<UILabel>("Condition");
            m_CmdName = indexer.getComponent<UILabel>("CommandName");
            m_SkillName = indexer.getComponent<UILabel>("SkillName");
            m_Info = indexer.getComponent<UILabel>("CommandInfo");
            m_CommandIconParent = indexer.getGameObject( "CommandIcon" );
            m_SkillIconParent = indexer.getGameObject( "SkillIcon" );
            m_ElementIcon = indexer.getComponent<UISprite>( "ElementIcon" );
            m_Arrow = indexer.getComponent<UISprite>( "SkillArrow" );
            m_Window = indexer.getComponent<UIWidget>( "Window" );
            // コマンド単体でしか使用しない
            m_CostTitle = indexer.getComponent<UILabel>("CostTitle");
            m_Cost = indexer.getComponent<UILabel>("Cost");
            m_LimitRoot = indexer.getGameObject( "LimitRoot" );
            m_Limit = indexer.getComponent<UILabel>("Limit");
            m_LevelRoot = indexer.getGameObject( "LevelRoot" );
            m_LevelGauge = indexer.getComponent<cMbUIParallelogramSprite>("LevelGauge");
            m_LevelMax = indexer.getComponent<UILabel>("LevelMax");
            m_Level = indexer.getComponent<UILabel>("Level");

            ShowInit();
        }

        public override void Start()
        {
            // Marks initialization as finished; Update does nothing until this has happened.
            InitializeEnd();
        }

        public override void Update()
        {
            if (IsInitialize == false)
            {
                return;
            }

            if (IsPlaying == true)
            {
                return;
            }
        }


        /// <summary>
        /// 非表示にする
        /// </summary>
        public void Close()
        {
            if (IsShow == true)
            {
                Hide();
            }

            // インデックスをリセット
            m_CommandData = null;
            m_SkillData = null;
            m_CommandDataIndex = 0;
            m_CommandActionIndex = 2 + m_CommandActionIndex;
        }

        /// <summary>
        /// プレハブ生成処理
        /// </summary>
        public IEnumerator Create(eLayer layer)
        {
            m_CommandData = null;
            m_CommandIcon = new cPrefabControllerCommonUICommandSkillButton( ParentScene );
            yield return cGameManager.StartCoroutine( m_CommandIcon.Create( true, layer ) );
            m_SkillIcon = new cPrefabControllerCommonUICommandSkillButton( ParentScene );
            yield return cGameManager.StartCoroutine( m_SkillIcon.Create( false, layer ) );

            cResourceManager resrouceManager = ParentScene.ResourceManager;
            cAssetBundle bundle = null;
            bundle = resrouceManager.Load("UI/Home/UIUnitSkillLearningConditionDialog", false);
            while (bundle.IsLoading == true)
            {
                yield return null;    // ロード終了するまでリソースマネージャに譲る
            }

            resrouceManager.InstantiatePrefabUI(bundle.Object, this, layer, string.Empty);
            bundle.Unload(false);
        }

        /// <summary>
        /// スキルボタン解放
        /// </summary>
        private void ReleaseObject()
        {
            if (m_CommandIcon != null)
            {
                m_CommandIcon.Destroy(true);
                m_CommandIcon = null;
            }
            if (m_SkillIcon != null)
            {
                m_SkillIcon.Destroy(true);
                m_SkillIcon = null;
            }
        }
        /// <summary>
        /// 破棄
        /// </summary>
        public override void OnDestroy()
        {
            ReleaseObject();
        }


        // ここから各設定用のメソッドたち

        /// <summary>
        /// 個別技の設定
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index">数字 0が+</param>
        public void SetCommandSkill(cSamurai samurai, cCommandActionData data, int index, int arrow_index, int id, Transform icon_trans, int icon_height, bool growthDetailSkill = false)
        {
            m_Samurai = samurai;
            // The toggle needs both the same data and the same index. Tapping the same command at
            // a different index reopens the dialog with the new index.
            if (m_CommandData == data && m_CommandDataIndex == index)
            {
                Close();
                return;
            }

            m_CommandData = data;
            m_ArrowIndex = arrow_index;

            m_CommandDataIndex = index;
            // For example, index 1 gives m_CommandActionIndex 3, which is the Command slot whose
            // level and gauge Apply shows.
            m_CommandActionIndex = m_CommandDataIndex + 2;
            Apply(m_CommandData.Name, m_CommandData.Flavor, true, id, icon_trans, icon_height, growthDetailSkill);
            Show(0f);
        }

        /// <summary>
        /// 固有技の設定
        /// </summary>
        /// <param name="skill"></param>
        public void SetSamuraiSkill(cSamurai samurai, cSamuraiSkillData skill, int arrow_index, int id, Transform icon_trans, int icon_height)
        {
            // Only the skill reference is compared, and m_Samurai is not updated on this path.
            if (m_SkillData == skill)
            {
                Close();
                return;
            }

            m_SkillData = skill;
            m_ArrowIndex = arrow_index;
            Apply(m_SkillData.Name, m_SkillData.Flavor, false, id, icon_trans, icon_height);
            Show(0f);
        }

        /// <summary>
        /// ステータスの適用
        /// </summary>
        /// <param name="name"></param>
        /// <param name="flavor"></param>
        /// <param name="isCommand"></param>
        /// <param name="id"></param>
        /// <param name="icon_trans"></param>
        /// <param name="icon_height"></param>
        private void Apply(string name, string flavor, bool isCommand, int id, Transform icon_trans, int icon_height, bool growthDetailSkill = false)
        {
            // Apply does nothing until one of the data fields has been set by a Set method.
            if (m_CommandData == null && m_SkillData == null)
            {
                return;
            }

            // 位置を取ってきたボタンに合わせる
            Vector3 trans = icon_trans.position;
            // Moves the dialog onto the icon's world position with Z forced to 0, then reads the
            // local position back so the offsets below work in the parent's space.
            Object.transform.position = new Vector3(trans.x, trans.y, 0f);
            trans = Object.transform.localPosition;
            Vector3 arrowTrans = m_Arrow.transform.localPosition;
            // If the icon is below the parent's origin, the dialog goes above it by half of (icon
            // height + window height) plus the arrow width. For example, with a 100 icon, a 300
            // window and a 40 arrow it moves up 240. The halving is integer division, so a sum of
            // 401 halves to 200.
            if (trans.y < 0)
            {
                trans.y = trans.y + ( icon_height + m_Window.height ) / 2 + m_Arrow.width;
                arrowTrans.y = -ArrowPosY;
                m_Arrow.flip = UIBasicSprite.Flip.Horizontally;
            }
            else
            {
                // Otherwise the dialog is moved below the icon by the same amount, and the arrow
                // is placed on top and left unflipped.
                trans.y = trans.y - ( ( icon_height + m_Window.height ) / 2 + m_Arrow.width );
                arrowTrans.y = ArrowPosY;
                m_Arrow.flip = UIBasicSprite.Flip.Nothing;
            }
            // 画面内に収める
            const float max = 568.0f;
            int half = m_Window.width / 2;
            float tempPosX = trans.x;
            trans.x = Mathf.Clamp( trans.x, -max + half, max - half );
            arrowTrans.x = tempPosX - trans.x;
            Object.transform.localPosition = trans;
            m_Arrow.transform.localPosition = arrowTrans;

            m_Info.text = flavor;
            // 習得条件はIDから検索
            string learn_id = string.Format( "HomeSkillLearnCondition" + id );
            if ( Text.Exists( learn_id ) )
            {
                m_Condition.text = Text.Get(learn_id);
            }

            // デフォルトで隠しておく
            CSTransform.SetSafeActive(m_LimitRoot, false);
            CSTransform.SetSafeActive(m_Cost.gameObject, false);
            CSTransform.SetSafeActive(m_CostTitle.gameObject, false);
            CSTransform.SetSafeActive(m_LevelRoot, false);
            CSTransform.SetSafeActive(m_ElementIcon.gameObject, false);
            CSTransform.SetSafeActive(m_CmdName.gameObject, isCommand);
            CSTransform.SetSafeActive(m_SkillName.gameObject, !isCommand);
            CSTransform.SetSafeActive( m_CommandIconParent, isCommand );
            CSTransform.SetSafeActive( m_SkillIconParent, !isCommand );

            if (isCommand == false)	// 固有技の場合
            {
                m_SkillName.text = name;
                // The skill button is filled, registered as a child controller, moved under its
                // holder and centred there.
                m_SkillIcon.SetSkillData( m_SkillData, true );
                AddChildPrefabController(m_SkillIcon);
                CSTransform.SetParent(m_SkillIcon.Object,m_SkillIconParent, true);
                m_SkillIcon.Object.transform.localPosition = Vector3.zero;				
			}
            else					// 個別技の場合
            {
                CSTransform.SetSafeActive(m_ElementIcon.gameObject, true);
                // The element sprite name is derived from the command's element.
                m_ElementIcon.spriteName = cBattleUIUtility.GetChakraAnimation2(m_CommandData.Element);
                m_CommandIcon.SetCommandData(m_Samurai, m_CommandData, m_CommandDataIndex, m_ArrowIndex, true, false, false, false, false);

                bool isHP = m_CommandData.FlagHP;
                // FlagHP switches both the cost title and the cost format between the HP and CP
                // texts. In either case the number filled in is the command's MP value.
                m_CostTitle.text = (!isHP) ? Text.Get("CommandPopUpCostTitle_CP") : Text.Get("CommandPopUpCostTitle_HP");
                string costTextFormat = (!isHP) ? Text.Get("CommandPopUpCost_CP") : Text.Get("CommandPopUpCost_HP");
                m_Cost.text = string.Format(costTextFormat, m_CommandData.MP);
                CSTransform.SetSafeActive(m_Cost.gameObject, true);
                CSTransform.SetSafeActive(m_CostTitle.gameObject, true);

                // The usage limit row appears only for a positive UsageCount. Zero or below keeps
                // it hidden.
                if (m_CommandData.UsageCount > 0)
                {
                    CSTransform.SetSafeActive(m_LimitRoot, true);
                    m_Limit.text = string.Format(Text.Get("CommandPopUpLimit"), m_CommandData.UsageCount);
                }
                else
                {
                    CSTransform.SetSafeActive(m_LimitRoot, false);
                }

                // The level row is skipped when growthDetailSkill is set, so it stays hidden from
                // the reset above. Otherwise m_Samurai must be set and Command must have an entry
                // at m_CommandActionIndex.
                if ( !growthDetailSkill )
                {
                    CSTransform.SetSafeActive( m_LevelRoot, true );
                    m_Level.text = string.Format( Text.Get( "CommandPopUpCommandLv" ), m_Samurai.Command[ m_CommandActionIndex ].Level );
                    m_LevelMax.text = string.Format( Text.Get( "CommandPopUpCommandLvMax" ), cSamuraiCommand.LevelMax );
                    m_LevelGauge.power = m_Samurai.Command[ m_CommandActionIndex ].ExpRatio;
                }
                AddChildPrefabController(m_CommandIcon);
                CSTransform.SetParent(m_CommandIcon.Object,m_CommandIconParent, true);
                m_CommandIcon.Object.transform.localPosition = Vector3.zero;
                m_CmdName.text = name;
            }
        }
        /// <summary>
        /// Returns false only while the dialog is showing for the same arrow index, so a caller can
        /// avoid reopening the icon that is already shown.
        /// </summary>
        public bool checkEnableOpen( int index )
        {
            if ( IsShow && m_ArrowIndex == index ) return false;
            return true;
        }
    }
}
