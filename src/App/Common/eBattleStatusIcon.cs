/*
 * Lists status icons as a separate, smaller enum, numbered from None at 0 to Max at 49.
 */
namespace Samurai.App.Common
{
    public enum eBattleStatusIcon
    {
        None,
        Anti_Physical,
        Anti_Magic,
        Confuse,
        Ban_Physical,
        Ban_Magic,
        Poison,
        DeadlyPoison,
        Incapacitate,

        Element_Up,
        Element_Down,

        Param_Up,
        Param_Down,

        Invalid_Physical,
        Invalid_Magic,
        Invalid_Damage,

        /// <summary>
        /// Values here do not line up with eBattleStatus: Fear is 16 here but 82 there, and 16 in
        /// eBattleStatus is Care_Down, so casting one enum's value to the other lands on an
        /// unrelated member.
        /// </summary>
        Fear,
        Debility,
        Age,
        Angry,

        ReflexPhysical,
        ReflexElement,
        WallPhysical,
        WallElement,

        CriticalUP,

        Avoid,

        CureUP,
        AutoCure,
        CPCut,

        Surehit,

        DamageDown,
        DamageDownMagic,
        DamageDownPhysical,

        OneDamage,

        SkillUP,

        Reserve35,
        Reserve36,
        Reserve37,
        Reserve38,
        Reserve39,
        Reserve40,
        Reserve41,
        Reserve42,
        Reserve43,
        Reserve44,
        Reserve45,
        Reserve46,
        Reserve47,
        Reserve49,

        Max
    }
}
