/*
 * Scrollable list of help topics. Callers add items with AddItem and call Reset to lay them out,
 * then run Execute as a coroutine and read ID or Cancel afterwards. Execute shows the enabled
 * items and restores the scroll position saved by the previous run. It then polls the items each
 * frame until one is pressed or the help menu ends the screen.
 */
using Samurai;
using Samurai.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    /// <summary>
    /// ヘルプ一覧のインスタンスコントローラクラス
    /// </summary>
    public class cPrefabControllerCommonUIHelpList : aPrefabController
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentScene">親Sceneの参照</param>
        public cPrefabControllerCommonUIHelpList(aSceneController parentScene) : base(parentScene)
        {
            m_ItemList = new ArrayList();
            m_ScrollValue = 0.0f;
        }

        public int ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// True after Execute when the help menu ended it rather than an item press, because ID
        /// then stays -1.
        /// </summary>
        public bool Cancel
        {
            get { return m_ID < 0; }
        }

        public int Count
        {
            get { return m_ItemList.Count; }
        }

        /// <summary>
        /// ID is reset to -1 every frame, so only a press in the current frame counts. The loop
        /// ends at the first non-negative ID.
        /// </summary>
        public IEnumerator Execute(cPrefabControllerCommonUIHelp CommonMenu)
        {
            while (!IsInitialize)
            {
                yield return null;
            }

            m_ID = -1;
            
            foreach (cPrefabControllerCommonUIHelpItem item in m_ItemList)
            {
                if (item.Enable) item.Show(0.0f);
            }

            Show(0.0f);

            // 画面立ち上がったらスクロールスクロール表示の遅延を解除
            yield return null;
            // m_ScrollValue is 0 on the first run; after that it holds the value saved when the
            // previous run ended.
            m_ScrollBar.value = m_ScrollValue;

            while (m_ID < 0)
            {
                yield return null;
                m_ID = -1;

				// A false result leaves ID at -1, so Cancel reads true.
				if( !CommonMenu.Execute() ) {
					break;
				}

                // Item presses are ignored while the generic menu is open. Otherwise the first
                // pressed item in insertion order wins.
                if (!GenericUI.IsGenericMenuShow)
                {
                    foreach (cPrefabControllerCommonUIHelpItem item in m_ItemList)
                    {
                        if (item.Press)
                        {
                            m_ID = item.ID;
                            break;
                        }
                    }
                }
            }
            // スクロール位置退避
            m_ScrollValue = m_ScrollBar.value;

            Hide(0.0f);

            while (IsPlaying)
            {
                yield return null;
            }
            
            foreach (cPrefabControllerCommonUIHelpItem item in m_ItemList)
            {
                if (item.Enable) item.Hide(0.0f);
            }
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();
            
            m_ScrollView = indexer.getGameObject("Panel_ScrollView").GetComponent<UIScrollView>();
            m_ScrollBar  = indexer.getGameObject("scroll_bar").GetComponent<UIScrollBar>();
            m_Grid       = indexer.getGameObject("Grid").GetComponent<UIGrid>();

            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if (!IsInitialize)
            {
                return;
            }

            if (IsPlaying)
            {
                return;
            }
        }


        public void AddItem(cPrefabControllerCommonUIHelpItem item)
        {
            item.Entry(m_ScrollView, m_Grid);
            m_ItemList.Add(item);
        }

        /// <summary>
        /// Returns null for an index outside the list rather than throwing.
        /// </summary>
        public cPrefabControllerCommonUIHelpItem GetItem(int index)
        {
            if (index >= 0 && index < m_ItemList.Count)
            {
                return (cPrefabControllerCommonUIHelpItem)(m_ItemList[index]);
            }
            return null;
        }

        /// <summary>
        /// Re-lays the grid and scroll bounds after the items change and moves the bar to the top.
        /// Without scrollReset the saved value survives, so the next Execute returns to the old
        /// position.
        /// </summary>
        public void Reset(bool scrollReset = false)
        {
            m_Grid.Reposition();
            m_ScrollView.ResetPosition();
            m_ScrollView.InitScrollBounds(false, true);
            m_ScrollBar.value = 0.0f;

            if (scrollReset)
            {
                m_ScrollValue = 0.0f;
                m_ScrollBar.value = 0.0f;
            }
        }

        public override void OnDestroy()
        {
            foreach (cPrefabControllerCommonUIHelpItem item in m_ItemList)
            {
                if (item != null) item.Destroy(true);
            }
            m_ItemList.Clear();
        }
        #region protected variable

        private UIScrollView    m_ScrollView;
        private UIGrid          m_Grid;
        private UIScrollBar     m_ScrollBar;
        private int             m_ID;
        private float           m_ScrollValue;
		private ArrayList		m_ItemList;

        #endregion
    }
}
