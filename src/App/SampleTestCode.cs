using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Net;
using Samurai.ThreeD;
using Samurai.App.Common;

public class TestModel
{

    /// <summary>
    /// Environment variable that URL_BASE reads on every access.
    /// </summary>
    private static readonly string WEB_URL_VAR_NAME = "CI_WEB_URL";
    /// <summary>
    /// Headers sent with every request; Post copies this dictionary before merging form headers, so
    /// the shared static instance keeps only this one entry.
    /// </summary>
    private static readonly Dictionary<string, string> HEADER_BASE = new Dictionary<string, string> { {"Authorization", " SamuraiCI YOUR_CI_TOKEN"} };

    /// <summary>
    /// ベースURL
    /// 外部からURLが取得できない場合はローカルの URL を返します
    /// </summary>
    private static string URL_BASE {
        // The variable is read on each get, so a change takes effect on the next request; an unset
        // or empty value falls back to the built-in local server address.
        get {
            string envUrl = System.Environment.GetEnvironmentVariable(WEB_URL_VAR_NAME);

            if (string.IsNullOrEmpty(envUrl)) {
                return "http://ci-server.example:10081/";
            }
            else {
                return envUrl;
            }
        }
    }

    /// <summary>
    /// The relative path resolves against the process working directory, one level up, and the
    /// StreamWriter(path) constructor replaces any existing file content instead of appending.
    /// </summary>
    private static void ErrorPageExecute(string log)
    {
        var errorHtmlPath = "../Error.html";
        StreamWriter sw = new StreamWriter(errorHtmlPath);

        sw.WriteLine(log);

        sw.Flush();
        sw.Close();
    }

    /// <summary>
    /// URL_BASE and api are joined with no separator, so the api paths used here carry no leading
    /// slash and rely on the base ending in one, as the fallback does; null post data makes WWW
    /// send a GET.
    /// </summary>
    public static WWW Get(string api) {
        WWW www = new WWW(URL_BASE + api, null, HEADER_BASE);
        return www;
    }

    /// <summary>
    /// formdatas must be non-null because it is enumerated directly; attachments may be null or
    /// empty, in which case only text fields are sent.
    /// </summary>
    public static WWW Post(string api, Dictionary<string, string> formdatas, AttachmentFile[] attachments = null) {
        WWWForm form = new WWWForm();

        // form情報を登録
        foreach (KeyValuePair<string, string> pair in formdatas) {
            form.AddField(pair.Key, pair.Value);
        }

        // Copying keeps the merges below from leaking into HEADER_BASE and into later GET
        // requests.
        var headers =  new Dictionary<string, string>(HEADER_BASE);

        // attachmentFiles情報を登録
        if (attachments != null && attachments.Length >= 1) {
            foreach (var attachment in attachments) {
                form.AddBinaryData(attachment.FieldName, attachment.ByteArray, attachment.FileName, attachment.MimeType);
            }

            // After binary data is added the form becomes multipart and its headers carry the
            // content type, so they are merged in only when attachments exist; a form key that
            // matches an existing header replaces it.
            foreach (KeyValuePair<string, string> pair in form.headers) {
                headers[pair.Key] = pair.Value;
            }
        }
        

        WWW www = new WWW(URL_BASE + api, form.data, headers);
        return www;
    }


    // test_data
    // ========================================

    /// <summary>
    /// テストケースを全て取得する
    /// １．テストデータ->get_allからWWW
    /// ２．WWWからTestCaseListに変換してonSuccessに適用
    /// </summary>
    public static IEnumerator GetAllTestCase(Action<List<TestCase>> onSuccess, Action<WWW> onFailuar = null) {
        // yield return suspends the coroutine until the request finishes, so this method only
        // works when driven by StartCoroutine.
        WWW www = Get("api/test_data/get_all");
        yield return www;

        GetAllTestCaseCallBack(www, onSuccess, onFailuar);
    }

    /// <summary>
    /// Kept separate so a caller that already holds a finished WWW can reuse the parsing; a failure
    /// with no onFailuar is dropped silently, and onSuccess is called without a null check.
    /// </summary>
    public static void GetAllTestCaseCallBack(WWW www, Action<List<TestCase>> onSuccess, System.Action<UnityEngine.WWW> onFailuar = null) {
        // イベント通知
        if (www.error == null) {
            onSuccess(TestCase.DeserializeListFromJson(www.text));
        } else if (onFailuar != null) {
            onFailuar(www);
        }
    }

