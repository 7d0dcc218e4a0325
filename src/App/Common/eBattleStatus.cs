/*
 * Names every battle status effect in one int-backed enum whose values are implicit, counting up
 * by one from None at 0 to Max at 311. Members come in families laid out in a fixed order, so a
 * member's value is its family's first value plus a fixed offset. Three aliases after Max reuse
 * existing values instead of taking new ones.
 */
namespace Samurai.App.Common
{
    public enum eBattleStatus
    {
        None,

        /// <summary>
        /// Parameter buffs and debuffs alternate Up then Down from 1 to 28. The first twelve pairs
        /// follow eBattleParameter's Atk to Sp_MDef order, so a parameter value p gives Up =
        /// 2*(p-3)+1; for example, Agi (7) gives Agi_Up 9 and Agi_Down 10.
        /// </summary>
        Atk_Up,
        Atk_Down,

        Def_Up,
        Def_Down,

        MAtk_Up,
        MAtk_Down,

        MDef_Up,
        MDef_Down,

        Agi_Up,
        Agi_Down,

        Luck_Up,
        Luck_Down,

        Faith_Up,
        Faith_Down,

        Care_Up,
        Care_Down,

        SpAtk_Up,
        SpAtk_Down,

        SpDef_Up,
        SpDef_Down,

        SpMAtk_Up,
        SpMAtk_Down,

        SpMDef_Up,
        SpMDef_Down,

        PhysicalDamage_Up,
        PhysicalDamage_Down,

        MagicDamage_Up,
        MagicDamage_Down,

        /// <summary>
        /// These six-element families run Fire, Water, Thunder, Wind, Light, Dark with a stride of
        /// six: Fire_Up is 29, Fire_Down 35 and Fire_Reduce 41, so Wind_Down is 35 + 3 = 38.
        /// </summary>
        Fire_Up,
        Water_Up,
        Thunder_Up,
        Wind_Up,
        Light_Up,
        Dark_Up,

        Fire_Down,
        Water_Down,
        Thunder_Down,
        Wind_Down,
        Light_Down,
        Dark_Down,

        Fire_Reduce,
        Water_Reduce,
        Thunder_Reduce,
        Wind_Reduce,
        Light_Reduce,
        Dark_Reduce,

        Anti_Physical,
        Anti_Magic,

        /// <summary>
        /// Incapacitate through HeavyPoison (49 to 54), plus Fear through Angry (82 to 85), give
        /// the ten names that each RCond_ family repeats in this order.
        /// </summary>
        Incapacitate,
        Confuse,
        Ban_Physical,
        Ban_Magic,
        Poison,
        HeavyPoison,

        DirectHit,
        Critical,

        DirectHitNegativeStatus,

        AvoidPhysical,
        AvoidMagic,
        AvoidNegativeStatus,
        UnderPhysicalDamage_Down,
        UnderMagicDamage_Down,

        BoostHeal,

        BoostSamuraiSkillRate,
        Guard,

        HpRegenerate,

        AllParam_Up,
        AllParam_Down,

        ClearNegativeParameter,
        ClearNegativeStatus,
        ClearNegativeAll,
        ClearPositiveParameter,
        ClearPositiveStatus,
        ClearPositiveAll,

        GainHate,

        RecoveryDown,

        Damage_Up,
        AvoidDown,
        InvalidDamage,
        InvalidPhysical,
        InvalidMagic,

        Fear,
        Debility,
        Age,
        Angry,

        UnderDamage_Down,

        ReduceCP,
        MicroDamage,
        MicroDamageElement,
        MicroDamageAttackType,
        ReflexPhysical,
        ReflexElement,
        WallPhysical,
        WallElement,

        ClearReflexPhysical,
        ClearReflexElement,
        ClearWallPhysical,
        ClearWallElement,

        /// <summary>
        /// The five R families here run back to back from 99. Each uses the order ENone, Fire,
        /// Water, Thunder, Wind, Light, Dark, Almighty, WNone, Sword, Axe, Spear, Bow, Gun, Staff,
        /// so RPlsDmg_Fire is 100 and RMnsDmg_Fire is 100 + 15 = 115. Adding or removing one entry
        /// breaks that stride for every later family.
        /// </summary>
        RPlsDmg_ENone,
        RPlsDmg_Fire,
        RPlsDmg_Water,
        RPlsDmg_Thunder,
        RPlsDmg_Wind,
        RPlsDmg_Light,
        RPlsDmg_Dark,
        RPlsDmg_Almighty,
        RPlsDmg_WNone,
        RPlsDmg_Sword,
        RPlsDmg_Axe,
        RPlsDmg_Spear,
        RPlsDmg_Bow,
        RPlsDmg_Gun,
        RPlsDmg_Staff,

        RMnsDmg_ENone,
        RMnsDmg_Fire,
        RMnsDmg_Water,
        RMnsDmg_Thunder,
        RMnsDmg_Wind,
        RMnsDmg_Light,
        RMnsDmg_Dark,
        RMnsDmg_Almighty,
        RMnsDmg_WNone,
        RMnsDmg_Sword,
        RMnsDmg_Axe,
        RMnsDmg_Spear,
        RMnsDmg_Bow,
        RMnsDmg_Gun,
        RMnsDmg_Staff,

        RAbsDmg_ENone,
        RAbsDmg_Fire,
        RAbsDmg_Water,
        RAbsDmg_Thunder,
        RAbsDmg_Wind,
        RAbsDmg_Light,
        RAbsDmg_Dark,
        RAbsDmg_Almighty,
        RAbsDmg_WNone,
        RAbsDmg_Sword,
        RAbsDmg_Axe,
        RAbsDmg_Spear,
        RAbsDmg_Bow,
        RAbsDmg_Gun,
        RAbsDmg_Staff,

