namespace Samurai.App.Common
{
    public enum eBattleStatusCalcType
    {
        /// <summary>
        /// Tags a battle status calculation as Formula, Condition or Special; Max is 4.
        /// </summary>
        None,
        Formula,
        Condition,
        Special,
        Max
    }
}
