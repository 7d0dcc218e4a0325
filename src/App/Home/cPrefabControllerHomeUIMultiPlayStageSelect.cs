/*
 * Runs the multiplay stage selection screen: a scrolling row of stage items for one quest part,
 * with arrow buttons, a mission and condition panel, and a reward thumbnail grid. create loads and
 * places the items. execute fills them from a quest ID, loads each stage's field data, then polls
 * input every frame until the player picks a stage, backs out, leaves through the generic menu or
 * requests kunoichi detail, and leaves the outcome in Result. Update samples the arrows, the
 * centring callback tracks the current item, and cUpdateManager's timer delays the panel, field
 * and thumbnail refresh after each change.
 */
#pragma warning disable 0219 // unused variable

using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Field;

namespace Samurai.App.Home {

    public class cPrefabControllerHomeUIMultiPlayStageSelect : aPrefabController {
        // コンポーネント用
        private class cComponents {
            public readonly UIScrollView ScrollView;
            public readonly UIGrid Grid;
            public readonly UICenterOnChild CenterOnChild;

            public readonly cMbUIControlButton ButtonR;
            public readonly cMbUIControlButton ButtonL;
            public readonly GameObject ButtonContainerR;
            public readonly GameObject ButtonContainerL;
            
            public readonly GameObject Term;
            public readonly UILabel TermTitle;
            public readonly UILabel TermText;
            public readonly UILabel MissionText;
            
            public readonly UIGrid TresureGrid;
            public readonly GameObject NoPrize;

            /// <summary>
            /// Looks up each control by its path in the prefab, then blanks the three text labels
            /// so no stale text shows before SetMission and SetTerm fill them.
            /// </summary>
            public cComponents( cMbUIControlIndexer indexer ) {
                this.Grid = indexer.getComponent<UIGrid>( "Grid" );
                this.CenterOnChild = indexer.getComponent<UICenterOnChild>( "Grid" );
                this.ScrollView = indexer.getComponent<UIScrollView>( "ScrollView" );

                this.ButtonR = indexer.getComponent<cMbUIControlButton>( "ButtonR" );
                this.ButtonL = indexer.getComponent<cMbUIControlButton>( "ButtonL" );
                
                this.Term      = indexer.getGameObject( "Term" );
                this.TermTitle = indexer.getComponent<UILabel>( "Term/Title" );
                this.TermText  = indexer.getComponent<UILabel>( "Term/Text" );
                this.TresureGrid = indexer.getComponent<UIGrid>( "TresureGrid" );
                this.MissionText = indexer.getComponent<UILabel>( "Mission" );
                this.NoPrize = indexer.getGameObject("NoPrize");

                this.ButtonContainerR = indexer.getGameObject( "ButtonContainerR" );
                this.ButtonContainerL = indexer.getGameObject( "ButtonContainerL" );

                this.TermText.text = this.TermTitle.text = this.MissionText.text = string.Empty;
            }
        }

        /// <summary>
        /// アイテムサムネイル管理用クラス
        /// </summary>
        private class cTreasureGrid {
            /// <summary>
            /// Fixed number of reward slots. A reward list longer than this shows only its first 14
            /// entries.
            /// </summary>
            private const int PrizeMax = 14;
            private const float THUMB_SCALE = 0.65f;

            private readonly aSceneController m_ParentScene;
            private readonly UIGrid m_Grid;
            private readonly GameObject m_NoPrize;
            
            /// <summary>
            /// Stays true until Init has created the thumbnails. UpdateThumbnail does nothing while
            /// it is set.
            /// </summary>
            private bool m_IsNotInitializeｄ = true;
            
            private readonly cPrefabControllerCommonItemThumb[] m_PrizeThumb;
            
            public cTreasureGrid(aSceneController parentScene, cComponents components) {
                this.m_ParentScene = parentScene;
                this.m_Grid = components.TresureGrid;
                this.m_NoPrize = components.NoPrize;
                this.m_PrizeThumb = new cPrefabControllerCommonItemThumb[PrizeMax];
            }

