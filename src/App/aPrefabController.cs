/*
 * Wraps one UI GameObject together with its in/out animations and a tree of dependent controllers.
 * The constructor registers each instance with its scene and with a global list. ShowInit collects
 * the enabled animations and builds linked controllers by reflection from cMbUILinker components.
 * Show and Hide then cascade through the animations, the linked controllers and the explicit
 * children. IsInitialize gathers readiness from that whole tree and latches once it is reached,
 * and Destroy tears the tree down recursively.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai;
using Samurai.Sound;
using System;
using Samurai.UI;
using Samurai.App.Generic;

namespace Samurai.App
{
	public abstract class aPrefabController
	{
		/// <summary>
		/// Pairs a controller with a name: for linked controllers it is the GameObject that held
		/// the cMbUILinker, for children it is the child object's name when added;
		/// GetLinkerUIPrefabController matches on it.
		/// </summary>
		private class cLinkerPrefab
		{
			public aPrefabController	controller;
			public string				name;
			public cLinkerPrefab( aPrefabController _controller, string _name )
			{
				this.controller = _controller;
				this.name = _name;
			}
		}
		
		private aSceneController		m_parentScene;
		private GameObject				m_object;
		private bool					m_initializeEnded;	// 終わった判定一度 True になったらもう変更しません
		private bool					m_initialize;		// 子孫を含めて初期化されたかどうか
		private bool					m_awakeend;			// Awake 関数内から SetAwakeEnd 関数で完了していないと処理しない
		/// <summary>
		/// Filled only by ShowInit, with enabled aMbUIInOutAnimation components; when it stays
		/// empty, Show and Hide move the object on local Z instead of animating.
		/// </summary>
		private ArrayList				m_inOutAnimeList;
		/// <summary>
		/// m_linkerList holds controllers created by ShowInit; m_childList holds those added
		/// through AddChildPrefabController.
		/// </summary>
		private List<cLinkerPrefab>		m_linkerList;
		private List<cLinkerPrefab>		m_childList;
		/// <summary>
		/// Local Z saved before ShowInit parks an unanimated object at -10000, restored by Show.
		/// </summary>
		private float					m_backupPosZ;
		
		private delegate void dRecursiveGameObjectExec( GameObject obj );
		
		protected bool	m_Hide;
		
		protected bool	m_destroyReserved;
		protected bool	m_destroyReservedWithGameObject;
		
		/// <summary>
		/// parentScene must be non-null, and its list must already exist, since registering there
		/// also assigns a priority; m_object stays null until SetObject, so object-based queries
		/// return null or false until then.
		/// </summary>
		public aPrefabController( aSceneController parentScene )
		{
			this.m_initializeEnded = false;
			this.m_initialize = false;
			this.m_parentScene = parentScene;
			this.m_object = null;
			this.m_inOutAnimeList = new ArrayList();
			this.m_linkerList = new List<cLinkerPrefab>();
			this.m_childList = new List<cLinkerPrefab>();
			parentScene.AddPrefabController( this );
			g_prefabList.Add(this);
		}
		
		public abstract void Awake();
		public abstract void Start();
		public abstract void Update();
		
		// Prefab Counter
		static ArrayList g_prefabList = new ArrayList();
		/// <summary>
		/// Counts controllers constructed and not yet removed by Destroy or cleared by
		/// DeleteInstance.
		/// </summary>
		public static int PrefabCounter
		{
			get{ return g_prefabList.Count; }
		}
		public static ArrayList PrefabList
		{
			get{ return g_prefabList; }
		}
		public static void DeleteInstance()
		{
			g_prefabList.Clear();
		}
		
		protected bool	m_childHideOff = false;
		
		protected bool	m_childShowOff = false;
		
		int      m_UserParam = 0;

        int m_Priority;
		
		/// <summary>
		/// Setting this re-sorts the scene's list, so lower values run earlier in the scene's
		/// Update.
		/// </summary>
		public int Priority
		{
			get { return m_Priority; }
			set { m_Priority = value; ParentScene.SortPrefabController(); }
		}
		
		/// <summary>
		/// Set by InitializeEnd; the scene calls Start each frame until this is true, then calls
		/// Update.
		/// </summary>
		public bool IsInitizlizeStartEnd
		{
			get{ return this.m_initialize; }
		}
		
		public bool IsInitializeEnded
		{
			get{ return this.m_initializeEnded; }
		}

		/// <summary>
		/// Ready requires every child and linked controller to be ready (checked recursively), the
		/// object to be set, InitializeEnd to have been called and every animation initialized; the
		/// first time all hold, the result latches and the object is deactivated.
		/// </summary>
		public bool IsInitialize
		{
			get
			{
				// 終わった判定なら一度 True になったら以降はこの処理に近づかない
				if( this.m_initializeEnded )
				{
					return true;
				}
				
				bool	alltrue = true;
				// A failing animation only clears alltrue, so the child, linker and object checks
				// below may still return false first.
				foreach( aMbUIInOutAnimation anim in this.m_inOutAnimeList )
				{
					if( !anim.IsInitialize )
					{
						alltrue = false;
						break;
					}
				}
				foreach( cLinkerPrefab lnk in m_childList )
				{
					if( !lnk.controller.IsInitialize ){
						return false;
					}
				}
				foreach( cLinkerPrefab lnk in m_linkerList )
				{
					if( !lnk.controller.IsInitialize ){
						return false;
					}
				}
				if( m_object == null )
				{
					return false;
				}

				if( m_initialize )
				{
					// The only place the latch is set; the object is switched off here and stays
					// off until Show activates it.
					if( alltrue && !m_initializeEnded )
					{
						m_initializeEnded = true;
						if(m_object != null)
						{
							CSTransform.SetSafeActive(m_object, false);
						}
						return true;
					}
				}
				return ( m_initialize ) ? alltrue : false;
			}
		}
		
		public aSceneController ParentScene
		{
			get{ return this.m_parentScene; }
		}
		public cGameManager GameManager
		{
			get{ return ParentScene.GameManager; }
		}
		public cResourceManager ResourceManager
		{
			get{ return ParentScene.GameManager.ResourceManager; }
		}
		public cSceneManager SceneManager
		{
			get{ return ParentScene.GameManager.SceneManager; }
		}
		public cGameParamManager ParamManager
		{
			get{ return ParentScene.GameManager.ParamManager; }
		}
		public cSoundManager SoundManager
		{
			get{ return ParentScene.GameManager.SoundManager; }
		}
		public cSceneControllerGenericMain GenericUI
		{
			get{ return ParentScene.GameManager.GenericUI; }
		}
		public GameObject Object
		{
			get{ return this.m_object; }
		}
		/// <summary>
		/// True while any enabled animation plays; as a side effect, once hidden and nothing plays,
		/// it deactivates the still-active object, completing a Hide after the out-animations end.
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				bool isplaying = false;
				foreach( aMbUIInOutAnimation anim in this.m_inOutAnimeList )
				{
					if( anim.IsPlaying && anim.enabled ){
						isplaying = true;
						break;
					}
				}
				if(m_Hide &&
				   !isplaying &&
				   this.m_object != null &&
				   this.m_object.activeSelf ){
					CSTransform.SetSafeActive(m_object, false);
				}
				return isplaying;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether this instance is show.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is show; otherwise, <c>false</c>.
		/// </value>
		public virtual bool IsShow
		{
			get
			{ return this.m_object == null ? false : this.m_object.activeSelf; }
		}

		public bool IsHide
		{
			get { return m_Hide; }
		}
		
		~aPrefabController()
		{
		}
		
		/// <summary>
		/// Call from Start; until then the scene keeps calling Start every frame instead of Update.
		/// </summary>
		public void InitializeEnd()
		{
			this.m_initialize = true;
		}
		
		public GameObject SearchObjectFromName( string name )
		{
			return cUtility.SearchObjectFromNameFromPath( name, this.m_object, true );
		}
		
		/// <summary>
		/// Returns null when no object matches the name.
		/// </summary>
		public T SearchUIController<T>( string name ) where T:aMbUIControl
		{
			GameObject obj = this.SearchObjectFromName( name );
			if( obj == null )
			{
				return null;
			}
			return CSTransform.GetSafeComponent<T>(obj);
		}

		public T SearchComponent<T>( string name ) where T:MonoBehaviour
		{
			GameObject obj = this.SearchObjectFromName( name );
			if( obj == null )
			{
				return null;
			}
			return CSTransform.GetSafeComponent<T>(obj);
		}
		
		/// <summary>
		/// 指定した名前のオブジェクトのUILabelを検索しテキストを設定する
		/// </summary>
		/// <returns><c>true</c>, if UI label and set text was searched, <c>false</c> otherwise.</returns>
		/// <param name="name">Name.</param>
		/// <param name="text">Text.</param>
		public bool SearchUILabelAndSetText(string name, string text)
		{
			GameObject	obj = SearchObjectFromName(name);
			if(obj != null)
			{
				UILabel	lbl = obj.GetComponent<UILabel>();
				if(lbl != null)
				{
					lbl.text = text;
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Resolves the text through Text.Get by ID before setting it.
		/// </summary>
		public bool SearchUILabelAndSetTextID(string name, string str_tID)
		{
			return SearchUILabelAndSetText(name, Text.Get(str_tID));
		}

		public void AddChildPrefabController( aPrefabController child )
		{
			// Removing first keeps at most one entry per child; the child's object must already be
			// set because its name is read.
			RemoveChildPrefabController( child );
			m_childList.Add(new cLinkerPrefab( child, child.Object.name ));
		}
		
		public void RemoveChildPrefabController( aPrefabController child )
		{
			cLinkerPrefab	find = m_childList.Find(item => item.controller == child);
			if( find != null )
			{
				m_childList.Remove( find );
			}
		}
		
		/// <summary>
		/// Called by the scene's AddPrefabController, which calls back here for each registered
		/// controller, so the whole subtree gets registered.
		/// </summary>
		public void AddChildPrefabControllerRegistScene()
		{
			foreach( cLinkerPrefab lnk in m_linkerList ){
				ParentScene.AddPrefabController( lnk.controller );
			}
			foreach( cLinkerPrefab lnk in m_childList ){
				ParentScene.AddPrefabController( lnk.controller );
			}
		}
		
		public void RemoveChildPrefabControllerRegistScene()
		{
			foreach( cLinkerPrefab lnk in m_linkerList ){
				ParentScene.DeletePrefabController( lnk.controller );
			}
			foreach( cLinkerPrefab lnk in m_childList ){
				ParentScene.DeletePrefabController( lnk.controller );
			}
		}
		
		/// <summary>
		/// Must follow SetObject; it leaves the controller hidden, so a later SafeShow will show
		/// it.
		/// </summary>
		public void ShowInit()
		{	
			cUtility.InOutAnimationRecursiveProcessFromParent( m_object, anim =>
			{
				if( anim.enabled )
				{
					m_inOutAnimeList.Add( anim );
					anim.Initialize();	// IsShowInitialize()ではIsInitializeが通らない問題があったので直接初期化
				}
			});
			// Without animations, visibility falls back to parking the object far back on Z.
			if( m_inOutAnimeList.Count == 0 && m_object != null )
			{
				m_backupPosZ = m_object.transform.localPosition.z;
				CSTransform.SetLocalZ( m_object.transform, -10000.0f );
			}
			
			cUtility.GameObjectRecursiveProcessFromParent( m_object, o =>
			{
				cMbUILinker	uilink = o.GetComponent<cMbUILinker>();
				if( uilink != null )
				{
					string part = this.ParentScene.GameManager.Mb.Part;
					// The type name is built from the part and the linked object's name, e.g. part
					// "Foo" and object "Bar" give "Samurai.App.Foo.cPrefabControllerFooBar"; that
					// type needs a constructor taking the scene, which registers the new
					// controller there.
					Type	type = Type.GetType( "Samurai.App."+part+".cPrefabController" + part + uilink.m_LinkerUIObject.name );
					aPrefabController	ptc = (aPrefabController)Activator.CreateInstance( type, new object[]{ ParentScene } );
					m_linkerList.Add( new cLinkerPrefab( ptc, o.name ) );
					// Each child transform is passed to SetObject in turn, so the last one becomes
					// the controller's object.
					foreach( Transform transform in o.transform )
					{
						ptc.SetObject( transform.gameObject );
					}
					
					// Awake and SetAwakeEnd run immediately, so the scene's awake wait is not held
					// up, and clearing m_LinkerUIObject leaves the component's linked object null
					// afterwards.
					ptc.Awake();
					ptc.SetAwakeEnd();
					uilink.m_LinkerUIObject = null;
				}
			});
			
			m_Hide = true;
		}
		
		/// <summary>
		/// SafeShow and SafeHide act only when the hidden state differs from the request.
		/// </summary>
		public void SafeShow( float delay = 0.0f )
		{
			if( IsHide )
			{
				Show( delay );
			}
		}
		
		public void SafeHide( float delay = 0.0f )
		{
			if( !IsHide )
			{
				Hide( delay );
			}
		}
		
		/// <summary>
		/// Has no already-shown guard; linked controllers always follow, children only when
		/// m_childShowOff is false.
		/// </summary>
		public virtual void Show( float delay = 0.0f )
		{
			this.m_Hide = false;
			foreach( aMbUIInOutAnimation anim in m_inOutAnimeList )
			{
				if( !anim )
				{	// null
				}
				else
				{
					anim.Show( delay );
				}	
			}
			if( this.m_object != null )
			{
				if( m_inOutAnimeList.Count == 0 )
				{
					CSTransform.SetLocalZ( m_object.transform, m_backupPosZ );
				}	
				CSTransform.SetSafeActive( m_object, true );
			}
			foreach( cLinkerPrefab lnk in m_linkerList )
			{
				lnk.controller.Show(delay);
			}
			
			if( !m_childShowOff )
			{
				foreach( cLinkerPrefab lnk in m_childList )
				{
					lnk.controller.Show(delay);
				}
			}
		}
		
		/// <summary>
		/// Does not deactivate the object itself, so out-animations can play; IsPlaying or
		/// IsInitialize switches it off later.
		/// </summary>
		public virtual void Hide( float delay = 0.0f )
		{
			if( m_Hide )
			{
				return;
			}
			
			m_Hide = true;
			
			foreach( aMbUIInOutAnimation anim in m_inOutAnimeList )
			{
				if( !anim )
				{	// null
				}
				else
				{
					anim.Hide(delay);
				}
			}
			if( this.m_object != null )
			{
				if( m_inOutAnimeList.Count == 0 )
				{
					CSTransform.SetLocalZ( m_object.transform, -10000.0f );
				}	
			}
			foreach( cLinkerPrefab lnk in m_linkerList )
			{
				lnk.controller.Hide(delay);
			}
			
			if( !m_childHideOff )
			{
				foreach( cLinkerPrefab lnk in m_childList )
				{
					lnk.controller.Hide(delay);
				}
			}
		}
		
		public bool SetAnchorRoot( eLayer layer )
		{
			return cUtility.SetAnchorRoot(layer, this.m_object );
		}
		
		public bool SetAnchor( string path )
		{
			return cUtility.SetAnchor( path, this.m_object );
		}
		
		public void SetObject( UnityEngine.Object obj )
		{
			this.m_object = (GameObject)obj;
		}

		public void SetAwakeEnd()
		{
			this.m_awakeend = true;
		}

		public bool AwakeEnd
		{
			get { return this.m_awakeend; }
		}
		
		public virtual void OnDestroy(){}
		
		public void SetSafeActive( bool flag )
		{
			if( m_object != null )
			{
				CSTransform.SetSafeActive( m_object, flag );
			}
		}
		
		/// <summary>
		/// reset_transform chooses between resetting the local transform under root_obj and keeping
		/// it.
		/// </summary>
		public void setRootObject( GameObject root_obj, bool reset_transform = false, bool layerChange = true )
		{
			if( reset_transform )
			{
				CSTransform.SetParentAndResetTransform( m_object, root_obj, layerChange );				
			}
			else
			{
				CSTransform.SetParentNoChangeLocalTransform( m_object, root_obj, layerChange );
			}
		}
		
		/// <summary>
		/// Matches the exact runtime type, not subclasses, plus the name; returns null when none
		/// match.
		/// </summary>
		public T GetLinkerUIPrefabController<T>( string name ) where T : aPrefabController
		{
			cLinkerPrefab find = m_linkerList.Find( x =>
			{
				return x.controller.GetType() == typeof(T) && x.name == name;
			});
			if( find != null )
			{
				return (T)find.controller;
			}
			return null;
		}
		
		/// <summary>
		/// Only flags the controller; the scene's Update destroys it after finishing its pass over
		/// the list.
		/// </summary>
		public void DestroyReserved( bool destroyGameObject )
		{
			this.m_destroyReserved = true;
			this.m_destroyReservedWithGameObject = destroyGameObject;
		}
		
		public bool destroyReserved
		{
			get{ return this.m_destroyReserved; }
		}
		public bool destroyReservedWithGameObject
		{
			get{ return this.m_destroyReservedWithGameObject; }
		}
		
		/// <summary>
		/// Runs OnDestroy, unregisters itself and its subtree from the scene, optionally destroys
		/// the GameObject, then destroys linked and child controllers with the same flag before
		/// clearing the lists.
		/// </summary>
		public void Destroy( bool destroyGameObject = true )
		{
			this.OnDestroy();
			this.ParentScene.DeletePrefabController( this );
			if( destroyGameObject )
			{
				GameObject.Destroy( this.m_object );
			}
			this.m_object = null;
			
			this.RemoveChildPrefabControllerRegistScene();

			foreach( cLinkerPrefab lnk in m_linkerList )
			{
				lnk.controller.Destroy( destroyGameObject );
			}
			foreach( cLinkerPrefab lnk in m_childList )
			{
				lnk.controller.Destroy( destroyGameObject );
			}
			
			this.m_linkerList.Clear();
			this.m_childList.Clear();
			
			g_prefabList.Remove(this);
		}
		
		public int UserParam
		{
			get{ return m_UserParam; }
			set{ m_UserParam = value; }
		}
		
		/// <summary>
		/// True only in the frame Escape is pressed.
		/// </summary>
		public bool BackButton
		{
			get { return Input.GetKeyDown( KeyCode.Escape ); }
		}
	}
}
