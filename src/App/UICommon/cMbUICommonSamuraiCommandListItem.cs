/*
 * Displays one samurai command slot: a skill icon, a level shown as tens and ones digit sprites,
 * an experience gauge, a level-up marker and a max-level marker. The icon controller must be
 * assigned through IconPrefab before SetParam or UpdateGauge run, because SetParam calls it
 * without a null check. SetParam lays out the slot from a samurai and a command index, UpdateGauge
 * refreshes the gauge and digits after a status change, and SetCommandDiff sets the level label
 * and level-up marker from two command snapshots. SetParam and UpdateGauge both store the samurai
 * they receive in m_Samurai.
 */
using UnityEngine;
using Samurai.UI;
using Samurai.App.Common;

/// <summary>
/// 侍技コンポーネント管理クラス
/// </summary>
namespace Samurai.App.UICommon
{
    [AddComponentMenu("Samurai/UI/SamuraiCommandListItem")]
    public class cMbUICommonSamuraiCommandListItem : aMb
    {
        #region フィールド
        [SerializeField]
        private UISprite m_Level;
        [SerializeField]
        private UISprite m_Level10;
        [SerializeField]
        private UISprite m_Level01;
        [SerializeField]
        private GameObject m_LevelUpObj;            //!< レベルアップ時に表示するオブジェクト
        [SerializeField]
        private cMbUIParallelogramSprite m_Gauge;
        [SerializeField]
        private GameObject m_IconParent;            //!< アイコンをつける親となるオブジェクト
        [SerializeField]
        private GameObject m_LvMaxObj;              //!< レベル最大オブジェクト

        /// <summary>
        /// Set only through the IconPrefab setter, which also parents the icon's object under
        /// m_IconParent.
        /// </summary>
        private cPrefabControllerCommonUICommandSkillButton m_IconPrefab;
        /// <summary>
        /// Holds the samurai from the latest SetParam or UpdateGauge call.
        /// </summary>
        private cSamurai m_Samurai;
        #endregion

