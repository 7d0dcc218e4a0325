/*
 * Plays a samurai level-up screen: a large figure, before and after levels built from digit
 * sprites, and a stat comparison panel. create builds the stat panel, instantiates the prefab and
 * parents the panel under StatusRoot. execute then shows one level-up for a pair of samurai and
 * waits for a tap. A samurai whose feed type is Limited gets its cue sheet loaded for a voice line
 * and released afterwards. Release frees the cue sheet, the samurai atlas and a silhouette atlas;
 * it runs at the end of execute and also from OnDestroy.
 */
using UnityEngine;
using System.Collections;
using Samurai.UI;
using Samurai.App.Common;
using Samurai.App.Home;
using Samurai.Sound;

namespace Samurai.App.Field{
public class cPrefabControllerFieldUILevelUp : aPrefabController{

    private cPrefabControllerHomeUIUnitGrowthDetailStatus m_Status;

    // 表示中のサムライ情報.
    private cSamurai        m_Samurai;
    /// <summary>
    /// Samurai as it was before the level-up, used only for the old level digits and the stat
    /// comparison.
    /// </summary>
    private cSamurai        m_OldSamurai;

    private bool            m_Destroy;

    private UISprite        m_Before01;
    private UISprite        m_Before10;
    private UISprite        m_After001;
    private UISprite        m_After010;
    private UISprite        m_After100;
    private UISprite        m_FigBlur;
    private UISprite        m_Fig;
    private UISprite        m_FigBlack;
    private UISprite        m_FigYellow;
    /// <summary>
    /// Silhouette atlas built in Setup for the blur and yellow figure layers and freed in Release.
    /// </summary>
    private cUIAtlas        m_EffShdAtlas;
    private Animation       m_Anim;
    private UIGrid          m_GridAfter;
    private UIGrid          m_GridBefore;
    /// <summary>
    /// Voice handle kept while the screen is open; its AutoDestroy stays off until the screen
    /// closes.
    /// </summary>
    private cMbCriAtomSource m_Voice;
    
    private GameObject          m_StatusRoot;

    public cPrefabControllerFieldUILevelUp( aSceneController parentScene ) : base( parentScene ){
        
    }
    
    override public void Awake(){
        var indexer = this.Object.GetComponent<cMbUIControlIndexer>();
        
        // Before1 holds the tens digit and Before2 the ones digit; After1, After2 and After3 are
        // the hundreds, tens and ones digits.
        m_Before10  = indexer.getComponent<UISprite>( "Before1" );
        m_Before01  = indexer.getComponent<UISprite>( "Before2" );
        m_After100  = indexer.getComponent<UISprite>( "After1" );
        m_After010  = indexer.getComponent<UISprite>( "After2" );
        m_After001  = indexer.getComponent<UISprite>( "After3" );
        m_FigBlur   = indexer.getComponent<UISprite>( "main_fig_blur" );
        m_Fig       = indexer.getComponent<UISprite>( "main_fig" );
        m_FigBlack  = indexer.getComponent<UISprite>( "black_fig" );
        m_FigYellow = indexer.getComponent<UISprite>( "yellow_fig" );
        
        m_GridAfter = indexer.getComponent<UIGrid>( "After" );
        m_GridBefore = indexer.getComponent<UIGrid>( "Before" );
        
        m_Anim = this.Object.GetComponent<Animation>();

        m_StatusRoot = indexer.getGameObject("StatusRoot");

        // 初期状態はOFF.
        this.ShowInit();
    }
    
    override public void Start(){
        this.InitializeEnd();
    }
    
    override public void Update(){
        if( !this.IsInitialize ){
            return;
        }
        if( this.IsPlaying ){
            return;
        }
    }

    // 生成完了するまで制御を返さない.
    public IEnumerator create(){
        // UI表示.
        this.m_Status = new cPrefabControllerHomeUIUnitGrowthDetailStatus( this.ParentScene, null );
        // The stat panel is created first, but it can only be reparented under StatusRoot once the
        // prefab exists below.
        yield return cGameManager.StartCoroutine( this.m_Status.Create( null, eLayer.UI_Over ) );

        // リソースの読み込み. 
        var rm = this.ParentScene.ResourceManager;
        
        var ab = rm.Load("UI/Field/UILevelUp", false);
        while (ab.IsLoading) { yield return null; }
        
        rm.InstantiatePrefabUI( ab.Object, this, eLayer.UI_Over, string.Empty );
        ab.Unload(false);

        this.m_Status.setRootObject( this.m_StatusRoot, false );
        // Places the stat panel 264 units to the right of StatusRoot's origin.
        this.m_Status.Object.transform.localPosition = new Vector3(264, 0f,0f);
    }

