/*
 * Runs the hot-spring home scene. Load builds the background field, the 3D layer camera and light,
 * the UI controllers and up to two bathing friend characters. Exec then loops over m_mode: Top
 * polls the main list, header buttons and friend taps; Samurai picks a samurai for the chosen
 * character and confirms it in a dialog; Bathing plays that character's voice and jumps to a demo
 * scene. The sub-coroutines hand control back by setting m_mode, or end the loop with
 * m_isExitScene and m_NextScene. The static m_ReturnSceneName carries the return destination
 * across the demo round trip.
 */
namespace Samurai.App.Home
{
  using Samurai.App.Common;
  using Samurai.App.Demo;
  using Samurai.App.Field;
  using Samurai.App.Generic;
  using Samurai.Network;
  using Samurai.Sound;
  using System.Collections.Generic;
  using UnityEngine;

  public class cSceneControllerHomeSpa : aSceneController
  {
    /// <summary>
    /// The {0:000} format pads the character ID to three digits, so ID 7 gives "VO_KUNOICHI_007";
    /// Exec's Bathing branch formats it into m_CueSheetName.
    /// </summary>
    private const string CueSheetName = "VO_KUNOICHI_{0:000}";
    private const string CueName = "kunoichi_kyara_0010_R";

    /// <summary>
    /// Exec's main loop switches on this value; a new instance starts at Top because Top is the
    /// enum's zero value.
    /// </summary>
    private enum eMode
    {
      Top,
      Samurai,
      Bathing,
    }

    private string            m_NextScene = string.Empty;
    /// <summary>
    /// Static, so it outlives this scene object: the Bathing branch stores the return destination
    /// before jumping to the demo, and the Top return button uses it and then clears it.
    /// </summary>
    private static string     m_ReturnSceneName = string.Empty;
    
    private eMode             m_mode;
    private cPrefabControllerHomeUISpaMain              m_MainUI;
    private cPrefabControllerHomeUISpaHeader            m_HeaderUI;
    private cPrefabControllerHomeUISpaDialog            m_DialogUI;
    private cPrefabControllerHomeUISpaSamuraiList       m_SamuraiList;
    private bool              m_isExitScene;
    private bool              m_execBathing;           // 決定ボタン後フラグ(未決定状態でスキャンして余計な処理に入らないようにするため)

    /// <summary>
    /// Read in ExecuteSamuraiSelect, where it acts like the return button and is cleared as it is
    /// used.
    /// </summary>
    private bool              m_isCancelBath_LifeMax;  // 全身ライフが最大の為、利用できません

    private cFacilitySpa      m_Spa;

    private cFacilitySpaResult                          m_SpaResult = new cFacilitySpaResult();    // 施設演出

    /// <summary>
    /// Filled together with m_FriendKunoichiList by CreateFriendKunoichiList;
    /// CreateFriendKunoichiOne pairs index 0 of both lists and removes both entries, so the two
    /// lists must stay aligned.
    /// </summary>
    private List<uint>        m_SpaFriendList = new List<uint>();       // 入浴中のフレンド
    private List<uint>        m_FriendKunoichiList = new List<uint>();  // 入浴中のフレンドくノ一

    private cMbFieldSettings  m_Field;
    private Samurai.App.Common.cUIEnvironment m_Environment;
    /// <summary>
    /// Marks a bath slot as holding a friend character: set by CreateFriendKunoichiOne, cleared at
    /// the end of CheckFriendKunoichiMotion, and read by getTimeSignalVoice.
    /// </summary>
    private bool m_InLeft, m_InRight;
    /// <summary>
    /// Gates a friend tap; ExecuteTop clears it before sending the wash request, so each friend can
    /// be washed only once per scene.
    /// </summary>
    private bool m_TapPossible_L = false;
    private bool m_TapPossible_R = false;
    /// <summary>
    /// True while CheckFriendKunoichiMotion runs; the exit sequence in Exec waits for it before
    /// hiding the UI.
    /// </summary>
    private bool m_isPlayActorMotion = false;
    private static readonly Vector3 ActorLightPosition = new Vector3(0.5f, 1.5f, 2f);

    /// <summary>
    /// Snapshot of the friend shown in one slot; its IDs and level become the arguments of the wash
    /// request.
    /// </summary>
    private struct sSpaFriend
    {
      public uint FriendID;
      public uint KunoichiID;
      public string Name;
      public int Level;

    }
    private sSpaFriend m_SpaFriend_L;
    private sSpaFriend m_SpaFriend_R;
    private cMbActorControllerOnsenKunoichi m_ActorKunoichi_L = null;
    private cMbActorControllerOnsenKunoichi m_ActorKunoichi_R = null;
    private cPrefabControllerHomeUISpaFriendName m_UIFriendName_L;
    private cPrefabControllerHomeUISpaFriendName m_UIFriendName_R;
    private cMbCriAtomSource  m_Voice;
    private string            m_CueSheetName;
    private cAssetBundleBinder m_binder;

    private Camera  m_Action3DCamera;
    private Light   m_Light;

    public override void Awake()
    {
      base.Awake();
    }

    public override void Update()
    {
      // Base Update is skipped until the base class reports ExecWait.
      if (ExecWait == false) return;

      base.Update();

    }

