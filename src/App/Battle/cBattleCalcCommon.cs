/*
 * Static battle rules: rolls for hit, critical, down, stun and slip; damage math; conversion of
 * command, skill, enemy and kunoichi data into cBattleStatus objects; target filters; and routing
 * of reflect and wall checks. Constants, lookup tables and the random generator are read through
 * cGameManager's ParamManager on every access, so all rolls share one System.Random and their
 * results depend on call order. Most rolls draw Random.Next(100) and pass when the draw is at or
 * below a rate. Built statuses are applied with AddBattleStatus. Formula variants pack actor,
 * target, data and extra floats into cBattleFormulaParams and evaluate formula strings through the
 * manager's BattleFormulaCalculator.
 */
using System;
using Samurai.App.Common;

namespace Samurai.App.Battle
{
    /// <summary>
    /// バトル計算共通クラス
    /// </summary>
    public class cBattleCalcCommon
    {
        /// <summary>
        /// ParamManager
        /// </summary>
        private static cGameParamManager ParamManager
        {
            get
            {
                // Read from the game singleton on every access rather than cached, so the
                // constants, tables and generator below always reflect what the manager holds at
                // call time.
                return cGameManager.GetInstance().ParamManager;
            }
        }

        /// <summary>
        /// BattleConstants
        /// </summary>
        private static cBattleConstantsData BC
        {
            get
            {
                // Scalar tuning values for hit, critical, damage, element, stun and slip math;
                // calcFullAttackDamage reads the same object straight from cGameManager.
                return cBattleCalcCommon.ParamManager.BattleConstantsData;
            }
        }

        /// <summary>
        /// BattleConstantsTable
        /// </summary>
        private static cBattleConstantsTableData BCT
        {
            get
            {
                // Lookup tables; calcDown reads its DownRate rows from here.
                return cBattleCalcCommon.ParamManager.BattleConstantsTableData;
            }
        }

        /// <summary>
        /// Random
        /// </summary>
        private static System.Random Random
        {
            get
            {
                // Every roll in this class draws from this one generator, so adding or removing a
                // roll anywhere shifts every later result in the same battle.
                return cBattleCalcCommon.ParamManager.Random;
            }
        }

        /// <summary>
        /// 範囲内の乱数を取得
        /// </summary>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値</param>
        /// <returns>乱数</returns>
        public static float RandomRange(float min, float max)
        {
            // Scales the normalized draw into the range, so a draw of 0.5 with min 0.9 and max 1.1
            // yields 1.0.
            float value = CSObject.NextNormalizedValue(Random);
            return min + (max - min) * value;
        }

        /// <summary>
        /// 範囲内の乱数を取得
        /// </summary>
        /// <param name="min">最小値</param>
        /// <param name="max">最大値（含まない）</param>
        /// <returns>乱数</returns>
        public static int RandomRange(int min, int max)
        {
            // System.Random.Next excludes max and throws ArgumentOutOfRangeException when min is
            // greater than max; min equal to max returns min.
            return Random.Next(min, max);
        }

