using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// Each numbered entry is a heal of a share of an ally's HP as its comment states; No020 is 5
    /// percent and sits after the 100 percent entry, so the number does not rise with the
    /// percentage.
    /// </summary>
    public enum eBattleCure
    {
        None,
        //味方の体力１０％回復
        No001,
        //味方の体力１５％回復
        No002,
        //味方の体力２０％回復
        No003,
        //味方の体力２５％回復
        No004,
        //味方の体力３０％回復
        No005,
        //味方の体力３５％回復
        No006,
        //味方の体力４０％回復
        No007,
        //味方の体力４５％回復
        No008,
        //味方の体力５０％回復
        No009,
        //味方の体力５５％回復
        No010,
        //味方の体力６０％回復
        No011,
        //味方の体力６５％回復
        No012,
        //味方の体力７０％回復
        No013,
        //味方の体力７５％回復
        No014,
        //味方の体力８０％回復
        No015,
        //味方の体力８５％回復
        No016,
        //味方の体力９０％回復
        No017,
        //味方の体力９５％回復
        No018,
        //味方の体力１００％回復
        No019,
        //味方の体力５%回復
        No020,

        /// <summary>
        /// Max counts the entries including None, so it is 21.
        /// </summary>
        Max,
    }
}