            /// <summary>
            /// アイテムサムネイルを初期化
            /// </summary>
            public IEnumerator Init() {
                // Creates all slots at the 0.65 scale and waits for that to finish, then reparents
                // them under the reward grid.
                yield return cGameManager.StartCoroutine(
                    cPrefabControllerCommonItemThumb.createArray(m_ParentScene, m_PrizeThumb, eLayer.UI, THUMB_SCALE, 0, true));
                
                AddItem(m_PrizeThumb);

                m_IsNotInitializeｄ = false;
            }

            private void AddItem(cPrefabControllerCommonItemThumb[] prizeThumb) {
                foreach (cPrefabControllerCommonItemThumb t in prizeThumb) { t.Object.transform.parent = m_Grid.transform; }
            }

            /// <summary>
            /// 表示されているアイテムを非表示にしてアトラスをアンロードする
            /// </summary>
            public IEnumerator InitThumbnail() {
                // Hides every slot, then releases atlases only for thumbs whose checkState() is
                // true. It yields a frame at a time while cCoroutine.Run reports the pooled
                // releases as still running.
                foreach (cPrefabControllerCommonItemThumb t in m_PrizeThumb) { t.Hide(0); }
                
                ArrayList corList = new ArrayList();
                
                foreach (cPrefabControllerCommonItemThumb t in m_PrizeThumb) {
                    if (t.checkState()) cCoroutine.Pool(t.releaseAtlas(), corList);
                }
                
                while (cCoroutine.Run(corList)) yield return null;
            }

            /// <summary>
            /// アイテムサムネイルをステージのアイテムをでアップデートする
            /// </summary>
            public IEnumerator UpdateThumbnail(cPrefabControllerHomeUIMultiPlayStageItem stage) {
                // Returns at once if Init has not finished, so a selection made while the
                // thumbnails are still being created shows no rewards.
                if(m_IsNotInitializeｄ)
                    yield break;

                // Hides the previous stage's thumbnails and releases their atlases before new ones
                // are filled.
                yield return cGameManager.StartCoroutine(InitThumbnail());

                // Fills slot i with the i-th reward and hides slots past the list's end or holding
                // a null item. It returns true when no slot was filled. Example: 3 rewards fill
                // slots 0 to 2, hide slots 3 to 13, and return false.
                System.Func<cPrefabControllerCommonItemThumb[], cRewardList, bool> setThumb
                    = new System.Func<cPrefabControllerCommonItemThumb[], cRewardList, bool>((thumbs, list) =>
                {
                    bool isNoPrize = true;
                    for (int i = 0; i < thumbs.Length; i++) {
                        cItem      item  = (i >= list.Count) ? null : list.GetItem(i);
                        cPrefabControllerCommonItemThumb thumb = thumbs[i];
                        
                        if(item == null) { thumb.Hide(0); continue; }

                        isNoPrize = false;
                        thumb.setItem(item, eItemThumbType.None);
                        // The atlas load is started but not awaited, and the remaining setup of
                        // the thumb runs right away.
                        cGameManager.StartCoroutine(thumb.loadAtlas());
                        thumb.setVerySimple();
                        thumb.setButtonMode(eBtnInputMode.NoInput);
                        thumb.Show(0.0f);
                        thumb.RepositionStar();
                    }
                    return isNoPrize;
                });

                // Curried form. It binds the stage's TreasureList first, then the thumbnails, and
                // is finally applied to the grid and the no-prize object. The grid is shown only
                // when something was filled; otherwise the no-prize object is shown.
                var showAnyPrize = new System.Func<cPrefabControllerHomeUIMultiPlayStageItem,
                                                   System.Func<cPrefabControllerCommonItemThumb[],
                                                               System.Action<UIGrid, GameObject>>>(
                                                                   stageItem => {
                    cRewardList list = stageItem.FieldData.TreasureList;
                    return new System.Func<cPrefabControllerCommonItemThumb[], System.Action<UIGrid, GameObject>>(thumbs => {
                        bool isNoPrize = setThumb(thumbs, list);
                        return new System.Action<UIGrid, GameObject>((grid, noPrize) => {
                            if(isNoPrize) {
                                CSTransform.SetSafeActive(grid.gameObject, false);
                                CSTransform.SetSafeActive(noPrize, true);
                            } else {
                                CSTransform.SetSafeActive(grid.gameObject, true);
                                CSTransform.SetSafeActive(noPrize, false);
                                grid.Reposition();
                            }
                        });
                    });
                });
                
                showAnyPrize(stage)(m_PrizeThumb)(m_Grid, m_NoPrize);
                
            }

