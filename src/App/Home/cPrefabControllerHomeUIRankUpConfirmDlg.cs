/*
 * A confirmation dialog for raising a samurai's parts level by spending up to three material
 * stacks. Create resets the quest choice and builds three item thumbnails. It then instantiates
 * the prefab, parents the thumbnails under the ThumbRoot slots and runs SetUp, which works out how
 * many of each material will be consumed, fills the labels and thumbnail modes, and loads their
 * atlases. Execute shows the dialog and loops once per frame. Yes either accepts directly or goes
 * through a reconfirmation dialog, and Cancel or Back declines. A thumbnail tap recorded by Update
 * opens a quest list for that item and ends the dialog if a quest is chosen. Afterwards the dialog
 * hides and releases the atlases, and callers read Yes, QuestID, QuestStageID and Difficulty.
 */
using Samurai.App.Common;
using System.Collections;
using Samurai.UI;
using Samurai.Network;
using System.Collections.Generic;
using UnityEngine;

namespace Samurai.App.Home
{
    /*
	 * cPrefabControllerHomeUIRankUpConfirmDlg 承諾, 辞退ダイアログ
	 */
    public class cPrefabControllerHomeUIRankUpConfirmDlg : aPrefabController
    {
        /// <summary>
        /// Number of material slots; sizes the thumbnail, root and label arrays.
        /// </summary>
        private const int ItemMax = 3;

        cPrefabControllerCommonItemThumb[] m_ItemThumb;
        private GameObject[] m_ThumbRoot = new GameObject[ItemMax]; 

        private cMbUIControlButton m_YesButton;
        private cMbUIControlButton m_CancelButton;

        private UILabel m_Rank_Before;
        private UILabel m_Rank_After;

        private UILabel[] m_Value = new UILabel[ItemMax];
        private UILabel[] m_MaxValue = new UILabel[ItemMax];

        /// <summary>
        /// True when the second material has a nonzero count; it limits whether that thumbnail is
        /// shown as in use.
        /// </summary>
        private bool m_Enable_item2;
        private bool m_Enable_item3;

        private UILabel m_NeedSoulCount;
        private UILabel m_SoulCount;

        /// <summary>
        /// Item whose thumbnail was tapped, set by Update; Execute opens the quest list for it and
        /// then clears it.
        /// </summary>
        private cItem m_SelectItem = null;
        /// <summary>
        /// Set by SetUp when the first material alone covers the requirement; in that case Yes
        /// skips the reconfirmation dialog.
        /// </summary>
        private bool m_IsConfirmSkip = false;

        private bool PressYes { get { return m_YesButton.State == eBtnState.Release; } }
        public bool Yes { get; private set; }

        /// <summary>
        /// Zero means no quest was chosen from the quest list.
        /// </summary>
        public int QuestID { get; private set; }

        public int QuestStageID { get; private set; }

        public eQuestDifficulty Difficulty { get; private set; }

        private GameObject m_Shortage = null;

        /// <summary>
        /// Parallel to m_FragUseCount: both hold only the materials that will be consumed, in slot
        /// order, for the reconfirmation dialog.
        /// </summary>
        private List<cItem> m_FragList = new List<cItem>();
        private List<int> m_FragUseCount = new List<int>();

        /// <summary>
        /// The device back button counts as Cancel as well.
        /// </summary>
        private bool PressCancel { get { return m_CancelButton.State == eBtnState.Release || BackButton; } }

        //--------------------------------------------------------------
        //コンストラクタ
        public cPrefabControllerHomeUIRankUpConfirmDlg(aSceneController parentScene) : 
            base(parentScene)
        {
        }

        public IEnumerator Create(int remain, cItem item1, cItem item2, cItem item3, cSamurai samurai)
        {
            // Reset so that a fresh dialog reports no quest choice unless one is made.
            this.QuestID = 0;
            this.QuestStageID = 0;
            this.Difficulty = eQuestDifficulty.Normal;

            //  モデルを三つ使うよ
            m_ItemThumb = new cPrefabControllerCommonItemThumb[ItemMax];

            yield return cPrefabControllerCommonItemThumb.createArray(this.ParentScene, m_ItemThumb, eLayer.UI_Over, 0.8f, 0);

            cResourceManager rm = ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIRankUpConfirmDlg");
            while (ab.IsLoading)
            {
                yield return null;
            }

            // Instantiating the prefab runs Awake, which fills m_ThumbRoot, so the thumbnails are
            // parented only after this point.
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI_Over);
            ab.Unload(false);

