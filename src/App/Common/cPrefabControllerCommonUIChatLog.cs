/*
 * Keeps a scrolling chat history built from a fixed set of 50 reusable item prefabs. Create
 * instantiates the items, then the log panel, and parents every item under the panel's scroll
 * view. AddText queues messages and keeps only the newest 50; Show lays them out by replaying the
 * queue through SetText. SetText fills the slot at m_LogIndex, shifts every other item by the
 * previous item's height and advances the index, wrapping so the oldest item is reused. Update
 * records whether the area button was released this frame, which callers read through isPressArea.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Samurai.App.UICommon;

namespace Samurai.App.Common
{
    public class cPrefabControllerCommonUIChatLog : aPrefabController
    {
        /// <summary>
        /// Size of the item pool and also the cap on queued messages.
        /// </summary>
        private const int LOG_MAX = 50;
        private struct sLogQueue
        {
            public bool stamp;
            public string str;
            public DateTime talkDate;
            public string user;
            public bool mylog;
            public eKunoichi kunoichiID;
        }

        // UI.
        private Samurai.UI.cMbUIControlIndexer          m_Indexer               = null;
        private Samurai.UI.cMbUIControlButton           m_AreaButton            = null;

        private ArrayList                               m_LogQueue              = new ArrayList();
        /// <summary>
        /// Ring of item controllers; m_LogIndex is the next one to be overwritten.
        /// </summary>
        private cPrefabControllerCommonUIChatLogItem[]  m_LogCellItem           = new cPrefabControllerCommonUIChatLogItem[LOG_MAX];
        private int                                     m_LogIndex              = 0;

        private bool                                    m_pressArea             = false;            

        // データ
        private bool                                    m_isBattle              = false; 

        /// <summary>
        /// 領域押したか.
        /// </summary>
        public bool isPressArea
        {
            get
            {
                return this.m_pressArea;
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUIChatLog(aSceneController parentScene)
            : base(parentScene)
        {
        }
        
        /// <summary>
        /// リソースなどの生成.
        /// </summary>
        public IEnumerator Create(bool isbattle)
        {
            var rm = this.ParentScene.ResourceManager;
            var ab = rm.Load("UI/Common/UIChatLogItem");
            while(ab.IsLoading) { yield return null; }

            // Every item is instantiated from the item prefab before the panel itself is loaded.
            for( int i = 0;i < this.m_LogCellItem.Length; i++ )
            {
                this.m_LogCellItem[ i ] = new cPrefabControllerCommonUIChatLogItem( this.ParentScene );
                rm.InstantiatePrefabUI(ab.Object, this.m_LogCellItem[ i ], eLayer.UI);
            }
            ab.Unload(false);
            
            ab = rm.Load("UI/Common/UIChatLog");
            while(ab.IsLoading) { yield return null; }

            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            ab.Unload(false);

            // ScrollView is looked up through m_Indexer, so this needs the panel instantiated just
            // above.
            var scrollview = this.m_Indexer.getGameObject("ScrollView");
            for (int i = 0; i < this.m_LogCellItem.Length; i++)
            {
                // Each item is prepared for the scroll view and then parented under it.
                cListPanelUtility.Initialize(scrollview, this.m_LogCellItem[i].Object);
                this.m_LogCellItem[i].Object.transform.parent = scrollview.transform;
            }

            m_isBattle = isbattle;

            string title = string.Empty;

            // Battle logs use ChatTabTitle1 for the tab label and others use ChatTabTitle2.
            if (m_isBattle)
            {
                title = Text.Get("ChatTabTitle1");
            }
            else
            {
                title = Text.Get("ChatTabTitle2");
            }

            cUtility.searchIndexAndSetupComponent<UILabel>(m_Indexer, "TabTitle",
                (label) =>
                {
                    label.text = title;
                });
       }

        /// <summary>
        /// テキストセット.
        /// </summary>
        public void SetText(bool stamp, string str, DateTime talkDate, string user, bool mylog, eKunoichi kunoichiID)
        {
            this.m_LogCellItem[this.m_LogIndex].Show();
            this.m_LogCellItem[this.m_LogIndex].SetText( stamp, str, talkDate, user, mylog, kunoichiID );

            // The previous slot holds the message written just before this one; at index 0 it
            // wraps to slot 49, and its height decides how far the others move.
            var prev = this.m_LogIndex - 1;
            if( prev < 0 )
            {
                prev = this.m_LogCellItem.Length - 1;
            }
            var height = this.m_LogCellItem[ prev ].GetHeight;
            // Every other item is shifted with MoveUP by that height, while the new item stays
            // where it is.
            for( int i = 0;i < this.m_LogCellItem.Length; i++ )
            {
                if (i != this.m_LogIndex)
                {
                    this.m_LogCellItem[ i ].MoveUP(height);
                }
            }
            // After 50 messages the index wraps to 0 and the oldest item is overwritten.
            this.m_LogIndex++;
            if (this.m_LogIndex >= LOG_MAX)
            {
                this.m_LogIndex = 0;
            }
        }
        
        /// <summary>
        /// テキスト追加.
        /// </summary>
        public void AddText(bool stamp, string str, DateTime talkDate, string user, bool mylog, eKunoichi kunoichiID)
        {
            var log = new sLogQueue();

            log.stamp = stamp;
            log.str = str;
            log.talkDate = talkDate;
            log.user = user;
            log.mylog = mylog;
            log.kunoichiID = kunoichiID;

            this.m_LogQueue.Add(log);

            // Keeps only the newest LOG_MAX entries; with 53 queued, the first 3 are removed.
            if (this.m_LogQueue.Count > LOG_MAX)
            {
                int remainderCount = this.m_LogQueue.Count - LOG_MAX;
                this.m_LogQueue.RemoveRange(0, remainderCount);
            }
        }

        /// <summary>
        /// アトラス解放.
        /// </summary>
        public void ReleaseAtlas()
        {
            for (int i = 0; i < this.m_LogCellItem.Length; i++)
            {
                // Calls into each of the 50 items, so Create must have finished first.
                this.m_LogCellItem[i].ReleaseAtlas();
            }
        }
        
        /// <summary>
        /// 強制リポジションリスト.
        /// </summary>
        public void RepositionItem()
        {
            var scrollView = this.m_Indexer.getComponent<UIScrollView>("ScrollView");

            scrollView.ResetPosition();
            scrollView.InitScrollBounds(false, true);
        }

        /// <summary>
        /// 最初に行う初期化.
        /// </summary>
        public override void Awake()
        {
            //UIの設定
            this.m_Indexer              = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            this.m_AreaButton           = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("AreaButton");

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

            // True only on frames where the area button reads Release; recomputed on every Update
            // once initialized and while nothing is playing.
            this.m_pressArea           = this.m_AreaButton.State == eBtnState.Release;
        }        

        /// <summary>
        /// 表示.
        /// </summary>
        public override void Show(float delay = 0f)
        {
            // The delay argument is ignored; the base show always gets 0.
            base.Show(0.0f);
            
            // Queued messages are written in arrival order through SetText, and the queue is then
            // replaced with an empty one.
            for (int i = 0; i < this.m_LogQueue.Count; i++)
            {
                var log = (sLogQueue)this.m_LogQueue[i];

                this.SetText(log.stamp, log.str, log.talkDate, log.user, log.mylog, log.kunoichiID);
            }
            this.m_LogQueue = new ArrayList();
        }
    }
}
