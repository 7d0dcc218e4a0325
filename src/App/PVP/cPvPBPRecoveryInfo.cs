/*
 * Holds a BP recovery result: a success flag and the resulting BP as a byte.
 */
namespace Samurai.App.PVP
{
    using Common;
    using Network;

    public class cPvPBPRecoveryInfo
    {
        public bool Success { get; set; }
        public byte Bp { get; set; }
    }
}