            //  親子関係作る
            for (int i = 0; i < ItemMax; i++)
            {
                m_ItemThumb[i].setRootObject(m_ThumbRoot[i], false, true);
                m_ItemThumb[i].Object.transform.localPosition = Vector3.zero;
                this.AddChildPrefabController(m_ItemThumb[i]);
                
            }

            // SetUp runs last because it needs both the labels bound in Awake and the parented
            // thumbnails.
            yield return SetUp(remain, item1, item2, item3, samurai);
           
        }

        public IEnumerator Execute()
        {
            Show();
            // Waits for the show animation before the sound plays and input is read.
            while (this.IsPlaying)
            {
                yield return null;
            }

            SoundManager.PlaySE("se009");
            
            while (true)
            {
                if(PressYes)
                {
                    if(this.m_IsConfirmSkip)
                    {
                        this.Yes = true;
                    }
                    else
                    {
                        //  再確認開始
                        yield return ExecReConfirmDlg();
                    }

                    // If the reconfirmation is declined, Yes is false and the loop continues with
                    // this dialog still open.
                    if(this.Yes)
                    {
                        break;
                    }
                }
                else
                {
                    if (this.PressCancel )
                    {
                        this.Yes = false;
                        break;
                    }

                    if (m_SelectItem != null)
                    {
                        // Opens a quest list for the tapped material and copies back the quest,
                        // stage and difficulty the player picked there.
                        cPrefabControllerHomeUIPartsQuestListDialog dialog = new cPrefabControllerHomeUIPartsQuestListDialog(ParentScene);
                        yield return dialog.Create(m_SelectItem);
                        yield return dialog.Execute();
                        this.QuestID = dialog.QuestID;
                        this.QuestStageID = dialog.QuestStageID;
                        this.Difficulty = dialog.Difficulty;
                        dialog.Destroy(true);

                        // Cleared so that the quest list does not reopen on the next frame.
                        m_SelectItem = null;

                        //  もし、選択がが決まっていたら終了させる
                        if (this.QuestID != 0)
                        {
                            break;
                        }
                    }
                }

                yield return null;
            }

            Hide();
            while (this.IsPlaying)
            {
                yield return null;
            }

            // Thumbnail atlases loaded in SetUp are released once the dialog has closed.
            yield return releaseAtlas();
        }
        //--------------------------------------------------------------
        //表示反映
		private IEnumerator SetUp( int remain, cItem item1, cItem item2, cItem item3, cSamurai samurai  )
        {
            // True when the second material has none, so m_Enable_item2 below is true when it has
            // some.
            bool isEquip2 = item2.Count == 0;
            bool isEquip3 = item3.Count == 0;

            m_Enable_item2 = !isEquip2;
            m_Enable_item3 = !isEquip3;

            int count_sum = item1.Count + item2.Count + item3.Count;

            // Whether the three stacks together meet the requirement; otherwise Yes is set
            // Inactive and the shortage marker is shown.
            bool is_enough = count_sum >= remain;

            // Keeps the original requirement, because remain is reduced as each material is
            // allotted.
            int storeRemain = remain;
            

            m_YesButton.Mode = (is_enough ? eBtnInputMode.Active : eBtnInputMode.Inactive);

            // 改修に必要な素材の数

            int usecount_fragitem = 0;
            int usecount_elefragitem = 0;
            int usecount_almfragitem = 0;

            // Materials are allotted greedily in slot order. Example: with a requirement of 10 and
            // counts of 4, 3 and 8, the uses are 4, 3 and 3, and m_IsConfirmSkip is false because
            // 10 is not 4. If the first count were 12, it would use 10 and skip reconfirmation.
            usecount_fragitem = Mathf.Min(item1.Count, remain);
            m_IsConfirmSkip = remain == usecount_fragitem;

            remain -= usecount_fragitem;

            usecount_elefragitem = Mathf.Min(item2.Count, remain);
            remain -= usecount_elefragitem;

            usecount_almfragitem = Mathf.Min(item3.Count, remain);

            //#########################

            string s_color = is_enough ? "[FFFF00]" : "[FF0000]";

            // 必要魂数
            m_NeedSoulCount.text = string.Format(Text.Get("CommonDenominator"), storeRemain);

            // Shown only when the combined count falls short.
            CSTransform.SetSafeActive(m_Shortage, !is_enough);

            // The held count is capped at the requirement for display; in the example above, 15
            // held shows as 10.
            int all_count = item1.Count + item2.Count + item3.Count;

            if (all_count > storeRemain)
            {
                all_count = storeRemain;
            }

            // 所持している魂数
            m_SoulCount.text = s_color + all_count;

            // 素材使用数１
            s_color = usecount_fragitem > 0 ? "[FFFF00]" : "[9B9B9B]";
            // Yellow when some of this material is used, grey when none is.
            m_Value[0].text = s_color + usecount_fragitem;
            // Shows the full count held of this material, formatted through a localized template.
            m_MaxValue[0].text = string.Format(Text.Get("HomeUIRankUpFragCountTitle2"), item1.Count);
            // 素材使用数２
            s_color = usecount_elefragitem > 0 ? "[FFFF00]" : "[9B9B9B]";
            m_Value[1].text = s_color + usecount_elefragitem;
            m_MaxValue[1].text = string.Format(Text.Get("HomeUIRankUpFragCountTitle2"), item2.Count); ;
            // 素材使用数３
            s_color = usecount_almfragitem > 0 ? "[FFFF00]" : "[9B9B9B]";
            m_Value[2].text = s_color + usecount_almfragitem;
            m_MaxValue[2].text = string.Format(Text.Get("HomeUIRankUpFragCountTitle2"), item3.Count); ;


            // 改修前の項目用
            m_Rank_Before.text = samurai.SamuraiPartsLevel.ToString();

            // 改修後の項目用
            m_Rank_After.text = (samurai.SamuraiPartsLevel + 1).ToString();

            //--------------------------------------

            //  セット
            m_ItemThumb[0].setItem(item1, eItemThumbType.Simple);

            // Thumbnails are filled in the same slot order as the counts above.
            m_ItemThumb[1].setItem(item2, eItemThumbType.Simple);
            

            m_ItemThumb[2].setItem(item3, eItemThumbType.Simple);

     
            cItem[] items = {
                item1, item2, item3
            };

            for (int i = 0; i < ItemMax; i++)
            {
                // Only the first slot, and only when its item has quest-material-drop data,
                // becomes tappable to open the quest list; the other slots are detail-only or
                // inactive.
                bool enable = (i == 0) && cGameManager.GetInstance().ParamManager.GetQuestMaterialDrop().IsData(items[i]);
                if (enable)
                {
                    // Greyed out when none of the first material is consumed, though it stays
                    // tappable.
                    m_ItemThumb[i].setButtonMode((usecount_fragitem <= 0) ? eBtnInputMode.GrayOut : eBtnInputMode.Active);
                }
                else
                {
                    bool isUse = false;

                    if (i == 0)
                    {
                        isUse = usecount_fragitem > 0;
                    }
                    else if (i == 1)
                    {
                        isUse = m_Enable_item2 && usecount_elefragitem > 0;
                    }
                    else if (i == 2)
                    {
                        isUse = m_Enable_item3 && usecount_almfragitem > 0;
                    }

                    // A slot that consumes some of its material is detail-only; any other slot is
                    // inactive.
                    m_ItemThumb[i].setButtonMode((isUse ? eBtnInputMode.DetailOnly : eBtnInputMode.Inactive));
                }

                m_ItemThumb[i].setDetail(enable);
                m_ItemThumb[i].setDisableRarity();
            }

            //素材アイテムのアトラスをロードする
            ArrayList corList = new ArrayList();

            // The three atlas loads are pooled and stepped through cCoroutine.Run until it reports
            // they are done.
            cCoroutine.Pool(m_ItemThumb[0].loadAtlas(), corList);
            cCoroutine.Pool(m_ItemThumb[1].loadAtlas(), corList);
            cCoroutine.Pool(m_ItemThumb[2].loadAtlas(), corList);

            while (cCoroutine.Run(corList,50))
            {
                yield return null;
            }

            // Appends only the consumed materials, so both lists stay aligned index by index.
            if (usecount_fragitem > 0) { m_FragList.Add(item1); }
            if (usecount_elefragitem > 0) { m_FragList.Add(item2); }
            if (usecount_almfragitem > 0) { m_FragList.Add(item3); }

            if (usecount_fragitem > 0) { m_FragUseCount.Add(usecount_fragitem); }
            if (usecount_elefragitem > 0) { m_FragUseCount.Add(usecount_elefragitem); }
            if (usecount_almfragitem > 0) { m_FragUseCount.Add(usecount_almfragitem); }
        }
        //-----------------------------------------------
        // 増減を反映する