    public override System.Collections.IEnumerator Load()
    {
      GenericUI.ShowLoading(true);

      // Nothing is built until the base class allows loading.
      while (LoadWait == false)
      {
        yield return null;
      }

      // PrefabControllerのcreateUI内で初期化したルートを使っているので、初期化は待ちます。    
      eLayer layer = eLayer.UI_Over;
      // The UI prefab controllers attach to the UI_Over root, so it is created here if it does not
      // exist yet.
      if (cUtility.GetRoot(layer) == null)
      {
        yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
      }

      //背景生成
      cMbFieldSettings fieldSettings = null;
      {
        var ab = ResourceManager.Load("Field/onsen/ui_onsen_bg", false);
        while (ab.IsLoading) yield return null;

        // The field is kept in m_Field because LoadSpaKunoichiActor searches it for the slot point
        // objects and setupActorCameraLight copies its camera.
        fieldSettings = ResourceManager.InstantiateField(ab.Object, Vector3.zero, Quaternion.Euler(-90f, 0f, 0f), eLayer.Action3D, string.Empty);

        m_Field = fieldSettings;
        
        ab.Unload(false);
      }

      // Must be read before InitializeLayer, which applies it to the light, and before the actors
      // are loaded, which take their rim and outline settings from it.
      m_Environment = GameManager.ParamManager.UIEnvironmentTable.get(eUIEnvironment.P21_Healing_Top);
      // Runs after m_Field is set, because the camera setup inside it reads the field's camera.
      yield return cGameManager.StartCoroutine(InitializeLayer());

      // 各種表示コントロール
      // イベント汎用メニュー
      if (GenericUI.IsNotExistGenericMenu)
      {
        yield return cGameManager.StartCoroutine(GenericUI.LoadGenericMenu());
      }

      // UI-Tex
      m_binder = ResourceManager.LoadBinder("UI/Home", new string[] { "UISpaChara", "UISpaMain", "UISpaItemKunoichi", "UISpaHeader", "UISpaDialog", "UISpaFriendName","UISpaSamuraiList" });
      // The binder stays loaded until Exec sees every UI controller initialized, and only then is
      // it released.
      while (m_binder.IsLoading)
      {
        yield return null;
      }

      // The create coroutines are pooled and stepped together by cCoroutine.Run, which is polled
      // once per frame until it returns false.
      System.Collections.ArrayList corList = new System.Collections.ArrayList();

      m_MainUI = new cPrefabControllerHomeUISpaMain(this);
      cCoroutine.Pool(m_MainUI.create(), corList);

      m_HeaderUI = new cPrefabControllerHomeUISpaHeader(this);
      cCoroutine.Pool(m_HeaderUI.create(), corList);

      m_DialogUI = new cPrefabControllerHomeUISpaDialog(this);
      cCoroutine.Pool(m_DialogUI.create(), corList);

      // One name plate per bath slot; both exist even when no friend is bathing.
      m_UIFriendName_L = new cPrefabControllerHomeUISpaFriendName(this);
      cCoroutine.Pool(m_UIFriendName_L.create(), corList);
      m_UIFriendName_R = new cPrefabControllerHomeUISpaFriendName(this);
      cCoroutine.Pool(m_UIFriendName_R.create(), corList);

      m_SamuraiList = new cPrefabControllerHomeUISpaSamuraiList(this);
      cCoroutine.Pool(m_SamuraiList.Create(), corList);

      while (cCoroutine.Run(corList, 50))
      {
        yield return null;
      }

      m_Spa = GameManager.ParamManager.Spa;

      // 入浴中フレンドのくノ一情報取得
      yield return cGameManager.StartCoroutine(m_Spa.CreateFriendKunoichiList(m_SpaFriendList, m_FriendKunoichiList));
      // Needs the friend lists filled just above, plus m_Field, m_Environment and both name
      // plates, which is why it runs last.
      yield return CreateFriendKunoichi();

      GenericUI.ShowLoading(false);

      // Tells the base class that loading is finished.
      LoadEnd();

    }

    /// <summary>
    /// タイムシグナルボイスを取得する
    /// </summary>
    private string getTimeSignalVoice()
    {
      // While either slot holds a friend, the same cue plays whatever the time.
      if (m_InLeft || m_InRight)
      {
        return "npc_onsen_time_0016_R";
      }
      else
      {
        var gm = cGameManager.GetInstance();
        var server = gm.ParamManager.GameServer;
        var time = server.Time;
        // Hour buckets from the server clock: 7–11, 12–18, 19–23, and otherwise 0–6; for example,
        // hour 13 picks the second cue and hour 3 the last.
        if (time.Hour >= 7 && time.Hour < 12)
        {
          return "npc_onsen_time_0001_R";
        }
        else if (time.Hour >= 12 && time.Hour < 19)
        {
          return "npc_onsen_time_0004_R";
        }
        else if (time.Hour >= 19 && time.Hour < 24)
        {
          return "npc_onsen_time_0007_R";
        }
        else
        {
          return "npc_onsen_time_0010_R";
        }
      }
    }

    /// <summary>
    /// タイムシグナルボイスを再生する
    /// </summary>
    private void PlayTimeSignalVoice()
    {
      string voiceId = getTimeSignalVoice();
      SoundManager.PlayVoice(voiceId, false);
    }