    /// <summary>
    /// テストケース1件取得
    /// </summary>
    /// <param name="testCaseId">test_caseのid</param>
    public static IEnumerator GetTestCaseById(string testCaseId, Action<TestCase> onSuccess, Action<UnityEngine.WWW> onFailuar = null) {
        // The id is appended to the path as given, with no URL escaping.
        WWW www = Get("api/test_data/get/" + testCaseId);
        yield return www;
        if (www.error == null) {
            onSuccess(TestCase.DeserializeSingleFromJson(www.text));
        }
        else if (onFailuar != null) {
            onFailuar(www);
        }
    }


    /// <summary>
    /// テストケース登録
    /// </summary>
    public static IEnumerator SetTestCase(Dictionary<string, string> formdatas, Action<UnityEngine.WWW> onFailuar = null, AttachmentFile[] attachments = null) {
        // Success produces no callback here; only a failure reaches the caller.
        WWW www = TestModel.Post("api/test_data/set", formdatas, attachments);
        yield return www;
        if (www.error != null && onFailuar != null)
        {
            onFailuar(www);
        }
    }

    // test_run
    // ========================================

    /// <summary>
    /// テスト開始
    /// </summary>
    public static IEnumerator BeginTestCase(Dictionary<string, string> formdatas, Action<string> onSuccess, Action<WWW> onFailuar = null)
    {
        // onSuccess receives the raw response text with no parsing.
        WWW www = TestModel.Post("api/test_case/begin", formdatas);
        yield return www;

        if (www.error == null) {
            onSuccess(www.text);
        }
        else if(onFailuar != null) {
            onFailuar(www);
        }
    }

    /// <summary>
    /// テスト終了
    /// </summary>
    public static IEnumerator FinishTestCase(Dictionary<string, string> formdatas, Action<WWW> onFailuar = null, AttachmentFile[] attachments = null)
    {
        // Like SetTestCase, only failures are reported back.
        WWW www = TestModel.Post("api/test_case/finish", formdatas, attachments);
        yield return www;

        if (www.error != null && onFailuar != null) {
            onFailuar(www);
        }
    }

    // logs
    // ======================================
    /// <summary>
    /// 警告ログ送信
    /// </summary>
    public static void SendErrorLog(string errorText, LogType logType) 
    {
        // Error and Exception both map to LogError; Assert and any other type fall through to the
        // plain Log branch.
        if (logType == LogType.Error || logType == LogType.Exception) {
            UnityEngine.Debug.LogError(errorText);
        }
        else if (logType == LogType.Warning) {
            UnityEngine.Debug.LogWarning(errorText);
        }
        else {
            UnityEngine.Debug.Log(errorText);
        }
    }

    // Test_fixture
    // ======================================
    /// <summary>
    /// TestFixtureを全て取得
    /// </summary>
    public static IEnumerator GetAllTestFixture(Action<List<TestFixture>> onSuccess, Action<UnityEngine.WWW> onFailuar = null) {
        // Same flow as GetAllTestCase, with the fixture endpoint and TestFixture parsing.
        WWW www = Get("api/test_fixture/get_all");
        yield return www;

        GetAllTestFixtureCallBack(www, onSuccess, onFailuar);
    }

    /// <summary>
    /// WWWクラスから変換してTestFixtureを返す
    /// </summary>
    public static void GetAllTestFixtureCallBack(WWW www, Action<List<TestFixture>> onSuccess, System.Action<UnityEngine.WWW> onFailuar = null) {
        // A failed request without onFailuar is silently ignored.
        if (www.error == null) {
            onSuccess(TestFixture.DeserializeListFromJson(www.text));
        } else if (onFailuar != null) {
            onFailuar(www);
        }
    }

    /// <summary>
    /// TestFixtureを1件取得
    /// </summary>
    public static IEnumerator GetTestFixtureByName(string testFixtureName, Action<TestFixture> onSuccess, Action<WWW> onFailuar = null) {
        // The fixture name is concatenated into the path unescaped.
        WWW www = Get("api/test_fixture/get/" + testFixtureName);
        yield return www;

        // イベント通知
        if (www.error == null) {
            onSuccess(TestFixture.DeserializeSingleFromJson(www.text));
        }
        else if (onFailuar != null) {
            onFailuar(www);
        }
    }

