namespace Samurai.Sound
{
    //  CueSheet保存確認
    public class cMbSoundCueSheetMonitor : Samurai.aMb
    {
    }
}