    public override System.Collections.IEnumerator Exec()
    {
      // デモ以外から来た場合・・・
      var prev = SceneManager.PreviousSceneName;
      // When returning from the demo scene, the BGM start and the greeting voice are skipped.
      if (prev != "CommonDemoMain")
      {
        // BGM 二重再生回避
        if (cSceneControllerHomeMain.IsBgmPlaying == false)
        {
          // The shared home BGM starts only if it is not already playing; the scene's own BGM_0005
          // is then started either way.
          yield return cSceneControllerHomeMain.PlayHomeBgm(true);
        }

        yield return cGameManager.StartCoroutine(playBGM());

        // 画面を表示したタイミングでボイスを再生する
        PlayTimeSignalVoice();
      }

      while (ExecWait == false)
      {
        yield return null;
      }

      // Waits for the main, header, dialog and samurai-list controllers; the name plates are not
      // waited on here.
      while (m_MainUI.IsInitialize == false)
      {
        yield return null;
      }
      while (m_HeaderUI.IsInitialize == false)
      {
        yield return null;
      }
      while (m_DialogUI.IsInitialize == false)
      {
        yield return null;
      }
      while (m_SamuraiList.IsInitialize == false)
      {
        yield return null;
      }

      m_NextScene = string.Empty;
      m_isExitScene = false;

      // Released only after the controllers have finished initializing from it.
      m_binder.Release();
      m_binder = null;

      // 初回演出
      while (this.IsFirstShowWait())
      {
        yield return null;
      }

      // Each pass runs one mode coroutine to completion; that coroutine sets m_mode for the next
      // pass or sets m_isExitScene to leave.
      while (IsDestroy == false && m_isExitScene == false)
      {
        switch (m_mode)
        {
          case eMode.Top:   //------------------------------------

            {
              m_HeaderUI.ChangeMessage(0);

              yield return cGameManager.StartCoroutine(ExecuteTop());
            }
            break;

          case eMode.Samurai:  //-------------------------------------
            {
              m_HeaderUI.ChangeMessage(1);

              // 入浴サムライ選択へ
              SoundManager.PlaySE("se009", false);
              yield return cGameManager.StartCoroutine(ExecuteSamuraiSelect());

            }
            break;

          case eMode.Bathing:  //-------------------------------------
            {
              var t = m_MainUI.TargetKunoichi;
              // If the target's demo flag is already set, the bath sequence is not replayed and
              // control returns to Top.
              if (t.SpaDemo)
              {
                m_mode = eMode.Top;
                break;
              }
              
              // くノ一の入浴フラグを立てる。
              // デモを終えた時に、くノ一の入浴演出を止めるフラグ
              t.SpaDemo = true;

              // ボイスキューシート読み込み
              m_CueSheetName = string.Format(CueSheetName, (int)t.ID);
              // The cue sheet must be loaded before PlayVoice, which plays CueName from
              // m_CueSheetName.
              yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet(m_CueSheetName, false));

              // ボイス再生
              PlayVoice();

              // ぴこん（フェードアウト）
              GenericUI.FadeOut(0);
              while (GenericUI.IsFadePlaying) yield return null;

              // ボイス再生が終わるのを待つ
              if (m_Voice != null)
              {
                // If the voice failed to start, m_Voice is null and the wait is skipped. Otherwise
                // this loop runs until CRI reports PlayEnd, Error or Stop.
                while (m_Voice.source.status != CriAtomSource.Status.PlayEnd
                  && m_Voice.source.status != CriAtomSource.Status.Error
                  && m_Voice.source.status != CriAtomSource.Status.Stop)
                {
                  yield return null;
                }
              }

              // キューシート破棄
              StopVoice();
              // Stopped first, so the playing source is handed off before its cue sheet is
              // released.
              SoundManager.ReleaseCueSheet(m_CueSheetName);

              // 前方互換
              if (string.IsNullOrEmpty(m_ReturnSceneName))
              {
                // Captured while SceneManager still holds this scene's values, so the Top return
                // button can use it after the demo comes back.
                m_ReturnSceneName = GetReturnScene();
              }

              // 湯煙デは全画面ムービー再生からフェード更に無駄で嫌なので、そのまま湯煙デに遷移する事にする。

              // 湯煙デモ
              var scene = "Onsen";
              var cut = "Onsen001";

              // A skin entry chosen by server time replaces the default scene and cut; with no
              // entry, Onsen/Onsen001 is used.
              var time = GameManager.ParamManager.GameServer.Time;
              var skin = ParamManager.SkinData.GetSpaDemoDataFromTime(time);
              if (skin != null)
              {
                scene = skin.Scene;
                cut = skin.Cut;
              }

              SceneManager.NextDemoScene(scene, cut, "HomeSpa", new string[] { });
              // Leaves Exec at once, so the exit sequence below (fade, hide, BGM stop) does not
              // run on this path.
              yield break;
            }
        }

      }

      // 場面終了演出
      var voice = SoundManager.PlayVoice("npc_onsen_taiten_0001_R", false);
      // The exit voice is carried across the scene change only if it actually started.
      if (voice != null)
      {
        voice.acrossScene(650L);
      }

      GenericUI.FadeOut(0);
      while (GenericUI.IsFadePlaying) yield return null;

      // キャラクターモーション終了待ち
      while (m_isPlayActorMotion)
      {
        yield return null;
      }

      // 「場面”終了”時」なので必ず隠す
      m_MainUI.Hide(0);
      m_HeaderUI.Hide(0);
      m_DialogUI.Hide(0);

      GenericUI.HideGenericMenu();

      // IsLastHideWait is overridden to return false, so this wait passes at once.
      while (this.IsLastHideWait())
      {
        yield return null;
      }