    /// <summary>
    /// Returns only after the player taps or presses back and the stat panel's hide finishes. Each
    /// call loads and releases its own samurai atlas and cue sheet.
    /// </summary>
    public IEnumerator execute( cSamurai sam, cSamurai old ){

        // リソースの読み込み完了を待つ.
        while( this.IsInitialize == false ){
            yield return null;
        }

        // 表示用データの保持.
        this.m_Samurai = sam;
        this.m_OldSamurai = old;

        // サムライ独自SE、ボイスキューシート読み込み.
        if( this.m_Samurai.Data.FeedType == eSamuraiFeedType.Limited ){
            // The cue sheet must be loaded before PlayVoice below.
            yield return cGameManager.StartCoroutine( SoundManager.LoadCueSheet( this.m_Samurai.Data.CueSheetName ) );
        }

        // サムライの画像読み込み.    
        yield return cGameManager.StartCoroutine( sam.loadAtlas(false) );

        // 情報設定.
        this.Setup();

        // UI表示.
        this.m_Status.Show(0f);
        
        // 情報表示.
        this.Show(0f);

        // ステータス画像.
        this.m_Status.ShowStatusChange();
        m_GridBefore.Reposition();
        m_GridAfter.Reposition();

        // アニメーション.
        this.m_Anim.Play("UILevelUp");
        SoundManager.PlaySE("se321");

        // 音声再生.
        if( this.m_Samurai.Data.FeedType == eSamuraiFeedType.Limited ){
            this.m_Voice = SoundManager.PlayVoice( this.m_Samurai.Data.CueSheetName, "samurai_kyara_0011");
            if( this.m_Voice != null ){
                // Keeps the handle alive after playback ends, so it can still be faded and handed
                // back at close.
                this.m_Voice.AutoDestroy = false;
            }
        }

        while (!this.IsShow)
            yield return null;

        var TapChecker = new cTapChecker();
        
        // First waits until no touch is held, so a touch that began before the screen opened does
        // not count as the dismissing tap.
        while(true){
            TapChecker.Update();

            if(!TapChecker.Touch)
                break;

            yield return null;
        }
        
        while(true){
            TapChecker.Update();
            
            if(TapChecker.Tap || this.BackButton){
                //画像左側の＋Xを消す.
                this.m_Status.ClearStatusChange();
                break;
            }
            
            yield return null;
        }
        
        TapChecker = null;

        // 音声が終わっていたらフェードアウト.
        if( this.m_Voice != null ){
            // Fades the voice if it is still playing, then returns its cleanup to AutoDestroy.
            this.m_Voice.StopFade();
            this.m_Voice.AutoDestroy = true;
            this.m_Voice = null;
        }

        // UI非表示.
        this.Hide(0f);
        this.m_Status.Hide(0f);
        
        while( this.m_Status.IsPlaying ){
            yield return null;
        }

        // 参照の開放.
        this.Release();
        
        // Rewinds the animation so the next execute plays it from the start.
        this.m_Anim.Rewind("UILevelUp");
    }

    /// <summary>
    /// Release checks its fields for null and clears them, so calling it again after execute does
    /// no further release.
    /// </summary>
    override public void OnDestroy(){
        this.Release();
        if( this.m_Status != null ){ this.m_Status.Destroy( true ); }
    }
    
    // 情報表示.
    private void Setup(){
        this.m_Status.SetSamurai(this.m_Samurai);
        this.m_Status.SetSamuraiOld(this.m_OldSamurai);

        // Without an atlas, the figure sprites keep their previous atlas and no silhouette is
        // made.
        var atlas = this.m_Samurai.getAtlas();
        if( atlas != null ){
            this.m_Fig.atlas = atlas;
            this.m_FigBlack.atlas = atlas;
            this.m_EffShdAtlas = cUIAtlas.CreateSilhouette( this.m_Samurai.Data.AtlasAsset );
            this.m_FigBlur.atlas = this.m_EffShdAtlas.UIAtlas;
            this.m_FigYellow.atlas = this.m_EffShdAtlas.UIAtlas;
        }
        
        int nowLv = this.m_Samurai.Level;
        int oldLv = this.m_OldSamurai.Level;

        // 強化前のサムライのレベル.
        if (oldLv < 10){
            this.m_Before01.spriteName = "no_p" + oldLv % 10;
            m_Before01.MakePixelPerfect();
            CSTransform.SetSafeActive( m_Before10.gameObject, false );
        } else {
            this.m_Before01.spriteName = "no_p" + oldLv % 10;
            this.m_Before10.spriteName = "no_p" + oldLv / 10;
            CSTransform.SetSafeActive( m_Before10.gameObject, true );
        }


        // 強化後のサムライのレベル.
        if (nowLv < 10){
            this.m_After001.spriteName = "no_pr" + nowLv;
            CSTransform.SetSafeActive( m_After010.gameObject, false );
            CSTransform.SetSafeActive( m_After100.gameObject, false );
        } else if (nowLv < 100) {
            this.m_After001.spriteName = "no_pr" + nowLv % 10;
            this.m_After010.spriteName = "no_pr" + nowLv / 10;

            CSTransform.SetSafeActive( m_After010.gameObject, true );
            CSTransform.SetSafeActive( m_After100.gameObject, false );
        } else {
            //999止まりだから３桁要らないはずだけどプランナーから言われたので.
            this.m_After001.spriteName = this.m_After010.spriteName =  "no_pr0";

            CSTransform.SetSafeActive( m_After010.gameObject, true );
            CSTransform.SetSafeActive( m_After100.gameObject, true );
        }

        // Resizes every digit sprite to its sprite's native size, hidden ones included.
        m_Before01.MakePixelPerfect();
        m_Before10.MakePixelPerfect();
        m_After001.MakePixelPerfect();
        m_After010.MakePixelPerfect();
        m_After100.MakePixelPerfect();
    }

    // 管理しているデータを解放.
    private void Release(){
        // m_Samurai is cleared, so a second call skips the cue sheet and atlas release.
        if( this.m_Samurai != null ){
            // サムライ独自SE、ボイスキューシート読み込み解除.
            if( this.m_Samurai.Data.FeedType == eSamuraiFeedType.Limited ){
                SoundManager.ReleaseCueSheetImmediate( this.m_Samurai.Data.CueSheetName );
            }
            m_Samurai.releaseAtlas();
            this.m_Samurai = null;
        }
        if( this.m_EffShdAtlas != null ){
            this.m_EffShdAtlas.Release();
            this.m_EffShdAtlas = null;
        }
    }
}
}
