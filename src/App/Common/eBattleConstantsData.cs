/*
 * Names 270 battle constants by implicit integer value, from STATUS_SEC_MULTI at 0 to
 * AUTO_COMMAND_KUNOICHI_COLLABO_ATTACK_RATE at 269, and Max is 270, the member count. No member
 * has an explicit value, so each number is its position in the list. Adding, removing or moving a
 * member renumbers every member after it, and anything keyed by these integers would then fall out
 * of step. Only appending just before Max keeps the existing values.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public enum eBattleConstantsData
    {
        STATUS_SEC_MULTI = 0,         // ConstantsSet　正数を乗算で使用
        ESCAPE_RATE_SOLO,             // ConstantsSet　指数を除算して使用
        COUNTEL_DAMAGE_RATE,          // ConstantsSet　指数を除算して使用

        //くノ一追撃
        KUNOICHI_PURSUIT_NORMAL,
        /// <summary>
        /// KUNOICHI_PURSUIT_NORMAL on the line above is 3, so this pursuit group runs from 3 to 7.
        /// </summary>
        KUNOICHI_PURSUIT_ELEMENT,
        KUNOICHI_PURSUIT_WEAPON,
        KUNOICHI_PURSUIT_CALC_BASERATE,
        KUNOICHI_PURSUIT_CALC_KUNOICHI,

        /// <summary>
        /// These chakra entries take 8 to 10. Their PvP counterparts, 13 to 15, follow PVP_TURN_MAX
        /// at 11 and PVP_DAMAGE_RATE at 12.
        /// </summary>
        GET_AVERAGE_CHAKRA,
        GET_MAIN_CHAKRA,
        GET_SUB_CHAKRA,

        PVP_TURN_MAX,
        PVP_DAMAGE_RATE,
        GET_PVP_AVERAGE_CHAKRA,
        GET_PVP_MAIN_CHAKRA,
        GET_PVP_SUB_CHAKRA,

        /// <summary>
        /// This 22-member PvP block runs from 16 to 37. It lists the same suffixes in the same
        /// order as the AUTO_COMMAND block at 45 to 66, so each AUTO_COMMAND member is 29 above its
        /// PvP counterpart: for example, HEAL_HP_RATE is 18 and 47. The offset holds only while
        /// both blocks change together.
        /// </summary>
        PVP_SPECIAL_ATTACK_RATE_2,
        PVP_SPECIAL_ATTACK_RATE,
        PVP_HEAL_HP_RATE, //PVP回復
        PVP_CLEAR_NEGATIVE_ALL_RATE,
        PVP_CLEAR_NEGATIVE_P_ALL_RATE,
        PVP_CLEAR_NEGATIVE_S_ALL_RATE,
        PVP_CLEAR_NEGATIVE_P_RATE,
        PVP_CLEAR_NEGATIVE_S_RATE,
        PVP_CLEAR_POSITIVE_ALL_RATE,
        PVP_CLEAR_POSITIVE_P_ALL_RATE,
        PVP_CLEAR_POSITIVE_S_ALL_RATE,
        PVP_CLEAR_POSITIVE_P_RATE,
        PVP_CLEAR_POSITIVE_S_RATE,
        PVP_MAGICATTACK_ALL_RATE,
        PVP_PHYSICALATTACK_ALL_RATE,
        PVP_MAGICATTACK_RATE,
        PVP_PHYSICALATTACK_RATE,
        PVP_SUPPORTPOSITIVE_ALL_RATE,
        PVP_SUPPORTPOSITIVE_RATE,
        PVP_SUPPORTNEGATIVE_ALL_RATE,
        PVP_SUPPORTNEGATIVE_RATE,
        PVP_SPECIALMOVE_RATE,	//特殊技確率（演出用なので、特には使わない）

        /// <summary>
        /// CHAKRA_INITIAL_VALUE_1 to _6 are 38 to 43 and CHAKRA_ADD_BY_ACTION is 44. The PvP set of
        /// six is 82 to 87 and the tower set is 226 to 231, so the three sets are not evenly
        /// spaced.
        /// </summary>
        CHAKRA_INITIAL_VALUE_1,
        CHAKRA_INITIAL_VALUE_2,
        CHAKRA_INITIAL_VALUE_3,
        CHAKRA_INITIAL_VALUE_4,
        CHAKRA_INITIAL_VALUE_5,
        CHAKRA_INITIAL_VALUE_6,
        CHAKRA_ADD_BY_ACTION,      // アクションで増減するCP量の係数 

        AUTO_COMMAND_SPECIAL_ATTACK_RATE_2,
        AUTO_COMMAND_SPECIAL_ATTACK_RATE,
        AUTO_COMMAND_HEAL_HP_RATE,
        AUTO_COMMAND_CLEAR_NEGATIVE_ALL_RATE,
        AUTO_COMMAND_CLEAR_NEGATIVE_P_ALL_RATE,
        AUTO_COMMAND_CLEAR_NEGATIVE_S_ALL_RATE,
        AUTO_COMMAND_CLEAR_NEGATIVE_P_RATE,
        AUTO_COMMAND_CLEAR_NEGATIVE_S_RATE,
        AUTO_COMMAND_CLEAR_POSITIVE_ALL_RATE,
        AUTO_COMMAND_CLEAR_POSITIVE_P_ALL_RATE,
        AUTO_COMMAND_CLEAR_POSITIVE_S_ALL_RATE,
        AUTO_COMMAND_CLEAR_POSITIVE_P_RATE,
        AUTO_COMMAND_CLEAR_POSITIVE_S_RATE,
        AUTO_COMMAND_MAGICATTACK_ALL_RATE,
        AUTO_COMMAND_PHYSICALATTACK_ALL_RATE,
        AUTO_COMMAND_MAGICATTACK_RATE,
        AUTO_COMMAND_PHYSICALATTACK_RATE,
        AUTO_COMMAND_SUPPORTPOSITIVE_ALL_RATE,
        AUTO_COMMAND_SUPPORTPOSITIVE_RATE,
        AUTO_COMMAND_SUPPORTNEGATIVE_ALL_RATE,
        AUTO_COMMAND_SUPPORTNEGATIVE_RATE,
        AUTO_COMMAND_SPECIALMOVE_RATE,             //特殊技確率（演出用なので、特には使わない）

        /// <summary>
        /// The seven start rates are 67 to 73, so ALL_ATTACK_START_RATE_N has the value 66 + N.
        /// </summary>
        ALL_ATTACK_START_RATE_1,
        ALL_ATTACK_START_RATE_2,
        ALL_ATTACK_START_RATE_3,
        ALL_ATTACK_START_RATE_4,
        ALL_ATTACK_START_RATE_5,
        ALL_ATTACK_START_RATE_6,
        ALL_ATTACK_START_RATE_7,

        /// <summary>
        /// These three take 74 to 76. The DOWN_ rates follow at 77 to 79, then DAMAGE_RATE_WEAK at
        /// 80 and DAMAGE_RATE_CRITICAL at 81.
        /// </summary>
        DAMAGEATTACK,           //汎用ダメージ計算　攻撃側
        DAMAGEDEFENSE,          //汎用ダメージ計算　守備側
        ENEMY_PARAM_RATE,         //敵パラメータ乗算

        DOWN_SPDEF_RATE,
        DOWN_SPMDEF_RATE,
        DOWN_LUCK_RATE,

        DAMAGE_RATE_WEAK,
        DAMAGE_RATE_CRITICAL,

        PVP_CHAKRA_INITIAL_VALUE_1,
        PVP_CHAKRA_INITIAL_VALUE_2,
        PVP_CHAKRA_INITIAL_VALUE_3,
        PVP_CHAKRA_INITIAL_VALUE_4,
        PVP_CHAKRA_INITIAL_VALUE_5,
        PVP_CHAKRA_INITIAL_VALUE_6,

        STUN_RATE_PHYSICAL_ATTACK,
        POISON_DAMAGE_1,	// 毒の被ダメージ減少係数
        POISON_DAMAGE_2,	// 毒の被ダメージ減少係数
        FEAR_BRAKE,			// 恐怖による回避下降（1ターン辺り）
        FEAR_GETAWAY,			// 恐怖による回避下降（1ターン辺り）
        DEBILITY_MP,		// 衰弱による最大MP下降率（1ターン辺り）
        DEBILITY_DAMAGE,	// 衰弱による与ダメージ下降率（1ターン辺り）
        AGE_PARAM_RATE,				// 老化時の基礎パラメータ倍率
        ANGRY_PARAM_ATK_RATE,		    // 怒りによる物理攻撃倍率
        ANGRY_PARAM_DEF_RATE,				// 怒りによる物理防御倍率

        CRITICAL_RATE_STUN,		// 気絶による倍率
        SUPPORT_ACTION_RATE_STUN,	// 気絶による被バフ継続確率（1ターン辺り）

        /// <summary>
        /// The MP recovery trio is 100 to 102. The PvP trio at 159 to 161 keeps the same N, W, C
        /// order, 59 higher.
        /// </summary>
        MP_RECOVERY_BY_ATTACK_N,   // 通常攻撃で回復するMP量
        MP_RECOVERY_BY_ATTACK_W,     // 弱点攻撃で回復するMP量
        MP_RECOVERY_BY_ATTACK_C, // クリティカル攻撃で回復するMP量

        SLIP_RATE,                   //スリップによるダメージ

        BONUS_RATE_ALL_ATTACK,         // 「全体攻撃」のダメージ倍率　
        BONUS_RATE_ALL_ATTACK_FINISH,

        /// <summary>
        /// BANUS_RATE_WEAK (106) and BANUS_RATE_CRITICAL (107) are separate values from
        /// DAMAGE_RATE_WEAK (80) and DAMAGE_RATE_CRITICAL (81).
        /// </summary>
        BANUS_RATE_WEAK,              // 「弱点攻撃」武器属性が弱点だった時の、ダメージ倍率　
        BANUS_RATE_CRITICAL,          // 「クリティカル攻撃」武器属性がクリティカルだった時の、ダメージ倍率　

        /// <summary>
        /// Four Intimacy/Rate pairs fill 108 to 115, so pair k, counting A as 0, has Intimacy at
        /// 108 + 2k and Rate one above it.
        /// </summary>
        CooperationAIntimacy,			// 親密度差による合体技追加確率（合体技A）
        CooperationARate,				// 合体技追加確率（合体技A）
        CooperationBIntimacy,			// 親密度差による合体技追加確率（合体技B）
        CooperationBRate,				// 合体技追加確率（合体技B）
        CooperationCIntimacy,			// 親密度差による合体技追加確率（合体技C）
        CooperationCRate,				// 合体技追加確率（合体技C）
        CooperationDIntimacy,			// 親密度差による合体技追加確率（合体技D）
        CooperationDRate,				// 合体技追加確率（合体技D）

        PURSUIT_DAMAGE_RATE_CRITICAL,	// 弱点「追撃」クリティカル倍率
        PURSUIT_DAMAGE_RATE_ATTACKFORALL,		// 全体「追撃」－HIT数

        PURSUIT_DAMAGE_RATE_FAILED_INSTANT_DEATH,	// 全体「追撃」瞬間死命中失敗ダメージ倍率。命中失敗でかつ対象生存の場合、この規定ダメージ
        PURSUIT_HIT_RATE_ATTACKFORALL_1,
        PURSUIT_HIT_RATE_ATTACKFORALL_2,
        PURSUIT_HIT_RATE_ATTACKFORALL_3,
        PURSUIT_HIT_RATE_ATTACKFORALL_4,
        PURSUIT_HIT_RATE_ATTACKFORALL_5,

        /// <summary>
        /// Thirty SAMURAI_AI members run from 124 to 153. Their order differs from the PvP and
        /// AUTO_COMMAND blocks, so no fixed offset links them.
        /// </summary>
        SAMURAI_AI_HEAL_HP_RATE,
        SAMURAI_AI_HEAL_HP_ALL_RATE,
        SAMURAI_AI_SPECIAL_ATTACK_BOSS_RATE_2,
        SAMURAI_AI_SPECIAL_ATTACK_BOSS_RATE,
        SAMURAI_AI_SPECIAL_ATTACK_RATE_2,
        SAMURAI_AI_SPECIAL_ATTACK_RATE,
        SAMURAI_AI_PHYSICAL_ATTACK_DOWN_RATE,
        SAMURAI_AI_PHYSICAL_ATTACK_STUN_RATE,
        SAMURAI_AI_PHYSICAL_ATTACK_HPCOST_DOWN_RATE,
        SAMURAI_AI_PHYSICAL_ATTACK_HPCOST_STUN_RATE,
        SAMURAI_AI_MAGIC_ATTACK_DOWN_RATE,
        SAMURAI_AI_MAGIC_ATTACK_STUN_RATE,
        SAMURAI_AI_CLEAR_NEGATIVE_ALL_RATE, //AIのデバフ解除全体
        SAMURAI_AI_CLEAR_NEGATIVE_P_ALL_RATE, //AIのパラメーターデバフ解除全体
        SAMURAI_AI_CLEAR_NEGATIVE_S_ALL_RATE, //AIの状態異常解除全体
        SAMURAI_AI_CLEAR_NEGATIVE_P_RATE, //AIのパラメーターデバフ解除単体
        SAMURAI_AI_CLEAR_NEGATIVE_S_RATE, //AIの状態異常解除単体
        SAMURAI_AI_CLEAR_POSITIVE_ALL_RATE,    //AIのバフ解除全体
        SAMURAI_AI_CLEAR_POSITIVE_P_ALL_RATE, //AIのパラメーターバフ解除全体
        SAMURAI_AI_CLEAR_POSITIVE_S_ALL_RATE,
        SAMURAI_AI_CLEAR_POSITIVE_P_RATE, //AIのパラメーターバフ解除単体
        SAMURAI_AI_CLEAR_POSITIVE_S_RATE,
        SAMURAI_AI_SUPPORT_POSITIVE_ALL_RATE,  //強支援全体
        SAMURAI_AI_SUPPORT_POSITIVE_RATE, //強支援単体
        SAMURAI_AI_SUPPORT_NEGATIVE_ALL_RATE,  //弱支援全体
        SAMURAI_AI_SUPPORT_NEGATIVE_RATE,     //弱支援単体
        SAMURAI_AI_SPECIAL_MOVE_RATE,             //特殊技確率（演出用なので、特には使わない）
        SAMURAI_AI_NORMAL_ATTACK_STUN_RATE,
        SAMURAI_AI_NORMAL_ATTACK_DOWN_RATE,
        SAMURAI_AI_NORMAL_ATTACK_RATE,


        ELEMENT_ADVANTAGE,            // 属性有利ダメージ乗算
        ELEMENT_DISADVANTAGE,        // 属性不利ダメージ乗算

        DAMAGE_FLUCTUATION,           // ダメージ計算に用いる乱数の振れ幅

        FULL_ATTACK_PARAMETER,
        FULL_ATTACK_X,

        MP_RECOVERY_BY_ATTACK_N_PVP,   // PvP通常攻撃で回復するMP量
        MP_RECOVERY_BY_ATTACK_W_PVP,     // PvP弱点攻撃で回復するMP量
        MP_RECOVERY_BY_ATTACK_C_PVP, // PvPクリティカル攻撃で回復するMP量

        /// <summary>
        /// This run of 24 members covers 162 to 185, and the POWER_RATE_ group inside it sits at
        /// 168 to 181.
        /// </summary>
        SAMURAI_AI_DOWN_ATTACK_RATE, // 侍AI低下時攻撃
        SAMURAI_AI_WISH_DOWN_ATTACK_RATE,
        COUNTEL_DAMAGE_ATTACK_RATE, //カウンター追加ダメージ率
        CRITICALITY_NUMBER, //クリティカル数値（%）
        HITTRATE_NUMBER, //命中率数値（%）
        HITTRATE_NUMBER2,
        POWER_RATE_HP, //最大hp強化数値 （%）
        POWER_RATE_MP, //最大mp強化数値 （%）
        POWER_RATE_ATK, //攻撃強化数値 （%）
        POWER_RATE_DEF, //防御強化数値 （%）
        POWER_RATE_MATK, //魔攻強化数値 （%）
        POWER_RATE_MDEF, //魔防強化数値 （%）
        POWER_RATE_AGI, //技巧強化数値 （%）
        POWER_RATE_LUCK, //運強化数値 （%）
        POWER_RATE_FAITH,
        POWER_RATE_CARE, //加護強化数値 （%）
        POWER_RATE_SP_ATK, //特技強化数値 （%）
        POWER_RATE_SP_DEF, //特技強化数値 （%）
        POWER_RATE_SP_MATK, //特魔強化数値 （%）
        POWER_RATE_SP_MDEF, //特魔強化数値 （%）
        NEGATIVE_CLEAR, //全ステータス＆毒・猛毒・衰弱解除率数値（%）
        WHOLE_CRITICALITY_100_NUMBER, //クリティカル率数値（%）
        CRITICALITY_MAX, //クリティカル率最大数値（%）
        HITRATE_MAX, //命中率最大数値（%）

        /// <summary>
        /// STATUS_RATE_MAX_ fills 186 to 196, and STATUS_RATE_MIN_ lists the same eleven stats in
        /// the same order at 197 to 207. Each MIN member is therefore its MAX member plus 11: ATK
        /// is 188 and 199.
        /// </summary>
        STATUS_RATE_MAX_HP,
        STATUS_RATE_MAX_CP, //CP
        STATUS_RATE_MAX_ATK, //力
        STATUS_RATE_MAX_DEF, //守
        STATUS_RATE_MAX_MATK, //妖力
        STATUS_RATE_MAX_MDEF, //護符
        STATUS_RATE_MAX_AGI, //足
        STATUS_RATE_MAX_RUCK, //運
        STATUS_RATE_MAX_CARE, //加護
        STATUS_RATE_MAX_SP_ATK, //技腕
        STATUS_RATE_MAX_SP_DEF, //技守

        STATUS_RATE_MIN_HP,
        STATUS_RATE_MIN_CP, //CP
        STATUS_RATE_MIN_ATK, //力
        STATUS_RATE_MIN_DEF,
        STATUS_RATE_MIN_MATK, //妖力
        STATUS_RATE_MIN_MDEF, //護符
        STATUS_RATE_MIN_AGI, //足
        STATUS_RATE_MIN_RUCK, //運
        STATUS_RATE_MIN_CARE, //加護
        STATUS_RATE_MIN_SP_ATK, //技腕
        STATUS_RATE_MIN_SP_DEF, //技守

        /// <summary>
        /// _A and _B sit between _4 and _5, so _1 to _4 are 208 to 211, A and B are 212 and 213,
        /// and _5 to _7 are 214 to 216.
        /// </summary>
        ALL_ATTACK_DAMAGE_COEF1_1,
        ALL_ATTACK_DAMAGE_COEF1_2,
        ALL_ATTACK_DAMAGE_COEF1_3,
        ALL_ATTACK_DAMAGE_COEF1_4,
        ALL_ATTACK_DAMAGE_COEF1_A,
        ALL_ATTACK_DAMAGE_COEF1_B,
        ALL_ATTACK_DAMAGE_COEF1_5,
        ALL_ATTACK_DAMAGE_COEF1_6,
        ALL_ATTACK_DAMAGE_COEF1_7,

        ALL_ATTACK_CURE_HP_RATE, //全体回復HP含有率
        ALL_ATTACK_CURE_CP_RATE, //全体回復CP含有率

        /// <summary>
        /// The seven caps fill 219 to 225 as buff/debuff pairs for physical, magic and element
        /// damage, with the element hurt debuff last at 225.
        /// </summary>
        BUFF_RATE_MAX_DAMAGE_PHYSICAL,	// 1回当たりの最大上昇率（物理攻撃ダメージ）
        DEBUFF_RATE_MAX_DAMAGE_PHYSICAL,	// 減少1回当たりの最大減少率（物理攻撃ダメージ）
        BUFF_RATE_MAX_DAMAGE_MAGIC,	// 1回当たりの最大上昇率（魔法攻撃ダメージ）
        DEBUFF_RATE_MAX_DAMAGE_MAGIC,	// 減少1回当たりの最大減少率（魔法攻撃ダメージ）
        BUFF_RATE_MAX_DAMAGE_ELEMENT,	// 1回当たりの最大上昇率（属性「炎/地/氷/風/雷/水/光/闇」の与ダメージ上昇）
        DEBUFF_RATE_MAX_DAMAGE_ELEMENT,	// 減少1回当たりの最大減少率（属性「炎/地/氷/風/雷/水/光/闇」の与ダメージ最大減少）
        DEBUFF_RATE_MAX_HURT_ELEMENT,	// 減少1回当たりの最大減少率（属性「炎/地/氷/風/雷/水/光/闇」の被ダメージ最大減少）

        TOWER_CHAKRA_INITIAL_VALUE_1,
        TOWER_CHAKRA_INITIAL_VALUE_2,
        TOWER_CHAKRA_INITIAL_VALUE_3,
        TOWER_CHAKRA_INITIAL_VALUE_4,
        TOWER_CHAKRA_INITIAL_VALUE_5,
        TOWER_CHAKRA_INITIAL_VALUE_6,
        /// <summary>
        /// The HP and CP sets each list Intimacy, Rate and Value, at 232 to 234 and 235 to 237.
        /// </summary>
        CooperationHPIntimacy,	//HP 親密度による上昇値
        CooperationHPRate,	//確率
        CooperationHPValue,	//値
        CooperationCPIntimacy,	//CP 親密度による上昇値
        CooperationCPRate,	//確率
        CooperationCPValue,	//値
        CooperationBuffIntimacy,	//能力上昇 親密度による上昇値
        CooperationBuffRate,	//確率
        /// <summary>
        /// The nine Value members (240 to 248) start with Def. The nine Coeff members (249 to 257)
        /// start with Atk and also swap MDef/MAtk and SPDef/SPAtk, so one stat is not always 9
        /// apart: Def is 240 and 250, and Atk is 241 and 249.
        /// </summary>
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

        CALC_TOTAL_POWER_RATE_CONST_1, //戦力計算の値１
        CALC_TOTAL_POWER_RATE_CONST_2, //戦力計算の値２

        /// <summary>
        /// This is the last member, at 269. An entry added after it, before Max, would take 270 and
        /// raise Max to 271 without moving anything else.
        /// </summary>
        AUTO_COMMAND_KUNOICHI_COLLABO_ATTACK_RATE,

        Max,
    }
}