      // BGM 停止
      yield return cGameManager.StartCoroutine(StopBGM());
      // The samurai list is finished after the BGM has stopped and before the scene switch.
      yield return m_SamuraiList.Finish();

      // シーン切り替え
      SceneManager.NextScene(m_NextScene);

    }

    protected override bool IsFirstShowWait()
    {
      // Always false, so the first-show wait in Exec never blocks.
      return false;
    }

    protected override bool IsLastHideWait()
    {
      return false;
    }

    private string GetReturnScene()
    {
      // With no stored value, the fallback is HomeMain; otherwise query parameters are appended
      // for the multiplay and quest-select scenes.
      string returnSceneName = SceneManager.GetValue("ReturnSceneName",false);
      if (returnSceneName == string.Empty)
      {
        return "HomeMain";
      }
      else
      {
        var multi = returnSceneName.Contains("HomeMultiPlay");
        var quest = returnSceneName.Contains("HomeQuestSelect");

        if (multi)
        {
          var questID = SceneManager.GetValue("questID", false);
          if (!string.IsNullOrEmpty(questID))
          {
            // Adds the quest ID, when one is present, after a "?".
            returnSceneName = returnSceneName + "?" + cSceneParamaterKey.MakeParamater("questID", questID);
          }
        }

        if (quest)
        {
          // Argument always opens the query with "?", and each later value is joined with "&"; for
          // example, with Argument and questID set, the result is
          // "HomeQuestSelect?<Argument>&<questID>" as formed by MakeParamater.
          returnSceneName = returnSceneName + "?" + cSceneParamaterKey.MakeParamater("Argument", SceneManager.Argument.ToString());

          var questID = SceneManager.GetValue("questID", false);
          if (!string.IsNullOrEmpty(questID))
          {
            returnSceneName = returnSceneName + "&" + cSceneParamaterKey.MakeParamater("questID", questID);
          }
          var stageQuestID = SceneManager.GetValue("stageQuestID", false);
          if (!string.IsNullOrEmpty(stageQuestID))
          {
            returnSceneName = returnSceneName + "&" + cSceneParamaterKey.MakeParamater("stageQuestID", stageQuestID);
          }
          var stageDifficulty = SceneManager.GetValue("stageDifficulty", false);
          if (!string.IsNullOrEmpty(stageDifficulty))
          {
            returnSceneName = returnSceneName + "&" + cSceneParamaterKey.MakeParamater("stageDifficulty", stageDifficulty);
          }
        }

        return returnSceneName;
      }
    }

