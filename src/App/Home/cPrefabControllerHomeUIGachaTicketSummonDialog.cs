/*
 * Shows the dialog that appears after a ticket gacha's summon is chosen. Create loads the prefab
 * and builds a single ticket thumbnail under the Parent anchor. It fills the count, deadline and
 * name labels using the same rules as the list row. It then enables one of three fixed summon
 * button slots per button definition, chosen by ButtonID. Show also shows the thumbnail and lays
 * out the grid, so it relies on Create having run first. The caller polls PushBackButton and
 * GetPlayRequest; the latter takes the request from the first pressed slot.
 */
using System;
using System.Collections;
using Samurai.App.Common;
using Samurai.UI;
using Samurai.Network;

namespace Samurai.App.Home
{
    //----------------------------------------
    //チケットガシャで召喚を押したダイアログ
    //----------------------------------------
    public class cPrefabControllerHomeUIGachaTicketSummonDialog : aPrefabController
    {
        public cPrefabControllerHomeUIGachaTicketSummonDialog(aSceneController parentScene) : base(parentScene) { }

        private cMbUIControlIndexer m_Indexer;
        private cMbUIControlButton  m_CloseBtn;
        private cMbUIControlButton  m_BackFilterBtn;
        private UIGrid              m_Grid;
        private UnityEngine.GameObject m_Parent;
        private cPrefabControllerCommonItemThumb       m_Thumb;
        /// <summary>
        /// There are exactly three slots, filled in Awake from SummonButton01 to SummonButton03, so
        /// every ButtonID must be 0, 1 or 2.
        /// </summary>
        private cMbPrefabControllerHomeUIGachaTicketSummonButton[] m_Buttons = new cMbPrefabControllerHomeUIGachaTicketSummonButton[3];

        /// <summary>
        /// 戻るボタン
        /// </summary>
        public bool PushBackButton
        {
            // Closing counts as requested on the close button, a tap on the background filter, or
            // the base back flag.
            get { return this.m_CloseBtn.State == eBtnState.Release || this.m_BackFilterBtn.State == eBtnState.Release || this.BackButton; }
        }



        /// <summary>
        /// Slots are checked in order and the first pressed one builds the request; the result is
        /// null when nothing is pressed, so callers can poll this every frame.
        /// </summary>
        public cApiGachaPlayRequest GetPlayRequest()
        {
            foreach(cMbPrefabControllerHomeUIGachaTicketSummonButton x in this.m_Buttons )
            {
                if( x.IsPress )
                {
                    return x.GetPlayRequest();
                }
            }
            return null;
        }


        public override void Show(float delay = 0)
        {
            // m_Thumb is created in Create, and the grid is repositioned here after Create has
            // switched the button slots on or off.
            base.Show();
            this.m_Thumb.Show();
            this.m_Grid.Reposition();
        }



        /// <summary>
        /// ダイアログを作る
        /// </summary>
        public IEnumerator Create(cGachaOperationData.cGachaListData data)
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            // The first button definition decides which ticket is shown, even when several buttons
            // exist.
            cGachaButtonParam info = data.Param.Buttons[0];
        
            cItem ticket = GameManager.ParamManager.Player.ItemList.find((eGachaTicket)info.Ticket);


            //ロード
            cAssetBundleBinder binder = rm.LoadBinder("UI/Home", new string[] {
                "UITicketSummonDialog"
            });
            while (binder.IsLoading) { yield return null; }
            cAssetBundle ab = rm.Load("UI/Home/UITicketSummonDialog");
            while (ab.IsLoading) { yield return null; }
            UnityEngine.GameObject instance = rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            instance.transform.localPosition = UnityEngine.Vector3.zero;
            ab.Unload(false);
            // Only one prefab is bound, so the binder can be released straight after
            // instantiation.
            binder.Release();

            //アイテムのサムネイル
            this.m_Thumb = new cPrefabControllerCommonItemThumb(this.ParentScene);
            // The thumbnail is created, configured and has its atlas loaded before it is moved
            // under the Parent anchor and reset to unit scale at the origin.
            yield return cGameManager.StartCoroutine( this.m_Thumb.create(eLayer.UI_Over, 1.0f));
            this.m_Thumb.setItem(ticket, eItemThumbType.None);
            this.m_Thumb.setVerySimple();
            this.m_Thumb.setButtonMode(eBtnInputMode.NoInput);
            yield return cGameManager.StartCoroutine(m_Thumb.loadAtlas());
            CSTransform.SetParent(this.m_Thumb.Object,this.m_Parent,true);
            this.m_Thumb.Object.transform.localScale = UnityEngine.Vector3.one;
            this.m_Thumb.Object.transform.localPosition = UnityEngine.Vector3.zero;


            //必要数
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "HasNeedText", (text) =>
            {
                text.text = (ticket.Count).ToString() + "/" + (info.BetNum).ToString();
            });

            //交換できる時間
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "LimitText", (text) =>
            {
                // 表示時間
                int year   = data.End.Year;
                int month  = data.End.Month;
                int day    = data.End.Day;
                int hour   = data.End.Hour;
                int max_year = 0;
                // This is the same deadline rule as the list row: the cutoff comes from the text
                // table, with 3000 if it does not parse. For example, an end year at or above the
                // cutoff shows the fixed max text, and an earlier year shows the formatted date
                // and hour.
                if (!int.TryParse(Text.Get("HomeGachaTicketItemLimitMaxJudge"), out max_year))
                {
                    max_year = 3000;
                }
                if (max_year <= year)
                {
                    text.text = Text.Get("HomeGachaTicketItemLimitMax");
                }
                else
                {
                    text.text = string.Format(Text.Get("HomeGachaTicketItemLimitBase"), year, month, day, hour);
                }
            });

            //チケットの名前
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "TicketName", (text) =>
            {
                text.text = ticket.Name;
            });


            //チケットのボタンを設定
            foreach( var b in this.m_Buttons )
            {
                // All slots are switched off first, so any slot without a definition stays hidden;
                // for example, definitions with IDs 0 and 2 leave slot 1 hidden.
                b.SetSafeActive(false);
            }
            foreach (var b in data.Param.Buttons)
            {
                // ButtonID picks the slot directly, so two definitions with the same ID fall on
                // one slot and the later one wins.
                this.m_Buttons[b.ButtonID].SetSafeActive(true);
                // The gacha Id and the button parameters given to Set are what the slot later uses
                // to build its play request.
                this.m_Buttons[b.ButtonID].Set( data.Param.Id , b);
            }
        }



        public override void Awake()
        {
            this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_CloseBtn = m_Indexer.getComponent<cMbUIControlButton>("CloseBtn");
            this.m_BackFilterBtn = m_Indexer.getComponent<cMbUIControlButton>("BackFilter");
            this.m_Grid         = this.m_Indexer.getComponent<UIGrid>("Grid");
            this.m_Parent = this.m_Indexer.getGameObject("Parent");
            for( int i = 0 ; i < this.m_Buttons.Length ; i++ )
            {
                // The name is built from i+1 with two digits, so i = 0 looks up "SummonButton01"
                // and i = 2 looks up "SummonButton03".
                this.m_Buttons[i] = this.m_Indexer.getComponent<cMbPrefabControllerHomeUIGachaTicketSummonButton>(string.Format("SummonButton{0:D2}",i+1));
            }

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            // Update only guards against running before initialization; input is read through the
            // polling members.
            if (!this.IsInitialize)
                return;
        }
    }
}
