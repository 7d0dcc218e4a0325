/*
 * Drives the all-attack cut-in and its yes/no dialog for up to five samurai. Create stores the
 * samurai, allocates per-slot sprite lists, loads the first samurai's atlas, and instantiates the
 * prefab variant that matches the count. Awake sorts the prefab's indexed sprites into those lists
 * by name prefix and points the dialog sprites at the first samurai's atlas. playCutIn starts the
 * animation, and Update sets IsFinished after TIME_MAX seconds. openDialog shows the dialog,
 * starts loadAtlas for every slot, and stores the choice in DialogResult. The derived additive and
 * silhouette atlases are shared by GameObject name and can be built ahead of time by the static
 * Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;
using Samurai.App.Field;

namespace Samurai.App.Battle
{
	/// <summary>
	/// 一斉攻撃時のカットインコントローラ
	/// </summary>
	public class cPrefabControllerBattleUIAllAttackCutIn : aPrefabController
	{
		/// <summary>
		/// This is the number of seconds Update counts, starting after playCutIn, before IsFinished
		/// turns true.
		/// </summary>
		const float TIME_MAX		= 0.6999999f;
		/// <summary>
		/// This is the capacity of every per-slot array. Create indexes them up to array.Count, so
		/// the count must not exceed five.
		/// </summary>
		const int	FigureMax		= 5;
		/// <summary>
		/// Figure sprites are switched to this sprite name, and the atlas size is read from it.
		/// </summary>
		const string SPRITE_NAME	= "status";
		/// <summary>
		/// These are the tween group ids that openDialog plays to open and to close the dialog.
		/// </summary>
		const int TWEEN_GROUP_DIALOGOPEN	= 200;
		const int TWEEN_GROUP_DIALOGCLOSE	= 201;

		private float						m_timer;
		private cMbUIControlIndexer			m_Indexer;
		private cMbUIControlIndexer			m_IndexerDialog;
		private bool						m_Finished;
		private cMbUIControlButton			m_Button;
		private UISprite					m_DlgFigure;
		private UISprite					m_DlgShadow;
		private GameObject					m_DlgObjShadow;
		private bool						m_Started;
		private Animation					m_Animation;
		private GameObject					m_CutInRoot;
		private GameObject					m_DialogRoot;
		private cMbUIControlButton			m_ButtonYes;
		private cMbUIControlButton			m_ButtonNo;
		/// <summary>
		/// Create sets this from the list count. Awake matches name prefixes only for this many
		/// slots, so Create must run before Awake.
		/// </summary>
		private int							m_SamuraiMax = 5;
		private Samurai.App.Common.cSamurai[]		m_Samurai = new Samurai.App.Common.cSamurai[ FigureMax ];
		private cMbUIInOutAnimationTween	m_tween;
		/// <summary>
		/// Awake fills these per slot by name prefix: plain figure, silhouette, additive, additive
		/// silhouette, and three element-tinted backgrounds.
		/// </summary>
		private System.Collections.ArrayList [] m_Figure = new System.Collections.ArrayList[ FigureMax ];
		private System.Collections.ArrayList [] m_White  = new System.Collections.ArrayList[ FigureMax ];
		private System.Collections.ArrayList [] m_Add  = new System.Collections.ArrayList[ FigureMax ];
		private System.Collections.ArrayList [] m_AddWhite  = new System.Collections.ArrayList[ FigureMax ];

		private System.Collections.ArrayList [] m_GElement1  = new System.Collections.ArrayList[ FigureMax ];
		private System.Collections.ArrayList [] m_GElement2  = new System.Collections.ArrayList[ FigureMax ];
		private System.Collections.ArrayList [] m_GElement3  = new System.Collections.ArrayList[ FigureMax ];

		private cMbActorControllerCommonSamurai	m_actor;			///< アクター.
		/// <summary>
		/// These hold the derived atlas GameObjects per slot. loadAtlas fills them, and OnDestroy
		/// destroys them only outside high spec mode.
		/// </summary>
		private GameObject [] m_ObjWhite = new GameObject[ FigureMax ];
		private GameObject [] m_ObjAdd = new GameObject[ FigureMax ];
		private GameObject [] m_ObjAddWhite = new GameObject[ FigureMax ];

		private cMbBattleElementColor m_ElementColor;

		/// <summary>
		/// This holds true only after Yes was pressed in openDialog.
		/// </summary>
		private bool m_DialogResult = false;

		private bool m_play = false;

		public bool DialogResult{
			get{ return m_DialogResult;}
			set{m_DialogResult = value;}
		}

		/// <summary>
		/// True while loadAtlas runs. Together with m_alreadyLoadAtlas, it stops loadAtlas from
		/// doing its work twice.
		/// </summary>
		bool m_LoadingAtlas;
		public bool LoadingAtlas{
			get{ 
				return m_LoadingAtlas; 
			}	
		}

	   	public cPrefabControllerBattleUIAllAttackCutIn( aSceneController parentScene ) : base( parentScene ){
		}

		bool m_alreadyLoadAtlas = false;
		public System.Collections.IEnumerator Create( System.Collections.ArrayList array ,cMbActorControllerCommonSamurai actor){

			// The count also picks the prefab: three samurai load UI/Battle/issei3.
			m_SamuraiMax = array.Count;

			for( int i = 0 ; i < m_SamuraiMax ; i++ ){
				// Null entries are allowed. The slot still gets its sprite lists, but its
				// m_Samurai entry stays null and later loops skip it.
				Samurai.App.Common.cSamurai samurai = (Samurai.App.Common.cSamurai)array[i];
				if( samurai != null ){
					m_Samurai[i] = samurai;
					Debug.Log( eTTY.Battle , string.Format("Create:samurai[{0}]:" , i) + samurai.Data.Name );
				}
				m_Figure[i] = new System.Collections.ArrayList();
				m_White [i] = new System.Collections.ArrayList();
				m_Add [i] = new System.Collections.ArrayList();
				m_AddWhite [i] = new System.Collections.ArrayList();

				m_GElement1[i] = new System.Collections.ArrayList();
				m_GElement2[i] = new System.Collections.ArrayList();
				m_GElement3[i] = new System.Collections.ArrayList();
			}
	
			// Only slot 0's atlas is loaded here. Awake reads it for the dialog, so slot 0 must
			// hold a samurai.
			yield return m_Samurai[ 0 ].loadAtlas();

			// プレハブの生成.
			cResourceManager rm = ParentScene.ResourceManager;
			cAssetBundle ab = rm.Load( string.Format( "UI/Battle/issei{0}", m_SamuraiMax ), false );
			while( ab.IsLoading ){
				yield return null;
			}
			// The prefab is instantiated for this controller. The actor stored next is used later
			// by openDialog for voices.
			rm.InstantiatePrefabUI( ab.Object , this , eLayer.UI , string.Empty );
			ab.Unload(false);

			this.m_actor = actor;
		}

		/// <summary>
		/// アトラスを読み込む.
		/// </summary>
		/// <returns>The atlas.</returns>
		public System.Collections.IEnumerator loadAtlas(){
			
			// Returns at once while another run is in progress or after a run has completed.
			if( m_LoadingAtlas ){
				yield break;
			}
			if( m_alreadyLoadAtlas ){
				yield break;
			}
			m_LoadingAtlas = true;

			// Slots are processed in order, and each waits for its own atlas load before its
			// sprites are switched.
			for( int u = 0 ; u < m_SamuraiMax ; u++ ){
				var samurai = m_Samurai[u];
				if( samurai != null)
				{
					yield return samurai.loadAtlas();

					// Every sprite in a slot is sized to the status sprite's size in that
					// samurai's atlas.
					Vector2 size = m_Samurai[u].getAtlasSize( SPRITE_NAME );

					UIAtlas atlas = m_Samurai[u].getAtlas();
					if( m_Figure[u] != null ){
						foreach(UISprite sprite in m_Figure[u]){
							this.changeAtlas( sprite , atlas , size );
						}
					}

					if( m_Add[u] != null ){

						// The additive copy is found by name or created, so slots that share an
						// atlas share one copy.
						m_ObjAdd[u] = getOrCreateAtlasAdd( atlas );
						foreach(UISprite sprite in m_Add[u]){
							this.changeAtlas( sprite , m_ObjAdd[u].GetComponent<UIAtlas>() , size );
						}
					}
					if( m_White[u] != null ){
						m_ObjWhite[u] = getOrCreateAtlasSilhouette( atlas );
						foreach(UISprite sprite in m_White[u]){
							this.changeAtlas( sprite , m_ObjWhite[u].GetComponent<UIAtlas>() , size );
						}
					}
					if( m_AddWhite[u] != null ){
						m_ObjAddWhite[u] = getOrCreateAtlasAddSilhouette( atlas );
						foreach(UISprite sprite in m_AddWhite[u]){
							this.changeAtlas( sprite , m_ObjAddWhite[u].GetComponent<UIAtlas>() , size );
						}
					}

					// Element tints use layers 0, 1 and 2 of the element color component when it
					// exists; otherwise all three groups get the same background color.
					if( m_GElement1[u] != null ){
						foreach(UISprite sprite in m_GElement1[u]){
							if (m_ElementColor != null) {
								sprite.color = m_ElementColor.GetColor (m_Samurai [u].Element, 0);
							} else {
								sprite.color = cBattleUIUtility.GetElementColorBackground( m_Samurai[u].Element );
							}
						}
					}
					if( m_GElement2[u] != null ){
						foreach(UISprite sprite in m_GElement2[u]){
							if (m_ElementColor != null) {
								sprite.color = m_ElementColor.GetColor (m_Samurai [u].Element, 1);
							} else {
								sprite.color = cBattleUIUtility.GetElementColorBackground( m_Samurai[u].Element );
							}
						}
					}
					if( m_GElement3[u] != null ){
						foreach(UISprite sprite in m_GElement3[u]){
							if (m_ElementColor != null) {
								sprite.color = m_ElementColor.GetColor (m_Samurai [u].Element, 2);
							} else {
								sprite.color = cBattleUIUtility.GetElementColorBackground( m_Samurai[u].Element );
							}
						}
					}
				}
			}
			m_LoadingAtlas = false;
			// Both flags change only after every slot is done, so a later call returns without
			// reloading.
			m_alreadyLoadAtlas = true;
		}

		/// <summary>
		/// Clears the atlas reference on each sprite in the list so the sprites no longer point at
		/// the atlases being released.
		/// </summary>
		void resetAtlasInArrayList(System.Collections.ArrayList list)
		{
			if (list == null) {
				return;
			}
			foreach (UISprite uiSprite in list) {
				if (uiSprite != null) {
					uiSprite.atlas = null;
				}
			}
		}

		public override void OnDestroy() {
			// A second call returns at once, because m_Samurai is set to null at the end.
			if (m_Samurai == null) {
				return;
			}

			// DIALOG Atlas.
			if (m_DlgFigure != null){
				m_DlgFigure.atlas = null;
			}
			if (m_DlgShadow != null){
				m_DlgShadow.atlas = null;
			}

			// CUTIN Atlas.
			// Assume that all samurais use the same atlas, then release it instantly.
			m_Samurai[ 0 ].releaseAtlas();

			// Outside high spec mode, the derived atlas objects and the dialog shadow are
			// destroyed and unused assets are unloaded. In high spec mode they are left in place.
			var _useTextureFor3DTouch = !GameManager.HighSpecMode;

			for( int i = 0 ; i < m_SamuraiMax ; i++ ){
				if( m_Samurai[i] != null ){

					// garbage collection.
					resetAtlasInArrayList( m_Figure[i] );
					resetAtlasInArrayList(m_Add [i]);
					resetAtlasInArrayList(m_White[i]);
					resetAtlasInArrayList(m_AddWhite [i]);
					m_Samurai[i].releaseAtlas();
					m_Samurai[i] = null;

				}
				if( _useTextureFor3DTouch ){
					if( m_ObjWhite[i] != null ){
						Destroy( m_ObjWhite[i] );
					}
					if( m_ObjAdd[i] != null ){
						Destroy( m_ObjAdd[i] );
					}
					if( m_ObjAddWhite[i] != null ){
						Destroy( m_ObjAddWhite[i] );
					}
				}
			}
			if( _useTextureFor3DTouch ){
				if( m_DlgObjShadow != null ){
					Destroy( m_DlgObjShadow );
				}
				cGameManager.UnloadUnusedAssets();
			}
			m_Samurai = null;
		}

		public override void Show( float delay = 0f ){
			base.Show(delay);
		}

		public override void Hide( float delay = 0f ){
			base.Hide(delay);
		}

		/// <summary>
		/// Sets the atlas, the status sprite name and an explicit pixel size. With Free aspect,
		/// width and height are used as given after truncation; for example, 255.7 becomes 255.
		/// </summary>
		void changeAtlas( UISprite tgt , UIAtlas atlas , Vector2 size){
			if( tgt == null ){
				return;
			}
			tgt.atlas = atlas;
			tgt.spriteName = SPRITE_NAME;
			tgt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			tgt.width = (int)size.x;
			tgt.height = (int)size.y;
		}

		/// <summary>
		/// シルエット用アトラスの取得と生成
		/// </summary>
		public static GameObject getOrCreateAtlasSilhouette( UIAtlas atlas ){
			GameObject ret = null;
			UIAtlas atlasWhite = null;
			if( atlas != null ){
				// The suffix lets GameObject.Find return an existing copy, so repeated calls for
				// the same atlas reuse one object instead of making a new one.
				string name = atlas.name + "_white";
				ret = GameObject.Find( name );
				if( ret == null ){
					ret = UnityEngine.Object.Instantiate( atlas.gameObject ) as GameObject;
					ret.name = name;
					atlasWhite = ret.GetComponent<UIAtlas>();
					// A new Material leaves the source unchanged, and the source's _AlphaTex
					// texture becomes the main texture of the copy.
					atlasWhite.spriteMaterial = new Material( atlas.spriteMaterial );
					atlasWhite.spriteMaterial.mainTexture = atlas.spriteMaterial.GetTexture( "_AlphaTex" );
				}
			}
			return ret;
		}

		/// <summary>
		/// フチ用アトラスの取得と生成
		/// </summary>
		public static GameObject getOrCreateAtlasAdd( UIAtlas atlas ){
			GameObject ret = null;
			UIAtlas atlasWhite = null;
			if( atlas != null ){
				string name = atlas.name + "_add";
				ret = GameObject.Find( name );
				if( ret == null ){
					// The additive copy keeps the source textures and changes only the shader on a
					// new material.
					Shader s = Shader.Find( "Samurai/Unlit/Additive Colored and Alpha" );
					ret = UnityEngine.Object.Instantiate( atlas.gameObject ) as GameObject;
					ret.name = name;
					atlasWhite = ret.GetComponent<UIAtlas>();
					atlasWhite.spriteMaterial = new Material( atlas.spriteMaterial );
					atlasWhite.spriteMaterial.shader = s;
				}
			}
			return ret;
		}

		/// <summary>
		/// シルエットフチ用アトラスの取得と生成
		/// </summary>
		public static GameObject getOrCreateAtlasAddSilhouette( UIAtlas atlas ){
			GameObject ret = null;
			UIAtlas atlasWhite = null;
			if( atlas != null ){
				string name = atlas.name + "_add_white";
				ret = GameObject.Find( name );
				if( ret == null ){
					// This combines the two variants above: a new material with the Transparent
					// Colored and Alpha Add shader and _AlphaTex as its main texture.
					Shader s = Shader.Find( "Samurai/Unlit/Transparent Colored and Alpha Add" );
					ret = UnityEngine.Object.Instantiate( atlas.gameObject ) as GameObject;
					ret.name = name;
					atlasWhite = ret.GetComponent<UIAtlas>();
					atlasWhite.spriteMaterial = new Material( atlas.spriteMaterial );
					atlasWhite.spriteMaterial.shader = s;
					atlasWhite.spriteMaterial.mainTexture = atlas.spriteMaterial.GetTexture( "_AlphaTex" );
				}
			}
			return ret;
		}

		public override void Awake(){
			m_Animation = this.Object.GetComponent<Animation>();
			this.m_Indexer = this.Object.GetComponent<cMbUIControlIndexer>();

			// 各種
			foreach( cMbUIControlIndexer.cIndex index in this.m_Indexer.index ) {
				var sprite = index.gameObject.GetComponent<UISprite>();
				if( sprite == null ){
					continue;
				}

				// Prefixes are tested most specific first. Chara1AddWhite also starts with
				// Chara1Add and Chara1, so reordering these tests would misfile sprites. A match
				// ends the slot loop; no match moves on to the next slot.
				for( int i = 0 ; i < m_SamuraiMax ; i++ ){
					string prefixAW = string.Format( "Chara{0}AddWhite" , 1+i );
					string prefixW  = string.Format( "Chara{0}White" , 1+i );
					string prefixA  = string.Format( "Chara{0}Add" , 1+i );
					string prefixF  = string.Format( "Chara{0}" , 1+i );

					string prefixGE1  = string.Format( "General{0}Element1" , 1+i ); //後方エフェクトを属性に合わせて変化させる
					string prefixGE2  = string.Format( "General{0}Element2" , 1+i );
					string prefixGE3  = string.Format( "General{0}Element3" , 1+i );

					if( index.name.StartsWith( prefixAW ) ){
						m_AddWhite[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixW ) ){
						m_White[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixA ) ){
						m_Add[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixF ) ){
						m_Figure[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixGE1 ) ){
						m_GElement1[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixGE2 ) ){
						m_GElement2[i].Add( sprite );
					}
					else if( index.name.StartsWith( prefixGE3 ) ){
						m_GElement3[i].Add( sprite );
					}
					else{
						continue;
					}
					break;
				}
			}

			this.m_CutInRoot = this.m_Indexer.getGameObject( "CutIn" );
			this.m_DialogRoot = this.m_Indexer.getGameObject( "Dialog" );
			m_tween = this.Object.GetComponent<cMbUIInOutAnimationTween>();

			this.m_IndexerDialog = this.m_Indexer.getComponent<cMbUIControlIndexer>( "Dialog" );
			this.m_DlgFigure = this.m_IndexerDialog.getComponent<UISprite>( "chara" );
			this.m_DlgShadow = this.m_IndexerDialog.getComponent<UISprite>( "chara_shadow" );

			// cutIn.
			Vector2 size = m_Samurai[0].getAtlasSize( SPRITE_NAME );

			// dialog
			{
				// The dialog shows slot 0's figure and its silhouette, both sized by slot 0's
				// status sprite.
				UIAtlas atlas = m_Samurai[0].getAtlas();
				if( this.m_DlgFigure != null ){
					changeAtlas( this.m_DlgFigure , atlas , size );
				}
				if( this.m_DlgShadow != null ){
					// The dialog shadow uses the shared silhouette copy, found by name or created.
					this.m_DlgObjShadow = getOrCreateAtlasSilhouette( atlas );
					changeAtlas( this.m_DlgShadow , this.m_DlgObjShadow.GetComponent<UIAtlas>() , size );
				}
			}

			this.m_ButtonYes	= this.m_IndexerDialog.getComponent<cMbUIControlButton>( "BtnYes" );
			this.m_ButtonNo		= this.m_IndexerDialog.getComponent<cMbUIControlButton>( "BtnNo" );
			this.m_ElementColor	= this.m_CutInRoot.GetComponent<cMbBattleElementColor>();

			// Both roots start hidden. playCutIn and openDialog each turn one on and the other
			// off.
			CSTransform.SetSafeActive( m_CutInRoot , false );
			CSTransform.SetSafeActive( m_DialogRoot , false );

			this.ShowInit();
		}
		public override void Start(){
			this.InitializeEnd();
		}

		public override void Update(){
			if(!this.IsInitialize ){
				return;
			}

			if( !m_Started ){
				return;
			}

			// アニメーション再生待ち
			if( this.IsShow && !m_play ){
				// The first frame after IsShow becomes true only sets m_play; the timer starts on
				// the next frame.
				m_play = true;
				return;
			}

			if(!this.m_Finished){
				this.m_timer += Time.deltaTime;
				// At 60 fps each frame adds about 0.0167 s, so IsFinished turns true after about
				// 42 counted frames.
				if( this.m_timer >= TIME_MAX ){
					this.m_Finished = true;
				}
				else{
					return;
				}
			}
		}

		public bool IsFinished{
			get{
				return m_Finished;
			}
		}

		public void playCutIn()
		{
			this.Show();
			CSTransform.SetSafeActive( m_CutInRoot , true );
			CSTransform.SetSafeActive( m_DialogRoot , false );
			m_Animation.Play();
			m_Finished = false;
			// m_Started lets Update begin counting toward IsFinished.
			m_Started = true;

			this.ParentScene.SoundManager.PlaySE( "se155" , false , string.Empty , string.Empty );
		}

		public System.Collections.IEnumerator openDialog()
		{
			CSTransform.SetSafeActive( m_CutInRoot , false );
			CSTransform.SetSafeActive( m_DialogRoot , true );
			// The open tween is played while the dialog root is visible; Show waits one frame so
			// the state set by the cut-in settles first.
			m_tween.Play( TWEEN_GROUP_DIALOGOPEN , null , false ,true);

			// Cutin で初期化したので、フレームを一個おく
			yield return null;
			this.Show();

			this.ParentScene.SoundManager.PlaySE( "se504" , false , string.Empty , string.Empty );
			m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_DIALOG);

			// ここで Atlas ロード開始.
			cGameManager.StartCoroutine( this.loadAtlas() );

			// Yes No 待ち

			bool ret = false;
			// loadAtlas runs alongside this wait, started just above. Both buttons are polled each
			// frame with Yes first, so if both read as pressed in the same frame the result is
			// true.
			while( true ){
				if( this.m_ButtonYes.Pressed ){
					ret = true;

					// サムライがしゃべる
					m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_GO);

					break;
				}
				if( this.m_ButtonNo.Pressed ){
					ret = false;

					// サムライがしゃべる
					m_actor.OnPlayVoice(Constants.SAMURAI_VOICE_ALLATTACK_CANCEL);

					break;
				}
				yield return null;
			}

			// DialogResult is written only after a button press, and the close tween starts
			// immediately after.
			m_DialogResult = ret;
			m_tween.Play( TWEEN_GROUP_DIALOGCLOSE , null , false ,true);
		}

		public Samurai.App.Common.cSamurai[] getPreloadSamurai(){
			// Returns a new array of length m_SamuraiMax holding the same samurai references;
			// slots cleared by OnDestroy come back null.
			Samurai.App.Common.cSamurai[] ret = new Samurai.App.Common.cSamurai[m_SamuraiMax];
			for( int i = 0 ; i < m_SamuraiMax ; i++ ){
				ret[i] = m_Samurai[i];
			}
			return ret;
		}

		public static System.Collections.IEnumerator Initialize(){

			// フィールドアセットのキャッシュ終了待ち
			if( cGameManager.GetInstance().ParamManager.FieldData != null ){
				// When field data exists, waits until the field asset cache has finished loading
				// before building any atlases.
				cFieldAssetCache fieldAssetCache = cFieldAssetCache.get();
				while( !fieldAssetCache.loadProcessEnd ){
					yield return null;
				}
			}

			cGameParamManager paramManager = cGameManager.GetInstance().ParamManager;
			// Deck slots 0 to 6 are scanned, and each present samurai gets its additive,
			// silhouette and additive silhouette copies built now, so later getOrCreate calls only
			// find them.
			for( int i=0;i<7 ;i++){
				Samurai.App.Common.cSamurai samurai = paramManager.Player.Deck.getSamurai(i);
				if( samurai != null ){
					UIAtlas atlas = samurai.getAtlas();
					getOrCreateAtlasAdd( atlas );
					getOrCreateAtlasSilhouette( atlas );
					getOrCreateAtlasAddSilhouette( atlas );
				}
			}
		}

	}
}
