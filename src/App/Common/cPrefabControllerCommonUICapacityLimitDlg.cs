/*
 * Runs a modal dialog telling the player that samurai or weapon capacity is full and reports which
 * of its three buttons was chosen. A caller starts the execute coroutine, which waits for
 * initialization, fills the texts for samurai or weapons, shows the dialog and then polls the
 * buttons once per frame. When a button is released it records Reaction and, for the list button,
 * a NextScene name carrying a caller code derived from the current scene. It then hides the dialog
 * and waits for the hide to finish. GetCallerSceneName turns that caller code back into a scene
 * name for the way back.
 */
using System.Collections.Generic;
using System.Collections;

namespace Samurai.App.Common
{
    /// <summary>
    /// キャパシティ上限を表示してますよダイアログ.
    /// </summary>
    public class cPrefabControllerCommonUICapacityLimitDlg : aPrefabController
    {
        #region 列挙型.
        /// <summary>
        /// 呼び出し元.(seanceに渡す値)
        /// </summary>
        public enum eCaller
        {
            /// <summary>
            /// なし.
            /// </summary>
            None = 0,

            /// <summary>
            /// 忍クエストから.
            /// </summary>
            Quest,

            /// <summary>
            /// ツクヨミ回廊から.
            /// </summary>
            Tower,

            /// <summary>
            /// ガチャから.
            /// </summary>
            Gacha,

            /// <summary>
            /// 装備・強化から.
            /// </summary>
            GrowthDetail,

            /// <summary>
            /// 鍛冶から.
            /// </summary>
            Smith,
        }

        /// <summary>
        /// 選択したボタンの情報.
        /// </summary>
        public enum eReaction
        {
            /// <summary>
            /// 閉じるボタン
            /// </summary>
            Close,

            /// <summary>
            /// 侍/武器一覧
            /// </summary>
            ToList,

            /// <summary>
            /// 容量拡張
            /// </summary>
            Extension,
        }
        #endregion

        /// <summary>
        /// 選択したボタン.
        /// </summary>
        private eReaction m_Reaction;

        /// <summary>
        /// 選択したボタン.
        /// </summary>
        public eReaction Reaction { get { return m_Reaction; } }

        // 表示に使用したインデクサ
        private Samurai.UI.cMbUIControlIndexer m_Indexer = null;

        // ボタン
        private Samurai.UI.cMbUIControlButton m_CloseButton     = null;    /// 閉じる
        private Samurai.UI.cMbUIControlButton m_ListButton      = null;    /// 一覧画面へ
        private Samurai.UI.cMbUIControlButton m_ExtensionButton = null;    /// 拡張容量

        // ラベル類
        private UILabel m_Info  = null;    /// 拡張ボタン右の説明文
        private UILabel m_Count = null;    /// 所持数/想定所持数
        private UILabel m_Title = null;    /// タイトル

        /// <summary>
        /// SetUp switches this sprite between the samurai list and weapon list button images.
        /// </summary>
        private UISprite m_ListButtonSprite = null; /// 一覧画面へボタンのスプライト

        // 次のシーン(呼び出し元によって分岐する)
        private string m_NextScene = string.Empty;

        /// <summary>
        /// 次のシーン.
        /// </summary>
        public string NextScene { get { return m_NextScene; } }

        /// <summary>
        /// 閉じるが押された.
        /// </summary>
        public bool PressClose
        {
            get
            {
                // Close also counts when the base class reports BackButton, so the back action
                // ends the dialog the same way as the close button.
                return this.m_CloseButton.State == eBtnState.Release || this.BackButton;
            }
        }

        /// <summary>
        /// 一覧へが押された.
        /// </summary>
        public bool PressList
        {
            get
            {
                // True only while the button reads Release, which execute samples once per frame.
                return this.m_ListButton.State == eBtnState.Release;
            }
        }

