/*
 * Plays the kunoichi level-up screen for a kunoichi whose Grade already holds the new level.
 * ExecKunoichiLvUP drives a fixed sequence. First, Create loads the particle settings (only when
 * particles are enabled), one icon per command and skill learned at that grade, and the screen
 * prefab. Next, Execute waits for initialization and runs SetUp, which fills labels, atlases and
 * icons. Execute then shows the screen, starts the sounds and waits for a button release before
 * hiding. Last, the created atlases and effect assets are released and the controller is
 * destroyed. Update feeds the button state into m_Press, which is the only signal that ends
 * Execute's wait.
 */
using UnityEngine;
using System.Collections;
using Samurai;
using Samurai.UI;
using Samurai.App.Common;

namespace Samurai.App.Field {

  public class cPrefabControllerFieldUIKunoichiLvUP : aPrefabController {
    /// <summary>
    /// Applied to the x and y scale of every command hex icon; skill icons keep Vector3.one. The
    /// two-argument Vector3 leaves z at 0.
    /// </summary>
    const float COMMAND_SCALE = 0.52f;
    /// <summary>
    /// Animation index played in Execute only when at least one of the icon arrays was created.
    /// </summary>
    const int LEARNING_ANIM = 1;

    cMbUIControlIndexer m_Indexer = null;
    cMbUIInOutAnimationTween m_Anim = null;
    UISprite m_Kunoichi_Spr1 = null;
    UISprite m_Kunoichi_Spr2 = null;
    UISprite m_Kunoichi_Spr3 = null;
    UISprite m_KunoichiAdd_Spr1 = null;
    UISprite m_KunoichiAdd_Spr2 = null;
    UISprite m_KunoichiShadow_Spr = null;
    UISprite m_Jewel_Spr = null;
    UISprite m_Kamon_Spr = null;
    UISprite m_KamonAdd_Spr = null;
    UILabel m_LevelBefore_Lbl = null;
    UILabel m_LevelAfter_Lbl = null;
    UILabel m_KunoichiName_Lbl = null;
    UISprite m_Kamon_Spr2 = null;
    UIGrid m_CommandSkillGrid = null;

    cMbUIControlButton m_Button = null;
    TweenPosition m_ObiTop = null;

    /// <summary>
    /// Written by Update on each frame that is initialized and not playing; Execute leaves its wait
    /// loop as soon as this is true.
    /// </summary>
    bool m_Press = false;
    /// <summary>
    /// Defaults to true. In that case Create never loads m_Particles, so
    /// CreateUIParticleFromPosition returns null and no particle appears.
    /// </summary>
    bool m_DisableParticles = true;

    cKunoichi m_Kunoichi = null;
    cUIAtlas m_EffAddAtlas = null;
    cUIAtlas m_EffShdAtlas = null;
    cUIAtlas m_EffAddMarkAtlas = null;
    cUIAtlas m_EffAddJewelAtlas = null;
    /// <summary>
    /// Icon i displays m_Command[i] or m_Skill[i], because each icon array is sized from the
    /// matching learned array. An icon array stays null when its source array is null.
    /// </summary>
    cPrefabControllerCommonUIHexIcon[] m_CommandIcon = null;
    cPrefabControllerCommonUISkillIcon[] m_SkillIcon = null;
    eKunoichiCommand[] m_Command = null;
    eKunoichiSkill[] m_Skill = null;

    cSoResource m_ParticlesAsset = null;
    cSoCommonSettings m_Particles = null;

    public cPrefabControllerFieldUIKunoichiLvUP( aSceneController parentScene )
      : base( parentScene ) {
      // NOP
    }