            /// <summary>
            /// アイテムサムネイルを消去する
            /// </summary>
            public IEnumerator Clear() {
                // Same hide-and-release steps as InitThumbnail. The outer Clear uses it at the end
                // of execute.
                foreach (cPrefabControllerCommonItemThumb t in m_PrizeThumb) { t.Hide(0); }
                
                ArrayList coroutineList = new ArrayList();
                
                for (int i = 0; i < PrizeMax; i++) {
                    if (m_PrizeThumb[i].checkState()) cCoroutine.Pool(m_PrizeThumb[i].releaseAtlas(), coroutineList);
                }
                
                while (cCoroutine.Run(coroutineList)) yield return null;
            }
            
            

            /// <summary>
            /// アイテムサムネイルを破壊する
            /// </summary>
            public void Destroy() {
                // Null slots are skipped, so this can run even if Init has not filled the array.
                foreach (var unit in m_PrizeThumb) {
                    if (unit != null) {
                        unit.Destroy(true);
                    }
                }
            }
        }

        /// <summary>
        /// 更新間隔を管理するクラス
        /// </summary>
        private class cUpdateManager {
            /// <summary>
            /// Seconds of accumulated time the timer must reach before IsUpdate turns true.
            /// </summary>
            private const float UPDATE_WAIT_SEC = 0.3f;

            private float m_UpdateWaitTimer;
            private bool m_IsDisable;

            public cUpdateManager() {}
            /// <summary>
            /// Runs until End is called. While the timer is between 0 and 0.3 inclusive, it adds
            /// the frame time. Each pass yields twice, so time is added only once every other
            /// frame. A negative timer, or one above the limit, is left unchanged.
            /// </summary>
            public IEnumerator Start() {
                while (true) {
                    if(m_IsDisable) yield break;
                    if(0 <= m_UpdateWaitTimer && m_UpdateWaitTimer <= UPDATE_WAIT_SEC)
                        yield return m_UpdateWaitTimer += Time.deltaTime;

                    yield return null;
                }
            }

            public bool ForceUpdate { get; set; }

            /// <summary>
            /// Example: IsStop = false resets the timer to 0. Once the additions reach 0.3, this
            /// becomes true and stays true until IsStop is set again.
            /// </summary>
            public bool IsUpdate {
                get {
                    bool isOver = m_UpdateWaitTimer >= UPDATE_WAIT_SEC;
                    return isOver;
                }
            }

            public bool IsStop {
                // Setting true parks the timer at -1, so it stops counting and IsUpdate is false.
                // Setting false restarts the count from 0.
                set { this.m_UpdateWaitTimer = value ? -1f : 0f; }
            }

            public void End() { m_IsDisable = true; }
        }

        /// <summary>
        /// Number of stage item slots that create builds.
        /// </summary>
        private const int StageMax = 10;

        private cComponents m_Components;
        private cTreasureGrid m_TreasureGrid;

        private cSceneControllerHomeMultiPlay m_Parent;
        
        private cPrefabControllerHomeUIMultiPlayStageItem[] m_Item;
        /// <summary>
        /// Quests of the current part, in table order, one per filled slot. Its Count bounds the
        /// right arrow and the click loop in execute.
        /// </summary>
        private System.Collections.ArrayList m_MultiStageList = new System.Collections.ArrayList();
        
        private bool m_PressButtonR;
        private bool m_PressButtonL;

        /// <summary>
        /// Index of the item treated as selected. Both SetCenter and the centring callback set it.
        /// </summary>
        private int m_Current;

        /// <summary>
        /// Quest of the last centred item. Only OnCenter sets it, and going back clears it. It
        /// picks the starting slot on the next execute and is what Quest returns.
        /// </summary>
        private cMultiplayQuestData m_Quest;
        
