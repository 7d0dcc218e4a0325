/*
 * Records taps on UI buttons as timed, anchor-relative positions with a screenshot each, and
 * replays such records as automated tests. While recording, recordTap on UICamera.onClick appends
 * TapRecords. ReplayRecords waits for each record's scaled time, maps its position to the current
 * screen and raycasts there. It checks that the hit object's hierarchy path matches, then queues a
 * press for FixedUpdate through preUpdate. RunTestCase wraps replay with the TestModel calls:
 * begin a case, replay an optional fixture, replay the case, and report status and screenshots.
 * screenSize changes only in Update after UpdateScreenSize sets its flag.
 */
using MiniJSON;
using Samurai;
using Samurai.App;
using Samurai.SDebug;
using Samurai.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

public class TapRecorder : MonoBehaviour
{
	public static readonly string TMP_SCREENSHOT_PATH = "tmp";
	/// <summary>
	/// Replay screenshots alternate between these two names, so only the latest two are kept.
	/// </summary>
	private static readonly string[] SCREENSHOT_FILENAMES = new string[] { "screenshot_a.png", "screenshot_b.png" };
	private static readonly string[] ROOT_OBJECT_NAME = new string[] { "UI Root", "Generic Root" };
	/// <summary>
	/// Replay fires each tap at twice its recorded time, so a tap recorded at 3.5 s fires once 7 s
	/// have passed.
	/// </summary>
	private static readonly float REPLAY_DURATION_RATIO = 2.0f;
	/// <summary>
	/// Passed to DelayedScreenCapture, which reads it as milliseconds.
	/// </summary>
	private static readonly float CLICK_EFFECT_APPEAR_DURATION = 50.0f;  // シェーダーロードに時間がかかることがあったので
	
	/// <summary>
	/// Joined directly in front of every screenshot file and folder name, with no separator added.
	/// </summary>
	public static string ScreenCapturePath
	{
		get {return String.Empty;}
	}
	
	public List<TapRecord> list = new List<TapRecord>();  // タップの記録
	private Stopwatch watch = new Stopwatch();
	private UICamera UICamera;
	private Dictionary<string, int> dict;
	private cSoCommonSettings onClickEffect;
	/// <summary>
	/// Zero until the first Update after UpdateScreenSize; both coordinate conversions read it.
	/// </summary>
	private Vector2 screenSize = Vector2.zero;
	/// <summary>
	/// Set by UpdateScreenSize and cleared in Update once screenSize is copied; ReplayRecords waits
	/// while it is set.
	/// </summary>
	private bool screenSizeUpdateReserved = false;
	/// <summary>
	/// Number of screenshots started in the last replay; RunTestCase reads it afterwards to choose
	/// attachments.
	/// </summary>
	private int replayCaptureCnt = 0;
	/// <summary>
	/// A single action queued by ReplayRecords and run once in the next FixedUpdate.
	/// </summary>
	private Action preUpdate = null;
	public Vector2 ScreenSize
	{
		get {return screenSize;}
	}
	/// <summary>
	/// Assigned in Start, and attached to UICamera.onClick only between StartRecording and
	/// EndRecording.
	/// </summary>
	private UICamera.VoidDelegate recordTap;
	private bool isRecording = false;
	public bool IsRecording
	{
		get {return isRecording;}
	}
	
