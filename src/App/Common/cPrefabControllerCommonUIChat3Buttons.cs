/*
 * Provides the chat button bar plus a strip of four rows that pop up briefly with new messages.
 * AddText and AddStamp only queue entries; the ExecShowText coroutine takes them one at a time and
 * hands each to showText, which fills the next row, plays the log animation and waits for it.
 * Update counts frames for each shown row and hides a row once it has been up for more than 250
 * frames. Exit stops input and then waits for ExecShowText to see m_Exit and set Finish, so
 * ExecShowText must be running for Exit to complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIChat3Buttons : aPrefabController
    {
        /// <summary>
        /// Number of new-log rows, found in the prefab as Log0 to Log3.
        /// </summary>
        private const int NEWLOG_MAX = 4;
        /// <summary>
        /// One pending message: display text and sender name, which showText formats together.
        /// </summary>
        private struct sLogQueue
        {
            public string text;
            public string name;
        }
        /// <summary>
        /// State of one row: its object, its label, whether its timer is counting, and how many
        /// Update frames it has been shown.
        /// </summary>
        private struct sChatNewLog
        {
            public GameObject obj;
            public UILabel text;
            public bool active;
            public int time;
        }

        // UI.
        private Samurai.UI.cMbUIControlIndexer          m_Indexer               = null;
        private GameObject                              m_ButtonsRoot           = null;
        private Samurai.UI.cMbUIControlButton           m_ChatButton            = null;
        private Samurai.UI.cMbUIControlButton           m_StampButton           = null;
        private Samurai.UI.cMbUIControlButton           m_InputButton           = null;
        private GameObject                              m_Blocker               = null;
        private UISprite                                m_BgBtnChat             = null;
        private UISprite                                m_IconBtnChat           = null;
        private UIInput                                 m_InputText             = null;

        /// <summary>
        /// Pending messages stored as boxed sLogQueue values and taken from the front in arrival
        /// order.
        /// </summary>
        private ArrayList                               m_LogQueue              = new ArrayList();
        /// <summary>
        /// Row that showText hides next; the new text goes into the row three ahead of it.
        /// </summary>
        private int                                     m_LogIndex              = 0;

        private Samurai.UI.cMbUIInOutAnimationTween     m_LogAnim               = null;
        private sChatNewLog[]                           m_ChatNewLog            = new sChatNewLog[NEWLOG_MAX];
        /// <summary>
        /// m_Exit asks ExecShowText to stop; m_Finish is set once it has stopped.
        /// </summary>
        private bool                                    m_Finish                = false;
        private bool                                    m_Exit                  = false;

        /// <summary>
        /// 終了.
        /// </summary>
        public bool Finish
        {
            get { return this.m_Finish; }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUIChat3Buttons(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// リソースなどの生成.
        /// </summary>
        public IEnumerator Create( bool is_battle )
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load("UI/Common/UIChat3Buttons");
            while (ab.IsLoading) { yield return null; }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);

            // This loop reads m_Indexer, so Awake must already have assigned it by the time the
            // instantiate call returns.
            for (int i = 0; i < this.m_ChatNewLog.Length; i++)
            {
                // Each row starts inactive with a zero timer, and its label is found as Log0_Text
                // to Log3_Text.
                this.m_ChatNewLog[i].obj = this.m_Indexer.getGameObject("Log" + i);
                this.m_ChatNewLog[i].text = this.m_Indexer.getComponent<UILabel>("Log" + i + "_Text");
                this.m_ChatNewLog[i].active = false;
                this.m_ChatNewLog[i].time = 0;
            }

            if (is_battle)
            {
                var objects = this.m_Indexer.getGameObject("Objects");
                // In battle the Objects group is shifted 120 units to the right.
                objects.transform.localPosition = new Vector3(120, 0, 0);
            }
        }

        /// <summary>
        /// ログ追加アニメーション開始.
        /// </summary>
        public void PlayLog(int index)
        {
            // Plays the NewLog animation entry with the given index; showText passes the row it
            // has just hidden.
            this.m_LogAnim.Play(index, null, false);
        }

        /// <summary>
        /// ログ追加アニメーション中か.
        /// </summary>
        public bool isPlayingAnim
        {
            get
            {
                return this.m_LogAnim.IsPlaying;
            }
        }

        /// <summary>
        /// 新着ログ表示開始.
        /// </summary>
        public void ActiveNewLog()
        {
            // Shows the new-log root and restarts the row rotation from 0.
            CSTransform.SetSafeActive(this.m_Indexer.getGameObject("NewLog"), true);
            this.m_LogIndex = 0;
        }

        /// <summary>
        /// 新着ログ表示終了.
        /// </summary>
        public IEnumerator InactiveNewLog()
        {
            // Waits for any running log animation to end before hiding everything.
            while (this.isPlayingAnim)
            {
                yield return null;
            }

            for (int i = 0; i < this.m_ChatNewLog.Length; i++)
            {
                CSTransform.SetSafeActive(this.m_ChatNewLog[i].obj, false);
            }
            CSTransform.SetSafeActive(this.m_Indexer.getGameObject("NewLog"), false);
            this.m_LogIndex = 0;
            // Replacing the queue discards messages that have not been shown yet.
            this.m_LogQueue = new ArrayList();
        }

        /// <summary>
        /// 終了演出.
        /// </summary>
        public IEnumerator Exit()
        {
            this.m_Exit = true;
            // Input, chat and stamp buttons stop taking touches before the wait for the display
            // loop.
            this.m_InputButton.Mode             = eBtnInputMode.NoInput;
            this.m_ChatButton.Mode              = eBtnInputMode.NoInput;
            this.m_StampButton.Mode             = eBtnInputMode.NoInput;

            // Completes only after ExecShowText has left its loop and set m_Finish.
            while (!this.m_Finish)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 表示ループ.
        /// </summary>
        public IEnumerator ExecShowText()
        {
            // Cleared at the start, so Finish turns true again only when this run of the loop
            // stops.
            this.m_Finish = false;

            while (!this.m_Exit)
            {
                if (this.m_LogQueue.Count > 0)
                {
                    // One message per iteration, oldest first; the loop waits for showText to
                    // finish before taking the next.
                    var log = (sLogQueue)this.m_LogQueue[0];
                    this.m_LogQueue.RemoveAt(0);
                    yield return cGameManager.StartCoroutine(showText(log));
                }
                // Also yields a frame after each message and on every empty check, so at most one
                // message starts per frame.
                yield return null;
            }

            this.m_Finish = true;
        }

        /// <summary>
        /// 実際の表示処理.
        /// </summary>
        private IEnumerator showText(sLogQueue log)
        {
            // Rows rotate: the row at m_LogIndex is hidden and the row three ahead (mod NEWLOG_MAX) gets
            // the new text, e.g. index 0 fills row 3, index 1 fills row 0.
            CSTransform.SetSafeActive(this.m_ChatNewLog[this.m_LogIndex].obj, false);
            // Example: m_LogIndex 2 hides row 2 and fills row 1, since 5 wraps to 1.
            int index = this.m_LogIndex + 3;
            if (index >= NEWLOG_MAX)
            {
                index = index - NEWLOG_MAX;
            }
            CSTransform.SetSafeActive(this.m_ChatNewLog[index].obj, true);
            // The ChatNewLogText format receives the sender as argument 0 and the message as
            // argument 1.
            this.m_ChatNewLog[index].text.text = string.Format(Text.Get("ChatNewLogText"), log.name, log.text);
            this.m_ChatNewLog[index].active = true;
            // Restarting the timer gives the row a fresh 250-frame lifetime in Update.
            this.m_ChatNewLog[index].time = 0;
            this.PlayLog(this.m_LogIndex);
            // Advances the rotation, wrapping from 3 back to 0.
            this.m_LogIndex++;
            if (this.m_LogIndex >= NEWLOG_MAX)
            {
                this.m_LogIndex = 0;
            }

            // Waits for the animation, but stops waiting as soon as Exit is requested.
            while (this.isPlayingAnim &&
                !this.m_Exit)
            {
                yield return null;
            }
        }

        /// <summary>
        /// テキスト追加.
        /// </summary>
        public void AddText(string text, string name)
        {
            var log = new sLogQueue();

            log.text = text;
            log.name = name;
            this.m_LogQueue.Add(log);
        }

        /// <summary>
        /// スタンプ追加.
        /// </summary>
        public void AddStamp(string name)
        {
            var log = new sLogQueue();

            // A stamp is queued as the fixed ChatNewLogStamp text with the sender's name.
            log.text = Text.Get("ChatNewLogStamp");
            log.name = name;
            this.m_LogQueue.Add(log);
        }

        /// <summary>
        /// 強制リポジションリスト.
        /// </summary>
        public void RepositionItem()
        {
            var grid = this.m_Indexer.getComponent<UIGrid>("Grid");

            grid.Reposition();
        }

        /// <summary>
        /// 入力テキスト取得.
        /// </summary>
        public string getInputText
        {
            get
            {
                // Returns null when nothing is stored; otherwise it returns the stored text and
                // clears it, so each entry is read once.
                if (this.m_InputText.savedAs == string.Empty)
                {
                    return null;
                }

                string text = this.m_InputText.savedAs;
                this.m_InputText.savedAs = string.Empty;
                return text;
            }
        }

        /// <summary>
        /// 入力テキストリセット.
        /// </summary>
        public void resetInputText()
        {
            this.m_InputText.savedAs = string.Empty;
        }

        /// <summary>
        /// チャットボタン押したか.
        /// </summary>
        public bool isPressChat
        {
            get
            {
                return this.m_ChatButton.State == eBtnState.Release;
            }
        }

        /// <summary>
        /// スタンプボタン押したか.
        /// </summary>
        public bool isPressStamp
        {
            get
            {
                return this.m_StampButton.State == eBtnState.Release;
            }
        }

        /// <summary>
        /// ボタン押下制限.
        /// </summary>
        public void SetPostLimit(bool limit)
        {
            // Only the stamp and input buttons are limited; the chat button stays usable, and the
            // blocker object is shown while the limit holds.
            var tmp = (limit) ? eBtnInputMode.NoInput : eBtnInputMode.Normal;
            this.m_StampButton.Mode = tmp;
            this.m_InputButton.Mode = tmp;
            CSTransform.SetSafeActive(this.m_Blocker, limit);
        }

        /// <summary>
        /// ボタンのリセット.
        /// </summary>
        public void ResetButton()
        {
            // Clears the stamp and chat button states; the input button is not reset here.
            this.m_StampButton.Reset();
            this.m_ChatButton.Reset();
        }

        /// <summary>
        /// 最初に行う初期化.
        /// </summary>
        public override void Awake()
        {
            //UIの設定
            this.m_Indexer              = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_ButtonsRoot          = this.m_Indexer.getGameObject("ButtonsRoot");
            this.m_ChatButton           = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("ChatButton");
            this.m_StampButton          = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("StampButton");
            this.m_IconBtnChat          = this.m_Indexer.getComponent<UISprite>("IconBtnChat");
            this.m_BgBtnChat            = this.m_Indexer.getComponent<UISprite>("BgBtnChat");
            // The same InputButton entry supplies both the UIInput that holds the typed text and
            // the button controller.
            this.m_InputText            = this.m_Indexer.getComponent<UIInput>("InputButton");
            this.m_InputButton          = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("InputButton");
            this.m_LogAnim              = this.m_Indexer.getComponent<Samurai.UI.cMbUIInOutAnimationTween>("NewLog");
            this.m_Blocker              = this.m_Indexer.getGameObject("Blocker");
            // Blocker starts hidden and appears only through SetPostLimit(true).
            CSTransform.SetSafeActive(this.m_Blocker, false);

            //UIの初期化完了
            this.ShowInit();
        }

        /// <summary>
        /// 最初に呼ばれる初期化の後に 呼ばれる初期化.
        /// </summary>
        public override void Start()
        {
            //このスクリプトの初期化完了
            this.InitializeEnd();
        }

        /// <summary>
        /// 動いてる間は更新処理を回さないように注意.
        /// </summary>
        public override void Update()
        {
            //初期化&show待ち
            if ( !this.IsInitialize ) { return; }
            if ( this.IsPlaying     ) { return; }

            // Timers count Update calls, not seconds; a row hides on the 251st counted frame after
            // showText activated it.
            for (int i = 0; i < this.m_ChatNewLog.Length; i++)
            {
                if (this.m_ChatNewLog[i].active)
                {
                    this.m_ChatNewLog[i].time++;
                    if (this.m_ChatNewLog[i].time > 250)
                    {
                        this.m_ChatNewLog[i].active = false;
                        CSTransform.SetSafeActive(this.m_ChatNewLog[i].obj, false);
                    }
                }
            }
        }

        /// <summary>
        /// 入力や書くリストやスタンプなどのチャットっぽいボタンをまとめて非表示にする.
        /// </summary>
        public void HideButtonList()
        {
            // Hides the whole button group in one step.
            CSTransform.SetSafeActive( this.m_ButtonsRoot, false );
        }

        /// <summary>
        /// チャットボタンの画像を切り替える.
        /// </summary>
        /// <param name="isDisplayLog">バトルチャットが有効かどうか</param>
        public void ToggleChatButtonImage(bool isDisplayLog)
        {
            // The variants ending in 2 are used when isDisplayLog is true.
            string iconSpriteName = (isDisplayLog) ? "ibtn_chat_log2" : "ibtn_chat_log";
            string baseSpriteName = (isDisplayLog) ? "ibtn_chat_base2" : "ibtn_chat_base";
            this.m_IconBtnChat.spriteName = iconSpriteName;
            this.m_BgBtnChat.spriteName = baseSpriteName;
        }
    }
}
