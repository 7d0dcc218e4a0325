/*
 * Base MonoBehaviour for a scene actor. It ties together the actor's settings component, its
 * appearance component, reserved particle effects, sound cues and per-label renderer visibility.
 * Awake registers the actor with the cResourceManager singleton and builds the visibility table
 * from the settings' renderer labels. Start spawns particles marked OnAwake, and Update keeps
 * tracked particles following their anchors. OnDestroy releases materials, pooled assets and the
 * memory checker, then unregisters the actor. Many virtual On* methods just forward to public
 * helpers, so subclasses can override them, and every renderer change combines a requested flag
 * with a stored per-label flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Samurai.App.Common;
using Samurai.App.Generic;
using Samurai.App.ActorSettings;
using Samurai.Network;
using Samurai.Sound;
using Samurai.SDebug;
using Samurai.ThreeD;
using Samurai.UI;

namespace Samurai.App
{
  /// <summary>
  /// Awake and OnDestroy are overrides of aMb, and Start, Update and FixedUpdate are virtual. A
  /// subclass override that skips the base call loses the resource-manager registration, the
  /// particle tracking or the release of resources.
  /// </summary>
  public abstract class aMbActorController : aMb
  {
    protected const string LABEL_SHADOW_OBJECT		= "ActorShadow";
    protected const string LABEL_SHADOW_ROOT_OBJECT	= "ShadowRoot";
    protected const string LABEL_STUN_ROOT_OBJECT	= "StunRoot";
    protected const string LABEL_HIT_ROOT_OBJECT	= "HitRoot";
    /// <summary>
    /// Uniform scale given to a ShadowRoot that createShadow creates itself; a ShadowRoot that
    /// already exists keeps its own scale.
    /// </summary>
    protected const float c_ShadowSizeRate = 1.4f;

    // レンダラーのラベル
    protected const string LABEL_BODY_RENDERER        = "Body";
    protected const string LABEL_WEAPON_L_RENDERER    = "Buki_L";
    protected const string LABEL_WEAPON_R_RENDERER    = "Buki_R";
    protected const string LABEL_ETC_RENDERER         = "Etc";
    /// <summary>
    /// InitRendererDisp starts labels with this prefix as hidden, and showHiddenItem and
    /// OnDemoHideHiddenItemAll act on them.
    /// </summary>
    protected const string LABEL_HIDDEN_RENDERER      = "Hdn";

    GameObject m_StunRoot = null;
    public GameObject StunRoot
    {
      get
      {
        // The child is found or created on first access and then cached. An existing child named
        // StunRoot is reused; otherwise a new empty object is parented under this actor.
        if (m_StunRoot != null)
        {
          return m_StunRoot;
        }
        else
        {
          m_StunRoot = SearchObjectFromName(LABEL_STUN_ROOT_OBJECT);
          if (m_StunRoot == null)
          {
            m_StunRoot = new GameObject(LABEL_STUN_ROOT_OBJECT);
            CSTransform.SetParentNoChangeLocalTransform(m_StunRoot, gameObject);
            m_StunRoot.name = LABEL_STUN_ROOT_OBJECT;
          }
          return m_StunRoot;
        }
      }
    }

    GameObject m_HitRoot = null;
    public GameObject HitRoot
    {
      get
      {
        // Uses the same find-or-create-and-cache pattern as StunRoot, for the HitRoot child.
        if (m_HitRoot != null)
        {
          return m_HitRoot;
        }
        else
        {
          m_HitRoot = SearchObjectFromName(LABEL_HIT_ROOT_OBJECT);
          if (m_HitRoot == null)
          {
            m_HitRoot = new GameObject(LABEL_HIT_ROOT_OBJECT);
            CSTransform.SetParentNoChangeLocalTransform(m_HitRoot, gameObject);
            m_HitRoot.name = LABEL_HIT_ROOT_OBJECT;
          }
          return m_HitRoot;
        }
      }
    }
    /// <summary>
    /// Pool handles are set from outside through registModelPoolItem and registAniConPoolItem.
    /// OnDestroy releases each one and clears the field.
    /// </summary>
    cAssetPoolItem m_ModelPoolItem;
    cAssetPoolItem m_AniconPoolItem;
   	
    /// <summary>
    /// 演出に付随するエフェクトのリスト
    /// </summary>
    ArrayList m_ReservedParticleInstances = new ArrayList();

    /// <summary>
    /// Original localBounds sizes saved by ChangeBoundSizes, one per SkinnedMeshRenderer in
    /// GetComponentsInChildren order, and read back by ResetBoundSizes.
    /// </summary>
    Vector3[]                           m_boundSizes;

    public cMbControlActorAppearance appearance
    {
      get
      {
        // A missing cMbControlActorAppearance is added to this GameObject on first access, so
        // reading this property can change the GameObject.
        if (m_appearance == null)
        {
          AttachAppearanceComponent();
        }
        return m_appearance;
      }
    }

    /// <summary>
    /// Layer choice passed along whenever this actor instantiates a reserved or common-setting
    /// particle.
    /// </summary>
    Samurai.App.ActorSettings.cReservedParticle.eLayerParticle m_LayerParticle;
    public Samurai.App.ActorSettings.cReservedParticle.eLayerParticle LayerParticle
    {
      get
      {
        return m_LayerParticle;
      }
      set
      {
        m_LayerParticle = value;
      }
    }

    Samurai.ThreeD.aMbDemo m_Demo;
    public Samurai.ThreeD.aMbDemo Demo
    {
      get
      {
        return m_Demo;
      }
      set
      {
        m_Demo = value;
      }
    }

    /// <summary>
    /// Set in Awake and refreshed by IsLoading. Many methods read this field directly and do
    /// nothing, or return null, when no cMbActorSettings is attached, while the show/hide paths go
    /// through Settings instead.
    /// </summary>
    cMbActorSettings	m_settings;
    public cMbActorSettings Settings
    {
      get
      {
        // Looked up lazily. A null result is not kept, so later reads try GetComponent again.
        if (m_settings == null)
        {
          m_settings = GetComponent<cMbActorSettings>();
        }

        return m_settings;
      }
    }

    /// <summary>
    /// Delegates to the settings component with this actor's particle layer. If no cMbActorSettings
    /// is attached, Settings is null and the call throws.
    /// </summary>
    public cMbParticleController CommonSettings_InstantiateReservedParticle(string label, GameObject gameObject)
    {
        return this.Settings.CommonSettings_InstantiateReservedParticle(label, gameObject, m_LayerParticle);
    }

    /// <summary>
    /// Pairs the anchor Transform returned by cReservedParticle.InstantiateReservedParticle with
    /// the spawned controller, so Update can move the particle to follow that anchor.
    /// </summary>
    class cParticleContainer{
      public cParticleContainer(Transform transform, cMbParticleController controller)
      {
        m_Transform  = transform;
        m_Controller = controller;
      }
      Transform m_Transform;
      public Transform transform{
        get{ return m_Transform; }
      }
      cMbParticleController m_Controller;
      public cMbParticleController Controller{
        get{ return m_Controller; }
      }
    }

    //-----------------------------------------------------------------
    // オブジェクト
    //-----------------------------------------------------------------
    GameObject m_object;
    public GameObject Object
    {
      get{ return m_object; }
      set 
      { 
        m_object = value;
        // Assigning a model also saves its Animator's controller as the default for
        // changeAniConDefault. Assigning null, or a model without an Animator, keeps the previous
        // default.
        if (m_object != null)
        {
          Animator anim = m_object.GetComponent<Animator>();
          if (anim != null)
          {
            this.m_DefaultAniCon = anim.runtimeAnimatorController;
          }
        }
      }
    }

    //-----------------------------------------------------------------
    // シーン
    //-----------------------------------------------------------------
    aSceneController m_parentScene;
    public aSceneController ParentScene
    {
      get{ return m_parentScene; }
      set{ m_parentScene = value; }
    }

    //-----------------------------------------------------------------
    // 各種パラメータ
    //-----------------------------------------------------------------
    Animator m_animator;
    /// <summary>
    /// Set from outside. blinkColorCoroutine reads it for the Idle check, and a null Animator turns
    /// that check off.
    /// </summary>
    public Animator Anim
    {
      get{ return m_animator; }
      set{ m_animator = value; }
    }

    /// <summary>
    /// This and the other ParentScene-based accessors below use ParentScene without a null check,
    /// so ParentScene must be set before they are read.
    /// </summary>
    public cGameManager GameManager {
      get{ return ParentScene.GameManager; }
    }

    // 影
    public GameObject shadow
    {
        // Set by createShadow to the shadow instance it created most recently.
        get;
        private set;
    }

    //-----------------------------------------------------------------
    // サウンドマネージャー
    //-----------------------------------------------------------------
    cSoundManager m_SoundManager = null;
    cResourceManager m_ResourceManager = null;
    public cResourceManager ResourceManager {
      get{
        // Resolved once and cached. With no parent scene it falls back to the cResourceManager
        // singleton, and that choice stays even if ParentScene is set later.
        if( m_ResourceManager == null ) {
        	m_ResourceManager = (ParentScene==null)? cResourceManager.GetInstance() : ParentScene.GameManager.ResourceManager;
        }
        return m_ResourceManager;
      }
    }
    public cSceneManager SceneManager {
      get{ return ParentScene.GameManager.SceneManager; }
    }
    public cGameParamManager ParamManager {
      get{ return ParentScene.GameManager.ParamManager; }
    }
    public cSoundManager SoundManager {
      get
      {
        // Cached the same way as ResourceManager; the setter replaces the cached manager outright.
        if (m_SoundManager == null)
        {
          m_SoundManager = (ParentScene == null) ? cSoundManager.GetInstance() : ParentScene.GameManager.SoundManager;
        }
        return m_SoundManager;
      }
      set
      {
        m_SoundManager = value;
      }
    }

    public cSceneControllerGenericMain GenericUI{
      get{ return ParentScene.GameManager.GenericUI; }
    }

    public bool IsLoading {
      get{ 
        // Overwrites the cached m_settings on every read. Without a settings component the actor
        // reports that it is not loading.
        m_settings = GetComponent<cMbActorSettings>();
        if( m_settings != null ) {
          return m_settings.IsLoading;
        }
        return false;
      }
    }

    cMbControlActorAppearance		m_appearance;

    /// <summary>
    /// メモリーチェッカー
    /// </summary>
    cMemoryUsedChecker m_memChecker;
    /// <summary>
    /// Each call takes a reference on the given checker, and OnDestroy releases only the checker
    /// stored last.
    /// </summary>
    public void registMemChecker( cMemoryUsedChecker checker ) {
      m_memChecker = checker;
      m_memChecker.AddReference ();
    }
    /// <summary>
    /// デフォルトのアニメーターコントローラ
    /// </summary>
    RuntimeAnimatorController m_DefaultAniCon;
    public RuntimeAnimatorController DefaultAniCon{
      get{ return m_DefaultAniCon; }
    }

    public void registModelPoolItem( cAssetPoolItem item ) {
      m_ModelPoolItem = item;
    }
    public void registAniConPoolItem( cAssetPoolItem item ) {
      m_AniconPoolItem = item;
    }
    
    /// <summary>
    /// Maps a cue name to the cue sheet that holds it. generateSpeedingNamePool fills it, and
    /// OnPlaySE and OnPlayVoice check it before searching the sheets.
    /// </summary>
    private Dictionary<string, string> m_SpeedingNamePool = new Dictionary<string, string>();
    public override void Awake()
    {
        cResourceManager rm = cResourceManager.GetInstance();
        if (rm != null)
        {
            // This registration is undone in OnDestroy through RemoveActorControllerList.
            rm.AddActorControllerList(this);
        }

        m_settings = GetComponent<cMbActorSettings>();
        // InitRendererDisp runs after m_settings is set, so the visibility table exists before
        // Start or any show/hide call.
        this.InitRendererDisp();
    }

    /// <summary>
    /// 開始処理
    /// </summary>
    protected bool m_WeaponDispLeft;
    /// <summary>
    /// Side flags set by OnDemoShowWeaponL/R and OnDemoHideWeaponL/R. Both start false, and
    /// OnDemoShowWeaponRendererLabel stores that value for a side that was never shown.
    /// </summary>
    protected bool m_WeaponDispRight;
    public virtual void Start()
    {
      // Only particles marked OnAwake are spawned here; the others wait for an
      // InstantiateReservedParticle call. This uses the m_settings found in Awake, so nothing
      // spawns without that component.
      if( m_settings != null )
      {
        // Awake 時に出現するエフェクト
        foreach( cReservedParticle p in m_settings.ReservedParticleList )
        {
          if( p.OnAwake )
          {
            InstantiateReservedParticle( p );
          }
        }
      }
    }

    public void LoadRelatedResource( eActorCommonSetting mode ) {
      // Hands generateSpeedingNamePool to the settings load as its callback, so the cue-to-sheet
      // table depends on that load having run.
      this.Settings.LoadRelatedResource( mode, this.ParentScene, () => this.generateSpeedingNamePool());
    }
    private IEnumerator generateSpeedingNamePool() {
      // CommonSettingMode is used as an index into SoundQueSheetNames. When that mode has no
      // entry, the table keeps its earlier contents (empty at first). The callback replaces the
      // whole dictionary rather than merging into it.
      int modeIndex = (int)this.m_settings.CommonSettingMode;
      if(this.m_settings.SoundQueSheetNames.Count > modeIndex) {
        yield return cSoundManager.generateSpeedingNamePool(
          this.m_settings.SoundQueSheetNames[modeIndex].List, x => this.m_SpeedingNamePool = x );
      }
    }
    public virtual void Update()
    {
      // Containers enter this list only through the tracked InstantiateReservedParticle and leave
      // it only through RemoveReservedParticle. Each frame, controllers without
      // ParentAttachRotation get their world position copied from the anchor, and their rotation
      // is left as is.
      foreach( cParticleContainer p in m_ReservedParticleInstances )
      {
        cMbParticleController c = p.Controller;
        Transform             t = p.transform;
        
        if( !c.ParentAttachRotation )
        {
          c.transform.position = t.position;
        }
      }

      if (this.Demo != null && !this.Demo)
      {
        this.Demo = null;
      }
    }

    public virtual void FixedUpdate()
    {
    }

    public void SetSphereColliderEnabledAll(bool enabled)
    {
        // Walks the whole hierarchy from this actor's GameObject and changes every SphereCollider
        // on each object, not just the first one. The Rigidbody sleep and wake methods walk the
        // hierarchy the same way.
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            SphereCollider[] pComponentAll = obj.GetComponents<SphereCollider>();
            foreach (SphereCollider pComponent in pComponentAll)
            {
                pComponent.enabled = enabled;
            }
        });
    }

    public void SetRigidbodySleepAll()
    {
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            Rigidbody[] pComponentAll = obj.GetComponents<Rigidbody>();
            foreach (Rigidbody pComponent in pComponentAll)
            {
                pComponent.Sleep();
            }
        });
    }
    
    public virtual void OnInstantiateCommonSettingParticle(string label)
    {
        // Common-setting particles are spawned through the settings component and are not added to
        // m_ReservedParticleInstances, so Update never moves them.
        CommonSettings_InstantiateReservedParticle(label, gameObject);
    }
    
    public virtual void OnInstantiateReservedParticle( string label )
    {
      InstantiateReservedParticle( label );
    }

    public void SetRigidbodyWakeUpAll()
    {
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            Rigidbody[] pComponentAll = obj.GetComponents<Rigidbody>();
            foreach (Rigidbody pComponent in pComponentAll)
            {
                pComponent.WakeUp();
            }
        });
    }

    public virtual void OnPlaySE(string queName)
    {
        // Fast path: the table already names the sheet that holds this cue.
        if (m_SpeedingNamePool.ContainsKey(queName) == true)
        {
            SoundManager.PlaySE(m_SpeedingNamePool[queName], queName);
        }
        else
        {
            // When the table lacks the cue, each sheet of the current mode is asked through
            // HasCue, and the first sheet that has the cue plays it. If no sheet has it, nothing
            // plays and nothing is logged.
            if (this.m_settings != null && (int)this.m_settings.CommonSettingMode < this.m_settings.SoundQueSheetNames.Count) {
                int settingMode = (int)this.m_settings.CommonSettingMode;
                // This indexes SoundQueSheetNames by the setting mode after a range check,
                // like generateSpeedingNamePool, which checks Count first.
                int cat = this.m_settings.SoundQueSheetNames[settingMode].List.FindIndex(x => this.SoundManager.HasCue(x, queName));
                if (cat >= 0) {
                    string actual = this.m_settings.SoundQueSheetNames[settingMode].List[cat];
                    this.SoundManager.PlaySE(actual, queName);
                    Debug.LogInfo( eTTY.BattleDemo, "low speed play SE for actor. " + queName );
                }
            }
        }
    }

    public virtual void OnPlayVoice( string queName )
    {
      if(m_SpeedingNamePool.ContainsKey(queName)==true) {
        var cas= SoundManager.PlayVoice( m_SpeedingNamePool[queName], queName );
        // Both branches call acrossScene(650) on the handle that PlayVoice returns; the plain
        // PlayVoice method further down does not.
        cas.acrossScene(650);
      } else {
        // The fallback mirrors OnPlaySE: the first sheet of the current mode that reports HasCue
        // plays the cue, and nothing plays if none does.
        if (this.m_settings != null && (int)this.m_settings.CommonSettingMode < this.m_settings.SoundQueSheetNames.Count) {
            int settingMode = (int)this.m_settings.CommonSettingMode;
            int cat = this.m_settings.SoundQueSheetNames[settingMode].List.FindIndex(x => this.SoundManager.HasCue(x, queName));
            if (cat >= 0) {
                string actual = this.m_settings.SoundQueSheetNames[settingMode].List[cat];
                var cas= SoundManager.PlayVoice( actual, queName );
                cas.acrossScene(650);
                Debug.LogInfo( eTTY.BattleDemo, "low speed play Voice for actor. " + queName );
                
            }

        }
      }
    }

    public virtual void Show()
    {
    }

    public virtual void Hide()
    {
    }

    /// <summary>
    /// Tracked spawn. The controller is given its parent actor, recorded with its anchor for
    /// Update, then scaled. The out controller is used without a null check, so the reserved
    /// particle must always produce one.
    /// </summary>
    cMbParticleController InstantiateReservedParticle( cReservedParticle p )
    {
      Transform             pt = null;
      cMbParticleController c  = null;
      
      p.InstantiateReservedParticle(gameObject,out pt,out c,gameObject,m_LayerParticle);
      
      c.SetParentActor( this );
      
      m_ReservedParticleInstances.Add( new cParticleContainer( pt, c ) );
      
      c.SetScale();
      
      return c;
    }
    /// <summary>
    /// Uses the first reserved particle whose Label matches exactly, so later entries with the same
    /// label are never used. Returns null when there are no settings or no match.
    /// </summary>
    public cMbParticleController InstantiateReservedParticle( string label )
    {
      if( m_settings != null )
      {
        foreach( cReservedParticle p in m_settings.ReservedParticleList )
        {
          if( p.Label == label )
          {
            return InstantiateReservedParticle(p);
          }
        }
      }
      return null;
    }
    
    /// <summary>
    /// Spawns the first match at a fixed world pose on this GameObject's layer through the resource
    /// manager. This path skips tracking, SetParentActor and SetScale.
    /// </summary>
    public cMbParticleController InstantiateReservedParticle( string label, Vector3 position, Quaternion rotation) {
      if( m_settings != null ) {
        foreach( cReservedParticle p in m_settings.ReservedParticleList ) {
          if( p.Label == label ) {
            cMbParticleController controller = this.ResourceManager.InstantiateParticle( p.ParticlePrefab, position, rotation, (eLayer)this.gameObject.layer );
            return controller;
          }
        }
      }
      return null;
    }
    
    public void RemoveReservedParticle( cMbParticleController controller)
    {
        // Only the first container for this controller is removed. The particle object is not
        // destroyed here; it just stops following its anchor. An unknown controller is ignored.
        cParticleContainer remove = null;

        foreach (cParticleContainer p in m_ReservedParticleInstances)
        {
            if (p.Controller == controller)
            {
                remove = p;
                break;
            }
        }
        if (remove != null)
        {
            m_ReservedParticleInstances.Remove(remove);
        }
    }
    
    public cRenderer GetRendererSetting( string Label )
    {
      if( m_settings != null )
      {
        foreach( cRenderer p in m_settings.RendererList )
        {
          if( p.Label == Label )
          {
            return p;
          }
        }
      }
      
      return null;
    }
    
    public override void OnDestroy()
    {
      // Materials are released first, then unused assets are unloaded, then the checker and pool
      // items are released and their fields cleared so a repeated run releases nothing twice.
      // Last, the actor leaves the resource manager's list.
      if( m_settings != null )
      {
        foreach( cRenderer p in m_settings.RendererList )
        {
          p.ReleaseMaterials();
        }
      }

      cGameManager.UnloadUnusedAssets();
      
      if (m_memChecker != null) {
        m_memChecker.Release ();
        m_memChecker = null;
      }
      if( m_AniconPoolItem != null ) {
        m_AniconPoolItem.Release();
        m_AniconPoolItem = null;
      }
      if( m_ModelPoolItem != null ) {
        m_ModelPoolItem.Release();
        m_ModelPoolItem = null;
      }
      cResourceManager rm = cResourceManager.GetInstance();
      if (rm != null)
      {
          rm.RemoveActorControllerList(this);
      }
    }

    public void AttachAppearanceComponent()
    {
      // Reuses an existing cMbControlActorAppearance before adding one, so this path never adds a
      // second component.
      cMbControlActorAppearance a = GetComponent<cMbControlActorAppearance>();
      if (a == null)
      {
        m_appearance = gameObject.AddComponent<cMbControlActorAppearance>();
      }
      else
      {
        m_appearance = a;
      }
    }

    public void startChangeColor(Color color, float time, AnimationCurve curve)
    {
      // Any exception from the appearance call is caught and dropped, so a failure reaches neither
      // the caller nor the log. changeAlpha, setNegaPosi and changeTexture follow the same
      // pattern.
      try
      {
        if (gameObject != null && gameObject && appearance != null)
        {
          appearance.startChangeColor(color, time, curve);
        }
      }
      catch (System.Exception)
      {
      }
    }

    public void startBlinkColor(bool stopByIdleMotion = false, float time = 0.375f, float blinkAlpha = 0.5f)
    {
        // Every call starts a new coroutine, but blinkColorCoroutine exits at once while another
        // blink is running.
        StartCoroutine(blinkColorCoroutine(stopByIdleMotion, time, blinkAlpha));
    }

    public void stopBlinkColor()
    {
      // Only clears the flag. The running loop sees it after its current wait and then fades back
      // to white.
      m_isRunningBlinkColor = false;
    }

    bool m_isRunningBlinkColor = false;
    private IEnumerator blinkColorCoroutine(bool stopByIdleMotion, float time, float blinkAlpha)
    {
      var enable = true;
      if (this.m_isRunningBlinkColor)
      {
        yield break;
      }

      this.m_isRunningBlinkColor = true;
      var comp = this.appearance;
      if (this.appearance == null)
      {
        yield break;
      }

      // isIncAlpha starts false, so the first half-cycle fades with curveReverse (1 to 0 over
      // time), and the XOR with true then switches to curve (0 to 1). With the defaults each
      // half-cycle takes 0.375 s, so one full blink takes 0.75 s.
      var isIncAlpha = false;
      var curve = AnimationCurve.EaseInOut(0f, 0f, time, 1f);
      var curveReverse = AnimationCurve.EaseInOut(0f, 1f, time, 0f);
      while (m_isRunningBlinkColor)
      {
        // The target colour Color.white * blinkAlpha scales alpha as well; with 0.5 it is (0.5,
        // 0.5, 0.5, 0.5).
        comp.startChangeColor(Color.white * blinkAlpha, time, !isIncAlpha ? curveReverse : curve);
        yield return new WaitForSeconds(time);
        isIncAlpha ^= enable;
        // With stopByIdleMotion set, the loop ends once layer 0 of the Animator is in a state
        // named Idle. This is only checked after each half-cycle.
        if (stopByIdleMotion && this.Anim != null)
        {
          if (this.Anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
          {
            break;
          }
        }
      }

      // However the loop ends, the colour goes back to white over one second and the flag is
      // cleared so a new blink can start.
      comp.startChangeColor(Color.white, 1f, curve);
      this.m_isRunningBlinkColor = false;
    }

    public virtual void OnChangeAlpha(float alpha)
    {
      // Forwards with speed 0.0.
      changeAlpha(alpha,0.0f);
    }
    public void changeAlpha(float alpha, float speed = 0.0f )
    {  
      try
      {
        if( gameObject != null && gameObject && appearance != null )
        {
          appearance.startChangeAlpha( alpha, speed );
        }
      }
      catch (System.Exception)
      {
      }
    }
    public void setNegaPosi(bool enable)
    {  
      try
      {
        if( gameObject != null && gameObject && appearance != null )
        {
          appearance.setNegaPosi( enable );
        }
      }
      catch (System.Exception)
      {
      }
    }
    
    public void changeTexture( string RendererName, int MaterialIndex, string TextureName )
    {  
      try
      {
        if( gameObject != null && gameObject && appearance != null )
        {
          appearance.changeTexture( RendererName, MaterialIndex, TextureName);
        }
      }
      catch (System.Exception)
      {
      }
    }
    
    public virtual void OnChangeTextureBody_Tex1(int material_index)
    {
       // Each OnChangeTextureBody_TexN passes the Body renderer label, the given material index
       // and the texture name _BackupTexN to changeTexture.
       changeTexture(LABEL_BODY_RENDERER, material_index, "_BackupTex1");
    }
        
    public virtual void OnChangeTextureBody_Tex2(int material_index)
    {
        changeTexture(LABEL_BODY_RENDERER, material_index, "_BackupTex2");
    }
        
    public virtual void OnChangeTextureBody_Tex3(int material_index)
    {
        changeTexture(LABEL_BODY_RENDERER, material_index, "_BackupTex3");
    }
        
    public virtual void OnChangeTextureBody_Tex4(int material_index)
    {
        changeTexture(LABEL_BODY_RENDERER, material_index, "_BackupTex4");
    }
        
    public virtual void OnChangeTextureBody_Tex5(int material_index)
    {
        changeTexture(LABEL_BODY_RENDERER, material_index, "_BackupTex5");
    }
    
    public void setEnableNeckLookat(bool enable)
    {
      // Does nothing when this GameObject has no cMbNeckLookat; child objects are not searched.
      cMbNeckLookat neckLookat = gameObject.GetComponent<cMbNeckLookat>();
      if( neckLookat != null )
      {
        neckLookat.EnabledLookat = enable;
      }
    }
    
    public void OnChangeFace(string label)
    {
        // Returns early when gameObject reads as null; without a cMbActorFace on this GameObject
        // the face is not changed.
        if (gameObject == null)
        {
            return;
        }

        cMbActorFace act = gameObject.GetComponent<cMbActorFace>();
        if(act != null)
        {
            act.changeFace(label);
        }
    }
    
    public virtual void OnEnableNeckLookat()
    {
      setEnableNeckLookat(true);
    }
    
    public virtual void OnDisableNeckLookat()
    {
      setEnableNeckLookat(false);
    }
    
    private int m_UVAnimElementIndex;
    /// <summary>
    /// Chooses which element later OnSetUVAnimLoopSpeedX/Y calls address. It starts at 0 and stays
    /// until it is set again.
    /// </summary>
    public virtual void OnSetUVAnimElementIndex(int index)
    {
      m_UVAnimElementIndex = index;
    }
    
    public void setUVAnimLoopSpeedX(float value)
    {
        // Only the cMbTexAtlasOffsetManager on this GameObject is used, and nothing happens
        // without one.
        cMbTexAtlasOffsetManager mgr = gameObject.GetComponent<cMbTexAtlasOffsetManager>();
        if (mgr != null)
        {
            mgr.setLoopSpeedX(m_UVAnimElementIndex, value);
        }
    }
    
    public virtual void OnSetUVAnimLoopSpeedX(float value)
    {
      setUVAnimLoopSpeedX(value);
    }
    
    public void setUVAnimLoopSpeedY(float value)
    {
        cMbTexAtlasOffsetManager mgr = gameObject.GetComponent<cMbTexAtlasOffsetManager>();
        if (mgr != null)
        {
            mgr.setLoopSpeedY(m_UVAnimElementIndex, value);
        }
    }
    
    public virtual void OnSetUVAnimLoopSpeedY(float value)
    {
      setUVAnimLoopSpeedY(value);
    }

    public virtual void setRimLightParam(Color color, float power)
    {
      if (appearance != null)
      {
        this.appearance.setShaderParamRimLight(color, power);
      }
    }

    public virtual void setOutlineParam(Color color, float power)
    {
      if (appearance != null)
      {
        this.appearance.setShaderParamOutline(color, power);
      }
    }
    
    public virtual void enableAutoBone(bool enable)
    {
        // Toggles cAutoBoneManager on every object in the hierarchy, but only the first such
        // component on each object.
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            cAutoBoneManager abm = obj.GetComponent<cAutoBoneManager>();
            if (abm != null)
            {
                abm.enabled = enable;
            }
        });
    }
    
    public virtual void OnChangeLayerAction3D()
    {
        // Moves this GameObject and all its descendants to the Action3D layer. The previous layers
        // are not saved anywhere in this class.
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            obj.layer = (int)eLayer.Action3D;
        });
    }

    public virtual void OnChangeLayerAction3D2nd()
    {
        cUtility.GameObjectRecursiveProcessFromParent(gameObject, delegate(GameObject obj) {
            obj.layer = (int)eLayer.Action3D2nd;
        });
    }

    public virtual void OnChangeBoundSizes(Vector3 size)
    {
        ChangeBoundSizes(size);
    }

    public virtual void OnResetBoundSizes()
    {
        ResetBoundSizes();
    }
    
    public virtual void ChangeBoundSizes(Vector3 size)
    {
        // Inactive children are included, so indices line up with ResetBoundSizes, which runs the
        // same query. Only the size changes; each bound keeps its centre. Example: a size of
        // (1,2,1) set to (5,5,5) is restored to (1,2,1). A second call before ResetBoundSizes
        // saves the already changed sizes, and reset then restores those.
        SkinnedMeshRenderer[] pRenderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        m_boundSizes = new Vector3[pRenderers.Length];
        for (int i = 0; i < pRenderers.Length; i++)
        {
            Bounds pBounds = pRenderers[i].localBounds;
            m_boundSizes[i] = pBounds.size;
            pBounds.size = size;
            pRenderers[i].localBounds = pBounds;
        }
    }

    public virtual void ResetBoundSizes()
    {
        // There is nothing to restore until ChangeBoundSizes has run. The saved sizes are kept
        // afterwards, so a repeated reset applies them again.
        if (m_boundSizes == null)
        {
            return;
        }
        
        SkinnedMeshRenderer[] pRenderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        for (int i = 0; i < pRenderers.Length; i++)
        {
            Bounds pBounds = pRenderers[i].localBounds;
            // Renderers beyond the saved count keep their current bounds and log a warning.
            if (i < m_boundSizes.Length)
            {
                pBounds.size = m_boundSizes[i];
            }
            else
            {
                Debug.LogWarning(string.Format("out of range [i({0}) >= m_boundSizes.Length({1})]", i, m_boundSizes.Length));
            }
            pRenderers[i].localBounds = pBounds;
        }
    }

    public virtual void OnRebind()
    {
        // Walks the model hierarchy under Object, not this component's GameObject, and rebinds
        // every Animator it finds.
        cUtility.GameObjectRecursiveProcessFromParent(Object, delegate(GameObject o) {
            Animator anim = o.GetComponent<Animator>();
            if (anim != null)
            {
                anim.Rebind();
            }
        });
    }
    
    public void EnableRenderer(int index, bool flag)
    {
      // The index counts SkinnedMeshRenderers under Object, inactive ones included, in
      // GetComponentsInChildren order. An index out of range is ignored.
      SkinnedMeshRenderer[] pRenderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>(true);
      if (index >= 0 && index < pRenderers.Length)
      {
        pRenderers[index].enabled = flag;
      }
    }
    
    public virtual GameObject createShadow( cAssetBundle shadow_ab )
    {
        // Reuses an existing ShadowRoot and scales only one it creates. A cMbActorShadow is added
        // on every call, and shadow points to the latest instance.
        GameObject parent = SearchObjectFromName( LABEL_SHADOW_ROOT_OBJECT );
        if( parent == null ){
            parent = new GameObject( LABEL_SHADOW_ROOT_OBJECT );
            CSTransform.SetParentNoChangeLocalTransform( parent, gameObject );
            parent.transform.localScale = Vector3.one * c_ShadowSizeRate;
        }

        cMbActorShadow comp = parent.AddComponent<cMbActorShadow>();
        comp.Actor = gameObject;


        shadow = UnityEngine.Object.Instantiate( shadow_ab.Object ) as GameObject;
        shadow.name = LABEL_SHADOW_OBJECT;
        CSTransform.SetParentNoChangeLocalTransform( shadow, parent );
        return parent; 
    }

    public virtual string getQueNameBattleStatus( eBattleStatus status )
    {
        // Base actors have no status cue and return an empty string.
        return string.Empty;
    }
    
    /// <summary>
    /// ボイスを再生する
    /// </summary>
    /// <param name="queName"></param>
    public void PlayVoice(string queName)
    {
        // Plays from the settings' voice sheet through the singleton sound manager rather than the
        // SoundManager property. A null or empty sheet name or cue name skips playback.
        string queSheetName = Settings.VoiceSoundQueSheetName;
        if (queSheetName != null && queSheetName != string.Empty && queName != null && queName != string.Empty)
        {
            cSoundManager.GetInstance().PlayVoice(queSheetName, queName);
        }
    }

    public void DisplayRendererWithPrefix( string prefix, bool flag )
    {
        // Called without includeInactive, so renderers on inactive objects are left unchanged.
        // Matching uses the GameObject name prefix, not a settings label.
        MeshRenderer[] pMeshRenderers = Object.GetComponentsInChildren<MeshRenderer>();
        foreach( MeshRenderer p in pMeshRenderers )
        {
            if (p.gameObject.name.StartsWith(prefix))
            {
                p.enabled = flag;
            }
        }

        SkinnedMeshRenderer[] pSkinnedRenderers = Object.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach( SkinnedMeshRenderer p in pSkinnedRenderers )
        {
            if (p.gameObject.name.StartsWith(prefix))
            {
                p.enabled = flag;
            }
        }
    }

    /// <summary>
    /// Per-label permission flags: a renderer is enabled only when both the requested flag and its
    /// stored flag are true. m_BodyDisp and m_EtcDisp add gates for the whole body and for the etc
    /// group.
    /// </summary>
    Hashtable m_RendererDisp = new Hashtable();
    bool m_BodyDisp = true;
    bool m_EtcDisp = true;
    
    /// <summary>
    /// レンダラーの表示フラグの初期値
    /// NOTE : シェーダー等でキャラクターの一部を透過で表示させる
    ///        場合を想定して、ラベル名が LABEL_HIDDEN_RENDERER で
    ///        始まっていたら表示OFF のフラグを建てる。
    /// </summary>
    private void InitRendererDisp( ) {
      // Labels starting with Hdn, Buki_L_Hdn or Buki_R_Hdn get false, and all others get true; a
      // label already present keeps its first value. Example: a label Hdn_Cape starts false, so
      // showBody(true) keeps it hidden until OnDemoShowRendererLabel stores true.
      this.m_RendererDisp = new Hashtable ();

      cMbActorSettings settings = this.Settings;
      if (settings != null) {
        settings.FuncRendererLabelProcess (
          string.Empty,
          l => {
            if (!this.m_RendererDisp.ContainsKey (l)) {
              if (l.StartsWith (aMbActorController.LABEL_HIDDEN_RENDERER)
                  || l.StartsWith ("Buki_L_Hdn")
                  || l.StartsWith ("Buki_R_Hdn")) {
                this.m_RendererDisp.Add (l, false);
              } else {
                this.m_RendererDisp.Add (l, true);
              }
            }
          }
          );
      }
    }

    protected virtual bool showRendererLabel(bool flag, string label)
    {
      // Returns false when the settings have no renderer for the label, and then the table is left
      // untouched. A label not yet in the table stores the requested flag, so its first request
      // sets its permission.
      Renderer r = Settings.GetRenderer(label);
      if (r != null)
      {
        if (!m_RendererDisp.ContainsKey(label))
        {
          m_RendererDisp.Add(label, flag);
        }

        r.enabled = flag && (bool)m_RendererDisp[label];
        return true;
      }
      return false;
    }
    
    protected virtual bool showBody(bool flag)
    {
      // アルファ値が0以下のときは表示しない
      if (this.appearance != null && this.appearance.Alpha <= 0) {
        if (flag) {
          return false;
        }
      }

      // Applies the request to all labels, with string.Empty as the filter. The stored flags still
      // keep hidden or demo-hidden labels off.
      Settings.FuncRendererLabelProcess (
        string.Empty,
        l => showRendererLabel( flag, l )
      );
      m_BodyDisp = flag;
      return true;
    }

    public virtual bool IsShow()
    {
      return m_BodyDisp;
    }

    protected virtual void showEtc(bool flag, bool flag_update=false)
    {
      // Etc renderers appear only when the request, the etc gate and the body gate are all true.
      // With flag_update the request is also stored per label, so a later showBody(true) respects
      // it.
      bool disp = flag && m_EtcDisp && m_BodyDisp;

      Settings.FuncRendererLabelProcess (LABEL_ETC_RENDERER,
        l => {
       if( flag_update ){
            m_RendererDisp[l] = flag; 
          }
          showRendererLabel(disp, l);
        }
      );
    }

    protected virtual void showHiddenItem(bool flag, bool flag_update=false)
    {
      // Works like showEtc, but only the body gate applies.
      bool disp = flag && m_BodyDisp;

      Settings.FuncRendererLabelProcess (LABEL_HIDDEN_RENDERER,
        l => {
          if( flag_update ){
            m_RendererDisp[l] = flag; 
          }
          showRendererLabel(disp, l);
        }
      );
    }
    
    protected virtual void showWeaponL(bool flag, bool flag_update=false)
    {
      // Weapon labels are gated by the body flag, and the side flag is stored per label only when
      // flag_update is set. showWeaponR below does the same for the right side.
      bool disp = flag && m_BodyDisp;

      Settings.FuncRendererLabelProcess (LABEL_WEAPON_L_RENDERER,
        l => {
          if (flag_update) {
            m_RendererDisp [l] = flag; 
          }
          showRendererLabel(disp, l);
        }
      );
    }
    
    protected virtual void showWeaponR(bool flag, bool flag_update=false)
    {
      bool disp = flag && m_BodyDisp;

      Settings.FuncRendererLabelProcess (LABEL_WEAPON_R_RENDERER,
        l => {
          if (flag_update) {
            m_RendererDisp [l] = flag; 
          }
          showRendererLabel(disp, l);
        }
      );
    }

    public void OnDemoShowRendererLabel(string label)
    {
      // Stores true for the label, then enables its renderer; m_BodyDisp is not consulted here.
      if (!m_RendererDisp.ContainsKey(label))
      {
        m_RendererDisp.Add(label, true);
      }
      else
      {
        m_RendererDisp[label] = true;
      }

      showRendererLabel(true, label);
    }

    public void OnDemoHideRendererLabel(string label)
    {
      // Stores false, so later body or group shows keep this label off until
      // OnDemoShowRendererLabel stores true again.
      if (!m_RendererDisp.ContainsKey(label))
      {
        m_RendererDisp.Add(label, false);
      }
      else
      {
        m_RendererDisp[label] = false;
      }
      showRendererLabel(false, label);
    }

    public void OnDemoShowWeaponRendererLabel( string label )
    {
      // The labels are built from Buki_L_ and Buki_R_ plus the given suffix. Each side stores and
      // shows its remembered side flag, not true, gated by m_BodyDisp. For example, after
      // OnDemoHideWeaponL only the right label appears.
      string left  = "Buki_L_" + label;
      string right = "Buki_R_" + label;

      bool flag_left  = m_WeaponDispLeft;
      if (!m_RendererDisp.ContainsKey(left))
      {
        m_RendererDisp.Add(left, flag_left);
      }
      else
      {
        m_RendererDisp[left] = flag_left;
      }

      bool flag_right = m_WeaponDispRight;
      if (!m_RendererDisp.ContainsKey(right))
      {
        m_RendererDisp.Add(right, flag_right);
      }
      else
      {
        m_RendererDisp[right] = flag_right;
      }

      showRendererLabel(flag_left  && this.m_BodyDisp, left);
      showRendererLabel(flag_right && this.m_BodyDisp, right);
    }
    
    public void OnDemoHideWeaponRendererLabel( string label )
    {
      OnDemoHideRendererLabel("Buki_L_" + label );
      OnDemoHideRendererLabel("Buki_R_" + label );
    }
    //----------------------------------------------------
    public void OnShowWeaponHiddenItemAll(bool flag)
    {
      // Sets each renderer and its stored flag directly, ignoring m_BodyDisp. Labels come through
      // FuncRendererProcess with the Buki_L_Hdn and Buki_R_Hdn filters, and a null renderer is
      // skipped.
      bool disp = flag;

      Settings.FuncRendererProcess ("Buki_L_Hdn",
        (r, l) => {
          if (r != null) {
            r.enabled = disp;
            m_RendererDisp [l] = disp;
          }
        }
      );
      Settings.FuncRendererProcess ("Buki_R_Hdn",
        (r, l) => {
          if (r != null) {
            r.enabled = disp;
            m_RendererDisp [l] = disp;
          }
        }
      );
    }

    public void OnDemoShowEtc(){
      // The etc gate is set before showEtc reads it, and flag_update also stores the flag for each
      // etc label.
      m_EtcDisp = true;
      showEtc(true, true);
    }
    public void OnDemoHideEtc(){
      m_EtcDisp = false;
      showEtc(false, true);
    }

    public virtual void OnDemoHideHiddenItemAll(){
      // Each matching label is stored as false and its renderer turned off through
      // OnDemoHideRendererLabel.
      Settings.FuncRendererLabelProcess (LABEL_HIDDEN_RENDERER,
        l => {
          OnDemoHideRendererLabel(l);
        }
      );
    }

    public virtual void OnDemoShowWeaponL(){
      // The side flag is remembered for OnDemoShowWeaponRendererLabel and also stored per weapon
      // label.
      m_WeaponDispLeft = true;
      showWeaponL(true, true);
    }
    public virtual void OnDemoHideWeaponL(){
      m_WeaponDispLeft = false;
      showWeaponL(false, true);
    }
    public virtual void OnDemoShowWeaponR(){
      m_WeaponDispRight = true;
      showWeaponR(true, true);
    }
    public virtual void OnDemoHideWeaponR(){
      m_WeaponDispRight = false;
      showWeaponR(false, true);
    }
    /// <summary>
    /// OnDemoShowBody and OnDemoShowBodyWithoutEffect do the same thing here. Showing can still be
    /// refused while alpha is 0 or below.
    /// </summary>
    public virtual void OnDemoShowBody(){
        showBody(true);
    }
    public virtual void OnDemoHideBody(){
      showBody(false);
    }
    public virtual void OnDemoShowBodyWithoutEffect(){
      showBody(true);
    }
    public virtual void OnDemoHideBodyWithoutEffect(){
      showBody(false);
    }
    /// <summary>
    /// アニメーターコントローラ変更
    /// </summary>
    public void changeAniCon( RuntimeAnimatorController anicon )
    {
      // A null controller is ignored. This uses the Animator on this component's GameObject, while
      // the default controller was taken from Object's Animator.
      if(anicon == null ) {
        return;
      }
      Animator anim = base.GetComponent<Animator>();
      if (anim != null)
      {
         anim.runtimeAnimatorController = anicon;
      }
    }

    /// <summary>
    /// アニメーターコントローラをデフォルトに戻す
    /// </summary>
    public void changeAniConDefault() 
    {
      // Does nothing until the Object setter has seen an Animator on the model.
      if(m_DefaultAniCon==null){
        return;
      }
      Animator anim = base.GetComponent<Animator>();
      if (anim != null)
      {
        anim.runtimeAnimatorController = m_DefaultAniCon;
      }
    }
  }
}