        /// <summary>
        /// 拡張ボタンが押された.
        /// </summary>
        public bool PressExtension
        {
            get
            {
                return this.m_ExtensionButton.State == eBtnState.Release;
            }
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="parentScene">親シーン.</param>
        public cPrefabControllerCommonUICapacityLimitDlg(aSceneController parentScene)
            : base(parentScene)
        {
        }

        /// <summary>
        /// 生成.
        /// </summary>
        public IEnumerator Create( eLayer layer = eLayer.UI )
        {
            var rm = this.ParentScene.ResourceManager;
            // Same load, wait, instantiate and unload sequence as the other common prefabs; the
            // layer argument lets the caller place the dialog on a layer other than UI.
            var ab = rm.Load("UI/Common/UICapacityLimitDlg");
            while (ab.IsLoading) { yield return null; }

            rm.InstantiatePrefabUI(ab.Object, this, layer);
            ab.Unload(false);
        }

        /// <summary>
        /// 最初に行う初期化.
        /// </summary>
        public override void Awake()
        {
            //UIの設定
            this.m_Indexer           = this.Object.GetComponent<Samurai.UI.cMbUIControlIndexer>();
            // Buttons come through getUIController, while the labels and the sprite come through
            // getComponent.
            this.m_CloseButton       = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("CloseButton");
            this.m_ListButton        = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("ListButton");
            this.m_ExtensionButton   = this.m_Indexer.getUIController<Samurai.UI.cMbUIControlButton>("ExtensionButton");
            this.m_Info              = this.m_Indexer.getComponent<UILabel>("Info");
            this.m_Count             = this.m_Indexer.getComponent<UILabel>("Count");
            this.m_Title             = this.m_Indexer.getComponent<UILabel>("Title");
            this.m_ListButtonSprite  = this.m_Indexer.getComponent<UISprite>("ListButtonSprite");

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
        /// 表示確定後の初期化.
        /// </summary>
        private void SetUp( bool is_samurai )
        {
            // Player counts are read at the moment execute runs, so the text reflects that moment.
            cPlayer player = GameManager.ParamManager.Player;

            this.m_Info.text    = (is_samurai) ? Text.Get("HomeCapacityLimitTextSamurai") : Text.Get("HomeCapacityLimitTextWeapon");
            this.m_Title.text   = (is_samurai) ? Text.Get("HomeCapacityLimitTitleSamurai") : Text.Get("HomeCapacityLimitTitleWeapon");
            string count_text   = (is_samurai) ? Text.Get("HomeCapacityLimitSamuraiNum") : Text.Get("HomeCapacityLimitWeaponNum");
            int count           = (is_samurai) ? player.NormalSamuraiCount : player.NormalWeaponCount;
            int slot_count      = (is_samurai) ? player.SamuraiSlotCount : player.WeaponSlotCount;
            // The format text receives the owned count as argument 0 and the slot count as
            // argument 1, for example 100 samurai in 100 slots.
            this.m_Count.text   = string.Format(count_text, count, slot_count);
            
            this.m_ListButtonSprite.spriteName = (is_samurai) ? "ibtn_d_samurailist" : "ibtn_d_weaponlist";
        }

        /// <summary>
        /// 動いてる間は更新処理を回さないように注意.
        /// </summary>
        public override void Update()
        {
            //初期化&show待ち
            if (!this.IsInitialize) { return; }
            if (this.IsPlaying) { return; }
        }

        //-------------------------------------------------------------------
        /// <summary>
        /// 実行.
        /// </summary>
        public IEnumerator execute( bool is_samurai )
        {
            //初期化待ち
            while(!this.IsInitialize)
            {
                // SetUp needs the labels that Awake looks up, so nothing is shown until
                // initialization is done.
                yield return null;
            }

            this.SetUp(is_samurai);
            this.Show(0.0f);
            SoundManager.PlaySE("se009");

            // Polls once per frame in the order close, list, extension; if two buttons read
            // Release in the same frame, the earlier check wins.
            while (true)
            {
                // 閉じるが押された
                if(this.PressClose)
                {
                    this.m_Reaction  = eReaction.Close;
                    // Close and Extension leave NextScene empty; only ToList names a scene.
                    this.m_NextScene = string.Empty;
                    break;
                }

                // 一覧へが押された
                if(this.PressList)
                {
                    this.m_Reaction  = eReaction.ToList;
                    // Example: the weapon dialog opened from a scene named HomeGacha gives
                    // HomeWeaponList?FromQapacityLimitDialog=3, while a scene matching no prefix
                    // gives plain HomeWeaponList.
                    this.m_NextScene = (is_samurai ? "HomeUnitGrowthDetail" : "HomeWeaponList") + this.GetNextSceneParam();
                    break;
                }

                // 拡張ボタンが押された
                if(this.PressExtension)
                {
                    this.m_Reaction  = eReaction.Extension;
                    this.m_NextScene = string.Empty;
                    break;
                }

                yield return null;
            }

            // Reaction and NextScene are already set, but the coroutine ends only after the hide
            // stops playing, so callers read them once it has finished.
            this.Hide(0.0f);
            while (this.IsPlaying)
            {
                yield return null;
            }
        }

        /// <summary>
        /// 次のSeanceへ渡す値を抽出.
        /// </summary>
        /// <returns>次のシーンへ渡す値.</returns>
        private string GetNextSceneParam()
        {
            // 現在動いているシーンを調べる
            string scene_name = SceneManager.CurrentSceneName;
            // Prefixes are tested in order and the first match wins; a scene name matching none
            // leaves None.
            eCaller caller = eCaller.None;
            if(scene_name.StartsWith("HomeQuestSelect"))
            {
                caller = eCaller.Quest;
            }
            else if(scene_name.StartsWith("TowerMain"))
            {
                caller = eCaller.Tower;
            }
            else if(scene_name.StartsWith("HomeGacha"))
            {
                caller = eCaller.Gacha;
            }
            else if(scene_name.StartsWith("HomeUnitGrowthDetail"))
            {
                caller = eCaller.GrowthDetail;
            }
            else if(scene_name.StartsWith("HomeSmith"))
            {
                caller = eCaller.Smith;
            }

            // Appends the enum's integer value, Quest 1 through Smith 5; None gives an empty
            // string.
            return (caller != eCaller.None) ? "?FromQapacityLimitDialog=" + ((int)caller) : string.Empty;
        }

        /// <summary>
        /// 呼び出し元からシーン名を取得.
        /// </summary>
        public static string GetCallerSceneName( int SceneParam )
        {
            // The integer is cast without a range check; values with no matching case, including
            // 0, fall through to the empty string.
            eCaller caller = (eCaller)SceneParam;

            switch(caller)
            {
                case eCaller.Quest:         return "HomeQuestSelect";
                // Tower is the only caller whose return name carries its own query parameter.
                case eCaller.Tower:         return "TowerMain?fromKunoichiDetail=true";
                case eCaller.Gacha:         return "HomeGacha";
                case eCaller.GrowthDetail:  return "HomeUnitGrowthDetail";
                case eCaller.Smith:         return "HomeSmith";
            }

            return string.Empty;
        }
    }
}
