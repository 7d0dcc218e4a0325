using UnityEngine;

namespace Samurai.App.Common
{
    public enum eBattleConstantsData
    {
        /// <summary>
        /// Each entry indexes a table of battle constants by position, so the order here must match
        /// the order of that table; inserting or removing an entry in the middle shifts every later
        /// index and reads the wrong constant.
        /// </summary>
        StatusSecMulti = 0,         // ConstantsSet　正数を乗算で使用
        EscapeRateSolo,             // ConstantsSet　指数を除算して使用
        CounterDamageRate,          // ConstantsSet　指数を除算して使用

        //くノ一追撃
        KunoichiPursuitNormal,
        KunoichiPursuitElement,
        KunoichiPursuitWeapon,
        KunoichiPursuitCalcBaseRate,
        KunoichiPursuitCalcKunoichi,

        /// <summary>
        /// Chakra gain constants; the Pvp group below mirrors them for PvP.
        /// </summary>
        GetAverageChakra,
        GetMainChakra,
        GetSubChakra,

        /// <summary>
        /// PvP turn limit and damage multiplier.
        /// </summary>
        PvpTurnMax,
        PvpDamageRate,
        GetPvpAverageChakra,
        GetPvpMainChakra,
        GetPvpSubChakra,

        /// <summary>
        /// PvP action selection rates, one per kind of action.
        /// </summary>
        PvpSpecialAttack2Rate,
        PvpSpecialAttackRate,
        PvpHealHPRate, //PVP回復
        PvpClearNegativeAllRate,
        PvpClearNegativeParameterAllRate,
        PvpClearNegativeStatusAllRate,
        PvpClearNegativeParameterRate,
        PvpClearNegativeStatusRate,
        PvpClearPositiveAllRate,
        PvpClearPositiveParameterAllRate,
        PvpClearPositiveStatusAllRate,
        PvpClearPositiveParameterRate,
        PvpClearPositiveStatusRate,
        PvpMagicAttackAllRate,
        PvpPhysicalAttackAllRate,
        PvpMagicAttackRate,
        PvpPhysicalAttackRate,
        PvpSupportPositiveAllRate,
        PvpSupportPositiveRate,
        PvpSupportNegativeAllRate,
        PvpSupportNegativeRate,
        PvpSpecialMoveRate,	//特殊技確率（演出用なので、特には使わない）

        /// <summary>
        /// Starting chakra per weapon type; the PvP and Tower groups repeat the same six weapons in
        /// the same order.
        /// </summary>
        ChakraInitSword,
        ChakraInitAxe,
        ChakraInitSpear,
        ChakraInitBow,
        ChakraInitGun,
        ChakraInitStaff,
        ChakraAddByAction,      // アクションで増減するCP量の係数 

        /// <summary>
        /// Action selection rates for auto command, mirroring the PvP rates above.
        /// </summary>
        AutoCommandSpecialAttack2Rate,
        AutoCommandSpecialAttackRate,
        AutoCommandHealHPRate,
        AutoCommandClearNegativeAllRate,
        AutoCommandClearNegativeParameterAllRate,
        AutoCommandClearNegativeStatusAllRate,
        AutoCommandClearNegativeParameterRate,
        AutoCommandClearNegativeStatusRate,
        AutoCommandClearPositiveAllRate,
        AutoCommandClearPositiveParameterAllRate,
        AutoCommandClearPositiveStatusAllRate,
        AutoCommandClearPositiveParameterRate,
        AutoCommandClearPositiveStatusRate,
        AutoCommandMagicAttackAllRate,
        AutoCommandPhysicalAttackAllRate,
        AutoCommandMagicAttackRate,
        AutoCommandPhysicalAttackRate,
        AutoCommandSupportPositiveAllRate,
        AutoCommandSupportPositiveRate,
        AutoCommandSupportNegativeAllRate,
        AutoCommandSupportNegativeRate,
        AutoCommandSpecialMoveRate,             //特殊技確率（演出用なので、特には使わない）

        /// <summary>
        /// Seven numbered rates kept in order 1 to 7; code may index them by offset from the first.
        /// </summary>
        AllAttackStartRate1,
        AllAttackStartRate2,
        AllAttackStartRate3,
        AllAttackStartRate4,
        AllAttackStartRate5,
        AllAttackStartRate6,
        AllAttackStartRate7,

        /// <summary>
        /// Attacker and defender sides of the general damage formula.
        /// </summary>
        DamageAttack,           //汎用ダメージ計算　攻撃側
        DamageDefense,          //汎用ダメージ計算　守備側
        EnemyParamRate,         //敵パラメータ乗算