    /// <summary>
    /// TestFixtureを登録
    /// </summary>
    public static IEnumerator SetTestFixture(Dictionary<string, string> formdatas, Action<UnityEngine.WWW> onFailuar = null) {
        // Sends no attachments, so the form's own headers are never merged.
        WWW www = TestModel.Post("api/test_fixture/set", formdatas);
        yield return www;
        if (www.error != null && onFailuar != null) {
            onFailuar(www);
        }
    }
}

public class TestRunner
{
    /// <summary>
    /// Requires a root-level GameObject named TestCase carrying a TapRecorder; without either, the
    /// Debug.Log lines that dereference them throw before the test starts.
    /// </summary>
    public static void RunTest(string testSuiteId, string testCaseId, Action<TestCaseResult> onFinishTest = null)
    {
        // test実行
        Debug.Log(testSuiteId + ":" + testCaseId);
        GameObject root = GameObject.Find("/TestCase");
        Debug.Log(root.name);
        TapRecorder testCase = root.GetComponent<TapRecorder>();
        Debug.Log(testCase.name);

        // The coroutine runs on the TapRecorder component, so it stops if that object is disabled
        // or destroyed.
        testCase.StartCoroutine(testCase.RunTestCase(testSuiteId, testCaseId, onFinishTest));
    }
}
namespace Samurai.App
{
    public static class Text
    {
        /// <summary>
        /// Both non-empty branches call Localization.Get; an empty string is returned only when no
        /// game manager instance exists and the application is not playing.
        /// </summary>
        public static string Get(string key)
        {
            var game_manager = cGameManager.GetInstance();
            if (game_manager != null) {
                return Localization.Get(key);
            }
            else if (Application.isPlaying) {
                return Localization.Get(key);
            }
            return string.Empty;
        }

        /// <summary>
        /// Mirrors Get: false is returned only when there is no game manager and the application is
        /// not playing.
        /// </summary>
        public static bool Exists(string key)
        {
            var game_manager = cGameManager.GetInstance();
            if (game_manager != null) {
                return Localization.Exists(key);
            }
            else if (Application.isPlaying) {
                return Localization.Exists(key);
            }
            return false;
        }
    }
}
namespace Samurai.ThreeD
{
    public class cBattleEnvironmentControllerGlobalAmbient
    {
        /// <summary>
        /// Lets a caller redirect where the interpolated color goes; the first constructor binds it
        /// to SetColor.
        /// </summary>
        public delegate void dColorSetter(Color col);

        // コールバック
        private cBattleEnvironmentControllerGlobalAmbient.dColorSetter m_ColorSetter;

        // 変更先
        private Color m_ambient_target;

        // 新こうたん時間
        private float m_time_length;

        // カーブ
        private AnimationCurve m_curve;

        // 現在のカラー
        private Color m_ambient_prev;

        // 今どの時間にいるのか
        private float m_time_current;

        // 終了時間
        private float m_time_curve;