        #region プロパティ
        /// <summary>
        /// アイコンオブジェクト
        /// </summary>
        public cPrefabControllerCommonUICommandSkillButton IconPrefab
        {
            get { return m_IconPrefab; }
            set
            {
                // A null value would fail on the next call, since the setter dereferences it
                // straight away.
                m_IconPrefab = value;
                m_IconPrefab.setRootObject(m_IconParent,
                    false,      /* シーンのルートにする場合はfalse */
                    true        /* 一度同じオブジェクトが登録してあったらそのままにする場合はtrue */
                    );
                // ローカル位置リセット
                m_IconPrefab.Object.transform.localPosition = Vector3.zero;
            }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// ステータスのゲージ量を変更
        /// </summary>
        /// <param name="newSamurai">更新後のステータス</param>
        /// <param name="oldSamurai">更新前のステータス</param>
        /// <param name="com_index">コマンドのインデックス</param>
        public void UpdateGauge(cSamurai newSamurai, cSamurai oldSamurai, int com_index)
        {
            m_Samurai = newSamurai;

            // When the current action is None, the method returns without touching the gauge or
            // digits, so they keep whatever state they had.
            if (m_Samurai.getCommandAction(com_index, false) == eCommandAction.None)
            {
                return;
            }
            // レベルアップに必要な経験値表示設定
            if (m_Gauge != null)
            {
                CSTransform.SetSafeActive(m_Gauge.gameObject.GetParent(), true);
                // The gauge is filled with the ratio from getCommandExpRatio for this command
                // index.
                m_Gauge.power = m_Samurai.getCommandExpRatio(com_index);
            }

            // 技レベル表示設定
            if (m_Level10 != null && m_Level01 != null)
            {
                CSTransform.SetSafeActive(m_Level10.gameObject.GetParent(), true);
                // Passing the old level makes the digits use "b" sprite names on a rise; for
                // example, old 9 and new 10 gives "1b" and "0b".
                SetLevelValue(newSamurai.Command[com_index].Level, oldSamurai.Command[com_index].Level);
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// アイテム情報設定
        /// </summary>
        /// <param name="sam">侍を指定する</param>
        /// <param name="com_index">技インデックス</param>
        /// <param name="detail_index">技詳細インデックス</param>
        /// <param name="for_home">home画面で呼ばれている場合はtrue</param>
        /// <param name="noUpdateIcon">侍のレベル、経験値ゲージなどのアイコン以外の更新を行わない場合はtrue（デフォルト:false）. HOMEの演出シーンで技取得した際にのみ使う</param>
        /// <param name="show_cost">コストを表示するか.for_homeを指定した時点で表示しない</param>
        /// <param name="isNotLearnGrayout">侍シーンの侍一覧画面で侍を未所持のレアリティにて参照しているかどうか true:まだなじんでいない項目をグレーアウトで表示,false:まだなじんでいない項目を非表示</param>
        public void SetParam(cSamurai sam, int com_index, int detail_index, bool for_home = false, bool for_quest = false, bool noUpdateIcon = false, bool show_cost = true, bool isNotLearnGrayout = false)
        {
            m_Samurai = sam;

            // The action read with the flag set to true selects the action data, and it is then
            // compared with the action read with the flag set to false.
            eCommandAction basicStatusAction = m_Samurai.getCommandAction(com_index, true);
            // 技データ取得
            cCommandActionData actionData = cGameManager.GetInstance().ParamManager.getCommandActionData(basicStatusAction);

            eCommandAction currentAction = m_Samurai.getCommandAction(com_index, false);
            bool match = basicStatusAction == currentAction;

            // The icon is filled when the two actions match, or in gray-out mode; its last
            // argument is true only in gray-out mode when they differ.
            if (match || isNotLearnGrayout)
            {
                m_IconPrefab.SetCommandData(m_Samurai, actionData, com_index, detail_index, for_home, for_quest, show_cost, noUpdateIcon, (isNotLearnGrayout && !match));

                // With no current action, the gauge, level and max marker are hidden; if the base
                // action is also None, the icon is blanked as well.
                if (currentAction == eCommandAction.None)
                {
                    // ゲージは非表示
                    if (m_Gauge != null)
                    {
                        CSTransform.SetSafeActive(m_Gauge.gameObject.GetParent(), false);
                    }

                    // レベル表示を非表示
                    if (m_Level10 != null)
                    {
                        CSTransform.SetSafeActive(m_Level10.gameObject.GetParent(), false);
                    }

                    // レベル最大オブジェクトを非表示
                    if (m_LvMaxObj != null)
                    {
                        CSTransform.SetSafeActive(m_LvMaxObj, false);
                    }

                    // 未開放状態の場合(空白になる)
                    if (basicStatusAction == eCommandAction.None)
                    {
                        m_IconPrefab.SetCommandBlank();
                    }
                }
                else if (com_index == 6 || for_quest == true)
                {
                    // 「ゲージは非表示」
                    if (m_Gauge != null)
                    {
                        CSTransform.SetSafeActive(m_Gauge.gameObject.GetParent(), false);
                    }

                    // レベル表示を非表示
                    if (m_Level10 != null)
                    {
                        CSTransform.SetSafeActive(m_Level10.gameObject.GetParent(), false);
                    }

                    // レベル最大オブジェクトを非表示
                    if (m_LvMaxObj != null)
                    {
                        CSTransform.SetSafeActive(m_LvMaxObj, false);
                    }
                }
                else
                {
                    // レベルアップに必要な経験値表示設定
                    if (m_Gauge != null)
                    {
                        CSTransform.SetSafeActive(m_Gauge.gameObject.GetParent(), true);
                        m_Gauge.power = m_Samurai.getCommandExpRatio(com_index);
                    }

                    // 技レベル表示設定
                    if (m_Level10 != null && m_Level01 != null)
                    {
                        CSTransform.SetSafeActive(m_Level10.gameObject.GetParent(), true);
                        // No old level is passed, so the digits always use plain sprite names
                        // here.
                        SetLevelValue(m_Samurai.Command[com_index].Level);
                    }
                }
            }
            else
            {
                // Neither a match nor gray-out mode: the icon is set to empty and every level
                // indicator is hidden.
                m_IconPrefab.SetCommandEmpty();

                // 侍シーンの侍一覧画面で侍を未所持のレアリティにて参照しているかどうか
                // 未所持を表示するのオンのケースでは情報無しに準ずる
                if (m_Level10 != null)
                {
                    CSTransform.SetSafeActive(m_Level10.gameObject.GetParent(), false);
                }
                // ゲージは非表示
                if (m_Gauge != null)
                {
                    CSTransform.SetSafeActive(m_Gauge.gameObject.GetParent(), false);
                }
                // レベル最大オブジェクトを非表示
                if (m_LvMaxObj != null)
                {
                    CSTransform.SetSafeActive(m_LvMaxObj, false);
                }
            }

            // つねに表示する
            m_IconPrefab.Show(0.0f);
        }

        /// <summary>
        /// レベル設定
        /// </summary>
        /// <param name="newCommand"></param>
        /// <param name="oldCommand"></param>
        public void SetCommandDiff(cSamuraiCommand newCommand, cSamuraiCommand oldCommand)
        {
            // Only m_Level10 and the two commands are checked; in this case the label is reset to
            // "lv2" and the marker hidden, while the digits and the max marker stay as they were.
            if (m_Level10 == null || newCommand == null || oldCommand == null)
            {
                if (m_Level != null)
                {
                    m_Level.spriteName = "lv2";
                }
                hideLevelUp();
                return;
            }

            SetLevelValue(newCommand.Level, oldCommand.Level);

            // A higher new level switches the label to "lvb" and plays the level-up marker
            // animation; an equal or lower level keeps "lv2" and hides the marker.
            if (newCommand.Level > oldCommand.Level)
            {
                // レベルアップした
                m_Level.spriteName = "lvb";
                showLevelUp();
            }
            else if (newCommand.Level < oldCommand.Level)
            {
                // 減少（今はない
                m_Level.spriteName = "lv2";
                hideLevelUp();
            }
            else
            {
                m_Level.spriteName = "lv2";
                hideLevelUp();
            }

            // レベル最大オブジェクトを表示/非表示
            if (m_LvMaxObj != null)
            {
                // The max marker follows newCommand.isLevelMax on every path that gets past the
                // guard.
                CSTransform.SetSafeActive(m_LvMaxObj, newCommand.isLevelMax);
            }
        }

        /// <summary>
        /// レベルアップ表示
        /// </summary>
        private void showLevelUp()
        {
            // The marker's display and animation are handled by
            // Utility.setupParamChangeObjAnimation.
            Utility.setupParamChangeObjAnimation(m_LevelUpObj);
        }

        /// <summary>
        /// レベルアップ表示消す
        /// </summary>
        private void hideLevelUp()
        {
            CSTransform.SetSafeActive(m_LevelUpObj, false);
        }

        /// <summary>
        /// 技レベル表示
        /// </summary>
        /// <param name="newLevel"></param>
        private void SetLevelValue(int newLevel, int oldLevel = -1)
        {
            // The default oldLevel of -1 turns off the comparison, so isUp stays false.
            bool isUp = false;
            if (oldLevel >= 0)
            {
                isUp = newLevel > oldLevel;
            }

            // The same format builds both digit sprite names, so either both digits carry the "b"
            // suffix or neither does.
            string format = isUp ? "{0}b" : "{0}";

            // ゼロならゼロのまま表示させておく
            CSTransform.SetSafeActive(m_Level10.gameObject, newLevel >= 10);
            CSTransform.SetSafeActive(m_Level01.gameObject, true);
            // The tens digit is taken modulo 10, so 37 gives "3" and "7", and 137 also gives "3"
            // and "7".
            m_Level10.spriteName = string.Format(format, newLevel / 10 % 10);
            m_Level01.spriteName = string.Format(format, newLevel % 10);
        }
        #endregion
    }
}
