/*
 * One selectable entry in the help list. Awake finds its button and label, Entry adds it to a grid
 * and lets dragging it scroll the list, and Update refreshes Press each frame for the list to
 * poll. Enable starts true and decides whether the list shows and hides this entry. ID is the
 * value the list reports when the entry is pressed.
 */
using Samurai;
using Samurai.UI;

namespace Samurai.App.Common
{
    /// <summary>
    /// ヘルプ一覧項目のインスタンスコントローラクラス
    /// </summary>
    public class cPrefabControllerCommonUIHelpItem : aPrefabController
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="parentScene">親Sceneの参照</param>
        public cPrefabControllerCommonUIHelpItem(aSceneController parentScene) : base(parentScene)
        {
            m_Enable = true;
        }

        public bool Press
        {
            get { return m_Press; }
        }

        public bool Enable
        {
            get { return m_Enable; }
            set { m_Enable = value; }
        }

        public int ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public void SetLabel(string text)
        {
            m_Label.text = text;
        }

        public override void Awake()
        {
            var indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Button  = indexer.getGameObject("Button").GetComponent<cMbUIControlButton>();
            m_Label   = indexer.getGameObject("Label").GetComponent<UILabel>();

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

            // True only in frames where the button's state is Release; the value is left unchanged
            // while the entry is uninitialized or animating.
            m_Press = m_Button.State == eBtnState.Release;
        }

		public void	Entry( UIScrollView view,UIGrid grid ) {
            grid.AddChild(Object.transform);
            // The button must carry a UIDragScrollView. Pointing it at the list's view lets drags
            // that start on an entry scroll the list.
            m_Button.gameObject.GetComponent<UIDragScrollView>().scrollView = view;
		}

        #region protected variable

        private cMbUIControlButton m_Button;
        private UILabel m_Label;
        private bool m_Press;
        private int m_ID;
        private bool m_Enable;

        #endregion
    }
}