        // コンストラクタ
        public cBattleEnvironmentControllerGlobalAmbient(Color ambient, float time, AnimationCurve curve)
        {
            // The default setter writes straight to RenderSettings.ambientLight.
            m_ColorSetter = new dColorSetter(SetColor);
            m_ambient_target = ambient;
            m_time_length = time;
            m_curve = curve;

            m_time_current = 0;
            // The start color is captured at construction, so interpolation runs from the ambient
            // light as it was then.
            m_ambient_prev = RenderSettings.ambientLight;
            // The last key's time is the curve's full span; the curve needs at least one key or
            // this index is out of range.
            m_time_curve = m_curve.keys[m_curve.length - 1].time;
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="ambient">ターゲットのアンビエント.</param>
        /// <param name="time">カラー変更にかかる時間.</param>
        /// <param name="curve">カーブ.</param>
        public cBattleEnvironmentControllerGlobalAmbient( Color ambient, Color ambientnow, float time, AnimationCurve curve, dColorSetter setter)
        {
            // Here the start color and setter come from the caller, so the scene ambient light is
            // touched only if the setter does so.
            m_ColorSetter = setter;
            m_ambient_target = ambient;
            m_time_length = time;
            m_curve = curve;

            m_time_current = 0;
            m_ambient_prev = ambientnow;
            m_time_curve = m_curve.keys[m_curve.length - 1].time;
        }


        /// <summary>
        /// Applies the value at time zero, with the weight taken from the curve's first point.
        /// </summary>
        public void Initialize()
        {
            updateGlobalAmbient();
        }


        /// <summary>
        /// Elapsed time keeps growing after the end, so the caller must stop calling Update once
        /// this returns true.
        /// </summary>
        public bool isFinished()
        {
            return m_time_current >= m_time_length;
        }


        // ambinet更新.
        void updateGlobalAmbient()
        {
            if (m_time_length > 0)
            {
                // Elapsed time is scaled onto the curve's span: with length 2, last key time 1 and
                // current 0.5, the curve is sampled at 0.25.
                var evaluate = m_curve.Evaluate((m_time_current * m_time_curve) / m_time_length);
                // Keeps the blend weight within 0 to 1 even if the curve overshoots.
                evaluate = Mathf.Max(0f, Mathf.Min(evaluate, 1f));
                m_ColorSetter(Color.Lerp(m_ambient_prev, m_ambient_target, evaluate));
            }
            else
            {
                // A zero or negative duration snaps straight to the target color.
                m_ColorSetter(m_ambient_target);
            }
        }

        private void SetColor(Color col)
        {
            RenderSettings.ambientLight = col;
        }

        // 更新処理.
        public void Update()
        {
            // Frame time accumulates on every call, so the blend advances at real frame rate.
            m_time_current += Time.deltaTime;
            updateGlobalAmbient();
        }
    }
}
namespace Samurai.ThreeD
{
    public class cBattleEnvironmentControllerMotionBlur
    {
        // 変更時間
        private float m_time_length;

        // カーブ
        private AnimationCurve m_curve;

        // 今どの時間にいるのか
        private float m_time_current;

        // 終了時間
        private float m_time_curve;

        // 更新するポイント
        private cMbBattlePoint m_BattlePoint;

        // コンストラクタ.
        public cBattleEnvironmentControllerMotionBlur(cMbBattlePoint point, float time, AnimationCurve curve)
        {
            m_time_length = time;
            m_curve = curve;

            m_time_current = 0;
            // Same span rule as the ambient controller; an empty curve makes this index fail.
            m_time_curve = m_curve.keys[m_curve.length - 1].time;

            // 更新するポイントを指定
            m_BattlePoint = point;
        }

        public void Initialize()
        {
            updateMotionBlur();
        }

        public bool isFinished()
        {
            return m_time_current >= m_time_length;
        }

        // モーションブラー更新.
        void updateMotionBlur()
        {
            // Starts at zero so a weight is always defined before clamping.
            float evaluate = 0.0f;

            if (m_time_length > 0)
            {
                evaluate = m_curve.Evaluate((m_time_current * m_time_curve) / m_time_length);
            }
            else
            {
                // Unlike the ambient controller, a zero or negative duration samples the curve's
                // end value instead of jumping to a fixed target.
                evaluate = m_curve.Evaluate(m_time_curve);
            }

            // Clamped to 0 to 1 before being used as blurAmount.
            evaluate = Mathf.Max(0f, Mathf.Min(evaluate, 1f));

            // With no battle point nothing is written, though time still advances in Update.
            if (m_BattlePoint != null)
            {
                // The MotionBlur component is looked up on every update; a camera without one is
                // skipped.
                var motionblur = m_BattlePoint.ActiveCamera.camera.gameObject.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
                if(motionblur)
                {
                    motionblur.blurAmount = evaluate;
                }
            }
        }

        // 更新処理.
        public void Update()
        {
            m_time_current += Time.deltaTime;
            updateMotionBlur();
        }
    }
}
namespace Samurai.ThreeD
{
    /// <summary>
    /// Abstract contract for per-action battle calculations; most per-index queries have a
    /// parameterless Target counterpart, and index selects an entry in the battle point's linked
    /// object array.
    /// </summary>
    public abstract class aBattleCalcBase
    {
        /// <summary>
        /// 行動時にバトルポイントを参照して、エフェクトをenableにしたりする・
        /// </summary>
        public abstract void statusEffectActionFeedback();
    
