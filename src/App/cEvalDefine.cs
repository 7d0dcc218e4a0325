/*
 * Holds twenty string constants, each with a literal spelled exactly like its identifier, so
 * callers can use the identifier instead of retyping the key. Because these are const, each value
 * is compiled into the calling code, and a changed literal reaches other assemblies only once they
 * are rebuilt. Renaming an identifier leaves its literal as it was.
 */
using UnityEngine;

namespace Samurai.App
{
    public static class cEvalDefine
    {
        public const string SS_Param             = "SS_Param";
        public const string SS_Level             = "SS_Level";
        public const string SS_PartsBonus        = "SS_PartsBonus";
        public const string SS_EquipItemParam    = "SS_EquipItemParam";
        public const string SS_TypeMag           = "SS_TypeMag";
        public const string ST_BaseExp           = "ST_BaseExp";
        public const string ST_Exp               = "ST_Exp";
        public const string SC_ElementBonus      = "SC_ElementBonus";
        public const string SC_WeaponBonus       = "SC_WeaponBonus";
        public const string ST_CommandExp        = "ST_CommandExp";
        public const string SC_IDBonus           = "SC_IDBonus";
        public const string SC_CommandElementBonus = "SC_CommandElementBonus";
        public const string SC_CommandAttackTypeBonus = "SC_CommandAttackTypeBonus";
        public const string ST_RarityBonus       = "ST_RarityBonus";
        public const string SS_AddExp            = "SS_AddExp";
        public const string SS_AddCommandExpTotal= "SS_AddCommandExpTotal";
        public const string SS_GrowValue         = "SS_GrowValue";
        /// <summary>
        /// Both the name and the literal end in lowercase text, so an exact-case comparison will
        /// not match EI_Cost.
        /// </summary>
        public const string EI_cost              = "EI_cost";
        public const string SS_CommandGrowth     = "SS_CommandGrowth";
        public const string ST_BaseCost          = "ST_BaseCost";
    }
}
