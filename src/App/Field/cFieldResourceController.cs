using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.App.Common;

namespace Samurai.App.Field
{
	/// <summary>
	/// Builds what the field shows through the resource manager: the cell models of the grid, the
	/// kunoichi and enemy actors, the effects and the camera that follows the player. It keeps
	/// one object controller per cell from its construction on, so the grid rules hold before
	/// any model is loaded.
	/// </summary>
	public class cFieldResourceController
	{
		private const string ActorKunoichi			= "Field.cMbFieldActor";
		private const string ActorKunoichiMulti		= "Field.cMbFieldActorMultiplay";
		private const string ActorEnemy				= "Field.cMbFieldActorEnemy";
		private const string ActorEnemyMulti		= "Field.cMbFieldActorEnemyMultiplay";

		/// <summary>
		/// Indexed by eFieldEffect.
		/// </summary>
		private static readonly string[] EffectPath = new string[] {
			"Particle/Field/ChakraGet1",
			"Particle/Field/ChakraGet2",
			"Particle/Field/PowerSpot1",
			"Particle/Field/Treasure1",
			"Particle/Field/Money1",
			"Particle/Field/Warp1",
		};

		/// <summary>
		/// Camera offset behind and above the player, in the player's own frame.
		/// </summary>
		private static readonly Vector3 CameraOffset = new Vector3( 0.0f, 1.2f, -1.8f );

		private static cFieldResourceController g_Instance = null;

		private cFieldData					m_Data;
		private aSceneController			m_Scene;
		private aFieldController			m_FieldController;

		private cFieldObjectController[,]	m_FieldObjects;
		private List<aMbFieldActorEnemy>	m_Enemy			= new List<aMbFieldActorEnemy>();
		private cMbFieldActor[]				m_Kunoichi		= new cMbFieldActor[cFieldData.KunoichiMax];
		private bool[]						m_KunoichiLock	= new bool[cFieldData.KunoichiMax];

		private cAssetBundle[]				m_Effect		= new cAssetBundle[(int)eFieldEffect.Max];
		private List<cAssetBundle>			m_Asset			= new List<cAssetBundle>();
		private List<GameObject>			m_Background	= new List<GameObject>();

		private GameObject					m_CameraCenter;
		private GameObject					m_CameraObject;
		private Camera						m_Camera;

		public cFieldResourceController( cFieldData data, aSceneController scene, aFieldController fieldController )
		{
			m_Data = data;
			m_Scene = scene;
			m_FieldController = fieldController;

			m_FieldObjects = new cFieldObjectController[cFieldData.FieldSize, cFieldData.FieldSize];
			for( int y = 0; y < cFieldData.FieldSize; y++ ) {
				for( int x = 0; x < cFieldData.FieldSize; x++ ) {
					m_FieldObjects[x, y] = new cFieldObjectController( data, x, y );
				}
			}

			g_Instance = this;
		}

		public static cFieldResourceController Instance {
			get { return g_Instance; }
		}

		internal aFieldController FieldController {
			get { return m_FieldController; }
		}

		public cFieldObjectController[,] FieldObjects {
			get { return m_FieldObjects; }
		}

		public List<aMbFieldActorEnemy> Enemy {
			get { return m_Enemy; }
		}

		/// <summary>
		/// Slot 0 is the player's own kunoichi, the others are other players in a multiplayer
		/// quest.
		/// </summary>
		public cMbFieldActor[] Kunoichi {
			get { return m_Kunoichi; }
		}

		public bool[] KunoichiLock {
			get { return m_KunoichiLock; }
		}

		public Camera Camera {
			get { return m_Camera; }
		}

		public GameObject CameraObject {
			get { return m_CameraObject; }
		}

		public GameObject CameraCenter {
			get { return m_CameraCenter; }
		}

		private cResourceManager ResourceManager {
			get { return cGameManager.GetInstance().ResourceManager; }
		}

		/// <summary>
		/// A cell is floor when the player's walking rule admits its object, whatever its gate
		/// says.
		/// </summary>
		public bool checkFloor( int x, int y )
		{
			return m_FieldController.checkPlayerMove( x, y );
		}

		public IEnumerator createEffect()
		{
			ArrayList corList = new ArrayList();
			for( int i = 0; i < (int)eFieldEffect.Max; i++ ) {
				m_Effect[i] = ResourceManager.Load( EffectPath[i], false );
				cCoroutine.Pool( cCoroutine.IsLoading( m_Effect[i] ), corList );
			}
			while( cCoroutine.Run( corList, 50 ) ) {
				yield return null;
			}
		}

