/*
 * Collects the outcome of a point quest run: point breakdown lists for base, bonus, limited bonus,
 * penalty and continue, the rewards earned, the upcoming reward tiers and the point totals. Update
 * stores the breakdown arrays as given and turns the reward parameters into cPointQuestReward
 * objects. Present and instant rewards that share a point threshold are merged into one list
 * sorted by threshold.
 */
using UnityEngine;
using System;

namespace Samurai.App.Common
{
    public class cPointQuestResultParam
    {
        private Network.cPointQuestBonusEntityParam[] m_Base;
        private Network.cPointQuestBonusEntityParam[] m_Bonus;
        private Network.cPointQuestBonusEntityParam[] m_LimitedBonus;
        private Network.cPointQuestBonusEntityParam[] m_Penalty;
        private Network.cPointQuestBonusEntityParam[] m_Continue;

        private cPointQuestReward[] m_Rewards;
        private cPointQuestReward[] m_RewardsNext;

        private int m_TotalPoint;
        private int m_SubTotalPoint;

        public Network.cPointQuestBonusEntityParam[] Base           { get { return m_Base; } }
        public Network.cPointQuestBonusEntityParam[] Bonus          { get { return m_Bonus; } }
        public Network.cPointQuestBonusEntityParam[] LimitedBonus   { get { return m_LimitedBonus; } }
        public Network.cPointQuestBonusEntityParam[] Penalty        { get { return m_Penalty; } }
        public Network.cPointQuestBonusEntityParam[] Continue       { get { return m_Continue; } }
        public cPointQuestReward[] Rewards { get { return m_Rewards; } }
        public cPointQuestReward[] RewardsNext { get { return m_RewardsNext; } }
        public int TotalPoint { get { return m_TotalPoint; } }
        public int SubTotalPoint { get { return m_SubTotalPoint; } }

        public void Update(
            Network.cPointQuestBonusEntityParam[] BaseParam,
            Network.cPointQuestBonusEntityParam[] BonusParam,
            Network.cPointQuestBonusEntityParam[] LimitedBonusParam,
            Network.cPointQuestBonusEntityParam[] PenaltyParam,
            Network.cPointQuestBonusEntityParam[] ContinueParam,
            Network.cPointQuestRewardParam[] RewardsPresent,
            Network.cPointQuestRewardParam[] RewardsInstant,
            Network.cPointQuestRewardParam[] RewardsNext,
            int total,
            int sub)
        {
            m_Base          = BaseParam;
            m_Bonus         = BonusParam;
            m_LimitedBonus  = LimitedBonusParam;
            m_Penalty       = PenaltyParam;
            m_Continue      = ContinueParam;

            // 報酬
            {
                // The array is sized for the case where no thresholds are shared and is trimmed
                // below. Unfilled slots stay null, which is why the Find predicate checks for
                // null.
                m_Rewards = new cPointQuestReward[RewardsPresent.Length + RewardsInstant.Length];

                var count = 0;

                foreach (var reward in RewardsPresent)
                {
                    m_Rewards[count] = new cPointQuestReward(reward);
                    ++count;
                }

                foreach (var reward in RewardsInstant)
                {
                    var instantReward = new cPointQuestReward(reward);

                    // An instant reward joins any entry already holding the same point value,
                    // including an earlier instant one. For example, present tiers 100 and 300
                    // with instant tiers 300 and 500 give three entries: 100, 300 holding both
                    // item lists, and 500.
                    var matchingReward = Array.Find(m_Rewards, (a) => (a != null && a.Point == instantReward.Point));
                    if (matchingReward != null)
                    {
                        matchingReward.Merge(instantReward);
                    }
                    else
                    {
                        m_Rewards[count] = instantReward;
                        ++count;
                    }
                }

                if (count != m_Rewards.Length)
                {
                    Array.Resize(ref m_Rewards, count);
                }

                if (m_Rewards.Length > 0)
                {
                    // Sorted ascending by Point, so GetRewards hands out tiers from the lowest
                    // threshold to the highest.
                    Array.Sort(m_Rewards, (a, b) =>
                    {
                        return a.Point - b.Point;
                    });
                }
            }

            // 次の報酬
            {
                // Next tiers keep the server's order and are neither merged nor sorted.
                m_RewardsNext = new cPointQuestReward[RewardsNext.Length];

                for (int index = 0; index < RewardsNext.Length; ++index)
                {
                    m_RewardsNext[index] = new cPointQuestReward(RewardsNext[index]);
                }
            }

            m_TotalPoint    = total;
            m_SubTotalPoint = sub;
        }

        public cPointQuestReward[] GetRewards()
        {
            // ソート済み
            return m_Rewards;
        }

        public cPointQuestReward GetNextReward() 
        {
            // Returns the first tier in array order whose threshold is above the total, or null
            // when none is.
            foreach (var item in m_RewardsNext)
            {
                if (item.Point > m_TotalPoint)
                {
                    return item;
                }
            }

            return null;
        }
    }
}
