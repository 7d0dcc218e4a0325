/*
 * Drives one row of the ticket gacha list. Awake caches the thumbnail anchor and the detail and
 * summon buttons from the prefab's indexer. The owning dialog then calls SetThumbnail to place a
 * thumbnail and SetTicketData to fill the labels and toggle the detail area. After that, the
 * dialog polls PressDetail and PressSummon and reads Ticket or GachaData from the row that was
 * pressed.
 */
using System;
using Samurai.App.Common;
using Samurai.UI;

namespace Samurai.App.Home
{
    //----------------------------------------
    //チケット一覧の表記１つ
    //----------------------------------------
    public class cPrefabControllerHomeUIGachaTicketListItem : aPrefabController
    {
        public cPrefabControllerHomeUIGachaTicketListItem(aSceneController parentScene) : base(parentScene) { }

        private UnityEngine.GameObject m_TargetParent;

        private cItem m_Ticket;
        private cMbUIControlButton m_SummonButton;
        private cMbUIControlButton m_DetailButton;

        private cMbUIControlIndexer m_Indexer;
        private cGachaOperationData.cGachaListData m_GachaData;

        //チケットへの参照
        public cItem Ticket
        {
            get { return this.m_Ticket; }
        }
        public cGachaOperationData.cGachaListData GachaData
        {
            get { return this.m_GachaData; }
        }


        /// <summary>
        /// サムネイルセットアップ
        /// </summary>
        public void SetThumbnail(UnityEngine.GameObject g)
        {
            // After reparenting, scale and position are reset, so the thumbnail sits exactly on
            // the anchor whatever transform it had before.
            CSTransform.SetParent(g, this.m_TargetParent, true);
            g.transform.localScale = UnityEngine.Vector3.one;
            g.transform.localPosition = UnityEngine.Vector3.zero;
        }


        /// <summary>
        /// チケット情報
        /// </summary>
        public void SetTicketData(cGachaOperationData.cGachaListData gacha)
        {
            m_GachaData = gacha;

            // The ticket comes from the first button definition, as in the dialog, and is used
            // below for the owned count and the name.
            this.m_Ticket = GameManager.ParamManager.Player.ItemList.find((eGachaTicket)gacha.Param.Buttons[0].Ticket);


            // 表示時間
            int year   = gacha.End.Year;
            int month  = gacha.End.Month;
            int day    = gacha.End.Day;
            int hour   = gacha.End.Hour;
            string limitText = string.Empty;
            int check_year = year;

            int max_year = 0;
            // The cutoff year is read from the text table; if that text does not parse as an
            // integer, 3000 is used.
            if (!int.TryParse(Text.Get("HomeGachaTicketItemLimitMaxJudge"), out max_year))
            {
                max_year = 3000;
            }
            // For example, with a cutoff of 3000, an end year of 3000 or later shows the fixed
            // HomeGachaTicketItemLimitMax text. An end year of 2099 formats the base text with
            // year, month, day and hour as arguments 0 to 3.
            if (max_year <= check_year)
            {
                limitText = Text.Get("HomeGachaTicketItemLimitMax");
            }
            else
            {
                limitText = string.Format(Text.Get("HomeGachaTicketItemLimitBase"), year, month, day, hour);
            }


            //必要数
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "HasNeedText", (text) =>
            {
                // The label shows owned count over required bet count; for example, 3 owned with
                // BetNum 5 gives "3/5".
                text.text = (this.m_Ticket.Count).ToString() + "/" + (gacha.Param.Buttons[0].BetNum).ToString();
            });

            //交換できる時間
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "LimitText", (text) =>
            {
                text.text = limitText;
            });

            //チケットの名前
            cUtility.searchIndexAndSetupComponent<UILabel>(this.m_Indexer, "TicketName", (text) =>
            {
                text.text = this.m_Ticket.Name;
            });

            // 詳細表示のボタンできるか
            CSTransform.SetSafeActive(CSTransform.GetParent(this.m_DetailButton.gameObject), gacha.HasDetailContents );
        }



        /// <summary>
        /// 詳細ボタンを押したか
        /// </summary>
        public bool PressDetail
        {
            // True only while the button reports Release, which is why callers check it by
            // polling.
            get { return this.m_DetailButton.State == eBtnState.Release; }
        }

        /// <summary>
        /// 召喚ボタンを押したか
        /// </summary>
        public bool PressSummon
        {
            get { return this.m_SummonButton.State == eBtnState.Release; }
        }


        public override void Awake()
        {
            this.m_Indexer          = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_TargetParent     = this.m_Indexer.getGameObject("TargetParent");

            this.m_DetailButton     = this.m_Indexer.getComponent<cMbUIControlButton>("BtnDetail");
            this.m_SummonButton     = this.m_Indexer.getComponent<cMbUIControlButton>("BtnSummon");

            // Every indexer name used here must exist in the row prefab.
            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize)
                return;


            if (this.IsPlaying)
                return;
        }
    }
}