    /// <summary>
    /// Must finish before Execute, because Execute waits on IsInitialize, which is only set once
    /// the prefab instantiated here starts.
    /// </summary>
    public IEnumerator Create( cKunoichi kunoichi, int lifeMax_before, bool DisableParticles= true ) {
      this.m_Kunoichi = kunoichi;
      this.m_DisableParticles = DisableParticles;

      // A missing asset or settings object is only logged and loading continues, so a failure here
      // surfaces as an exception on the next dereference.
      if ( !m_DisableParticles ) {
        cMbResourceAsyncLoader loder_Asset = ResourceManager.LoadSoAsync( "Field/CommonSettings/Field001", false );
        while ( loder_Asset.IsLoading ) {
          yield return null;
        }
        this.m_ParticlesAsset = loder_Asset.SoResource;
        if ( this.m_ParticlesAsset == null ) {
          Debug.LogError( "m_ParticlesAsset == null" );
        }
        this.m_Particles = m_ParticlesAsset.So as cSoCommonSettings;
        if ( this.m_Particles == null ) {
          Debug.LogError( "m_Particles == null" );
        }
        // Initialize must complete before the loader is released; the settings object stays in
        // m_Particles until ReleaseEffectAsset.
        yield return cGameManager.StartCoroutine( m_Particles.Initialize() );
        loder_Asset.Release();
        Debug.Log( "m_Particles are Loaded." );
      }

      // Both lookups use the current Grade, so the icons list what was learned at the level just
      // reached.
      m_Kunoichi.Data.getLearningCommand( m_Kunoichi.Grade , out m_Command );
      m_Kunoichi.Data.getLearningSkill( m_Kunoichi.Grade , out m_Skill );

      if ( m_Command != null ) {
        m_CommandIcon = new cPrefabControllerCommonUIHexIcon[ m_Command.Length ];
      }
      if ( m_Skill != null ) {
        m_SkillIcon = new cPrefabControllerCommonUISkillIcon[ m_Skill.Length ];
      }

      cResourceManager rm = ParentScene.ResourceManager;
      cAssetBundle ab = null;

      // The shared icon bundle is loaded only when there is at least one command. One prefab is
      // instantiated per command, then the bundle is unloaded with false so the instances survive.
      if ( m_CommandIcon != null && m_CommandIcon.Length > 0 ) {
        ab = rm.Load( "UI/Common/UIHexIcon" , false );

        while ( ab.IsLoading ) {
          yield return null;
        }

        for ( int i = 0 ; i < m_CommandIcon.Length ; i++ ) {
          m_CommandIcon[i] = new cPrefabControllerCommonUIHexIcon( ParentScene );
          rm.InstantiatePrefabUI( ab.Object , m_CommandIcon[i] , eLayer.UI_Over , string.Empty );
        }
        ab.Unload( false );
      }

      if ( m_SkillIcon != null && m_SkillIcon.Length > 0 ) {
        ab = rm.Load( "UI/Common/UISkillIcon" , false );

        while ( ab.IsLoading ) {
          yield return null;
        }

        for ( int i = 0 ; i < m_SkillIcon.Length ; i++ ) {
          m_SkillIcon[i] = new cPrefabControllerCommonUISkillIcon( ParentScene );
          rm.InstantiatePrefabUI( ab.Object , m_SkillIcon[i] , eLayer.UI_Over , string.Empty );
        }
        ab.Unload( false );
      }

      // Instantiating into this runs Awake, which fills the widget fields. Icons can only be
      // parented to m_CommandSkillGrid after this point.
      ab = rm.Load( "UI/Field/UIKunoichiLvUP" , false );

      while ( ab.IsLoading ) {
        yield return null;
      }

      rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI_Over , string.Empty );
      ab.Unload( false );

      // Each icon is parented under the grid at depth 150 and placed at the origin. The yield
      // after each icon spreads the work over frames.
      if ( m_CommandIcon != null ) {
        for ( int i = 0 ; i < m_CommandIcon.Length ; i++ ) {
          m_CommandIcon[i].SetDepth( 150 );
          m_CommandIcon[i].setRootObject( m_CommandSkillGrid.gameObject , false , true );
          m_CommandIcon[i].Object.transform.localPosition = Vector3.zero;
          m_CommandIcon[i].Object.transform.localScale = new Vector3( COMMAND_SCALE , COMMAND_SCALE );
          AddChildPrefabController( m_CommandIcon[i] );
          yield return null;
        }
      }
      if ( m_SkillIcon != null ) {
        for ( int i = 0 ; i < m_SkillIcon.Length ; i++ ) {
          m_SkillIcon[i].SetDepth( 150 );
          m_SkillIcon[i].setRootObject( m_CommandSkillGrid.gameObject , false , true );
          m_SkillIcon[i].Object.transform.localPosition = Vector3.zero;
          m_SkillIcon[i].Object.transform.localScale = Vector3.one;
          AddChildPrefabController( m_SkillIcon[i] );
          yield return null;
        }
      }
      // The grid is enabled only after every command and skill icon is already its child.
      m_CommandSkillGrid.enabled = true;

