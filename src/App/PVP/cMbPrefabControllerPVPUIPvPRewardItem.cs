/*
 * Shows one PvP reward tier row. Create fills in the rank title and the tier's first reward, and
 * Set compares a ranking with the StartRank to EndRank range to mark the row as past, current or
 * next. Create must run first, because Set reads the tier it stores.
 */
using UnityEngine;
using Samurai.App.Common;
using Samurai.Network;

namespace Samurai.App.PVP {
	public class cMbPrefabControllerPVPUIPvPRewardItem : cMbPrefabController {
		[SerializeField] private UILabel m_titleName;
		[SerializeField] private UILabel m_titleRewardName;
		[SerializeField] private GameObject m_thumbParent;
		[SerializeField] private GameObject m_rewardObject;
		[SerializeField] private GameObject m_frameCurrentRank;
		[SerializeField] private GameObject m_disableFilter;

		private enum TitleState {
			NONE,
			PAST,
			CURRENT,
			NEXT
		};

		public bool IsClickEnable {
			// NONE is only the default before Set runs. Set always assigns one of the other
			// states, so after Set every row is clickable.
			get { return m_state != TitleState.NONE; }
		}

		public bool IsCurrentTitle {
			get { return m_state == TitleState.CURRENT; }
		}

		public cPrefabControllerCommonItemThumb ItemThumb {
			get { return m_itemThumb; }
		}

		private cPrefabControllerCommonItemThumb m_itemThumb;
		private cItem m_reward;
		private cPvpRewardListParam m_RewardInfo;
		
		private TitleState m_state;

		public void Create(cPvpRewardListParam reward, cPrefabControllerCommonItemThumb itemThumb) {
			// Only the first reward is shown. A tier with no reward hides the reward parts and
			// keeps no thumbnail, so ShowThumb skips it.
			if (reward.Reward.Length > 0) {
				m_reward = new cItem(reward.Reward[0]);
				m_rewardObject.SetSafeActive(true);
				m_titleRewardName.gameObject.SetSafeActive(true);
				m_titleRewardName.text = Utility.getItemNameWithCounterSuffix(m_reward.Category, m_reward.Name, m_reward.ID, m_reward.Count);

				m_itemThumb = itemThumb;
				m_itemThumb.setItem(m_reward, eItemThumbType.Simple);
				CSTransform.SetParentNoChangeLocalTransform(m_itemThumb.Object, m_thumbParent, true);
			}
			else {
				m_reward = null;
				m_rewardObject.SetSafeActive(false);
				m_titleRewardName.gameObject.SetSafeActive(false);
			}

			if (reward.StartRank == reward.EndRank) {
				m_titleName.text = string.Format(Text.Get("PvPRewardRankValue"), reward.StartRank);
			}
			else {
				m_titleName.text = string.Format(Text.Get("PvPRewardRankValueRange"), reward.StartRank, reward.EndRank);
			}
			m_RewardInfo = reward;
		}

		public void Set(int rank) {
			// A ranking of 0 becomes int.MaxValue. E.g. for tier 11 to 50, ranking 5 gives past,
			// 30 gives current, and 80 or 0 gives next.
			if (rank == 0) {
				rank = int.MaxValue;
			}

			if (rank < m_RewardInfo.StartRank) {
				m_state = TitleState.PAST;
			}
			else if (rank > m_RewardInfo.EndRank) {
				m_state = TitleState.NEXT;
			}
			else {
				m_state = TitleState.CURRENT;
			}

			m_frameCurrentRank.SetSafeActive(m_state == TitleState.CURRENT);
			m_disableFilter.SetSafeActive(m_state == TitleState.NEXT);
		}

		public void ShowThumb() {
			if (m_itemThumb != null) {
				m_itemThumb.Show(0.0f);
			}
		}
	}
}
