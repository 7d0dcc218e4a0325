/*
 * A single quest-stage entry in a horizontally scrolling list, showing stage number, title, AP
 * cost, a NEW badge, a difficulty-coloured background and mission icons. Awake binds the widgets,
 * and Entry must then place the item in a grid and record the scroll view's transform, because
 * updateOffset reads that transform every shown frame. setQuest fills the stage number and title
 * and clears the field data; assigning FieldData afterwards runs Apply, which refreshes everything
 * that depends on the selected difficulty. Each frame, Update samples the button and resizes the
 * item depending on how close it is to the centre of the view.
 */
using Samurai.App.Common;
using Samurai.App.Field;
using Samurai.Network;
using Samurai.UI;
using System;
using UnityEngine;

namespace Samurai.App.Home
{
    // クエスト選択UI部品
    public class cPrefabControllerHomeUIQuestStageItem : aPrefabController
    {
        /// <summary>
        /// Quest shown by this entry; when setQuest receives null, the item is hidden instead.
        /// </summary>
        private cQuestInfomation m_Quest;
        /// <summary>
        /// Supplies the difficulty and quest data used by every update method; while it is null,
        /// those methods leave the display untouched.
        /// </summary>
        private cFieldData m_FieldData;
        /// <summary>
        /// Transform of the scroll view, set by Entry; adding its x to the item's own local x gives
        /// the item's position relative to the view centre.
        /// </summary>
        private Transform m_ViewParent;

        private cMbUIControlButton m_Button;
        private GameObject m_Offset;
        private GameObject m_Back;
        private GameObject m_New;
        private GameObject m_FadeNew;
        private UILabel m_StageNum;
        private UILabel m_LifeNum;
        private UILabel m_Title;
        private UIGrid m_Grid;
        private UISprite m_BackSprite;
        /// <summary>
        /// One sprite per mission slot, looked up in Awake as Mission0 to Mission2; updateMission
        /// skips any slot whose lookup gave null.
        /// </summary>
        private UISprite[] m_Mission = new UISprite[3];

        /// <summary>
        /// Overwritten every Update, so it is true only on frames where the button reports Release.
        /// </summary>
        private bool m_ButtonPress;
        /// <summary>
        /// True while the item sits outside the centre band; lets updateOffset play the centring
        /// sound once per return to the centre rather than every frame.
        /// </summary>
        private bool m_isSide = false;
        /// <summary>
        /// Gates Press, so a released button counts only while the entry is enabled.
        /// </summary>
        private bool m_Enabled = false;
        /// <summary>
        /// Last computed position; updateOffset only rescales and moves the inner object when this
        /// changes.
        /// </summary>
        private float m_X;

        /// <summary>
        /// Half-width of the centre band: positions from -55 to 55 count as centred.
        /// </summary>
        const int CenterWidth = 55;
        /// <summary>
        /// Sideways nudge applied to a shrunken side item, pushing it further from the centre.
        /// </summary>
        const int OffsetX = 10;
        /// <summary>
        /// Side items are drawn at 80% of full size.
        /// </summary>
        const float OffsetScale = 0.8f;

        /// <summary>
        /// Supplied by the owner; updateOffset calls it without a null check, so a callback must
        /// always be passed to the constructor.
        /// </summary>
        private System.Func<bool> m_IsInitScrollEndFunc = null;

        //-----------------------------------------------

        public cPrefabControllerHomeUIQuestStageItem(aSceneController parentScene, Func<bool> isInitScrollEnd)
        : base(parentScene)
        {
            m_IsInitScrollEndFunc = isInitScrollEnd;
        }

        public cQuestInfomation QuestInfo { get { return m_Quest; } }

        //-----------------------------------------------
        // Unityイベント

        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            m_Back = indexer.getGameObject("Back");
            m_Offset = indexer.getGameObject("Offset");
            m_StageNum = indexer.getGameObject("Stage/Num").GetComponent<UILabel>();
            m_LifeNum = indexer.getGameObject("Life/Num").GetComponent<UILabel>();
            m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
            m_Button = m_Back.GetComponent<cMbUIControlButton>();
            m_BackSprite = indexer.getComponent<UISprite>("BackSprite");
            m_New = indexer.getGameObject("New");
            m_FadeNew = indexer.getGameObject("FadeNew");
            m_Grid = indexer.getComponent<UIGrid>("MissionGrid");
            for (int i = 0; i < 3; ++i)
            {
                m_Mission[i] = indexer.getComponent<UISprite>("Mission" + i);
            }
            this.ShowInit();
        }