        private cPrefabControllerCommonItemThumb[] m_PrizeThumb;

        private eMultiPlayCommonResult m_Result;

        private cUpdateManager m_UpdateManager;


        public cPrefabControllerHomeUIMultiPlayStageSelect( aSceneController parentScene ) : base( parentScene ) {
            m_Parent = (cSceneControllerHomeMultiPlay)parentScene;
        }

        public cMultiplayQuestData Quest {
            get { return this.m_Quest; }
        }

        public eMultiPlayCommonResult Result {
            get { return this.m_Result; }
        }

        /// <summary>
        /// Cast to eQuestDifficulty and stored in each stage's field data by execute.
        /// </summary>
        public int Difficulty { get; set; }

        /// <summary>
        /// Must run before execute. It loads the item prefab and makes StageMax controllers from
        /// it, then instantiates this screen's own prefab. Entry reads m_Components, which Awake
        /// builds, so the select UI is instantiated before the Entry loop.
        /// </summary>
        public IEnumerator create() {
            cResourceManager rm = ParentScene.ResourceManager;

            //--------- アイテムPrefab ＆ UI複製 -------------

            m_Item = new cPrefabControllerHomeUIMultiPlayStageItem[StageMax];

            cAssetBundle ab = rm.Load("UI/Home/UIMultiPlayStageItem");
            while (ab.IsLoading)
                yield return null;
            for (int i = 0; i < StageMax; i++) {
                m_Item[i] = new cPrefabControllerHomeUIMultiPlayStageItem( ParentScene );
                rm.InstantiatePrefabUI( ab.Object, m_Item[i], eLayer.UI, string.Empty );
            }
            ab.Unload(false);

            ab = rm.Load("UI/Home/UIMultiPlayStageSelect");
            while (ab.IsLoading)
                yield return null;
            rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI, string.Empty );
            ab.Unload(false);

            // 配置
            for (int i = 0; i < StageMax; i++) {
                m_Item[i].Entry(m_Components.ScrollView, m_Components.Grid);
            }
        }

        /// <summary>
        /// Ends the update timer coroutine and destroys the reward thumbnails.
        /// </summary>
        public override void OnDestroy() {
            this.m_UpdateManager.End();
            this.m_TreasureGrid.Destroy();
        }