    private System.Collections.IEnumerator ExecuteTop()
    {
      // Sets up the main list, shows the screen and fades in before any results or notices are
      // shown.
      yield return m_MainUI.Setup();

      m_MainUI.Show(0);
      m_MainUI.RepositionItem();

      m_HeaderUI.Show(0);
      
      if(m_TapPossible_L) m_UIFriendName_L.Show();
      if(m_TapPossible_R) m_UIFriendName_R.Show();

      yield return null;

      GenericUI.FadeIn(0);
      while (GenericUI.IsFadePlaying) yield return null;

      // 湯煙演出
      if (m_Spa.check())
      {
        yield return m_SpaResult.Execute(this);
        yield return m_MainUI.updateKunoichiList();
      }

      // お知らせ
      cGameManager gm = cGameManager.GetInstance();
      if (gm != null && gm.Notice.Check())
      {
        yield return cGameManager.StartCoroutine(gm.Notice.Execute());
      }

      yield return cGameManager.StartCoroutine(cPrefabControllerCommonUITutorial.execute(this, ePartTutorial.No008));

      while (IsDestroy == false && m_isExitScene == false)
      {
        // 湯煙演出
        // 出かけている時に呼ばれる。
        if (m_Spa.check())
        {
          yield return m_SpaResult.Execute(this);
          yield return m_MainUI.updateKunoichiList();

          // 一フレ待ってメニューボタン無効対処
          yield return null;
        }

        // Only one branch runs per frame, in this priority: start bath, cancel bath, then header
        // buttons and friend taps.
        if (m_MainUI.checkBathing())
        {
          m_mode = eMode.Samurai;
          break;
        }
        else if (m_MainUI.checkCancel())
        {
          // 入浴キャンセル ダイアログ
          yield return this.ShowDialogCancel();
        }
        else
        {
          // ヘッダーボタン
          if (m_HeaderUI.PressReturn)
          {
            // The stored return scene wins over a fresh GetReturnScene, and it is cleared so a
            // later visit does not reuse it.
            m_NextScene = string.IsNullOrEmpty(m_ReturnSceneName) == false ? m_ReturnSceneName : GetReturnScene();
            m_ReturnSceneName = string.Empty;

            m_isExitScene = true;
            break;
          }
          // あれ（予定表）
          else if (m_HeaderUI.PressMenu)
          {
            GenericUI.ShowGenericMenu();
          }
          // あれ（城下町）
          else if (m_HeaderUI.PressTown)
          {
            GenericUI.ShowGenericMenu_OpenTownMenu();
          }
          // フレンドくノ一
          else if (m_UIFriendName_L.isPress && m_TapPossible_L)
          {
            // The level before the wash is kept so a level-up caused by the wash reward can be
            // detected afterwards.
            Common.cPlayer player = GameManager.ParamManager.Player;
            int preLevel = player.Level;

            // フレンドから入浴終了の情報を取得する。
            m_TapPossible_L = false;
            yield return cGameManager.StartCoroutine(m_Spa.WashFriendKunoichi(m_SpaFriend_L.FriendID, m_SpaFriend_L.KunoichiID, m_SpaFriend_L.Level));
            // State 1 starts the actor's motion; CheckFriendKunoichiMotion is started without
            // being awaited, so the loop keeps polling while the actor fades out.
            m_ActorKunoichi_L.Anim.SetInteger("State", 1);
            cGameManager.StartCoroutine(CheckFriendKunoichiMotion(true));

            // ダイアログでよかったんよの人を処理する。
            var already_washed = m_Spa.ServerResponse == eApiResponseCode.SpaAlreadyWashed;

            if (already_washed)
            {
              GenericUI.ShowCommonDialog(
                Text.Get("HomeSpaConfirmTitle"),
                Text.Get("SpaAlReadyWashedMes"),
                3); // CommonDialogType.Submit

              while (GenericUI.IsShowDialog)
              {
                yield return null;
              }
            }
            else
            {
              m_UIFriendName_L.PlayAnim();
            }

            if (preLevel != player.Level)
            {
              // AP回復して丸まる
              cPrefabControllerFieldUIPlayerLevelUp levelUp = new cPrefabControllerFieldUIPlayerLevelUp(this);
              yield return levelUp.create(eLayer.UI_Over);
              yield return levelUp.execute(player.Name, preLevel, player.Level);
              // The AP refill adds ApMax to the current AP; for example, Ap 3 and ApMax 20 give
              // 23.
              player.setAp(player.Ap + player.ApMax);
              levelUp.Destroy();
              levelUp = null;
            }

            if (gm.Notice.Check())
            {
              yield return gm.Notice.Execute();
            }
          }
          else if (m_UIFriendName_R.isPress && m_TapPossible_R)
          {
            // Mirrors the left slot, except that it always plays the name plate animation and has
            // no already-washed dialog.
            Common.cPlayer player = GameManager.ParamManager.Player;
            int preLevel = player.Level;

            // フレンドから入浴終了の情報を取得する。
            m_TapPossible_R = false;
            yield return cGameManager.StartCoroutine(m_Spa.WashFriendKunoichi(m_SpaFriend_R.FriendID, m_SpaFriend_R.KunoichiID, m_SpaFriend_R.Level));
            m_ActorKunoichi_R.Anim.SetInteger("State", 1);
            m_UIFriendName_R.PlayAnim();
            cGameManager.StartCoroutine(CheckFriendKunoichiMotion(false));

            if (preLevel != player.Level)
            {
              // AP回復して丸まる
              cPrefabControllerFieldUIPlayerLevelUp levelUp = new cPrefabControllerFieldUIPlayerLevelUp(this);
              yield return levelUp.create(eLayer.UI_Over);
              yield return levelUp.execute(player.Name, preLevel, player.Level);
              player.setAp(player.Ap + player.ApMax);
              levelUp.Destroy();
              levelUp = null;
            }

            if (gm.Notice.Check())
            {
              yield return gm.Notice.Execute();
            }
          }
        }

        // 他シーンに遷移するメニューボタン
        var next_scene = GenericUI.GetNextSceneName();

        // Menu navigation is checked on every frame after the branches above, so a scene chosen
        // from the generic menu ends the loop.
        if (next_scene != string.Empty)
        {
          m_NextScene = next_scene;
          m_isExitScene = true;
          break;
        }

        yield return null;
      }

    }

    // サムライ選択

    private System.Collections.IEnumerator ExecuteSamuraiSelect()
    {
      // The main list is hidden while the samurai list is shown for the currently targeted
      // character.
      m_MainUI.Hide(0);

      m_SamuraiList.SetKunoichi(m_MainUI.TargetKunoichi);
      m_SamuraiList.Show(0);
      
      bool exit = false;

      while (!exit)
      {
        // 決定ボタンの後はヘッダーの戻るボタンを押せない
        bool seal_backkey = false;

        // Yields at the top of each pass, so the first checks happen a frame after the list is
        // shown.
        yield return null;

        // 入浴サムライ選択
        if (m_SamuraiList.LastSamurai != null)
        {
          seal_backkey = true;

          // ダイヤログへ変更
          yield return ShowDialogBathing(m_SamuraiList.LastSamurai);
          // ShowDialogBathing sets m_execBathing only when the bath is confirmed; it is reset here
          // once the mode is switched to Bathing.
          if (m_execBathing == true)
          {
            m_mode = eMode.Bathing;
            exit = true;
            m_execBathing = false;
          }
        }
        // サムライ詳細
        else if (m_SamuraiList.DetailSamurai != null)
        {
          seal_backkey = true;
          yield return this.m_SamuraiList.OpenSamuraiDetail(this.m_SamuraiList.DetailSamurai);
        }
        else if ((m_HeaderUI.PressReturn && !seal_backkey) || m_isCancelBath_LifeMax )
        {
          // The flag is used up here, so the next visit to samurai selection does not exit at
          // once.
          m_isCancelBath_LifeMax = false;
          m_mode = eMode.Top;
          exit = true;
        }
        // あれ（予定表）
        else if (m_HeaderUI.PressMenu)
        {
          GenericUI.ShowGenericMenu();
        }
        // あれ（城下町）
        else if (m_HeaderUI.PressTown)
        {
          GenericUI.ShowGenericMenu_OpenTownMenu();
        }

        // 他シーンに遷移するメニューボタン
        var next_scene = GenericUI.GetNextSceneName();

        // As in ExecuteTop, menu navigation ends the selection and also the scene loop.
        if (next_scene != string.Empty)
        {
          m_NextScene = next_scene;
          m_isExitScene = true;
          exit = true;
        }
      }

      // The list is hidden and finished on every exit path, so Top starts without it.
      m_SamuraiList.Hide(0);
      yield return m_SamuraiList.Finish();
    }