      // Creates the 3D effect layer root when it is missing, because CreateUIParticleFromPosition
      // needs that layer's camera.
      if ( cUtility.GetRoot( eLayer.UIEffect3D_Over , true ) == null ) {
        yield return cGameManager.StartCoroutine( cUtility.CreateRoot( eLayer.UIEffect3D_Over ) );
      }
    }

    /// <summary>
    /// Spawns the reserved "KunoichiLvUP" particle at the origin of the effect-layer camera. It
    /// returns null without logging when the camera or m_Particles is absent, and logs an error
    /// only when instantiation itself fails.
    /// </summary>
    cMbParticleController CreateUIParticleFromPosition() {

      cMbParticleController particleCtrl = null;

      Camera rootCamera = cUtility.GetRootCamera( eLayer.UIEffect3D_Over , true );

      if ( rootCamera != null && m_Particles != null ) {
        particleCtrl = m_Particles.InstantiateReservedParticleUI( "KunoichiLvUP" , 0.0f , 0.0f , rootCamera );

        if ( particleCtrl != null ) {
          particleCtrl.transform.localPosition = Vector3.zero;
        } else {
          Debug.LogError( "m_Particles Instantiate Error." );
        }
      }

      return particleCtrl;
    }

    /// <summary>
    /// Level labels are derived from Grade; for example, Grade 5 shows "4" before and "5" after.
    /// The kunoichi atlas is loaded before the silhouette and additive variants are built from the
    /// same AtlasAsset. All three created atlases are owned here until ReleaseAtlas.
    /// </summary>
    public IEnumerator SetUp() {
      int level = m_Kunoichi.Grade;
      m_LevelBefore_Lbl.text = ( level - 1 ).ToString();
      m_LevelAfter_Lbl.text = level.ToString();

      m_KunoichiName_Lbl.text = m_Kunoichi.Name;

      yield return cGameManager.StartCoroutine( m_Kunoichi.loadAtlas( eKunoichiSkinMode.WithEvent ) );
      m_Kunoichi_Spr1.atlas = m_Kunoichi.getAtlas();
      m_Kunoichi_Spr2.atlas = m_Kunoichi.getAtlas();
      m_Kunoichi_Spr3.atlas = m_Kunoichi.getAtlas();

      m_EffShdAtlas = cUIAtlas.CreateSilhouette( m_Kunoichi.Data.AtlasAsset );
      m_KunoichiShadow_Spr.atlas = m_EffShdAtlas.UIAtlas;
      m_EffAddAtlas = cUIAtlas.CreateAdditive( m_Kunoichi.Data.AtlasAsset );
      m_KunoichiAdd_Spr1.atlas = m_EffAddAtlas.UIAtlas;
      m_KunoichiAdd_Spr2.atlas = m_EffAddAtlas.UIAtlas;

      yield return cGameManager.StartCoroutine( m_Kunoichi.loadMarkBlurAtlas( false ) );

      // The same mark blur atlas and sprite serve both crest sprites; an additive copy of it is
      // built for the glow sprite.
      m_Kamon_Spr.atlas = m_Kunoichi.getMarkBlurAtlas();
      m_Kamon_Spr.spriteName = "mark_blur";

      m_Kamon_Spr2.atlas = m_Kunoichi.getMarkBlurAtlas();
      m_Kamon_Spr2.spriteName = "mark_blur";

      m_EffAddMarkAtlas = cUIAtlas.CreateAdditive( m_Kunoichi.Data.MarkBlurAtlasAsset );
      m_KamonAdd_Spr.atlas = m_EffAddMarkAtlas.UIAtlas;
      m_KamonAdd_Spr.spriteName = "mark_blur";

      m_Jewel_Spr.color = m_Kunoichi.Data.Color2;

      if ( m_CommandIcon != null ) {
        for ( int i = 0 ; i < m_CommandIcon.Length ; i++ ) {
          // The icon index matches the command index because m_CommandIcon was sized from
          // m_Command.
          cKunoichiCommandData command_data = GameManager.ParamManager.getKunoichiCommandData( m_Command[i] );
          m_CommandIcon[i].setIconData( command_data , null , false , true );
          // Learned commands are always shown as usable: enough MP and not greyed out.
          m_CommandIcon[i].EnoughMP = true;
          m_CommandIcon[i].setGray( false );
          m_CommandIcon[i].Show( 0.0f );
          yield return null;
        }
      }
      if ( m_SkillIcon != null ) {
        for ( int i = 0 ; i < m_SkillIcon.Length ; i++ ) {
          cKunoichiSkillData skill_data = GameManager.ParamManager.getKunoichiSkillData( m_Skill[i] );
          m_SkillIcon[i].setIcon( skill_data );
          m_SkillIcon[i].Show( 0.0f );
          yield return null;
        }
      }
    }

