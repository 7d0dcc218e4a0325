/*
 * Applies PvP leader skill battle statuses for both sides of a match. For a deck, the samurai in
 * slot 0 supplies the leader skill id, whose data becomes a battle status that is added to the
 * living samurai of either its own deck or the opposing deck. Each skill's Chain id is then
 * followed to apply further skills until the chain reaches None or repeats an id. Skill data is
 * read through the game manager's parameter manager.
 */
using System;
using Samurai.App.Common;
using System.Collections.Generic;

namespace Samurai.App.Battle
{
    /// <summary>
    /// ＰｖＰ：リーダースキルの計算を行います。
    /// </summary>
    public static class cBattleCalcPvpLeaderSkill
    {
        /// <summary>
        /// Resolved through the game manager instance on every access rather than stored.
        /// </summary>
        private static cGameParamManager ParamManager { get { return cGameManager.GetInstance().ParamManager; } }

        /// <summary>
        /// ＰｖＰ：リーダースキルのステータス計算を行います。
        /// </summary>
        /// <param name="playerDeck">Player deck.</param>
        /// <param name="rivalDeck">Rival deck.</param>
        public static void Calc (cPvpDeck playerDeck, cPvpDeck rivalDeck)
        {
            // The player's leader is processed first, then the rival's, so either deck can receive
            // statuses from both leaders.
            calcActivateLeaderSkill(playerDeck, rivalDeck);
            calcActivateLeaderSkill(rivalDeck, playerDeck);
        }

        /// <summary>
        /// ＰｖＰ：発動させるリーダースキルを計算
        /// </summary>
        /// <param name="actorDeck">Actor deck.</param>
        /// <param name="rivalDeck">Rival deck.</param>
        public static void calcActivateLeaderSkill(cPvpDeck actorDeck, cPvpDeck rivalDeck)
        {
            // リーダーの侍
            cSamurai leader = actorDeck.getSamurai(0);
            // An empty leader slot means no leader skill is applied for this deck.
            if (leader == null) {
                return;
            }

            // リーダースキルのID取得
            eLeaderSkill leaderSkillID = leader.getLeaderSkill();
            if (leaderSkillID == eLeaderSkill.None) {
                return;
            }

            // リーダースキルのパラメータ取得
            cLeaderSkillData leaderSkillData = ParamManager.getLeaderSkillData(leaderSkillID);
            if (leaderSkillData == null) {
                return;
            }

            List<eLeaderSkill> skillList = new List<eLeaderSkill> ();
            skillList.Clear ();

            // Walks the skill chain. For example, if A chains to B and B chains back to A, A and B
            // are each applied once; A is then already in skillList, the data stays null and the
            // loop ends.
            while (leaderSkillData != null) {
                // バトルステータスの作成
                cBattleStatus status = cBattleCalcCommon.createBattleStatus (leaderSkillData, leader);
                if (status == null) {
                    break;
                }

                // ステータスの発動先

                cBaseSamuraiSkill2Data.sTermUnit tu = leaderSkillData.TargetUnit;

                // A range other than PartyAll or EnemyAll applies nothing, but the chain is still
                // followed.
                if (tu.Range == eAttackRange.PartyAll) {
                    // 味方全体
                    activateLeaderSkill(actorDeck, status);

                } else if (leaderSkillData.TargetUnit.Range == eAttackRange.EnemyAll) {
                    // 敵全体
                    activateLeaderSkill(rivalDeck, status);
                }

                skillList.Add (leaderSkillID);
                leaderSkillID = (eLeaderSkill)leaderSkillData.Chain;
                leaderSkillData = null;
                status = null;

                // The skillList check stops chains that loop back to an earlier id.
                if (leaderSkillID != eLeaderSkill.None && !skillList.Contains (leaderSkillID)) {
                    leaderSkillData = ParamManager.getLeaderSkillData (leaderSkillID);
                }
            }
        }

        /// <summary>
        /// ＰｖＰ：引数のデッキのリーダースキルを発動させる
        /// </summary>
        /// <param name="deck">Deck.</param>
        /// <param name="status">Status.</param>
        private static void activateLeaderSkill(cPvpDeck deck, cBattleStatus status)
        {
            if (status == null) {
                return;
            }

            // 味方全体・敵全体はタイプに関係なく発動

            for (int i = 0; i < 4; ++i)
            {
                // 侍取得
                cSamurai actSamurai = deck.getSamurai(i);
                // Only slots 0 to 3 are visited, and empty slots are skipped.
                if (actSamurai == null) {
                    continue;
                }

                // このキャラが戦闘不能になっていたら効果なし
                if (actSamurai.IsDead) {
                    continue;
                }

                // THEFIRST　条件確認
                if (!status.checkTargetSamurai(actSamurai)) {
                    continue;
                }

                // ステータス反映
                actSamurai.AddBattleStatus(status);
            }
        }
    }
}