    /// <summary>
    /// 入浴キャンセルダイアログを表示する。
    /// </summary>
    private System.Collections.IEnumerator ShowDialogCancel()
    {
      // Set by the dialog callback; it stays false if the dialog closes without a yes.
      bool is_pressYes = false;

      GenericUI.ShowYesNoDialog(
        Text.Get("HomeSpaCancelTitle"),
        Text.Get("HomeSpaCancelMes"),
        delegate(bool yes)
        {
          is_pressYes = yes;
        },
        1);

      // The result is read only once the dialog has closed.
      while (GenericUI.IsShowDialog)
      {
        yield return null;
      }

      // 入浴キャンセルのリクエスト
      if (is_pressYes)
      {
        // After the leave request, the list is refreshed so the cancelled bath disappears from it.
        cGameManager gm = cGameManager.GetInstance();
        if (gm != null)
        {
          yield return cGameManager.StartCoroutine(gm.ParamManager.Spa.leave(m_MainUI.TargetKunoichi));
        }

        yield return m_MainUI.updateKunoichiList();
      }
    }

    /// <summary>
    /// 入浴ダイアログを表示する。
    /// </summary>
    private System.Collections.IEnumerator ShowDialogBathing(cSamurai target)
    {
      // With no dialog controller, nothing happens and m_execBathing stays false, so the selection
      // loop keeps running.
      if (m_DialogUI != null)
      {
        // 選択音
        SoundManager.PlaySE("se009", false);

        yield return m_DialogUI.open(target, m_MainUI.TargetKunoichi);

        bool decide = false;

        // Polled once per frame; the bath button is checked before cancel.
        while (true)
        {
          if (m_DialogUI.isPressBath)
          {
            decide = true;
            break;
          }
          else if(m_DialogUI.isPressCancel)
          {
            decide = false;
            break;
          }
          yield return null;
        }
        yield return m_DialogUI.close();

        // 入浴準備へ移行
        if (decide)
        {
          // Set before the enter request and whatever its result, so the caller switches to
          // Bathing once the dialog is confirmed.
          m_execBathing = true;

          cGameManager gm = cGameManager.GetInstance();
          if (gm != null)
          {
            yield return cGameManager.StartCoroutine(ParamManager.Spa.enter(eSpa.No001, m_MainUI.TargetKunoichi, target.UniqueId));

            // The chosen character's ID goes into a static on the demo cut class, which is how the
            // demo scene learns it.
            cMbDemoSceneOnsenCutOnsen001.KunoichiId = m_MainUI.TargetKunoichi.ID;

            yield return m_MainUI.updateKunoichiList();
          }
        }
      }
    }