    /// <summary>
    /// Undoes SetUp's loads. The created atlases are nulled after release, so a repeated call skips
    /// them.
    /// </summary>
    public void ReleaseAtlas() {
      m_Kunoichi.releaseAtlas();
      m_Kunoichi.releaseMarkBlurAtlas();

      if ( m_EffShdAtlas != null ) {
        m_EffShdAtlas.Release();
        m_EffShdAtlas = null;
      }
      if ( m_EffAddAtlas != null ) {
        m_EffAddAtlas.Release();
        m_EffAddAtlas = null;
      }
      if ( m_EffAddMarkAtlas != null ) {
        m_EffAddMarkAtlas.Release();
        m_EffAddMarkAtlas = null;
      }
    }

    /// <summary>
    /// Settings are uninitialized before their asset is released; both fields are nulled so a
    /// second call does nothing.
    /// </summary>
    public void ReleaseEffectAsset() {

      if ( m_Particles != null ) {
        m_Particles.Uninitialize();
        m_Particles = null;
      }

      if ( m_ParticlesAsset != null ) {
        m_ParticlesAsset.Release();
        m_ParticlesAsset = null;
      }
    }

    /// <summary>
    /// Runs one full pass of the screen. It sets up the screen, shows it, waits for the
    /// in-animation to finish, waits for a button release, hides the screen, and waits again for
    /// the out-animation.
    /// </summary>
    public IEnumerator Execute() {
      while ( IsInitialize == false ) {
        yield return null;
      }

      yield return cGameManager.StartCoroutine( SetUp() );

      Show( 0.0f );
      // Neither sound coroutine is awaited; each one times itself from a tween delay on the
      // prefab.
      cGameManager.StartCoroutine( ExecLvUpSE() );
      cGameManager.StartCoroutine( ExecLvUpVoice() );
      SoundManager.PlaySE( "se314" );
      if ( m_CommandIcon != null || m_SkillIcon != null ) {
        m_Anim.Play( LEARNING_ANIM );
      }
      // The returned particle is not kept; its lifetime is left to the particle system.
      CreateUIParticleFromPosition();
      while ( IsPlaying ) {
        yield return null;
      }

      // At least one frame passes before m_Press is checked, so Update can refresh it after the
      // in-animation ends.
      while ( true ) {
        yield return null;
        if ( m_Press ) {
          break;
        }
      }
      Hide( 0.0f );
      while ( IsPlaying ) {
        yield return null;
      }

    }

    /// <summary>
    /// Plays its effect after the ObiTop tween's delay, so the sound lines up with that tween's
    /// start.
    /// </summary>
    IEnumerator ExecLvUpSE() {

      yield return new WaitForSeconds( m_ObiTop.delay );

      SoundManager.PlaySE( "se315" );
    }