        RRefDmg_ENone,
        RRefDmg_Fire,
        RRefDmg_Water,
        RRefDmg_Thunder,
        RRefDmg_Wind,
        RRefDmg_Light,
        RRefDmg_Dark,
        RRefDmg_Almighty,
        RRefDmg_WNone,
        RRefDmg_Sword,
        RRefDmg_Axe,
        RRefDmg_Spear,
        RRefDmg_Bow,
        RRefDmg_Gun,
        RRefDmg_Staff,

        RDwn_ENone,
        RDwn_Fire,
        RDwn_Water,
        RDwn_Thunder,
        RDwn_Wind,
        RDwn_Light,
        RDwn_Dark,
        RDwn_Almighty,
        RDwn_WNone,
        RDwn_Sword,
        RDwn_Axe,
        RDwn_Spear,
        RDwn_Bow,
        RDwn_Gun,
        RDwn_Staff,

        /// <summary>
        /// RCond_P entries run 174 to 183 and RCond_N entries run 184 to 193, ten apart, so
        /// RCond_PPoison is 178 and RCond_NPoison is 188.
        /// </summary>
        RCond_PIncapacitate,
        RCond_PConfuse,
        RCond_PBan_Physical,
        RCond_PBan_Magic,
        RCond_PPoison,
        RCond_PHeavyPoison,
        RCond_PFear,
        RCond_PDebility,
        RCond_PAge,
        RCond_PAngry,

        RCond_NIncapacitate,
        RCond_NConfuse,
        RCond_NBan_Physical,
        RCond_NBan_Magic,
        RCond_NPoison,
        RCond_NHeavyPoison,
        RCond_NFear,
        RCond_NDebility,
        RCond_NAge,
        RCond_NAngry,

        /// <summary>
        /// AddWeak (194 to 208) and GuardKill (209 to 223) reuse the same fifteen-slot order as the
        /// R families.
        /// </summary>
        AddWeakENone,
        AddWeakFire,
        AddWeakWater,
        AddWeakThunder,
        AddWeakWind,
        AddWeakLight,
        AddWeakDark,
        AddWeakAlmighty,
        AddWeakWNone,
        AddWeakSword,
        AddWeakAxe,
        AddWeakSpear,
        AddWeakBow,
        AddWeakGun,
        AddWeakStaff,

        GuardKillENone,
        GuardKillFire,
        GuardKillWater,
        GuardKillThunder,
        GuardKillWind,
        GuardKillLight,
        GuardKillDark,
        GuardKillAlmighty,
        GuardKillWNone,
        GuardKillSword,
        GuardKillAxe,
        GuardKillSpear,
        GuardKillBow,
        GuardKillGun,
        GuardKillStaff,

        /// <summary>
        /// The eight Test_ entries occupy 224 to 231 and count toward Max like any other member.
        /// </summary>
        Test_Focus,
        Test_Smoke,
        Test_RPlsDmg_Light,
        Test_RPlsDmg_Sword,
        Test_RMnsDmg_Light,
        Test_RMnsDmg_Sword,
        Test_HPMax,
        Test_CPMax,


        /// <summary>
        /// RDwn_All (232) and RCond_All (233) lie outside the ranges 159 to 173 and 174 to 193 of
        /// the families they are named after.
        /// </summary>
        RDwn_All,
        RCond_All,


        /// <summary>
        /// Each ReserveN has value N, from 234 to 310. Inserting a member anywhere above shifts
        /// them and breaks that match, while renaming a Reserve entry keeps every value unchanged.
        /// </summary>
        Reserve234,
        Reserve235,
        Reserve236,
        Reserve237,
        Reserve238,
        Reserve239,
        Reserve240,
        Reserve241,
        Reserve242,
        Reserve243,
        Reserve244,
        Reserve245,
        Reserve246,
        Reserve247,
        Reserve248,
        Reserve249,
        Reserve250,
        Reserve251,
        Reserve252,
        Reserve253,
        Reserve254,
        Reserve255,
        Reserve256,
        Reserve257,
        Reserve258,
        Reserve259,
        Reserve260,
        Reserve261,
        Reserve262,
        Reserve263,
        Reserve264,
        Reserve265,
        Reserve266,
        Reserve267,
        Reserve268,
        Reserve269,
        Reserve270,
        Reserve271,
        Reserve272,
        Reserve273,
        Reserve274,
        Reserve275,
        Reserve276,
        Reserve277,
        Reserve278,
        Reserve279,
        Reserve280,
        Reserve281,
        Reserve282,
        Reserve283,
        Reserve284,
        Reserve285,
        Reserve286,
        Reserve287,
        Reserve288,
        Reserve289,
        Reserve290,
        Reserve291,
        Reserve292,
        Reserve293,
        Reserve294,
        Reserve295,
        Reserve296,
        Reserve297,
        Reserve298,
        Reserve299,
        Reserve300,
        Reserve301,
        Reserve302,
        Reserve303,
        Reserve304,
        Reserve305,
        Reserve306,
        Reserve307,
        Reserve308,
        Reserve309,
        Reserve310,

        /// <summary>
        /// Max is 311, one past Reserve310; the aliases below have explicit values, so they do not
        /// move it.
        /// </summary>
        Max,

        /// <summary>
        /// Empty and Default equal None (0), and Clear_Wall equals ClearWallElement (98). When
        /// several names share a value, .NET does not guarantee which one ToString or Enum.GetName
        /// returns, so 0 or 98 may print as either name, and Enum.GetValues lists those values more
        /// than once.
        /// </summary>
        Empty = None,
        Default = None,
        Clear_Wall = ClearWallElement,
    }
}
