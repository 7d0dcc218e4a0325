/*
 * Controls one stage entry in a horizontally scrolling stage list. The owning screen calls Entry
 * to put the item into its grid and scroll view, then SetQuest to fill or hide it, and later
 * assigns FieldData and isEnabled. Each frame, Update records whether the button was released and,
 * while the item is shown, rescales it by its horizontal distance from the view centre so that
 * side entries look smaller. Press combines that release with the enabled flag, so a disabled item
 * never reports a press.
 */
using UnityEngine;

using Samurai.UI;
using Samurai.App.Field;
using Samurai.App.Common;

namespace Samurai.App.Home {
    public class cPrefabControllerHomeUIMultiPlayStageItem : aPrefabController {

        /// <summary>
        /// Half-width, in local units, of the band around the centre in which an item is drawn at
        /// full size.
        /// </summary>
        private const int CenterWidth = 55;
        private const int OffsetX = 10;
        private const float OffsetScale = 0.8f;

        private cMultiplayQuestData m_Quest;
        private cQuestInfomation m_QInfo;
        private cFieldData m_FieldData;
        private Transform m_Parent;

        private cMbUIControlButton m_Button;
        private GameObject m_Offset;
        private GameObject m_Back;
        private GameObject m_Friend;
        private UILabel m_StageNum;
        private UILabel m_Title;
        private bool m_ButtonPress;
        private bool m_Enabled;
        /// <summary>
        /// Last x given to UpdateOffset, kept so that an unchanged position skips the transform
        /// writes.
        /// </summary>
        private float m_X;

        public cPrefabControllerHomeUIMultiPlayStageItem( aSceneController parentScene ) : base( parentScene ) {}

        public override void Awake() {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
            m_Back = indexer.getGameObject( "Back" );
            m_Offset = indexer.getGameObject( "Offset" );
            m_Friend = indexer.getGameObject("Friend");
            m_StageNum = indexer.getGameObject( "Stage/Num" ).GetComponent<UILabel>();
            m_Title = indexer.getGameObject( "Title" ).GetComponent<UILabel>();

            m_Button = m_Back.GetComponent<cMbUIControlButton>();

            ShowInit();
        }

        public override void Start() {
            InitializeEnd();
        }

        public override void Update() {
            if( !IsInitialize ) return;

            if( IsPlaying ) return;

            // Sampled every frame, even while hidden, so Press reflects this frame's button state.
            m_ButtonPress = ( m_Button.State == eBtnState.Release );

            if( !IsShow ) { return; }
            // m_Parent is only set by Entry, so Entry must run before the item is shown. The sum
            // is the item's x in the scroll view's parent space.
            UpdateOffset( m_Parent.localPosition.x + Object.transform.localPosition.x );
        }

        /// <summary>
        /// Example: x = -120 lies left of -55, so the content is scaled to 0.8 and moved 10 further
        /// left. x = 30 lies inside the band, so scale 1 and the origin are restored.
        /// </summary>
        public void UpdateOffset( float x ) {
            if( m_X == x ) { return; }
            m_X = x;

            if( x < -CenterWidth ) {
                m_Offset.transform.localScale = new Vector3( OffsetScale, OffsetScale, 1 );
                m_Offset.transform.localPosition = new Vector3( -OffsetX, 0, 0 );
            }
            else if( x > +CenterWidth ) {
                m_Offset.transform.localScale = new Vector3( OffsetScale, OffsetScale, 1 );
                m_Offset.transform.localPosition = new Vector3( +OffsetX, 0, 0 );
            }
            else {
                m_Offset.transform.localScale = Vector3.one;
                m_Offset.transform.localPosition = Vector3.zero;
            }
        }

        public void Entry( UIScrollView view, UIGrid grid ) {
            Object.transform.localPosition = Vector3.zero;
            grid.AddChild( Object.transform );
            // Forwards drags on the background to the scroll view, so the list can be swiped by
            // dragging an item.
            m_Back.GetComponent<UIDragScrollView>().scrollView = view;
            m_Parent = ( view.gameObject ).transform;
        }

        /// <summary>
        /// A null quest hides the item. Otherwise the info is the first multiplay table entry whose
        /// ID equals the quest's QuestID, or null if none matches. FieldData is reset on every
        /// call, so the owner must assign it again afterwards.
        /// </summary>
        public void SetQuest( cMultiplayQuestData quest, int stage, bool friend) {
            m_Quest = quest;
            m_QInfo = null;
            if( quest != null ) {
                foreach(cQuestInfomation qInfo in ParamManager.QuestTable.listMulti()) {
                    if (qInfo.ID != quest.QuestID) { continue; }
                    m_QInfo = qInfo;
                    break;
                }
            }
            m_FieldData = null;

            if( quest == null ) {
                Hide( 0 );
            }
            else {
                m_StageNum.text = stage.ToString();
                m_Title.text = quest.Title;
                CSTransform.SetSafeActive(m_Friend, friend);
                
                Show(0);
            }
        }

        #region プロパティ

        public cMultiplayQuestData Quest {
            get { return m_Quest; }
        }

        public cQuestInfomation QuestInfo {
            get { return m_QInfo; }
        }

        public cFieldData FieldData {
            get { return m_FieldData; }
            set { m_FieldData = value; }
        }

        public bool Press {
            get { return m_Enabled && m_ButtonPress; }
        }

        /// <summary>
        /// Setting false also switches the button to NoInput, and Press then stays false.
        /// </summary>
        public bool isEnabled {
            get {
                return m_Enabled;
            }
            set {
                m_Enabled = value;
                m_Button.Mode = value ? eBtnInputMode.Normal : eBtnInputMode.NoInput;
            }
        }

        #endregion
    } // class: cPrefabControllerHomeUIMultiPlayStageItem
} // namespace
