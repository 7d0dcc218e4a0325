/*
 * Builds and tracks the reward thumbnails for the quest menu. CreatePrefabs reads the current
 * field data, turns its reward chests into item entries, sorts them, and creates one thumbnail per
 * entry under m_ThumbParent. It then lays out the grid, shows the empty-list message, registers
 * the thumbnails with the atlas manager and fills in the money label. StartThumbManager and
 * FinishThumbManager run that manager's work as coroutines. Each frame, Update records which
 * thumbnail is being pressed, and IsInitialize reports when every created thumbnail has finished
 * setting up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Field;

namespace Samurai.App.Common
{
    public class cMbUICommonQuestMenuReward : aMb
    {
        [SerializeField]
        float m_ThumbScale = 0.6f;
        [SerializeField]
        UIGrid m_Grid;
        [SerializeField]
        GameObject m_ThumbParent;
        [SerializeField]
        GameObject m_NoItemMessage;
        [SerializeField]
        UIRect m_AnchorRect;
        [SerializeField]
        UIPanel m_ScrollPanel;
        [SerializeField]
        Collider m_Collider;
        [SerializeField]
        UILabel m_Money;

        cPrefabControllerCommonItemThumb[] m_Thumb;
        cThumbAtlasManager m_ThumbManager = new cThumbAtlasManager();
        /// <summary>
        /// Index into m_Thumb of the thumbnail pressed or held this frame, or -1 when none is.
        /// </summary>
        int m_PressThumb = -1;


        public cPrefabControllerCommonItemThumb[] Thumb { get { return m_Thumb; } }
        public int PressThumb { get { return m_PressThumb; } }


        public void Update()
        {
            // Reset every frame so a released thumbnail never stays reported. When several are
            // touched at once, the lowest index wins because the loop stops at the first hit.
            m_PressThumb = -1;
            if (m_Thumb != null)
            {
                for (int i = 0; i < m_Thumb.Length; i++)
                {
                    cPrefabControllerCommonItemThumb thumb = m_Thumb[i];
                    if (thumb == null) continue;
                    if (thumb.Press || thumb.Hold)
                    {
                        m_PressThumb = i;
                        break;
                    }
                }
            }
        }




        public void Start()
        {
            if (m_ScrollPanel != null)
            {
                // When the scroll panel's clip area moves, OnClipMove re-anchors m_AnchorRect so
                // it follows the scrolled content.
                m_ScrollPanel.onClipMove = OnClipMove;
            }
        }

        public IEnumerator StartThumbManager()
        {
            yield return m_ThumbManager.execute();
        }

        public IEnumerator FinishThumbManager()
        {
            yield return m_ThumbManager.finish();
        }


        /// <summary>
        /// Skips chests that are null, have category None, or have ID 0, so empty slots produce no
        /// thumbnail. The chest's Count is copied onto the new item.
        /// </summary>
        private void convertAndAddItem(List<cItem> items, cChest chest)
        {
            if (chest == null) return;
            if (chest.Category == eItemCategory.None) return;
            if (chest.ID == 0) return;
            cItem item = new cItem(chest.Category, chest.ID);
            item.Count = chest.Count;
            items.Add(item);
        }

        public void OnClipMove(UIPanel panel)
        {
            if (m_AnchorRect != null)
            {
                m_AnchorRect.UpdateAnchors();
            }
        }

        /// <summary>
        /// Does nothing when there is no field data or no m_ThumbParent, and in that case m_Thumb
        /// keeps its earlier value.
        /// </summary>
        public IEnumerator CreatePrefabs(aPrefabController parent, eLayer layer)
        {
            Samurai.App.Field.cFieldData fd = cGameManager.GetInstance().ParamManager.FieldData;
            if (fd == null) yield break;
            if (m_ThumbParent != null)
            {
                List<cItem> noSortItems = new List<cItem>();
                cChest[] trophy = null;
                // Wave fields take the trophies collected so far; other fields take the reward
                // array.
                if (fd.IsWave)
                {
                    trophy = fd.trophyGot;
                }
                else
                {
                    trophy = fd.getRewardArray();
                }

                foreach (var chest in trophy)
                {
                    convertAndAddItem(noSortItems, chest);
                }

                List<cItem> sortedItems = new List<cItem>();
                // The array below is sized from this sorted list, so thumbnail i always shows
                // sortedItems[i].
                cPrefabControllerFieldUIResultReward.sortAddItemList(sortedItems, noSortItems);

                //報酬配列を解析
                m_Thumb = new cPrefabControllerCommonItemThumb[sortedItems.Count];

                // Waits until createArray has filled every slot of m_Thumb before the loop
                // configures each one.
                yield return cPrefabControllerCommonItemThumb.createArray(parent.ParentScene, m_Thumb, layer, m_ThumbScale);
                for (int i = 0; i < m_Thumb.Length; i++)
                {
                    cPrefabControllerCommonItemThumb thumb = m_Thumb[i];

                    thumb.setItem(sortedItems[i], eItemThumbType.Simple);
                    thumb.setButtonMode(eBtnInputMode.Enable);
                    // The stock badge appears only for a positive count. For example, a count of 0
                    // hides it, while 3 shows it with the value 3.
                    thumb.setStock(sortedItems[i].Count > 0, sortedItems[i].Count, cPrefabControllerCommonItemThumb.StockPosition.TopRight);
                    thumb.setRootObject(m_ThumbParent, false, true);
                    parent.AddChildPrefabController(thumb);
                }

                //グリッド設定
                if (m_Grid != null)
                {
                    // Reposition runs at once only on an active grid. An inactive grid gets
                    // repositionNow instead, so the layout happens later.
                    if (m_Grid.gameObject.activeInHierarchy)
                    {
                        m_Grid.Reposition();
                    }
                    else {
                        m_Grid.repositionNow = true;
                    }
                }

                if (m_NoItemMessage != null)
                {
                    // The message is visible only when no reward produced a thumbnail.
                    CSTransform.SetSafeActive(m_NoItemMessage, sortedItems.Count == 0);
                }

                // オブジェクトAtlas最適化
                m_ThumbManager.add(m_Thumb, m_Collider);

                // The money label shows the field's money count as a plain integer.
                if(m_Money != null) {
                    // GP を設定
                    m_Money.text = fd.MoneyCount.ToString();
                }
            }
        }


        /// <summary>
        /// Returns true when no thumbnails have been created yet, and otherwise only when every
        /// thumbnail reports IsInitialize.
        /// </summary>
        public bool IsInitialize
        {
            get
            {
                if (m_Thumb != null)
                {
                    foreach (var thumb in m_Thumb)
                    {
                        if (!thumb.IsInitialize)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

    }
}