        DownSpDefRate,
        DownSpMDefRate,
        DownLuckRate,

        /// <summary>
        /// Damage multipliers for weak and critical hits.
        /// </summary>
        DamageRateWeak,
        DamageRateCritical,

        /// <summary>
        /// Starting chakra per weapon type in PvP.
        /// </summary>
        PvpChakraInitSword,
        PvpChakraInitAxe,
        PvpChakraInitSpear,
        PvpChakraInitBow,
        PvpChakraInitGun,
        PvpChakraInitStaff,

        /// <summary>
        /// Status effect constants; the comments state each one's role, with two pairs sharing a
        /// description.
        /// </summary>
        StunRatePhysicalAttack,
        BS_PoisonDamage1,	// 毒の被ダメージ減少係数
        BS_PoisonDamage2,	// 毒の被ダメージ減少係数
        BS_FearBreak,			// 恐怖による回避下降（1ターン辺り）
        BS_FearAway,			// 恐怖による回避下降（1ターン辺り）
        BS_DebilityMP,		// 衰弱による最大MP下降率（1ターン辺り）
        BS_DebilityDamage,	// 衰弱による与ダメージ下降率（1ターン辺り）
        BS_AgeParam,				// 老化時の基礎パラメータ倍率
        BS_AngryAtk,		    // 怒りによる物理攻撃倍率
        BS_AngryDef,				// 怒りによる物理防御倍率

        CriticalRateStun,		// 気絶による倍率
        SupportActionRateStun,	// 気絶による被バフ継続確率（1ターン辺り）

        /// <summary>
        /// MP gained per hit by hit kind; a PvP set follows further down.
        /// </summary>
        MPRecoveryByAttackNormal,   // 通常攻撃で回復するMP量
        MPRecoveryByAttackWeak,     // 弱点攻撃で回復するMP量
        MPRecoveryByAttackCritical, // クリティカル攻撃で回復するMP量

        SlipRate,                   //スリップによるダメージ

        BonusRateAllAttack,         // 「全体攻撃」のダメージ倍率　
        BonusRateAllAttackFinish,

        BonusRateWeak,              // 「弱点攻撃」武器属性が弱点だった時の、ダメージ倍率　
        BonusRateCritical,          // 「クリティカル攻撃」武器属性がクリティカルだった時の、ダメージ倍率　

        /// <summary>
        /// Each combined attack has an intimacy constant and a rate constant in pairs A to D.
        /// </summary>
        CooperationAIntimacy,			// 親密度差による合体技追加確率（合体技A）
        CooperationARate,				// 合体技追加確率（合体技A）
        CooperationBIntimacy,			// 親密度差による合体技追加確率（合体技B）
        CooperationBRate,				// 合体技追加確率（合体技B）
        CooperationCIntimacy,			// 親密度差による合体技追加確率（合体技C）
        CooperationCRate,				// 合体技追加確率（合体技C）
        CooperationDIntimacy,			// 親密度差による合体技追加確率（合体技D）
        CooperationDRate,				// 合体技追加確率（合体技D）

        /// <summary>
        /// Pursuit attack modifiers.
        /// </summary>
        PursuitDamageRateCritical,	// 弱点「追撃」クリティカル倍率
        PursuitDamageRateAttackForAll,		// 全体「追撃」－HIT数

        PursuitDamageRateFailedInstantDeath,	// 全体「追撃」瞬間死命中失敗ダメージ倍率。命中失敗でかつ対象生存の場合、この規定ダメージ
        /// <summary>
        /// Five hit rates numbered in order, like the start rates above.
        /// </summary>
        PursuitHitRateAttackForAll1,
        PursuitHitRateAttackForAll2,
        PursuitHitRateAttackForAll3,
        PursuitHitRateAttackForAll4,
        PursuitHitRateAttackForAll5,

