/*
 * Drives the PvP opponent-selection screen. It shows the player's attack deck as four samurai
 * thumbnails and lists opponents from ApiInfo in a scrolling grid. When the player picks one, it
 * runs the battle calculation on a worker and reports the result to the server. Load builds the
 * player thumbs and the party dialog once, Reload refills the thumbs and rebuilds the opponent
 * items, and Begin sets the labels and resets the input flags. Exec is then a per-frame polling
 * loop: the public button handlers only raise flags while IsExecute is true, and Exec consumes at
 * most one flag per frame. Separately, Update lays out and fades the opponent panels by scroll
 * position. The selected index m_OpponentSelectIndex is shared by DragBanner, ChangePage,
 * CheckCursor, Update, GetRivalSamurais and the battle report.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.App.Pvp;
using Samurai.Network;
using Samurai.UI;
using Samurai.App.Battle;

namespace Samurai.App.PVP{
    /// <summary>
    /// [マルチコントローラー] PvPVSのコントローラ.
    /// </summary>
    public class cMbPrefabControllerPVPUIPvPVS : cMbPrefabControllerPvPBase {
        #region inspectorから設定するもの

        /// <summary> プレイヤーのユーザー名を表示するラベル. </summary>
        [SerializeField]
        UILabel m_LabelPlayerUserName;

        /// <summary> プレイヤーの戦力を表示するラベル. </summary>
        [SerializeField]
        UILabel m_LabelPlayerCombatPower;

        /// <summary> プレイヤーのランキングを表示するラベル. </summary>
        [SerializeField]
        UILabel m_LabelPlayerRank;

        /// <summary> プレイヤーのサムライ表示位置. </summary>
        [SerializeField]
        GameObject[] m_PlayerThumbs;

        /// <summary> 対戦相手の基底オブジェクト. </summary>
        [SerializeField]
        GameObject m_OpponentBase;

        /// <summary> 画面全体でのウエイトアニメーション. </summary>
        [SerializeField]
        Animator m_WaitAnim;

        /// <summary> デフォルトの下に行くアニメーション. </summary>
        [SerializeField]
        AnimationClip m_DefaultOutAnimClip;

        /// <summary> バトルスタート時の下に行くアニメーション. </summary>
        [SerializeField]
        AnimationClip m_BattleStartAnimClip;

        /// <summary>
        /// Its out-animation clip is swapped: Begin sets the default clip, and a non-skip battle
        /// start sets the battle-start clip.
        /// </summary>
        [SerializeField]
        cMbUIInOutAnimationAnimation m_CenterObject;

        /// <summary>
        /// Refind hides this object before reloading and shows it again afterwards, waiting on
        /// IsPlaying each time.
        /// </summary>
        [SerializeField]
        aMbUIInOutAnimation m_RightObject;

        /// <summary>
        /// Orthographic size of the UI camera at the start of the zoom in StartBattleAnim.
        /// </summary>
        readonly float StartCameraSize = 1.0f;

        /// <summary>
        /// Size the zoom moves towards, so 1.0 to 0.8 narrows the view by a fifth.
        /// </summary>
        readonly float EndCameraSize = 0.8f;

        /// <summary>
        /// Used both as the zoom length in StartBattleAnim and as FadeOutTime on a non-skip battle
        /// start, so the zoom and the fade last the same 0.5 s.
        /// </summary>
        readonly float DurationTime = 0.5f;

        /// <summary>
        /// Used both as FadeOutDelayTime and as StartBattleAnim's initial wait, so the zoom begins
        /// when the delayed fade does.
        /// </summary>
        readonly float DelayTime = 0.2f;

        /// <summary> バトルスタートボタンの当たり判定. </summary>
        [SerializeField]
        BoxCollider m_BattleStartCollider;

        /// <summary> BPが足りない時に警告で表示するオブジェクト </summary>
        [SerializeField]
        GameObject m_BPWarning;

        /// <summary> バトルスタートボタンのスプライト.. </summary>
        [SerializeField]
        UISprite m_ButtonSprite;

        /// <summary> サムネイルのスクロールビュー. </summary>
        [SerializeField]
        UIScrollView m_ScrollView;

        /// <summary> サムネイルの作ったグリッド.  </summary>
        [SerializeField]
        UIGrid m_Grid;

        /// <summary> サムネイル用の見えないオブジェクトをセンタリングするやつ. </summary>
        [SerializeField]
        UICenterOnChild m_CenterOnChild;

        /// <summary> スキップ切替えボタン. </summary>
        [SerializeField]
        Transform m_SkipButton;

        /// <summary> スキップ切り替えボタンのコライダー. </summary>
        [SerializeField]
        BoxCollider m_SkipButtonCollider;

        /// <summary> スキップボタンの位置 (左). </summary>
        private static readonly float SkipPosionX = 27.0f;

        /// <summary> 上のカーソル. </summary>
        [SerializeField]
        UIWidget m_UpCursor;

        /// <summary> 下のカーソル. </summary>
        [SerializeField]
        UIWidget m_DownCursor;

        /// <summary> スキップボタン移動時間. </summary>
        private static readonly float SkipButtomMoveTime = 0.1f;

        /// <summary> カーソルの動く振り幅. </summary>
        private static readonly float CursorMoveHiehgt = 10.0f;

        /// <summary> カーソルの動く早さ. </summary>
        private static readonly float CursorMoveSpeed = 0.5f;
        
        /// <summary> カーソルの移動量. </summary>
        private float m_CursorAddY = CursorMoveSpeed;

        /// <summary> 対戦相手のパネル情報の上限(手前). </summary>
        private static readonly int OpponentDepthBase = 20;

        /// <summary> 対戦相手のパネル情報の上限(奥). </summary>
        private static readonly int OpponentDepthTop = 80;

        /// <summary> 対戦相手のパネル情報が透明になる右位置. </summary>
        private static readonly float OpponentRightMax = 150.0f;

        /// <summary> サムラ待機時のサムラスケール. </summary>
        private static readonly float ThumbScale = 0.85f;

        /// <summary> 最大でサムライ. </summary>
        private static readonly int MaxSamurai = 4;

        #endregion

        #region controller内だけで使用するもの

        /// <summary> 自分(対戦相手未定時のサムライアイコンを連番でMblで開いてるSceneからカメラをとったもの). </summary>
        private Camera m_Camera;

        /// <summary> 開いてるSceneのコントローラ. </summary>
        private aSceneController m_ParentScene;

        /// <summary> 戻るボタンを押した時. </summary>
        private bool m_IsBack;

        /// <summary> メニューボタンを押した時. </summary>
        private bool m_IsMenu;

        /// <summary> 再ランダムを押した時. </summary>
        private bool m_IsRefined;

        /// <summary> バトルスタートボタンを押した時. </summary>
        private bool m_IsBattleStart;

        /// <summary> スキップ切り替えボタンを押した時. </summary>
        private bool m_IsSkip;

        /// <summary> スキップが有効か(OFFの時はスキップ分の演出が入る). </summary>
        private bool m_SkipEnable;
        
        /// <summary> 選択しているランキング相手(グリッドの中で今見えてるやつの添え字).  </summary>
        private int m_OpponentSelectIndex;

        /// <summary> プレイヤーのサムナイル情報の配列. </summary>
        private cPrefabControllerCommonSamuraiThumb[] m_PlayerThumbArray;

        /// <summary> 対戦相手の計測したサム郎の配列. </summary>
        private cPrefabControllerCommonSamuraiThumb[] m_OpponentThumbArray;

        /// <summary> スクロールビューの初期位置. </summary>
        private float m_BaseScrollY;

        /// <summary> サムナイルのパネル. </summary>
        private UIPanel[] m_OpponentPanels;

        /// <summary> 上のカーソルの何もしてない時の値. </summary>
        private float m_StartUpCursorY;

        /// <summary> 下のカーソルの何もしてない時の値. </summary>
        private float m_StartDownCursorY;

        /// <summary> カーソルの現在地.開始時が0. </summary>
        private float m_CursorY;

        /// <summary>
        /// Party-organisation dialog made once in Load; SamuraiSelectOne runs it, then reads its
        /// NextScene to decide whether to leave this screen.
        /// </summary>
        private cPrefabControllerHomeUIPartyOrganizationDialog m_SelectSamurai;

        public static readonly string BPRecoveryDialogPrefabName = "UIPvPBPRecoveryDialog";

        public static readonly string BPRecoveryResultDialogPrefabName = "UIPvPBPRecoveryResultDialog";

        /// <summary>
        /// Set from outside through SetSelectSamuraiPrefab; Load's GetButton dereferences its
        /// Object, so it must be set before Load reaches the button lookup.
        /// </summary>
        private cPrefabControllerPvPSelectSamuraiButton m_SelectSamuraiButton;

        /// <summary> BPが足りるかどうか </summary>
        private bool IsEnoughBP { get { return ApiInfo.Bp > 0; } }

        #endregion


        #region cUIControllerBase メソッド

        /// <summary>
        /// [cUIControllerBase] Load を実装.
        /// </summary>
        /// <param name="ab">読み込み用アセットバンドル.</param>
        /// <param name="sc">SceneController を参照して Prefab を座標変換して取得する場合などに使用.</param>
        /// <returns> 返り値なし. </returns>
        public override IEnumerator Load(cAssetBundle ab, aSceneController sc) {
            // The UI camera is kept because StartBattleAnim changes its orthographicSize.
            this.m_Camera = sc.GetCamera(eLayer.UI);
            // The scene is kept for creating opponent thumbs in OpponentReload and for the samurai
            // detail popup in Exec.
            this.m_ParentScene = sc;
            // プレイヤーのサムライアイコンを作ります.
            m_PlayerThumbArray = new cPrefabControllerCommonSamuraiThumb[MaxSamurai];
            // ここではロードしない.
            yield return cPrefabControllerCommonSamuraiThumb.createArray(sc, m_PlayerThumbArray, eLayer
                                                                        .UI, 1.0f);
            // 表示場所につける.
            for (int i = 0; i < MaxSamurai; ++i) {
                // Assumes m_PlayerThumbs has at least MaxSamurai (4) anchors, one per created
                // thumb.
                cPrefabControllerCommonSamuraiThumb playerThumb = m_PlayerThumbArray[i];
                // Each thumb is re-parented under its anchor, zeroed and scaled to 0.85, so the
                // anchor alone decides where it sits.
                CSTransform.SetParent(playerThumb.Object, m_PlayerThumbs[i]);
                playerThumb.Object.transform.localPosition = Vector3.zero;
                playerThumb.Object.transform.localScale = new Vector3(ThumbScale, ThumbScale, 1.0f);
                // Only slot 0 gets the leader mark.
                playerThumb.SetLeader(i == 0);
            }
            
            // 相手の情報を初期化する奴.
            m_CenterOnChild.onCenter = DragBanner;

            // スクロールの初期位置
            this.m_BaseScrollY = m_ScrollView.transform.localPosition.y;
            // 上下のカーソルの初期位置
            this.m_StartUpCursorY = m_UpCursor.transform.localPosition.y;
            // Both resting heights are stored so Update can bob the cursors around them instead of
            // drifting.
            this.m_StartDownCursorY = m_DownCursor.transform.localPosition.y;

            // サムライ選択のおやつプレハブを作る.
            m_SelectSamurai = new cPrefabControllerHomeUIPartyOrganizationDialog(sc);
            // Create must finish before the menu and back buttons are handed over. GetButton
            // returns null when the named child is missing, and that null is what the dialog
            // receives.
            yield return m_SelectSamurai.Create();
            m_SelectSamurai.MenuButton = GetButton("UITMP_btn_menu");
            m_SelectSamurai.BackButtonControl = GetButton("UITMP_btn_back");
        }

        /// <summary>
        /// [cUIControllerBase] Reload を実装.
        /// </summary>
        /// <returns> IEnumerator型（Unityコルーチン用）. </returns>
        protected override IEnumerator Reload() {
            // サムライ自分側設定.
            cDeck deck = GameManager.ParamManager.Player.PvPAttackDeck;
            // Each slot's previous atlas is released before anything is loaded, including slots
            // that end up blank, so no old texture stays attached.
            foreach (var index in Enumerable.Range(0, m_PlayerThumbs.Length)) {
                cPrefabControllerCommonSamuraiThumb thumb = m_PlayerThumbArray[index];
                // 前回の画像破棄.
                yield return thumb.releaseAtlas();
                // deck.getSamurai is read per slot; a null slot or a friend samurai is shown
                // blank, which matches the combat-power sums that also skip friends.
                cSamurai samurai = deck.getSamurai(index);
                // サムライ情報設定.
                if (samurai != null && !samurai.Friend)
                {
                    // The atlas is loaded only after setSamurai, so the thumb knows which image to
                    // fetch.
                    thumb.setSamurai(samurai, eSamuraiThumbType.None);
                    // 画像ロード.
                    yield return thumb.loadAtlas();
                }
                else
                {
                    // Blank slots get no atlas load.
                    thumb.setBlank();
                }   
            }

            // 相手の情報を持ってきます.
            if (ApiInfo.OpponentPlayers == null || ApiInfo.OpponentPlayers.Length <= 0) {
                // The server list is fetched only when the cached opponent array is null or empty;
                // otherwise the earlier list is reused when re-entering the screen.
                yield return OpponentGetAPI();
            }
            // Creates or reuses the opponent thumbs and grid items, then loads every item before
            // continuing.
            yield return OpponentReload();
            // サムライの描画.
            foreach (var thumb in m_PlayerThumbArray) {
                // Thumbs are shown only after both sides are filled, so half-loaded images do not
                // appear.
                thumb.Show(0.0f);
            }
            foreach (var thumb in m_OpponentThumbArray) {
                // m_OpponentThumbArray is non-null here because OpponentReload always allocates it
                // on first use.
                thumb.Show(0.0f);
            }

            // 相手のパネルを取得.
            m_OpponentPanels = m_Grid.GetChildList().Select(v => v.GetComponent<UIPanel>()).ToArray();

            // A stored value of 0 means skip is off, and 0 is also the default, so skip starts off
            // when nothing has been saved.
            this.m_SkipEnable = PlayerPrefs.GetInt("PVP_SKIP_ENABLE_STRING", 0) == 0 ? false : true;

            // スキップボタンの移動設定.
            m_SkipButton.localPosition = new Vector3(m_SkipEnable ? SkipPosionX : -SkipPosionX, m_SkipButton.localPosition.y, 0.0f);

            // フラグをリセットしておく.
            this.m_IsBack = false;
            // The flags are cleared here as well because Reload runs again after samurai
            // selection, so a press made before that must not fire when Exec resumes.
            this.m_IsMenu = false;
            this.m_IsRefined = false;
            this.m_IsBattleStart = false;
            this.m_IsSkip = false;

            // カーソル管理処理
            CheckCursor();
        }

        /// <summary>
        /// [UIControllerBase] UpdateInAnimation を実装.
        /// </summary>
        /// <returns> IEnumerator型（Unityコルーチン用）. </returns>
        protected override IEnumerator UpdateInAnimation()
        {
            // The sound starts before the base in-animation runs.
            SoundManager.PlaySE("se1057");
            // 通常のインアニメしておく.
            return base.UpdateInAnimation();
        }

        /// <summary>
        /// [UIControllerBase] Begin を実装.
        /// </summary>
        protected override void Begin() {
            // Menu, back and BP header items are turned on here; SamuraiSelectOne hides them and
            // calls Begin again to restore them.
            SetGenericActive(GenericItem.Menu, true);
            SetGenericActive(GenericItem.Back, true);
            SetGenericActive(GenericItem.Bp, true);
            ChangeTitle(cMbPrefabControllerPVPUIPvPGeneric.TitlePattern.Top);

            // プレイヤーのパラメータから文字を設定する.
            cPlayer p = cGameManager.GetInstance().ParamManager.Player;
            cDeck deck = GameManager.ParamManager.Player.PvPAttackDeck;
            int combat = Enumerable.Range(0, cPvpDeck.MAX_SAMURAI_NUM)
                .Select(i => deck.getSamurai(i))
                .Where(v => v != null && !v.Friend)
                .Sum(v => v.TotalPower);
            m_LabelPlayerUserName.text = p.Name;
            m_LabelPlayerCombatPower.text = combat.ToString();
            // Rank 0 is treated as unranked and formatted with the PvPRankingNone text instead of
            // a number.
            if (ApiInfo.Rank == 0) {
                m_LabelPlayerRank.text = string.Format(Text.Get("PvPRanking"), Text
                                                                                  .Get("PvPRankingNone"));
            }
            else {
                m_LabelPlayerRank.text = string.Format(Text.Get("PvPRanking"), ApiInfo.Rank);
            }

            // IsEnoughBP is true for any BP above 0; Exec re-checks it every frame.
            SwitchBattleButtonActive(IsEnoughBP);

            // The flags are reset so input left over from before Begin does not act when Exec
            // starts.
            this.m_IsBack = false;
            this.m_IsMenu = false;
            this.m_IsRefined = false;
            this.m_IsBattleStart = false;
            this.m_IsSkip = false;

            // The wait animation stays off until Exec turns it on at the start of its loop.
            m_WaitAnim.enabled = false;

            // Restores the default clip, because a non-skip battle start replaces it with the
            // battle-start clip.
            m_CenterObject.SetOutAnimation(m_DefaultOutAnimClip);
        }

        /// <summary>
        /// Update overrider.
        /// Unity's Monobehaviour Event Function.
        /// </summary>
        public void Update() {
            // m_OpponentPanels is null until Reload fills it, so nothing is laid out before the
            // grid exists.
            if (m_OpponentPanels != null) {
                // 中央から外にあるオブジェクトは
                // 表示画面の右に行くほどアルファが落ちる.
                Vector3 pos = m_ScrollView.transform.localPosition;
                // py starts as the scroll offset from its initial height and drops by one cell
                // height per child, giving each child's height relative to the view.
                float py = pos.y - this.m_BaseScrollY;
                float height = this.m_Grid.cellHeight;

                var list = this.m_Grid.GetChildList();
                for (int i = 0, k = list.Count; i < k; ++i) {
                    // x値8分の7にして横並びに.
                    Vector3 l = list[i].localPosition;
                    // x is 7/8 of that relative height, which lays the items out diagonally. With
                    // a 200 scroll and 100 cells, children 0 to 3 get x = 175, 87.5, 0 and -87.5;
                    // the child at x = 0 is the centred one.
                    l.x = (py) * (7.0f / 8.0f);
                    list[i].localPosition = l;
                    py -= height;

                    // アルファ値というか.表示非表示用の奴をいじる.
                    var panel = m_OpponentPanels[i];
                    // The selected panel is forced to the top depth and full alpha whatever its x.
                    if (i == m_OpponentSelectIndex) {
                        // 手前と奥.
                        panel.depth = OpponentDepthTop;
                        panel.alpha = 1.0f;
                    }
                    else {
                        // Other panels get depth 20+i, so later items draw over earlier ones while
                        // staying under the selected panel's 80.
                        panel.depth = OpponentDepthBase + i;
                        // 左は表示のみ
                        if (l.x < 0.0f) {
                            // Panels on the left of centre are hidden entirely.
                            panel.alpha = 0.0f;
                        } else {
                            // 右は違う点の左.
                            float x = Mathf.Min(OpponentRightMax, l.x);
                            // Panels on the right fade linearly with distance: x = 75 gives alpha
                            // 0.5, and any x of 150 or more gives 0.
                            panel.alpha = Mathf.Lerp(1.0f, 0.0f, x / OpponentRightMax);
                        }
                    }
                }

                // 上下カーソルも動かす.
                this.m_CursorY += this.m_CursorAddY;
                // The offset ping-pongs between -10 and 10 in steps of 0.5 per frame, so one sweep
                // takes 40 frames and its speed depends on frame rate.
                if (this.m_CursorY >= CursorMoveHiehgt) {
                    this.m_CursorY = CursorMoveHiehgt;
                    this.m_CursorAddY *= -1.0f;
                } else if (this.m_CursorY <= -CursorMoveHiehgt) {
                    this.m_CursorY = -CursorMoveHiehgt;
                    this.m_CursorAddY *= -1.0f;
                }
                // The up cursor moves by +offset and the down cursor by -offset, so they move in
                // opposite directions.
                m_UpCursor.transform.localPosition = new Vector3(m_UpCursor.transform.localPosition.x, this.m_StartUpCursorY + this.m_CursorY, m_UpCursor.transform.localPosition.z);
                m_DownCursor.transform.localPosition = new Vector3(m_DownCursor.transform.localPosition.x, this.m_StartDownCursorY - this.m_CursorY, m_DownCursor.transform.localPosition.z);
            } 
        }

        /// <summary>
        /// [UIControllerBase] Exec を実装.
        /// </summary>
        /// <returns> IEnumerator型（Unityコルーチン用）. </returns>
        protected override IEnumerator Exec() {
            // The wait animation runs only while this loop accepts input.
            m_WaitAnim.enabled = true;
            // Each pass handles at most one request, in the order back, menu, refresh, battle,
            // skip, thumbnails, then yields a frame.
            while (IsExecute) {
                // Re-evaluated every frame, since BP can change through the menu or dialogs that
                // run inside this loop.
                SwitchBattleButtonActive(IsEnoughBP);
                // 戻るボタンを押されたかどうか.
                if (m_IsBack || BackButton) {
                    // 戻るボタンを押した事に.
                    // このコントローラの終了.
                    NextState = cSceneControllerPVPMain.State.Top;
                    // Clearing IsExecute ends the loop, and NextState tells the scene where to go.
                    IsExecute = false;
                } else if (m_IsMenu) {
                    m_IsMenu = false;
                    yield return GenericMenu();
                } else if (m_IsRefined) {
                    m_IsRefined = false;
                    yield return Refind();
                } else if (m_IsBattleStart) {
                    m_IsBattleStart = false;
                    cPlayer player = GameManager.ParamManager.Player;
                    // A deck over the player's cost limit blocks the battle. The dialog call is
                    // repeated while it returns true, then the loop waits until no dialog is
                    // shown.
                    if (player.PvPAttackDeck.Cost > player.DeckCost) {
                        SoundManager.PlaySE("se002");
                        while (GenericUI.ShowCommonDialog(Text.Get("QuestDeckCostOverTitle"), Text.Get("QuestDeckCostOverMain"), 3, false));
                        while (GenericUI.IsShowDialog) yield return null;
                    } else if (IsEnoughBP == false) {
                        // With no BP the battle does not start.
                        SoundManager.PlaySE("se002");
                        // ダイアログを出す.
                        yield return this.ExecBPRecoveryDialog();
                    } else {
                        // スキップかどうかで音を変える.
                        if (m_SkipEnable) {
                            // バトル開始の音をならす.
                            SoundManager.PlaySE("se1062");
                        } else {
                            // 戦闘ジングルとか?
                            SoundManager.PlaySE("se1058");
                        }
                        // The wait animation stops before the calculation so the screen looks busy
                        // only through the connecting indicator.
                        m_WaitAnim.enabled = false;
                        // Filled by the worker lambda; it is read only after the thread has been
                        // yielded and shows no error.
                        cPvpDstInfo dstInfo = null;
                        // バトル計算を初期化.
                        cBattleCalcPvp.CalcInit();
                        // サムライの取得
                        cSamurai[] rival_samurais = GetRivalSamurais();
                        GenericUI.ShowConnecting(true);
                        // BattleCalc runs through cThread. The coroutine yields the thread object
                        // and then checks its Error.
                        cThread thread = cThread.Start(() =>
                        {
                            dstInfo = this.BattleCalc(rival_samurais);      // バトル処理.
                        });
                        yield return thread;
                        GenericUI.ShowConnecting(false);
                        // On a calculation error nothing is sent to the server. The error is
                        // logged and shown, and continue returns to the loop test so the player
                        // can try again.
                        if(thread.Error != null)
                        {
                            Debug.LogError(thread.Error.Message + "\n" + thread.Error.Source + "\n" + thread.Error.StackTrace);
                            GenericUI.ShowCloseDialog(Text.Get("PvpErrorCode_ErrorTitle"), Text.Get("PvpErrorCode_BattleCalcFailed"));
                            while(GenericUI.IsShowDialog)
                            {
                                yield return null;
                            }
                            continue;
                        }

                        // Attack and defence power are summed the same way as the label in Begin:
                        // non-null, non-friend samurai only.
                        cDeck deck = GameManager.ParamManager.Player.PvPAttackDeck;
                        cDeck defenceDeck = GameManager.ParamManager.Player.PvPDefenceDeck;
                        int attackPower = Enumerable.Range(0, cPvpDeck.MAX_SAMURAI_NUM)
                            .Select(i => deck.getSamurai(i))
                            .Where(v => v != null && !v.Friend)
                            .Sum(v => v.TotalPower);

                        int defencePower = Enumerable.Range(0, cPvpDeck.MAX_SAMURAI_NUM)
                            .Select(i => defenceDeck.getSamurai(i))
                            .Where(v => v != null && !v.Friend)
                            .Sum(v => v.TotalPower);

                        // dstInfo.Log is an ArrayList. ToArray(typeof(string)) needs every entry
                        // to be a string, and the lines are joined with newlines for the server.
                        string log = string.Join("\n", (string[])dstInfo.Log.ToArray(typeof(string)));
                        // The deck number is saved before the server call, whatever its outcome.
                        GameManager.ParamManager.PvPData.SavePvPDeckNo();
                        cPvPGenericInfo apiInfo = new cPvPGenericInfo();
                        // The current rank is recorded as RankingBefore before battlePvP can
                        // change ApiInfo.
                        apiInfo.RankingBefore = ApiInfo.Rank;
                        cGameServer server = GameManager.ParamManager.GameServer;
                        // The opponent is taken from ApiInfo at the selected index, so that index
                        // must be inside the list.
                        yield return server.battlePvP(
                            apiInfo,
                            ApiInfo.OpponentPlayers[m_OpponentSelectIndex],
                            dstInfo.Victory,
                            attackPower,
                            defencePower,
                            log
                        );
                        // If the opponent cannot be battled, no result is stored and the loop
                        // keeps running.
                        if(server.ResponseCode == eApiResponseCode.PvPOpponentNoBattle)
                        {
                            SoundManager.PlaySE("se002");
                            while (GenericUI.ShowCommonDialog(Text.Get("PvPOpponentNoBattleTitle"), Text.Get("PvPOpponentNoBattleMain"), 3, false));
                            while (GenericUI.IsShowDialog) yield return null;

                            // BGM is rebuilt only when skip is off, which is the path that played
                            // se1058 before the calculation. It stops all BGM, waits one second,
                            // runs the home BGM, loads the PvP cue sheet if needed and plays it.
                            if(!m_SkipEnable)
                            {
                                SoundManager.StopBGMAll();
                                yield return new WaitForSeconds(1.0f);
                                yield return cSceneControllerHomeMain.PlayHomeBgm(true);
                                if (SoundManager.HasCueSheet(cSceneControllerPVPMain.BgmName) == false)
                                {
                                    yield return SoundManager.LoadCueSheet(cSceneControllerPVPMain.BgmName, false);
                                }
                                SoundManager.PlayBGM(cSceneControllerPVPMain.BgmName, true, string.Empty, string.Empty);
                            }
                        } else {
                            // The chosen opponent and both sides' survival data from the
                            // calculation go into apiInfo before SaveResultData.
                            apiInfo.ResultOpponentParam = ApiInfo.OpponentPlayers[m_OpponentSelectIndex];
                            apiInfo.ResultSamuraiLoss = dstInfo.PlayerSurvival;
                            apiInfo.ResultOpponentSamuraiLoss = dstInfo.RivalSurvival;
                            apiInfo.SaveResultData();
                            // If IsCancel is true, nothing is committed and the loop continues;
                            // otherwise apiInfo replaces the stored PvP info and this screen ends.
                            if (apiInfo.IsCancel == false) {
                                cGameManager.GetInstance().ParamManager.PvPData.ApiInfo = apiInfo;
                                // スキップ時は遷移が変わる.
                                if (m_SkipEnable == true) {
                                    // With skip on, the battle scene is skipped and the scene
                                    // moves straight to the Result state.
                                    NextState = cSceneControllerPVPMain.State.Result;
                                } else {
                                    // バトル直行.
                                    m_CenterObject.SetOutAnimation(m_BattleStartAnimClip);
                                    FadeOutTime = this.DurationTime;
                                    // 少し遅らせる.
                                    FadeOutDelayTime = this.DelayTime;
                                    // 相手のサム郎が隠れるよアニメさせる
                                    cGameManager.StartCoroutine(this.StartBattleAnim());
                                    // The zoom coroutine was started on cGameManager so it keeps
                                    // running after this loop ends right below. The scene string
                                    // selects the PvP mode of the battle scene.
                                    NextScene = "BattleMain?Mode=PVP_STANDARD";
                                    yield return cSceneControllerHomeMain.StopHomeBgm(true);
                                }
                                // 演出中、操作できないように
                                IsExecute = false;
                            }
                        }
                    }
                } else if (m_IsSkip) {
                    // The toggle animation also flips and saves m_SkipEnable.
                    m_IsSkip = false;
                    SoundManager.PlaySE("se001");
                    // スキップボタンが押されていた場合.
                    yield return this.SkipSwitchAnimation();
                } else {
                    // サムライボタンが押されたかどうか.
                    for (int i = 0; i < m_PlayerThumbArray.Length; i++) {
                        // A press on a player thumb opens samurai selection for that slot. A hold
                        // opens the detail popup, but only when the slot has a samurai.
                        if (m_PlayerThumbArray[i].Press) {
                            // サムライ選択画面を開く.
                            yield return SamuraiSelectOne(i);
                        }
                        else if (m_PlayerThumbArray[i].Hold && m_PlayerThumbArray[i].Samurai != null) {
                            yield return cPrefabControllerCommonUIItemInfoPopupSamurai.ExecSamuraiDetailPopUp(m_PlayerThumbArray[i].Samurai, m_ParentScene, eLayer.UI_Over, true, false, true, false);
                        }
                    }

                }

                // One frame passes per pass, so a flag raised by a handler is seen on the next
                // pass at the latest.
                yield return null;
            }
            // The wait animation stops once the loop has ended.
            m_WaitAnim.enabled = false;
        }

        #endregion

        #region BPがある前提で動かす処理

        /// <summary>
        /// 戻るの時に呼んでほしいやつ.
        /// </summary>
        public override void OnBack() {
            // Back is ignored outside Exec, so presses during animations or dialogs are not
            // queued.
            if (IsExecute == false) {
                return;
            }

            // フラグを立てる.
            this.m_IsBack = true;
        }

        /// <summary>
        /// メニューの時に呼んでほしいやつ.
        /// </summary>
        public override void OnMenu() {
            // Menu presses outside Exec are dropped the same way.
            if (IsExecute == false) {
                return;
            }

            // フラグを立てる.
            this.m_IsMenu = true;
        }
        #endregion

        #region イベント用.

        /// <summary>
        /// 更新ボタンを押した時.
        /// </summary>
        public void OnRefind() {
            // Refresh presses are accepted only while Exec runs; Exec then runs Refind.
            if (IsExecute == false) {
                return;
            }
            // フラグを立てる.
            this.m_IsRefined = true;
        }

        /// <summary>
        /// バトル開始ボタンを押した時.
        /// </summary>
        public void OnBattleStart() {
            // The flag is raised only while Exec runs; all checks on cost and BP happen in Exec.
            if (IsExecute == false) {
                return;
            }

            // フラグを立てる.
            m_IsBattleStart = true;
        }


        /// <summary>
        /// 上のカーソルを押した時.
        /// </summary>
        public void OnUpCursor() {
            // ChangePage rejects out-of-range indexes, so pressing up at index 0 does nothing.
            if (IsExecute == false) {
                return;
            }

            // センターの対象を導いて下げる.
            ChangePage(m_OpponentSelectIndex - 1);
        }

        /// <summary>
        /// 下のカーソルを押した時.
        /// </summary>
        public void OnDownCursor() {
            // Down past the last opponent is rejected by the same bounds check in ChangePage.
            if (IsExecute == false) {
                return;
            }

            // センターの対象を高くして上げる.
            ChangePage(m_OpponentSelectIndex + 1);

        }
        

        /// <summary>
        /// スキップのスイッチを押した時.
        /// </summary>
        public void OnSkip() {
            // Skip presses are dropped outside Exec; the collider is also turned off during the
            // toggle animation itself.
            if (IsExecute == false) {
                return;
            }

            // フラグを立てる.
            m_IsSkip = true;
        }

        #endregion

        #region api処理

        /// <summary>
        /// 相手の情報を「更新API」まで行う.
        /// </summary>
        /// <returns></returns>
        private IEnumerator OpponentGetAPI() {
            // API 更新と参照.
            yield return GameManager.ParamManager.GameServer.PvPListUpdate(ApiInfo);
        }

        /// <summary>
        /// 相手パネルを作る、ロードも開始する.
        /// 安定版
        /// </summary>
        /// <returns></returns>
        private IEnumerator OpponentReload() {
            // One pool of coroutines is used first for the atlas releases and, after Clear, for
            // the item loads.
            ArrayList colList = new ArrayList();
            if (m_OpponentThumbArray == null) {
                // First call: four thumbs per opponent, for example 5 opponents give 20 thumbs,
                // then one grid item per opponent.
                m_OpponentThumbArray = new cPrefabControllerCommonSamuraiThumb[MaxSamurai * ApiInfo.OpponentPlayers.Length];
                // ここではロードしない.
                yield return cPrefabControllerCommonSamuraiThumb.createArray(m_ParentScene, m_OpponentThumbArray, eLayer.UI, 1.0f);
                for (int i = 0; i < ApiInfo.OpponentPlayers.Length; i++) {
                    // オブジェクト設定
                    CreateOpponentObject(i);
                }
            } else {
                // もう使われていないオブジェクトを削除.
                for (int i = 0; i < m_OpponentThumbArray.Length; i++) {
                    // Every existing opponent thumb releases its atlas; the releases are pooled
                    // and run until all finish.
                    cCoroutine.Pool(m_OpponentThumbArray[i].releaseAtlas(), colList);
                }
                while (cCoroutine.Run(colList)) {
                    yield return null;
                }
                // 足りない分をつくる.
                if (m_OpponentThumbArray.Length < ApiInfo.OpponentPlayers.Length * MaxSamurai) {
                    // 上書きして再登録
                    List<cPrefabControllerCommonSamuraiThumb> thumbList = new List<cPrefabControllerCommonSamuraiThumb>();
                    // Only the shortfall is created. For example, 12 thumbs for 3 opponents with 5
                    // opponents now gives 8 new thumbs.
                    cPrefabControllerCommonSamuraiThumb[] newThumbs = new cPrefabControllerCommonSamuraiThumb[MaxSamurai * ApiInfo.OpponentPlayers.Length - m_OpponentThumbArray.Length];
                    yield return cPrefabControllerCommonSamuraiThumb.createArray(m_ParentScene, newThumbs, eLayer.UI, 1.0f);
                    // start = 12/4 = 3 and end = 20/4 = 5, so only items 3 and 4 are created and
                    // items 0 to 2 are reused. The array never shrinks here.
                    int start = (m_OpponentThumbArray.Length) / 4;
                    thumbList.AddRange(m_OpponentThumbArray);
                    thumbList.AddRange(newThumbs);
                    m_OpponentThumbArray = thumbList.ToArray();
                    int end = m_OpponentThumbArray.Length / 4;
                    for (int i = start; i < end; i++) {
                        // オブジェクト設定
                        CreateOpponentObject(i);
                    }
                    // 相手のパネルを取得し直す.
                    m_OpponentPanels = m_Grid.GetChildList().Select(v => v.GetComponent<UIPanel>()).ToArray();
                }
            }

            // 位置を合わせる.
            m_Grid.Reposition();
            // The grid is repositioned and the first child offered to DragBanner, which changes
            // nothing when index 0 is already selected. m_OpponentSelectIndex must be a valid grid
            // index here.
            DragBanner(m_Grid.GetChildList()[0].gameObject);

            colList.Clear();
            List<Transform> ls = m_Grid.GetChildList();
            // Only the first N grid items, N being the opponent count, get parameters, are
            // activated and start loading; all loads run together and are awaited below.
            for (int i = 0; i < ApiInfo.OpponentPlayers.Length; i++) {
                // 相手情報をセットする.
                cMbPrefabControllerPVPUIPvPVSItem item = ls[i].GetComponent<cMbPrefabControllerPVPUIPvPVSItem>();
                item.SetParam(ApiInfo.OpponentPlayers[i]);
                CSTransform.SetSafeActive(item.gameObject, true);
                cCoroutine.Pool(item.Load(), colList);
            }
            while (cCoroutine.Run(colList)) {
                yield return null;
            }
        }

        /// <summary>
        /// 再抽選.
        /// </summary>
        /// <returns></returns>
        private IEnumerator Refind() {
            // A full-screen touch blocker is on for the whole refresh and turned off at the end.
            SetGenericActive(GenericItem.FullTouch, true);
            m_RightObject.Hide();
            while (m_RightObject.IsPlaying) {
                yield return null;
            }
            GenericUI.ShowConnecting(true);
            // Unlike Reload, this always asks the server for a new list.
            yield return GameManager.ParamManager.GameServer.PvPListUpdate(ApiInfo);
            GenericUI.ShowConnecting(false);
            yield return OpponentReload();
            m_RightObject.Show();
            // The sound plays as the right-hand panel begins to show again; the blocker stays
            // until that animation ends.
            SoundManager.PlaySE("se002");
            while (m_RightObject.IsPlaying) {
                yield return null;
            }
            SetGenericActive(GenericItem.FullTouch, false);
        }

        /// <summary>
        /// バトル開始時のアニメ.
        /// </summary>
        /// <returns></returns>
        private IEnumerator StartBattleAnim() {
            // Counts down 0.2 s in frame time, matching FadeOutDelayTime set when the battle
            // started.
            float delay = DelayTime;
            while (delay > 0.0f) {
                delay -= Time.deltaTime;
                yield return null;
            }

            // どんどんズームする.
            float start = StartCameraSize;
            float end = EndCameraSize;
            float duration = DurationTime;
            float time = 0.0f;
            // Zooms by lerping the size over 0.5 s; at 0.25 s the size is 0.9.
            while (duration > time) {
                m_Camera.orthographicSize = Mathf.Lerp(start, end, time / duration);
                time += Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// 相手のサム郎情報の配列をゲット.
        /// </summary>
        /// <returns></returns>
        private cSamurai[] GetRivalSamurais() {
            // 選択しているオブジェクトのコントローラを取得
            cMbPrefabControllerPVPUIPvPVSItem item = m_Grid.GetChildList()[m_OpponentSelectIndex].GetComponent<cMbPrefabControllerPVPUIPvPVSItem>();
            // The rivals come from the selected grid item, which OpponentReload filled from
            // ApiInfo in the same order.
            return item.Samurais;
        }

        /// <summary>
        /// Runs on the cThread worker. It writes the attack deck and the rivals into SrcInfo, runs
        /// cBattleCalcPvp.Calc and returns the DstInfo it produced.
        /// </summary>
        private cPvpDstInfo BattleCalc(cSamurai[] rival_samurais) {
            cPvPData PvPData = GameManager.ParamManager.PvPData;
            cDeck deck = GameManager.ParamManager.Player.PvPAttackDeck;
            // バトルパラメータ作成.
            cPvpSrcInfo srcInfo = PvPData.SrcInfo;
            // All MAX_SAMURAI_NUM attack slots are copied, including null and friend entries.
            for (int i = 0; i < cPvpDeck.MAX_SAMURAI_NUM; ++i) {
                srcInfo.setSamurai(i, deck.getSamurai(i));
            }
            for (int i = 0; i < rival_samurais.Length; ++i) {
                srcInfo.setRival(i, rival_samurais[i]);
            }
            // Every rival slot from the rival count up to MAX_SAMURAI_NUM is set to null, so each
            // slot is written for this battle.
            for (int i = rival_samurais.Length; i < cPvpDeck.MAX_SAMURAI_NUM; ++i) {
                srcInfo.setRival(i, null);
            }
            // SrcInfo is assigned back before Calc reads PvPData.
            PvPData.SrcInfo = srcInfo;

            // バトル.
            cBattleCalcPvp.Calc(PvPData);

            // The result is read from PvPData after Calc, so callers get the data from this run.
            return PvPData.DstInfo;
        }
        #endregion

        #region BPに関する処理

        /// <summary>
        /// BPが0の時に開くダイアログ.
        /// </summary>
        /// <returns></returns>
        private IEnumerator ExecBPRecoveryDialog()
        {
            yield break;
        }

        /// <summary>
        /// BPが0の時にバトル開始ボタンを押した時も第三の位置にあるバトル開始ボタンを暗くしたい.
        /// </summary>
        /// <param name="isEnable"></param>
        private void SwitchBattleButtonActive(bool isEnable) {
            // もし、BPが0ならば.
            CSTransform.SetSafeActive(m_BPWarning, !isEnable);
            // Without BP the warning shows, the button stops taking touches and its sprite turns
            // gray; with BP all three are reversed.
            m_BattleStartCollider.enabled = isEnable;
            m_ButtonSprite.color = isEnable ? Color.white : Color.gray;
        }

        #endregion

        #region スキップ切り替えの処理

        /// <summary>
        /// ドラッグしたレンガのゲームオブジェクト受け取って、
        /// 現在選択中の相手を更新.
        /// </summary>
        /// <param name="obj"></param>
        public void DragBanner(GameObject obj) {
            // DragBanner is the onCenter callback. It returns early when the centred item is
            // already selected, so the sound and centring do not repeat.
            List<Transform> ls = m_Grid.GetChildList();
            if (ls[m_OpponentSelectIndex] == obj.transform) {
                return;
            }
            // FindIndex looks up the centred transform among the grid children, and ChangePage
            // then applies that index.
            m_OpponentSelectIndex = ls.FindIndex(v => v == obj.transform);
            ChangePage(m_OpponentSelectIndex);
        }

        /// <summary>
        /// 指定したページに遷移する.
        /// </summary>
        /// <param name="index"></param>
        private void ChangePage(int index) {
            // The bound is the opponent count rather than the grid child count, so items beyond
            // the current list can't be selected.
            if (index < 0 || index >= ApiInfo.OpponentPlayers.Length) {
                return;
            }
            // The index is stored before centring, so Update draws the new selection on top from
            // the next frame.
            m_OpponentSelectIndex = index;
            // センターにもってくる.
            m_CenterOnChild.CenterOn(m_Grid.GetChildList()[index].transform);
            // 効果音だして画面の状態チェック.
            SoundManager.PlaySE("se015");
            // The cursors are updated for the new index.
            CheckCursor();
        }

        /// <summary>
        /// カーソルの状態管理
        /// </summary>
        private void CheckCursor() {
            // 移動可能な対戦相手がいない場合カーソルを表示しない
            CSTransform.SetSafeActive(m_UpCursor.gameObject, 0 < m_OpponentSelectIndex);
            // Up shows only above index 0 and down only below the last opponent, so with a single
            // opponent both are hidden.
            CSTransform.SetSafeActive(m_DownCursor.gameObject, m_OpponentSelectIndex < ApiInfo.OpponentPlayers.Length - 1);
        }

        /// <summary>
        /// スキップ切り替えボタンのアニメーション.
        /// </summary>
        /// <returns></returns>
        private IEnumerator SkipSwitchAnimation() {
            // スキップボタンの押下判定消しておく.
            m_SkipButtonCollider.enabled = false;

            float time = 0.0f;

            // value is +27 when skip is currently off, because it is about to turn on, and -27
            // when it is on, matching Reload, which places the button at +27 when skip is enabled.
            float value = SkipPosionX * (!m_SkipEnable ? 1 : -1);

            while (time < SkipButtomMoveTime) {
                time += Time.deltaTime;
                float rate = (time / SkipButtomMoveTime);

                // Lerps from -value to value over 0.1 s, so the button slides from one side to the
                // other.
                float move_value = Mathf.Lerp(-value, value, rate);

                m_SkipButton.localPosition = new Vector3(move_value, m_SkipButton.localPosition.y, 0.0f);
                yield return null;
            }
            // The final position is set exactly after the loop, because the last frame's time can
            // stop short of or pass the end.
            m_SkipButton.localPosition = new Vector3(value, m_SkipButton.localPosition.y, 0.0f);

            m_SkipButtonCollider.enabled = true;

            // スキップ有効値を変える.
            m_SkipEnable = !m_SkipEnable;

            // Stored as 1 for on and 0 for off, the same key and values that Reload reads.
            PlayerPrefs.SetInt("PVP_SKIP_ENABLE_STRING", !m_SkipEnable ? 0 : 1);
        }

        /// <summary>
        /// 対戦相手のオブジェクトを作る(オブジェクトを作るだけ、設定しない).
        /// </summary>
        /// <param name="index"></param>
        private void CreateOpponentObject(int index) {
            // Each opponent item is a copy of m_OpponentBase added to the grid, with its local
            // position and scale reset so Reposition and Update alone place it.
            GameObject opponent = Instantiate(m_OpponentBase) as GameObject;
            m_Grid.AddChild(opponent.transform);
            opponent.transform.localPosition = Vector3.zero;
            opponent.transform.localScale = Vector3.one;
            cMbPrefabControllerPVPUIPvPVSItem item = opponent.GetComponent<cMbPrefabControllerPVPUIPvPVSItem>();
            // Each item gets the shared thumb array and its start offset: item 2 starts at index 8
            // and uses thumbs 8 to 11.
            item.SetThumb(m_OpponentThumbArray, index * MaxSamurai);
        }

        #endregion

        #region サムライ選択画面の処理
        /// <summary>
        /// サムライ選択画面用のプレハブをセットする.
        /// </summary>
        /// <param name="selectSamuraiButton"></param>
        public void SetSelectSamuraiPrefab(cPrefabControllerPvPSelectSamuraiButton selectSamuraiButton)
        {
            m_SelectSamuraiButton = selectSamuraiButton;
            // 全てのオブジェクトの奥行きを0にしておく.
            var children = m_SelectSamuraiButton.Object.GetComponentsInChildren<Transform>();
            foreach (var child in children) {
                var pos = child.localPosition;
                child.localPosition = new Vector3(pos.x, pos.y, 0.0f);
            } 
        }

        /// <summary>
        /// まるまる入った親から取り出してくる.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private cMbUIControlButton GetButton(string name)
        {
            // Looks only among direct children by name. If the child exists, it must contain at
            // least one cMbUIControlButton; inactive ones count.
            Transform child = m_SelectSamuraiButton.Object.transform.FindChild(name);
            if(child == null){
                return null;
            }
            return child.GetComponentsInChildren<cMbUIControlButton>(true)[0];
        }

#region サムライ選択中.

        /// <summary>
        /// サムライを一つ選択.
        /// </summary>
        /// <param name="index">番号.</param>
        /// <returns></returns>
        private IEnumerator SamuraiSelectOne(int index) {
            // Hides this screen and its header items while the selection dialog is shown.
            Hide();
            SetGenericActive(GenericItem.Menu, false);
            SetGenericActive(GenericItem.Back, false);
            SetGenericActive(GenericItem.Bp, false);
            SetGenericActive(GenericItem.Title, false);
            // 選択用のプレハブを表示.
            m_SelectSamuraiButton.Show();

            cDeck deck = GameManager.ParamManager.Player.PvPAttackDeck;
            // The dialog is created for this slot index and the PvP attack deck, then run until it
            // finishes.
            yield return m_SelectSamurai.CreateDialogSamurai(1, index, cPrefabControllerHomeUIPartyOrganizationDialog.Type.PvP, deck);
            yield return m_SelectSamurai.execute();
            
            m_SelectSamuraiButton.Hide();
            // トップへ戻る
            bool isUpdate = Enumerable.Range(0, cPvpDeck.MAX_SAMURAI_NUM).Any(v => deck.getSamurai(v) != null && !deck.getSamurai(v).Friend && deck.getSamurai(v).Serial != 0);
            // キャンセルした場合は情報は変更されていないので再取得を行わない
            if(isUpdate)
            {
                // API 更新と参照.
                yield return GameManager.ParamManager.GameServer.setPvPDeck(true);
            }
            // A NextScene set by the dialog ends Exec so the scene can change; nothing else is
            // redrawn.
            NextScene = m_SelectSamurai.NextScene;
            if (!string.IsNullOrEmpty(NextScene))
            {
                IsExecute = false;
                yield break;
            }
            // Otherwise Begin and Reload rebuild the labels, thumbs and flags, BP is shown again
            // and the screen is shown.
            Begin();
            yield return Reload();
            SetGenericActive(GenericItem.Bp, true);
            Show();
        }
#endregion

#endregion
    }
}
