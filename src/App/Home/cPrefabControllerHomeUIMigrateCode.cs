/*
 * Drives the screen that issues and copies an account migration code. The screen has two panels:
 * an issue panel shown first and an export panel that holds the code and its expiry. Update polls
 * the buttons of whichever panel is active into press flags, and the caller reads them through the
 * properties. The caller then runs Export, Copy or executeMenu. Change is the single place that
 * swaps panels: it clears both press flags, resets the scroll view and picks the title. A
 * successful Export fills the labels, switches to the export panel and turns the return flag off.
 */
using System.Collections;
using UnityEngine;
using Samurai.App.Home;
using Samurai.UI;

namespace Samurai.App.Home
{
    /// <summary>
    /// UIMigrateCode.prefab 操作クラス.
    /// </summary>
    public class cPrefabControllerHomeUIMigrateCode : aPrefabController
    {
        /// <summary>
        /// 発行ボタン制御インターフェース.
        /// </summary>
        private cMbUIControlButton m_IssueButton = null;

        /// <summary>
        /// コピーボタン制御インターフェース.
        /// </summary>
        private cMbUIControlButton m_CopyButton = null;

        /// <summary>
        /// スクロールビュー.
        /// </summary>
        private UIScrollView m_ScrollView = null;

        /// <summary>
        /// タイトルラベル.
        /// </summary>
        private UILabel m_Title = null;

        /// <summary>
        /// 引継ぎコード.
        /// </summary>
        private UILabel m_PassCode = null;

        /// <summary>
        /// 引継ぎの期限日付.
        /// </summary>
        private UILabel m_Date = null;

        /// <summary>
        /// 発行ボタン表示アクティブフラグを格納するオブジェクト.
        /// </summary>
        private GameObject m_IssueObject = null;

        /// <summary>
        /// コピーボタン表示アクティブフラグを格納するオブジェクト.
        /// </summary>
        private GameObject m_ExportObject = null;

        /// <summary>
        /// メニューボタン制御インターフェース.
        /// </summary>
        private cMbUIControlButton m_MenuButton = null;

        /// <summary>
        /// メニューボタンステータス.
        /// </summary>
        private bool m_PressMenu = false;

        /// <summary>
        /// 戻るボタン制御インターフェース.
        /// </summary>
        private cMbUIControlButton m_ReturnButton = null;

        /// <summary>
        /// 戻るボタンステータス.
        /// </summary>
        private bool m_PressReturn = false;

        /// <summary>
        /// 戻るボタン有効フラグ状態.
        /// </summary>
        private bool m_EnableReturn = true;

        /// <summary>
        /// 遷移先シーン.
        /// </summary>
        private string m_NextScene = null;

        /// <summary>
        /// 発行ボタンステータス.
        /// </summary>
        private bool m_IssueButtonPress = false;

        /// <summary>
        /// コピーボタンステータス.
        /// </summary>
        private bool m_CopyButtonPress = false;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public cPrefabControllerHomeUIMigrateCode(aSceneController parentScene) : base(parentScene)
        {
        }

        /// <summary>
        /// 遷移先シーン名.
        /// </summary>
        public string NextScene
        {
            get
            {
                return this.m_NextScene;
            }
        }

        /// <summary>
        /// 発行押下フラグ.
        /// </summary>
        public bool PressIssue
        {
            get
            {
                return this.m_IssueButtonPress;
            }
        }

        /// <summary>
        /// コピー押下フラグ.
        /// </summary>
        public bool PressCopy
        {
            get
            {
                return this.m_CopyButtonPress;
            }
        }

        /// <summary>
        /// メニュー押下フラグ.
        /// </summary>
        public bool PressMenu
        {
            get
            {
                return this.m_PressMenu;
            }
        }

        /// <summary>
        /// キャンセル押下フラグ.
        /// </summary>
        public bool PressReturn
        {
            get
            {
                return this.m_PressReturn;
            }
        }

        /// <summary>
        /// キャンセルボタンの有効状態を取得.
        /// </summary>
        public bool EnableReturn
        {
            get
            {
                // The result is true while BackButton is false or m_EnableReturn is still set.
                // After a successful Export clears m_EnableReturn, it follows BackButton alone and
                // is false exactly while BackButton is true.
                return this.BackButton == false || this.m_EnableReturn;
            }
        }

        /// <summary>
        /// 引継ぎコードプレハブのロード.
        /// </summary>
        public IEnumerator Create()
        {
            cResourceManager rm = this.ParentScene.ResourceManager;
            cAssetBundle ab = rm.Load("UI/Home/UIMigrateCode");
            // The bundle's Object is read only after loading finishes, so this waits one frame at
            // a time until IsLoading clears.
            while (ab.IsLoading == true)
            {
                yield return null;
            }
            rm.InstantiatePrefabUI(ab.Object, this, eLayer.UI);
            // The bundle is unloaded right after its prefab has been instantiated.
            ab.Unload();
        }

        /// <summary>
        /// awake.
        /// </summary>
        public override void Awake()
        {
            cMbUIControlIndexer indexer = this.Object.GetComponent<cMbUIControlIndexer>();
            this.m_IssueButton = indexer.getComponent<cMbUIControlButton>("IssueButton");
            this.m_CopyButton = indexer.getComponent<cMbUIControlButton>("CopyButton");
            this.m_MenuButton = indexer.getUIController<cMbUIControlButton>("MenuButton");
            this.m_ReturnButton = indexer.getUIController<cMbUIControlButton>("ReturnButton");
            this.m_IssueObject = indexer.getGameObject("Issue");
            this.m_ExportObject = indexer.getGameObject("Export");
            this.m_ScrollView = indexer.getGameObject("ScrollView").GetComponent<UIScrollView>();
            this.m_Title = indexer.getGameObject("Title").GetComponent<UILabel>();
            this.m_PassCode = indexer.getGameObject("PassCode").GetComponent<UILabel>();
            this.m_Date = indexer.getGameObject("Date").GetComponent<UILabel>();

            // Change reads m_ScrollView and m_Title, so it must run after the lookups above.
            // Passing false makes the issue panel the starting view, with both press flags
            // cleared.
            this.ShowInit();
            this.Change(false);
        }