        /// <summary>
        /// Samurai AI action rates.
        /// </summary>
        SamuraiAIHealHPRate,
        SamuraiAIHealHPAllRate,
        SamuraiAISpecialAttack2BossRate,
        SamuraiAISpecialAttackBossRate,
        SamuraiAISpecialAttack2Rate,
        SamuraiAISpecialAttackRate,
        SamuraiAIPhysicalAttackDownRate,
        SamuraiAIPhysicalAttackStunRate,
        SamuraiAIPhysicalAttackHPCostDownRate,
        SamuraiAIPhysicalAttackHPCostStunRate,
        SamuraiAIMagicAttackDownRate,
        SamuraiAIMagicAttackStunRate,
        SamuraiAIClearNegativeAllRate, //AIのデバフ解除全体
        SamuraiAIClearNegativeParameterAllRate, //AIのパラメーターデバフ解除全体
        SamuraiAIClearNegativeStatusAllRate, //AIの状態異常解除全体
        SamuraiAIClearNegativeParameterRate, //AIのパラメーターデバフ解除単体
        SamuraiAIClearNegativeStatusRate, //AIの状態異常解除単体
        SamuraiAIClearPositiveAllRate,    //AIのバフ解除全体
        SamuraiAIClearPositiveParameterAllRate, //AIのパラメーターバフ解除全体
        SamuraiAIClearPositiveStatusAllRate,
        SamuraiAIClearPositiveParameterRate, //AIのパラメーターバフ解除単体
        SamuraiAIClearPositiveStatusRate,
        SamuraiAISupportPositiveAllRate,  //強支援全体
        SamuraiAISupportPositiveRate, //強支援単体
        SamuraiAISupportNegativeAllRate,  //弱支援全体
        SamuraiAISupportNegativeRate,     //弱支援単体
        SamuraiAISpecialMoveRate,             //特殊技確率（演出用なので、特には使わない）
        SamuraiAINormalAttackStunRate,
        SamuraiAINormalAttackDownRate,
        SamuraiAINormalAttackRate,


        /// <summary>
        /// Element matchup damage multipliers.
        /// </summary>
        ElementAdvantage,            // 属性有利ダメージ乗算
        ElementDisadvantage,        // 属性不利ダメージ乗算

        /// <summary>
        /// Range of the random factor in damage.
        /// </summary>
        DamageFluctuation,           // ダメージ計算に用いる乱数の振れ幅

        FullAttackRaram,
        FullAttackX,

        /// <summary>
        /// PvP copies of the MP recovery values.
        /// </summary>
        MPRecoveryByAttackNormalPvP,   // PvP通常攻撃で回復するMP量
        MPRecoveryByAttackWeakPvP,     // PvP弱点攻撃で回復するMP量
        MPRecoveryByAttackCriticalPvP, // PvPクリティカル攻撃で回復するMP量

        SamuraiAIDownAttackRate, // 侍AI低下時攻撃
        SamuraiAIWishDownAttackRate,
        CounterDamageAttackRate, //カウンター追加ダメージ率
        /// <summary>
        /// Entries from here are percentages as the comments note, so 20 means 20 percent.
        /// </summary>
        CriticalRateNumber, //クリティカル数値（%）
        HitRateNumber, //命中率数値（%）
        HitRateNumber2,
        /// <summary>
        /// Stat boost percentages, one per stat.
        /// </summary>
        PowRateHp, //最大hp強化数値 （%）
        PowRateMp, //最大mp強化数値 （%）
        PowRateAtk, //攻撃強化数値 （%）
        PowRateDef, //防御強化数値 （%）
        PowRateMAtk, //魔攻強化数値 （%）
        PowRateMDef, //魔防強化数値 （%）
        PowRateAgi, //技巧強化数値 （%）
        PowRateLuck, //運強化数値 （%）
        PowRateFaith,
        PowRateCare, //加護強化数値 （%）
        PowRateSp_Atk, //特技強化数値 （%）
        PowRateSp_Def, //特技強化数値 （%）
        PowRateSp_MAtk, //特魔強化数値 （%）
        PowRateSp_MDef, //特魔強化数値 （%）
        NegativeClear, //全ステータス＆毒・猛毒・衰弱解除率数値（%）
        WholeCriticalRate, //クリティカル率数値（%）
        CriticalRateMax, //クリティカル率最大数値（%）
        HitRateMax, //命中率最大数値（%）

        /// <summary>
        /// Per-stat limits on buff rates; the debuff list below uses the same stat order.
        /// </summary>
        BuffRateMaxHp,
        BuffRateMaxCp, //CP
        BuffRateMaxAtk, //力
        BuffRateMaxDef, //守
        BuffRateMaxMAtk, //妖力
        BuffRateMaxMDef, //護符
        BuffRateMaxAgi, //足
        BuffRateMaxLuck, //運
        BuffRateMaxCare, //加護
        BuffRateMaxSp_Atk, //技腕
        BuffRateMaxSp_Def, //技守

        /// <summary>
        /// Per-stat limits on debuff rates, in the same stat order as the buff list.
        /// </summary>
        DebuffRateMaxHp,
        DebuffRateMaxCp, //CP
        DebuffRateMaxAtk, //力
        DebuffRateMaxDef,
        DebuffRateMaxMAtk, //妖力
        DebuffRateMaxMDef, //護符
        DebuffRateMaxAgi, //足
        DebuffRateMaxLuck, //運
        DebuffRateMaxCare, //加護
        DebuffRateMaxSp_Atk, //技腕
        DebuffRateMaxSp_Def, //技守

