/*
 * Wraps one reward tier: its items, its threshold both as display text and as a number parsed from
 * that text, and a cleared flag. Merge lets two tiers with equal thresholds combine their items.
 */
using UnityEngine;
using System;

namespace Samurai.App.Common
{
    public class cPointQuestReward
    {
        private cItem[] m_Items;
        private string m_PointText;
        private int m_Point;
        private bool m_IsClear;

        public cPointQuestReward(Network.cPointQuestRewardParam Reward)
        {
            // アイテム
            m_Items = new cItem[Reward.Rewards.Length];

            for (int index = 0; index < Reward.Rewards.Length; ++index)
            {
                m_Items[index] = new cItem(Reward.Rewards[index]);
            }

            m_PointText = Reward.Point;
            m_IsClear = Reward.IsClear;
            try
            {
                // Thousands separators are removed before parsing, so "1,500" becomes 1500; text
                // that still fails to parse gives 0.
                m_Point = int.Parse(m_PointText.Replace(",", string.Empty));
            }
            catch
            {
                m_Point = 0;
            }
        }

        public cItem[] Items { get { return m_Items; } }
        public string PointText { get { return m_PointText; } }
        public int Point { get { return m_Point; } }
        public bool IsClear { get { return m_IsClear; } }

        public void Merge(cPointQuestReward obj)
        {
            // Tiers with different thresholds are left alone; on a match, the other tier's items
            // are appended after this tier's own.
            if (m_Point != obj.Point)
            {
                return;
            }

            cItem[] newItems = new cItem[Items.Length + obj.Items.Length];

            Array.Copy(Items, newItems, Items.Length);
            Array.Copy(obj.Items, 0, newItems, Items.Length, obj.Items.Length);

            m_Items = newItems;
        }
    }
}
