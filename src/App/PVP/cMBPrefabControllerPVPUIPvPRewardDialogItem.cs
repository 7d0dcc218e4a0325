/*
 * Fills one row of the PvP reward list: it sets the reward's name with its count suffix, then
 * creates an item thumbnail, places it under the icon parent and waits for its atlas to load.
 * ShowThumb is meant to run after Create, because the thumbnail does not exist before then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.PVP
{
	public class cMBPrefabControllerPVPUIPvPRewardDialogItem : cMbPrefabController
	{
		[SerializeField] private UILabel m_RewardName = null;
	    [SerializeField] private GameObject m_IconParent = null;
	
	    private cPrefabControllerCommonItemThumb m_itemThumb;

		/// <summary>
		/// The name is set first; the coroutine then waits until the thumbnail is built and its
		/// atlas is loaded.
		/// </summary>
		public IEnumerator Create(cItem reward, aSceneController parentScene)
		{
		    SetRewardName(reward);
		    yield return StartCoroutine(CreateIconThumb(reward, parentScene));
		}

	    public void ShowThumb()
	    {
	        // m_itemThumb is assigned only in CreateIconThumb, so calling this before Create has
	        // run dereferences null.
	        m_itemThumb.Show(0);
	    }

	    private void SetRewardName(cItem reward)
	    {
	        string nameWithoutCounter = reward.Name;

	        // The label combines the plain item name with a counter suffix derived from the item's
	        // category, ID and count.
	        m_RewardName.text = Utility.getItemNameWithCounterSuffix(reward.Category, nameWithoutCounter,
                                                                     reward.ID, reward.Count);
	    }

        /// <summary>
        /// Creates the thumbnail in the UI layer and sets it to the Simple type. It is moved under
        /// m_IconParent without changing its local transform and its button is disabled. The
        /// coroutine then waits on the atlas load.
        /// </summary>
        private IEnumerator CreateIconThumb(cItem reward, aSceneController parentScene)
        {
            m_itemThumb = new cPrefabControllerCommonItemThumb(parentScene);
            yield return StartCoroutine(m_itemThumb.create(eLayer.UI));

            m_itemThumb.setItem(reward, eItemThumbType.Simple);

            CSTransform.SetParentNoChangeLocalTransform(m_itemThumb.Object, m_IconParent);
            m_itemThumb.enableButton(false);
            yield return cGameManager.StartCoroutine(m_itemThumb.loadAtlas());
        }
	}
}
