/*
 * Each explicit value matches the number in its name, which leaves gaps such as 2, 4 and 7.
 * Casting a gap value gives a number that no member names.
 */
using UnityEngine;

namespace Samurai
{
    public enum ePermanentlySE
    {
        None = 0,
        se001_DefaultButton = 1,
        se003_Cancel = 3,
        se005_SkillCutIn = 5,
        se006_TapBuzzer = 6,
        se009_DialogOpen = 9,
        se013_TitleTap = 13,
        se014_TabButton = 14,
        se015_PageChange = 15,
        se016_GenericMenuButton = 16,
        se018_MoneyStoneBuy = 18,
        se019_MoneyStoneUse = 19,
        se020_ChatMessage = 20,
        se026_RockButton = 26,
        se027_GoodButton = 27,
        se030_SlideMenu_Move = 30,
        se031_SlideMenu_Fix = 31,
    }
}
