/*
 * Collects what a finished field run earned (per-slot samurai experience, player experience, money
 * and, for skip tickets, a merged reward list) so one result screen can read it from any of three
 * sources. A caller creates it and then calls one of SetTower, SetNormalQuest or
 * SetSkipTicketResult, which also records the mode that IsNormal, IsTower and IsSkipTicket report.
 * Any field the chosen setter does not touch keeps its constructor value.
 */
using UnityEngine;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Home;
namespace Samurai.App.Field
{
    public class cFieldUIResultParam
    {
        /// <summary>
        /// Stays Normal, the first enum value, until a setter assigns it.
        /// </summary>
        private eMode Mode;

        public int[] SamuraiExp;
        public int ID;
        public int PlayerExp;
        public int Money;
        public cFieldData FieldData;
        public cTower Tower;
        public List<cItem> RewardAll_Collect;
        private cSkipTicketResultParam m_SkipTicketResult;

        public cFieldUIResultParam()
        {
            // Seven slots. The setters copy into this array rather than replacing it.
            SamuraiExp = new int[7];
            RewardAll_Collect = new List<cItem>();
            for (int index = 0; index < SamuraiExp.Length; ++index)
                SamuraiExp[index] = 0;
            PlayerExp = 0;
            Money = 0;
            FieldData = null;
        }

        public void SetTower(cTower tower)
        {
            Mode = eMode.Tower;
            PlayerExp = tower.PlayerExp;
            for (int index = 0; index < tower.SamuraiExp.Length; ++index)
                SamuraiExp[index] = tower.SamuraiExp[index];
            Tower = tower;
        }

        public void SetNormalQuest(cFieldData data)
        {
            Mode = eMode.Normal;
            FieldData = data;
            ID = data.ID;
            // Copies only as many slots as both arrays hold, so a shorter source leaves the
            // remaining slots at zero and a longer source has its extra entries dropped.
            for (int index = 0; index < data.SamuraiExp.Length && index < SamuraiExp.Length; ++index)
                SamuraiExp[index] = data.SamuraiExp[index];
            PlayerExp = data.PlayerExp;
            Money = data.MoneyResult;
        }

        public void SetSkipTicketResult(cSkipTicketResultParam param)
        {
            Mode = eMode.SkipTicket;
            ID = param.ID;
            for (int index = 0; index < SamuraiExp.Length; ++index)
                SamuraiExp[index] = (int) param.TotalSamuraiExp[index];
            PlayerExp = (int) param.TotalPlayerExp;
            Money = (int) param.TotalMoney;
            // Money entries are skipped. A countable item whose category and ID match an existing
            // entry adds its Count to that entry, and anything else is appended. Example: two
            // countable entries for the same item with counts 3 and 2 end up as one entry with
            // count 5.
            RewardAll_Collect.Clear();
            foreach (var allFromData in param.RewardAll)
            {
                var isHandled = false;
                if (allFromData.Category == eItemCategory.Money)
                {
                    isHandled = true;
                }
                else
                {
                    foreach (var all in RewardAll_Collect)
                    {
                        if (allFromData.IsCountable && allFromData.Category == all.Category &&
                            allFromData.ID == all.ID)
                        {
                            all.Count += allFromData.Count;
                            isHandled = true;
                        }
                    }
                }
                if (!isHandled)
                    RewardAll_Collect.Add(allFromData);
            }
        }

        public bool IsNormal
        {
            get { return Mode == eMode.Normal; }
        }

        public bool IsTower
        {
            get { return Mode == eMode.Tower; }
        }

        public bool IsSkipTicket
        {
            get { return Mode == eMode.SkipTicket; }
        }

        private enum eMode
        {
            Normal,
            SkipTicket,
            Tower
        }
    }
}