        /// <summary>
        /// 命中したか計算
        /// </summary>
        /// <param name="actorLuck">攻撃側の運</param>
        /// <param name="targetLuck">防御側の運</param>
        /// <returns>命中したか</returns>
        public static bool calcAccuracy(int actorLuck, int targetLuck)
        {
            // Hit starts as true and only a draw above the rate turns it into a miss.
            bool result = true;
            float Rate = 0f;
            // A defender with zero or negative luck skips the ratio, which avoids dividing by
            // zero, and falls to the cap below.
            if (targetLuck > 0)
            {
                float luckRate = (float)actorLuck / (float)targetLuck;
                // Raises the luck ratio to HitRateNumber2 percent; with HitRateNumber2 at 50, a
                // 4:1 luck ratio becomes 2 and a 1:4 ratio becomes 0.5.
                float luckRatio = (float)System.Math.Pow(luckRate, BC.HitRateNumber2 * 0.01f);
                // Rate is a fraction here: HitRateNumber 80 with luckRatio 1 gives 0.8.
                Rate = BC.HitRateNumber * 0.01f * luckRatio;
            }
            // HitRateMax is on the same 0-to-1 scale as Rate, since the clamp runs before the
            // percentage conversion.
            if (targetLuck <= 0 || Rate > BC.HitRateMax)
            {
                Rate = BC.HitRateMax;
            }
            // Converts to the 0 to 100 scale of Random.Next(100).
            Rate *= 100f;
            float random = Random.Next(100);
            // The draw is 0 to 99, so a hit needs draw <= Rate; a Rate of 90 hits on the 91 draws
            // 0 through 90, and any Rate of 99 or more always hits.
            if (random - Rate > 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// サポートアクションが命中したか計算
        /// </summary>
        /// <param name="rate">命中率</param>
        /// <param name="stun">対象がスタン中か</param>
        /// <returns>命中したか</returns>
        public static bool calcSupportAccuracyBase(float rate, bool stun)
        {
            bool result = true;
            if (stun == true)
            {
                // Against a stunned target the rate is multiplied, e.g. 40 with
                // SupportActionRateStun 1.5 becomes 60.
                rate *= BC.SupportActionRateStun;
            }
            float random = Random.Next(100);
            // Passes when the draw 0..99 is not above rate.
            if (random - rate > 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// サポートアクションの命中率を取得
        /// </summary>
        /// <param name="actor">cSamurai 行動武将</param>
        /// <param name="data">cCommandActionData コマンドデータ</param>
        /// <returns>命中率</returns>
        public static float calcSupportHitRate(cSamurai actor, cCommandActionData data)
        {
            if (actor == null || data == null)
            {
                return 0f;
            }
            // getCommandLevel returns 0 when the actor does not hold the command, so the level-0
            // rate is used.
            int level = getCommandLevel(actor, data);
            return data.getAddStatusRate(level);
        }

        /// <summary>
        /// サポートアクションが命中したか計算
        /// </summary>
        /// <param name="rate">命中率</param>
        /// <param name="target">cBattleActor 対象</param>
        /// <param name="condition_rate">条件による補正値</param>
        /// <returns>命中したか</returns>
        public static bool calcSupportAccuracy(float rate, cBattleActor target, int condition_rate)
        {
            // The condition bonus is added before the stun multiplier, so rate 40 plus 10 on a
            // stunned target with multiplier 1.5 gives 75.
            rate += condition_rate;
            // target is dereferenced here and must not be null.
            return calcSupportAccuracyBase(rate, target.Stun);
        }

        /// <summary>
        /// クリティカル率を計算
        /// </summary>
        /// <param name="actorSp">攻撃側の技</param>
        /// <param name="targetSp">防御側の技</param>
        /// <param name="allAttack">全体攻撃か</param>
        /// <param name="stun">対象がスタン中か</param>
        /// <returns>クリティカル率</returns>
        public static float calcCriticalRate(int actorSp, int targetSp, bool allAttack = false, bool stun = false)
        {
            float Rate = 0f;
            // A non-positive defender skill skips the ratio and falls to the cap.
            if (targetSp > 0)
            {
                // With CriticalRateNumber 10, actorSp 200 and targetSp 100 this is 0.1 * 200 / 100
                // = 0.2.
                Rate = BC.CriticalRateNumber * 0.01f * actorSp / targetSp;
            }
            // CriticalRateMax is a 0-to-1 fraction, applied before the percentage conversion.
            if (targetSp <= 0 || Rate > BC.CriticalRateMax)
            {
                Rate = BC.CriticalRateMax;
            }
            Rate *= 100f;
            if (allAttack == true)
            {
                // WholeCriticalRate is a percentage of the single-target rate: 20 with
                // WholeCriticalRate 50 becomes 10.
                Rate = Rate * BC.WholeCriticalRate / 100f;
            }
            if (stun == true)
            {
                // The stun multiplier is applied after the all-attack reduction and after the cap,
                // so the final rate can exceed CriticalRateMax * 100.
                Rate *= BC.CriticalRateStun;
            }
            return Rate;
        }

        /// <summary>
        /// クリティカルが発生するか計算
        /// </summary>
        /// <param name="actorSp">攻撃側の技</param>
        /// <param name="targetSp">防御側の技</param>
        /// <param name="allAttack">全体攻撃か</param>
        /// <param name="stun">対象がスタン中か</param>
        /// <returns>クリティカルか</returns>
        public static bool calcCritical(int actorSp, int targetSp, bool allAttack = false, bool stun = false)
        {
            bool result = true;
            float Rate = calcCriticalRate(actorSp, targetSp, allAttack, stun);
            // A rate of 0 or less returns false before drawing; without this check a draw of 0
            // would pass the comparison below.
            if (Rate <= 0f)
            {
                return false;
            }
            float random = Random.Next(100);
            // Critical when the draw 0..99 is at or below Rate.
            if (random - Rate > 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// ベースダメージを計算
        /// </summary>
        /// <param name="attack">攻撃力</param>
        /// <param name="defense">防御力</param>
        /// <returns>ダメージ値</returns>
        public static int calcBaseDamage(int attack, int defense)
        {
            // Computed in float and truncated toward zero: attack 100, DamageAttack 50, defense
            // 150 and DamageDefense 100 give 5000 / 250 = 20.
            int damage = (int)((float)attack * (float)BC.DamageAttack / ((float)defense + (float)BC.DamageDefense));
            return damage;
        }

        /// <summary>
        /// ダウンが発動するか計算
        /// </summary>
        /// <param name="actorCare">攻撃側の注意</param>
        /// <param name="targetCare">防御側の注意</param>
        /// <param name="resistDown">ダウン耐性</param>
        /// <returns>ダウンしたか</returns>
        public static bool calcDown(int actorCare, int targetCare, float resistDown = 0f)
        {
            // Full resistance returns before the table is read or a number is drawn, so it
            // consumes no random value.
            if (resistDown == 1f)
            {
                return false;
            }
            // Each row is read as lower bound, upper bound and chance in percent; the first row
            // whose inclusive range contains careRate wins.
            float[,] table = BCT.DownRate;
            bool result = true;
            // int divided by float, so the ratio keeps fractions; a target care of 0 or less is
            // treated as 1, so actor care 30 against 0 gives 30.
            float careRate = actorCare / (targetCare <= 0 ? 1f : targetCare);
            // Clamped so ratios beyond 99 fall into whichever row covers 99.
            if (careRate > 99f)
            {
                careRate = 99f;
            }
            float Rate = 0f;
            // Rows are scanned top to bottom; if none covers careRate, Rate stays 0.
            for (int i = 0; i < table.GetLength(0); i++)
            {
                if (table[i, 0] <= careRate && table[i, 1] >= careRate)
                {
                    Rate = table[i, 2];
                    break;
                }
            }
            if (resistDown > 0f)
            {
                // resistDown 0.25 turns a table chance of 40 into 30.
                Rate *= 1f - resistDown;
            }
            float random = Random.Next(100);
            // Down when the draw 0..99 is not above Rate.
            if (random - Rate > 0)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// ダウンが発動するか計算
        /// </summary>
        /// <param name="actor">cBattleActor 攻撃側</param>
        /// <param name="target">cBattleActor 防御側</param>
        /// <param name="damage">ダメージ値</param>
        /// <returns>ダウンしたか</returns>
        public static bool calcDown(cBattleActor actor, cBattleActor target, int damage)
        {
            if (actor == null)
            {
                return false;
            }
            if (target == null)
            {
                return false;
            }
            // The target's own damage gate runs first, so a hit that the target rejects never
            // reaches the table or the generator.
            if (target.checkDown(damage) == false)
            {
                return false;
            }
            return calcDown(actor.Care, target.Care, target.getResistDown());
        }

        /// <summary>
        /// コマンドレベルを取得
        /// </summary>
        /// <param name="samurai">Samurai</param>
        /// <param name="data">コマンドデータ</param>
        /// <returns>コマンドレベル</returns>
        public static int getCommandLevel(cSamurai samurai, cCommandActionData data)
        {
            if (samurai == null)
            {
                return 0;
            }
            if (data == null)
            {
                return 0;
            }
            int action_index = samurai.getCommandActionIndex(data.ID);
            // Only slot indices 0 through 6 are read from samurai.Command; any other index,
            // including a negative not-found result, returns 0.
            if (0 <= action_index && action_index < 7)
            {
                return samurai.Command[action_index].Level;
            }
            return 0;
        }

        /// <summary>
        /// サポートアクション対象アイコンかチェックする
        /// </summary>
        /// <param name="icon">eCommandActionIcon 行動アイコン</param>
        /// <returns>サポートアクション対象か</returns>
        public static bool checkSupportAction(eCommandActionIcon icon)
        {
            switch (icon)
            {
                case eCommandActionIcon.Positive:
                case eCommandActionIcon.Negative:
                case eCommandActionIcon.Special:
                case eCommandActionIcon.Guard:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// サポートアクション対象かチェックする
        /// </summary>
        /// <param name="data">cCommandActionData 通常行動データ</param>
        /// <returns>サポートアクション対象か</returns>
        public static bool checkSupportAction(cCommandActionData data)
        {
            if (data == null)
            {
                return false;
            }
            if (checkSupportCommandAction(data.ID))
            {
                return true;
            }
            if (data.SpecialDataType == eSamuraiSpecialType.Effect1)
            {
                return true;
            }
            return checkSupportAction(data.Icon);
        }

        /// <summary>
        /// サポートアクション対象かチェックする
        /// </summary>
        /// <param name="data">cEnemyActionData モンスター行動データ</param>
        /// <returns>サポートアクション対象か</returns>
        public static bool checkSupportAction(cEnemyActionData data)
        {
            if (data == null)
            {
                return false;
            }
            return checkSupportAction(data.Icon);
        }

        /// <summary>
        /// サポートアクション対象のコマンドアクションかチェックする
        /// </summary>
        /// <param name="id">eCommandAction id</param>
        /// <returns>サポートアクション対象か</returns>
        public static bool checkSupportCommandAction(eCommandAction id)
        {
            switch (id)
            {
                case eCommandAction.No228:
                case eCommandAction.No229:
                case eCommandAction.No230:
                case eCommandAction.No231:
                case eCommandAction.No232:
                case eCommandAction.No233:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// コマンドアクションからエフェクトのレベルを取得
        /// </summary>
        /// <param name="id">eCommandAction</param>
        /// <returns>レベル</returns>
        public static int getEffectLevelFromCommand(eCommandAction id)
        {
            // None returns 0 before any table lookup.
            if (id == eCommandAction.None)
            {
                return 0;
            }
            // A missing table entry also yields level 0.
            cCommandActionData data = cBattleCalcCommon.ParamManager.getCommandActionData(id);
            if (data == null)
            {
                return 0;
            }
            return data.EffectLevel;
        }

        /// <summary>
        /// バトルステータス作成（コマンドアクション用）
        /// </summary>
        /// <param name="action">eCommandAction コマンドアクション</param>
        /// <param name="actor">cBattleActor 行動アクター</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(eCommandAction action, cBattleActor actor)
        {
            cCommandActionData data = cBattleCalcCommon.ParamManager.getCommandActionData(action);
            if (data == null)
            {
                return null;
            }
            // AddStatusParam and AddStatusTurn are truncated to int; the level-scaled parameter is
            // not used here.
            cBattleStatus status = new cBattleStatus(data.AddStatus, (int)data.AddStatusParam, (int)data.AddStatusTurn, data.Name,
                false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false,
                eTimingSkillEffectEnd.None, actor, eAttackType.None, eElement.None, null, 0, 0);
            // Reflect/wall data is copied only for the four reflect and wall IDs and the four
            // clears of them.
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            return status;
        }

        /// <summary>
        /// バトルステータス作成（装備スキル用）
        /// </summary>
        /// <param name="samurai">cSamurai 武将データ</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatusFromWeapon(cSamurai samurai)
        {
            if (samurai == null)
            {
                return null;
            }
            cWeapon weapon = samurai.getWeapon();
            if (weapon == null)
            {
                return null;
            }
            // Weapon effects are mapped to fixed command actions through the table in
            // getCommandAction.
            eCommandAction action = getCommandAction(weapon.Effect);
            if (action == eCommandAction.None)
            {
                return null;
            }
            cCommandActionData data = cBattleCalcCommon.ParamManager.getCommandActionData(action);
            cBattleStatus status = new cBattleStatus(data.AddStatus, (int)data.AddStatusParam, (int)data.AddStatusTurn, data.Name,
                false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false,
               eTimingSkillEffectEnd.None, samurai, eAttackType.None, eElement.None, null, 0, 0);
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            // The log reports weapon.EffectRatio, which is not stored on the status.
            Debug.Log(eTTY.Battle, "ID:" + status.ID + " Param:" + status.Param + " Turn:" + status.ActiveTurn + " Rate:" + weapon.EffectRatio);
            return status;
        }

        /// <summary>
        /// Looks the weapon effect up in a pair table of effect and command action, both held as
        /// ints; the first matching row wins and an unlisted effect returns None.
        /// </summary>
        public static eCommandAction getCommandAction(eWeaponEffect effect)
        {
            int[,] table = {
                { (int)eWeaponEffect.ProcessChance, (int)eCommandAction.No378 },
                { (int)eWeaponEffect.CounterFire, (int)eCommandAction.No396 },
                { (int)eWeaponEffect.CounterSurge, (int)eCommandAction.No414 },
                { (int)eWeaponEffect.CounterSea, (int)eCommandAction.No432 },
                { (int)eWeaponEffect.CounterMountain, (int)eCommandAction.No450 },
                { (int)eWeaponEffect.CounterEarth, (int)eCommandAction.No468 },
                { (int)eWeaponEffect.AttackAfterSir, (int)eCommandAction.No360 },
                { (int)eWeaponEffect.CounterSirFire, (int)eCommandAction.No363 },
                { (int)eWeaponEffect.CounterSirSurge, (int)eCommandAction.No366 },
                { (int)eWeaponEffect.CounterSirSea, (int)eCommandAction.No369 },
                { (int)eWeaponEffect.CounterSirMountain, (int)eCommandAction.No372 },
                { (int)eWeaponEffect.CounterSirEarth, (int)eCommandAction.No375 },
            };
            // Linear scan over the twelve rows; the table is rebuilt on each call.
            for (int i = 0; i < table.GetLength(0); i++)
            {
                if ((int)effect == table[i, 0])
                {
                    return (eCommandAction)table[i, 1];
                }
            }
            return eCommandAction.None;
        }

        /// <summary>
        /// ワンドロップスキルかチェックする
        /// </summary>
        /// <param name="data">cBaseSamuraiSkillData</param>
        /// <returns>ワンドロップスキルか</returns>
        public static bool checkIsOneShotSkill(cBaseSamuraiSkillData data)
        {
            if (data == null)
            {
                return false;
            }
            return checkIsOneShotSkill(data.Effect);
        }

        /// <summary>
        /// ワンドロップスキルかチェックする
        /// </summary>
        /// <param name="data">cBaseSamuraiSkill2Data</param>
        /// <returns>ワンドロップスキルか</returns>
        public static bool checkIsOneShotSkill(cBaseSamuraiSkill2Data data)
        {
            if (data == null)
            {
                return false;
            }
            return checkIsOneShotSkill(data.Effect);
        }
        /// <summary>
        /// Returns true for the thirteen listed skill effects and false for any other effect.
        /// </summary>
        public static bool checkIsOneShotSkill(eSkillEffect effect)
        {
            switch (effect)
            {
                case eSkillEffect.CureConfuse:
                case eSkillEffect.QuickActionMyself:
                case eSkillEffect.ClearNegativeStatus:
                case eSkillEffect.AvoidPhysical:
                case eSkillEffect.AvoidMagic:
                case eSkillEffect.AvoidNegativeStatus:
                case eSkillEffect.AddAllAttackCount:
                case eSkillEffect.KunoichiPursuit:
                case eSkillEffect.LastmanStanding:
                case eSkillEffect.RecoveryDown:
                case eSkillEffect.AvoidPhysicalAndMagic:
                case eSkillEffect.AvoidAgainstAction:
                case eSkillEffect.QuickAction:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// バトルステータス作成（奥義用）
        /// </summary>
        /// <param name="data">cBaseSamuraiSkillData テーブルのデータ</param>
        /// <param name="actor">cBattleActor 行動アクター</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(cBaseSamuraiSkillData data, cBattleActor actor)
        {
            if (data == null)
            {
                return null;
            }
            // The ID starts as None and is replaced below once the effect row is read; the true
            // flag and the skill's filters, timing, attack type and reflect/wall values are passed
            // straight through.
            cBattleStatus status = new cBattleStatus(eBattleStatus.None, (int)data.Param, (int)data.Turn, data.Name,
                false, data.Element, data.Sex, data.DispSamuraiType, false, false, true,
                data.TimingSkillEffectEnd, actor, data.AttackType, data.ValidElement, data.ReflexWallElement, data.ReflexWallCount, data.ReflexWallRate);
            status.WeaponType = data.WeaponType;
            status.DispSamuraiType = data.DispSamuraiType;
            // A turn count of 0 is stored as -1.
            if (status.ActiveTurn == 0)
            {
                status.ActiveTurn = -1;
            }
            // OneShot timing also sets the OneShot flag on the status.
            if (status.TimingSkillEffectEnd == eTimingSkillEffectEnd.OneShot)
            {
                status.OneShot = true;
            }
            cSkillEffectData effectData = cBattleCalcCommon.ParamManager.getSkillEffectData(data.Effect);
            eBattleStatus id = eBattleStatus.None;
            if (effectData != null)
            {
                // Param is a percentage around 100: 120 selects BattleStatusPositive, while 100
                // and 80 both select BattleStatusNegative.
                if (data.Param > 100)
                {
                    id = effectData.BattleStatusPositive;
                }
                else
                {
                    id = effectData.BattleStatusNegative;
                }
            }
            // A None result discards the status already built, so the caller receives null.
            if (id == eBattleStatus.None)
            {
                return null;
            }
            status.ID = id;
            // The ID is final here, so the reflect/wall check uses the table status and not the
            // None the status was built with.
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            return status;
        }

        /// <summary>
        /// バトルステータス作成（奥義用）
        /// </summary>
        /// <param name="data">cBaseSamuraiSkill2Data テーブルのデータ</param>
        /// <param name="actor">cBattleActor 行動アクター</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(cBaseSamuraiSkill2Data data, cBattleActor actor)
        {
            if (data == null)
            {
                return null;
            }
            cBattleStatus status = new cBattleStatus(eBattleStatus.None, (int)data.Param, (int)data.Turn, data.Name,
                false, data.TargetUnit.Sex, false, false, true,
                   data.TimingSkillEffectEnd, actor, data.AttackType, data.ValidElement, data.ReflexWallCount, data.ReflexWallRate,
                   data.TargetUnit.MatrixElement, data.TargetUnit.MatrixWeaponType, data.TargetUnit.MatrixDispSamuraiType, data.MatrixReflexWallElement);
            // A turn count of 0 is stored as -1, as in the other skill overload.
            if (status.ActiveTurn == 0)
            {
                status.ActiveTurn = -1;
            }
            if (status.TimingSkillEffectEnd == eTimingSkillEffectEnd.OneShot)
            {
                status.OneShot = true;
            }
            cSkillEffectData effectData = cBattleCalcCommon.ParamManager.getSkillEffectData(data.Effect);
            eBattleStatus id = eBattleStatus.None;
            if (effectData != null)
            {
                // Above 100 picks positive; 100 or below picks negative.
                if (data.Param > 100)
                {
                    id = effectData.BattleStatusPositive;
                }
                else
                {
                    id = effectData.BattleStatusNegative;
                }
            }
            // No effect row or a None status returns null.
            if (id == eBattleStatus.None)
            {
                return null;
            }
            status.ID = id;
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            return status;
        }

        /// <summary>
        /// バトルステータス作成（通常行動からスキル経由以外で呼び出す）
        /// </summary>
        /// <param name="data">cCommandActionData テーブルのデータ</param>
        /// <param name="samurai">cSamurai 武将管理</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(cCommandActionData data, cSamurai samurai)
        {
            if (data == null || samurai == null)
            {
                return null;
            }
            if (data.AddStatus == eBattleStatus.None)
            {
                return null;
            }
            // getAddStatusParam receives the command level, so a command at level 0 or one the
            // samurai does not hold uses the level-0 parameter.
            cBattleStatus status = new cBattleStatus(data.AddStatus, data.getAddStatusParam(getCommandLevel(samurai, data)), (int)data.AddStatusTurn, data.Name,
                false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false,
                eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, null, 0, 0);
            // Reflect and wall IDs and their clears get the table's reflect/wall data copied in.
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            return status;
        }

        /// <summary>
        /// バトルステータス作成（エネミーアクションスキル用）
        /// </summary>
        /// <param name="data">cEnemyActionData</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(cEnemyActionData data)
        {
            if (data == null)
            {
                return null;
            }
            if (data.AddStatus == eBattleStatus.None)
            {
                return null;
            }
            cBattleStatus status = new cBattleStatus(data.AddStatus, (int)data.AddStatusParam, (int)data.AddStatusTurn, data.Name,
                false, eElement.None, eSex.None, eDispSamuraiType.None, false, false, false,
                eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, null, 0, 0);
            // Reflect/wall data is copied for reflect, wall and their clear IDs.
            if (isReflexWallAndClearThem(status.ID))
            {
                status.setReflexWallInformation(data);
            }
            return status;
        }

        /// <summary>
        /// バトルステータス作成（くノ一コマンド用）
        /// </summary>
        /// <param name="data">cKunoichiCommandData</param>
        /// <returns>生成したステータス</returns>
        public static cBattleStatus createBattleStatus(cKunoichiCommandData data)
        {
            if (data == null)
            {
                return null;
            }
            cBattleStatus status = new cBattleStatus(eBattleStatus.None, (int)data.Param, (int)data.ActiveTurn, data.Name,
                false, data.TargetElement, data.TargetSex, eDispSamuraiType.None, true, false, false,
                        eTimingSkillEffectEnd.None, null, eAttackType.None, eElement.None, null, 0, 0);
            // The constructor takes None as ID, so every listed case sets the ID after
            // construction.
            switch (data.KunoichiCommandEffect)
            {
                case eKunoichiCommandEffect.AttackUp:
                    status.ID = eBattleStatus.Atk_Up;
                    break;
                case eKunoichiCommandEffect.LuckUp:
                    status.ID = eBattleStatus.Luck_Up;
                    break;
                case eKunoichiCommandEffect.UnderPhysicalDamage:
                    status.ID = eBattleStatus.Anti_Physical;
                    break;
                case eKunoichiCommandEffect.UnderMagicDamage:
                    status.ID = eBattleStatus.Anti_Magic;
                    break;
                case eKunoichiCommandEffect.BoostSpAtk:
                    status.ID = eBattleStatus.SpAtk_Up;
                    break;
                case eKunoichiCommandEffect.BoostSpMAtk:
                    status.ID = eBattleStatus.SpMAtk_Up;
                    break;
                case eKunoichiCommandEffect.BoostAllParam:
                    // This case switches on Param above 100, so Param 100 yields AllParam_Down.
                    if (status.Param > 100)
                    {
                        status.ID = eBattleStatus.AllParam_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.AllParam_Down;
                    }
                    break;
                case eKunoichiCommandEffect.SetIncapacitate:
                    status.ID = eBattleStatus.Incapacitate;
                    break;
                case eKunoichiCommandEffect.SetPoison:
                    status.ID = eBattleStatus.Poison;
                    break;
                case eKunoichiCommandEffect.SetConfuse:
                    status.ID = eBattleStatus.Confuse;
                    break;
                case eKunoichiCommandEffect.Ban_Physical:
                    status.ID = eBattleStatus.Ban_Physical;
                    break;
                case eKunoichiCommandEffect.Ban_Magic:
                    status.ID = eBattleStatus.Ban_Magic;
                    break;
                case eKunoichiCommandEffect.ClearNegativeStatus:
                    status.ID = eBattleStatus.ClearNegativeAll;
                    break;
                case eKunoichiCommandEffect.ClearPositiveStatus:
                    status.ID = eBattleStatus.ClearPositiveAll;
                    break;
                case eKunoichiCommandEffect.Atk:
                    // The paired stat cases below switch on Param at or above 100, so Param 100
                    // yields the _Up status and 99 the _Down status.
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.Atk_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.Atk_Down;
                    }
                    break;
                case eKunoichiCommandEffect.Def:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.Def_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.Def_Down;
                    }
                    break;
                case eKunoichiCommandEffect.MAtk:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.MAtk_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.MAtk_Down;
                    }
                    break;
                case eKunoichiCommandEffect.MDef:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.MDef_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.MDef_Down;
                    }
                    break;
                case eKunoichiCommandEffect.Agi:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.Agi_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.Agi_Down;
                    }
                    break;
                case eKunoichiCommandEffect.Luck:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.Luck_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.Luck_Down;
                    }
                    break;
                case eKunoichiCommandEffect.Care:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.Care_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.Care_Down;
                    }
                    break;
                case eKunoichiCommandEffect.SpAtk:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.SpAtk_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.SpAtk_Down;
                    }
                    break;
                case eKunoichiCommandEffect.SpDef:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.SpDef_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.SpDef_Down;
                    }
                    break;
                case eKunoichiCommandEffect.SpMAtk:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.SpMAtk_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.SpMAtk_Down;
                    }
                    break;
                case eKunoichiCommandEffect.SpMDef:
                    if (status.Param >= 100)
                    {
                        status.ID = eBattleStatus.SpMDef_Up;
                    }
                    else
                    {
                        status.ID = eBattleStatus.SpMDef_Down;
                    }
                    break;
            }
            return status;
        }

        /// <summary>
        /// ステータス解除かチェックする
        /// </summary>
        /// <param name="id">eBattleStatus</param>
        /// <returns>ステータス解除か</returns>
        public static bool checkClearBattleStatus(eBattleStatus id)
        {
            if (id >= eBattleStatus.ClearPositiveAll && id <= eBattleStatus.Clear_Wall)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 混乱アクションを取得
        /// </summary>
        /// <param name="type">eWeaponType</param>
        /// <returns>アクションタイプ</returns>
        public static eCommandAction getCommandActionConfuse(eWeaponType type)
        {
            switch (type)
            {
                case eWeaponType.Sword:
                    return eCommandAction.No570;
                case eWeaponType.Axe:
                    return eCommandAction.No571;
                case eWeaponType.Spear:
                    return eCommandAction.No572;
                case eWeaponType.Bow:
                    return eCommandAction.No573;
                case eWeaponType.Gun:
                    return eCommandAction.No574;
                case eWeaponType.Staff:
                    return eCommandAction.No575;
            }
            return eCommandAction.None;
        }

        /// <summary>
        /// 割込み可能かチェックする
        /// </summary>
        /// <param name="data">cCommandActionData テーブルのデータ</param>
        /// <param name="samurai">cSamurai</param>
        /// <returns>割込み可能か</returns>
        public static bool checkInterrupt(cCommandActionData data, cSamurai samurai)
        {
            if (data == null)
            {
                return false;
            }
            if (samurai == null)
            {
                return false;
            }
            if (samurai == null)
            {
                return false;
            }
            // Dead samurai cannot interrupt.
            if (samurai.IsDead == true)
            {
                return false;
            }
            if (samurai.Interrupt == null)
            {
                return false;
            }
            // The table row decides last whether the action itself allows interruption.
            if (data.checkInterrupt() == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 割込み可能かチェックする
        /// </summary>
        /// <param name="data">cEnemyActionData テーブルのデータ</param>
        /// <param name="samurai">cSamurai</param>
        /// <returns>割込み可能か</returns>
        public static bool checkInterrupt(cEnemyActionData data, cSamurai samurai)
        {
            if (data == null)
            {
                return false;
            }
            if (samurai == null)
            {
                return false;
            }
            if (samurai == null)
            {
                return false;
            }
            if (samurai.IsDead == true)
            {
                return false;
            }
            if (samurai.Interrupt == null)
            {
                return false;
            }
            if (data.checkInterrupt() == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// バトルステータスを付与する（発動しなければfalse）
        /// </summary>
        /// <param name="samurai">付与対象</param>
        /// <param name="status">ステータス</param>
        /// <returns>発動したか</returns>
        public static bool AddBattleStatus(cSamurai samurai, cBattleStatus status)
        {
            if (checkClearBattleStatus(status.ID))
            {
                // The cleared trend is the opposite of the status's own: a clear whose trend is
                // Positive removes Negative statuses, and any other trend removes Positive ones.
                eStatusTrend positiveNegative = (status.getStatusTrend() == eStatusTrend.Positive) ? eStatusTrend.Negative : eStatusTrend.Positive;
                // The samurai's clear result is returned as whether the status took effect.
                return samurai.ClearBattleStatus(positiveNegative, status.getBattleStatusType());
            }
            if (status.ID == eBattleStatus.RecoveryDown)
            {
                // A RecoveryDown status clears stun through RecoveryStun and always reports
                // success, even when the samurai is dead and nothing changes.
                RecoveryStun(samurai);
                return true;
            }
            if (isClearReflexWall(status.ID))
            {
                // Reflect/wall clears are passed to the samurai with the status element; success
                // depends only on its result, and the resist check below is skipped.
                if (samurai.clearReflexWall(status.ID, status.ReflexWallElement))
                {
                    return true;
                }
                return false;
            }
            // A resisted status is not added and reports false.
            if (samurai.resistBattleStatus(status.ID) == true)
            {
                return false;
            }
            else
            {
                samurai.AddBattleStatus(status);
                return true;
            }
        }

        /// <summary>
        /// ダウン解除
        /// </summary>
        /// <param name="samurai">cSamurai</param>
        private static void RecoveryDown(cSamurai samurai)
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead == true)
            {
                return;
            }
            samurai.clearDown();
        }

        /// <summary>
        /// スタン解除
        /// </summary>
        /// <param name="samurai">cSamurai</param>
        private static void RecoveryStun(cSamurai samurai)
        {
            if (samurai == null)
            {
                return;
            }
            if (samurai.IsDead == true)
            {
                return;
            }
            samurai.clearStun();
        }

        /// <summary>
        /// スタンが発動するか計算
        /// </summary>
        /// <param name="critical">クリティカルダメージか</param>
        /// <param name="elementCritical">属性倍率ダメージか</param>
        /// <param name="enableDown">ダウンが有効か</param>
        /// <returns>命中したか</returns>
        public static bool calcStun(bool critical, bool elementCritical, bool enableDown = true)
        {
            if (critical == true)
            {
                return true;
            }
            if (elementCritical == true)
            {
                if (enableDown == true)
                {
                    return true;
                }
            }
            float Rate = BC.StunRatePhysicalAttack;
            bool result = true;
            // The draw is scaled to 0.00 to 0.99 because StunRatePhysicalAttack is a fraction, not
            // a percentage.
            float random = Random.Next(100) * 0.01f;
            // Stun when the scaled draw is not above Rate; a Rate of 0.3 passes on about 31 of the
            // 100 draws, and a Rate of 1 or more always passes.
            if (random - Rate > 0)
            {
                result = false;
            }

            Debug.Log(eTTY.Battle, String.Format("calcStun:{0} - {1} = {2}", random, Rate, result));

            return result;
        }

        /// <summary>
        /// スリップが発動するか計算
        /// </summary>
        /// <returns>命中したか</returns>
        public static bool calcSlip()
        {
            // SlipRate is a fraction compared against the draw scaled to 0.00 to 0.99.
            float Rate = BC.SlipRate;
            bool result = true;
            float random = Random.Next(100) * 0.01f;
            // Slip when the scaled draw is not above SlipRate.
            if (random - Rate > 0)
            {
                result = false;
            }

            Debug.Log(eTTY.Battle, String.Format("calcSlip:{0} - {1} = {2}", random, Rate, result));

            return result;
        }

        /// <summary>
        /// スリップが発動するか計算
        /// </summary>
        /// <param name="data">cActionCommonData テーブルのデータ</param>
        /// <returns>命中したか</returns>
        public static bool calcSlip(cActionCommonData data)
        {
            // Null data, or data without the Slip flag, returns false without drawing a random
            // number.
            if (data == null)
            {
                return false;
            }
            if (data.Slip == false)
            {
                return false;
            }

            return calcSlip();
        }

        /// <summary>
        /// 属性相性によるダメージ計算
        /// </summary>
        /// <param name="damage">最初に計算したダメージ</param>
        /// <param name="attack">攻撃側の属性</param>
        /// <param name="defense">防御側の属性</param>
        /// <returns>ダメージ値</returns>
        public static int calcDamageByElement(int damage, eElement attack, eElement defense)
        {
            switch (attack)
            {
                case eElement.None:
                case eElement.Light:
                case eElement.Dark:
                case eElement.Almighty:
                    break;
                default:
                    // 有利属性なら
                    if (attack == Utility.GetWeakElement(defense))
                    {
                        // Integer math with multiplication first: ElementAdvantage 150 on damage
                        // 37 gives 5550 / 100 = 55.
                        damage = BC.ElementAdvantage * damage / 100;
                    }
                    else if (defense == Utility.GetWeakElement(attack))
                    {
                        // Checked only when there is no advantage, so at most one multiplier is
                        // applied.
                        damage = BC.ElementDisadvantage * damage / 100;
                    }
                    break;
            }
            return damage;
        }

        /// <summary>
        /// ダメージ変動値を計算する乱数を取得
        /// </summary>
        /// <returns>ダメージ変動値</returns>
        public static float calcDamageRandomRate()
        {
            // DamageFluctuation is the full width of the band: 0.2 gives half-width 0.1, so the
            // multiplier falls between 0.9 and 1.1.
            float rate = BC.DamageFluctuation * 0.5f;
            return RandomRange(1 - rate, 1 + rate);
        }

        /// <summary>
        /// ダメージ変動を計算する
        /// </summary>
        /// <param name="damage">最初に計算したベースダメージ</param>
        /// <returns>増減後のダメージ値</returns>
        public static int calcDamageRandom(int damage)
        {
            // The product is truncated toward zero: 100 with multiplier 1.057 becomes 105.
            return damage = (int)(damage * calcDamageRandomRate());
        }

        /// <summary>
        /// 全体攻撃のダメージを計算する
        /// </summary>
        /// <param name="MainSamuraiAttack">主武将の攻撃力</param>
        /// <param name="SubSamuraiAttack">副武将の攻撃力</param>
        /// <param name="MainSamuraiMAttack">主武将の魔法攻撃力</param>
        /// <param name="SubSamuraiMAttack">副武将の魔法攻撃力</param>
        /// <param name="MainWeaponAttack">主装備の攻撃力</param>
        /// <param name="SubWeaponAttack">副装備の攻撃力</param>
        /// <param name="level">コマンドレベル</param>
        /// <param name="defence">防御側の物理防御力</param>
        /// <param name="mdefence">防御側の魔法防御力</param>
        /// <returns>最大ダメージ値</returns>
        public static int calcFullAttackDamage(int MainSamuraiAttack, int SubSamuraiAttack, int MainSamuraiMAttack, int SubSamuraiMAttack, int MainWeaponAttack, int SubWeaponAttack, int level, int defence, int mdefence)
        {
            // Same constants object as BC, read here directly from the singleton.
            cBattleConstantsData battle_const = cGameManager.GetInstance().ParamManager.BattleConstantsData;

            // Weighted sum of both samurai's physical and magic attack and both weapons' attack,
            // each with its own coefficient.
            float damageNume = battle_const.AllAttackDamageCoef1 * MainSamuraiAttack
                             + battle_const.AllAttackDamageCoef2 * SubSamuraiAttack
                             + battle_const.AllAttackDamageCoef3 * MainSamuraiMAttack
                             + battle_const.AllAttackDamageCoef4 * SubSamuraiMAttack
                             + battle_const.AllAttackDamageCoefA * MainWeaponAttack
                             + battle_const.AllAttackDamageCoefB * SubWeaponAttack;

            // Command level scales the numerator linearly: Coef5 0.1 at level 3 multiplies by 1.3.
            damageNume = damageNume * (1 + battle_const.AllAttackDamageCoef5 * level);
            // The +100 keeps the denominator positive when both defenses and coefficients are 0.
            float damageDeno = battle_const.AllAttackDamageCoef6 * defence
                             + battle_const.AllAttackDamageCoef7 * mdefence + 100;

            // Numerator 1300 over denominator 0.5 * 100 + 0.5 * 100 + 100 = 200 gives 6.5,
            // truncated to 6.
            return (int)(damageNume / damageDeno);
        }

        /// <summary>
        /// 発動者と効果の関係かチェックする
        /// </summary>
        /// <param name="data">奥義データ</param>
        /// <param name="samurai">武将ID</param>
        /// <returns>発動可能か</returns>
        public static bool checkTargetSamurai(cBaseSamuraiSkillData data, cSamurai samurai)
        {
            // data is dereferenced without a null check; the skill data decides the match itself.
            return data.checkTargetSamurai(samurai);
        }

        /// <summary>
        /// 復讐奥義用条件判定
        /// 発動者と効果の関係かチェックする
        /// </summary>
        /// <param name="samurai">武将ID</param>
        /// <param name="weaponType">武器タイプ</param>
        /// <param name="element">属性</param>
        /// <param name="sex">性別</param>
        /// <returns>発動可能か</returns>
        public static bool checkTargetSamurai(
                cSamurai samurai,
                eWeaponType weaponType,
                eElement element,
                eSex sex,
                eDispSamuraiType dispSamuraiType,
                bool forced)
        {
            if (samurai == null)
            {
                return false;
            }
            if (forced == false)
            {
                if (samurai.IsDead == true)
                {
                    return false;
                }
            }

            if (weaponType != eWeaponType.None)
            {
                if (samurai.WeaponType != weaponType)
                {
                    return false;
                }
            }

            if (element != eElement.None)
            {
                if (samurai.Element != element)
                {
                    return false;
                }
            }

            if (sex != eSex.None)
            {
                if (samurai.Sex != sex)
                {
                    return false;
                }
            }

            if (dispSamuraiType != eDispSamuraiType.None)
            {
                if (samurai.DispSamuraiType != dispSamuraiType)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 発動者と効果の関係かチェックする
        /// </summary>
        /// <param name="samurai">武将ID</param>
        /// <param name="status">効果</param>
        /// <param name="forced">判定を死亡者も含めて行うか</param>
        /// <returns>発動可能か</returns>
        public static bool checkTargetSamurai(cSamurai samurai, cBattleStatus status, bool forced = false)
        {
            if (status == null)
            {
                return false;
            }
            // The status supplies the weapon, element, sex and display-type filters; a null status
            // never matches.
            return checkTargetSamurai(samurai, status.WeaponType, status.Element, status.Sex, status.DispSamuraiType, forced);
        }


        /// <summary>
        /// ステータスチェックと反射カテゴリの予約を行いカテゴリを取得する
        /// </summary>
        /// <param name="data">cActionCommonData</param>
        /// <param name="a">cBattleActor</param>
        /// <returns>カテゴリ</returns>
        public static int checkStatusAndReserveReflexCategory(cActionCommonData data, cBattleActor a)
        {
            if (data == null || a == null)
            {
                return 0;
            }
            if (data.AttackType == eAttackType.Physical)
            {
                return a.checkStatusAndReserveReflexPhysical(data.Element);
            }
            else if (data.AttackType == eAttackType.Magic)
            {
                return a.checkStatusAndReserveReflexElement(data.Element);
            }
            return 0;
        }

        /// <summary>
        /// ステータスチェックと障壁カテゴリの予約を行いカテゴリを取得する.
        /// </summary>
        /// <param name="data">cActionCommonData</param>
        /// <param name="a">cBattleActor</param>
        /// <returns>カテゴリ</returns>
        public static int checkStatusAndReserveWallCategory(cActionCommonData data, cBattleActor a)
        {
            if (data == null || a == null)
            {
                return 0;
            }
            if (data.AttackType == eAttackType.Physical)
            {
                return a.checkStatusAndReserveWallPhysical(data.Element);
            }
            else if (data.AttackType == eAttackType.Magic)
            {
                return a.checkStatusAndReserveWallElement(data.Element);
            }
            return 0;
        }

        /// <summary>
        /// ステータスチェックおよび未使用チェックで反射カテゴリを取得
        /// </summary>
        /// <param name="data">cActionCommonData</param>
        /// <param name="a">cBattleActor</param>
        /// <returns>カテゴリ</returns>
        public static int checkStatusReflexCategory(cActionCommonData data, cBattleActor a)
        {
            if (data == null || a == null)
            {
                return 0;
            }
            if (data.AttackType == eAttackType.Physical)
            {
                return a.checkStatusReflexPhysical(data.Element);
            }
            else if (data.AttackType == eAttackType.Magic)
            {
                return a.checkStatusReflexElement(data.Element);
            }
            return 0;
        }

        /// <summary>
        /// ステータスチェックおよび未使用チェックで障壁カテゴリを取得
        /// </summary>
        /// <param name="data">cActionCommonData</param>
        /// <param name="a">cBattleActor</param>
        /// <returns>カテゴリ</returns>
        public static int checkStatusWallCategory(cActionCommonData data, cBattleActor a)
        {
            if (data == null || a == null)
            {
                return 0;
            }
            if (data.AttackType == eAttackType.Physical)
            {
                return a.checkStatusWallPhysical(data.Element);
            }
            else if (data.AttackType == eAttackType.Magic)
            {
                return a.checkStatusWallElement(data.Element);
            }
            return 0;
        }

        /// <summary>
        /// レベル差分のダメージ補正値を取得
        /// </summary>
        /// <param name="actor">行動側のレベル</param>
        /// <param name="target">対象側のレベル</param>
        /// <returns>補正値</returns>
        public static float getCalcRateLevelDifference(int actor, int target)
        {
            float levelRateTemp = (float)actor / (float)target;
            float levelRatio = (float)System.Math.Pow(levelRateTemp, BC.CalcTotalPowerRateConstants2);
            float levelRate = BC.CalcTotalPowerRateConstants1 * levelRatio;

            Debug.Log(eTTY.Battle, string.Format("getCalcRateLevelDifference( {0}, {1} ):diff:{2},pow:{3},rate:{4}", actor, target, levelRateTemp, levelRatio, levelRate));
            return levelRate;
        }


        /// <summary>
        /// 反射か障壁か
        /// </summary>
        /// <param name="id">ステータスID</param>
        /// <returns>反射か障壁か</returns>
        public static bool isReflexWall(eBattleStatus id)
        {
            // True only for the four reflect and wall statuses, not for their clears.
            if (id == eBattleStatus.ReflexPhysical || id == eBattleStatus.ReflexElement || id == eBattleStatus.WallPhysical || id == eBattleStatus.WallElement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 反射か
        /// </summary>
        /// <param name="id">ステータスID</param>
        /// <returns>反射か</returns>
        public static bool isReflex(eBattleStatus id)
        {
            // Physical or elemental reflection only.
            if (id == eBattleStatus.ReflexPhysical || id == eBattleStatus.ReflexElement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 障壁か
        /// </summary>
        /// <param name="id">ステータスID</param>
        /// <returns>障壁か</returns>
        public static bool isWall(eBattleStatus id)
        {
            // Physical or elemental wall only.
            if (id == eBattleStatus.WallPhysical || id == eBattleStatus.WallElement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 反射・障壁解除か
        /// </summary>
        /// <param name="id">ステータスID</param>
        /// <returns>反射・障壁解除か</returns>
        public static bool isClearReflexWall(eBattleStatus id)
        {
            // True for the four statuses that remove a reflect or wall; AddBattleStatus routes
            // these to samurai.clearReflexWall.
            if (id == eBattleStatus.ClearReflexPhysical || id == eBattleStatus.ClearReflexElement || id == eBattleStatus.ClearWallPhysical || id == eBattleStatus.ClearWallElement)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 反射か障壁か反射・障壁解除か
        /// </summary>
        /// <param name="id">ステータスID</param>
        /// <returns>反射か障壁か反射・障壁解除か</returns>
        public static bool isReflexWallAndClearThem(eBattleStatus id)
        {
            // Decides whether a newly built status gets reflect/wall information copied from its
            // source data.
            if ((isReflexWall(id) == true) || (isClearReflexWall(id) == true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Packs isDown as a single extra value, 1.0 for down and 0.0 otherwise, for damage
        /// formulas.
        /// </summary>
        public static cBattleFormulaParams createBattleFormulaParamsDamage(cActionCommonData data, cBattleActor actor, cBattleActor target, bool isDown)
        {
            return new cBattleFormulaParams(actor, target, data, new float[] { isDown ? 1.0f : 0.0f });
        }

        /// <summary>
        /// Down formulas get no extra values, so the extra array is null.
        /// </summary>
        public static cBattleFormulaParams createBattleFormulaParamsDown(cActionCommonData data, cBattleActor actor, cBattleActor target)
        {
            return new cBattleFormulaParams(actor, target, data, null);
        }

        /// <summary>
        /// Extra values are passed in the order weapon_rate, status_rate, status_rate_range.
        /// </summary>
        public static cBattleFormulaParams createBattleFormulaParamsStatusHit(cActionCommonData data, cBattleActor actor, cBattleActor target, float weapon_rate, float status_rate, float status_rate_range)
        {
            return new cBattleFormulaParams(actor, target, data, new float[] { weapon_rate, status_rate, status_rate_range });
        }

        /// <summary>
        /// 数式計算
        /// </summary>
        /// <param name="formula">数式文字列</param>
        /// <param name="param">数式パラメータ</param>
        /// <returns>結果</returns>
        public static float calcFormula(string formula, cBattleFormulaParams param)
        {
            var result = 0.0f;
            // The calculation runs inside a profiling wrapper labelled with the formula; the
            // result is captured by the closure and returned after the wrapper returns.
            cUtility.WrappingProfile("cBattleCalcCommon.calcFormula() " + formula, () =>
                {
                    result = ParamManager.BattleFormulaCalculator.calculate(formula, param);
                });

            return result;
        }

        /// <summary>
        /// 数式計算(ダメージ)
        /// </summary>
        /// <param name="data">計算対象</param>
        /// <param name="param">数式パラメータ</param>
        /// <returns>結果</returns>
        public static int calcFormulaActionDamage(cActionCommonData data, cBattleFormulaParams param)
        {
            if (data == null)
            {
                return 0;
            }

            // Only an exactly empty string counts as missing; it logs an error naming the action
            // and returns 0.
            if (data.FormulaDamage == string.Empty)
            {
                Debug.LogError(string.Format("no formula(Damage) : No.{0} {1}", data.intID, data.Name));
                return 0;
            }
            // The formula result is truncated toward zero.
            return (int)calcFormula(data.FormulaDamage, param);
        }

        /// <summary>
        /// 数式計算(吸収)
        /// </summary>
        /// <param name="data">計算対象</param>
        /// <param name="param">数式パラメータ</param>
        /// <returns>結果</returns>
        public static int calcFormulaActionAbsorption(cActionCommonData data, cBattleFormulaParams param)
        {
            if (data == null)
            {
                return 0;
            }

            // An empty absorption formula logs an error and returns 0; otherwise the result is
            // truncated to int.
            if (data.FormulaAbsorption == string.Empty)
            {
                Debug.LogError(string.Format("no formula(Absorption) : No.{0} {1}", data.intID, data.Name));
                return 0;
            }
            return (int)calcFormula(data.FormulaAbsorption, param);
        }

        /// <summary>
        /// 数式計算(反射)
        /// </summary>
        /// <param name="data">計算対象</param>
        /// <param name="param">数式パラメータ</param>
        /// <returns>結果</returns>
        public static int calcFormulaActionReflex(cActionCommonData data, cBattleFormulaParams param)
        {
            if (data == null)
            {
                return 0;
            }

            // An empty reflect formula logs an error and returns 0; otherwise the result is
            // truncated to int.
            if (data.FormulaReflex == string.Empty)
            {
                Debug.LogError(string.Format("no formula(Reflex) : No.{0} {1}", data.intID, data.Name));
                return 0;
            }
            return (int)calcFormula(data.FormulaReflex, param);
        }

        /// <summary>
        /// 数式計算(ダウン<アクション用>)
        /// </summary>
        /// <param name="data">計算対象</param>
        /// <param name="param">数式パラメータ</param>
        /// <returns>結果</returns>
        public static bool calcFormulaDownAction(cActionCommonData data, cBattleFormulaParams param)
        {
            if (data == null)
            {
                return false;
            }

            // An empty down formula logs and returns false without drawing a random number.
            if (data.FormulaDown == string.Empty)
            {
                Debug.LogError(string.Format("no formula(Down) : No.{0} {1}", data.intID, data.Name));
                return false;
            }
            // The formula result is read as a probability on NextNormalizedValue's scale: down
            // when the draw is strictly below it, so a result of 0.25 succeeds when the draw is
            // under 0.25.
            return (CSObject.NextNormalizedValue(Random) < calcFormula(data.FormulaDown, param));
        }


        /// <summary>
        /// Evaluates the formula first, then draws once; the hit succeeds when the normalized draw
        /// is strictly below the formula result.
        /// </summary>
        public static bool calcFormulaStatusHit(string formula, cBattleFormulaParams param)
        {
            float hit = calcFormula(formula, param);
            return (CSObject.NextNormalizedValue(Random) < hit);
        }

        /// <summary>
        /// 数式計算（ステータス付与判定<アクション用>）
        /// status_rate_range -> 0.0f-1.0f;
        /// </summary>
        public static bool calcFormulaStatusHitAction(cActionCommonData data, cBattleActor actor, cBattleActor target, float weapon_rate, float status_rate, float status_rate_range)
        {
            if (data == null)
            {
                return false;
            }

            // An empty FormulaDown string logs an error and returns false without building params
            // or drawing.
            if (data.FormulaDown == string.Empty)
            {
                Debug.LogError(string.Format("no formula(StatusHit) : No.{0} {1}", data.intID, data.Name));
                return false;
            }

            // The three rates become the extra values of the params, in the order they are passed.
            var param = createBattleFormulaParamsStatusHit(data, actor, target, weapon_rate, status_rate, status_rate_range);
            return calcFormulaStatusHit(data.FormulaDown, param);

        }

        /// <summary>
        /// Weak, Invailed, Resist, Absorb and Reflection map to their damage types; any other value
        /// maps to Normal.
        /// </summary>
        public static eDamageType convertWeakToDamage(eBattleWeakType w)
        {
            switch (w)
            {
                case eBattleWeakType.Weak:
                    return eDamageType.Weak;
                case eBattleWeakType.Invailed:
                    return eDamageType.Invalid;
                case eBattleWeakType.Resist:
                    return eDamageType.Resist;
                case eBattleWeakType.Absorb:
                    return eDamageType.Absorption;
                case eBattleWeakType.Reflection:
                    return eDamageType.Reflex;
                default:
                    return eDamageType.Normal;
            }
        }
    }
}
