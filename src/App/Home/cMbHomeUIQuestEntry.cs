/*
 * Drives the quest entry party window: it keeps the chosen deck, friend and quest, and repaints
 * the party, skill, cost, limit and skip ticket displays from them. CreatePrefabs must finish
 * first to build the seven thumbnails that the other methods index into. SetDeck and SetQuestInfo
 * store state and call Refresh unless told not to, and Refresh passes that state to the private
 * setters in a fixed order. LoadAtlas and ReleaseAtlas load and free thumbnail assets as
 * coroutines. Each Update polls the buttons, swipe and thumbnails into Input and InputIndex, which
 * hold their value only until the next Update.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.UICommon;

namespace Samurai.App.Home
{
    public class cMbHomeUIQuestEntry : aMb
    {
        /// <summary>
        /// Local X positions for the limit grid and the mobile item parent. When the skip ticket
        /// button is hidden, both shift right by MoveSpace_X: the grid goes from -258 to -126 and
        /// the item parent from 306 to 438.
        /// </summary>
        private const float LimitGridDefaultPos = -258.0f;
        private const float MobileItemDefaultPos = 306.0f;
        private const float MoveSpace_X = 132.0f;

        /// <summary>
        /// Rewritten by checkInput on every frame, and None when nothing was pressed that frame.
        /// </summary>
        private eQuestEntryInput m_Input;
        public eQuestEntryInput Input { get { return m_Input; } }

        /// <summary>
        /// Thumbnail slot tied to the last input; it is only meaningful for PartyOrganizationOne
        /// and ShowSamuraiDetailPopup and is reset to 0 otherwise.
        /// </summary>
        private int m_InputIndex;
        public int InputIndex { get { return m_InputIndex; } }

        private cPrefabControllerCommonSamuraiThumb[] m_Thumb;
        public cPrefabControllerCommonSamuraiThumb[] Thumb { get { return m_Thumb; } }
        /// <summary>
        /// The friend uses the last slot, index 6, so a non-null m_Thumb needs at least seven
        /// entries or this getter throws.
        /// </summary>
        public cPrefabControllerCommonSamuraiThumb FriendThumb { get { return m_Thumb == null ? null : m_Thumb[FriendSamuraiIndex]; } }

        // ▽▽▽ パーティ ウィンドウ（カン板） ▽▽▽
        // ★★★ パーティ 情報 ★★★

        [HeaderAttribute("◇◇◇◇◇パーティウィンドウ◇◇◇◇◇")]
        [SerializeField] private GameObject[] m_ThumbParent;
        [SerializeField] private cMbUIControlButton m_PartyPrevButton;
        [SerializeField] private cMbUIControlButton m_PartyNextButton;
        [SerializeField] private cMbUIControlSwipe  m_PartySwipe;
        [SerializeField] private UISprite m_PartyNum;        
        [SerializeField] private UILabel m_TotalPower;
        [SerializeField] private UILabel m_TotalLuck;
        [SerializeField] private UISprite m_LeaderBadge;
        [SerializeField] private UISprite m_FriendBadge;
        [SerializeField] private cMbUIControlButton m_PartyOrganizationButton;
        [SerializeField] private cMbUIControlButton m_PartyDetailButton;
        [SerializeField] private cMbUIControlButton m_FriendSelectButton;

        // ★★★ リーダースキル ★★★
        [HeaderAttribute("◇◇◇◇◇パーティウィンドウ：リーダースキル◇◇◇◇◇")]
        [SerializeField] private UILabel m_LeaderSkillName;
        [SerializeField] private UILabel m_LeaderSkillFlavor;
        [SerializeField] private UILabel m_FriendSkillName;
        [SerializeField] private UILabel m_FriendSkillFlavor;
        [SerializeField] private GameObject m_FriendSkillSeal;

        [SerializeField] private cMbUICommonPageDot m_PageDot;

        // ★★★ クエスト情報 ★★★
        [HeaderAttribute("◇◇◇◇◇パーティウィンドウ：出撃条件◇◇◇◇◇")]
        [SerializeField] private GameObject m_Term;
        [SerializeField] private UILabel m_TermText;
        [SerializeField] private GameObject m_TermWarning;

        // ★★★ 出撃ボタン ★★★
        [HeaderAttribute("◇◇◇◇◇出撃、スキップチケット周り◇◇◇◇◇")]
        [SerializeField] private GameObject m_EntryObj;
        [SerializeField] private UILabel m_EntryCost;
        [SerializeField] private cMbUIControlButton m_EntryButton;
        [SerializeField] private GameObject m_WaveEntryObj;
        [SerializeField] private UILabel m_WaveEntryCost;
        [SerializeField] private cMbUIControlButton m_WaveEntryButton;
        [SerializeField] private GameObject m_SkipTicketRoot;
        [SerializeField] private cMbUIControlButton m_SkipTicketButton;
        [SerializeField] private GameObject m_SkipTicketButtonFilter;
        [SerializeField] private UILabel m_SkipTicketCount;

        // ★★★ 出撃回数 ★★★
        [HeaderAttribute("◇◇◇◇◇出撃回数、コンティニュー不可表示◇◇◇◇◇")]
        [SerializeField] private UIGrid m_LimitGrid;
        [SerializeField] private GameObject m_NoContinueObj;
        [SerializeField] private GameObject m_EntryLimitObj;
        [SerializeField] private UILabel m_EntryLimitCount;

        // ★★★ クエスト詳細ボタン ★★★
        [HeaderAttribute("◇◇◇◇◇その他◇◇◇◇◇")]
        [SerializeField] private GameObject m_QuestDetailObj;    // 詳細情報ボタンの親
        [SerializeField] private cMbUIControlButton m_QuestDetailButton;
        [SerializeField] private GameObject m_MobileItemParent;    // スマホのみ　アイテムが遊ぶので座標移動
        [SerializeField] private cMbUIControlButton m_CloseButton;

        [SerializeField] private GameObject m_KunoichiSeal;

        [SerializeField] private GameObject[] m_BonusUnitSprites;

        private cDeck m_Deck;
        private int m_DeckIndex;
        private cFriend m_Friend;
        private cQuestInfomation m_QuestInfo;
        private eQuestDifficulty m_Difficulty;
        private int[] m_BonusUnits;
        /// <summary>
        /// Gates the friend skill text, the blank friend thumbnail, the friend select button state
        /// and both FriendSelect inputs.
        /// </summary>
        private bool m_FriendSelectable;
        /// <summary>
        /// Filled at the end of each Refresh from the current quest, and null when there is no
        /// quest.
        /// </summary>
        private uint[] m_ApCampaignIDList;

        /// <summary>
        /// Write-only; set it before Refresh or LoadAtlas, because both read it.
        /// </summary>
        public bool FriendSelectable
        {
            set { m_FriendSelectable = value; }
        }

        public uint[] ApCampaignID
        {
            get { return m_ApCampaignIDList; }
        }

        /// <summary>
        /// Number of parties, used as the page count for the page dots.
        /// </summary>
        public int DeckMax
        {
            get { return cGameManager.GetInstance().ParamManager.DeckMax; }
        }

        #region Prefab生成

        private cGameParamManager ParamManager
        {
            get { return cGameManager.GetInstance().ParamManager; }
        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// プレファブの生成
        /// </summary>
        //--------------------------------------------------------------------------
        public IEnumerator CreatePrefabs(aPrefabController parent, eLayer layer)
        {
            // Without thumbnail parents in the inspector, no thumbnails are built and m_Thumb
            // stays null; the other thumbnail methods then return early, except LoadAtlas.
            if (m_ThumbParent != null)
            {
                var length = m_ThumbParent.Length;
                m_Thumb = new cPrefabControllerCommonSamuraiThumb[length];
                // createArray fills m_Thumb, and yielding on it makes the loop below wait until
                // every entry exists.
                yield return cPrefabControllerCommonSamuraiThumb.createArray(parent.ParentScene, m_Thumb, layer, 1f, true);
                for (var i = 0; i < length; i++)
                {
                    var thumb = m_Thumb[i];
                    // Every thumbnail starts with input off and is moved under the slot with the
                    // same index; only the friend thumbnail is switched back on after the loop.
                    thumb.setButtonMode(eBtnInputMode.NoInput);
                    CSTransform.SetParentAndResetTransform(thumb.Object, m_ThumbParent[i], true);
                    parent.AddChildPrefabController(thumb);
                }

                FriendThumb.setButtonMode(eBtnInputMode.Enable);
            }
        }

        /// <summary>
        /// Switches each filled thumbnail between the intimacy view for the given kunoichi and its
        /// normal view; calling setSamurai again with its own samurai is what restores the normal
        /// view.
        /// </summary>
        public void SetSamuraiIntimacy(cKunoichi kuno, bool dispIntimacy)
        {
            if (m_Thumb == null) return;

            foreach (var thumb in m_Thumb)
            {
                if (thumb == null || thumb.Samurai == null) continue;

                if (dispIntimacy)
                {
                    thumb.setIntimacy(kuno);
                }
                else
                {
                    thumb.setSamurai(thumb.Samurai);
                }
            }
        }

        #endregion

        #region パーティ編成
        /// <summary>
        /// Passing apply false lets a caller also set quest info and then refresh once. bonusUnits
        /// are member IDs that setPointQuestBonusUnits marks.
        /// </summary>
        public void SetDeck(cDeck deck, int index, cFriend friend, bool apply= true, int[] bonusUnits= null)
        {
            m_Deck = deck;
            m_DeckIndex = index;
            m_Friend = friend;
            m_BonusUnits = bonusUnits;
            if(apply) Refresh();
        }
        #endregion

        #region クエスト情報
        /// <summary>
        /// Also shows the quest detail button whenever quest info is set, even when info is null.
        /// </summary>
        public void SetQuestInfo(cQuestInfomation info, eQuestDifficulty difficulty, bool apply = true)
        {
            m_QuestInfo = info;
            m_Difficulty = difficulty;

            if (m_QuestDetailObj != null)
            {
                CSTransform.SetSafeActive(m_QuestDetailObj, true);
            }
            if (apply) Refresh();
        }
        #endregion



        // refresh
        public void Refresh()
        {
            // Nothing is drawn until a deck is set, because the setters below read the deck
            // without null checks. The quest may be null, and each quest setter hides or skips its
            // part in that case.
            if (m_Deck == null)
                return;

            var info = m_QuestInfo;
            setEntryLimit(info);
            setSkipTicketInfo(info);

            // 出撃条件表示
            setTermInfo(info);
            // Reads m_Deck, m_Friend and m_FriendSelectable directly rather than taking
            // parameters.
            setLeaderSkill();
            setCombat(m_Deck, m_Friend);
            setTotalLuck(m_Deck);
            setPartyNum(m_DeckIndex);

            // くノ一
            setKunoichiSeal(info);

            // AP
            setApCost(info);

            setPointQuestBonusUnits();

            refreshThumbInfo();

            // Stored after drawing so that CheckEndApCampaign always tests the campaigns of the
            // quest that was last shown.
            m_ApCampaignIDList = (info == null ? null : info.getEffectiveApCampaignID());
        }

        /// <summary>
        /// Returns false when no campaign IDs were captured; otherwise the management data decides.
        /// </summary>
        public bool CheckEndApCampaign()
        {
            return (m_ApCampaignIDList != null && ParamManager.ManagementData.checkEndCampaign(m_ApCampaignIDList));
        }

        private void checkTerm()
        {
        }

        #region Thumb周り
        public int DeckSamuraiMax
        {
            // Six deck slots, 0 to 5, plus the friend slot 6. setCombat also uses a literal 7 for
            // the same count.
            get { return 7; }
        }

        public int FriendSamuraiIndex
        {
            get { return DeckSamuraiMax - 1; }
        }

        public IEnumerator LoadAtlas(bool friendNoChange = false)
        {
            cDeck deck = m_Deck;

            var corList = new ArrayList();
            // With friendNoChange the loop covers only slots 0 to 5, so the friend thumbnail keeps
            // its current samurai and atlas; for example, after only the deck changed, the friend
            // is not reloaded.
            var count = friendNoChange ? DeckSamuraiMax - 1 : DeckSamuraiMax;
            for (var i = 0; i < count; i++)
            {
                cSamurai sam;
                if (i == this.FriendSamuraiIndex)
                {
                    if (friendNoChange) continue;

                    if (m_Friend != null)
                    {
						sam = m_Friend.Samurai;
						// Copies the friend's guest flag onto its samurai before the thumbnail is
						// given that samurai.
						m_Friend.Samurai.Guest = m_Friend.Guest;
                    }
                    else
                    {
                        sam = null;
                    }
                }
                else
                {
                    sam = deck.getSamurai(i);
                }

                if (sam != null)
                {
                    m_Thumb[i].setSamurai(sam);
                    m_Thumb[i].setButtonMode(eBtnInputMode.Enable);
                    // Atlas loads are pooled and run together; the while loop below waits until
                    // all of them finish before the friend button state is set.
                    cCoroutine.Pool(m_Thumb[i].loadAtlas(), corList);
                    m_Thumb[i].Show();
                }
                else
                {
                    if (i == this.FriendSamuraiIndex)
                    {
                        m_Thumb[i].setButtonMode(eBtnInputMode.NoInput);
                        // An empty friend slot takes no input and shows as blank only when friend
                        // selection is not allowed.
                        m_Thumb[i].setBlank(m_FriendSelectable == false);
                    }
                    else
                    {
                        // An empty deck slot stays tappable, so a tap on it reports
                        // PartyOrganizationOne for that index.
                        m_Thumb[i].setSamurai(null);
                        m_Thumb[i].setButtonMode(eBtnInputMode.Enable);
                        m_Thumb[i].setBlank(false);
                    }

                    m_Thumb[i].Show();
                }
            }

            while (cCoroutine.Run(corList)) yield return null;

            if (m_FriendSelectButton != null && FriendThumb != null)
            {
                // True when selection is off or a friend is already chosen, and in that case the
                // select button is disabled.
                var enable = m_FriendSelectable == false || FriendThumb.Samurai != null;
                m_FriendSelectButton.Mode = (enable ? eBtnInputMode.Disable : eBtnInputMode.Enable);
            }
        }

        /// <summary>
        /// Frees thumbnail atlases in parallel. With friendNoChange the friend atlas stays loaded,
        /// matching LoadAtlas with the same flag.
        /// </summary>
        public IEnumerator ReleaseAtlas(bool friendNoChange = false)
        {
            if (m_Thumb != null)
            {
                var coroutineList = new ArrayList();

                foreach (var thumb in m_Thumb)
                {
                    if (thumb == null) continue;
                    if (thumb == this.FriendThumb && friendNoChange == true) continue;

                    cCoroutine.Pool(thumb.releaseAtlas(), coroutineList);
                }

                while (cCoroutine.Run(coroutineList)) yield return null;
            }
        }
        #endregion

        /// <summary>
        /// Shows either the wave entry button set or the normal one, never both.
        /// </summary>
        public void SetWaveMode(bool isWave)
        {
            CSTransform.SetSafeActive(m_EntryObj, !isWave);
            CSTransform.SetSafeActive(m_WaveEntryObj, isWave);
        }

        // ノータッチ時でもリフレッシュできるように
        private void refreshThumbInfo()
        {
            // Reloads only filled thumbnails, so their displayed values can update without a tap.
            if (m_Thumb == null)
            {
                return;
            }

            foreach (var thumb in m_Thumb)
            {
                if (thumb != null && thumb.Samurai != null)
                {
                    thumb.reload();
                }
            }
        }

        #region 共通表示項目
        private void setCombat(cDeck deck, cFriend friend)
        {
            var player = ParamManager.Player;
            // Kunoichi grades and ForceInQuestParam are set on every deck member only while
            // TotalPower is summed, then cleared, so neither change outlives this call. Empty
            // slots are skipped.
            deck.attachKunoichiGrade();

            Enumerable.Range(0, 7).Select(i => deck.getSamurai(i)).Where(v => v!=null).ForEach(x=>x.ForceInQuestParam=true);

            var totalPower = Enumerable.Range(0, 7).Select(i => deck.getSamurai(i)).Where(v => v != null).Sum(v => v.TotalPower);//現在時点での戦力を強制計算

            Enumerable.Range(0, 7).Select(i => deck.getSamurai(i)).Where(v => v != null).ForEach(x => x.ForceInQuestParam = false);

            deck.detachKunoichiGrade();

            if (friend != null)
            {
                // The friend is given the player's kunoichi and the same flag just for its own
                // TotalPower read, then both are removed again.
                friend.Samurai.setKunoichi(player.Kunoichi);
                friend.Samurai.ForceInQuestParam = true;
                totalPower += friend.Samurai.TotalPower;
                friend.Samurai.ForceInQuestParam = false;
                friend.Samurai.setKunoichi(null);
            }
            // m_TotalPower has no null check, so it must be assigned in the inspector.
            m_TotalPower.text = totalPower.ToString();
        }

        private void setTotalLuck(cDeck deck)
        {
            if (m_TotalLuck != null)
            {
                m_TotalLuck.text = deck.TotalLuck.ToString();
            }
        }

        private void setLeaderSkill()
        {
            cGameParamManager paramManager = this.ParamManager;

            // リーダースキル
            var leader = m_Deck.getLeaderSamurai();
            // If the leader has a skill ID but no skill data is found, both labels keep their
            // previous text.
            if (leader != null && leader.getLeaderSkill() != eLeaderSkill.NOT_HAVE)
            {
                cLeaderSkillData skillData = paramManager.getLeaderSkillData(leader.getLeaderSkill());
                if (skillData != null)
                {
                    m_LeaderSkillName.text = string.Format(Text.Get("CommonSamuraiLeaderSkillFormat"), skillData.Name);
                    m_LeaderSkillFlavor.text = skillData.Flavor;
                }
            }
            else
            {
                m_LeaderSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
                m_LeaderSkillFlavor.text = string.Empty;
            }

            // フレンドスキル
            if (m_FriendSelectable)
            {
                // No friend chosen yet: the text tells the player to select one.
                if (m_Friend == null)
                {
                    m_FriendSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNoSelect");
                    m_FriendSkillFlavor.text = string.Empty;
                }
                else
                {
                    eLeaderSkill id = m_Friend.Samurai.getLeaderSkill();
                    if (id != eLeaderSkill.NOT_HAVE)
                    {
                        cLeaderSkillData skill = paramManager.getLeaderSkillData(id);
                        if (skill != null)
                        {
                            m_FriendSkillName.text = string.Format(Text.Get("QuestEntryFriendSkillFormat"), skill.Name);
                            m_FriendSkillFlavor.text = skill.Flavor;
                        }
                    }
                    else
                    {
                        m_FriendSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
                        m_FriendSkillFlavor.text = string.Empty;
                    }
                }

                // The seal shows only for a guest friend, and the badge reads guest when there is
                // no friend at all.
                bool isSealVisible = (this.m_Friend != null && this.m_Friend.Guest);
                CSTransform.SetSafeActive(m_FriendSkillSeal, isSealVisible);

                if (m_Friend == null || m_Friend.Guest)
                {
                    m_FriendBadge.spriteName = "ic_guest";
                }
                else
                {
                    m_FriendBadge.spriteName = "ic_friend";
                }
            }
            else
            {
                // When friend selection is off, the friend skill reads as none, the seal is hidden
                // and the badge is left as it was.
                m_FriendSkillName.text = Text.Get("CommonSamuraiLeaderSkillFormatNone");
                m_FriendSkillFlavor.text = string.Empty;
                CSTransform.SetSafeActive(m_FriendSkillSeal, false);
            }
        }

        /// <summary>
        /// Writes the same AP cost for the current difficulty to both the wave and the normal entry
        /// labels; with a null quest, both keep their old text.
        /// </summary>
        public void setApCost(cQuestInfomation info)
        {
            if (info == null) return;

            if (m_WaveEntryCost != null)
            {
                m_WaveEntryCost.text = info.getAP(m_Difficulty).ToString();
            }

            if (m_EntryCost != null)
            {
                m_EntryCost.text = info.getAP(m_Difficulty).ToString();
            }
        }

        private void setEntryLimit(cQuestInfomation info)
        {
            if (m_EntryLimitObj != null && m_EntryLimitCount != null)
            {
                // The counter shows only when the difficulty has a positive limit. It is blue
                // while the count is below the limit and red once it reaches it: 2 of 3 is blue, 3
                // of 3 is red.
                if (info != null && info.getEntryLimit(m_Difficulty) > 0)
                {
                    m_EntryLimitCount.text = string.Format(Text.Get("QuestPlayCount"), info.getEntryCount(m_Difficulty), info.getEntryLimit(m_Difficulty));
                    m_EntryLimitCount.color = info.getEntryCount(m_Difficulty) < info.getEntryLimit(m_Difficulty) ? new Color(0.0f, 0.05f, 1.0f) : Color.red;
                    CSTransform.SetSafeActive(m_EntryLimitObj, true);
                }
                else
                {
                    CSTransform.SetSafeActive(m_EntryLimitObj, false);
                }
            }

            // コンティニュー不可設定
            if (m_NoContinueObj != null)
            {
                // With no quest the no-continue marker is hidden; otherwise it follows the quest's
                // TermNoContinue flag.
                if (info != null)
                {
                    CSTransform.SetSafeActive(m_NoContinueObj, info.TermNoContinue);
                }
                else
                {
                    CSTransform.SetSafeActive(m_NoContinueObj, false);
                }
            }

            if( m_LimitGrid != null)
            {
                // An active grid is laid out at once; an inactive one is flagged so that NGUI lays
                // it out on its next update.
                if (m_LimitGrid.gameObject.activeSelf)
                {
                    m_LimitGrid.Reposition();
                }
                else
                {
                    // NGUIの処理で計算が間違っている場合あり。Awakeの関係でnowにしないと使えている環境と使えない環境がある（Awakeなどの時あたり反映されていない）
                    m_LimitGrid.repositionNow = true;
                }
            }
            
        }

        /// <summary>
        /// Has no null checks, so both the limit grid and the mobile item parent must be assigned.
        /// Its only caller is setSkipTicketInfo, after that method's own field checks.
        /// </summary>
        private void MoveLimitAndMobileItem(bool is_btn_hide)
        {
            if (is_btn_hide)
            {
                // ボタンの有無でずらす
                CSTransform.SetLocalX(m_LimitGrid.gameObject.transform, LimitGridDefaultPos + MoveSpace_X);

                CSTransform.SetLocalX(m_MobileItemParent.transform, MobileItemDefaultPos + MoveSpace_X);
            }
            else
            {
                // 元に戻す
                CSTransform.SetLocalX(m_LimitGrid.gameObject.transform, LimitGridDefaultPos);
                CSTransform.SetLocalX(m_MobileItemParent.transform, MobileItemDefaultPos);
            }
        }

        private void setSkipTicketInfo(cQuestInfomation info)
        {
            // If any of the four skip ticket references is missing, nothing is changed here, and
            // the limit grid and item parent are not moved either.
            if (m_SkipTicketRoot == null || m_SkipTicketButton == null || m_SkipTicketButtonFilter == null || m_SkipTicketCount == null) return;

            // With no quest the root is hidden and the method returns before
            // MoveLimitAndMobileItem, so earlier positions stay as they were.
            if (info == null)
            {
                CSTransform.SetSafeActive(m_SkipTicketRoot, false);
                return;
            }

            CSTransform.SetSafeActive(m_SkipTicketRoot, true);
            var isClear = info.checkQuestClear(m_Difficulty);
            // A quest with zero wave enemies on this difficulty has no skip ticket button.
            var isNotWave = info.getWaveEnemyCount(m_Difficulty) == 0;

            // SkipTicketIDが0なら非表示
            bool is_btn_hide = false;
            // Hiding the button moves the limit grid and item parent right by MoveSpace_X to fill
            // the gap.
            if (info.SkipTicket == 0 || isNotWave)
            {
                CSTransform.SetSafeActive(m_SkipTicketRoot, false);
                is_btn_hide = true;
            }
            else
            {
                // 実際の所持数を持ってくる
                m_SkipTicketButton.Mode = eBtnInputMode.Enable;
                m_SkipTicketButtonFilter.SetActive(false);
                cItem info_skip_ticket = null;
                cPlayer loc_player = cGameManager.GetInstance().ParamManager.Player;
                // Linear search of the player's skip ticket items; the first item whose ticket ID
                // matches the quest's is used.
                List<cItem> list = loc_player.ItemList.getCategoryList(eItemCategory.SkipTicket);
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].SkipTicket.ID == info.SkipTicket)
                    {
                        info_skip_ticket = list[i];
                        break;
                    }
                }
                // Not owned: the button is disabled and a count of 0 is shown in the red format.
                if (info_skip_ticket == null)
                {
                    // チケットを所有していない
                    m_SkipTicketButton.Mode = eBtnInputMode.Disable;
                    m_SkipTicketCount.text = string.Format(Text.Get("HomeQuestSkipConfirmDlgNumFormat_Red"), 0);
                }
                else
                {
                    // Owned: the real count is shown, but the button works only once the quest is
                    // cleared on this difficulty.
                    m_SkipTicketButton.Mode = (isClear == false) ? eBtnInputMode.Disable : eBtnInputMode.Enable;
                    m_SkipTicketCount.text = info_skip_ticket.Count.ToString();
                }
            }

            MoveLimitAndMobileItem(is_btn_hide);

        }

        //--------------------------------------------------------------------------
        /// <summary>
        /// くノ一の字表示、非表示
        /// </summary>
        //--------------------------------------------------------------------------
        private void setKunoichiSeal(cQuestInfomation info)
        {
            if (m_KunoichiSeal == null)
            {
                return;
            }

            if (info != null)
            {
                cGameParamManager param = this.ParamManager;
                cQuestTable table = param.QuestTable;
                // The seal is visible when checkKunoichiEntry returns false for the player's
                // kunoichi and this quest.
                bool isEnable = !table.checkKunoichiEntry(param.Player.Kunoichi.ID, info.ID);
                CSTransform.SetSafeActive(m_KunoichiSeal, isEnable);
            }
            else
            {
                CSTransform.SetSafeActive(m_KunoichiSeal, false);
            }
        }

        private void setTermInfo(cQuestInfomation info)
        {
            if (m_TermText != null && m_Term != null)
            {
                if (info != null)
                {
                    m_TermText.text = info.getEntryText();
                    // The condition box hides when the quest's entry text is empty.
                    CSTransform.SetSafeActive(m_Term, m_TermText.text != string.Empty);
                }
                else
                {
                    CSTransform.SetSafeActive(m_Term, false);
                }
            }

            // 出撃警告表示
            if (m_TermWarning != null)
            {
                if (info != null)
                {
                    // The warning follows the quest's EntryDisabled flag and is hidden when there
                    // is no quest.
                    CSTransform.SetSafeActive(m_TermWarning, info.EntryDisabled);
                }
                else
                {
                    CSTransform.SetSafeActive(m_TermWarning, false);
                }
            }
        }

        private void setPartyNum(int index)
        {
            if (m_PageDot != null)
            {
                m_PageDot.SetPage(index, DeckMax);
            }

            if (m_PartyNum != null)
            {
                // Sprite names are 1-based: party index 0 gives no_t_p1. MakePixelPerfect then
                // sizes the sprite to its image.
                m_PartyNum.spriteName = string.Format("no_t_p{0}", index + 1);
                m_PartyNum.MakePixelPerfect();
            }
        }

        private void setPointQuestBonusUnits()
        {
            // All markers are hidden first, so a refresh without bonus units clears markers left
            // by an earlier one.
            m_BonusUnitSprites.ForEach(x => CSTransform.SetSafeActive(x, false));

            if (m_BonusUnits == null || m_BonusUnits.Length <= 0) return;

            for (var i = 0; i < cDeck.SamuraiMax; i++)
            {
                // Empty deck members leave their marker hidden.
                var sam = m_Deck.getMember(i);                
                if (sam == null) continue;

                // A marker is lit when the member's ID appears in m_BonusUnits. This needs at
                // least cDeck.SamuraiMax entries in m_BonusUnitSprites.
                CSTransform.SetSafeActive(m_BonusUnitSprites[i], m_BonusUnits.Any(x => x == (int)sam.ID));
            }
        }
        #endregion

        #region UI操作系
        /// <summary>
        /// Polls input once per frame; other code reads the result through Input and InputIndex.
        /// </summary>
        void Update()
        {
            checkInput();
        }

        private void checkInput()
        {
            // Reset every frame, so an input is reported only in the frame it happens.
            m_Input = eQuestEntryInput.None;
            m_InputIndex = 0;

            // The branches form a priority order and only the first match is kept; thumbnails are
            // examined only when no button or swipe matched.
            if(checkTap(m_EntryButton))
            {
            	m_Input = eQuestEntryInput.Entry;
            }
            else if(checkTap(m_QuestDetailButton))
            {
            	m_Input = eQuestEntryInput.QuestDetail;
            }
            else if(checkTap(m_PartyDetailButton))
            {
            	m_Input = eQuestEntryInput.PartyDetail;
            }
            else if(checkTap(m_WaveEntryButton))
            {
            	m_Input = eQuestEntryInput.WaveEntry;
            }
            else if(checkTap(m_PartyNextButton) ||
                checkSwipe(m_PartySwipe, eSwipeDirection.Left))
            {
            	m_Input = eQuestEntryInput.NextParty;
            }
            else if(checkTap(m_PartyPrevButton) ||
                checkSwipe(m_PartySwipe, eSwipeDirection.Right))
            {
            	m_Input = eQuestEntryInput.PrevParty;
            }
            else if(checkTap(m_SkipTicketButton))
            {
            	m_Input = eQuestEntryInput.SkipTicket;
            }
            else if(checkTap(m_PartyOrganizationButton))
            {
            	m_Input = eQuestEntryInput.PartyOrganization;
            }
            else if (checkTap(m_FriendSelectButton) && m_FriendSelectable)
            {
            	m_Input = eQuestEntryInput.FriendSelect;
            }
            else if (checkTap(m_CloseButton))
            {
            	m_Input = eQuestEntryInput.Close;
            }
            else if(m_Thumb != null)
            {
            	for(int i=0; i<m_Thumb.Length; i++)
            	{
            		// Each thumbnail entry is read without a null check.
            		bool tap = m_Thumb[i].Press;
            		bool hold = m_Thumb[i].Hold;

            		if(tap == false && hold == false)continue;

            		// A tap on the friend slot is FriendSelect only when selection is allowed;
            		// otherwise, like any slot, a tap gives PartyOrganizationOne with that index.
            		// A hold opens the detail popup only for a filled slot, and the first pressed
            		// slot wins.
            		bool isFriendSamurai = (i == (DeckSamuraiMax-1));
	                if (isFriendSamurai && m_FriendSelectable)
	                {
	                	if(tap)
	                	{
	                		m_Input = eQuestEntryInput.FriendSelect;
	                		break;
	                	}
	                }
	                if(tap)
		            {
		                m_Input = eQuestEntryInput.PartyOrganizationOne;
		                m_InputIndex = i;
		                break;
		            }
		            else if(m_Thumb[i].Samurai != null)
		            {
		            	if(hold)
		            	{
			                m_Input = eQuestEntryInput.ShowSamuraiDetailPopup;
			                m_InputIndex = i;
			                break;
			            }
		            }
            	}
            }
        }

        /// <summary>
        /// Null buttons and swipes count as not pressed, so unassigned inspector fields are simply
        /// ignored.
        /// </summary>
        private bool checkTap(cMbUIControlButton button)
        {
            return button != null && button.SafeCheckTap();
        }
        private bool checkSwipe(cMbUIControlSwipe swipe, eSwipeDirection direction)
        {
            return swipe != null && swipe.IsSwipe(direction);
        }
        #endregion
    }
}
