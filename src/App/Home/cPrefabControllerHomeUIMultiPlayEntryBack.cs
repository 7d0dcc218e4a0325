/*
 * Drives a small UI prefab with one number label, found through the control indexer in Awake.
 * setNumber writes an integer into that label, and Update does nothing beyond its guards.
 */
using Samurai.UI;

namespace Samurai.App.Home {
    public class cPrefabControllerHomeUIMultiPlayEntryBack : aPrefabController {
        private UILabel m_Number;

        public cPrefabControllerHomeUIMultiPlayEntryBack( aSceneController parentScene ) : base( parentScene ) {}

        public override void Awake() {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Number = indexer.getGameObject("Number").GetComponent<UILabel>();

            ShowInit();
        }

        public override void Start() {
            InitializeEnd();
        }

        public override void Update() {
            if (!IsInitialize) return;

            if (IsPlaying) return;
        }


        /// <summary>
        /// Awake must run first, since m_Number is only looked up there. Example: no = 3 shows "3".
        /// </summary>
        public void setNumber( int no ) {
            m_Number.text = no.ToString();
        }
    } // class: cPrefabControllerHomeUIMultiPlayEntryBack
} // namespace