		/// <summary>
		/// Plays an effect at the object, or at the origin when there is none; an effect whose
		/// asset did not load plays nothing.
		/// </summary>
		public void runEffect( eFieldEffect effect, Vector3 offset, GameObject parent )
		{
			cAssetBundle ab = m_Effect[(int)effect];
			if( ab == null || ab.Object == null ) return;

			Vector3 position = ( parent != null ) ? parent.transform.position + offset : offset;
			ResourceManager.InstantiateParticle( ab.Object, position, Quaternion.identity );
		}

		/// <summary>
		/// Loads the background and the model of every cell, and gives each cell controller its
		/// floor and symbol: a plain floor object is the floor itself, any other object is a
		/// symbol standing on the floor of the second layer.
		/// </summary>
		public IEnumerator createField()
		{
			cResourceManager rm = ResourceManager;
			createCamera();

			ArrayList corList = new ArrayList();
			List<cAssetBundle> background = new List<cAssetBundle>();
			if( m_Data.Sky != eFieldType.None ) {
				background.Add( loadBackground( m_Data.Sky, "BG01" ) );
			}
			if( m_Data.Back != eFieldType.None ) {
				background.Add( loadBackground( m_Data.Back, ( m_Data.Difficulty == eQuestDifficulty.Normal ) ? "BG02" : "BG02_H" ) );
			}
			if( m_Data.Plane != eFieldType.None ) {
				background.Add( loadBackground( m_Data.Plane, "BG03" ) );
			}
			foreach( cAssetBundle ab in background ) {
				cCoroutine.Pool( cCoroutine.IsLoading( ab ), corList );
			}

			string basename = m_Data.GetBaseName( m_Data.Fore );
			Dictionary<eFieldModel, cAssetBundle> models = new Dictionary<eFieldModel, cAssetBundle>();
			for( int y = 0; y < cFieldData.FieldSize; y++ ) {
				for( int x = 0; x < cFieldData.FieldSize; x++ ) {
					loadModel( models, m_Data.getFloor( x, y ), basename, corList );
					loadModel( models, m_Data.getFloor2( x, y ), basename, corList );
				}
			}

			while( cCoroutine.Run( corList, 50 ) ) {
				yield return null;
			}

			foreach( cAssetBundle ab in background ) {
				if( ab.Object != null ) {
					m_Background.Add( rm.InstantiatePrefab( ab.Object, Vector3.zero, Quaternion.identity ) );
				}
			}

			for( int y = 0; y < cFieldData.FieldSize; y++ ) {
				for( int x = 0; x < cFieldData.FieldSize; x++ ) {
					eFieldObject obj = m_Data.getFloor( x, y );
					if( obj >= eFieldObject.Floor01 && obj <= eFieldObject.Floor16 ) {
						m_FieldObjects[x, y].setModel( createModel( models, obj, x, y, m_Data.getFloorModelAngle( x, y ) ), null );
					}
					else {
						GameObject floor = createModel( models, m_Data.getFloor2( x, y ), x, y, m_Data.getFloorModelAngle2( x, y ) );
						GameObject symbol = createModel( models, obj, x, y, m_Data.getFloorModelAngle( x, y ) );
						m_FieldObjects[x, y].setModel( floor, symbol );
					}
				}
			}
		}

		private cAssetBundle loadBackground( eFieldType type, string name )
		{
			string[] dirAndName = m_Data.GetBaseDirectoryAndName( type, name );
			cAssetBundle ab = ResourceManager.Load( dirAndName[0] + "/" + dirAndName[1], false );
			m_Asset.Add( ab );
			return ab;
		}

		private void loadModel( Dictionary<eFieldModel, cAssetBundle> models, eFieldObject obj, string basename, ArrayList corList )
		{
			eFieldModel mdl = cFieldObjectController.getFieldModel( obj );
			if( mdl == eFieldModel.Empty || models.ContainsKey( mdl ) ) return;

			string[] dirAndName = cFieldObjectController.getModelDirectoryAndName( mdl, basename );
			cAssetBundle ab = ResourceManager.Load( dirAndName[0] + "/" + dirAndName[1], false );
			models.Add( mdl, ab );
			m_Asset.Add( ab );
			cCoroutine.Pool( cCoroutine.IsLoading( ab ), corList );
		}

		private GameObject createModel( Dictionary<eFieldModel, cAssetBundle> models, eFieldObject obj, int x, int y, int angle )
		{
			cAssetBundle ab;
			if( !models.TryGetValue( cFieldObjectController.getFieldModel( obj ), out ab ) || ab.Object == null ) {
				return null;
			}
			Vector3 position = new Vector3( x, m_Data.getFloorHeight( x, y ), -y );
			return ResourceManager.InstantiatePrefab( ab.Object, position, Quaternion.Euler( 0.0f, angle, 0.0f ) );
		}