        private void setupParamLabel(UILabel label, int diff, bool reverse=false)
        {
            int colDiff = reverse ? diff * -1 : diff;

            string dispF = (diff <= 0) ? Text.Get("RankUpConfirmDlgStatusDown") : Text.Get("RankUpConfirmDlgStatusUp");

            if (colDiff > 0)
            {
                CSTransform.SetSafeActive(label.gameObject, true);
                Utility.setupLabel_ParamUp(label);
                label.text = string.Format(dispF, diff);
            }
            else if (colDiff < 0)
            {
                CSTransform.SetSafeActive(label.gameObject, true);
                Utility.setupLabel_ParamDown(label);
                label.text = string.Format(dispF, diff);
            }
            else
            {
                CSTransform.SetSafeActive(label.gameObject, false);
            }
        }

        // 使用アトラスの解放
        public IEnumerator releaseAtlas()
        {
            // Releases the three thumbnail atlases through the same pooled pattern used for
            // loading them.
            ArrayList corList = new ArrayList();

            cCoroutine.Pool(m_ItemThumb[0].releaseAtlas(), corList);
            cCoroutine.Pool(m_ItemThumb[1].releaseAtlas(), corList);
            cCoroutine.Pool(m_ItemThumb[2].releaseAtlas(), corList);

            while (cCoroutine.Run(corList, 50))
            {
                yield return null;
            }
        }