	void Awake () {
		// Any instance that finds two or more TapRecorders destroys its own GameObject.
		var instances = FindObjectsOfType<TapRecorder>();
		if (instances.Length >= 2) {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Created once and shared, so every test launched from Start quits the application when it
	/// finishes.
	/// </summary>
	private static Action<TestCaseResult> eok;
	
	// Use this for initialization
	void Start ()
	{
		try {
			// Any failure to read or parse the launch parameters is caught and logged below, and
			// startup goes on.
			string testParams = File.ReadAllText("/storage/sdcard0/.samurai_test_params");
			UnityEngine.Debug.Log(testParams);
			if (testParams != null) {
				// Takes the first pair of numbers in parentheses: for "( 12 , 34 )" the suite id
				// is "12" and the case id "34".
				Regex pattern = new Regex(@"\(\s*(\d+)\s*,\s*(\d+)\s*\)");
				Match m = pattern.Match(testParams);
				if (m.Success) {
					UnityEngine.Debug.Log("pattern matched");
					string testSuiteId = m.Groups[1].Value;
					string testCaseId = m.Groups[2].Value;
					if (eok == null) {
						eok = new Action<TestCaseResult>((_) => {
						    UnityEngine.Debug.Log("QUIT");
							Application.Quit();
						});
					}
					TestRunner.RunTest(testSuiteId, testCaseId, eok);
				}
			}
		} catch (IsolatedStorageException ioe) {
			UnityEngine.Debug.Log(ioe.Message);
		} catch (Exception e) {
			UnityEngine.Debug.LogError(string.Concat(new string[] { e.Message, ", ", e.Source, ", ", e.StackTrace }));
		}
		// Kept across scene loads, so a recording or replay can span several scenes.
		DontDestroyOnLoad(this);
		// Only sets the flag; screenSize is read in the next Update.
		UpdateScreenSize();
		// One capture manager is shared by every tap recorded through this callback.
		var captureMgr = new ScreenCaptureManager();
		// タップ入力のコールバック
		recordTap = (go) => {
			// hoveredObjectにcMbUIControlButtonがついてたらタップ入力と見なす
			var btn = UICamera.hoveredObject.GetComponent<cMbUIControlButton>();
			if(btn) {
				var anchor = GetAnchorToRoot(UICamera.hoveredObject);
				// Time comes from watch, which Update pauses in the download scene. Anchor,
				// position and scale come from the hovered object, while the stored path comes
				// from the clicked object go.
				var record = new TapRecord(GetObjectFullPath(go), this.watch.Elapsed.TotalSeconds, ConvertGlobalPosToAnchorRelativePos(UICamera.currentTouch.pos, anchor), anchor, GetCurrentScaleByResolution(UICamera.hoveredObject));
				this.list.Add(record);

				// Named by the tap's 1-based index, so the third tap is written as tmp/3.png after
				// the effect delay.
				StartCoroutine(captureMgr.DelayedScreenCapture(ScreenCapturePath + TMP_SCREENSHOT_PATH + "/" + this.list.Count + ".png", CLICK_EFFECT_APPEAR_DURATION));
			}
		};
	}

	// Update is called once per frame
	void Update ()
	{
		// Looked up each frame until found; StartRecording and ReplayRecords both use it.
		if (!UICamera) {
			UICamera = FindObjectOfType<UICamera>();
		}
		if (screenSizeUpdateReserved) {
			screenSize.x = Screen.width;
			screenSize.y = Screen.height;
			screenSizeUpdateReserved = false;
		}
		// ReplayRecords pauses its own timer the same way, keeping recorded and replayed times
		// comparable.
		if (isRecording) {
		// DLCデータ確認シーンならアクションを記録するタイマーを一時停止
			if (IsDLCScene() && watch.IsRunning) {
				watch.Stop();
			} else if(!IsDLCScene() && !watch.IsRunning) {
				watch.Start();
			}
		}
	}
	
	void FixedUpdate() {
		// Runs the queued action once, then clears it so it does not repeat.
		if (preUpdate != null) {
			preUpdate ();
			preUpdate = null;
		}
	}

	// Frame or Sceneの終わりで呼ぶ
	public void UpdateScreenSize()
	{
		screenSizeUpdateReserved = true;
	}

	/// <summary>
	/// UnityオブジェクトのヒエラルキーのフルパスをGameObjectName.GameObjectName・・・のようにして返す
	/// </summary>
	private string GetObjectFullPath(GameObject gameObject)
	{
		// Walks from the object up to its top parent and joins the names root first. UI Root >
		// Panel > Button gives "UI Root.Panel.Button", and a null object gives an empty string.
		var cursorGo = gameObject;
		var paths = new List<string>();
		if  (cursorGo == null) {
			return string.Empty;
		}
		
		while (true) {
			paths.Add(cursorGo.name);
			if (cursorGo.transform.parent) {
				cursorGo = cursorGo.transform.parent.gameObject;
			} else {
				break;
			}
		}
		paths.Reverse();
		return string.Join(".", paths.ToArray());
	}
	
	/// <summary>
	/// オブジェクトを親をたどっていったときに属するUIRootにアタッチされているUIAnchorコンポーネントのSideを返す
	/// </summary>

	private UIAnchor.Side GetAnchorToRoot(GameObject gameObject)
	{
		// Starts at the object itself and returns the side of the first UIAnchor whose container
		// is unset or named in ROOT_OBJECT_NAME. Anchors tied to other containers are passed over.
		// With none found, or a null object, Center is returned.
		var cursorGo = gameObject;
		if  (cursorGo != null) {
			while (true) {
				var anchor = cursorGo.GetComponent<UIAnchor>();
				if (anchor) {
					if (anchor.container == null || Array.IndexOf(ROOT_OBJECT_NAME, anchor.container.name) != -1) {
						return anchor.side;
					}
				} 
				if (cursorGo.transform.parent) {
					cursorGo = cursorGo.transform.parent.gameObject;
				} else {
					break;
				}
			}
		}
		UnityEngine.Debug.Log("anchor not found");
		return UIAnchor.Side.Center;
	}
	
	/// <summary>
	/// 指定のオブジェクトのルートを得る
	/// </summary>

	private GameObject GetRootObject(GameObject go)
	{
		return go.transform.root.gameObject;
	}
	
	// Get current scale.
	private float GetCurrentScaleByResolution(GameObject go)
	{
		var root = GetRootObject(go);
		var uiRoot = root.GetComponent<UIRoot>();
		// Without a UIRoot on the top object, or with activeHeight 0, the scale is 1, which also
		// avoids dividing by zero. Otherwise an activeHeight of 640 gives 2 / 640 = 0.003125.
		if (uiRoot == null || uiRoot.activeHeight == 0) {
			return 1;
		}
		return 2.0f / uiRoot.activeHeight;
	}

	/// <summary>
	/// 元の座標から、指定したSideを起点(0, 0)とした座標に変換する
	/// </summary>
	public Vector2 ConvertGlobalPosToAnchorRelativePos(Vector2 srcPos, UIAnchor.Side anchor)
	{
		// Screen origin is bottom-left, and each case subtracts the anchor's screen point. On a
		// 1280x720 screen, a tap at (1200, 700) under TopRight becomes (-80, -20). A side not
		// listed returns srcPos unchanged.
		var ret = srcPos;
		switch (anchor) {
			// 左下が起点のため座標変換なし
		case UIAnchor.Side.BottomLeft:
			ret.x = srcPos.x;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Left:
			ret.x = srcPos.x;
			ret.y = srcPos.y - screenSize.y / 2;
			break;
		case UIAnchor.Side.TopLeft:
			ret.x = srcPos.x;
			ret.y = srcPos.y - screenSize.y;
			break;
		case UIAnchor.Side.Top:
			ret.x = srcPos.x - screenSize.x / 2;
			ret.y = srcPos.y - screenSize.y;
			break;
		case UIAnchor.Side.TopRight:
			ret.x = srcPos.x - screenSize.x;
			ret.y = srcPos.y - screenSize.y;
			break;
		case UIAnchor.Side.Right:
			ret.x = srcPos.x - screenSize.x;
			ret.y = srcPos.y - screenSize.y / 2;
			break;
		case UIAnchor.Side.BottomRight:
			ret.x = srcPos.x - screenSize.x;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Bottom:
			ret.x = srcPos.x - screenSize.x / 2;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Center:
			ret.x = srcPos.x - screenSize.x /2;
			ret.y = srcPos.y - screenSize.y /2;
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// Sideを起点(0, 0)とした座標を、元の座標に変換する
	/// </summary>
	public Vector2 ConvertAnchorRelativePosToGlobalPos(Vector2 srcPos, UIAnchor.Side anchor)
	{
		// Inverse of ConvertGlobalPosToAnchorRelativePos: it adds back the anchor's point on the
		// current screen. Under TopRight on 1920x1080, (-80, -20) becomes (1840, 1060).
		var ret = srcPos;
		switch (anchor) {
			// 左下が起点のため座標変換なし
		case UIAnchor.Side.BottomLeft:
			ret.x = srcPos.x;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Left:
			ret.x = srcPos.x;
			ret.y = srcPos.y + screenSize.y / 2;
			break;
		case UIAnchor.Side.TopLeft:
			ret.x = srcPos.x;
			ret.y = srcPos.y + screenSize.y;
			break;
		case UIAnchor.Side.Top:
			ret.x = srcPos.x + screenSize.x / 2;
			ret.y = srcPos.y + screenSize.y;
			break;
		case UIAnchor.Side.TopRight:
			ret.x = srcPos.x + screenSize.x;
			ret.y = srcPos.y + screenSize.y;
			break;
		case UIAnchor.Side.Right:
			ret.x = srcPos.x + screenSize.x;
			ret.y = srcPos.y + screenSize.y / 2;
			break;
		case UIAnchor.Side.BottomRight:
			ret.x = srcPos.x + screenSize.x;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Bottom:
			ret.x = srcPos.x + screenSize.x / 2;
			ret.y = srcPos.y;
			break;
		case UIAnchor.Side.Center:
			ret.x = srcPos.x + screenSize.x /2;
			ret.y = srcPos.y + screenSize.y /2;
			break;
		}
		return ret;
	}
	
	/// <summary>
	/// 操作記録の開始
	/// </summary>
	public void StartRecording()
	{
		// Files are set to Normal before deletion so read-only files can be removed too, and each
		// recording starts with an empty folder.
		var fullPath = ScreenCapturePath + TMP_SCREENSHOT_PATH;
		Directory.CreateDirectory(fullPath);
		var files = Directory.GetFiles(fullPath);
		foreach (var file in files) {
		    File.SetAttributes(file, FileAttributes.Normal);
			File.Delete(file);
		} 
		list = new List<TapRecord>(); // listの記録を空にする
		// The watch is not reset here; EndRecording resets it, so the next recording counts from
		// zero again.
		watch.Start();
		// Needs UICamera to have been found by Update and recordTap to have been set by Start.
		UICamera.onClick += recordTap;
		isRecording = true;
	}
	
	/// <summary>
	/// 操作記録の終わり
	/// </summary>
	public void EndRecording() 
	{
		// Reset both stops the watch and sets it back to zero.
		watch.Reset();
		UICamera.onClick -= recordTap;
		isRecording = false;
	}
	
	private IEnumerator LoadOnClickEffect() {
		// Waits for the UI/Generic directory to load, then for the Generic001 asset, and keeps it
		// as the effect shown at each replayed tap.
		var ab = cResourceManager.GetInstance().LoadDirectory("UI/Generic", false, false);
		while (ab.IsLoading) { yield return null; }
		ab.LoadAssetAsync(new string[] { "Generic001" }); // UIコンポーネントに依存しているコンポーネントの中から取得するのでasync
		while (ab.IsLoadingAssets) { yield return null; }
		onClickEffect = ab.GetObjectFromName ("Generic001") as cSoCommonSettings;
		ab.Unload(false);
	}
	
	public IEnumerator PreReplayRecords() {
		// Without an EntryManager object this does nothing. With one, it waits frame by frame for
		// its cMbTestEntryMenu, then works through reflection: it calls the private AccountClear,
		// sets the next-scene field to TitleMain and calls ChangeState with 7.
		var entryManager = GameObject.Find("/EntryManager");
		if (entryManager) {
			cMbTestEntryMenu entryMenu;
			do {
				entryMenu = entryManager.GetComponent<cMbTestEntryMenu>();
				yield return new WaitForEndOfFrame();
			} while (entryMenu == null);
			var type = entryMenu.GetType();
			var accountClearProc = type.GetMethod("AccountClear", BindingFlags.Instance|BindingFlags.NonPublic);
			accountClearProc.Invoke(entryMenu, new object[0]);
			var nextScene = type.GetField("m_nextSceneName", BindingFlags.Instance|BindingFlags.NonPublic|BindingFlags.GetField|BindingFlags.SetField);
			nextScene.SetValue(entryMenu, "TitleMain");
			var changeStateProc = type.GetMethod("ChangeState", BindingFlags.Instance|BindingFlags.NonPublic);
			changeStateProc.Invoke(entryMenu, new object[1]{7});
		}
	}
	
	private bool IsDLCScene() {
		var mgr = cSceneManager.GetInstance();
		var ctrl = mgr.CurrentSceneController;
		// Compares the exact type, so a subclass of the download scene controller does not count
		// as the download scene.
		return ctrl != null && ctrl.GetType() == typeof(Samurai.App.Title.cSceneControllerTitleDataDownloadMain);
	}

	/// <summary>
	/// 記録を再現する
	/// </summary>
	public IEnumerator ReplayRecords(Vector2 prevScreenSize, TapRecord[] tapRecords, Action<TestCaseResult> onFinished)
	{
		// The effect is loaded once and kept for later replays.
		if (onClickEffect == null) {
			yield return StartCoroutine(LoadOnClickEffect());
		}
		while (screenSizeUpdateReserved) yield return new WaitForEndOfFrame();
		var result = new TestCaseResult();
		result.output = String.Empty;
		result.status = TestResultStatus.SUCCESS;
		
		var captureMgr = new ScreenCaptureManager();
		// Reset for each replay; RunTestCase reads it afterwards to pick screenshots.
		replayCaptureCnt = 0;
		
		// 1-based index of the current record, reported as failed_sequence.
		var tapSequence = 0;
		var tapRecordsQueue = new Queue<TapRecord>(tapRecords);
		TapRecord tapRecord = null;
		var replayTimer = Stopwatch.StartNew();
		while (true) {
			// The replay timer is paused while the download scene is shown, matching how the
			// recording watch was paused.
			if (IsDLCScene()) {
				replayTimer.Stop();
				do {
					yield return null;
				} while (IsDLCScene());
				replayTimer.Start();
			}
			if (tapRecord == null) {
				// An empty queue throws here, which ends the loop as the normal finish with
				// SUCCESS.
				try {
					tapRecord = tapRecordsQueue.Dequeue();
				} catch (InvalidOperationException) {
					break;
				}
				tapSequence++;
			}
			// A record fires only once replay time reaches twice its recorded time; until then the
			// same record is kept and checked each frame.
			if (replayTimer.Elapsed.TotalSeconds >= tapRecord.ElapsedSeconds * REPLAY_DURATION_RATIO) {
				// The root object is found by the path segment before the first dot.
				var rootObject = GameObject.Find("/" + tapRecord.ObjectName.Split('.')[0]);
				if (rootObject == null) {
					result.output = string.Format(
						"Root game object wasn't found. Expected: {0}",
						tapRecord.ObjectName
					);
					result.status = TestResultStatus.FAILED;
					result.failed_sequence = tapSequence;
					break;
				}
				// Since scale is 2 / activeHeight, aspectRate equals recorded activeHeight over
				// current activeHeight, and scaleRate follows the screen height. Recorded at 720
				// high and replayed at 1080 with equal activeHeight, the rates are 1 and 1.5. That
				// turns (-80, -20) into (-120, -30), which TopRight on 1920x1080 maps to (1800,
				// 1050).
				var currentScale = GetCurrentScaleByResolution(rootObject);
				var aspectRate = currentScale / tapRecord.Scale;
				var scaleRate = screenSize.y / prevScreenSize.y;

				var fixedTapPos = new Vector2(tapRecord.Pos.x * scaleRate * aspectRate, tapRecord.Pos.y * scaleRate * aspectRate);
				fixedTapPos = ConvertAnchorRelativePosToGlobalPos(fixedTapPos, tapRecord.Anchor);
				GameObject hoveredObject = null;
				// Raycasts at the point every frame until some object is hit, with no limit on how
				// long it waits.
				while (hoveredObject == null) {
					UICamera.Raycast(new Vector3(fixedTapPos.x, fixedTapPos.y, 0));
					hoveredObject = UICamera.hoveredObject;
					yield return new WaitForEndOfFrame();
				}
				var btn = hoveredObject.GetComponent<cMbUIControlButton>();
				// Capture n goes to SCREENSHOT_FILENAMES[n % 2]. It starts before the hit is
				// checked, so a failing tap still gets a screenshot.
				StartCoroutine(captureMgr.DelayedScreenCapture(ScreenCapturePath + SCREENSHOT_FILENAMES[replayCaptureCnt % 2], CLICK_EFFECT_APPEAR_DURATION));
				replayCaptureCnt++;
				onClickEffect.InstantiateReservedParticleUI("UE_Tap03", fixedTapPos.x, fixedTapPos.y, UICamera.GetComponent<Camera>(), false);
				if (btn) {
					var tappedObjectFullPath = GetObjectFullPath(hoveredObject);
					if (tapRecord.ObjectName == tappedObjectFullPath) {
						// The press and release are sent by calling the button's private OnPress
						// with true and then false.
						preUpdate = () => {
							var type = btn.GetType();
							var m = type.GetMethod("OnPress", BindingFlags.Instance|BindingFlags.NonPublic);
							m.Invoke(btn, new object[]{true});
							m.Invoke(btn, new object[]{false});
						};
						// クリック通知が送られる前にフラグが書き換えられていることがあるので
						// hoveredObjectの違いを吸収するためにFixedUpdate()に延期するよう対応してみる
					} else {
			        	result.output = string.Format(
							"Tapped game object did'nt match as expected. Expected: {0}, Actual: {1}",
							tapRecord.ObjectName,
							tappedObjectFullPath
						);
						result.status = TestResultStatus.FAILED;
						result.failed_sequence = tapSequence;
						break;
					}
				} else {
					result.output = string.Format(
						"Tapped game object wasn't found. Expected: {0}", 
						tapRecord.ObjectName
					);
					result.status = TestResultStatus.FAILED;
					result.failed_sequence = tapSequence;
                	break;
				}
				// Cleared only after a matching tap, so the next pass takes the next record.
				tapRecord = null;
			}
			yield return new WaitForEndOfFrame();
		}
		// Waits for every screenshot started in this replay before reporting the result.
		yield return StartCoroutine(captureMgr.WaitForFinishCapturing());

		onFinished(result);
	}
	
	public IEnumerator RunTestCase(string testSuiteId, TestCase testCase, Action<TestCaseResult> onFinished) {
		TestCaseResult result = null;
		string testId = String.Empty;
		// Starts the case on the server. If that call fails, testId stays empty and everything but
		// the final onFinished is skipped.
		var beginTestCasePostdata = new Dictionary<string, string> {
			{ "test_suite_id", testSuiteId },
			{ "test_name", testCase.TestName },
			{ "test_group", testCase.TestGroup },
		};
		testId = String.Empty;
		// On an API failure the run goes on to the end, where onFinished is called once with the
		// current result, which may be null.
		Action<WWW> onApiFailed = _ => {};
		yield return StartCoroutine(
			TestModel.BeginTestCase(beginTestCasePostdata, _testId => {testId = _testId;}, onApiFailed)
		);
		if (testId != String.Empty) {
			// Brings the app back to the title scene before any replay.
			yield return StartCoroutine(PreReplayRecords());

			// fixture
			var fixtureName = testCase.TestFixture;
			var isFixtureSuccess = true;
			// A case with no fixture name goes straight to its own replay.
			if (fixtureName != null) {

				TestFixture testFixture = null;
				yield return StartCoroutine(
					TestModel.GetTestFixtureByName(testCase.TestFixture, _testFixture => testFixture = _testFixture)
				);

				TestCaseResult fixtureResult = null;
				// If the fixture can't be fetched, its replay is skipped and fixtureResult stays
				// null, which is reported as a fixture error below.
				if (testFixture != null)
				yield return StartCoroutine(
					ReplayRecords(
						new Vector2(testFixture.DisplayWidth, testFixture.DisplayHeight), 
						testFixture.TapRecords,
						_fixtureResult => fixtureResult = _fixtureResult
					)
				);
				if (fixtureResult == null) {
					TestModel.SendErrorLog("テストフィクスチャの結果取得に失敗しました", LogType.Error);
					isFixtureSuccess = false;
					yield return null;
				} else if (fixtureResult.status != TestResultStatus.SUCCESS) {
					TestModel.SendErrorLog("テストフィクスチャの実行に失敗しました", LogType.Error);
					isFixtureSuccess = false;
					yield return null;
				}
			}
			// A failed fixture skips the case replay, so result stays null and onFinished receives
			// null.
			if (isFixtureSuccess) {
				var testCaseStopwatch = new Stopwatch();
				testCaseStopwatch.Start();
				yield return StartCoroutine(
					ReplayRecords(
						new Vector2(testCase.DisplayWidth, testCase.DisplayHeight), 
						testCase.TapRecords,
						_result => result = _result
					)
				);
				
				if (result != null) {
					// status is sent as the enum's integer value, and elapsed_time as whole
					// seconds, truncated.
					var finishTestCasePostdata = new Dictionary<string, string> {
						{ "test_id", testId },
						{ "status", ((int)result.status).ToString() },
						{ "result_output", result.output },
						{ "elapsed_time", ((int)testCaseStopwatch.Elapsed.TotalSeconds).ToString() }
					};
					// Sent only when a record failed; the value stays -1 otherwise.
					if (result.failed_sequence != -1) {
						finishTestCasePostdata["failed_sequence"] = result.failed_sequence.ToString();
					}

					AttachmentFile[] attachments = null;
					// Attachments come from the last one or two replay screenshots; with no
					// capture at all, nothing is attached.
					if (result.status == TestResultStatus.FAILED) {
						if (this.replayCaptureCnt == 1) { // 実行中一度もタップ入力なしにエラー終了したとき
							attachments = new AttachmentFile[]{new AttachmentFile("screenshot_after", "after", "image/png")};
							attachments[0].LoadFile(ScreenCapturePath + SCREENSHOT_FILENAMES[(this.replayCaptureCnt - 1) % 2]);						
						} else 	if (this.replayCaptureCnt >= 2) {
							// With cnt captures, the latest is at (cnt - 1) % 2 and the one before
							// it at cnt % 2. For 5 captures, capture 4 in file 0 is "after" and
							// capture 3 in file 1 is "before".
							attachments = new AttachmentFile[]{new AttachmentFile("screenshot_before", "before", "image/png"), new AttachmentFile("screenshot_after", "after", "image/png")};
							attachments[0].LoadFile(ScreenCapturePath + SCREENSHOT_FILENAMES[this.replayCaptureCnt % 2]);
							attachments[1].LoadFile(ScreenCapturePath + SCREENSHOT_FILENAMES[(this.replayCaptureCnt - 1) % 2]);
						}
					}
				
				    yield return StartCoroutine(
						TestModel.FinishTestCase(finishTestCasePostdata, onApiFailed, attachments)
					);
				} else {
					TestModel.SendErrorLog("テストケースの結果取得に失敗しました", LogType.Error);
				}
			}
		} // if (testId != String.Empty)
		// Called once, with the replay result, or with null when the case was not started or its
		// fixture failed.
		if (onFinished != null) {
			onFinished(result);
		}
	}
	
	/// <summary>
	/// The test case stays null if the fetch fails, and the run then stops here.
	/// </summary>
	public IEnumerator RunTestCase(string testSuiteId, string testCaseId, Action<TestCaseResult> onFinished) {
		// 実行するテストケースを決める
		TestCase testCase = null;
		// The error callback passes null to onFinished itself, so the caller still hears of a
		// failed fetch.
		yield return StartCoroutine(
			TestModel.GetTestCaseById(
				testCaseId,
				_testCase => testCase = _testCase,
				_ => {
					if (onFinished != null) {
						onFinished(null);
					}
				}
			)
		);
		if (testCase == null) yield break;
		yield return StartCoroutine(RunTestCase(testSuiteId, testCase, onFinished));
	}
}