		private void createCamera()
		{
			if( m_CameraCenter != null ) return;

			m_CameraCenter = new GameObject( "FieldCameraCenter" );
			m_CameraObject = new GameObject( "FieldCamera" );
			m_CameraObject.transform.parent = m_CameraCenter.transform;
			m_CameraObject.transform.localPosition = CameraOffset;
			m_CameraObject.transform.LookAt( m_CameraCenter.transform );
			m_Camera = m_CameraObject.AddComponent<Camera>();
		}

		/// <summary>
		/// Creates the actor of every enemy still on the field, at its position in the field
		/// data. The boss (party 0) wears the first cached enemy model, the others the second.
		/// </summary>
		public IEnumerator createEnemy( bool multiplay )
		{
			cFieldAssetCache cache = cFieldAssetCache.exists() ? cFieldAssetCache.get() : null;
			cAssetBundle boss = null;
			cAssetBundle zako = null;
			cAssetBundle shadow = null;
			if( cache != null && cache.Cached ) {
				boss = cache.getAssetBundle( cFieldAssetCache.eCache.Enemy1 );
				zako = cache.getAssetBundle( cFieldAssetCache.eCache.Enemy2 );
				shadow = cache.getAssetBundle( cFieldAssetCache.eCache.Shadow );
				m_Asset.Add( boss );
				m_Asset.Add( zako );
				m_Asset.Add( shadow );
			}

			cFieldCharaInfo player = m_Data.getPlayerInfo();
			for( int i = 0; i < m_Data.EnemyCount; i++ ) {
				cFieldCharaInfo info = m_Data.getEnemyInfo( i );
				if( info == null ) continue;

				cAssetBundle ab = ( info.ID == 0 || zako == null ) ? boss : zako;
				aMbFieldActorEnemy enemy = (aMbFieldActorEnemy)createActor( ab, multiplay ? ActorEnemyMulti : ActorEnemy, "Enemy" + i );
				enemy.Controller = m_FieldController;
				enemy.Index = i;
				enemy.Boss = ( info.ID == 0 );
				enemy.Move = info.EnemyMove;
				enemy.X = enemy.PrevX = info.X;
				enemy.Y = enemy.PrevY = info.Y;
				enemy.Shadow = createShadow( shadow );
				enemy.setPosition( info.X, info.Y );
				enemy.setAngle( info.Dir );
				enemy.SetPower( player.Power, info.Power, info.Agility );
				m_Enemy.Add( enemy );
				yield return null;
			}
		}

		/// <summary>
		/// Creates the kunoichi of a slot. Slot 0 is the player, placed at the player's position
		/// in the field data; another player's slot is placed by its caller.
		/// </summary>
		public IEnumerator createKunoichi( eKunoichi id, int index )
		{
			cKunoichiData data = cGameManager.GetInstance().ParamManager.getKunoichiData( id );
			cFieldAssetCache cache = cFieldAssetCache.exists() ? cFieldAssetCache.get() : null;

			cAssetBundle ab;
			if( index == 0 && cache != null && cache.Cached ) {
				ab = cache.getAssetBundle( cFieldAssetCache.eCache.Kunoichi );
			}
			else {
				ab = ResourceManager.Load( data.ActorPathFromSkin( eKunoichiSkinUsed.InQuest ), false );
				while( ab.IsLoading ) {
					yield return null;
				}
			}
			m_Asset.Add( ab );

			cMbFieldActor kunoichi = (cMbFieldActor)createActor( ab, ( index == 0 ) ? ActorKunoichi : ActorKunoichiMulti, "Kunoichi", data.Scale );
			kunoichi.Controller = m_FieldController;
			if( index == 0 ) {
				cFieldCharaInfo info = m_Data.getPlayerInfo();
				kunoichi.X = kunoichi.PrevX = info.X;
				kunoichi.Y = kunoichi.PrevY = info.Y;
				kunoichi.Dir = info.Dir;
				kunoichi.transform.localPosition = new Vector3( info.X, m_Data.getHeightAroundCoord( info.X, info.Y ), -info.Y );
				kunoichi.transform.localRotation = Quaternion.Euler( 0.0f, -90.0f * (int)info.Dir, 0.0f );
			}
			m_Kunoichi[index] = kunoichi;
			m_KunoichiLock[index] = false;
		}

