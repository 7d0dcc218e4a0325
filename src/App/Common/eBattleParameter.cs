/*
 * Battle parameters Hp through Sp_MDef hold 1 to 14; None is 0, Max is 15.
 */
namespace Samurai.App.Common
{
    public enum eBattleParameter
    {
        None,
        Hp,
        Mp,
        Atk,
        Def,
        MAtk,
        MDef,
        Agi,
        Luck,
        Faith,
        Care,
        Sp_Atk,
        Sp_Def,
        Sp_MAtk,
        Sp_MDef,
        Max
    }
}
