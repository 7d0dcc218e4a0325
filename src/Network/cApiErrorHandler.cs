/*
 * Three error handlers for the shared aErrorHandler flow. errorCheck inspects a finished cWWW
 * response and records a message and, for API calls, an error code. ErrorDialog then runs as a
 * coroutine and uses that state to show a matching dialog. isError is true whenever the message
 * differs from string.Empty. cApiErrorHandler classifies API failures by timeout, HTTP status and
 * JSON body and picks a dialog per code. cDlcErrorHandler covers downloads with fixed or computed
 * messages. cWebContentErrorHandler shows nothing: it only logs the message and always reports
 * retry as chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App;
using Samurai.ErrorLog;
using MiniJSON;

namespace Samurai.Network
{
    /// <summary>
    /// APIエラーハンドラ
    /// </summary>
    public class cApiErrorHandler : aErrorHandler
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public enum eErrorCode : int
        {
            None,                       // 0 : エラー無し
            AppVersion,                 // 1 : App バージョンチェック
            DLCVersion,                 // 2 : DLC バージョンチェック
            Maintenance,                // 3 : メンテナンス
            /// <summary>
            /// Set for a 401 on a request that has authCheck. That path marks the manager's access
            /// token invalid and leaves the message empty, and ErrorDialog does nothing for this
            /// code.
            /// </summary>
            Unauthorized,               // 4 : 未知のエラー（401）
            RetryPermitError,           // 5 : リトライ可能なエラー
            RetryNoPermitError,         // 6 : リトライ不可なエラー
            CancelMessage,              // 7 : キャンセルメッセージ

            /// <summary>
            /// Set only for a 401 on a request without authCheck when a callback was supplied.
            /// ErrorDialog then shows a return dialog and runs that callback after it closes.
            /// </summary>
            UnauthorizedOfAccessToken,  // 8 : アクセストークンに対する未知のエラー（401）
        }

        #region 変数

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_errorstr = string.Empty;

        /// <summary>
        /// マネージャ
        /// </summary>
        private readonly cNetworkManager m_manager;

        /// <summary>
        /// リクエスト
        /// </summary>
        private readonly cNetworkRequest m_request;

        /// <summary>
        /// メッセージを表示しない
        /// </summary>
        private readonly bool m_noMessage;

        /// <summary>
        /// アクセストークン取得エラーのコールバック
        /// </summary>
        private readonly Action m_unauthorizedOfAccessTokenCallback;

        /// <summary>
        /// レスポンスのオリジナルのヘッダ情報
        /// </summary>
        private Dictionary<string, string> m_responseHeaders;

        /// <summary>
        /// ベースエラー
        /// </summary>
        private string m_errorFromWWW;

        /// <summary>
        /// jsonデータ
        /// </summary>
        private string m_json;

        /// <summary>
        /// エラーコード
        /// </summary>
        private eErrorCode m_ErrorCode;

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        private bool m_isRetrySelected;

        #endregion 変数

        #region プロパティ

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string error
        {
            // NoMessageProcess clears this after logging it, so after a suppressed dialog it reads
            // empty.
            get { return m_errorstr; }
        }

        /// <summary>
        /// エラーコード
        /// </summary>
        public eErrorCode ErrorCode
        {
            get { return m_ErrorCode; }
        }

        #endregion プロパティ

        #region aErrorHandlerのI/F

        /// <summary>
        /// エラー有り
        /// </summary>
        public override bool isError
        {
            get
            {
                // Only a non-empty message signals an error. A code set with an empty message,
                // such as Unauthorized, does not count as an error.
                return m_errorstr != string.Empty;
            }
        }

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        public override bool isRetrySelected
        {
            get
            {
                // Written by the retry/return dialog's callback in ErrorDialog; only the
                // RetryPermitError case sets it.
                return m_isRetrySelected;
            }
        }

        #endregion aErrorHandlerのI/F

        #region 生成/破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="request">cApiRequest</param>
        /// <param name="noMessage">メッセージを表示せず、エラーログの登録のみ行います</param>
        /// <param name="unauthorizedOfAccessTokenCallback">アクセストークン取得エラーのコールバック</param>
        public cApiErrorHandler(cNetworkRequest request, bool noMessage, Action unauthorizedOfAccessTokenCallback = null)
        {
            // errorCheckSub uses the manager to mark the access token invalid on a 401.
            m_manager = cNetworkManager.GetInstance();
            m_request = request;
            m_noMessage = noMessage;
            // Optional. When it is null, a 401 on a request without authCheck gets no code of its
            // own and falls through to the body and status checks.
            m_unauthorizedOfAccessTokenCallback = unauthorizedOfAccessTokenCallback;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="noMessage">メッセージを表示せず、エラーログの登録のみ行います</param>
        public cApiErrorHandler(eErrorCode errorCode, bool noMessage)
        {
            m_manager = cNetworkManager.GetInstance();
            m_ErrorCode = errorCode;

            // Only the two version codes are accepted, each with its fixed message; any other code
            // throws. This builds a ready-made version error without a response.
            switch (m_ErrorCode)
            {
                case eErrorCode.DLCVersion:
                    m_errorstr = Text.Get("HttpErrorCode_NeedUpdateDlcMessage");
                    break;
                case eErrorCode.AppVersion:
                    m_errorstr = Text.Get("HttpErrorCode_NeedUpdateAppMessage");
                    break;
                default:
                    throw new NotImplementedException("not implemented error code.");
            }

            // There is no request here. A CancelMessage path reads m_request, so it must never run
            // with a handler built this way; the noMessage log then names no API.
            m_request = null;

            m_noMessage = noMessage;
        }

        #endregion 生成/破棄

        /// <summary>
        /// 応答のキャッシュ保存
        /// </summary>
        /// <param name="html"></param>
        private void saveErrorForCache(string html)
        {
        }

        /// <summary>
        /// エラーチェックの共通処理
        /// </summary>
        /// <returns>エラー有無</returns>
        private bool errorCheckCommon()
        {
            // The callback passed to errorCheck_Common hands a non-empty body to
            // saveErrorForCache.
            m_errorstr = errorCheck_Common(m_responseHeaders, m_errorFromWWW,
                                           () => { if (m_json != null && m_json != string.Empty) saveErrorForCache(m_json); }, m_json);
            // エラー配布
            if (this.isError)
            {
                // A 4xx status is treated as not worth retrying and everything else as retryable.
                // For example, 404 gives 404/100 = 4, which is RetryNoPermitError, and 500 gives
                // 5, which is RetryPermitError. The code is set only when the message is
                // non-empty.
                m_ErrorCode = (GetHttpStatus(m_responseHeaders) / 100 == 4) ? eErrorCode.RetryNoPermitError : eErrorCode.RetryPermitError;
            }
            return isError;
        }

        /// <summary>
        /// エラーチェックのサブ処理
        /// </summary>
        /// <param name="bTimeOut"></param>
        private void errorCheckSub(bool bTimeOut)
        {
            // Network connection timeout
            if (bTimeOut)
            {
                // The checks run in a fixed order, and the first one that produces a message
                // returns: timeout, 401, empty body, HTML body, 503, 412, 403, then the
                // header-based fallback. A timeout is retryable; if GetTimeoutMessage yields empty
                // text, the later checks still run.
                m_ErrorCode = eErrorCode.RetryPermitError;
                m_errorstr = GetTimeoutMessage();
                if (isError) return;
            }

            // 401 Unauthorized
            if (GetHttpStatus(m_responseHeaders) == 401)
            {
                // For authCheck requests the message stays empty, so errorCheck returns false for
                // this case.
                if (m_request.apiRequest.authCheck)
                {
                    m_manager.isAccessTokenValid = false;
                    m_ErrorCode = eErrorCode.Unauthorized;
                    return;
                }
                else
                {
                    if (m_unauthorizedOfAccessTokenCallback != null)
                    {
                        // The body is passed as empty, so the message is built from the headers
                        // and the transport error alone.
                        m_errorstr = errorCheck_Common(m_responseHeaders, m_errorFromWWW, null, string.Empty);
                        m_ErrorCode = eErrorCode.UnauthorizedOfAccessToken;
                        return;
                    }
                }
            }

            // Body text not sent correctly
            if (m_json == null || m_json == string.Empty)
            {
                // With no body, the header-based message is tried first. Only when that finds
                // nothing is the broken-JSON message used, with a retryable code.
                if (!errorCheckCommon())
                {
                    m_errorstr = Text.Get("HttpErrorCode_JsonBroken");
                    m_ErrorCode = eErrorCode.RetryPermitError;
                }
                return;
            }
            // Format error of json (HTML returned instead of json)
            else if (m_json.Trim().StartsWith("<", StringComparison.Ordinal))
            {
                // A body that starts with '<' after trimming is taken as HTML instead of JSON and
                // is reported as broken and retryable.
                m_errorstr = Text.Get("HttpErrorCode_JsonBroken");
                saveErrorForCache(m_json);
                m_ErrorCode = eErrorCode.RetryPermitError;
                return;
            }
            // 503 Server is down
            else if (GetHttpStatus(m_responseHeaders) == 503)
            {
                // The maintenance text is the fixed message followed by the server's
                // message_schedule and message_body, each on its own line, when present. A
                // non-string value adds an empty line.
                m_ErrorCode = eErrorCode.Maintenance;
                m_errorstr = Text.Get("HttpErrorCode_MaintenanceMessage");
                Dictionary<string, object> dict = Json.Deserialize(m_json) as Dictionary<string, object>;
                if (dict != null)
                {
                    object work;
                    if (dict.TryGetValue("message_schedule", out work))
                    {
                        m_errorstr += "\n";
                        m_errorstr += (work as string) ?? string.Empty;
                    }
                    if (dict.TryGetValue("message_body", out work))
                    {
                        m_errorstr += "\n";
                        m_errorstr += (work as string) ?? string.Empty;
                    }
                }
                return;
            }
            // 412 PreconditionFailed
            else if (GetHttpStatus(m_responseHeaders) == 412)
            {
                // Cancel retry and return to title
                m_ErrorCode = eErrorCode.CancelMessage;
                // The server's message field becomes the dialog text. If it is missing, not a
                // string or empty, the lookup key is built from the status, here
                // "HttpErrorCode_412".
                Dictionary<string, object> dict = Json.Deserialize(m_json) as Dictionary<string, object>;
                object work;
                if (dict != null && dict.TryGetValue("message", out work))
                {
                    m_errorstr = (work as string) ?? string.Empty;
                }
                if (!isError)
                {
                    Debug.LogWarning("Cancel message body is not found: use default message.");
                    m_errorstr = Text.Get(string.Format("HttpErrorCode_{0}", GetHttpStatus(m_responseHeaders)));
                }
                return;
            }
            // 403 バージョンチェック
            else if (GetHttpStatus(m_responseHeaders) == 403)
            {
                // The version markers are matched as plain quoted substrings of the body, app
                // before DLC, so a body naming both is treated as an app update.
                if (this.m_json.Contains("\"need_update_app\""))
                {
                    m_ErrorCode = eErrorCode.AppVersion;
                    m_errorstr = Text.Get("HttpErrorCode_NeedUpdateAppMessage");
                }
                else if (this.m_json.Contains("\"need_update_dlc\""))
                {
                    m_ErrorCode = eErrorCode.DLCVersion;
                    m_errorstr = Text.Get("HttpErrorCode_NeedUpdateDlcMessage");
                }
                else
                {
                    Debug.LogError("Version Check message not found!");
                    m_errorstr = string.Empty;
                }
                // A 403 without either marker falls through to the generic header-based message.
                if (isError) return;
            }

            // Common message created from header information of response
            errorCheckCommon();
        }

        /// <summary>
        /// エラーの有無
        /// </summary>
        /// <param name="www">応答データ</param>
        /// <returns></returns>
        public override bool errorCheck(cWWW www)
        {
            // The message, headers, transport error, body and code are replaced for each response
            // before errorCheckSub runs.
            m_errorstr = string.Empty;
            m_responseHeaders = www.responseHeaders;
            m_errorFromWWW = www.error;
            m_json = www.text;
            m_ErrorCode = eErrorCode.None;

            errorCheckSub(www.Timeout);

            return isError;
        }

        /// <summary>
        /// ノーメッセージ設定を処理し、実際にメッセージ出力を抑制したかを返却する
        /// </summary>
        /// <returns>実際にメッセージを抑制したかどうか</returns>
        private bool NoMessageProcess()
        {
            // When messages are shown, this returns false and changes nothing. Otherwise the
            // message is pooled to the error log under the request's API name, or an empty name
            // without a request, and then cleared, which makes isError false.
            if (m_noMessage == false) { return (false); }

            cLog.Get().PoolErrorLog("API error (noMessage mode) : " + (this.m_request != null ? this.m_request.apiRequest.apiName : string.Empty), this.m_errorstr, null);
            this.m_errorstr = string.Empty;
            return (true);
        }

        #region エラーダイアログ処理

        /// <summary>
        /// エラーダイアログ生成
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ErrorDialog()
        {
            // Runs as a coroutine: it waits for any open dialog to close, shows one dialog chosen
            // by the error code, then yields each frame until that dialog closes. Codes not
            // listed, such as None, show nothing.
            cGameManager gmng = cGameManager.GetInstance();
            if (gmng == null || gmng.GenericUI == null)
            {
                Debug.LogError("GameManager not found!");
                yield break;
            }

            // 前ダイアログ処理待ち
            while (gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }

            this.InitializeDialog();
            switch (m_ErrorCode)
            {
                // サーバからメッセージを受け取りそれを返し、かつ接続再試行しないエラー
                case eErrorCode.CancelMessage:
                    // Only an OK dialog is offered, so this code never sets the retry flag.
                    gmng.GenericUI.ShowOkDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr);
                    while (gmng.GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                    // After the OK dialog, a response object is still generated. If its type has a
                    // private m_code field, that field is set to -1 through reflection. The
                    // message is then cleared, so isError turns false.
                    m_request.generateResponseData();
                    aApiResponse response = m_request.getResponseData();
                    Type t = response.GetType();
                    var f = t.GetField("m_code", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (f != null)
                    {
                        f.SetValue(response, -1);
                    }
                    m_errorstr = string.Empty;
                    break;

                // その他の既定のエラー挙動をすべて上書きするエラー
                case eErrorCode.AppVersion:
                    // The store link comes from the body's app_url and is opened once. If it is
                    // missing or not a string, no link is opened.
                    string app_url = null;
                    Dictionary<string, object> json = Json.Deserialize(m_json) as Dictionary<string, object>;
                    object appUrlObj;
                    if (json != null && json.TryGetValue("app_url", out appUrlObj))
                    {
                        app_url = appUrlObj as string;
                        if (app_url != null)
                        {
                            Application.OpenURL(app_url);
                        }
                    }
                    // This loop never exits. The no-button dialog is shown again each time it
                    // closes, so the coroutine keeps the app on this dialog.
                    while (true)
                    {
                        // OK以外で閉じられたら漏れなく喰らい続ける
                        gmng.GenericUI.ShowDialogNoButton(Text.Get("HttpErrorCode_NeedUpdateApp"), m_errorstr);
                        while (gmng.GenericUI.IsShowDialog)
                        {
                            yield return null;
                        }
                    }

                // アクセストークン取得エラー
                case eErrorCode.UnauthorizedOfAccessToken:
                    gmng.GenericUI.ShowReturnDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr);
                    while (gmng.GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                    if (m_unauthorizedOfAccessTokenCallback != null)
                    {
                        m_unauthorizedOfAccessTokenCallback();
                    }
                    break;

                // 何もせず通信停止（外部処理に任せる）するエラー
                case eErrorCode.Unauthorized:
                    // Do nothing (To be dealt with by OAuth)
                    break;

                // 接続を遮断するエラー
                case eErrorCode.DLCVersion:
                // These codes show a return-only dialog, or only log the message when noMessage is
                // set.
                case eErrorCode.Maintenance:
                case eErrorCode.RetryNoPermitError:
                    if (this.NoMessageProcess()) { break; }
                    gmng.GenericUI.ShowReturnDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr);
                    while (gmng.GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                    break;

                // 直前の通信を再試行すると解決する可能性のあるエラー
                case eErrorCode.RetryPermitError:
                    if (this.NoMessageProcess()) { break; }
                    // The dialog's answer is stored in m_isRetrySelected, which callers read
                    // through isRetrySelected. RevertDialog runs only when retry was chosen.
                    gmng.GenericUI.ShowRetryReturnDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr, (yes) =>
                    {
                        m_isRetrySelected = yes;
                    });
                    while (gmng.GenericUI.IsShowDialog)
                    {
                        yield return null;
                    }
                    if (m_isRetrySelected)
                    {
                        this.RevertDialog();
                    }
                    break;
            }
        }

        #endregion エラーダイアログ処理
    }

    /// <summary>
    /// DLCのエラーハンドラ
    /// </summary>
    public class cDlcErrorHandler : aErrorHandler
    {
        /// <summary>
        /// ダイアログ表示
        /// </summary>
        public enum eDialogMode
        {
            /// <summary>
            /// The constructor sets a message only for DataBroken, StrageCapacityLack, Invalid and
            /// StorageAvailableShortage. Usually gets its message from errorCheck.
            /// </summary>
            Usually,                // 通常
            DataBroken,             // データ破損
            StrageCapacityLack,     // ストレージ容量不足
            Invalid,                // 無効なコード
            StorageAvailableShortage,   // ストレージ利用可能容量不足
            ForceStop,              // 読み込み不能で停止
            Once,                   // 一度だけ
            SilentOne,              // 表示せず一度だけ再試行
            Closed,                 // 配信終了
        }

        #region 変数

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_errorstr;

        /// <summary>
        /// ベースエラー
        /// </summary>
        private string m_errorFromWWW;

        /// <summary>
        /// jsonデータ
        /// </summary>
        private string m_json;

        /// <summary>
        /// 表示モード
        /// </summary>
        private eDialogMode m_mode;

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        private bool m_isRetrySelected;

        #endregion 変数

        #region aErrorHandlerのI/F

        /// <summary>
        /// エラー有り
        /// </summary>
        public override bool isError
        {
            get
            {
                return (m_errorstr != string.Empty);
            }
        }

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        public override bool isRetrySelected
        {
            get
            {
                return m_isRetrySelected;
            }
        }

        #endregion aErrorHandlerのI/F

        #region 生成/破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">表示モード</param>
        public cDlcErrorHandler(eDialogMode mode = eDialogMode.Usually)
        {
            // In any mode other than Usually, errorCheck keeps the state set here, so such a
            // handler reports the same result for every response.
            m_mode = mode;

            m_isRetrySelected = false;

            switch(m_mode)
            {
                case eDialogMode.Usually:
                    break;
                case eDialogMode.DataBroken:
                    m_errorstr = Text.Get("HttpErrorCode_DataBroken");
                    break;
                case eDialogMode.StrageCapacityLack:
                    // The storage-shortage text comes from one helper that both the constructor
                    // and errorCheck use.
                    m_errorstr = GetStrageCapacityLackMessage();
                    break;
                case eDialogMode.Invalid:
                    m_errorstr = Text.Get("HttpErrorCode_InvalidCode");
                    break;
                case eDialogMode.StorageAvailableShortage:
                    m_errorstr = Text.Get("DlcErrorCode_StorageAvailableShortage");
                    break;
            }
        }

        #endregion 生成/破棄

        private bool m_once;
        private Func<bool> m_retry;

        public void set(cDlcErrorHandler next, string title, string message, bool once, Func<bool> retry)
        {
            // Stores the retry function and whether invote should run it only once.
            m_once = once;
            m_retry = retry;
        }

        /// <summary>
        /// Runs the retry given to set; false when it reports failure or there is none. A handler
        /// set for once forgets the retry after running it.
        /// </summary>
        public bool invote()
        {
            // The function is copied before the field is cleared, so a once handler still runs it
            // this time and returns false on later calls.
            Func<bool> retry = m_retry;
            if (m_once)
            {
                m_retry = null;
            }
            return retry != null && retry();
        }

        /// <summary>
        /// ストレージ容量不足のエラー文字列取得
        /// </summary>
        /// <returns>エラー文字列</returns>
        private string GetStrageCapacityLackMessage()
        {
            return Text.Get("HttpErrorCode_StrageCapacityLack");
        }

        /// <summary>
        /// エラーの有無
        /// </summary>
        /// <param name="www">応答データ</param>
        /// <returns></returns>
        public override bool errorCheck(cWWW www)
        {
            // Only Usually mode inspects the response. A timeout takes priority over a storage
            // shortage. A storage shortage switches the mode, so ErrorDialog then shows a
            // return-only dialog.
            m_isRetrySelected = false;

            if (m_mode == eDialogMode.Usually)
            {
                m_errorstr = string.Empty;

                if (www.Timeout)
                {
                    m_errorstr = GetTimeoutMessage();
                }
                else if (www.StrageCapacityLack)
                {
                    m_mode = eDialogMode.StrageCapacityLack;
                    m_errorstr = GetStrageCapacityLackMessage();
                }
                else
                {
                    // Unlike the API and web content handlers, this passes no headers.
                    m_errorstr = errorCheck_Common(null, www.error);
                }
            }

            return isError;
        }

        #region エラーダイアログ処理

        /// <summary>
        /// エラーダイアログ生成
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ErrorDialog()
        {
            cGameManager gmng = cGameManager.GetInstance();
            if (gmng == null || gmng.GenericUI == null)
            {
                // A missing game manager or UI is logged as an exception, and no dialog is shown.
                Debug.LogException(new NullReferenceException("GameManager not found!"));
                yield break;
            }

            // 前ダイアログ処理待ち
            while (gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }

            this.InitializeDialog();
            // Storage and invalid-code errors offer only a return. Every other mode, including
            // Usually and DataBroken, offers retry.
            switch (m_mode)
            {
                case eDialogMode.StrageCapacityLack:
                case eDialogMode.Invalid:
                case eDialogMode.StorageAvailableShortage:
                    gmng.GenericUI.ShowReturnDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr);
                    break;
                // その他
                default:
                    gmng.GenericUI.ShowRetryReturnDialog(Text.Get("HttpErrorCode_DialogTitle"), m_errorstr, (yes) =>
                    {
                        m_isRetrySelected = yes;
                    });
                    break;
            }
            while (gmng.GenericUI.IsShowDialog)
            {
                yield return null;
            }
            if (m_isRetrySelected)
            {
                this.RevertDialog();
            }
        }

        #endregion エラーダイアログ処理
    }

    /// <summary>
    /// Web Contentのエラーハンドラ
    /// </summary>
    public class cWebContentErrorHandler : aErrorHandler
    {
        #region 変数

        /// <summary>
        /// Webコンテンツ
        /// </summary>
        private aWebContent m_webContent;

        /// <summary>
        /// レスポンスのオリジナルのヘッダ情報
        /// </summary>
        private Dictionary<string, string> m_responseHeaders;

        /// <summary>
        /// ベースエラー
        /// </summary>
        private string m_errorFromWWW;

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        private bool m_isRetrySelected;

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        private string m_errorstr;

        #endregion 変数

        #region aErrorHandlerのI/F

        /// <summary>
        /// エラー有り
        /// </summary>
        public override bool isError
        {
            get
            {
                return m_errorstr != string.Empty;
            }
        }

        /// <summary>
        /// エラーダイアログ表示結果 : リトライ指定
        /// </summary>
        public override bool isRetrySelected
        {
            get
            {
                return m_isRetrySelected;
            }
        }

        #endregion aErrorHandlerのI/F

        #region 生成/破棄

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="webContent">Webコンテンツ</param>
        public cWebContentErrorHandler(aWebContent webContent)
        {
            m_webContent = webContent;
        }

        #endregion 生成/破棄

        #region 情報問い合わせ

        /// <summary>
        /// エラーの有無
        /// </summary>
        /// <param name="www">応答データ</param>
        /// <returns></returns>
        public override bool errorCheck(cWWW www)
        {
            m_isRetrySelected = false;
            m_errorstr = string.Empty;

            if (www.Timeout == true)
            {
                m_errorstr = Text.Get("HttpErrorCode_408");
            }
            else
            {
                // A timeout uses the 408 text directly. Otherwise the message comes from the
                // headers and the transport error.
                m_errorstr = errorCheck_Common(www.responseHeaders, www.error);
            }

            return isError;
        }

        #endregion 情報問い合わせ

        #region 処理

        /// <summary>
        /// エラーダイアログ生成
        /// </summary>
        /// <returns></returns>
        public override IEnumerator ErrorDialog()
        {
            // No dialog is shown. Retry is always reported as chosen, and a non-empty message is
            // only logged with the content's DetermineName.
            m_isRetrySelected = true;

            if (string.IsNullOrEmpty(m_errorstr) == false)
            {
                Debug.LogError("WebContents : " + m_webContent.DetermineName + " : " + m_errorstr);
            }

            yield break;
        }

        #endregion 処理
    }
}