		/// <summary>
		/// An actor on its model when the bundle holds one, else on an empty object with an
		/// animator of its own, so the field runs the same without its art.
		/// </summary>
		private aMbActorController createActor( cAssetBundle ab, string className, string name, float scale = 1.0f )
		{
			if( ab != null && ab.Object != null ) {
				return ResourceManager.InstantiatePrefabActor( ab.Object, cResourceManager.eActorScene.Field, null, className, m_Scene, eLayer.Action3D, name, scale );
			}

			GameObject obj = new GameObject( name );
			obj.layer = (int)eLayer.Action3D;
			Animator anim = obj.AddComponent<Animator>();
			aMbActorController actor = obj.AddComponent( System.Type.GetType( "Samurai.App." + className ) ) as aMbActorController;
			actor.Object = obj;
			actor.ParentScene = m_Scene;
			actor.Anim = anim;
			return actor;
		}

		private GameObject createShadow( cAssetBundle shadow )
		{
			if( shadow == null || shadow.Object == null ) return null;
			return ResourceManager.InstantiatePrefab( shadow.Object, Vector3.zero, Quaternion.identity );
		}

		/// <summary>
		/// Lets go of the bundles the models were made from; the models stay.
		/// </summary>
		public void releaseAsset( bool multiplay )
		{
			foreach( cAssetBundle ab in m_Asset ) {
				if( ab != null ) {
					ab.Unload( false );
				}
			}
			m_Asset.Clear();
		}

		/// <summary>
		/// Puts the actors back where the field data has them, and drops the enemies it no
		/// longer holds.
		/// </summary>
		public void reset()
		{
			for( int i = m_Enemy.Count - 1; i >= 0; i-- ) {
				aMbFieldActorEnemy enemy = m_Enemy[i];
				cFieldCharaInfo info = m_Data.getEnemyInfo( enemy.Index );
				if( info == null ) {
					releaseEnemy( i );
					continue;
				}
				enemy.X = enemy.PrevX = info.X;
				enemy.Y = enemy.PrevY = info.Y;
				enemy.setPosition( info.X, info.Y );
				enemy.setAngle( info.Dir );
			}

			cMbFieldActor kunoichi = m_Kunoichi[0];
			if( kunoichi != null ) {
				cFieldCharaInfo player = m_Data.getPlayerInfo();
				kunoichi.X = kunoichi.PrevX = player.X;
				kunoichi.Y = kunoichi.PrevY = player.Y;
				kunoichi.Dir = player.Dir;
				kunoichi.transform.localPosition = new Vector3( player.X, m_Data.getHeightAroundCoord( player.X, player.Y ), -player.Y );
				kunoichi.transform.localRotation = Quaternion.Euler( 0.0f, -90.0f * (int)player.Dir, 0.0f );
			}
		}

		public void releaseEnemy( int index )
		{
			destroyEnemy( m_Enemy[index] );
			m_Enemy.RemoveAt( index );
		}

		public void releaseEnemyAll()
		{
			foreach( aMbFieldActorEnemy enemy in m_Enemy ) {
				destroyEnemy( enemy );
			}
			m_Enemy.Clear();
		}

		private void destroyEnemy( aMbFieldActorEnemy enemy )
		{
			if( enemy == null ) return;
			if( enemy.Shadow != null ) {
				Object.Destroy( enemy.Shadow );
			}
			Object.Destroy( enemy.gameObject );
		}

		public void releaseKunoichi( int index )
		{
			if( m_Kunoichi[index] != null ) {
				Object.Destroy( m_Kunoichi[index].gameObject );
				m_Kunoichi[index] = null;
			}
			m_KunoichiLock[index] = false;
		}

		/// <summary>
		/// Puts the camera behind the player, turned as the player faces.
		/// </summary>
		public void SetCameraLookAt()
		{
			cMbFieldActor kunoichi = m_Kunoichi[0];
			if( m_CameraCenter == null || kunoichi == null ) return;

			m_CameraCenter.transform.position = kunoichi.CenterObject.transform.position;
			m_CameraCenter.transform.rotation = kunoichi.transform.rotation;
		}

		public void destroy()
		{
			releaseEnemyAll();
			for( int i = 0; i < m_Kunoichi.Length; i++ ) {
				releaseKunoichi( i );
			}
			foreach( cFieldObjectController obj in m_FieldObjects ) {
				obj.destroy();
			}
			foreach( GameObject obj in m_Background ) {
				Object.Destroy( obj );
			}
			m_Background.Clear();
			if( m_CameraCenter != null ) {
				Object.Destroy( m_CameraCenter );
				m_CameraCenter = null;
				m_CameraObject = null;
				m_Camera = null;
			}
			releaseAsset( false );
			for( int i = 0; i < m_Effect.Length; i++ ) {
				if( m_Effect[i] != null ) {
					m_Effect[i].Unload( false );
					m_Effect[i] = null;
				}
			}
			if( g_Instance == this ) {
				g_Instance = null;
			}
		}
	}
}
