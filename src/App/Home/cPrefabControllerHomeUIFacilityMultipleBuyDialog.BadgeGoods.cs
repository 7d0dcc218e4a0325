/*
 * Fills the multiple-buy dialog's scroll list with one thumbnail per player samurai that needs the
 * item. Old thumbnails are first taken out of the thumb manager and destroyed. New ones are
 * created together and registered with the manager against the scroll collider. Each is then bound
 * to one samurai and put in the grid, and the manager is started.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Home
{
    public partial class cPrefabControllerHomeUIFacilityMultipleBuyDialog
    {
        /// <summary>
        /// Badge dialogs list the player's samurai that need the equip item on sale.
        /// </summary>
        private IEnumerator SetBadgeGoods(cItem item, int price)
        {
            foreach (cPrefabControllerCommonSamuraiThumb old in m_SamuraiList)
            {
                m_ThumbManager.remove(old);
                old.Destroy(true);
            }
            m_SamuraiList.Clear();

            // The item ID is cast straight to eEquipItem. With no matching samurai, both arrays
            // are empty and the loop adds nothing.
            cSamurai[] samurais = GameManager.ParamManager.Player.SamuraiList.Where(x => x.isNeedEquipItem((eEquipItem)item.ID)).ToArray();
            cPrefabControllerCommonSamuraiThumb[] thumbs = new cPrefabControllerCommonSamuraiThumb[samurais.Length];
            // createArray fills thumbs in place, and the loop below pairs thumbs[i] with
            // samurais[i] by index.
            yield return cGameManager.StartCoroutine(cPrefabControllerCommonSamuraiThumb.createArray(ParentScene, thumbs, eLayer.UI));
            m_ThumbManager.add(thumbs, m_Indexer.getGameObject("ScrollCollider").GetComponent<BoxCollider>());

            for (int i = 0; i < thumbs.Length; ++i)
            {
                AddChildPrefabController(thumbs[i]);
                thumbs[i].setSamurai(samurais[i]);
                thumbs[i].setButtonMode(eBtnInputMode.NoInput);
                thumbs[i].addTo(m_Scrollview, m_Grid);
                thumbs[i].Show(0f);
                m_SamuraiList.Add(thumbs[i]);
            }
            RepositionItem();
            // The manager's execute coroutine is started without being waited on, so this method
            // ends while it runs.
            cGameManager.StartCoroutine(m_ThumbManager.execute());
        }
    }
}