        /// <summary>
        /// 行動時に、行動者自身のSEService（TargetTypeがSelfである、効果音）を再生するために呼ぶ
        /// 引数なしの場合は最終ヒットしたActive対象に対して
        /// </summary>
        public abstract bool actionFeedback();
        public abstract void showPursuanceUI();
    
        // ヒット計算をする
        /// <summary>
        /// indexはヒット計算する対象の、バトルポイント連動オブジェクト配列のindex
        /// spd_now, spd_max どちらもActor側から設定できる。
        /// </summary>
        public abstract bool isHit(int index);
        public abstract bool isHitTarget();
    
        // クリティカル計算をする
        /// <summary>
        /// indexはクリティカル計算する対象の、バトルポイント連動オブジェクト配列のindex
        /// crt_rate は、Actor側から設定できる。
        /// </summary>
        public abstract bool isCritical(int index);
        public abstract bool isCriticalTarget();
    
        // 属性耐性
        public abstract float getResistElementRate(int index);
        public abstract float getResistElementRateTarget();
    
        // 武器補正
        /// <summary>
        /// 武器補正を掛け合わせたものを返す
        /// </summary>
        public abstract float getWallRate(int index);
        public abstract float getWallRateTarget();
    
        // 攻勢失敗、割り込みチェック
        /// <summary>
        /// 割込み成功計算を行い、成功していた場合trueを返します。
        /// </summary>
        public abstract bool isInterruptExecute();
    
        /// <summary>
        /// 追撃が命中判定して成功した場合の処理を行う
        /// </summary>
        public abstract bool isPursuitHit(int index);
        public abstract bool isPursuitHitTarget();
    
        /// <summary>
        /// 追撃でのクリティカル判定
        /// </summary>
        public abstract bool isPursuitCritical(int index);
        public abstract bool isPursuitCriticalTarget();
    
        /// <summary>
        /// 属性クリティカル判定
        /// </summary>
        public abstract bool isElementCritical(int index);
        public abstract bool isElementCriticalTarget();
    
        /// <summary>
        /// 物理攻撃かどうか
        /// </summary>
        public abstract bool isPhysicalAttack();
    
        /// <summary>
        /// 攻撃属性を参照する
        /// </summary>
        public abstract eElement getElement();
    
        /// <summary>
        /// アプルーブの適用判定
        /// </summary>
        public abstract bool isApprovedAttackSeries { get; }
    
        /// <summary>
        /// 攻撃回数チェックプロパティ
        /// </summary>
        public abstract int AttackSeriesCount { get; }

    }
}
namespace Samurai.ThreeD
{
    /// <summary>
    /// Base for battle camera helpers; subclasses can override the one virtual method.
    /// </summary>
    public abstract class aBattleCameraBase
    {
        /// <summary>
        /// 敵全体か、自身をたゲームカメラにセット
        /// </summary>
        /// <param name="index">０なら敵全体</param>
        public virtual void moveGlobalCameraToEnemyEntireBase(int index, Boolean isEnemyAttack, cMbBattlePoint battlePoint)
        {
            // The default ignores isEnemyAttack and forwards index with fixed values; per the
            // comment above, index 0 selects the whole enemy side.
            battlePoint.moveGlobalCameraToEntire(index, 0.5f, 0.0f, false);
        }
    }
}
namespace Samurai.ThreeD
{
    /// <summary>
    /// Serializable so Unity can store and show it as a field of other components.
    /// </summary>
    [System.Serializable]
    public class cExtraActor
    {
        public Samurai.App.cMbActorSettings Actor;			// エキストラキャラ設定
        public string Controller;				// コントローラの名前
    }
}
namespace Samurai.ThreeD
{
    /// <summary>
    /// Serializable pairing of a spawned actor controller with the node it is placed on during
    /// battle.
    /// </summary>
    [System.Serializable]
    public class cExtraActorInstance
    {
        public Samurai.App.aMbActorController Instance;		// インスタンスの位置だす
        public cMbBattlePointNode Node;			// 戦闘中の配置ノード先選択
    }
}
