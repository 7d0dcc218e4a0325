/*
 * A MonoBehaviour base for UI prefab parts that drives them through a Show/Hide cycle. It tracks
 * the in/out animations found under its GameObject, plus linked and child prefab controllers.
 * Awake creates the lists, ShowInit collects and initialises the enabled animations and marks the
 * part hidden, and InitializeEnd sets the init flag. IsInitialize is then polled until every
 * animation and nested controller reports ready. Show and Hide pass the same delay to the
 * animations and then to linked and child controllers; parts with no animation are moved on local
 * Z instead. Polling IsInitialize or IsPlaying can also deactivate the GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Samurai.UI;

namespace Samurai.App
{
	public class cMbPrefabController : MonoBehaviour
	{
		/// <summary>
		/// Pairs a nested controller with a name. For children, the name is the controller's Object
		/// name taken when it is added, and GetLinkerUIPrefabController matches on this name
		/// together with the exact runtime type.
		/// </summary>
		class cLinkerPrefab
		{
			public aPrefabController controller;
			public string name;
			public cLinkerPrefab( aPrefabController _controller , string _name )
			{
				controller = _controller;
				name = _name;
			}
		}
        private int m_Priority;
        public int Priority
        {
            get { return m_Priority; }
            set
            {
                m_Priority = value;
            }
        }
        /// <summary>
        /// Latched true the first time IsInitialize succeeds; ShowInit clears it so the readiness
        /// check runs again.
        /// </summary>
        private bool m_initializeEnded = false;
        /// <summary>
        /// Reports the flag set by InitializeEnd, not m_initializeEnded.
        /// </summary>
        public bool IsInitizlizeStartEnd
        {
            get { return m_initialize; }
        }
        public bool IsInitializeEnded
        {
            get { return m_initializeEnded; }
        }
        /// <summary>
        /// Once latched, this returns true at once without rechecking. Otherwise every child and
        /// linked controller must be ready, and any that is not returns false immediately. Then
        /// InitializeEnd must have been called and every collected animation must be ready. On the
        /// first pass where all of these hold, the flag latches and the GameObject is deactivated,
        /// so a freshly set-up part stays hidden until Show activates it. With no animations, the
        /// animation check passes trivially.
        /// </summary>
        public bool IsInitialize
        {
            get
            {
                if (m_initializeEnded == true)
                    return true;

                bool _IsInitialize = true;
                foreach (aMbUIInOutAnimation anim in m_inOutAnimeList)
                {
                    if (anim.IsInitialize == false)
                    {
                        _IsInitialize = false;
                        break;
                    }
                }
                foreach (cLinkerPrefab l in this.m_childList)
                {
                    if (l.controller.IsInitialize == false)
                        return false;
                }
                foreach (cLinkerPrefab l in this.m_linkerList)
                {
                    if (l.controller.IsInitialize == false)
                        return false;
                }

                if (m_initialize == true)
                {
                    if (_IsInitialize == true)
                    {
                        if (m_initializeEnded == false)
                        {
                            m_initializeEnded = true;
                            CSTransform.SetSafeActive(gameObject, false);
                            return true; //一回目だけ
                        }

                    }
                }

                if (m_initialize == false)
                    return false;

                return _IsInitialize;
            }
        }
        // ゲーム初期化処理でインスタンスを取得する
		private cGameManager m_game_manager;
		/// <summary>
		/// Caches the cGameManager singleton on first access; the manager properties below all read
		/// through it.
		/// </summary>
		public cGameManager GameManager
		{
			get 
			{
				if( m_game_manager == null )
				{
					m_game_manager = cGameManager.GetInstance();
				}
				return m_game_manager;
			}
		}
		public cResourceManager ResourceManager
		{
			get { return GameManager.ResourceManager; }
		}
		public cSceneManager SceneManager
		{
			get { return GameManager.SceneManager; }
		}
		public cGameParamManager ParamManager
		{
			get { return GameManager.ParamManager; }
		}
		public Samurai.Sound.cSoundManager SoundManager
		{
			get { return GameManager.SoundManager; }
		}
        public Generic.cSceneControllerGenericMain GenericUI
        {
            get { return GameManager.GenericUI; }
        }

        /// <summary>
        /// A getter with a side effect. When the part is hidden and no enabled animation is still
        /// playing, it deactivates the GameObject, so polling this after Hide completes the hide.
        /// Disabled animations are ignored, so a part whose animations are all disabled reports
        /// false at once.
        /// </summary>
        public bool IsPlaying
        {
            get
            {
                // 再生状態か、IN-OUTアニメーションが再生中にHideが発行された場合もtrueとなる
                bool playing = false;
                foreach (aMbUIInOutAnimation anim in m_inOutAnimeList)
                {
                    if (anim.IsPlaying == true && anim.enabled == true)
                    {
                        playing = true;
                        break;
                    }
                }
                //hideされていて実際に再生が終わった時だけfalseが許される
                if (m_Hide == true
                    && playing == false
                    && gameObject.activeSelf == true)
                {
                    CSTransform.SetSafeActive(gameObject, false);
                }
                return playing;
            }
        }
        public virtual bool IsShow
        {
            get { return gameObject.activeSelf; }
        }
        public bool IsHide
        {
            get { return m_Hide; }
        }

        private bool m_awakeend = false;
        /// <summary>
        /// The enabled in/out animations found by ShowInit under this GameObject; the list is
        /// rebuilt on every ShowInit call.
        /// </summary>
        private ArrayList m_inOutAnimeList;
        /// <summary>
        /// Linked controllers, walked by Show, Hide, IsInitialize and GetLinkerUIPrefabController.
        /// </summary>
        private ArrayList m_linkerList;
        /// <summary>
        /// Child controllers; unlike linked ones, Hide skips them when m_childHideOff is set.
        /// </summary>
        private ArrayList m_childList;
        /// <summary>
        /// The local Z saved by ShowInit for parts without animations, and restored by Show.
        /// </summary>
        private float m_backupPosZ = 0;

        protected bool m_Hide = false;
        protected bool m_destroyReserved = false;
        protected bool m_destroyReservedWithGameObject = false;
        // 子の非表示を行ったない
        protected bool m_childHideOff = false;

        /// <summary>
        /// Defaults to -1 and is only stored and returned here.
        /// </summary>
        private int m_UserParam = -1;
        /// <summary>
        /// Resets both init flags and creates the three lists. ShowInit, AddChildPrefabController
        /// and the getters all need these lists, so Awake must run first.
        /// </summary>
        public virtual void Awake()
        {
            m_initializeEnded = false;
            m_initialize = false;
            m_inOutAnimeList = new ArrayList();
            m_linkerList = new ArrayList();
            m_childList = new ArrayList();
        }

        private bool m_initialize = false;
        public void InitializeEnd()
        {
            m_initialize = true;
        }

        public GameObject SearchObjectFromName(string name)
        {
			return cUtility.SearchObjectFromNameFromPath( name , gameObject , true );
		}

        public T SearchUIController<T>(string name) where T : Samurai.UI.aMbUIControl
        {
            GameObject obj = SearchObjectFromName(name);
            if (obj == null)
                return null;
            return CSTransform.GetSafeComponent<T>(obj);
        }
        public T SearchComponent<T>(string name) where T : MonoBehaviour
        {
            GameObject obj = SearchObjectFromName(name);
            if (obj == null)
                return null;
            return CSTransform.GetSafeComponent<T>(obj);
        }
        public bool SearchUILabelAndSetText(string name, string text)
        {
            {
                GameObject obj = SearchObjectFromName(name);
                if (obj != null)
                {
                    UILabel _lbl = obj.GetComponent<UILabel>();
                    if (_lbl != null)
                    {
                        _lbl.text = text;
                        return true;
                    }
                }
            }
            return false;
        }
        public bool SearchUILabelAndSetTextID(string name, string str_tID)
        {
            return SearchUILabelAndSetText(name, Text.Get(str_tID));
        }
		/// <summary>
		/// Removes any existing entry for the same controller first, so adding it twice leaves one
		/// entry, named after its current Object name.
		/// </summary>
		public void AddChildPrefabController( aPrefabController child )
		{
			RemoveChildPrefabController( child );

            m_childList.Add(new cLinkerPrefab(child, child.Object.name));
		}
		public void RemoveChildPrefabController( aPrefabController child )
		{
			cLinkerPrefab target = null;
			foreach( cLinkerPrefab l in m_childList )
			{
				if( l.controller == child )
				{
					target = l;
					break;
				}
			}
			if( target != null )
			{
				m_childList.Remove( target );
			}
		}

        /// <summary>
        /// Must run after Awake and before Show. It clears the ready latch, rebuilds the animation
        /// list from the enabled animations found recursively, and initialises each one. It then
        /// marks the part hidden, so any Hide call is ignored until Show runs.
        /// </summary>
        public void ShowInit()
        {
            m_initializeEnded = false;
            m_inOutAnimeList.Clear();
            cUtility.InOutAnimationRecursiveProcessFromParent(gameObject, delegate(aMbUIInOutAnimation anim)
            {
                if (anim.enabled == true)
                {
                    m_inOutAnimeList.Add(anim);
                    anim.Initialize();
                }
            });
            // With no animations, the part is pushed to local Z -10000 to be out of view, and the
            // old local Z is kept to restore on Show.
            if (m_inOutAnimeList.Count == 0)
            {
                m_backupPosZ = this.gameObject.transform.localPosition.z;
                CSTransform.SetLocalZ(this.gameObject.transform, -10000.0f);
            }
            m_Hide = true;
        }
        /// <summary>
        /// Clears the hide flag and starts every animation, skipping destroyed ones through Unity's
        /// null test. It then activates the GameObject and shows the linked controllers, then the
        /// child controllers, with the same delay.
        /// </summary>
        public virtual void Show(float delay = 0.0f)
        {
            m_Hide = false;
            foreach (aMbUIInOutAnimation anim in m_inOutAnimeList)
            {
                if (!anim) continue;
                anim.Show(delay);
            }

            //アニメが無ければLocalのZ座標を戻す
            if (m_inOutAnimeList.Count == 0)
            {
                // The saved value is the local Z taken in ShowInit.
                CSTransform.SetLocalZ(this.gameObject.transform, m_backupPosZ);
            }
            CSTransform.SetSafeActive(gameObject, true);
            foreach (cLinkerPrefab l in this.m_linkerList)
            {
                l.controller.Show(delay);
            }
            foreach (cLinkerPrefab l in this.m_childList)
            {
                l.controller.Show(delay);
            }
        }
        /// <summary>
        /// A second call while the part is hidden, including straight after ShowInit, does nothing.
        /// Linked controllers are always hidden, but children only when m_childHideOff is false.
        /// The GameObject stays active until IsPlaying sees the out animations finished.
        /// </summary>
        public virtual void Hide(float delay = 0.0f)
        {
            if (m_Hide == true)
            {
                return; // 既にHideされているので無視
            }

            m_Hide = true;

            foreach (aMbUIInOutAnimation anim in m_inOutAnimeList)
            {
                if (!anim) continue;
                anim.Hide(delay);
            }
            //アニメが無ければ画面外へ移動しておく
            if (m_inOutAnimeList.Count == 0)
            {
                CSTransform.SetLocalZ(this.gameObject.transform, -10000.0f);
            }

            foreach (cLinkerPrefab l in this.m_linkerList)
            {
                l.controller.Hide(delay);
            }
            if (this.m_childHideOff == false)
            {
                foreach (cLinkerPrefab l in this.m_childList)
                {
                    l.controller.Hide(delay);
                }
            }

            //disableはしない。呼び出し元でphase管理側にて明示的に行なわせる
        }
        public bool SetAnchorRoot(eLayer layer)
        {
            return cUtility.SetAnchorRoot( layer , gameObject );
        }
        public bool SetAnchor(string path)
        {
            return cUtility.SetAnchor(path, gameObject);
        }
        public void SetAwakeEnd()
        {
            m_awakeend = true;
        }
        public bool AwakeEnd
        {
            get { return m_awakeend; }
        }

        private delegate void dRecursiveGameObjectExec(GameObject obj);

        public virtual void OnDestroy()
        {
        }

		public void SetSafeActive( bool flag )
		{
			CSTransform.SetSafeActive( gameObject , flag );
		}

		public void setRootObject( GameObject root_obj )
		{
			CSTransform.SetParentNoChangeLocalTransform(gameObject, root_obj , true );
		}

		/// <summary>
		/// Returns the first linked controller whose runtime type is exactly T (a subclass does not
		/// match) and whose stored name equals name, or null if there is none.
		/// </summary>
		public T GetLinkerUIPrefabController< T >( string name ) where T : aPrefabController 
		{
			foreach(cLinkerPrefab l in m_linkerList)
			{
				if( l.controller.GetType() == typeof(T) && l.name == name )
				{
					return (T)l.controller;
				}
			}
			return null;
		}

        /// <summary>
        /// Only records the request and whether the GameObject should go too; the two getters below
        /// expose these flags.
        /// </summary>
        public void DestroyReserved( bool destroyGameObject )
        {
            m_destroyReserved = true;
            m_destroyReservedWithGameObject = destroyGameObject;
        }
        public bool destroyReserved
        {
            get { return m_destroyReserved; }
        }
        public bool destroyReservedWithGameObject
        {
            get { return m_destroyReservedWithGameObject; }
        }

        public int UserParam
        {
            get { return m_UserParam; }
            set
            {
                m_UserParam = value;
            }
        }

        /// <summary>
        /// True only on the frame Escape goes down, which on Android is also the back key.
        /// </summary>
        public bool BackButton
        {
            get
            {
                return Input.GetKeyDown(KeyCode.Escape);
            }
        }
	}
}