        //--------------------------------------------------------------
        //確認ダイアログ
        public IEnumerator ExecReConfirmDlg()
        {
            cPrefabControllerHomeUIRankUpReConfirmDlg dlg = new cPrefabControllerHomeUIRankUpReConfirmDlg(ParentScene);

            // Passes the consumed materials and their counts so the second dialog can list exactly
            // what will be spent.
            yield return dlg.Create(m_FragList, m_FragUseCount);

            yield return dlg.execute();

            // The reconfirmation result becomes this dialog's answer; Execute leaves its loop only
            // when this is true.
            this.Yes = dlg.OK;

            dlg.Destroy(true);
            dlg = null;
        }

        //--------------------------------------------------------------
        //Unityイベント
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();

            m_YesButton = indexer.getComponent<cMbUIControlButton>("YesButton");
            m_CancelButton = indexer.getComponent<cMbUIControlButton>("CancelButton");

            m_Rank_Before = indexer.getComponent<UILabel>("Rank_Before");
            m_Rank_After = indexer.getComponent<UILabel>("Rank_After");

            for (int i = 0; i < ItemMax; i++)
            {
                m_ThumbRoot[i] = indexer.getGameObject("ThumbRoot" + i);
                m_Value[i] = indexer.getComponent<UILabel>("LabelUse" + i);
                m_MaxValue[i] = indexer.getComponent<UILabel>("LabelValue" + i);
            }
            m_NeedSoulCount = indexer.getComponent<UILabel>("NeedSoulCount");
            m_SoulCount = indexer.getComponent<UILabel>("SoulCount");

            m_Shortage = indexer.getGameObject("Shortage");

            this.ShowInit();
        }

        public override void Start()
        {
            this.InitializeEnd();
        }

        public override void Update()
        {
            if (!this.IsInitialize)
            {
                return;
            }

            if(IsPlaying)
            {
                return;
            }

            // The first pressed thumbnail wins for this frame; Execute acts on it on its next
            // pass.
            foreach (cPrefabControllerCommonItemThumb thumb in m_ItemThumb)
            {
                if (thumb != null && thumb.Press)
                {
                    m_SelectItem = thumb.Item;
                    break;
                }
            }
        }
    }
}