        /// <summary>
        /// Fills the slots from MultiID, loads field data for each filled slot in turn, then shows
        /// and centres the list and loops one frame at a time until a result is set. Afterwards it
        /// hides the screen and empties the thumbnails and slots, so the next call starts from a
        /// blank state.
        /// </summary>
        public IEnumerator execute( int MultiID ) {
            cGameParamManager pm = ParamManager;
            int level = pm.Player.Level;
            // -1 never equals a slot index, so the first loop pass always runs the
            // selection-changed step.
            int current = -1;

            // Makes the first pass refresh the panels at once, without waiting for the timer.
            m_UpdateManager.ForceUpdate = true;

            int top = SetQuest( MultiID );
            // フィールド情報を引いていく
            for (int i = 0; i < StageMax; i++) {
                if( m_Item[i].Quest == null ) { continue; }
                cFieldData data = new cFieldData();
                yield return cGameManager.StartCoroutine( pm.loadFieldData( data, m_Item[i].Quest.QuestID ) );

                data.Difficulty = (eQuestDifficulty)this.Difficulty;

                m_Item[i].FieldData = data;
                // A quest kept from the previous run overrides SetQuest's start slot, so coming
                // back recentres the last selection. A null m_Quest never matches, because empty
                // slots are skipped.
                if( m_Item[i].Quest == m_Quest ) { top = i; }
            }
            Show(0.0f);
            //---------- グリッドの再配置 ----------
            m_Components.Grid.Reposition(); // アイテムのグリッド調整
            m_Components.TresureGrid.Reposition();
            // スクロールビューをリセット
            m_Components.ScrollView.ResetPosition();
            m_Components.ScrollView.InitScrollBounds( false, true );
            // アイテムを上に持っていく
            SetCenter( top );
            
            if(ParentScene.GenericUI.IsFadeShow())
                ParentScene.GenericUI.FadeIn(0f);
            
            while(true) {
                yield return null;
                // All input is ignored until the owner assigns Menu.
                if( Menu == null ) {
                    continue;
                }
                // 汎用メニュー
                if( GenericUI.IsGenericMenuShow ) {
                    Menu.NextScene = GenericUI.GetNextSceneName();
                    if (Menu.NextScene != string.Empty) {
                        m_Result = eMultiPlayCommonResult.Exit;
                        break;
                    }
                    continue;
                }
                // ステージ項目選択
                if( m_Item[m_Current].Press ) {
                    m_Result = eMultiPlayCommonResult.Next;
                    break;
                }
                if( Menu.BackPress ) {
                    // Clearing m_Quest makes the next execute start from SetQuest's slot.
                    m_Quest = null;
                    m_Result = eMultiPlayCommonResult.Prev;
                    break;
                }
                if( Menu.MenuPress ) {
                    GenericUI.ShowGenericMenu();
                }
                else if( Menu.KunoichiPress ) {
                    // Runs the kunoichi screen inline. The loop resumes here unless a detail view
                    // was requested.
                    cSceneControllerHomeMultiPlay parent = (cSceneControllerHomeMultiPlay)ParentScene;
                    yield return cGameManager.StartCoroutine( parent.executeKunoichi( this ) );
                    if( parent.KunoichiDetailRequest ) {
                        m_Result = eMultiPlayCommonResult.Kunoichi;
                        break;
                    }
                }
                else {
                    //---------- コンポーネントの値を使って変更を行う ----------
                    if( m_PressButtonR ) {
                        SetCenter( m_Current + 1 );
                    }
                    else if( m_PressButtonL ) {
                        SetCenter( m_Current - 1 );
                    }
                    else {
                        // Clicking an enabled side item centres it. Only slots up to the quest
                        // list's count are checked.
                        for (int i = 0; i < m_MultiStageList.Count; i++) {
                            if (m_Item[i].Press) {
                                SetCenter(i);
                            }
                        }
                    }

                    //---------- 変更された項目に合わせてコンポーネントを更新 ----------
                    if( m_Current != current ) {
                        current = m_Current;
                        // プレイ可能チェック
                        for (int i = 0; i < StageMax; i++) {
                            if( m_Item[i].Quest == null ) { continue; }
                            m_Item[i].isEnabled = m_Item[i].Quest.CheckPlayable(level);
                        }
                        UpdateArrow();
                        m_UpdateManager.IsStop = false;
                    }

                    // The heavy refresh runs when the timer has expired or was forced, and then
                    // parks the timer. Moving across several items therefore refreshes only once
                    // the selection has stayed put for the timer's span.
                    if(this.m_UpdateManager.IsUpdate || this.m_UpdateManager.ForceUpdate) {
                        this.m_UpdateManager.IsStop = true;
                        this.m_UpdateManager.ForceUpdate = false;
                        
                        cPrefabControllerHomeUIMultiPlayStageItem stage = m_Item[m_Current];

                        SetMission();
                        if( Menu != null ) {
                            Menu.SetTitle( stage.Quest.PartTitle );
                            Menu.ShowTitle();
                            yield return cGameManager.StartCoroutine( Menu.ChangeField( stage.FieldData.Fore ) );
                        }

                        // Started without waiting, so input polling continues while the rewards
                        // load.
                        cGameManager.StartCoroutine(this.m_TreasureGrid.UpdateThumbnail(stage));
                    }
                }
            }
            
            // Only Next skips the fade-out; it just hides the screen and waits for the hide to
            // finish playing.
            if(m_Result != eMultiPlayCommonResult.Next) {
                ParentScene.GenericUI.FadeOut( 0 );
                while(ParentScene.GenericUI.IsFadePlaying) yield return null;
                
                Hide( 0 );
            } else {
                Hide( 0 );
                while(IsPlaying) yield return null;
            }
            
            // Releases the thumbnail atlases before the slots are emptied.
            yield return cGameManager.StartCoroutine(m_TreasureGrid.InitThumbnail());

            yield return cGameManager.StartCoroutine( Clear() );
        }

