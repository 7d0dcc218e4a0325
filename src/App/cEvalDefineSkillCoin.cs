/*
 * Builds a skill coin formula string from a configured template by swapping each placeholder name
 * for a number. The numbers come from the game's skill coin constants and the caller's rarity,
 * secret-technique flag and experience sums. The template and constants are read from the
 * parameter manager on every call.
 */
using UnityEngine;

namespace Samurai.App
{
    public static class cEvalDefineSkillCoin
    {
        //----------------------------------------------------------------------

        // 武将基準コインの定数
        public const string SKILL_COIN_SAMURAI_BASE = "SKILL_COIN_SAMURAI_BASE";
        // 武将希少度の定数
        public const string SKILL_COIN_SAMURAI_RARE = "SKILL_COIN_SAMURAI_RARE";

        // 奥義発動フラグ
        public const string SKILL_COIN_OUGI_FLAG = "SKILL_COIN_OUGI_FLAG";
        // スキル基準コインの定数
        public const string SKILL_COIN_SKILL_BASE = "SKILL_COIN_SKILL_BASE";
        // スキル経験値のコインに変換する数
        public const string SumExpCommandSkills = "SumExpCommandSkills";
        // スキル希少度の定数
        public const string SKILL_COIN_SKILL_RARE = "SKILL_COIN_SKILL_RARE";
        // スキル経験値基準
        public const string SKILL_COIN_SKILL_EXP_BASE = "SKILL_COIN_SKILL_EXP_BASE";
        // 奥義基準コインに変換する数
        public const string SKILL_COIN_OUGI_BASE = "SKILL_COIN_OUGI_BASE";
        // 奥義経験値のコインに変換する数
        public const string ExpOugi = "ExpOugi";
        // 奥義経験値基準
        public const string SKILL_COIN_OUGI_EXP_BASE = "SKILL_COIN_OUGI_EXP_BASE";

        //----------------------------------------------------------------------

        // 関数 スキルコイン計算式の計算
        public static string EvalConvert(Common.eRare rare, bool ougi, int expCommandSkills, int expOugi)
        {
            // The template and every constant are fetched fresh on each call, so changes to the
            // parameter data take effect at once.
            Common.cConstantsSamuraiSkillCoinData samSklData = cGameManager.GetInstance().ParamManager.ConstantsSamuraiSkillCoinData;
            string skillCoinEval = samSklData.SkillCoinEval;

            // Each Replace is ordinal and case-sensitive and swaps every occurrence; a placeholder
            // missing from the template leaves it unchanged.
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_SAMURAI_BASE, samSklData.getSkillCoinSamuraiBase.ToString());  	//武将基準コイン
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_SAMURAI_RARE, samSklData.getSkillCoinSamuraiRare(rare).ToString());	//武将希少度
            // The flag placeholder gets one of two configured numbers, not true or false, so the
            // formula can multiply by it.
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_OUGI_FLAG, ((ougi == false) ? samSklData.getSkillCoinOugiFalse.ToString() : samSklData.getSkillCoinOugiTrue.ToString()));	//奥義発動判定

            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_SKILL_BASE, samSklData.getSkillCoinSkillBase.ToString());      //スキル基準コイン
            // Caller-supplied experience totals go in as plain integers, with nothing added or
            // changed.
            skillCoinEval = skillCoinEval.Replace(SumExpCommandSkills, expCommandSkills.ToString());                        //スキル経験値のコインに変換する数
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_SKILL_RARE, samSklData.getSkillCoinSkillRare(rare).ToString());//スキル希少度
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_SKILL_EXP_BASE, samSklData.getSkillCoinSkillExpBase.ToString());//スキル経験値基準

            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_OUGI_BASE, samSklData.getSkillCoinOugiBase.ToString());        //奥義基準コイン
            skillCoinEval = skillCoinEval.Replace(ExpOugi, expOugi.ToString());                                              //奥義経験値のコインに変換する数
            skillCoinEval = skillCoinEval.Replace(SKILL_COIN_OUGI_EXP_BASE, samSklData.getSkillCoinOugiExpBase.ToString());  //奥義経験値基準

            // The result is still text, a formula with numbers in place of names; this method does
            // not compute the coin count.
            return skillCoinEval;
        }
    }
}