    private System.Collections.IEnumerator CheckFriendKunoichiMotion(bool left)
    {
      // Timeline per slot: wait until the animator leaves Idle, reset State to 0, wait 2 s, start
      // the alpha fade to 0, wait 2 s more, then hide the plate, deactivate the actor and free the
      // slot.
      m_isPlayActorMotion = true;
      if (left)
      {
        while (m_ActorKunoichi_L.Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
          yield return null;
        }
        m_ActorKunoichi_L.Anim.SetInteger("State", 0);
        yield return new WaitForSeconds(2);
        float alpha_speed = 1.0f / 60.0f;
        m_ActorKunoichi_L.changeAlpha(0.0f, alpha_speed);
        yield return new WaitForSeconds(2);
        m_UIFriendName_L.Hide();
        CSTransform.SetSafeActive(m_ActorKunoichi_L.Object, false);
        m_InLeft = false;
      }
      else
      {
        while (m_ActorKunoichi_R.Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
        {
          yield return null;
        }
        m_ActorKunoichi_R.Anim.SetInteger("State", 0);
        yield return new WaitForSeconds(2);
        float alpha_speed = 1.0f / 60.0f;
        m_ActorKunoichi_R.changeAlpha(0.0f, alpha_speed);
        yield return new WaitForSeconds(2);
        m_UIFriendName_R.Hide();
        CSTransform.SetSafeActive(m_ActorKunoichi_R.Object, false);
        m_InRight = false;
      }
      m_isPlayActorMotion = false;
    }

    private System.Collections.IEnumerator CreateFriendKunoichi()
    {
      // With both slots filled there is nothing to create, and the shadow bundle is not loaded.
      if (m_InLeft && m_InRight)
      {
        yield break;
      }
      cAssetBundle shadow_ab = null;
      shadow_ab = ResourceManager.Load("Actor/Public/shadow/shadow", false);
      while (shadow_ab.IsLoading) yield return null;

      yield return cGameManager.StartCoroutine(this.CreateFriendKunoichiOne(true, shadow_ab));
      // Left runs first and removes the entry it used, so the right slot gets the next one; for
      // example, friends [A, B] put A on the left and B on the right.
      yield return cGameManager.StartCoroutine(this.CreateFriendKunoichiOne(false, shadow_ab));

      // One shadow bundle serves both actors and is unloaded after both are built.
      shadow_ab.Unload(false);
    }

    private System.Collections.IEnumerator CreateFriendKunoichiOne(bool left, cAssetBundle shadow_ab)
    {
      if (left)
      {
        // An occupied slot is left as it is.
        if (m_InLeft) yield break;
      }
      else
      {
        if (m_InRight) yield break;
      }
      // フレンドが無ければ誰も湯に浸かってない
      if (m_SpaFriendList.Count > 0 && m_FriendKunoichiList.Count > 0)
      {
        // 常に一番上のデータが対象となる。
        uint id = m_SpaFriendList[0];
        // The friend and character IDs come from index 0 of the parallel lists.
        uint kunoichiid = m_FriendKunoichiList[0];

        cFriend friend = null;
        List<cFriend> list = new List<cFriend>();
        var server = ParamManager.GameServer;
        // getFriend fills the list; an empty result leaves friend null.
        yield return cGameManager.StartCoroutine(server.getFriend(id, list));
        if (list.Count > 0)
        {
          friend = list[0];
        }

        // If the friend cannot be fetched, the slot stays empty and the list entries are kept.
        if (friend != null)
        {
          // 温泉くノ一3Dモデルアニメ
          yield return cGameManager.StartCoroutine(LoadSpaKunoichiActor(shadow_ab, (eKunoichi)kunoichiid, left));

          if (left)
          {
            // 名前プレート
            m_UIFriendName_L.SetUp(friend.Name, friend.Level);
            m_SpaFriend_L.FriendID = id;
            m_SpaFriend_L.KunoichiID = kunoichiid;
            m_SpaFriend_L.Name = friend.Name;
            m_SpaFriend_L.Level = friend.Level;
            m_TapPossible_L = true;
            m_InLeft = true;
          }
          else
          {
            // 名前プレート
            m_UIFriendName_R.SetUp(friend.Name, friend.Level);
            m_SpaFriend_R.FriendID = id;
            m_SpaFriend_R.KunoichiID = kunoichiid;
            m_SpaFriend_R.Name = friend.Name;
            m_SpaFriend_R.Level = friend.Level;
            m_TapPossible_R = true;
            m_InRight = true;
          }

          // 退避（すでに生成したものはスキップするため）
          m_SpaFriendList.RemoveAt(0);
          // Both entries are removed together to keep the two lists aligned for the next slot.
          m_FriendKunoichiList.RemoveAt(0);
        }
      }
    }
    
    private System.Collections.IEnumerator LoadSpaKunoichiActor(cAssetBundle shadow_ab, eKunoichi ID, bool left)
    {
      // Index 0 is the model bundle; index 1 is a separate animator bundle, loaded only when the
      // model has no animator controller of its own for the Home scene.
      string[] abPathArr = cSpaUtility.GetSpaKunoichiPathArray(ID);
      const float scale = 1.0f;
      
      var ab = ResourceManager.Load(abPathArr[0], false);
      while (ab.IsLoading) yield return null;
      
      bool hasAniCon = ResourceManager.hasAniConInActor(ab.Object, cResourceManager.eActorScene.Home);

      var abAnimator = !hasAniCon ? ResourceManager.Load(abPathArr[1], false) : null;

      if (abAnimator != null)
      {
        while (abAnimator.IsLoading) yield return null;
      }

      // The actor is created on the Action3D layer, using the separate animator when one was
      // loaded.
      cMbActorControllerOnsenKunoichi actor = (cMbActorControllerOnsenKunoichi)ResourceManager.InstantiatePrefabActor(ab.Object, cResourceManager.eActorScene.Home, abAnimator == null ? null : abAnimator.Object, "Home.cMbActorControllerOnsenKunoichi", this, eLayer.Action3D, "Kunoichi", scale);
      // Kept hidden until its related resources are loaded and it has been placed.
      actor.Hide();
      actor.LoadRelatedResource(eActorCommonSetting.Home);
      while (actor.IsLoading) yield return null;

      actor.createShadow(shadow_ab);

      // 決められた場所に設定
      GameObject point = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_L_point01");
      if (left)
      {
        point = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_L_point01");
      }
      else
      {
        point = CSTransform.SearchObjectFromName(m_Field.gameObject, "onsen_R_point01");
      }

      // The actor is parented to the slot point and given the point's world pose; it is then shown
      // and reset to a local position of zero with a 90° X rotation.
      CSTransform.SetParentNoChangeLocalTransform(actor.gameObject, point);
      actor.transform.position = point.transform.position;
      actor.transform.rotation = point.transform.rotation;

      // この時点でshow
      actor.Show();
      actor.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
      actor.transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);

      // パーツ付け替え
      actor.AttachAppearanceComponent();

      // リムライト・アウトラインの設定
      actor.setRimLightParam(m_Environment.RimColor, m_Environment.RimPower);
      // Rim light and outline come from the same environment entry that lit the layer.
      actor.setOutlineParam(m_Environment.OutlineColor, m_Environment.OutlinePower);

      if (left)
      {
        m_ActorKunoichi_L = actor;
      }
      else
      {
        m_ActorKunoichi_R = actor;
      }

      // 解放
      ab.Unload(false);
      // The bundles are released once the actor exists; the animator bundle only if it was loaded.
      if (abAnimator != null) { abAnimator.Unload(false); }

      var friend_name = left ? m_UIFriendName_L : m_UIFriendName_R;
      friend_name.SceneSpa = this;
      // Gives the slot's name plate the scene and the actor's object.
      friend_name.Target = actor.gameObject;
    }

