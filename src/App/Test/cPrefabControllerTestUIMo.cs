/*
 * Holds the widgets of a room and message test screen. Another object reads the press flags
 * through the public properties and resets them through the setters, because this class only sets
 * them. The same object pushes status text, address text and visibility changes in through the
 * public methods. Awake finds the widgets by path and hides the send-message group. Update latches
 * button releases and, every frame, enables the send button only while the input holds real text.
 */
using Samurai.UI;

namespace Samurai.App.Test
{
    public class cPrefabControllerTestUIMo : aPrefabController
    {
        // 画面上に表示するコメントテキスト
        private UILabel m_Text = null;
        private UILabel m_ip_port = null;

        // ボタン
        private cMbUIControlButton m_joinRoomButton = null;
        private cMbUIControlButton m_backButton = null;
        private cMbUIControlButton m_sendButton = null;

        private UILabel m_sendMessageInputLabel = null;
        private UIInput m_sendMessageInput = null;

        private UnityEngine.GameObject m_joinRoom;
        private UnityEngine.GameObject m_sendMessage;

        /// <summary>
        /// Set to true in Update and never cleared in this class; the caller resets them through
        /// the matching properties.
        /// </summary>
        private bool m_joinRoomPress = false;
        private bool m_backPress = false;
        private bool m_sendPress = false;
    
        /// <summary>
        /// 参加ボタンが押されたか
        /// </summary>
        public bool joinRoomPress { get { return m_joinRoomPress; } set { m_joinRoomPress = value; } }

        public bool backPress { get { return m_backPress; } set { m_backPress = value; } }
        public bool sendPress { get { return m_sendPress; } set { m_sendPress = value; } }


        //
        // 初期化回り
        //
        public cPrefabControllerTestUIMo(aSceneController parentScene)
            : base(parentScene)
        {

        }

        // 画面上のテキスト情報を更新する
        public void SetText(string value)
        {
            m_Text.text = value;
        }

        // IP、ポート等を表示する
        public void SetIpAndPort(string ip, int port)
        {
            // Shows the IP, a colon, then the port; for example, port 5000 ends in ":5000".
            m_ip_port.text = ip + ":" + port;
        }

        public void ShowJoinRoom(bool enable)
        {
            // Shows or hides the whole join-room button object.
            CSTransform.SetSafeActive(m_joinRoom, enable);
        }
        public void ShowSendMessage(bool enable)
        {
            CSTransform.SetSafeActive(m_sendMessage, enable);
        }

        /// <summary>
        /// メッセージ言葉
        /// </summary>
        public string message { get { return  m_sendMessageInputLabel.text; } }

        public override void Awake()
        {
            // 各オブジェクト探す
            m_joinRoomButton = this.SearchComponent<cMbUIControlButton>("joinRoomButton");
            m_backButton     = this.SearchComponent<cMbUIControlButton>("backButton");
            m_sendButton     = this.SearchComponent<cMbUIControlButton>("sendButton");
            m_Text           = this.SearchComponent<UILabel>("TextBackground/Text");
            m_ip_port        = this.SearchComponent<UILabel>("IP_PORT");

            m_joinRoom = SearchObjectFromName("joinRoomButton");
            m_sendMessage = SearchObjectFromName("sendMessage");

            var obj = SearchObjectFromName("sendMessage/Input");
            m_sendMessageInput = obj.GetComponent<UIInput>();
            obj = SearchObjectFromName("sendMessage/Input/Label");
            m_sendMessageInputLabel = obj.GetComponent<UILabel>();

            // 表示しない
            m_sendMessage.SetSafeActive(false);
            // Awake finds every widget before ShowInit runs; the setters dereference these fields,
            // so they assume Awake has already run.
            ShowInit();
        }

        public override void Start()
        {
            InitializeEnd();
        }

        public override void Update()
        {
            if ( !IsInitialize ) return;
            if ( IsPlaying  ) return;

            // A press stays latched until the caller resets it, even across many frames.
            if (m_joinRoomButton.State == eBtnState.Release)
            {
                joinRoomPress = true;
            }
            if (m_backButton.State == eBtnState.Release)
            {
                backPress = true;
            }
            if (m_sendButton.State == eBtnState.Release)
            {
                sendPress = true;
            }

            // The label holds the input's default text while nothing has been typed, so that text
            // counts as empty just like a blank label. While IsPlaying is true, this update is
            // skipped and the button keeps its last state.
            m_sendButton.button.isEnabled = message != string.Empty &&
                                          message != m_sendMessageInput.defaultText;
        }
    }
}