        /// <summary>
        /// The names are not in numeric order: A and B sit between 4 and 5, so do not reorder by
        /// name.
        /// </summary>
        AllAttackDamageCoef1,
        AllAttackDamageCoef2,
        AllAttackDamageCoef3,
        AllAttackDamageCoef4,
        AllAttackDamageCoefA,
        AllAttackDamageCoefB,
        AllAttackDamageCoef5,
        AllAttackDamageCoef6,
        AllAttackDamageCoef7,

        /// <summary>
        /// Share of HP or CP restored by an all-target cure.
        /// </summary>
        AllAttackCureHPRate, //全体回復HP含有率
        AllAttackCureCPRate, //全体回復CP含有率

        /// <summary>
        /// Per-application limits on damage buffs and debuffs.
        /// </summary>
        BuffRateMaxDamagePhysical,	// 1回当たりの最大上昇率（物理攻撃ダメージ）
        DebuffRateMaxDamagePhysical,	// 減少1回当たりの最大減少率（物理攻撃ダメージ）
        BuffRateMaxDamageMagic,	// 1回当たりの最大上昇率（魔法攻撃ダメージ）
        DebuffRateMaxDamageMagic,	// 減少1回当たりの最大減少率（魔法攻撃ダメージ）
        BuffRateMaxDamageElement,	// 1回当たりの最大上昇率（属性「炎/地/氷/風/雷/水/光/闇」の与ダメージ上昇）
        DebuffRateMaxDamageElement,	// 減少1回当たりの最大減少率（属性「炎/地/氷/風/雷/水/光/闇」の与ダメージ最大減少）
        DebuffRateMaxHurtElement,	// 減少1回当たりの最大減少率（属性「炎/地/氷/風/雷/水/光/闇」の被ダメージ最大減少）

        /// <summary>
        /// Starting chakra per weapon type in tower battles.
        /// </summary>
        TowerChakraInitSword,
        TowerChakraInitAxe,
        TowerChakraInitSpear,
        TowerChakraInitBow,
        TowerChakraInitGun,
        TowerChakraInitStaff,
        /// <summary>
        /// Cooperation effects each take an intimacy, rate and value or count entry.
        /// </summary>
        CooperationHPIntimacy,	//HP 親密度による上昇値
        CooperationHPRate,	//確率
        CooperationHPValue,	//値
        CooperationCPIntimacy,	//CP 親密度による上昇値
        CooperationCPRate,	//確率
        CooperationCPValue,	//値
        CooperationBuffIntimacy,	//能力上昇 親密度による上昇値
        CooperationBuffRate,	//確率
        CooperationBuffValueDef,	//能力上昇値　防御
        CooperationBuffValueAtk,
        CooperationBuffValueMDef,
        CooperationBuffValueMAtk,
        CooperationBuffValueAgi,
        CooperationBuffValueLuck,
        CooperationBuffValueCare,
        CooperationBuffValueSPDef,
        CooperationBuffValueSPAtk,
        CooperationBuffCoeffAtk,	//能力上昇値　力
        CooperationBuffCoeffDef,	//能力上昇値　守
        CooperationBuffCoeffMAtk,	//能力上昇値　妖力　
        CooperationBuffCoeffMDef,
        CooperationBuffCoeffAgi,
        CooperationBuffCoeffLuck,
        CooperationBuffCoeffCare,
        CooperationBuffCoeffSPAtk,
        CooperationBuffCoeffSPDef,
        CooperationBuffNumMax,	//バフMAXの数
        CooperationBlockIntimacy,	//無効 親密度による上昇値
        CooperationBlockRate,	//発生確率
        CooperationBlockCount,	//無効回数
        CooperationBlockStatusRate,	//異常解除率
        CooperationReflectIntimacy,	//反射 親密度による上昇値
        CooperationReflectRate,	//発生確率
        CooperationReflectCount,	//無効回数
        CooperationReflectStatusRate,	//異常解除率

        /// <summary>
        /// Two constants for the total power calculation.
        /// </summary>
        CalcTotalPowerRateConstants1, //戦力計算の値１
        CalcTotalPowerRateConstants2, //戦力計算の値２

        SamuraiAIKunoichiCollaboAttackRate,

        /// <summary>
        /// Max equals the number of constants and can size the table; keep it last.
        /// </summary>
        Max,
    }
}