        /// <summary>
        /// Reads m_Quest, not the item at m_Current. With no quest, it hides the condition panel
        /// and leaves the mission label unchanged.
        /// </summary>
        private void SetMission() {
            if(m_Quest != null) {
                string missionString = string.Empty;
                
                cMultiplayQuestData.cTargetEnemy[] targetEnemies = m_Quest.TargetEnemies;
                
                SetTerm(m_Quest, ParamManager.Player);
                
                switch(m_Quest.Aim) {
                case eMultiPlayAim.Goal:
                    missionString = Text.Get("MultiPlayAimGoal") + "\n";
                    break;
                case eMultiPlayAim.Hunt:
                    // Hunt adds one line per target with a nonzero ID, giving the enemy's name and
                    // the target count.
                    if (targetEnemies.Length == 0) { break; }
                    foreach (cMultiplayQuestData.cTargetEnemy t in targetEnemies) {
                        if( t.ID == 0 ) continue;
                        cEnemyData enemyData = ParamManager.getEnemyData(t.ID);
                        missionString += string.Format(Text.Get("MultiPlayAimHunt"), enemyData.Name, t.count);
                        missionString += "\n";
                    }
                    break;
                }
                // Integer division after adding 1. A TimeCount of 299 gives 300 / 60 = 5, and 358
                // gives 359 / 60 = 5.
                missionString += string.Format(Text.Get("MultiPlayTimeLimit"), (m_Quest.TimeCount + 1) / 60);
                m_Components.MissionText.text = missionString;
            } else {
                CSTransform.SetSafeActive(this.m_Components.Term, false);
            }
        }

        /// <summary>
        /// Empties each slot with SetQuest(null), which hides it and resets its field data.
        /// </summary>
        private IEnumerator Clear() {
            yield return m_TreasureGrid.Clear();

            // アイテムをクリアする
            for (int i = 0; i < m_Item.Length; i++) {
                m_Item[i].SetQuest(null, i + 1, false);
            }
        }

        /// <summary>
        /// Set as the UICenterOnChild callback in Awake. It maps the centred object back to its
        /// slot index and quest, then updates the arrows. An object that is not a slot leaves both
        /// values unchanged.
        /// </summary>
        private void OnCenter( GameObject obj ) {
            for (int i = 0; i < StageMax; i++) {
                if( m_Item != null && m_Item[i] != null && m_Item[i].Object == obj ) {
                    m_Current = i;
                    m_Quest = m_Item[i].Quest;
                    break;
                }
            }
            UpdateArrow();
        }

        private void SetCenter( int index ) {
            // Negative indices and empty slots are ignored, so the left arrow on slot 0 does
            // nothing. m_Current changes here at once, before the centring callback fires.
            if( index < 0 || m_Item[index].Quest == null ) { return; }
            m_Components.CenterOnChild.CenterOn( m_Item[index].Object.transform );
            m_Current = index;
        }

        private void UpdateArrow() {
            // Example: with 3 quests, slot 2 gives 3 < 3, which is false, so the right arrow is
            // hidden; slot 0 hides the left arrow.
            int level = m_Current + 1;
            bool enableR = level < m_MultiStageList.Count;
            bool enableL = m_Current > 0;

            CSTransform.SetSafeActive( m_Components.ButtonContainerR, enableR );
            CSTransform.SetSafeActive( m_Components.ButtonContainerL, enableL );
            m_Components.ButtonR.button.isEnabled = enableR;
            m_Components.ButtonL.button.isEnabled = enableL;
            m_Components.ButtonR.Mode = enableR ? eBtnInputMode.Normal : eBtnInputMode.NoInput;
            m_Components.ButtonL.Mode = enableL ? eBtnInputMode.Normal : eBtnInputMode.NoInput;

            m_Components.ButtonR.Reset();
            m_Components.ButtonL.Reset();
        }