        /// <summary>
        /// start.
        /// </summary>
        public override void Start()
        {
            this.InitializeEnd();
        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Update()
        {
            // Before initialisation, or while an animation plays, nothing is sampled and every
            // press flag keeps the value it had on the last sampled frame.
            if (this.IsInitialize == false)
            {
                return;
            }

            if (this.IsPlaying == true)
            {
                return;
            }

            // Only the button of the active panel is sampled. The other panel's flag is left
            // alone, and Change has already set it to false.
            if (this.m_IssueObject.activeSelf == true)
            {
                // A flag is true only on a frame where the button reports Release, so it acts as a
                // one-frame trigger rather than a held state.
                this.m_IssueButtonPress = this.m_IssueButton.State == eBtnState.Release;
            }
            else if(this.m_ExportObject.activeSelf == true)
            {
                this.m_CopyButtonPress = this.m_CopyButton.State == eBtnState.Release;
            }

            // The menu and return buttons are sampled on every eligible frame, whichever panel is
            // active.
            this.m_PressMenu = this.m_MenuButton.State == eBtnState.Release;
            this.m_PressReturn = this.m_ReturnButton.State == eBtnState.Release;
        }

        /// <summary>
        /// 表示状態を切り替えます.
        /// </summary>
        public void Change(bool export)
        {
            // Both flags are cleared so that a press seen on the previous panel does not fire
            // again on the new one.
            this.m_IssueButtonPress = this.m_CopyButtonPress = false;

            CSTransform.SetSafeActive(this.m_IssueObject, !export);
            CSTransform.SetSafeActive(this.m_ExportObject, export);
            this.m_ScrollView.ResetPosition();
            // The issue panel uses OptionMigrateTitle1 and the export panel uses
            // OptionMigrateTitle2.
            this.m_Title.text = (export == false)
                ? Text.Get("OptionMigrateTitle1")
                : Text.Get("OptionMigrateTitle2");
        }

        /// <summary>
        /// 引継ぎコードを発行します.
        /// </summary>
        public IEnumerator Export()
        {
            Network.cNetworkManager net = Network.cNetworkManager.GetInstance();
            // The request is awaited to completion. Result, Passcode and PasscodeLimit are read
            // from the manager afterwards.
            yield return cGameManager.StartCoroutine(net.RequestPasscode());
            // On failure nothing changes: the issue panel stays up and return stays enabled.
            if (net.Result == true)
            {
                Network.cGameServer server = this.GameManager.ParamManager.GameServer;
                // These two server coroutines run one after the other and finish before
                // server.Time is read below.
                yield return cGameManager.StartCoroutine(server.setLocalNotification());
                yield return cGameManager.StartCoroutine(server.setOptionParam());
                Common.cTime time = new Common.cTime(server.Time);
                // The expiry is the server time plus PasscodeLimit, cast to int and passed as the
                // fourth argument of add.
                time.add(0, 0, 0, (int)net.PasscodeLimit);

                this.m_PassCode.text = net.Passcode;
                // The year is taken modulo 100, so only its last two digits reach the
                // OptionMigrateLimit format string, followed by month, day, hour and minute.
                this.m_Date.text = string.Format(Text.Get("OptionMigrateLimit"),
                    time.Year % 100, time.Month, time.Day, time.Hour, time.Minute);
                this.Change(true);

                // Once a code has been issued, EnableReturn reports false whenever BackButton is
                // true.
                this.m_EnableReturn = false;
            }
        }

        /// <summary>
        /// 引継ぎコードをコピーします.
        /// </summary>
        public IEnumerator Copy()
        {
            // This copies whatever the PassCode label currently shows. That is the issued code
            // only after a successful Export.
            cClipboard.ExportText(this.m_PassCode.text);
            this.ParentScene.GenericUI.ShowOkDialog(Text.Get("OptionMigrateCopyTitle"), Text.Get("OptionMigrateCopyMain"));
            // Control returns only after the OK dialog has been closed.
            while (this.ParentScene.GenericUI.IsShowDialog == true)
            {
                yield return null;
            }
        }

        /// <summary>
        /// [メニュー起動][セーブ][キャンセル][戻る]ボタンのハンドリング.
        /// </summary>
        public IEnumerator executeMenu()
        {
            // The field is reset first, so the caller sees an empty string if the menu closes
            // without choosing a scene.
            this.m_NextScene = string.Empty;

            //==================================================
            // メニュー起動実行.
            //==================================================
            this.GenericUI.ShowGenericMenu();
            while (this.GenericUI.IsGenericMenuShow == true)
            {
                //==================================================
                // サブ画面の終了検知.
                //==================================================
                { // Genericのアクションのチェック.
                    string newNextScene = this.GenericUI.GetNextSceneName();
                    // As soon as the menu reports a non-empty scene name, the loop stops without
                    // waiting for the menu to close.
                    if (newNextScene != string.Empty)
                    {
                        this.m_NextScene = newNextScene;
                        break;
                    }
                }

                yield return null;
            }
        }
    }
}