    /// <summary>
    /// Delayed by the TweenAlpha on the after-level label, so the voice starts when that label
    /// begins to fade in.
    /// </summary>
    IEnumerator ExecLvUpVoice() {

      yield return new WaitForSeconds( m_LevelAfter_Lbl.GetComponent<TweenAlpha>().delay );

      SoundManager.PlayVoice( "kunoichi_kyara_0023" );

    }

    /// <summary>
    /// Entry point that runs the whole screen and cleans up. noparticle becomes DisableParticles,
    /// so by default no particles are loaded.
    /// </summary>
    public static IEnumerator ExecKunoichiLvUP( aSceneController parent , cKunoichi kunoichi , int lifeMax_before , bool noparticle = true ) {

      cPrefabControllerFieldUIKunoichiLvUP kunoichi_lvUP = new cPrefabControllerFieldUIKunoichiLvUP( parent );
      yield return cGameManager.StartCoroutine( kunoichi_lvUP.Create( kunoichi , lifeMax_before , noparticle ) );
      // One extra frame passes between creation and execution.
      yield return null;
      yield return cGameManager.StartCoroutine( kunoichi_lvUP.Execute() );
      // Cleanup runs only after Execute returns, that is, after the press and the hide animation.
      kunoichi_lvUP.ReleaseAtlas();
      kunoichi_lvUP.ReleaseEffectAsset();
      kunoichi_lvUP.Destroy( true );
    }

    /// <summary>
    /// Looks up widgets by name through the indexer; the names must exist in the UIKunoichiLvUP
    /// prefab.
    /// </summary>
    public override void Awake() {
      m_Indexer = Object.GetComponent<cMbUIControlIndexer>();
      m_Anim = Object.GetComponent<cMbUIInOutAnimationTween>();
      m_Kunoichi_Spr1 = this.m_Indexer.getComponent<UISprite>( "Kunoichi1" );
      m_Kunoichi_Spr2 = this.m_Indexer.getComponent<UISprite>( "Kunoichi2" );
      m_Kunoichi_Spr3 = this.m_Indexer.getComponent<UISprite>( "Kunoichi3" );
      m_KunoichiAdd_Spr1 = this.m_Indexer.getComponent<UISprite>( "Kunoichi_Add1" );
      m_KunoichiAdd_Spr2 = this.m_Indexer.getComponent<UISprite>( "Kunoichi_Add2" );
      m_KunoichiShadow_Spr = this.m_Indexer.getComponent<UISprite>( "Kunoichi_Shadow" );
      m_Jewel_Spr = this.m_Indexer.getComponent<UISprite>( "Jewel" );
      m_Kamon_Spr = this.m_Indexer.getComponent<UISprite>( "Kamon" );
      m_KamonAdd_Spr = this.m_Indexer.getComponent<UISprite>( "Kamon_Add" );
      m_LevelBefore_Lbl = this.m_Indexer.getComponent<UILabel>( "Lv_Before" );
      m_LevelAfter_Lbl = this.m_Indexer.getComponent<UILabel>( "Lv_After" );
      m_KunoichiName_Lbl = this.m_Indexer.getComponent<UILabel>( "KunoichiName" );
      m_Kamon_Spr2 = this.m_Indexer.getComponent<UISprite>( "Kamon2" );
      m_Button = this.m_Indexer.getComponent<cMbUIControlButton>( "Button" );
      this.m_CommandSkillGrid = this.m_Indexer.getComponent<UIGrid>( "CommandSkillGrid" );
      m_ObiTop = this.m_Indexer.getComponent<TweenPosition>( "ObiTop" );

      this.ShowInit();
    }
    public override void Start() {
      this.InitializeEnd();
    }
    /// <summary>
    /// m_Press mirrors only the current frame's Release state and is reset on other frames. While
    /// an animation plays it is not updated, so presses during animations are ignored.
    /// </summary>
    public override void Update() {
      if ( this.IsInitialize == false ) {
        return;
      }

      if ( this.IsPlaying == true ) {
        return;
      }

      m_Press = ( m_Button.State == eBtnState.Release ) ? true : false;
    }
  }
}
