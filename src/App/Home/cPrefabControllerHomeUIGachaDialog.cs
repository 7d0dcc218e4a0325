/*
 * Drives the gacha dialog's two panels: a confirm panel that sets the cost against the player's
 * balance, and a result panel that shows a grid of thumbnails for what was drawn. Update copies
 * each button's state into a press flag every frame, and the coroutines ExecuteConfirm and
 * ExecuteResult poll those flags in their loops, so these coroutines only react while the
 * controller is being updated. ExecuteResult builds its thumbnails through ExecuteResultResource
 * unless they were built beforehand, and destroys them when it ends. Callers read OK and Buy after
 * ExecuteConfirm finishes to learn what the player chose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Samurai.App.Common;
using Samurai.Network;
using Samurai.UI;

namespace Samurai.App.Home
{
    public class cPrefabControllerHomeUIGachaDialog : aPrefabController
    {
        /// <summary>
        /// Local x positions for the cost and remaining-balance icon bases; ExecuteConfirm uses the
        /// paid gem value when the bet is a paid gem and the normal value otherwise.
        /// </summary>
        private readonly float NormalIconX = -106.0f;
        private readonly float PaidGemIconX = -66.0f;

        /// <summary>
        /// Pairs a result thumbnail with the cItemParam it shows; checkResultDetail reads
        /// item.Category to decide which thumbnail type to cast the prefab to.
        /// </summary>
        private class cResults
        {
            public cResults(){}

            public aPrefabController prefab{ get; set; }
            public cItemParam item{ get; set; }
        }
        /// <summary>
        /// Null between result runs; ExecuteResult builds the thumbnails only when this is null and
        /// sets it back to null when it ends.
        /// </summary>
        private List<cResults> m_Results;
        /// <summary>
        /// Samurai and weapons from the last draw, in the same order as the result array; the
        /// detail loopers page through these lists.
        /// </summary>
        private List<cSamurai> m_samurai_list = new List<cSamurai>();
        private List<cWeapon> m_weapon_list = new List<cWeapon>();
        /// <summary>
        /// Panel depths: the confirm panel is drawn at 230, the result panel at 0.
        /// </summary>
        private const int DEPTH_CONFIRM = 230;
        private const int DEPTH_RESULT = 0;

        private UILabel m_ConfirmCost;
        private UISprite m_ConfirmCostIcon;
        private UILabel m_ConfirmInfo;
        private UILabel m_LabelBonus;
        private cMbUIControlButton m_BtnConfirmCancel;
        private cMbUIControlButton m_BtnConfirmOK;
        private cMbUIControlButton m_BtnConfirmBuy;
        private cMbUIControlButton m_BtnConfirmClose;
        private cMbUIControlButton m_BtnResultOK;
        private UILabel m_ConfirmRemain;
        private UISprite m_ConfirmRemainIcon;
        private UILabel m_ConfirmWarning;
        private GameObject m_ConfirmGachaEnable;
        private GameObject m_ConfirmGachaDisable;
        private UIGrid m_ResultGrid;
        private GameObject m_ConfirmDlg;
        private GameObject m_ResultDlg;
        private GameObject m_BtnConfirmOKDisp;
        private GameObject m_BtnConfirmBuyDisp;

        private Transform m_CostIconBsae;
        private Transform m_RemainIconBsae;
        private GameObject m_CostPaidGemIcon;
        private GameObject m_RemainPaidGemIcon;

        private cSamurai m_ResultDetailSamurai;
        private cWeapon m_ResultDetailWeapon;
        private cItem m_ResultDetailItem;

        /// <summary>
        /// Set in Update to whether the matching button is in the Release state; read by the
        /// ExecuteConfirm and ExecuteResult loops.
        /// </summary>
        private bool m_BtnConfirmCancelPress;
        private bool m_BtnConfirmOKPress;
        private bool m_BtnConfirmBuyPress;
        private bool m_BtnConfirmClosePress;
        private bool m_BtnResultOKPress;
        /// <summary>
        /// Results of ExecuteConfirm: m_OK when the player confirmed with enough balance, m_Buy
        /// when they chose to buy gems after a shortage; both are false after cancel, close or
        /// back.
        /// </summary>
        private bool m_OK;
        private bool m_Buy;
        /// <summary>
        /// True while ExecuteResultResource is building thumbnails, so ExecuteResult can wait for a
        /// build that was started earlier.
        /// </summary>
        private bool m_ExecuteResultResourceRunning;
        public cPrefabControllerHomeUIGachaDialog(aSceneController parentScene)
            : base(parentScene)
        {
        }
        public bool OK
        {
            get
            {
               return m_OK;
            }
        }
        public bool Buy
        {
            get
            {
                return m_Buy;
            }
        }

        /// <summary>
        /// Looks up every child object by its name through the indexer component, then calls
        /// ShowInit once all references are set.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer cmui = Object.GetComponent<cMbUIControlIndexer>();

            m_ConfirmGachaEnable = cmui.getGameObject("ConfirmGachaEnable");
            m_ConfirmGachaDisable = cmui.getGameObject("ConfirmGachaDisable");

            m_ConfirmDlg = cmui.getGameObject("ConfirmDlg");
            m_ResultDlg = cmui.getGameObject("ResultDlg");

            m_ConfirmWarning = cmui.getGameObject("ConfirmWarning").GetComponent<UILabel>();
            m_ConfirmCost = cmui.getGameObject("ConfirmCost").GetComponent<UILabel>();
            m_ConfirmInfo = cmui.getGameObject("ConfirmInfo").GetComponent<UILabel>();
            m_ConfirmRemain = cmui.getGameObject("ConfirmRemain").GetComponent<UILabel>();
            m_ConfirmCostIcon = cmui.getGameObject("ConfirmCostIcon").GetComponent<UISprite>();
            m_ConfirmRemainIcon = cmui.getGameObject("ConfirmRemainIcon").GetComponent<UISprite>();
            m_ResultGrid = cmui.getGameObject("ResultGrid").GetComponent<UIGrid>();

            m_BtnConfirmCancel = cmui.getGameObject("BtnConfirmCancel").GetComponent<cMbUIControlButton>();
            m_BtnConfirmOK = cmui.getGameObject("BtnConfirmOK").GetComponent<cMbUIControlButton>();
            m_BtnConfirmBuy = cmui.getGameObject("BtnConfirmBuy").GetComponent<cMbUIControlButton>();
            m_BtnConfirmClose = cmui.getGameObject("BtnConfirmClose").GetComponent<cMbUIControlButton>();
            m_BtnResultOK = cmui.getGameObject("BtnResultOK").GetComponent<cMbUIControlButton>();

            m_LabelBonus = cmui.getGameObject("LabelBonus").GetComponent<UILabel>();

            m_BtnConfirmOKDisp = cmui.getGameObject("BtnConfirmOKDisp");
            m_BtnConfirmBuyDisp = cmui.getGameObject("BtnConfirmBuyDisp");
            m_CostIconBsae = cmui.getGameObject("CostIconBase").GetComponent<UnityEngine.Transform>();
            m_RemainIconBsae = cmui.getGameObject("RemainIconBase").GetComponent<UnityEngine.Transform>();
            m_CostPaidGemIcon = cmui.getGameObject("CostPaidGemIcon");
            m_RemainPaidGemIcon = cmui.getGameObject("RemainPaidGemIcon");

            ShowInit();
        }

        // 初期化後一度だけ呼ばれるStart関数
        public override void Start()
        {
            InitializeEnd();
        }

        // 毎フレーム呼ばれる関数
        public override void Update()
        {
            // Until initialization ends, and while a show or hide is playing, the press flags are
            // not refreshed and keep their last values.
            if(IsInitialize == false)
                return;

            if(IsPlaying == true)
                return;

            // A button counts as pressed in the frame its state is Release.
            m_BtnConfirmCancelPress = (m_BtnConfirmCancel.State == eBtnState.Release);
            m_BtnConfirmOKPress = (m_BtnConfirmOK.State == eBtnState.Release);
            m_BtnConfirmBuyPress = (m_BtnConfirmBuy.State == eBtnState.Release);
            m_BtnConfirmClosePress = (m_BtnConfirmClose.State == eBtnState.Release);
            m_BtnResultOKPress = (m_BtnResultOK.State == eBtnState.Release);
        }

        /// <summary>
        /// Sets the depth of this object's UIPanel, which decides its draw order against other
        /// panels.
        /// </summary>
        private void SetDepth(int depth)
        {
            Object.GetComponent<UIPanel>().depth = depth;
        }

        /// <summary>
        /// Creates a samurai thumbnail, shows a new badge if the samurai is flagged as new, parents
        /// it to the result grid, waits for its atlas, and only then appends it to m_Results.
        /// </summary>
        IEnumerator createSamuraiThumb(cItemParam item, cSamurai sam, bool dataIsNewFalse)
        {
            cPrefabControllerCommonSamuraiThumb thumb
                = new cPrefabControllerCommonSamuraiThumb(ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1.0f);
            thumb.setSamurai(sam, eSamuraiThumbType.None);
            cSamuraiData data = GameManager.ParamManager.getSamuraiData(sam.ID);
            // IsNew is read before it is cleared, so the badge still shows in this result and not
            // again later when dataIsNewFalse is true.
            if(data.IsNew == true)
            {
                thumb.setNew(true, false);
                if(true == dataIsNewFalse)
                {
                    data.IsNew = false; // エラーが起きても知らない
                }
            }
            m_ResultGrid.AddChild(thumb.Object.transform);
            yield return thumb.loadAtlas();
            m_Results.Add(new cResults{prefab=thumb, item=item});
        }

        /// <summary>
        /// Same steps as createSamuraiThumb, but for a weapon; the new flag is read from and
        /// cleared on the weapon's own data.
        /// </summary>
        IEnumerator createWeaponThumb(cItemParam item, cWeapon wep, bool dataIsNewFalse)
        {
            cPrefabControllerCommonItemThumb thumb
                = new cPrefabControllerCommonItemThumb(ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1.0f);
            thumb.setWeapon(wep, false, eItemThumbType.None);
            if(wep.Data.IsNew == true)
            {
                thumb.setNew(true, false);
                if(true == dataIsNewFalse)
                {
                    wep.Data.IsNew = false; // エラーが起きても知らない
                }
            }
            m_ResultGrid.AddChild(thumb.Object.transform);
            yield return thumb.loadAtlas();
            m_Results.Add(new cResults{prefab=thumb, item=item});
        }

        /// <summary>
        /// Thumbnail for any other item category, drawn in the Full style with the drawn quantity.
        /// </summary>
        IEnumerator createDefaultThumb(cItemParam item, cItem itm, int count)
        {
            cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1.0f);
            thumb.setItem(itm, eItemThumbType.Full);
            thumb.setCount(count);
            m_ResultGrid.AddChild(thumb.Object.transform);
            yield return thumb.loadAtlas();
            m_Results.Add(new cResults{prefab=thumb, item=item});
        }

        /// <summary>
        /// Like createDefaultThumb but in the Simple style and without a count.
        /// </summary>
        IEnumerator createDefaultThumbBonus(cItemParam item, cItem itm)
        {
            cPrefabControllerCommonItemThumb thumb = new cPrefabControllerCommonItemThumb(ParentScene);
            yield return thumb.create(eLayer.UI_Over, 1.0f);
            thumb.setItem(itm, eItemThumbType.Simple);
            m_ResultGrid.AddChild(thumb.Object.transform);
            yield return thumb.loadAtlas();
            m_Results.Add(new cResults{prefab=thumb, item=item});
        }

        /// <summary>
        /// Builds one thumbnail per result entry, pooling all the creation coroutines and running
        /// them until they are done; it resets m_Results and both unit lists first.
        /// </summary>
        public IEnumerator ExecuteResultResource(cItemParam[] res)
        {
            m_ExecuteResultResourceRunning = true;

            cPlayer player = GameManager.ParamManager.Player;

            int len = res.Length;

            m_Results = new List<cResults>();
            m_samurai_list = new List<cSamurai>();
            m_weapon_list = new List<cWeapon>();
            ArrayList corList = new ArrayList();

            // The loop runs backwards and inserts at index 0, so the unit lists end up in result
            // order; for results [samurai A, weapon B, samurai C], C is inserted, then A in front,
            // giving [A, C].
            for(int i=len-1; i>=0; i--)
            {
                cItemParam resitem = res[i];
                switch((eItemCategory)resitem.Category)
                {
                    case eItemCategory.Samurai: // 武将
                        // For samurai and weapon results, the Count field is passed to findSamurai
                        // or findWeapon; for other categories it is used as the quantity.
                        cSamurai sam = player.findSamurai(resitem.Count);
                        cCoroutine.Pool(createSamuraiThumb(resitem, sam, true), corList);
                        m_samurai_list.Insert(0, sam);
                        break;
                    case eItemCategory.Weapon: // 武器
                        cWeapon wep = player.findWeapon(resitem.Count);
                        cCoroutine.Pool(createWeaponThumb(resitem, wep, true), corList);
                        m_weapon_list.Insert(0, wep);
                        break;
                    default:
                        cItem item = ParamManager.Player.ItemList.find((eItemCategory)resitem.Category, resitem.ID);
                        cCoroutine.Pool(createDefaultThumb(resitem, item, (int)resitem.Count), corList);
                        break;
                }
            }
            // Each pass calls cCoroutine.Run on the pool and waits one frame, until Run returns
            // false.
            while(cCoroutine.Run(corList, 50) == true)
            {
                yield return null;
            }
            m_ExecuteResultResourceRunning = false;
        }

        /// <summary>
        /// Shows the result panel, waits until every thumbnail is ready and shown, runs quest-open
        /// and notice handling, then loops until OK or back closes it, opening a detail view when a
        /// thumbnail is tapped; at the end it destroys the thumbnails.
        /// </summary>
        public IEnumerator ExecuteResult(cItemParam[] res, cPrefabControllerEmpty back)
        {
            CSTransform.SetSafeActive(m_ConfirmDlg, false);
            CSTransform.SetSafeActive(m_ResultDlg, true);
            SetDepth(DEPTH_RESULT);
            // The bonus label is hidden on the result panel.
            CSTransform.SetSafeActive(m_LabelBonus.gameObject, false);

            // The thumbnails are built here only if they were not built before this call.
            if(m_Results == null)
            {
                yield return ExecuteResultResource(res);
            }
            while(m_ExecuteResultResourceRunning == true)
            {
                yield return null;
            }
            int len = res.Length;
            // Indexes m_Results by res.Length, so the results must match the array given to
            // ExecuteResultResource.
            for(int i=0; i<len; ++i)
            {
                aPrefabController prefab=m_Results[i].prefab;
                while(prefab.IsInitialize == false)
                {
                    yield return null;
                }
                // Scale is reset to one before each thumbnail is shown.
                prefab.Object.transform.localScale = UnityEngine.Vector3.one;
                prefab.Show(0.0f);
            }
            // One frame passes after the thumbnails are shown before the grid lays them out.
            yield return null;
            m_ResultGrid.Reposition();
            Show(0.0f);
            while(IsPlaying == true)
            {
                yield return null;
            }

            yield return GameManager.ParamManager.QuestOpenExec(ParentScene);

            if(GameManager.Notice.Check() == true)
            {
                yield return GameManager.Notice.Execute();
            }

            // OK and back are ignored for the first half second, while thumbnail taps work at
            // once; the timer is clamped at zero.
            float time = 0.5f;
            while(true)
            {
                yield return null;

                time -= Time.deltaTime;
                if(time < 0.0f)
                {
                    time = 0.0f;
                }

                if(true == checkResultDetail())
                {
                    // Checked in order item, weapon, samurai, so an item tap wins when more than
                    // one field is set.
                    if(m_ResultDetailItem != null)
                    {
                        yield return cPrefabControllerHomeUIItemDetail.ShowDetail(m_ResultDetailItem, ParentScene, eLayer.UI_Over, cPrefabControllerHomeUIItemDetail.eMode.Simple, false);
                    }
                    else if(m_ResultDetailWeapon != null)
                    {
                        // Fades out, hides both this dialog and the back panel, runs the weapon
                        // detail looper over the whole weapon list starting at the tapped weapon,
                        // then restores both panels and fades in.
                        GenericUI.FadeOut(0.0f);
                        while(GenericUI.IsFadePlaying == true)
                        {
                            yield return null;
                        }

                        back.Hide(0.0f);
                        Hide(0.0f);                        
                        yield return cPrefabControllerCommonUIWeaponDetail.ExecuteUnitStatusDetailLooper(m_weapon_list, m_ResultDetailWeapon, ParentScene, null, false);
                        back.Show(0.0f);
                        Show(0.0f);
                        GenericUI.FadeIn(0.0f);
                    }
                    else if(m_ResultDetailSamurai != null)
                    {
                        // Same fade, hide and restore steps as the weapon branch, using the
                        // samurai list and the unit status looper.
                        GenericUI.FadeOut(0.0f);
                        while(GenericUI.IsFadePlaying == true)
                        {
                            yield return null;
                        }

                        back.Hide(0.0f);
                        Hide(0.0f);
                        yield return cPrefabControllerCommonUIUnitStatusDetail.ExecuteUnitStatusDetailLooper(m_samurai_list, m_ResultDetailSamurai, ParentScene, null, false);
                        back.Show(0.0f);
                        Show(0.0f);
                        GenericUI.FadeIn(0.0f);
                    }
                }
                else
                {
                    if(time <= 0.0f && (m_BtnResultOKPress == true || BackButton == true))
                        break;
                }
            }
            // Waits for the hide to finish before destroying the thumbnails, then clears and nulls
            // m_Results so the next call builds again.
            Hide(0.0f);
            while(IsPlaying == true)
            {
                yield return null;
            }

            for(int i=0; i<len; ++i)
            {
                aPrefabController prefab=m_Results[i].prefab;
                prefab.Destroy();
            }
            m_Results.Clear();
            m_Results = null;
        }

        /// <summary>
        /// Clears the three detail fields, then scans every thumbnail: samurai thumbnails count
        /// Press or Hold, item thumbnails only Press; a later pressed thumbnail overwrites an
        /// earlier one. Returns true if any field was set.
        /// </summary>
        bool checkResultDetail()
        {
            m_ResultDetailSamurai = null;
            m_ResultDetailItem = null;
            m_ResultDetailWeapon = null;
            for(int i=0; i<m_Results.Count; ++i)
            {
                eItemCategory cate = (eItemCategory)m_Results[i].item.Category;
                if(cate == eItemCategory.Samurai)
                {
                    cPrefabControllerCommonSamuraiThumb prefab=(cPrefabControllerCommonSamuraiThumb)m_Results[i].prefab;
                    if(prefab.Press == true || prefab.Hold == true)
                    {
                        m_ResultDetailSamurai = prefab.Samurai;
                    }
                }
                else
                {
                    cPrefabControllerCommonItemThumb prefab=(cPrefabControllerCommonItemThumb)m_Results[i].prefab;
                    if(prefab.Press == true)
                    {
                        // Both fields are copied from the item thumbnail, so its Weapon or Item
                        // decides which detail branch ExecuteResult takes.
                        m_ResultDetailWeapon = prefab.Weapon;
                        m_ResultDetailItem = prefab.Item;
                    }
                }
            }
            return (m_ResultDetailSamurai != null || m_ResultDetailWeapon != null || m_ResultDetailItem != null);
        }

        /// <summary>
        /// Shows the confirm panel with the cost and balance for the chosen bet, switches buttons
        /// and icons for a shortage or a paid gem, then waits for OK, buy, cancel, close or back.
        /// </summary>
        public IEnumerator ExecuteConfirm(cGachaButtonParam param)
        {
            CSTransform.SetSafeActive(m_ConfirmDlg, true);
            CSTransform.SetSafeActive(m_ResultDlg, false);
            SetDepth(DEPTH_CONFIRM);

            cPlayer player = GameManager.ParamManager.Player;
            int remain = 0;
            string srcname = string.Empty;
            // Ticket bets take both name and count from the ticket data; an unlisted bet type
            // leaves the balance at 0 and the name empty.
            switch(param.Bet)
            {
                case eGachaBet.PaidGem:
                    remain = player.PaidGem;
                    srcname = Text.Get("GachaPaidGem");
                    break;

                case eGachaBet.Gem:
                    remain = player.Gem;
                    srcname = Text.Get("CommonItmCate14");
                    break;

                case eGachaBet.Point:
                    remain = player.GachaPoint;
                    srcname = Text.Get("CommonItmCate15");
                    break;

                case eGachaBet.Ticket:
                    srcname = GetTicketName((eGachaTicket)param.Ticket);
                    remain = GetTicketCount((eGachaTicket)param.Ticket);
                    break;

                default:
                    remain = 0;
                    srcname = string.Empty;
                    break;
            }
            // Total cost is the unit bet times the draw count, for example 300 × 10 = 3000. The
            // comparison with the int balance below is done as long, so a negative balance still
            // counts as short.
            uint betnum = param.BetNum * param.Count;
            m_ConfirmInfo.text = string.Format(Text.Get("HomeGachaConfirm"), betnum, srcname);
            m_ConfirmCost.text = string.Format("{0:#,0}", betnum);
            // When short, gem and paid gem bets swap the OK button for a buy button; other bets
            // switch to the disabled panel instead.
            if(remain < betnum)
            {
                // @PaidGem
                // 不足する場合は、赤色で所持数を表示する
                if((param.Bet == eGachaBet.Gem) || (param.Bet == eGachaBet.PaidGem))
                {
                    CSTransform.SetSafeActive(m_BtnConfirmOKDisp, false);
                    CSTransform.SetSafeActive(m_BtnConfirmBuyDisp, true);
                    CSTransform.SetSafeActive(m_ConfirmGachaEnable, true);
                    CSTransform.SetSafeActive(m_ConfirmGachaDisable, false);
                }
                else
                {
                    CSTransform.SetSafeActive(m_ConfirmGachaEnable, false);
                    CSTransform.SetSafeActive(m_ConfirmGachaDisable, true);
                }
                m_ConfirmRemain.text = string.Format(Text.Get("CommonMoneyNumFormatShortage"), remain);
                m_ConfirmWarning.text = string.Format(Text.Get("HomeGachaShort"), srcname);
            }
            else
            {
                CSTransform.SetSafeActive(m_BtnConfirmOKDisp, true);
                CSTransform.SetSafeActive(m_BtnConfirmBuyDisp, false);
                CSTransform.SetSafeActive(m_ConfirmGachaEnable, true);
                CSTransform.SetSafeActive(m_ConfirmGachaDisable, false);
                m_ConfirmRemain.text = string.Format("{0:#,0}", remain);
                m_ConfirmWarning.text = string.Empty;
            }

            // Paid gem bets show their own icons and hide the sprite icons; both icon bases move
            // to the matching x position.
            bool is_paid = (param.Bet == eGachaBet.PaidGem);
            CSTransform.SetSafeActive(m_CostPaidGemIcon, is_paid);
            CSTransform.SetSafeActive(m_RemainPaidGemIcon, is_paid);
            CSTransform.SetSafeActive(m_ConfirmCostIcon.gameObject, !is_paid);
            CSTransform.SetSafeActive(m_ConfirmRemainIcon.gameObject, !is_paid);
            // オブジェクト挿げ替え
            Vector3 pos = m_CostIconBsae.localPosition;
            pos.x = (is_paid == false) ? NormalIconX : PaidGemIconX;
            m_CostIconBsae.localPosition = pos;
            pos = m_RemainIconBsae.localPosition;
            pos.x = (is_paid == false) ? NormalIconX : PaidGemIconX;
            m_RemainIconBsae.localPosition = pos;
            if( is_paid == false )
            {
                // Indexed by the integer value of param.Bet, so it depends on eGachaBet's order
                // matching this array; paid gem never reaches it.
                string[] beticn = { string.Empty,"co_i_moneystone", "co_i_gatya_p", "ic_gc_ticket", string.Empty };
                m_ConfirmRemainIcon.spriteName = m_ConfirmCostIcon.spriteName = beticn[(int)param.Bet];
            }

            Show(0.0f);

            SoundManager.PlaySE("se009");

            // Both results are reset before the wait loop, so any exit other than OK or buy leaves
            // them false.
            m_OK = m_Buy = false;
            while(true)
            {
                yield return null;
                // The input branches match the display branches above: buy or cancel for a gem
                // shortage, close for other shortages, OK or cancel otherwise.
                if(remain < betnum)
                {
                    // @PaidGem
                    // 不足する場合は、[購入]か[キャンセル]
                    if((param.Bet == eGachaBet.Gem) || (param.Bet == eGachaBet.PaidGem))
                    {
                        if(m_BtnConfirmBuyPress == true)
                        {
                            m_Buy = true;
                            break;
                        }
                        else if(m_BtnConfirmCancelPress == true || BackButton == true)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if(m_BtnConfirmClosePress == true || BackButton == true)
                        {
                            break;
                        }
                    }                    
                }
                else
                {
                    // @PaidGem
                    // それ以外は、[OK]か[キャンセル]
                    if(m_BtnConfirmOKPress == true)
                    {
                        // Gem and paid gem confirmations play a different sound from other bets.
                        if((param.Bet == eGachaBet.Gem) || (param.Bet == eGachaBet.PaidGem))
                        {
                            SoundManager.PlaySE("se018");
                        }
                        else
                        {
                            SoundManager.PlaySE("se001");
                        }
                        m_OK = true;
                        break;
                    }
                    else if(m_BtnConfirmCancelPress == true || BackButton == true)
                    {
                        break;
                    }
                }
            }
            // On any exit other than OK the dialog hides itself with a cancel sound; after OK it
            // stays shown.
            if(m_OK == false)
            {
                Hide(0.0f);
                SoundManager.PlaySE("se003");
            }
            // Waits for any running show or hide to end before returning to the caller.
            while(IsPlaying == true)
            {
                yield return null;
            }
        }

        private string GetTicketName(eGachaTicket ticket)
        {
            Samurai.App.Common.cGachaTicketData gacha_del_item = GameManager.ParamManager.getGachaTicketData(ticket);
            return gacha_del_item.Name;
        }
        /// <summary>
        /// Returns 0 when the player holds no item for this ticket.
        /// </summary>
        private int GetTicketCount(eGachaTicket ticket)
        {
            Samurai.App.Common.cItem item = GameManager.ParamManager.Player.ItemList.find(ticket);
            if (item != null)
            {
                return item.Count;
            }
            return 0;
        }
    }
}