        /// <summary>
        /// Starts thumbnail creation and the timer as coroutines without waiting. UpdateThumbnail
        /// therefore stays a no-op until the creation is done.
        /// </summary>
        public override void Awake() {
            cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();

            m_Components = new cComponents(indexer);
            m_TreasureGrid = new cTreasureGrid(ParentScene, m_Components);
            
            m_Components.CenterOnChild.onCenter = OnCenter;
            cGameManager.StartCoroutine(m_TreasureGrid.Init());
            
            this.m_UpdateManager = new cUpdateManager();
            cGameManager.StartCoroutine(this.m_UpdateManager.Start());
            ShowInit();
        }

        public override void Start() {
            InitializeEnd();
        }

        public override void Update() {
            if( !IsInitialize ) return;

            if( IsPlaying ) return;

            // 入力の取得
            m_PressButtonR = ( m_Components.ButtonR.State == eBtnState.Release );
            m_PressButtonL = ( m_Components.ButtonL.State == eBtnState.Release );
        }

        /// <summary>
        /// クエストを選ぶ
        /// </summary>
        /// <param name="MultiID">クエスト番号</param>
        private int SetQuest( int MultiID ) {
            this.m_MultiStageList.Clear();

            cGameParamManager pm = ParamManager;
            int level = pm.Player.Level;
            int ret = 0;
            int i;
            // 全部無効化
            for (i = 0; i < StageMax; i++) {
                m_Item[i].SetQuest( null, i + 1, false );
            }
            // 挑戦するパート一覧の取得
            int part = 0;
            cMultiplayQuestData quest = null;
            int qdcnt = pm.getMultiplayQuestDataCount();
            for (int qdidx = 0; qdidx < qdcnt; qdidx++) {
                cMultiplayQuestData qd = pm.getMultiplayQuestData( qdidx );
                if( qd == null ) { continue; }
                if( !qd.Open ) { continue; }
                if( qd.ID != MultiID ) { continue; }
                part = qd.Part;
                quest = qd;
                break;
            }
            if( part == 0 ) { return 0; }

            // Second scan. It reads quests by index starting at 1 and stops at the first null. It
            // skips closed quests and fills slots with the run of open quests in that part; the
            // first quest of another part after the run ends the scan.
            bool found = false;
            int idx = 0;
            for (int qdidx = 0; qdidx < qdcnt; qdidx++) {
                cMultiplayQuestData qd = pm.getMultiplayQuestData( qdidx + 1 );
                if( qd == null ) { break; }
                if( !qd.Open ) { continue; }
                if( part != qd.Part ) {
                    if( found ) { break; }
                    continue;
                }

                m_MultiStageList.Add(qd);

                found = true;
                bool friend = m_Parent.CheckFriendInQuest(qd.ID);
                m_Item[idx].SetQuest( qd, idx + 1, friend);
                // Returns the selected quest's slot only if the player's level makes it playable.
                // Otherwise the result stays 0, the first slot.
                if( qd == quest ) {
                    if( qd.CheckPlayable( level ) ) { ret = idx; }
                }
                idx++;
            }
            return ret;
        }

        private void SetTerm( cMultiplayQuestData quest, cPlayer player ) {
            // Example: a level 8 player on a level 10 quest sees the unlock title and level 10. At
            // level 10, a Potential of 0 hides the panel, and a nonzero Potential shows the
            // kunoichi potential condition.
            bool openFlag = player.Level >= quest.Level;
            if( openFlag && quest.Potential == 0 ) {
                CSTransform.SetSafeActive( m_Components.Term, false );
            }
            else {
                string title = openFlag ? Text.Get("MultiPlayTermTitle") : Text.Get("MultiPlayOpenTermTitle");
                string message = openFlag ? string.Format(Text.Get("MultiPlayTermKunoichiPotential"), quest.KunoichiPotential) : string.Format( Text.Get("MultiPlayOpenTerm"), quest.Level );
                m_Components.TermTitle.text = title;
                m_Components.TermText.text = message;
                CSTransform.SetSafeActive( m_Components.Term, true );
            }
        }

        #region プロパティ

        /// <summary>
        /// Assigned by the owner. execute waits for it before reading any input.
        /// </summary>
        public cPrefabControllerHomeUIMultiPlayCommon Menu {
            get; set;
        }

        #endregion
    } // class: cPrefabControllerHomeUIMultiPlayStageSelect
} // namespace
