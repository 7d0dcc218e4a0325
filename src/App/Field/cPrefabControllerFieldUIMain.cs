/*
 * Builds and runs the field's main UI. The constructor picks a multiplay or single resumption
 * handler from the scene's "Mode" value and creates the field logic. The create method then
 * proceeds in order. It loads the kunoichi's mark and thumb atlases and the field UI prefabs, plus
 * the encounter bundle in high-spec mode. It instantiates the minimap, map, cut-in, message and
 * skill icon, then builds the single-play and/or multiplay UI. Finally it creates the field logic;
 * on failure it sets StartQuestError and stops. Awake builds the touch controller from the main
 * prefab. Update drives the field logic and controller once initialized and not playing. OnDestroy
 * tears down the child UI and releases atlases and the encounter bundle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using Samurai.App.Common;
using Samurai.App.Battle;
using Samurai.UI;

namespace Samurai.App.Field {
  /// <summary>
  /// フィールドのメインUI
  /// </summary>
  public class cPrefabControllerFieldUIMain : aPrefabController {

    /// <summary>
    /// Does nothing unless HighSpecMode is on. In that mode it starts a binder for three UI/Common
    /// prefabs and the UIRetreat bundle.
    /// </summary>
    public class cFieldUIPreloader : aAssetBundlePreloader {
      public override void StartLoad( cResourceManager rm ) {
        if ( cGameManager.GetInstance().HighSpecMode ) {

          StartLoadBinder( rm , "UI/Common" , new []{ "UIQuestMenu", "ToggleSwitch", "Slider" } );
          StartLoadAssetBundle( rm , "UI/Field/UIRetreat" );
        }
      }
    }

    /// <summary>
    /// 敵ステータス文字の最大
    /// </summary>
    public const int EnemyStatusMax = 20;
    /// <summary>
    /// マルチプレイのときの忍者起動の最大文字数
    /// </summary>
    public const int MultiKunoichiNameMax = 25;

    /// <summary>
    /// 深度 - 奥
    /// </summary>
    public const int DepthBack = 50;
    /// <summary>
    /// 深度 - 前
    /// </summary>
    public const int DepthFront = 650;

    /// <summary>
    /// Created lazily by the fieldResourceBinder getter or loadFieldBinder; it stays null while
    /// FieldData is null.
    /// </summary>
    private cFieldResourceBinder m_fieldResourceBinder = null;
    /// <summary>
    /// Loaded in create and read by createUIByModeForSingleplay while create runs. It is released
    /// and nulled at the end of a successful create.
    /// </summary>
    private cAssetBundleBinder m_uiBinder = null;
    /// <summary>
    /// Loaded only in high-spec mode and marked permanent once loaded; OnDestroy unloads it.
    /// </summary>
    private cAssetBundle m_encountAb = null;
    /// <summary>
    /// The UIMain prefab, kept from create until createUIEnd instantiates it into this controller.
    /// </summary>
    private UnityEngine.Object m_mainUIObject = null;

    private readonly cPlayer m_Player;

    private cFieldUIPreloader m_UIPreloader = new cFieldUIPreloader();
    /// <summary>
    /// Decides single or multiplay behaviour: IsMultiplay and the UI branch in create both test its
    /// type.
    /// </summary>
    private readonly cQuestResumptionHandler m_resumptionHandler;

    private cKunoichi m_kunoichiThumbAtlas = null;
    /// <summary>
    /// Every deck samurai whose thumb atlas create loaded, so that OnDestroy can release each one.
    /// </summary>
    private ArrayList m_samuraiThumbAtlasList = new ArrayList();

    /// <summary>
    /// クエスト開始のエラー表示を行うかのフラグ
    /// 例）味方全滅時の処理
    /// </summary>
    bool m_StartQuestError = false;

    /// <summary>
    /// フィールド管理クラス
    /// </summary>
    public cFieldLogic FieldLogic { get; private set; }
    /// <summary>
    /// UI管理クラス
    /// </summary>
    public cFieldUIController Controller { get; private set; }
    /// <summary>
    /// ステータスUI プレハブ
    /// </summary>
    public aPrefabControllerFieldUIStatus Status { get; private set; }
    /// <summary>
    /// ミニマップUI プレハブ
    /// </summary>
    public cPrefabControllerFieldUIMinimap Minimap { get; private set; }
    /// <summary>
    /// デッキUI プレハブ
    /// </summary>
    public aPrefabControllerFieldUIDeck Deck { get; private set; }
    /// <summary>
    /// 部隊UI プレハブ
    /// </summary>
    public cPrefabControllerFieldUIUnit[] Unit { get; private set; }
    /// <summary>
    /// 部隊リスト UI プレハブ
    /// </summary>
    public cPrefabControllerBattleUITeamOrder DeckMulti { get; private set; }
    /// <summary>
    /// ユニットリスト UI プレハブ
    /// </summary>
    public cPrefabControllerBattleUIOrderItem UnitMulti { get; private set; }
    /// <summary>
    /// メッセージUI プレハブ
    /// </summary>
    public cPrefabControllerFieldUIMessage Message { get; private set; }
    /// <summary>
    /// アイコンUI プレハブ
    /// </summary>
    public cPrefabControllerCommonUISkillIcon SkillIcon { get; private set; }
    /// <summary>
    /// スキル演出・一覧UI プレハブ
    /// </summary>
    public cPrefabControllerFieldUISkillCutIn CutIn { get; private set; }
    /// <summary>
    /// マップUI プレハブ
    /// </summary>
    public cPrefabControllerFieldUIMap Map { get; private set; }
    /// <summary>
    /// チャットマネージャー
    /// </summary>
    public cChatManager chatManager { get; private set; }
    /// <summary>
    /// Battle markers over the enemies of a multiplayer field, and name tags over the other
    /// players.
    /// </summary>
    public cPrefabControllerFieldUIMultiBattle[] MultiEnemyBattle { get; private set; } = new cPrefabControllerFieldUIMultiBattle[ 0 ];
    /// <summary>
    /// Name tag pool; it stays empty outside multiplay, so pushMultiPlayerName and
    /// popMultiPlayerName find nothing.
    /// </summary>
    private cPrefabControllerFieldUIMultiName[] m_multiName = new cPrefabControllerFieldUIMultiName[ 0 ];
    /// <summary>
    /// 部隊交代演出UI プレハブ
    /// </summary>
    public cPrefabControllerCommonUIMemberChange MemberChange { get; private set; }

    /// <summary>
    /// Exceptions are only logged, so after a failure FieldLogic or m_Player may be left unset.
    /// </summary>
    public cPrefabControllerFieldUIMain( aSceneController parentScene, cFieldLogic.eViewer viewer ) : base( parentScene ) {
      try {
        // Only the exact value "MULTI" selects the multiplay handler; any other value, including
        // null, gives the single handler.
        m_resumptionHandler = ( parentScene.SceneManager.GetValue( "Mode" ) == "MULTI" ) ? new cMultiplayQuestResumptionHandler() : new cQuestResumptionHandler();
        FieldLogic = new cFieldLogic( this, m_resumptionHandler, parentScene, viewer );
        m_Player = parentScene.ParamManager.Player;
      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }
    }

    public bool IsMultiplay {
      get { return m_resumptionHandler is cMultiplayQuestResumptionHandler; }
    }

    /// <summary>
    /// 自キャラリソース読み込み管理
    /// </summary>
    public cFieldResourceBinder fieldResourceBinder {
      // The first read starts binder loading as an unawaited coroutine. The returned binder may
      // still be loading, and is null when there is no FieldData.
      get {
        if ( m_fieldResourceBinder == null ) {
          loadFieldBinder();
        }

        return m_fieldResourceBinder;
      }
      private set {
        m_fieldResourceBinder = value;
      }
    }

    /// <summary>
    /// クエスト開始のエラー表示を行うかのフラグ
    /// 例）味方全滅時の処理
    /// </summary>
    public bool StartQuestError {
      get {
        return m_StartQuestError;
      }
    }

    /// <summary>
    /// UIオブジェクト生成の最後に行う処理
    /// </summary>
    private void createUIEnd() {
      // Instantiating the main prefab runs Awake, which sets Controller. The screen is hidden
      // right away. The minimap, message, map and cut-in are then moved under the main object, so
      // every one of them must already exist. It is called at the end of
      // createUIByModeForSingleplay.
      try {
        cResourceManager rm = ParentScene.ResourceManager;
        rm.InstantiatePrefabUI( m_mainUIObject , this, eLayer.UI , string.Empty );
        Hide( 0.0f );

        Minimap.setRootObject( Object , false , true );
        Message.setRootObject( Object , false , true );
        Map.setRootObject( Object, false, true );
        CutIn.setRootObject(Object, false, true);
        CutIn.SetSkillIcon(SkillIcon);
      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }
    }

    /// <summary>
    /// バインダーの読込
    /// </summary>
    public void loadFieldBinder() {
      //読み込みが行われていないかつフィールド情報が存在している時のみ
      if ( ParentScene.ParamManager.FieldData != null && m_fieldResourceBinder == null ) {
        // Assigned before the coroutine starts, so later calls see a non-null binder and do not
        // load twice.
        m_fieldResourceBinder = new cFieldResourceBinder();
        cGameManager.StartCoroutine( m_fieldResourceBinder.loadBinder( ParentScene.ParamManager.FieldData ) );
      }
    }

    /// <summary>
    /// 生成
    /// </summary>
    /// <param name="stepCallback">ロード進捗通知（cSceneController実装部を参照）</param>
    /// <param name="bgmPlay">BGMを再生する</param>
    public IEnumerator create(Action<int> stepCallback, bool bgmPlay) {
      // stepCallback receives 7 at seven points. When FieldLogic.create fails, the last two calls
      // are skipped. Minimap, Map, CutIn, Message and SkillIcon must be created before the
      // mode-specific UI, because createUIEnd re-parents them.
      cResourceManager rm = ParentScene.ResourceManager;
      cGameParamManager pm = ParentScene.ParamManager;

      cAssetBundle ab = null;

      //忍者のマークのロード
      ArrayList kunoichiResourcesCoroutineList = new ArrayList();
      // Both atlas loads are pooled and stepped together; the wait ends when Run returns false.
      cCoroutine.Pool( m_Player.Kunoichi.loadMarkAtlas(), kunoichiResourcesCoroutineList);
      cCoroutine.Pool( m_Player.Kunoichi.loadThumbAtlas(), kunoichiResourcesCoroutineList);

      while (cCoroutine.Run(kunoichiResourcesCoroutineList, cPrefabControllerFieldUIMain.DepthBack)) {
        yield return null;
      }

      //Ability用のアイコンファイルロードが必要
      stepCallback( 7 );
      // The skill icon bundle is held until SkillIcon is instantiated below, then unloaded.
      cAssetBundle abSkillIcon = rm.Load( "UI/Common/UISkillIcon" , false );

      while ( abSkillIcon.IsLoading ) {
        yield return null;
      }
      stepCallback( 7 );
      try {
        m_uiBinder = rm.LoadBinder( "UI/Field" , new string[]{
          "UIMinimap",
          "UIMap" ,
          "UIMessage",
          "UISkillCutIn",
          "UIMain",
        } );
        //先にエンカント画像用のアセットバンドルは読み込んでおく
        if(cGameManager.GetInstance().HighSpecMode)
        {
          // The encounter bundle is requested alongside the field binder so both load in parallel.
          m_encountAb = rm.Load("UI/Battle/seni" , false);
        }

      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }

      while ( m_uiBinder.IsLoading ) {
        yield return null;
      }
      //エンカント背景アセットバンドルの読み込みを待つ
      if(m_encountAb != null)
      {
        while(m_encountAb.IsLoading)
        {
          yield return null;
        }
        // Kept loaded permanently; OnDestroy is where it is unloaded.
        m_encountAb.Permanently = true;
      }
      stepCallback( 7 );

      try {
        ab = m_uiBinder.assetBundle;
        // This added reference is balanced by ab.Unload(false) after the child prefabs are
        // instantiated, so the binder's own release stays separate.
        ab.AddReference();
        m_mainUIObject = ab.GetObjectFromName( "UIMain" );
      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }

      stepCallback( 7 );

      try {
        Minimap = new cPrefabControllerFieldUIMinimap( this.ParentScene );
        rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIMinimap" ) , Minimap, eLayer.UI , string.Empty );
        AddChildPrefabController( Minimap );
        Minimap.SetDepth( cPrefabControllerFieldUIMain.DepthBack );

        Map = new cPrefabControllerFieldUIMap( ParentScene );
        rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIMap" ), Map, eLayer.UI, string.Empty );

        CutIn = new cPrefabControllerFieldUISkillCutIn(ParentScene, m_Player.Kunoichi);
        rm.InstantiatePrefabUI(ab.GetObjectFromName("UISkillCutIn"), CutIn, eLayer.UI, string.Empty);

        Message = new cPrefabControllerFieldUIMessage( this.ParentScene );
        rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIMessage" ) , Message, eLayer.UI , string.Empty );

        SkillIcon = new cPrefabControllerCommonUISkillIcon(ParentScene);
        rm.InstantiatePrefabUI(abSkillIcon.Object, SkillIcon, eLayer.UI, string.Empty);

        abSkillIcon.Unload(false);

        ab.Unload(false);
      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }

      // The single-play UI is skipped only when a multiplay quest is already ongoing. A new
      // multiplay quest builds both the single-play UI and the multiplay UI.
      if ( !( m_resumptionHandler is cMultiplayQuestResumptionHandler )
        || m_resumptionHandler.IsOngoing == false ) {
        yield return cGameManager.StartCoroutine( createUIByModeForSingleplay() );
      }
      if ( m_resumptionHandler is cMultiplayQuestResumptionHandler ) {
        yield return cGameManager.StartCoroutine( createUIMultiplay() );
      }
      stepCallback( 7 );

      bool success = false;
      // The result arrives through the callback. On false the flag is set for callers and the
      // preloader, BGM and binder release below do not run.
      yield return cGameManager.StartCoroutine( FieldLogic.create( false, (x) => success = x ) );
      if ( !success ) {
        m_StartQuestError = true;
        yield break;
      }

      stepCallback( 7 );
      try {
        m_UIPreloader.StartLoad( this.ResourceManager );
      }
      catch ( Exception e ) {
        Debug.LogException( e );
      }

      //BGM再生
      if ( bgmPlay ) {
        yield return cGameManager.StartCoroutine( FieldLogic.playBGM( pm.FieldData.Bgm ) );
      }

      // Released only after every mode-specific prefab has been taken from the binder's bundle.
      if ( m_uiBinder != null ) {
        m_uiBinder.Release();
        m_uiBinder = null;
      }

      stepCallback( 7 );
    }

    /// <summary>
    /// ゲームモードに合ったUIを読み込み
    /// </summary>
    public IEnumerator createUIByModeForSingleplay() {

      // Returns at once if the single-play UI already exists, so a second call adds nothing.
      if ( Status != null ) {
        yield break;
      }

      cResourceManager rm = ParentScene.ResourceManager;

      // The status and deck prefabs are read from the binder bundle that create already loaded.
      m_uiBinder.assetBundle.LoadAssetAsync( new []{
        "UIStatus",
        "UIDeck",
      } );
      //アセットロード完了待ち
      while ( m_uiBinder.assetBundle.IsLoadingAssets ) {
        yield return null;
      }

      cAssetBundle ab = m_uiBinder.assetBundle;
      ab.AddReference();

      //シングル
      Status = new cPrefabControllerFieldUIStatus( this.ParentScene );
      rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIStatus" ), Status, eLayer.UI, string.Empty );
      AddChildPrefabController( Status );

      Deck = new cPrefabControllerFieldUIDeck( this.ParentScene );
      rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIDeck" ) , Deck, eLayer.UI , string.Empty );
      AddChildPrefabController( Deck );

      ab.Unload( false );
      ab = null;

      cAssetBundle battleItemsBundle = rm.LoadDirectory("UI/Battle", false);
      while(battleItemsBundle.IsLoading) {
        yield return null;
      }

      battleItemsBundle.LoadAssetAsync(new[] {
        "UIOrderItem"
      });
      while(battleItemsBundle.IsLoadingAssets) {
        yield return null;
      }

      //スタートリストの設定
      ArrayList samCoroutineList = new ArrayList();
      // The array holds RegularMax slots, but the loop covers SamuraiMax deck positions. Every
      // present samurai gets its thumb atlas loaded; only positions below RegularMax get a unit
      // item. Empty deck positions leave null entries, which the blink setup skips.
      Unit = new cPrefabControllerFieldUIUnit[ cDeck.RegularMax ];
      for ( int i = 0; i < cDeck.SamuraiMax; i++ ) {
        cSamurai samurai = m_Player.Deck.getSamurai( i );
        if ( samurai == null ) {
          continue;
        }

        m_samuraiThumbAtlasList.Add( samurai );
        cCoroutine.Pool( samurai.loadThumbAtlas() , samCoroutineList );

        if ( i < cDeck.RegularMax ) {
          Unit[ i ] = new cPrefabControllerFieldUIUnit( this.ParentScene , samurai , i );
          rm.InstantiatePrefabUI( battleItemsBundle.GetObjectFromName("UIOrderItem"), Unit[ i ] , eLayer.UI , string.Empty );
        }
      }

      // Waits for every pooled thumb atlas load before the bundle is released and the deck uses
      // the units.
      while ( cCoroutine.Run( samCoroutineList , DepthBack ) ) {
        yield return null;
      }

      battleItemsBundle.Unload(false);
      battleItemsBundle = null;

      //部隊交代演出生成
      MemberChange = new cPrefabControllerCommonUIMemberChange( ParentScene );
      yield return cGameManager.StartCoroutine( MemberChange.Create() );
      AddChildPrefabController( MemberChange );

      // Must run before the two setRootObject calls, since this.Object only exists once the main
      // prefab is instantiated here.
      createUIEnd();

      Status.setRootObject( this.Object, false, true );
      Deck.setRootObject( this.Object, false, true );

      TweenAlpha fastTween;
      TweenAlpha slowTween;
      // One fast/slow tween pair is created on the main object and handed to every unit item.
      cPrefabControllerBattleUIOrderItem.CreateGaugeBlinkTween(this.Object, out fastTween, out slowTween);

      foreach(var orderItem in Unit) {
        if(orderItem == null) { continue; }
        orderItem.SetHPBlinkTween(fastTween, slowTween);
      }

      Deck.setUnit( Unit );
      Deck.SetDeckSamurai();

      // The cast succeeds because Status was constructed as cPrefabControllerFieldUIStatus above.
      cPrefabControllerFieldUIStatus status = Status as cPrefabControllerFieldUIStatus;

      status.UIMessage = Message;

    }

    /// <summary>
    /// The multiplayer field's own UI: the other players' name tags, a battle marker per enemy,
    /// the kunoichi's gauge and the chat.
    /// </summary>
    private IEnumerator createUIMultiplay() {
      cResourceManager rm = ParentScene.ResourceManager;
      cAssetBundle ab = rm.Load( "UI/Field/UIMultiName", false );
      while ( ab.IsLoading ) {
        yield return null;
      }
      // A fixed pool of MultiKunoichiNameMax tags; players beyond that count get no tag.
      m_multiName = new cPrefabControllerFieldUIMultiName[ MultiKunoichiNameMax ];
      for ( int i = 0; i < m_multiName.Length; i++ ) {
        m_multiName[ i ] = new cPrefabControllerFieldUIMultiName( ParentScene );
        rm.InstantiatePrefabUI( ab.Object, m_multiName[ i ], eLayer.UI, string.Empty );
        AddChildPrefabController( m_multiName[ i ] );
      }
      ab.Unload( false );

      ab = rm.Load( "UI/Field/UIMultiBattle", false );
      while ( ab.IsLoading ) {
        yield return null;
      }
      // One battle marker per enemy in the field data; an EnemyCount of 0 leaves the array empty.
      MultiEnemyBattle = new cPrefabControllerFieldUIMultiBattle[ ParentScene.ParamManager.FieldData.EnemyCount ];
      for ( int i = 0; i < MultiEnemyBattle.Length; i++ ) {
        MultiEnemyBattle[ i ] = new cPrefabControllerFieldUIMultiBattle( ParentScene );
        rm.InstantiatePrefabUI( ab.Object, MultiEnemyBattle[ i ], eLayer.UI, string.Empty );
        AddChildPrefabController( MultiEnemyBattle[ i ] );
      }
      ab.Unload( false );

      ab = rm.LoadDirectory( "UI/Battle", false );
      while ( ab.IsLoading ) {
        yield return null;
      }
      ab.LoadAssetAsync( new[] { "UIOrderItem" } );
      while ( ab.IsLoadingAssets ) {
        yield return null;
      }
      UnitMulti = new cPrefabControllerBattleUIOrderItem( ParentScene, true, false );
      rm.InstantiatePrefabUI( ab.GetObjectFromName( "UIOrderItem" ), UnitMulti, eLayer.UI, string.Empty );
      ab.Unload( false );

      chatManager = new cChatManager();
      yield return cGameManager.StartCoroutine( chatManager.SetUp( ParentScene ) );
      // Chat setup is awaited, but its Execute loop runs on without being awaited.
      cGameManager.StartCoroutine( chatManager.Execute() );
    }

    /// <summary>
    /// クエストスタート時のリロード
    /// </summary>
    public IEnumerator reload() {
      // Runs at quest start on UI that already exists: it resets touch input, refreshes the deck,
      // recreates the field logic in reload mode and plays the field BGM.
      Controller.init();
      Deck.SetDeckSamurai();

      bool success = false;
      yield return cGameManager.StartCoroutine( FieldLogic.create( true, (x) => success = x ) );
      if ( !success ) {
        // クエスト再開に失敗しても、エディットから戻ってこないと後片付けが行われないので、
        // 再開に失敗したら処理を先に進める
      }

      cGameParamManager pm = ParentScene.ParamManager;

      //BGM再生
      yield return cGameManager.StartCoroutine( FieldLogic.playBGM( pm.FieldData.Bgm ) );
    }

    /// <summary>
    /// UI系破壊
    /// </summary>
    public void DestroyUI() {
      // Each child is destroyed once and nulled, so a repeated call skips what is already gone.
      // Controller holds no prefab and is only dropped.
      if ( Deck != null ) {
        Deck.Destroy( true );
        Deck = null;
      }
      if ( Unit != null ) {
        for ( int i = 0; i < Unit.Length ; i++ ) {
          if ( Unit[ i ] != null ) {
            Unit[ i ].Destroy( true );
            Unit[ i ] = null;
          }
        }
      }
      if ( DeckMulti != null ) {
        DeckMulti.Destroy( true );
        DeckMulti = null;
      }
      if ( UnitMulti != null ) {
        UnitMulti.Destroy( true );
        UnitMulti = null;
      }
      if ( Controller != null ) {
        Controller = null;
      }
      if ( Status != null ) {
        Status.Destroy( true );
        Status = null;
      }
      if ( Minimap != null ) {
        Minimap.Destroy( true );
        Minimap = null;
      }
      if ( Map != null ) {
        Map.Destroy( true );
        Map = null;
      }
      if ( Message != null ) {
        Message.Destroy( true );
        Message = null;
      }
      if ( CutIn != null ) {
        CutIn.Destroy( true );
        CutIn = null;
      }
      if ( SkillIcon != null ) {
        SkillIcon.Destroy( true );
        SkillIcon = null;
      }
      if ( MemberChange != null ) {
        MemberChange.Destroy( true );
        MemberChange = null;
      }
    }

    /// <summary>
    /// 破棄
    /// </summary>
    public override void OnDestroy() {
      // The child UI is torn down first; BGM and atlases loaded by create are released afterwards.
      DestroyUI();

      FieldLogic.releaseBGM();

      m_Player.Kunoichi.releaseMarkAtlas();
      m_Player.Kunoichi.releaseThumbAtlas();

      //サムライマーク解放
      foreach ( cSamurai samurai in m_samuraiThumbAtlasList ) {
        samurai.releaseThumbAtlas();
      }
      // Cleared so the same samurai are not released twice.
      m_samuraiThumbAtlasList.Clear();

      if ( m_kunoichiThumbAtlas != null ) {
        m_kunoichiThumbAtlas.releaseThumbAtlas();
        m_kunoichiThumbAtlas = null;
      }

      if(m_encountAb != null) {
        m_encountAb.Unload(false);
        m_encountAb = null;
      }
    }

    /// <summary>
    /// 生成される直前の処理
    /// </summary>
    public override void Awake() {
      // The main prefab must contain "Touch", "StepL" and "StepR" objects with button components;
      // the controller is built from them.
      cMbUIControlIndexer indexer = Object.GetComponent<cMbUIControlIndexer>();
      cMbUIControlButton touch = indexer.getGameObject("Touch").GetComponent<cMbUIControlButton>();
      cMbUIControlButton left = indexer.getGameObject("StepL").GetComponent<cMbUIControlButton>();
      cMbUIControlButton right = indexer.getGameObject("StepR").GetComponent<cMbUIControlButton>();
      Controller = new cFieldUIController( touch , left , right );
      ShowInit();
    }

    /// <summary>
    /// 生成された直後の処理
    /// </summary>
    public override void Start() {
      InitializeEnd();
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    public override void Update() {
      // Field logic and touch input pause until initialization ends and while an in/out animation
      // plays.
      if ( IsInitialize == false ) {
        return;
      }

      if ( IsPlaying == true ) {
        return;
      }

      //ロジック側
      FieldLogic.Update();

      //タッチ処理
      if ( Controller != null ) {
        Controller.Update();
      }

    }
    /// <summary>
    /// Gives another player a free name tag.
    /// </summary>
    public void pushMultiPlayerName( cMbFieldActorMultiplay player, string name, bool friend ) {
      // Takes the first free tag, meaning one with no player. When all tags are in use, or outside
      // multiplay, nothing is shown.
      cPrefabControllerFieldUIMultiName tag = Array.Find( m_multiName, x => x.player == null );
      if ( tag != null ) {
        tag.SetCamera( cFieldResourceController.Instance.Camera );
        tag.Set( player, name, friend );
      }
    }

    /// <summary>
    /// Frees the name tag of a player who left.
    /// </summary>
    public void popMultiPlayerName( cMbFieldActorMultiplay player ) {
      // Finds the tag by player reference; clearing its player makes the slot free for
      // pushMultiPlayerName again.
      cPrefabControllerFieldUIMultiName tag = Array.Find( m_multiName, x => x.player == player );
      if ( tag != null ) {
        tag.Set( null, string.Empty, false );
      }
    }
    #region プリロード
    /// <summary>
    /// プリロード開始（UIRetreatのアセットバンドルのみ）
    /// </summary>
    public void UIPreloaderStart() {
      // The same call create makes once the field logic is ready; outside high-spec mode it loads
      // nothing.
      m_UIPreloader.StartLoad( this.ResourceManager );
    }
    /// <summary>
    /// プリロード前処理
    /// </summary>
    public void UIPreloaderRelease() {
      m_UIPreloader.Release();
    }
    #endregion
  }
}