    private System.Collections.IEnumerator InitializeLayer()
    {
      eLayer layer = eLayer.Action3D;
      // The Action3D root is created if missing; its child named "Camera" becomes
      // m_Action3DCamera.
      if (cUtility.GetRoot(layer) == null)
      {
        yield return cGameManager.StartCoroutine(cUtility.CreateRoot(layer));
      }

      GameObject root = cUtility.GetRoot(layer);

      GameObject cameraObject = CSTransform.SearchObjectChildFromName(root, "Camera");
      Camera cam = cameraObject.GetComponent<Camera>();
      m_Action3DCamera = cam;
      // Copies the field camera's view into the actor camera, and the camera is then disabled.
      setupActorCameraLight();
      if (cam != null)
      {
        cam.enabled = false;
      }
      
      // A directional light is created only if the root has no child named "light"; otherwise
      // m_Light is not set here.
      Transform lightTransform = root.transform.Find("light");
      if (lightTransform == null)
      {
        GameObject lightObject = new GameObject("light");
        Light light = lightObject.AddComponent<Light>();
        lightObject.name = "light";

        CSTransform.SetParentNoChangeLocalTransform(lightObject, root);
        light.type = LightType.Directional;
        // The light affects only the Unity layer whose name matches the Action3D enum name.
        light.cullingMask = LayerMask.GetMask(layer.ToString());
        light.transform.position = ActorLightPosition;
        m_Environment.apply(light);

        m_Light = light;
      }
    }

    /// <summary>
    /// ライト・カメラ調整
    /// </summary>
    private void setupActorCameraLight()
    {
      // カメラ調整
      if (m_Action3DCamera != null)
      {
        // Matches the actor camera's position, rotation, field of view and clip planes to the
        // field's own camera, so actors line up with the background.
        var fieldCamera = m_Field.SearchObjectFromName("Camera");
        var fieldCameraComponent = fieldCamera.GetComponent<Camera>();
        m_Action3DCamera.transform.position = fieldCamera.transform.position;
        m_Action3DCamera.transform.rotation = fieldCamera.transform.rotation;
        m_Action3DCamera.transform.Rotate(fieldCamera.transform.eulerAngles);
        m_Action3DCamera.fieldOfView = fieldCameraComponent.fieldOfView;
        m_Action3DCamera.nearClipPlane = fieldCameraComponent.nearClipPlane;
        m_Action3DCamera.farClipPlane = fieldCameraComponent.farClipPlane;
      }

      // ライト調整
      if (m_Light != null)
      {
        // Environment lighting is applied only if a light has been stored.
        m_Environment.apply(m_Light);
      }
    }

    /// <summary>
    /// フィールドワールドからスクリーン位置座標を計算
    /// </summary>
    /// <param name="pos">ワールド座標</param>
    /// <returns>スクリーン上の座標</returns>
    public Vector3 WorldToScreen(Vector3 pos)
    {
      // Maps to a 1136×640 space centred on the screen; for example, on a 2272×1280 screen the
      // pixel (1704, 320) becomes x = 1136×(0.75−0.5) = 284 and y = 640×(0.25−0.5) = −160.
      var cam = m_Action3DCamera;
      const float res_w = 1136.0f;
      const float res_h = 640.0f;

      var sc_pos = cam.WorldToScreenPoint(pos);
      sc_pos.x = res_w * ((sc_pos.x / Screen.width) - 0.5f);
      sc_pos.y = res_h * ((sc_pos.y / Screen.height) - 0.5f);
      // Depth is fixed at −1 whatever the camera distance.
      sc_pos.z = -1.0f;   // 正面
      return sc_pos;
    }

    /// <summary>
    /// 固有のボイスを再生する
    /// </summary>
    public void PlayVoice()
    {
      // Any earlier voice is stopped at once with AutoDestroy turned on, so it is released instead
      // of being left behind.
      if (m_Voice != null)
      {
        m_Voice.AutoDestroy = true;
        m_Voice.StopImmediate();
        m_Voice = null;
      }

      m_Voice = SoundManager.PlayVoice(m_CueSheetName, CueName, false);
      if (m_Voice != null)
      {
        // AutoDestroy is off while playing so the source stays valid for Exec to poll its status
        // after playback ends.
        m_Voice.AutoDestroy = false;
      }
    }

    /// <summary>
    /// 固有ボイスを停止する
    /// </summary>
    public void StopVoice()
    {
      if (m_Voice != null)
      {
        m_Voice.AutoDestroy = true;
        // Fades out instead of cutting off, and turns AutoDestroy on so the source cleans itself
        // up.
        m_Voice.StopFade();
        m_Voice = null;
      }
    }

    private System.Collections.IEnumerator playBGM()
    {
      // The cue sheet must finish loading before the BGM can play from it.
      yield return cGameManager.StartCoroutine(SoundManager.LoadCueSheet("BGM_0005", false));
      SoundManager.PlayBGM("BGM_0005", true);
    }

    private System.Collections.IEnumerator StopBGM()
    {
      // The reserved stop is issued before the cue sheet is released; the coroutine then ends
      // without waiting.
      SoundManager.StopBGMReserved();
      SoundManager.ReleaseCueSheet("BGM_0005");

      yield break;
    }
  }
}
