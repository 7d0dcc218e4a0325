/*
 * Holds the state of a point quest event: its end time, its reward tiers as cPointQuestReward
 * objects, the accumulated total and the high scores. Update fills it from server values. The
 * getters derive the points left to the next tier, reward counts, and a period string that also
 * consults the campaign data for a start time.
 */
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPointQuestParam
    {
        private int m_ID;
        private cTime m_EndAt;
        private cPointQuestReward[] m_Rewards;
        private int m_HelpID;
        private int m_TotalPoint;
        private int[] m_HighScore;

        public int ID { get { return m_ID; } set { m_ID = value; } }
        public cTime EndAt { get { return m_EndAt; } }
        public cPointQuestReward[] Rewards { get { return m_Rewards; } }
        public int HelpID { get { return m_HelpID; } }
        public int TotalPoint { get { return m_TotalPoint; } }
        public int[] HiScore { get { return m_HighScore; } }
        public Network.cPointQuestBonusUnitParam[] BonusUnits { get; set; }

        public int NextPoint
        {
            get
            {
                // Scans tiers in array order and returns the distance to the first tier above the
                // total. With tiers 100 and 300 and a total of 150 it returns 150; once the total
                // reaches every tier it returns 0.
                foreach (var item in m_Rewards)
                {
                    if (item.Point > m_TotalPoint)
                    {
                        return item.Point - m_TotalPoint;
                    }
                }

                return 0;
            }
        }


        // 開催期間などのキャンペーン情報
        public cTime StarAt
        {
            get
            {
                var data = cGameManager.GetInstance().ParamManager.ManagementData;
                var campaign = data.getCampaignQuest(m_ID);

                // Null when the campaign data has no entry for this ID, which Period uses to
                // choose its format.
                return campaign == null ? null : campaign.StartTime;
            }
        }

        public string Period
        {
            get
            {
                var starAt = StarAt;

                if (starAt != null)
                {
                    // With a start time, the format gets the start year, month and day plus the
                    // end month and day. Without one, it gets only the end date's year, month and
                    // day.
                    return string.Format(Text.Get("PointQuest002"), starAt.Year, starAt.Month, starAt.Day, EndAt.Month, EndAt.Day);
                }
                else
                {
                    return string.Format(Text.Get("PointQuest002b"), EndAt.Year, EndAt.Month, EndAt.Day);
                }
            }
        }

        public int AllRewardsCount
        {
            get
            {
                var count = 0;

                // Sums the item counts of every tier, while MaxRewardsCount below takes the
                // largest single tier.
                foreach (var reward in m_Rewards)
                {
                    count += reward.Items.Length;
                }

                return count;
            }
        }

        public int MaxRewardsCount
        {
            get
            {
                var count = 0;

                foreach (var reward in m_Rewards)
                {
                    if (count < reward.Items.Length)
                    {
                        count = reward.Items.Length;
                    }
                }

                return count;
            }
        }

        public void Update(string EndAt, Network.cPointQuestRewardParam[] _Rewards, int _InfoId, int _TotalPoint, int[] _HiScore, Network.cPointQuestBonusUnitParam[] _BonusUnits)
        {
            // An info ID of zero or less leaves every field as it was, including the rewards from
            // the previous update.
            if (_InfoId > 0)
            {
                m_EndAt = new cTime(EndAt);

                m_Rewards = new cPointQuestReward[_Rewards.Length];
                for (int index = 0; index < _Rewards.Length; ++index)
                {
                    m_Rewards[index] = new cPointQuestReward(_Rewards[index]);
                }

                m_HelpID = _InfoId;
                m_TotalPoint = _TotalPoint;
                m_HighScore = _HiScore;
                BonusUnits = _BonusUnits;
            }
        }
    }
}
