/*
 * Shows the reward list for a PvP rank band. Create sets the title texts and builds one scroll
 * item per reward by cloning a template row under a grid, then repositions the grid. Execute shows
 * the dialog and each item's thumbnail, then waits for back or OnClose before hiding and
 * destroying itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	public class cMBPrefabControllerPVPUIPvPRewardDialog : cMbPrefabController
	{
		#region UI
		[SerializeField]private UILabel m_Title = null;
		[SerializeField]private UILabel m_RewardTitle = null;
		[SerializeField]private UILabel m_TitleName = null;
		#endregion

		[SerializeField]private UIGrid m_Grid = null;
		[SerializeField]private GameObject m_ScrollItem = null;

		private bool m_IsClose = false;
        private List<cMBPrefabControllerPVPUIPvPRewardDialogItem> m_ScrollItems = new List<cMBPrefabControllerPVPUIPvPRewardDialogItem>();

		public override void Awake()
		{
			base.Awake();
			ShowInit();
		}
		
		public IEnumerator Create(Samurai.Network.cPvpRewardListParam reward, aSceneController parentScene)
		{
			m_Title.text = Text.Get("PvPRewardDetail");
			m_RewardTitle.text = Text.Get("PvPRewardRankUpReward");
			// A band that starts and ends on the same rank shows a single rank value; otherwise it
			// shows the range from StartRank to EndRank.
			if(reward.StartRank == reward.EndRank )
			{
				m_TitleName.text = string.Format(Text.Get("PvPRewardRankValue"),reward.StartRank);
			}
			else
			{
				m_TitleName.text = string.Format(Text.Get("PvPRewardRankValueRange"),reward.StartRank ,reward.EndRank);
			}

			//アイテム情報を順に取得
			for (int i = 0; i < reward.Reward.Length; i++)
			{
                // Every reward except the last gets a clone of the template, and the last reuses
                // the template itself. Three rewards give two clones plus the template. With no
                // rewards, the template is never activated.
                var isLastItem = (i == reward.Reward.Length - 1);
                cMBPrefabControllerPVPUIPvPRewardDialogItem scrollItem = CreateAndGetScrollItemComponent(!isLastItem);
                
                yield return StartCoroutine(scrollItem.Create(new cItem(reward.Reward[i]), parentScene));

                m_ScrollItems.Add(scrollItem);
            }
			// Repositions the grid once, after every item has been parented under it.
			m_Grid.Reposition();
		}

		public IEnumerator Execute()
		{
            // The dialog and each item appear at once with a zero duration. Each item's thumbnail
            // is shown explicitly.
            Show(0.0f);
            foreach (cMBPrefabControllerPVPUIPvPRewardDialogItem item in m_ScrollItems)
		    {
                item.Show(0.0f);
                item.ShowThumb();
            }
            while (true)
			{
				if ( BackButton || m_IsClose ){
					Hide();
					while( IsPlaying ){ yield return null; }
					Destroy(gameObject);
					yield break;
				}
				yield return null;
			}
		}

		public void OnClose()
		{
			m_IsClose = true;
		}

        /// <summary>
        /// Parents the row under the grid without changing its local transform, activates it, and
        /// returns its item component.
        /// </summary>
        private cMBPrefabControllerPVPUIPvPRewardDialogItem CreateAndGetScrollItemComponent(bool clone)
        {
            var cloneGameObject = m_ScrollItem;
            if (clone)
            {
                cloneGameObject = Instantiate(m_ScrollItem) as GameObject;
            }

            CSTransform.SetParentNoChangeLocalTransform(cloneGameObject, m_Grid.gameObject);
            CSTransform.SetSafeActive(cloneGameObject, true);

            return cloneGameObject.GetComponent<cMBPrefabControllerPVPUIPvPRewardDialogItem>();
        }
    }
}
