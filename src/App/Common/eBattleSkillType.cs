/*
 * Separates samurai skills from command skills; None is 0, Max is 3.
 */
namespace Samurai.App.Common
{
    public enum eBattleSkillType
    {
        None,
        SamuraiSkill,
        CommandSkill,
        Max
    }
}