        //-----------------------------------------------

        public override void Start()
        {
            this.InitializeEnd();
        }

        //-----------------------------------------------

        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

            if (this.IsPlaying)
            {
                return;
            }

            // Only the Release state counts as a press; any other state clears the flag on this
            // frame.
            m_ButtonPress = m_Button.State == eBtnState.Release;

            if (this.IsShow)
            {
                // Runs only while shown, because it reads m_ViewParent, which Entry sets.
                this.updateOffset();
            }

        }

        //-----------------------------------------------
        // 自身に反映

        public void updateOffset()
        {
            Vector3 offset_pos = m_ViewParent.localPosition;

            // Example: the view at -300 and the item at 150 give -150, which is below -55, so the
            // item shrinks and shifts left. The view at -200 gives -50, inside the band, so the
            // item is full size.
            float next_x = offset_pos.x + this.Object.transform.localPosition.x;

            if (m_X != next_x)
            {
                m_X = next_x;

                // 中央
                if (next_x < -CenterWidth)
                {
                    // Left of the centre band: the item shrinks and moves 10 units further left.
                    m_isSide = true;
                    m_Offset.transform.localScale = new Vector3(OffsetScale, OffsetScale, 1f);
                    m_Offset.transform.localPosition = new Vector3(-OffsetX, 0, 0);
                }
                else if (next_x > CenterWidth)
                {
                    // Right of the band: the same shrink, shifted 10 units right.
                    m_isSide = true;
                    m_Offset.transform.localScale = new Vector3(OffsetScale, OffsetScale, 1f);
                    m_Offset.transform.localPosition = new Vector3(OffsetX, 0, 0);
                }
                else
                {
                    // The sound fires only on the transition from side to centre. It is skipped
                    // until the owner reports that its initial scroll has ended, but the flag is
                    // still cleared.
                    if (m_isSide)
                    {
                        if (m_IsInitScrollEndFunc())
                        {
                            SoundManager.PlaySE("se031");
                        }
                        m_isSide = false;
                    }
                    m_Offset.transform.localScale = Vector3.one;
                    m_Offset.transform.localPosition = Vector3.zero;
                }
            }
        }

        //-----------------------------------------------
        // リストへの登録をリクエストする

        public void Entry(UIScrollView view, UIGrid grid)
        {
            // Reset before AddChild so the item starts from a neutral position when the grid
            // places it.
            this.Object.transform.localPosition = Vector3.zero;
            grid.AddChild(this.Object.transform);
            // Dragging on the background area scrolls the view this item belongs to.
            m_Back.GetComponent<UIDragScrollView>().scrollView = view;
            m_ViewParent = view.gameObject.transform;
        }

        //-----------------------------------------------
        // 情報セット

        public void setQuest(cQuestInfomation Quest)
        {
            m_Quest = Quest;
            // Cleared so that field data from a previous quest is never applied to this one; the
            // caller assigns FieldData afterwards.
            m_FieldData = null;

            if (Quest == null)
            {
                this.Hide(0f);
            }
            else
            {
                m_StageNum.text = m_Quest.Stage.ToString();
                m_Title.text = m_Quest.Title;
                // Both NEW badges start hidden and are only turned on by updateNew once field data
                // is known.
                CSTransform.SetSafeActive(m_New, false);
                CSTransform.SetSafeActive(m_FadeNew, false);
                this.Show(0f);
            }
        }

        public cQuestInfomation Quest
        {
            get
            {
                return m_Quest;
            }
        }

        //-----------------------------------------------
        // フィールド情報

        public cFieldData FieldData
        {
            set
            {
                // Applies at once. Assigning null changes nothing on screen, because every update
                // step skips when the field data is null.
                m_FieldData = value;
                this.Apply();
            }
            get
            {
                return m_FieldData;
            }
        }

        //-----------------------------------------------
        // 情報反映

        public void Apply()
        {
            // The four steps are independent of each other; each reads only m_FieldData and
            // m_Quest.
            updateNew();
            updateLife();
            updateBack();
            updateMission();
        }

        //-----------------------------------------------
        // NEWの表記

        private void updateNew()
        {
            if (m_FieldData != null)
            {
                eQuestDifficulty stage = m_FieldData.Difficulty;
                bool show = this.checkNew(stage);
                CSTransform.SetSafeActive(m_New, show);
                CSTransform.SetSafeActive(m_FadeNew, show);
            }
        }

        //-----------------------------------------------
        // 必要APの表記

        public void updateLife()
        {
            if (m_FieldData != null)
            {
                // Reads m_Quest without a check, so setQuest with a non-null quest must come
                // before FieldData is assigned.
                int ap = m_Quest.getAP(m_FieldData.Difficulty);
                m_LifeNum.text = ap.ToString();
            }
        }

        //-----------------------------------------------
        // 背景色の表記

        private void updateBack()
        {
            if (m_FieldData != null)
            {
                string spr_name;
                // Any difficulty other than Normal, Hard or VeryHard falls to the default sprite.
                switch (m_FieldData.Difficulty)
                {
                case eQuestDifficulty.Normal:
                    spr_name = "wi_cn_iteminfo5";
                    break;
                case eQuestDifficulty.Hard:
                    spr_name = "wi_cn_iteminfo5_L2";
                    break;
                case eQuestDifficulty.VeryHard:
                    spr_name = "wi_cn_iteminfo5_L3";
                    break;
                default:
                    spr_name = "wi_cn_iteminfo5_L4";
                    break;
                }
                m_BackSprite.spriteName = spr_name;
            }
        }

        //-----------------------------------------------
        // ミッションの表記

        private void updateMission()
        {
            if (m_FieldData != null && m_Quest != null)
            {
                for (int msn_no = 0; msn_no < 3; msn_no++)
                {
                    UISprite sprite = m_Mission[msn_no];
                    if (sprite == null)
                    {
                        continue;
                    }

                    eQuestDifficulty diff = m_FieldData.Difficulty;
                    // Mission parameters are looked up by the difficulty's integer value and the
                    // slot index 0 to 2.
                    cQuestData.sMissionParam msn = m_FieldData.QuestData.getMissionParam((int)diff, msn_no);
                    // A slot with no mission term has its icon hidden.
                    if (msn.Term == eMissionTerm.None)
                    {
                        CSTransform.SetSafeActive(sprite.cachedGameObject, false);
                    }
                    else
                    {
                        cItem item = m_FieldData.QuestData.getMissionReward((int)diff, msn_no);

                        // The clear or unclear icon shows only when the mission has a real reward
                        // item (a category and a nonzero ID); otherwise the slot is hidden.
                        if (item != null && item.Category != eItemCategory.None && item.ID != 0)
                        {
                            bool clear = m_Quest.checkMissionClear(m_FieldData.Difficulty, msn_no);
                            sprite.spriteName = (clear ? "icon_mission_clear" : "icon_mission_unclear");

                            CSTransform.SetSafeActive(sprite.cachedGameObject, true);
                        }
                        else
                        {
                            CSTransform.SetSafeActive(sprite.cachedGameObject, false);
                        }
                    }
                }

                // While the grid is inactive, repositioning is deferred through repositionNow so
                // the grid lays out the visible icons once it becomes active.
                if (m_Grid.gameObject.activeInHierarchy)
                {
                    m_Grid.Reposition();
                }
                else
                {
                    m_Grid.repositionNow = true;
                }
            }
        }

        //-----------------------------------------------
        // 押された？

        public bool Press
        {
            get
            {
                return m_Enabled && m_ButtonPress;
            }
        }

        //-----------------------------------------------
        // ボタン無効フラグ

        public bool isEnabled
        {
            set
            {
                m_Enabled = value;

                // The button's input mode follows the flag, so a disabled entry also looks and
                // behaves as disabled.
                m_Button.Mode = value ? eBtnInputMode.Active : eBtnInputMode.Disable;
            }
            get
            {
                return m_Enabled;
            }
        }

        //-----------------------------------------------
        // 開放済みかどうか

        public bool checkPlayable(eQuestDifficulty d)
        {
            return m_Quest.checkPlayable(d);
        }

        //-----------------------------------------------
        // 連戦かつNEWのクエストなのかどうか

        public bool checkNew(eQuestDifficulty d)
        {
            // For a continuous quest that is not the last one, NEW means opened, playable and not
            // resumable. Otherwise it means opened, playable and not yet cleared at that
            // difficulty.
            if (m_Quest.Continuous && !m_Quest.isLast)
            {
                return m_Quest.isOpened && m_Quest.checkPlayable(d, true) && !m_Quest.checkResumable(d);
            }
            else
            {
                return m_Quest.isOpened && m_Quest.checkPlayable(d, true) && !m_Quest.checkQuestClear(d);
            }
        }
    }
}
